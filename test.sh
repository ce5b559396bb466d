#!/usr/bin/env bash
# Builds and runs the tests, with the NTP server they need (chrony on 127.0.0.1, stopped after).
set -eu
cd "$(dirname "$0")"
bash stubs/ntp/chrony.sh start
trap 'bash stubs/ntp/chrony.sh stop' EXIT
dotnet test Game.sln "$@"
