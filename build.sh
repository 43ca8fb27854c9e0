#!/usr/bin/env bash
# Installs what is missing (Debian's mono-complete), starts the vendor API stand-in, builds the
# solution and runs its tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo

if ! command -v mono >/dev/null; then
    export DEBIAN_FRONTEND=noninteractive
    $SUDO apt-get install -y mono-complete || { $SUDO apt-get update && $SUDO apt-get install -y mono-complete; }
fi

stubs/VendorApi/start.sh
dotnet test Valreno.T4RDock.slnx
