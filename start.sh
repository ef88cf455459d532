#!/usr/bin/env bash
# Starts GetUpdate.exe (with no argument: the tray) in the environment it needs under Mono, with
# the vendor-server stand-in on port 8089 as its http proxy and the browser stand-in on its PATH.
# Build first: dotnet build src && dotnet build stubs/server && dotnet build stubs/webkit
set -eu
here=$(cd "$(dirname "$0")" && pwd)
export MONO_IOMAP=all MONO_BROWSER_ENGINE=webkit MONO_PATH="$here/stubs/webkit/bin/Debug/net48"
export GARSANO_STATE=${GARSANO_STATE:-/tmp/garsano}
export http_proxy=http://127.0.0.1:8089 no_proxy=
export PATH="$here/stubs/browser:$PATH"
mono "$here/stubs/server/bin/Debug/net48/VendorServer.exe" 8089 "$here/stubs/server/data" > "${TMPDIR:-/tmp}/VendorServer.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
cd "$here/src/bin/Debug/net48"
mono GetUpdate.exe "$@" || status=$?
# The windows it starts (-R, -ABOUT, -SET, -UR) use the server too: it stops after the last of them.
while pgrep -f "$PWD/GetUpdate.exe" > /dev/null; do sleep 1; done
exit ${status:-0}
