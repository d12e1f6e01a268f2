#!/bin/bash
# Test signing certificate for the JPK tests and tries of signing (run as root, safe to run again).
# It is the gateway stand-in's certs/podpis.pfx, issued by its local CA, so the production gateway's
# trust check accepts it: stubs/Bramka/setup.sh makes (or keeps) it and installs the CA. This imports it
# with its private key into Mono's CurrentUser My store, where frm_ListaCertyfikatow lists it.
set -e
cd "$(dirname "$0")/../stubs/Bramka"
bash setup.sh >/dev/null
# Earlier imports (from a CA made again) are removed first.
for h in $(certmgr -list -c My | awk '/Subject Name:/ { s = /JPK/ } /Unique Hash:/ && s { print $3 }'); do
  certmgr -del -c My "$h" >/dev/null
done
certmgr -add -c -p "" My certs/podpis.pfx >/dev/null
echo "Certyfikat podpisu: $(openssl x509 -in certs/podpis.pem -noout -subject -fingerprint -sha1)"
