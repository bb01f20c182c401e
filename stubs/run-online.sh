#!/bin/sh
# Starts the device stand-in(s) (stubs/Device) and the program connected to them over TCP. It
# builds nothing: run `dotnet build stubs/Device/Device.csproj` first (that builds src/ too).
#   stubs/run-online.sh [1|2]        one device (default) or two
# Settings (environment): DEVICE_IPS (default "127.0.0.1 127.0.0.2"), DEVICE_PORT (5000, the
# program's WndFrame.nTcpPort), DEVICE_ARGS (more Device.exe options, see its Program.cs),
# DISPLAY (default :0), LOG_DIR (default /tmp/xconsole-run).
# The device settings go into XStartup.xcfg next to XConsole.exe: Int_CommType 1 (Ethernet),
# Int_CommOnline 1 and Int_CommIP1..4 for each device; every other entry is kept.
set -e
here=$(cd "$(dirname "$0")" && pwd)
root=$(dirname "$here")
count=${1:-1}
ips=${DEVICE_IPS:-127.0.0.1 127.0.0.2}
port=${DEVICE_PORT:-5000}
logs=${LOG_DIR:-/tmp/xconsole-run}
exe_dir="$root/src/bin/Debug/net48"
device="$here/Device/bin/Debug/net48/Device.exe"
for f in "$exe_dir/XConsole.exe" "$device"; do
    [ -f "$f" ] || { echo "missing $f: run dotnet build stubs/Device/Device.csproj" >&2; exit 1; }
done
mkdir -p "$logs"
export DISPLAY=${DISPLAY:-:0}
export MONO_IOMAP=all
export PATH="$here/bin:$PATH"
export XCONSOLE_STUB_LOG="$logs/stubs.log"

pids=""
trap 'for p in $pids; do kill $p 2>/dev/null; done' EXIT INT TERM
n=0
for ip in $ips; do
    [ $n -lt "$count" ] || break
    n=$((n + 1))
    mono "$device" --address "$ip" --port "$port" --name "DEVICE $n" --number $((n - 1)) $DEVICE_ARGS \
        > "$logs/device$n.log" 2>&1 &
    pids="$pids $!"
    echo "device $n on $ip:$port, log $logs/device$n.log"
done

python3 - "$exe_dir/XStartup.xcfg" "$count" $ips <<'PY'
import os, sys, xml.etree.ElementTree as ET
path, count, ips = sys.argv[1], int(sys.argv[2]), sys.argv[3:]
if os.path.exists(path):
    tree = ET.parse(path)
else:
    root = ET.Element("Root")
    ET.SubElement(root, "Format").text = "XConfig"
    ET.SubElement(root, "Version").text = "9.06"
    ET.SubElement(root, "System")
    tree = ET.ElementTree(root)
system = tree.getroot().find("System")
def entry(title):
    e = system.find(title)
    if e is None:
        e = ET.SubElement(system, title)
        e.text = ",".join(["0"] * 16)
    return e
entry("Int_CommType").text = "1"
for key, values in [("Int_CommOnline", ["1"] * count + ["0"] * (16 - count))] + [("Int_CommIP%d" % (i + 1), [ip.split(".")[i] for ip in ips[:count]]) for i in range(4)]:
    e = entry(key)
    v = (e.text or "").split(",")
    v += ["0"] * (16 - len(v))
    v[:len(values)] = values
    e.text = ",".join(v)
tree.write(path, short_empty_elements=False)
PY

cd "$exe_dir"
mono XConsole.exe > "$logs/xconsole.log" 2>&1
