// Stand-in for the Microsoft.Xades library (XAdES starter kit for .NET, with its Microsoft.Xades.Transforms
// namespace): the members the program calls. It makes a real XAdES-BES signature on
// System.Security.Cryptography.Xml.SignedXml: QualifyingProperties (signing time, signing certificate digest,
// data object format) in a ds:Object, SignedProperties referenced with its Type URI and digested (exc-c14n).
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Microsoft.Xades.Transforms { internal class NamespaceMarker { } }

namespace Microsoft.Xades
{
    /// <summary>A set flag leaves that check out; 0 runs every check.</summary>
    [Flags]
    public enum XadesCheckSignatureMasks : ulong
    {
        IgnoreXmldsigSignature = 1,
        IgnoreSignedPropertiesReference = 2,
        IgnoreSigningCertificate = 4
    }

    public class XadesSignedXml : SignedXml
    {
        public const string XadesNamespaceUri = "http://uri.etsi.org/01903/v1.3.2#";
        public const string SignedPropertiesType = "http://uri.etsi.org/01903#SignedProperties";
        const string XPathUrl = "http://www.w3.org/TR/1999/REC-xpath-19991116";

        XadesObject xadesObject;
        XmlElement qualifyingProperties; // the element in the ds:Object, found here while signing

        public XadesSignedXml(XmlDocument signatureDocument) : base(signatureDocument) { }

        /// <summary>SHA-256 instead of SHA-1 for the SignedProperties reference digest.</summary>
        public bool UseSHA256 { get; set; }

        public void AddXadesObject(XadesObject xadesObject)
        {
            var doc = new XmlDocument();
            qualifyingProperties = xadesObject.QualifyingProperties.GetXml(doc);
            doc.AppendChild(qualifyingProperties);
            AddObject(new DataObject { Data = doc.ChildNodes });

            var reference = new Reference("#" + xadesObject.QualifyingProperties.SignedProperties.Id);
            reference.Type = SignedPropertiesType;
            reference.AddTransform(new XmlDsigExcC14NTransform());
            reference.DigestMethod = UseSHA256 ? XmlDsigSHA256Url : XmlDsigSHA1Url;
            AddReference(reference);
            this.xadesObject = xadesObject;
        }

        // Before the signature is in the document, "#xades-..." is found in the XAdES object.
        public override XmlElement GetIdElement(XmlDocument document, string idValue)
        {
            XmlElement found = base.GetIdElement(document, idValue);
            if (found == null && qualifyingProperties != null)
                foreach (XmlElement e in qualifyingProperties.GetElementsByTagName("*"))
                    if (e.GetAttribute("Id") == idValue) return e;
            return found;
        }

        /// <summary>
        /// The Signature element (owned by the signed document). The XPath filters name ds:Signature, and
        /// .NET's XPath transform reads prefixes only from the XPath element itself, so ds is declared there
        /// (outside the exc-c14n form of SignedInfo, so the signature value is unchanged).
        /// </summary>
        public new XmlElement GetXml()
        {
            XmlElement signature = base.GetXml();
            foreach (XmlElement xpath in signature.GetElementsByTagName("XPath", XmlDsigNamespaceUrl))
                if (xpath.InnerText.Contains("ds:") && !xpath.HasAttribute("xmlns:ds"))
                    xpath.SetAttribute("xmlns:ds", XmlDsigNamespaceUrl);
            return signature;
        }

