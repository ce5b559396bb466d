#!/usr/bin/env bash
# Starts the example with what it needs from stubs/: the game-server stand-in and chrony; stops
# what it started. Extra arguments go to the example (--editor).
set -eu
cd "$(dirname "$0")"
dotnet build Game.sln -v q -nologo >/dev/null
bash stubs/ntp/chrony.sh start
run=$(mktemp -d)
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port 8642 --dir "$run/packets" &
server=$!
trap 'kill $server; bash stubs/ntp/chrony.sh stop; rm -rf "$run"' EXIT
for _ in $(seq 50); do (echo > /dev/tcp/127.0.0.1/8642) 2>/dev/null && break; sleep 0.1; done
dotnet example/bin/Debug/net10.0/Example.dll --data "$run/data" "$@"
