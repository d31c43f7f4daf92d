#!/usr/bin/env bash
# Builds every part and the tests, then runs each tests assembly with xunit's console runner
# under Mono, on a virtual X display for the WinForms parts.
set -eu
cd "$(dirname "$0")"
dotnet build TordeLor.slnx -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
status=0
for project in tests/*/*.csproj; do
  name=$(basename "$project" .csproj)
  xvfb-run -a mono "$runner" "tests/bin/$name/$name.dll" -noshadow -parallel none || status=1
done
exit $status
