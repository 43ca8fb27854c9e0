#!/usr/bin/env bash
# Points api.dock.vendor.example at this machine (a hosts entry, and a local certificate authority
# that the system and Mono trust, for the https addresses), then starts the vendor API stand-in
# in the background on ports 80 and 443 and waits until it answers.
set -euo pipefail
cd "$(dirname "$0")"
HOST=api.dock.vendor.example
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo

grep -q "[[:space:]]$HOST\$" /etc/hosts || echo "127.0.0.1 $HOST" | $SUDO tee -a /etc/hosts >/dev/null

if [ ! -f certs/server.crt ]; then
    mkdir -p certs
    openssl req -x509 -newkey rsa:2048 -nodes -days 825 -subj "/CN=Vendor API stand-in CA" \
        -keyout certs/ca.key -out certs/ca.crt 2>/dev/null
    openssl req -newkey rsa:2048 -nodes -subj "/CN=$HOST" -keyout certs/server.key -out certs/server.csr 2>/dev/null
    printf "subjectAltName=DNS:%s\nbasicConstraints=CA:FALSE\n" "$HOST" > certs/server.ext
    openssl x509 -req -in certs/server.csr -CA certs/ca.crt -CAkey certs/ca.key -CAcreateserial -days 825 \
        -extfile certs/server.ext -out certs/server.crt 2>/dev/null
fi
$SUDO cp certs/ca.crt /usr/local/share/ca-certificates/vendor-api-stand-in.crt
$SUDO update-ca-certificates >/dev/null 2>&1
$SUDO cert-sync --quiet /etc/ssl/certs/ca-certificates.crt

dotnet build -c Release -o bin/run >/dev/null
$SUDO pkill -f "bin/run/VendorApi.dll" || true
$SUDO nohup dotnet bin/run/VendorApi.dll --certs "$PWD/certs" > vendorapi.log 2>&1 &
for _ in $(seq 60); do
    curl -sf "https://$HOST/public/common/guidmap" >/dev/null && exit 0
    sleep 1
done
echo "The vendor API stand-in did not answer:" >&2
cat vendorapi.log >&2
exit 1
