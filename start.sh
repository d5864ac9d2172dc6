#!/usr/bin/env bash
# Starts GalvoNor against the servo simulator (stubs/ServoSimulator): builds the program and the
# simulator (incrementally), makes a pty pair with socat, serves the far side with the simulator,
# and runs the program under Mono with the pty shim (stubs/native/ptyserial.c). socat and the
# simulator are stopped when the program exits.
#   ./start.sh [simulator arguments, e.g. --set 0200=1]
# GALVONOR_RUN (default /tmp/galvonor) holds: tty (the port to type into the communication
# settings), simulator.log (every frame) and simulator.in (a FIFO: "set AAAA VVVV" / "get AAAA").
set -euo pipefail
cd "$(dirname "$0")"
run=${GALVONOR_RUN:-/tmp/galvonor}
dotnet build -nologo -v q GalvoNor.csproj >/dev/null
dotnet build -nologo -v q stubs/ServoSimulator/ServoSimulator.csproj >/dev/null
mkdir -p "$run"
rm -f "$run/tty" "$run/drive" "$run/simulator.in"
mkfifo "$run/simulator.in"
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; rm -f "$run/simulator.in"' EXIT
socat pty,raw,echo=0,link="$run/tty" pty,raw,echo=0,link="$run/drive" &
pids+=($!)
for _ in $(seq 50); do [ -e "$run/tty" ] && [ -e "$run/drive" ] && break; sleep 0.1; done
# Opened read-write, the FIFO never ends, so writers may come and go.
mono stubs/ServoSimulator/bin/Debug/net48/ServoSimulator.exe --port "$run/drive" "$@" <>"$run/simulator.in" >"$run/simulator.log" 2>&1 &
pids+=($!)
# Printing goes to a PDF queue (cups-pdf) where CUPS is installed; the PDFs land in ~/PDF.
if command -v cupsd >/dev/null; then
    lpstat -r 2>/dev/null | grep -q "is running" || cupsd || true
    lpstat -p PDF >/dev/null 2>&1 || { lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null && lpadmin -d PDF; } || true
fi
echo "Port for the communication settings: $run/tty"
echo "Simulator log: $run/simulator.log; set a register: echo 'set 0200 0001' > $run/simulator.in"
MONO_IOMAP=all LD_PRELOAD="$PWD/bin/Debug/net48/libptyserial.so" mono bin/Debug/net48/GalvoNor.exe
