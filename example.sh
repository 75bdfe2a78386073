#!/usr/bin/env bash
# Runs the library's example on the sample machine (or on the machine file given).
set -euo pipefail
machine="$(realpath "${1:-$(dirname "$0")/stubs/Windows/sample-machine.xml}")"
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build examples/VelreLiaExample/VelreLiaExample.csproj -nologo -v q >/dev/null
exec mono examples/VelreLiaExample/bin/Debug/net48/VelreLiaExample.exe "$machine"
