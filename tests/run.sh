#!/bin/bash
# Builds the program and its tests, then runs the tests under Xvfb with xunit's console runner,
# against the KE300 stand-in that stubs/start.sh starts.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/IMCS.Tests -nologo -v q
runner="$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
bash stubs/start.sh xvfb-run -a mono "$runner" tests/IMCS.Tests/bin/Debug/net48/IMCS.Tests.dll
