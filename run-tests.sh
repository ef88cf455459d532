#!/usr/bin/env bash
# Builds the program, the stand-ins and the tests, then runs the tests under Xvfb.
set -eu
cd "$(dirname "$0")"
dotnet build tests -nologo -v q
cd tests/bin/Debug/net48
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" mono xunit.console.exe GetUpdate.Tests.dll -noappdomain
