using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using Microsoft.Xades;

namespace JPK
{
    /// <summary>
    /// Operacje na certyfikatach potrzebne do podpisu XAdES.
    /// </summary>
    public static class CryptHelper
    {
        /// <summary>
        /// Buduje wpis Cert (SigningCertificate) dla certyfikatu podpisującego: skrót SHA-1 z cert.RawData
        /// z metodą skrótu oraz wystawca i numer seryjny zapisany dziesiętnie.
        /// </summary>
        public static Cert ConvertX509ToXadesCert(X509Certificate2 cert)
        {
            Cert xadesCert = new Cert();
            xadesCert.CertDigest.DigestMethod = SignedXml.XmlDsigSHA1Url;
            using (SHA1 sha1 = SHA1.Create())
            {
                xadesCert.CertDigest.DigestValue = sha1.ComputeHash(cert.RawData);
            }

            // KeyInfoX509Data zamienia szesnastkowy numer seryjny na dziesiętny (tak jak w KeyInfo podpisu).
            KeyInfoX509Data daneWystawcy = new KeyInfoX509Data();
            daneWystawcy.AddIssuerSerial(cert.IssuerName.Name, cert.SerialNumber);
            X509IssuerSerial wystawca = (X509IssuerSerial)daneWystawcy.IssuerSerials[0];
            xadesCert.IssuerSerial.X509IssuerName = wystawca.IssuerName;
            xadesCert.IssuerSerial.X509SerialNumber = wystawca.SerialNumber;
            return xadesCert;
        }
    }
}
