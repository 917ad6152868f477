#!/usr/bin/env bash
# Builds the web module and the tests, then runs the tests with mono and xunit's console runner;
# the tests start the real host themselves (start.sh) on free loopback ports.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/zalneRel.Web/zalneRel.Web.csproj" -nologo -v q
dotnet build "$here/tests/EstimateTests.csproj" -nologo -v q
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe)
set +e
mono "$runner" "$here/tests/bin/Debug/net48/EstimateTests.dll" -noshadow -parallel none | tee "$here/tests/bin/result.txt"
status=${PIPESTATUS[0]}
set -e
# The plain closing line: N passed, N failed.
total=$(sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' "$here/tests/bin/result.txt" | tail -n 1)
read -r t e f <<< "${total:-0 0 0}"
echo "tests: $((t - f)) passed, $((f + e)) failed"
exit "$status"
