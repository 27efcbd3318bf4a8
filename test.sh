#!/bin/sh
# Builds, then runs each job as a user would: from another folder, in a package folder whose path
# has a space, made of the build output and the stand-ins in stubs/.
dotnet build -c Release -nologo -v q || exit 1
out=$PWD/bin/Release/net48
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
pkg="$tmp/un packed"
mkdir "$pkg" "$tmp/empty" && cp -r "$out/." stubs/. "$pkg" && cp "$out/Launcher.exe" "$tmp/empty"
cd "$tmp"
passed=0 failed=0
check() {
  if [ "$2" = "$3" ]; then passed=$((passed + 1)); echo "ok: $1"
  else failed=$((failed + 1)); echo "FAIL: $1: got '$2', want '$3'"; fi
}
# The launcher doesn't wait for Python, so started.txt comes a moment after it exits.
start() {
  rm -f "$pkg/started.txt"
  mono "$pkg/Launcher.exe" "$@" || { echo "exit $?"; return; }
  timeout 10 sh -c 'until [ -s "$1" ]; do sleep 0.2; done' _ "$pkg/started.txt"
  cat "$pkg/started.txt"
}
check start "$(start)" "1 1"
check setup "$(start other --setup)" "1 1 --setup"
# The launcher alone: its box must show, and OK must end it with 1.
timeout 30 xvfb-run -a sh -c 'mono "$1" & p=$!
  w=$(xdotool search --sync --name V0.6.15 | head -n 1) && xdotool windowfocus --sync "$w" key Return
  wait $p' _ "$tmp/empty/Launcher.exe"
check "incomplete package" $? 1
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
