#!/usr/bin/env bash
# Builds everything, then runs the tests under a virtual X display.
set -euo pipefail
cd "$(dirname "$0")/.."
bash build.sh
xvfb-run -a -s "-screen 0 1400x1000x24" env HOME="$(mktemp -d)" LD_PRELOAD="$PWD/bin/libptyshim.so" mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe bin/tests/Tests.dll -parallel none "$@"
