#!/usr/bin/env bash
# Builds if needed, points the service's names at this machine, starts the service's stand-in server when nothing
# listens on port 80, and starts BriteLin under Mono on $DISPLAY, or on its own 480x640 Xvfb screen (the VGA phone).
set -euo pipefail
cd "$(dirname "$0")"
[ -f bin/Debug/net48/BriteLin.exe ] && [ -f stubs/server/bin/Debug/net48/BriteLinServer.exe ] || dotnet build BriteLin.sln -nologo -v q
grep -q "q.sms-gateway.example" /etc/hosts || echo "127.0.0.1 q.sms-gateway.example stream.sms-gateway.example" >> /etc/hosts
if ! (exec 3<>/dev/tcp/127.0.0.1/80) 2>/dev/null; then
  nohup mono stubs/server/bin/Debug/net48/BriteLinServer.exe --port 80 > server.log 2>&1 &
  sleep 1
fi
export MONO_IOMAP=all LANG=it_IT.UTF-8 LD_PRELOAD=$PWD/bin/Debug/net48/libiomap.so XENVIRONMENT=$PWD/stubs/screen.Xresources
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a -s "-screen 0 480x640x24" mono bin/Debug/net48/BriteLin.exe
fi
exec mono bin/Debug/net48/BriteLin.exe
