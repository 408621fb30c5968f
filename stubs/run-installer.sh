#!/usr/bin/env bash
# Starts the installer on Mono with its stand-ins: builds it, starts the stand-in server, then opens
# the wizard (under Xvfb when there is no display) and stops the server when the wizard closes.
set -euo pipefail
cd "$(dirname "$0")/.."
source stubs/services.sh
trap stop_services EXIT

dotnet build src/Installer.csproj -nologo -v q
export MONO_IOMAP=all
if [ -n "${DISPLAY:-}" ]; then
    mono src/bin/Debug/net48/Installer.exe
else
    xvfb-run -a mono src/bin/Debug/net48/Installer.exe
fi
