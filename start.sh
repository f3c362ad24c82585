#!/bin/sh
# Builds what changed, then starts the application server stand-in (stubs/AppServer) on
# 127.0.0.1:16000 (its broadcast socket on 16001); Ctrl-C stops it. An argument is another port.
cd "$(dirname "$0")" || exit 1
SERVER=stubs/AppServer/bin/AppServer/Debug/AppServer.exe
if [ ! -f "$SERVER" ] || [ -n "$(find 001_lib 002_libstreaming stubs -newer "$SERVER" -type f -not -path '*/bin/*' -not -path '*/obj/*' | head -1)" ]; then
	dotnet build MTS.sln -v q -nologo || exit 1
fi
mono "$SERVER" "$@" &
SERVER_PID=$!
trap 'kill $SERVER_PID 2>/dev/null' EXIT INT TERM
wait $SERVER_PID
