#!/bin/bash
# Builds the solution, starts the SQL Server stand-in and runs every test under mono.
set -eo pipefail
cd "$(dirname "$0")/.."
stubs/start.sh
dotnet build BackEnd.slnx -nologo -v quiet
packages="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/BackEnd.Tests/bin/Debug/net48/BackEnd.Tests.dll -noshadow | tee /tmp/backend-tests.out
grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' /tmp/backend-tests.out | awk -F'[:,] *' '{ print "xunit: " $2 - $4 - $6 - $8 " passed, " $4 + $6 " failed, " $8 " skipped" }'
