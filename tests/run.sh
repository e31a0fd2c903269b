#!/usr/bin/env bash
# Runs every built test assembly (tests/*/bin/Debug/net48/*.Tests.dll) with xunit.console.exe under Mono,
# inside xvfb-run for the WinForms tests, and prints the runner's own counts as its last line.
set -uo pipefail
cd "$(dirname "$0")/.."
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net4*/xunit.console.exe 2>/dev/null | tail -n 1)
[ -n "$runner" ] || { echo "xunit.console.exe not found: build the solution first" >&2; exit 2; }
dlls=$(ls tests/*/bin/Debug/net48/*.Tests.dll)
out=$(mktemp -d)
export MONO_IOMAP=all MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$out/registry}"
xvfb-run -a mono "$runner" $dlls -noshadow -xml "$out/results.xml" "$@"
rc=$?
python3 - "$out/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    r = ET.parse(sys.argv[1]).getroot()
except Exception:
    print("0 passed, 1 failed"); sys.exit(0)
p = f = s = 0
for a in r.iter("assembly"):
    p += int(a.get("passed", 0)); f += int(a.get("failed", 0)) + int(a.get("errors", 0) or 0); s += int(a.get("skipped", 0))
print(f"{p} passed, {f} failed" + (f", {s} skipped" if s else ""))
PY
exit $rc
