#!/usr/bin/env bash
# Builds the program, the stand-ins and the tests, starts the vendor-server stand-in, then runs the
# tests under Xvfb.
set -eu
cd "$(dirname "$0")"
dotnet build tests -nologo -v q
dotnet build stubs/server -nologo -v q
dotnet build stubs/webkit -nologo -v q
# The server works on a copy of its data, whose ShowNews value the tests change.
export VENDOR_DATA=$(mktemp -d)
cp -r stubs/server/data/. "$VENDOR_DATA"
# The runner gets a new empty home, so that what Mono remembers for the user (its file dialog's last
# folder, in ~/.mono) from earlier runs does not change the tests.
test_home=$(mktemp -d)
mono stubs/server/bin/Debug/net48/VendorServer.exe 8089 "$VENDOR_DATA" > /tmp/VendorServer.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; rm -rf "$VENDOR_DATA" "$test_home"' EXIT
sleep 1
kill -0 $server || { cat /tmp/VendorServer.log; echo "The vendor-server stand-in did not start (is port 8089 taken?)"; exit 1; }
cd tests/bin/Debug/net48
export http_proxy=http://127.0.0.1:8089 no_proxy= MONO_IOMAP=all MONO_BROWSER_ENGINE=webkit MONO_PATH="$PWD/../../../../stubs/webkit/bin/Debug/net48"
# A run that does not end in 5 minutes (the suite takes under 1) fails: mono prints its threads' stacks
# on SIGQUIT, then is killed.
HOME=$test_home xvfb-run -a -s "-screen 0 1280x1024x24" timeout -s QUIT -k 10 300 mono xunit.console.exe GetUpdate.Tests.dll -noappdomain ${XUNIT_ARGS:-}
