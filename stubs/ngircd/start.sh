#!/usr/bin/env bash
# Starts the chat server (ngircd, 127.0.0.1:6667, config beside this script) unless it already runs.
dir="$(cd "$(dirname "$0")" && pwd)"
up() { (exec 3<>/dev/tcp/127.0.0.1/6667) 2>/dev/null; }
if up; then exit 0; fi
command -v ngircd >/dev/null || { echo "ngircd is not installed (apt-get install -y ngircd)" >&2; exit 1; }
nohup ngircd -n -f "$dir/ngircd.conf" >"${TMPDIR:-/tmp}/ngircd-game.log" 2>&1 &
for i in $(seq 50); do up && exit 0; sleep 0.1; done
echo "ngircd did not start; see ${TMPDIR:-/tmp}/ngircd-game.log" >&2
exit 1
