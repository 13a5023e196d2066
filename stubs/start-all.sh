#!/bin/sh
# Starts every stand-in on 127.0.0.1 in the background (logs and data in stubs/data):
#   8701 licensing server, 8702 update server, 8703 M-Pesa gateway, 8704 SMS gateway,
# and the POS-Thermal receipt printer queue. Stop them with: kill $(cat stubs/data/pids)
# With a path to DalriZo.exe.config it also points the program's settings at the stand-ins.
# M-Pesa credentials come from MPESA_KEY, MPESA_SECRET, MPESA_SHORTCODE, MPESA_PASSKEY.
config=${1:+$(realpath "$1")}
cd "$(dirname "$0")"
mkdir -p data/updates
python3 licensing_server.py --port 8701 >data/licensing.log 2>&1 & echo $! >data/pids
python3 update_server.py --port 8702 >data/update.log 2>&1 & echo $! >>data/pids
python3 mpesa_gateway.py --port 8703 --key "${MPESA_KEY:-testkey}" --secret "${MPESA_SECRET:-testsecret}" \
  --shortcode "${MPESA_SHORTCODE:-174379}" --passkey "${MPESA_PASSKEY:-testpasskey}" >data/mpesa.log 2>&1 & echo $! >>data/pids
python3 sms_gateway.py --port 8704 >data/sms.log 2>&1 & echo $! >>data/pids
sh receipt_printer.sh || echo "receipt printer stand-in not started (needs root, cups, printer-driver-cups-pdf)"
if [ -n "$config" ]; then
  sed -i -e 's|"LicensingBaseUrl" value="[^"]*"|"LicensingBaseUrl" value="http://127.0.0.1:8701/pos_api/"|' \
    -e 's|"UpdateManifestUrl" value="[^"]*"|"UpdateManifestUrl" value="http://127.0.0.1:8702/manifest.json"|' \
    -e 's|"MpesaBaseUrl" value="[^"]*"|"MpesaBaseUrl" value="http://127.0.0.1:8703"|' "$config"
fi
echo "SMS gateway ApiUrl: http://127.0.0.1:8704/send"