        public bool XadesCheckSignature(XadesCheckSignatureMasks mask)
        {
            if (xadesObject == null) throw new CryptographicException("Brak obiektu XAdES w podpisie (AddXadesObject nie został wywołany).");
            bool ok = true;
            if ((mask & XadesCheckSignatureMasks.IgnoreXmldsigSignature) == 0)
            {
                // Since .NET 4.6.2 an XPath filter transform must be allowed explicitly.
                if (!SafeCanonicalizationMethods.Contains(XPathUrl)) SafeCanonicalizationMethods.Add(XPathUrl);
                ok &= CheckSignature();
            }
            string target = "#" + xadesObject.QualifyingProperties.SignedProperties.Id;
            if ((mask & XadesCheckSignatureMasks.IgnoreSignedPropertiesReference) == 0)
            {
                bool found = false;
                foreach (Reference r in SignedInfo.References) found |= r.Uri == target && r.Type == SignedPropertiesType;
                ok &= found && xadesObject.QualifyingProperties.Target == "#" + Signature.Id;
            }
            if ((mask & XadesCheckSignatureMasks.IgnoreSigningCertificate) == 0)
            {
                X509Certificate2 signer = null;
                foreach (object clause in KeyInfo)
                    if (clause is KeyInfoX509Data data && data.Certificates != null && data.Certificates.Count > 0)
                        signer = (X509Certificate2)data.Certificates[0];
                CertCollection certs = xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.CertCollection;
                bool match = false;
                if (signer != null)
                    foreach (Cert c in certs)
                        using (var hash = (HashAlgorithm)CryptoConfig.CreateFromName(c.CertDigest.DigestMethod))
                            match |= hash != null && c.CertDigest.DigestValue != null
                                && Convert.ToBase64String(hash.ComputeHash(signer.RawData)) == Convert.ToBase64String(c.CertDigest.DigestValue);
                ok &= match;
            }
            return ok;
        }
    }

    public class XadesObject
    {
        public QualifyingProperties QualifyingProperties { get; } = new QualifyingProperties();
    }

    public class QualifyingProperties
    {
        public string Target { get; set; }
        public SignedProperties SignedProperties { get; } = new SignedProperties();

        internal XmlElement GetXml(XmlDocument doc)
        {
            XmlElement e = Xml.El(doc, "QualifyingProperties");
            e.SetAttribute("xmlns:xades", XadesSignedXml.XadesNamespaceUri);
            e.SetAttribute("xmlns:ds", SignedXml.XmlDsigNamespaceUrl);
            e.SetAttribute("Target", Target);
            e.AppendChild(SignedProperties.GetXml(doc));
            return e;
        }
    }

    public class SignedProperties
    {
        public string Id { get; set; }
        public SignedSignatureProperties SignedSignatureProperties { get; } = new SignedSignatureProperties();
        public SignedDataObjectProperties SignedDataObjectProperties { get; } = new SignedDataObjectProperties();

        internal XmlElement GetXml(XmlDocument doc)
        {
            XmlElement e = Xml.El(doc, "SignedProperties");
            e.SetAttribute("Id", Id);
            e.AppendChild(SignedSignatureProperties.GetXml(doc));
            if (SignedDataObjectProperties.DataObjectFormatCollection.Count > 0)
                e.AppendChild(SignedDataObjectProperties.GetXml(doc));
            return e;
        }
    }

    public class SignedSignatureProperties
    {
        public DateTime SigningTime { get; set; }
        public SignaturePolicyIdentifier SignaturePolicyIdentifier { get; } = new SignaturePolicyIdentifier();
        public SigningCertificate SigningCertificate { get; } = new SigningCertificate();

        internal XmlElement GetXml(XmlDocument doc)
        {
            XmlElement e = Xml.El(doc, "SignedSignatureProperties");
            e.AppendChild(Xml.El(doc, "SigningTime", XmlConvert.ToString(SigningTime.AddTicks(-(SigningTime.Ticks % TimeSpan.TicksPerSecond)), XmlDateTimeSerializationMode.Local)));
            XmlElement sc = (XmlElement)e.AppendChild(Xml.El(doc, "SigningCertificate"));
            foreach (Cert c in SigningCertificate.CertCollection) sc.AppendChild(c.GetXml(doc));
            // Not implied and no policy id: XAdES-BES, the element is left out.
            if (SignaturePolicyIdentifier.SignaturePolicyImplied)
                e.AppendChild(Xml.El(doc, "SignaturePolicyIdentifier")).AppendChild(Xml.El(doc, "SignaturePolicyImplied"));
            return e;
        }
    }

