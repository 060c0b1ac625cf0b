#!/usr/bin/env bash
# Builds both programs, the tests and the pty shim into bin/.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p bin
gcc -shared -fPIC -O2 -o bin/libptyshim.so stubs/ptyshim.c -ldl
dotnet build tests/Tests.csproj -nologo -v q -clp:NoSummary -p:WarningLevel=0
