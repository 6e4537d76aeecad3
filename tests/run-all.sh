#!/usr/bin/env bash
# Builds the solution and runs every test project under Mono (QBSync's under Xvfb, as it creates forms).
set -u -o pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build QBSync.sln -nologo -v q || exit 1
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe | head -n 1)
rc=0; out=$(mktemp)
mono "$runner" tests/QuickbooksLib.Tests/bin/Debug/net48/QuickbooksLib.Tests.dll | tee -a "$out" || rc=1
xvfb-run -a mono "$runner" tests/QBSync.Tests/bin/Debug/net48/QBSync.Tests.dll | tee -a "$out" || rc=1
# One closing line for both runs: "N passed, N failed".
awk '/Total: /{gsub(",","");for(i=1;i<=NF;i++){if($i=="Total:")t+=$(i+1);if($i=="Failed:")f+=$(i+1);if($i=="Errors:")f+=$(i+1)}} END {print t-f " passed, " f+0 " failed"}' "$out"
exit $rc
