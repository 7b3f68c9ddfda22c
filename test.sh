#!/usr/bin/env bash
# Builds BriteLin, its stand-ins and tests, points the service's names at this machine (/etc/hosts), then runs the
# tests under Mono on a 480x640 Xvfb screen (the VGA phone).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build BriteLin.sln -nologo -v q
grep -q "q.sms-gateway.example" /etc/hosts || echo "127.0.0.1 q.sms-gateway.example stream.sms-gateway.example" >> /etc/hosts
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all LANG=it_IT.UTF-8 LD_PRELOAD=$PWD/tests/BriteLin.Tests/bin/Debug/net48/libiomap.so XENVIRONMENT=$PWD/stubs/screen.Xresources
xvfb-run -a -s "-screen 0 480x640x24" \
  mono "$runner" tests/BriteLin.Tests/bin/Debug/net48/BriteLin.Tests.dll -noshadow -parallel none "$@"
