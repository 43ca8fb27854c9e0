#!/usr/bin/env bash
# Installs what is missing (Debian's mono-complete), starts the vendor API stand-in, builds the
# solution and runs its tests under Mono; "./build.sh example KEY [FIRST LAST EMAIL]" runs the example.
set -euo pipefail
cd "$(dirname "$0")"
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo

if ! command -v mono >/dev/null; then
    export DEBIAN_FRONTEND=noninteractive
    $SUDO apt-get install -y mono-complete || { $SUDO apt-get update && $SUDO apt-get install -y mono-complete; }
fi

stubs/VendorApi/start.sh
if [ "${1:-}" = example ]; then
    shift
    dotnet build examples/Valreno.T4RDock.Example -v q -nologo
    mono examples/Valreno.T4RDock.Example/bin/Debug/net48/Valreno.T4RDock.Example.exe "$@"
else
    dotnet test Valreno.T4RDock.slnx
fi
