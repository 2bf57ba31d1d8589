#!/usr/bin/env bash
# Starts NorvoVio on a fresh database (scripts/start.sh), runs the tests against it, and stops it.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
"$root/scripts/stop.sh"
rm -rf "$root/.run"
trap '"$root/scripts/stop.sh"' EXIT
"$root/scripts/start.sh"
dotnet test "$root/tests/NorvoVio.Tests/NorvoVio.Tests.csproj" -nologo
