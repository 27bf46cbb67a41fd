#!/usr/bin/env bash
# Builds and runs the example (example/) against the Firebird database that
# scripts/start-test-databases.sh starts.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build example -c Release -nologo -v q
mono example/bin/Release/net48/Vision.DataAccess.Example.exe
