#!/usr/bin/env bash
# Starts (start) or stops (stop) the chrony NTP server that the settings' NtpServer points at.
# start installs chrony when it is missing and starts it when no chronyd runs; stop ends only the
# chronyd that start began, by its pid, and waits until it has exited.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
run=${NTP_RUN_DIR:-/tmp/game-ntp}
case "${1:-start}" in
start)
	if ! command -v chronyd >/dev/null 2>&1; then
		apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq chrony >/dev/null
	fi
	if pgrep -x chronyd -r D,R,S >/dev/null; then
		exit 0
	fi
	mkdir -p "$run"
	cp "$here/chrony.conf" "$run/chrony.conf"
	printf 'pidfile %s/chronyd.pid\ndriftfile %s/chrony.drift\n' "$run" "$run" >> "$run/chrony.conf"
	chronyd -x -u root -f "$run/chrony.conf"
	for _ in $(seq 50); do [ -s "$run/chronyd.pid" ] && break; sleep 0.1; done
	cp "$run/chronyd.pid" "$run/started.pid"
	;;
stop)
	if [ -f "$run/started.pid" ]; then
		pid=$(cat "$run/started.pid")
		kill "$pid" 2>/dev/null || true
		# a start right after this must not take the exiting chronyd for a running one
		for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
		rm -f "$run/started.pid"
	fi
	;;
esac
