#!/usr/bin/env bash
# Builds the library, its stand-ins, the tests and the example, then runs every test under Mono
# with the xunit 2.9.3 console runner. Tests that need a database read VDA_FIREBIRD and VDA_ODBC
# (see scripts/start-test-databases.sh). Ends with the plain line "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")/.."

dotnet build tests/Vision.DataAccess.Tests -c Release -nologo -v q
dotnet build example -c Release -nologo -v q

PACKAGES=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
RUNNER="$PACKAGES/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
LOG=$(mktemp)
set +e
mono "$RUNNER" tests/Vision.DataAccess.Tests/bin/Release/net48/Vision.DataAccess.Tests.dll -noshadow 2>&1 | tee "$LOG"
RC=${PIPESTATUS[0]}
set -e

SUMMARY=$(grep -E 'Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+' "$LOG" | tail -n 1)
rm -f "$LOG"
if [ -z "$SUMMARY" ]; then
    echo "0 passed, 1 failed"
    exit 1
fi
TOTAL=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$SUMMARY")
ERRORS=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$SUMMARY")
FAILED=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$SUMMARY")
SKIPPED=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$SUMMARY")
echo "$((TOTAL - FAILED - SKIPPED - ERRORS)) passed, $((FAILED + ERRORS)) failed"
exit "$RC"
