#!/usr/bin/env bash
# Starts the stand-ins for the three USB modems (devices, not rebuilt; not part of the program),
# runs the command given, stops the modems and returns the command's status.
# MOBILIS on /dev/ttyUSB91, OOREDOO on /dev/ttyUSB92, DJEZZY on /dev/ttyUSB93 (each modem.py behind a socat pty);
# stubs/ goes first on PATH (its adb is the Android phone) and ptyshim.so is preloaded so that Mono opens the ptys.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
state=/tmp/flexy-modems
gcc -shared -fPIC -O2 -o "$state-ptyshim.so" "$here/ptyshim.c" -ldl
rm -rf "$state" && mkdir -p "$state"
pids=()
port=91
for operator in MOBILIS OOREDOO DJEZZY; do
    echo 50000 > "$state/$operator-balance"
    : > "$state/$operator-inbox.txt"
    : > "$state/$operator-sent.txt"
    socat "PTY,link=/dev/ttyUSB$port,raw,echo=0" "EXEC:python3 -u $here/modem.py $operator" &
    pids+=($!)
    port=$((port + 1))
done
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
for port in 91 92 93; do
    for _ in $(seq 50); do [ -e "/dev/ttyUSB$port" ] && break; sleep 0.1; done
done
status=0
PATH="$here:$PATH" LD_PRELOAD="$state-ptyshim.so" "$@" || status=$?
exit $status
