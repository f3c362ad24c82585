#!/bin/sh
# Builds what changed, starts the application server stand-in (stubs/AppServer) on
# 127.0.0.1:16000 (its broadcast socket on 16001), then the program (mts.exe); the stand-in stops
# when the program ends. "./start.sh --server [port]" starts only the stand-in (Ctrl-C stops it).
cd "$(dirname "$0")" || exit 1
SERVER=stubs/AppServer/bin/AppServer/Debug/AppServer.exe
CLIENT=004_mts/bin/mts/Debug/mts.exe
if [ ! -f "$SERVER" ] || [ ! -f "$CLIENT" ] || [ -n "$(find 001_lib 002_libstreaming 003_libui 004_mts stubs -newer "$CLIENT" -type f -not -path '*/bin/*' -not -path '*/obj/*' | head -1)" ]; then
	dotnet build MTS.sln -v q -nologo || exit 1
	touch "$CLIENT"
fi
export MONO_IOMAP=all
if [ "$1" = "--server" ]; then
	shift
	mono "$SERVER" "$@" &
	SERVER_PID=$!
	trap 'kill $SERVER_PID 2>/dev/null' EXIT INT TERM
	wait $SERVER_PID
	exit
fi
mono "$SERVER" &
SERVER_PID=$!
trap 'kill $SERVER_PID 2>/dev/null' EXIT INT TERM
# The program runs in its own folder: its log, and the upgrade's copy, go there.
(cd "$(dirname "$CLIENT")" && mono mts.exe)
