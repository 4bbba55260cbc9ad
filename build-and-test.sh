#!/usr/bin/env bash
# The one command that builds everything and runs every test (README, Build and test): the build, the setup step, the
# test projects, then the designer-editor tests one test class per process. Needs what the README names (Mono, an X
# display in DISPLAY, the loopback servers that .ci/run starts); ends with the line "N passed, N failed".
# Why a class per process: under Mono, one process that opens all the editors in turn fails in a different test on
# each run (an editor's dialog ends as Cancel at once, or the test host aborts in the WinForms driver's SendMessage):
# the editors' splash runs its own message loop on a thread of its own, a second after the editor opens, and the
# tests open the next editor before then, so splash threads of earlier editors run on into later ones, all through
# Mono's one X11 driver. Each class alone runs through. Even alone, a test host now and then hangs while Mono shuts
# WinForms down after its tests passed: a class whose run does not end in 90 seconds (a class takes under 10) is
# stopped; a run is started in a process group of its own and only that group is stopped (by its id), with any test
# host of it that outlived the run. A test host of the other projects that is silent for 5 minutes (a test that hangs,
# or a Mono crash that does not end its process) is stopped by vstest's blame collector, by its process id, and its
# test reported. A test step that fails is run once more, and only its last attempt is counted.
set -uo pipefail
cd "$(dirname "$0")"
log=$(mktemp) attempt=$(mktemp)
ui=tests/WelreRio.SSISPlus.UI.2014.Tests

ui_class() {
  setsid dotnet test $ui/WelreRio.SSISPlus.UI.2014.Tests.csproj --no-build --filter "FullyQualifiedName~WelreRio.SSISPlus.UI.Tests.$1." &
  local run=$! waited=0 rc
  while kill -0 $run 2>/dev/null && [ $waited -lt 90 ]; do sleep 1; waited=$((waited + 1)); done
  kill -- -$run 2>/dev/null
  wait $run; rc=$?
  [ $waited -lt 90 ] && return $rc || return 124
}

# A test step that fails (a stopped or crashed test host) is run once more; only its last attempt is counted.
once() { "$@" 2>&1 | tee "$attempt"; return "${PIPESTATUS[0]}"; }
twice() { once "$@" || once "$@"; local rc=$?; cat "$attempt" >> "$log"; return $rc; }

dotnet build WelreRio.slnx && ./setup.sh || exit
status=0
twice dotnet test WelreRio.slnx --no-build --filter "FullyQualifiedName!~WelreRio.SSISPlus.UI.Tests." \
  --blame-hang-timeout 5m --blame-hang-dump-type none || status=1
for f in $ui/*Tests.cs; do
  twice ui_class "$(basename "$f" .cs)" || status=1
done
passed=$(grep -oE 'Passed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
failed=$(grep -oE 'Failed: +[0-9]+' "$log" | awk '{s+=$2} END {print s+0}')
rm -f "$log" "$attempt"
echo "$passed passed, $failed failed"
exit "$status"
