#!/usr/bin/env bash
# Starts the installer on Mono with its stand-ins: builds it, starts the stand-in server, runs the
# .NET Framework 4.8 installer stand-in, then opens the wizard (under Xvfb when there is no display)
# and stops the server when the wizard closes.
set -euo pipefail
cd "$(dirname "$0")/.."
source stubs/services.sh
trap stop_services EXIT

dotnet build src/Installer.csproj -nologo -v q
mono "$STATE/build/NetInstaller/NET48installer.exe" /passive /norestart
export MONO_IOMAP=all
if [ -n "${DISPLAY:-}" ]; then
    mono src/bin/Debug/net48/Installer.exe
else
    xvfb-run -a mono src/bin/Debug/net48/Installer.exe
fi
