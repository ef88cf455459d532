#!/usr/bin/env bash
# Builds the program, the stand-ins and the tests, starts the vendor-server stand-in, then runs the
# tests under Xvfb.
set -eu
cd "$(dirname "$0")"
dotnet build tests -nologo -v q
dotnet build stubs/server -nologo -v q
mono stubs/server/bin/Debug/net48/VendorServer.exe 8089 stubs/server/data > /tmp/VendorServer.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
cd tests/bin/Debug/net48
export http_proxy=http://127.0.0.1:8089 no_proxy=
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" mono xunit.console.exe GetUpdate.Tests.dll -noappdomain
