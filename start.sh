#!/usr/bin/env bash
# Starts GetUpdate.exe (with no argument: the tray) in the environment it needs under Mono.
# Build it first with `dotnet build src`.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
export MONO_IOMAP=all
export GARSANO_STATE=${GARSANO_STATE:-/tmp/garsano}
cd "$here/src/bin/Debug/net48"
exec mono GetUpdate.exe "$@"
