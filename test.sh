#!/usr/bin/env bash
# Builds every project (stand-ins, VelreLia, MinibookCreator, the example, the tests) and runs all
# tests with xunit's console runner under Mono (extra arguments go to the runner, e.g. -class X).
# Windows Forms tests need a display: without one, the script runs itself again under xvfb-run.
set -euo pipefail
cd "$(dirname "$0")"
if [ -z "${DISPLAY:-}" ] && command -v xvfb-run >/dev/null; then
  exec xvfb-run -a -s "-screen 0 1280x1024x24" bash "$0" "$@"
fi
export MONO_IOMAP=all
dotnet build MinibookCreator.slnx -nologo -v q
bin="${BUILD_ROOT:+$BUILD_ROOT/bin/Tests}"
runner="$(dotnet nuget locals global-packages --list | sed 's/^[^:]*: *//')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# Tests run in the runner's own domain: unloading a test domain can hang Mono at exit.
timeout -k 30 1800 mono "$runner" "${bin:-tests/bin}/Debug/net48/Tests.dll" -noshadow -noappdomain -parallel none "$@"
