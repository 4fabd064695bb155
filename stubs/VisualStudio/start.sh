#!/usr/bin/env bash
# Builds, serves the CodeKeep service stand-in on 127.0.0.1:18080 and opens the Visual Studio stand-in with the
# CodeKeep add-in loaded (under Xvfb when there is no display); the service stops when the window closes.
set -eu
cd "$(dirname "$0")/../.."
dotnet build CodeKeep.slnx -v q -nologo
./serve.sh 18080 stubs/CodeKeepService/app stubs/CodeKeepService/bin/Debug/net48/CodeKeepService.StandIn.dll > /dev/null 2>&1 &
trap "kill $!" EXIT
host=stubs/VisualStudio/bin/Debug/net48/VisualStudio.exe
if [ -n "${DISPLAY:-}" ]; then mono $host; else xvfb-run -a mono $host; fi
