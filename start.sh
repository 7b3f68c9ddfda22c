#!/usr/bin/env bash
# Builds if needed and starts BriteLin under Mono on $DISPLAY, or on its own 480x640 Xvfb screen (the VGA phone).
set -euo pipefail
cd "$(dirname "$0")"
[ -f bin/Debug/net48/BriteLin.exe ] || dotnet build BriteLin.sln -nologo -v q
echo "BriteLin: la form principale non c'e' ancora (issue 6/6)."
