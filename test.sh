#!/usr/bin/env bash
# Builds Telsalia, its stubs and its tests, and runs the tests under Mono on a virtual display.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build tests/Telsalia.Tests/Telsalia.Tests.csproj -nologo -v q
runner="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
status=0
xvfb-run -a mono "$runner" tests/Telsalia.Tests/bin/Debug/net48/Telsalia.Tests.dll -noshadow -xml tests/results.xml || status=$?
if [ -f tests/results.xml ]; then
  total=$(grep -o 'total="[0-9]*"' tests/results.xml | head -1 | tr -dc 0-9)
  failed=$(grep -o 'failed="[0-9]*"' tests/results.xml | head -1 | tr -dc 0-9)
  echo "tests: $((total - failed)) passed, $failed failed"
  rm -f tests/results.xml
fi
exit $status
