#!/bin/bash
# Starts IMCS against the KE300 stand-in: builds, links /tmp/ttyKE300 (for the program) to
# /tmp/ttyKE300-inverter with socat, answers there as inverters 1 and 2, and runs the program
# (or the command given as arguments) with the pty shim preloaded; on exit ends what it started.
set -e
cd "$(dirname "$0")/.."
dotnet build src/MIC-V4.0/IMCS -nologo -v q
dotnet build stubs/KE300Sim -nologo -v q
gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl
export LD_PRELOAD="$PWD/stubs/ptyshim.so"
rm -f /tmp/ttyKE300 /tmp/ttyKE300-inverter
socat pty,raw,echo=0,link=/tmp/ttyKE300 pty,raw,echo=0,link=/tmp/ttyKE300-inverter &
socat_pid=$!
trap 'kill $sim_pid $socat_pid 2>/dev/null' EXIT
while [ ! -e /tmp/ttyKE300-inverter ]; do sleep 0.1; done
mono stubs/KE300Sim/bin/Debug/net48/KE300Sim.exe /tmp/ttyKE300-inverter 1 2 &
sim_pid=$!
sleep 1
if [ $# -eq 0 ]; then set -- mono src/MIC-V4.0/IMCS/bin/Debug/net48/IMCS.exe; fi
"$@"
