#!/bin/bash
# Stand-in for the Ministry of Finance JPK gateway: machine setup (run as root; safe to run again).
# Into stubs/Bramka/certs/ (not committed) it makes with openssl:
#   ca.pem/ca.key          local CA, installed into the system store (update-ca-certificates) and Mono's (cert-sync)
#   serwer.pem/serwer.key  HTTPS certificate of the server for the gateway and blob host names below
#   klucz_mf.pem/.key      the gateway's own RSA key pair: klucz_mf.pem is what the program's SciezkaKluczaMF points at
#   podpis.pfx             a signing certificate (no password) from the local CA, for the production-gateway check
# and maps the host names to 127.0.0.1 in /etc/hosts.
set -e
cd "$(dirname "$0")"
C=certs
HOSTY="e-dokumenty.mf.gov.pl test-e-dokumenty.mf.gov.pl taxdocumentstorage01.blob.core.windows.net taxdocumentstorage02.blob.core.windows.net"
mkdir -p $C

if [ ! -f $C/ca.pem ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=JPK Bramka - lokalne CA" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" \
    -keyout $C/ca.key -out $C/ca.pem 2>/dev/null
  rm -f $C/serwer.pem $C/podpis.pfx
fi

# Issues certs/$1.pem (+ .key) from the local CA with the extensions in $3.
wystaw() {
  openssl req -newkey rsa:2048 -nodes -subj "$2" -keyout $C/$1.key -out $C/$1.csr 2>/dev/null
  openssl x509 -req -in $C/$1.csr -CA $C/ca.pem -CAkey $C/ca.key -set_serial 0x$(openssl rand -hex 8) \
    -days 825 -extfile <(printf "$3") -out $C/$1.pem 2>/dev/null
  rm $C/$1.csr
}

# The server certificate is made again when the host list changed.
SAN="$(printf 'DNS:%s,' $HOSTY)IP:127.0.0.1"
if [ ! -f $C/serwer.pem ] || [ "$(cat $C/serwer.san 2>/dev/null)" != "$SAN" ]; then
  wystaw serwer "/CN=e-dokumenty.mf.gov.pl" \
    "subjectAltName=$SAN\nbasicConstraints=CA:FALSE\nkeyUsage=critical,digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\n"
  echo "$SAN" > $C/serwer.san
fi

# Kept once made: InitUploads already encrypted for it stay readable.
if [ ! -f $C/klucz_mf.pem ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=JPK Bramka - klucz szyfrowania dokumentow" \
    -keyout $C/klucz_mf.key -out $C/klucz_mf.pem 2>/dev/null
fi

if [ ! -f $C/podpis.pfx ]; then
  wystaw podpis "/CN=Podpis testowy JPK" \
    "basicConstraints=CA:FALSE\nkeyUsage=critical,digitalSignature,nonRepudiation\n"
  # 3DES/SHA1 PKCS#12: the form Mono can read.
  openssl pkcs12 -export -inkey $C/podpis.key -in $C/podpis.pem -certfile $C/ca.pem -passout pass: \
    -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -out $C/podpis.pfx
fi

cp $C/ca.pem /usr/local/share/ca-certificates/jpk-bramka-ca.crt
update-ca-certificates >/dev/null 2>&1
cert-sync --quiet /etc/ssl/certs/ca-certificates.crt >/dev/null

# /etc/hosts may be a bind mount: rewrite it in place.
{ grep -v '# JPK bramka' /etc/hosts || true; echo "127.0.0.1 $HOSTY # JPK bramka"; } > /tmp/hosts.bramka
cat /tmp/hosts.bramka > /etc/hosts
rm /tmp/hosts.bramka
echo "Bramka: certyfikaty w $(pwd)/$C, SciezkaKluczaMF = $(pwd)/$C/klucz_mf.pem"
