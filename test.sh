#!/usr/bin/env bash
# Builds the site, the resizer and the stand-ins, then runs every test under Mono.
set -e
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Tests.dll