    public class SignaturePolicyIdentifier
    {
        public bool SignaturePolicyImplied { get; set; }
    }

    public class SigningCertificate
    {
        public CertCollection CertCollection { get; } = new CertCollection();
    }

    public class CertCollection : CollectionBase
    {
        public Cert this[int index] => (Cert)List[index];
        public Cert Add(Cert objectToAdd) { List.Add(objectToAdd); return objectToAdd; }
    }

    /// <summary>xades:Cert - digest of the DER certificate and its issuer/serial.</summary>
    public class Cert
    {
        public DigestAlgAndValue CertDigest { get; } = new DigestAlgAndValue();
        public IssuerSerial IssuerSerial { get; } = new IssuerSerial();

        internal XmlElement GetXml(XmlDocument doc)
        {
            XmlElement e = Xml.El(doc, "Cert");
            XmlElement d = (XmlElement)e.AppendChild(Xml.El(doc, "CertDigest"));
            ((XmlElement)d.AppendChild(Xml.Ds(doc, "DigestMethod", null))).SetAttribute("Algorithm", CertDigest.DigestMethod);
            d.AppendChild(Xml.Ds(doc, "DigestValue", Convert.ToBase64String(CertDigest.DigestValue ?? new byte[0])));
            XmlElement s = (XmlElement)e.AppendChild(Xml.El(doc, "IssuerSerial"));
            s.AppendChild(Xml.Ds(doc, "X509IssuerName", IssuerSerial.X509IssuerName));
            s.AppendChild(Xml.Ds(doc, "X509SerialNumber", IssuerSerial.X509SerialNumber));
            return e;
        }
    }

    public class DigestAlgAndValue
    {
        /// <summary>Algorithm URI, e.g. SignedXml.XmlDsigSHA1Url.</summary>
        public string DigestMethod { get; set; }
        public byte[] DigestValue { get; set; }
    }

    public class IssuerSerial
    {
        public string X509IssuerName { get; set; }
        /// <summary>Decimal serial number.</summary>
        public string X509SerialNumber { get; set; }
    }

    public class SignedDataObjectProperties
    {
        public DataObjectFormatCollection DataObjectFormatCollection { get; } = new DataObjectFormatCollection();

        internal XmlElement GetXml(XmlDocument doc)
        {
            XmlElement e = Xml.El(doc, "SignedDataObjectProperties");
            foreach (DataObjectFormat f in DataObjectFormatCollection)
            {
                XmlElement fe = (XmlElement)e.AppendChild(Xml.El(doc, "DataObjectFormat"));
                fe.SetAttribute("ObjectReference", f.ObjectReferenceAttribute);
                if (f.MimeType != null) fe.AppendChild(Xml.El(doc, "MimeType", f.MimeType));
            }
            return e;
        }
    }

    public class DataObjectFormatCollection : CollectionBase
    {
        public DataObjectFormat Add(DataObjectFormat objectToAdd) { List.Add(objectToAdd); return objectToAdd; }
    }

    public class DataObjectFormat
    {
        public string ObjectReferenceAttribute { get; set; }
        public string MimeType { get; set; }
    }

    static class Xml
    {
        internal static XmlElement El(XmlDocument doc, string name, string text = null) =>
            Text(doc.CreateElement("xades", name, XadesSignedXml.XadesNamespaceUri), text);
        internal static XmlElement Ds(XmlDocument doc, string name, string text) =>
            Text(doc.CreateElement("ds", name, SignedXml.XmlDsigNamespaceUrl), text);
        static XmlElement Text(XmlElement e, string text) { if (text != null) e.InnerText = text; return e; }
    }
}
