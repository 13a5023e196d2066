#!/bin/sh
# Stand-in for the shop's thermal receipt printer: starts CUPS (listening on localhost only) and
# adds a cups-pdf queue named POS-Thermal, whose name ReceiptPrinter's keyword search finds.
# Each printed receipt lands as a PDF in ~/PDF (as root /root/PDF); `pdftotext` reads it back.
# Needs: apt-get install -y cups printer-driver-cups-pdf. Run as root.
set -e
pgrep -x cupsd >/dev/null || cupsd
for i in 1 2 3 4 5 6 7 8 9 10; do lpstat -r >/dev/null 2>&1 && break; sleep 1; done
lpadmin -p POS-Thermal -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpstat -p POS-Thermal
