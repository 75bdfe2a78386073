#!/usr/bin/env bash
# Starts MinibookCreator (building it first if needed), optionally opening a .mbk file.
# Without a display it runs under xvfb-run.
set -euo pipefail
args=()
[ $# -gt 0 ] && args=("$(realpath "$1")")
cd "$(dirname "$0")"
export MONO_IOMAP=all
exe=MinibookCreator/bin/Debug/net48/MinibookCreator.exe
[ -f "$exe" ] || dotnet build MinibookCreator/MinibookCreator.csproj -nologo -v q
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a -s "-screen 0 1280x1024x24" mono "$exe" "${args[@]}"
fi
exec mono "$exe" "${args[@]}"
