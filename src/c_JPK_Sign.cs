/*
 * Signs an XML document with an enveloped XAdES signature built on Microsoft.Xades and writes the
 * signed result to disk. The byte-array overload writes the input to a temp file and hands the
 * path to the path overload. That overload lets the user pick a certificate in
 * frm_ListaCertyfikatow, stores it in Certificate and loads the document. The XmlDocument overload
 * then builds the signature, appends it to the root element, verifies it and saves only on
 * success. SignMethod should be set before signing and defaults to SHA1, the zero value; failures
 * end as null or false, some after a message box.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Xades;

namespace JPK
{
    internal class c_JPK_Sign
    {
        public enum SignAlgorithmMethod
        {
            SHA1 = 0,
            SHA256 = 1
        }
        public SignAlgorithmMethod SignMethod { get; set; }
        /// <summary>
        /// Set by the path overload from the chosen row. The XmlDocument overload reads it but
        /// never sets it, so calling that overload directly needs Certificate assigned first.
        /// </summary>
        public X509Certificate2 Certificate { get; set; }

        public c_JPK_Sign()
        {

        }


        
        /// <summary>
        /// Funkcja podpisana plik.xml na podstawie dostarczonej tablicy bajtów
        /// </summary>
        public byte[] SignXades(byte[] sourceBytes,bool preserveWS=true)
        {
            try
            {
                // Both paths come from Path.GetTempFileName, which creates empty files.
                // SaveXMLWithoutBOM overwrites the output file only when signing and verification
                // both succeed.
                string inputPath = Path.GetTempFileName();
                File.WriteAllBytes(inputPath, sourceBytes);
                string ouputPath = Path.GetTempFileName();
                bool signDone = SignXades(inputPath, ouputPath, preserveWS);
                // A false result skips this return and falls through to the final null, so callers
                // cannot tell a cancelled dialog from a failed signature.
                if (signDone)
                    return File.ReadAllBytes(ouputPath);

            }
            catch (Exception ex)
            {
                // Choosing No returns null at once. Choosing Yes shows the stack trace in a second
                // box before returning null.
                if (MessageBox.Show($"Podczas podpisywania pliku Xml wystąpiły błędy \n\n{ex.Message}\n\nWyświetlić szczegóły?", "Podpisywanie pliku InitUpload", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return null;
                }
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas pobierania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            return null;
        }


       
        public bool SignXades(string filePath, string outputPath,bool preserveWS=true)
        {
            try
            {
                frm_ListaCertyfikatow frmC = new frm_ListaCertyfikatow();
                // Only Cancel aborts here. Any other dialog result goes on to read RetRow, and a
                // null row also returns false.
                if (frmC.ShowDialog() == DialogResult.Cancel)
                    return false;
                DataRowView rRow = frmC.RetRow;
                frmC.Dispose();
                frmC = null;
                if (rRow == null) 
                { 
                    return false; 
                }

                BaseData.DajOkno(BaseData.E_Okna.PanelSterownia).Refresh();

                // The picker's row carries the certificate object in its UserData column. A value
                // of another type throws InvalidCastException, which the catch below turns into
                // false.
                Certificate = (X509Certificate2)rRow["UserData"];
                XmlDocument doc = new XmlDocument();
                // PreserveWhitespace is set before Load so that whitespace nodes stay in the tree
                // that gets canonicalized and digested.
                doc.PreserveWhitespace = preserveWS;
                doc.Load(filePath);
                return SignXades(doc, outputPath);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool SignXades(XmlDocument metaXML, string outputPath)
        {
            var xadesSignedXml = new XadesSignedXml(metaXML);
            XadesCheckSignatureMasks mask = 0;
            try
            {
                xadesSignedXml.UseSHA256 = SignMethod == SignAlgorithmMethod.SHA256;

                // According to Table 1 - part 15
                xadesSignedXml.Signature.Id = "id-1234";
                xadesSignedXml.SigningKey = Certificate.PrivateKey;
                xadesSignedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                // Only SHA1 selects RSA-SHA1; the other value selects RSA-SHA256, matching the
                // UseSHA256 flag set above.
                xadesSignedXml.SignedInfo.SignatureMethod = SignMethod == SignAlgorithmMethod.SHA1 ? SignedXml.XmlDsigRSASHA1Url
                                                                                                    : SignedXml.XmlDsigRSASHA256Url;

                // According to table 2 - part 15
                Reference reference = new Reference();
                reference.Id = "r-id-1";
                // An empty Uri makes the reference cover the whole document that will contain the
                // signature.
                reference.Uri = "";
                reference.Type = "";

                // Rozwiązanie ze str 6 :
                var namespaces = new Dictionary<string, string>();
                namespaces["ds"] = "http://www.w3.org/2000/09/xmldsig#";
                // The signature is appended inside the same document it signs, so this filter
                // drops ds:Signature and everything under it before digesting. Without it, the
                // digest would change once the signature is added. The dictionary binds the ds
                // prefix that the XPath uses.
                reference.AddTransform(new Security.Cryptography.Xml.XmlDsigXPathWithNamespacesTransform("not(ancestor-or-self::ds:Signature)",null, namespaces));
                // Canonicalization runs after the filter, on the nodes that remain.
                reference.AddTransform(new XmlDsigExcC14NTransform());
                reference.DigestMethod = SignMethod == SignAlgorithmMethod.SHA1 ? SignedXml.XmlDsigSHA1Url 
                                                                                : SignedXml.XmlDsigSHA256Url;

                xadesSignedXml.AddReference(reference);

                KeyInfo keyInfo = new KeyInfo();
                KeyInfoX509Data keyInfoData = new KeyInfoX509Data(Certificate);
                // Dostawca wymaga dodania informacji wystawcy
                keyInfoData.AddIssuerSerial(Certificate.IssuerName.Name, Certificate.SerialNumber.ToString());
                keyInfoData.IssuerSerials.ToArray();

                keyInfo.AddClause(keyInfoData);
                xadesSignedXml.KeyInfo = keyInfo;

                XadesObject xadesObject = new XadesObject();
                xadesObject.QualifyingProperties.Target = string.Format("#{0}", xadesSignedXml.Signature.Id);
                xadesObject.QualifyingProperties.SignedProperties.Id = string.Format("xades-{0}",
                                                                            xadesSignedXml.Signature.Id);

                // Register the certificate that was used to sign this document
                // Table 3
                xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningTime = DateTime.Now;
                xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties
                    .SignaturePolicyIdentifier.SignaturePolicyImplied = false;

                xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.CertCollection.Add(CryptHelper.ConvertX509ToXadesCert(Certificate));
                ArrayList il = keyInfoData.IssuerSerials;
                X509IssuerSerial xIssuer = (X509IssuerSerial)il[0];
                // Overwrites the serial number that CryptHelper.ConvertX509ToXadesCert placed in
                // the first SigningCertificate entry with the value given to AddIssuerSerial. Both
                // parts of the signature therefore carry the same string.
                xadesObject.QualifyingProperties.SignedProperties.SignedSignatureProperties.SigningCertificate.CertCollection[0].IssuerSerial.X509SerialNumber = xIssuer.SerialNumber;
                // Register data object format -> this is the main component to be included
                // in case of enveloping signature
                var dataObjectFormat = new DataObjectFormat();

                // Not sure if the following line would be needed i.e. signed proeprties should
                // be pointing to this object
                dataObjectFormat.ObjectReferenceAttribute = string.Format("#{0}", reference.Id);
                dataObjectFormat.MimeType = "text/xml";

                xadesObject.QualifyingProperties.SignedProperties.SignedDataObjectProperties.DataObjectFormatCollection.Add(dataObjectFormat);

                xadesSignedXml.AddXadesObject(xadesObject);

                log.Log("ComputeSignature","","", "SignXades");
                // Must run after the reference, KeyInfo and XAdES object have all been added,
                // because they are part of what gets signed.
                xadesSignedXml.ComputeSignature();
              
                log.Log("AppendChild", "", "", "SignXades");
                log.Log(xadesSignedXml.GetXml().InnerText, "", "", "SignXades");

                // GetXml is taken after ComputeSignature so the appended element carries the
                // computed value. Appending to DocumentElement puts it inside the root, where the
                // XPath filter excludes it from the digest.
                metaXML.DocumentElement.AppendChild(xadesSignedXml.GetXml());

                mask = 0;

            }
            catch (CryptographicException ex)
            {                
                MessageBox.Show($"Błąd CryptographicException w metodzie SignXades(){ex.Message}\n{ex.StackTrace}\n{ex?.InnerException?.Message}");
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Błąd w metodzie SignXades(){ex.Message}\n{ex.StackTrace}\n{ex?.InnerException?.Message}");

                return false;
            }
            // Runs outside the try, so an exception from verification is not caught here and
            // reaches the caller; the path overload's catch turns it into false.
            bool signatureValidationResult = xadesSignedXml.XadesCheckSignature(mask);
            // A failed check writes nothing to outputPath, and the method returns false.
            if (signatureValidationResult) SaveXMLWithoutBOM(metaXML, outputPath);

            return signatureValidationResult;
        }

        /// <summary>
        /// new UTF8Encoding(false) drops the byte order mark, so the file starts directly with the
        /// XML text. XmlWriter.Create replaces any existing file at path.
        /// </summary>
        private void SaveXMLWithoutBOM(XmlDocument doc, string path)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);

            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                doc.Save(writer);
            }
        }
    }
}
