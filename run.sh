#!/usr/bin/env bash
# Starts the program with its stand-ins: the server stand-in on 127.0.0.1 in the background, and the host,
# which reads its commands from standard input. The server stops when the host ends; it keeps its state in the
# folder GAMESERVER_STATE (default ./server-state), so that accounts last from run to run.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Ralratia.slnx -v q -nologo -clp:NoSummary >&2
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --state "${GAMESERVER_STATE:-server-state}" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet host/bin/Debug/net10.0/Host.dll
