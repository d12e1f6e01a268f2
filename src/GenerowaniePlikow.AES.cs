/*
 * Prepares the two files for sending a JPK: an AES-encrypted archive of the stored XML and the
 * InitUpload document that describes it. GenerujZaszyfrowanyAES has to run first. It writes the
 * XML, ZIP, .aes and .IV files to the temp folder and returns a DaneAES with the key, IV, sizes
 * and hashes. GenerujInitUpload takes that object, encrypts the same AES key with the RSA key from
 * the certificate, and copies the sizes and hashes into the XML. Regenerating the AES files
 * between the two calls would therefore break the match. The AES step throws on failure, while the
 * InitUpload step shows a message box and returns "".
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace JPK
{
    public static partial class GenerowaniePlikow
    {
        /// <summary>
        /// Namespace of every element in the InitUpload document.
        /// </summary>
        private static readonly XNamespace nsMF = "http://e-dokumenty.mf.gov.pl";

        #region ZASZYFROWANY AES
        /// <summary>
        /// Zapisany w bazie XML nagłówka → %TEMP%\JPKVAT_id.xml → ZIP → AES-256-CBC/PKCS7 ze świeżym
        /// kluczem i IV → sciezkaZip + ".aes" (IV obok w sciezkaZip + ".IV"). Zwraca DaneAES.
        /// </summary>
        public static object GenerujZaszyfrowanyAES(frm_Lista.TypyJPK typJPK, string idNaglowka)
        {
            // Takes the XML file type stored for this header and JPK type.
            byte[] bXML = BaseData.PobierzPlikZBazy(frm_Lista.TypyPlikow.XML, typJPK, idNaglowka);
            // The caller's catch shows this message and stops the step.
            if (bXML == null)
                throw new Exception("Brak zapisanego pliku XML dla pozycji " + idNaglowka);

            DaneAES dane = new DaneAES();
            // Path.GetTempPath ends with a separator, so plain concatenation works. This is the
            // same name GenerujXML writes to, and here it is overwritten with the stored bytes.
            dane.sciezkaXml = Path.GetTempPath() + "JPKVAT_" + idNaglowka + ".xml";
            File.WriteAllBytes(dane.sciezkaXml, bXML);
            // The size and SHA-256 hash describe the uncompressed XML, not the ZIP.
            dane.rozmiarXml = bXML.Length;
            dane.skrotSHA256Xml = Convert.ToBase64String(PrzygotowanieJPK.FunkcjaSkrotuSHA(bXML));

            //Kompresja
            if (File.Exists(dane.sciezkaXml + ".zip"))
                File.Delete(dane.sciezkaXml + ".zip");
            // The returned ZIP path is the base name for the .aes and .IV files below.
            dane.sciezkaZip = PrzygotowanieJPK.Kompresuj(dane.sciezkaXml, idNaglowka);

            //Szyfrowanie
            dane.kluczAES = PrzygotowanieJPK.GenerujKluczSHA();
            // A new key and IV are made on each call, so running the step again produces a
            // different encrypted file.
            dane.wektorIV = PrzygotowanieJPK.GenerujWektorInicjujacy();
            byte[] bZip = File.ReadAllBytes(dane.sciezkaZip);
            using (Aes aes = Aes.Create())
            {
                // The key size is set before the key is assigned. A key that is not 32 bytes
                // throws when assigned.
                aes.KeySize = 256;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = dane.kluczAES;
                aes.IV = dane.wektorIV;
                using (ICryptoTransform szyfrator = aes.CreateEncryptor())
                {
                    // The whole ZIP is encrypted in one block. PKCS7 pads the output up to the
                    // next multiple of 16, so a 1000-byte ZIP becomes 1008 bytes and a 1008-byte
                    // ZIP becomes 1024.
                    File.WriteAllBytes(dane.sciezkaZip + ".aes", szyfrator.TransformFinalBlock(bZip, 0, bZip.Length));
                }
            }
            // The raw IV bytes are saved next to the encrypted file.
            File.WriteAllBytes(dane.sciezkaZip + ".IV", dane.wektorIV);
            // Size and MD5 are taken from the encrypted file on disk, as InitUpload lists them.
            dane.rozmiarAES = new FileInfo(dane.sciezkaZip + ".aes").Length;
            dane.skrotMD5AES = PrzygotowanieJPK.FunkcjaSkrotuMD5(dane.sciezkaZip + ".aes");

            // PodstawowaObrobkaPliku(InitUpload) runs this step once more without storing its
            // file, so the stored AES file is replaced here: it must be the one the InitUpload
            // describes (same key, IV and MD5).
            if (!BaseData.ZapiszXMLDoBazy(dane.sciezkaZip + ".aes", frm_Lista.TypyPlikow.ZaszyfrowanyAES, typJPK, idNaglowka))
                throw new Exception("Nie udało się zapisać pliku AES do bazy");
            return dane;
        }
        #endregion

        #region INIT UPLOAD
        /// <summary>
        /// Niepodpisany dokument InitUpload opisujący plik z kroku AES, zapisany jako
        /// %TEMP%\InitUpload_id.xml. Zwraca jego ścieżkę albo "" przy błędzie.
        /// </summary>
        public static string GenerujInitUpload(frm_Lista.TypyJPK typJPK, string idNaglowka, object daneAes)
        {
            try
            {
                // A wrong object type or a missing .aes file returns "" without a message.
                DaneAES dane = daneAes as DaneAES;
                if (dane == null || !File.Exists(dane.sciezkaZip + ".aes"))
                    return "";

                //Klucz AES zaszyfrowany kluczem publicznym MF (RSA, PKCS#1 v1.5)
                byte[] bKlucz;
                // Only the certificate's public RSA key is used.
                using (X509Certificate2 certyfikatMF = new X509Certificate2(BaseData.SciezkaKluczaMF))
                using (RSA rsa = certyfikatMF.GetRSAPublicKey())
                {
                    // The encrypted key is as long as the RSA modulus, for example 256 bytes for a
                    // 2048-bit key.
                    bKlucz = rsa.Encrypt(dane.kluczAES, RSAEncryptionPadding.Pkcs1);
                }

                //Kod formularza z nagłówka (KodFormularza, KodSystemowy, WersjaSchemy)
                string[] kod = new string[3];
                using (SqlConnection conn = new SqlConnection(BaseData.CurrCnnStr))
                {
                    SqlCommand cmd = new SqlCommand("select KodFormularza, KodSystemowy, WersjaSchemy from tbl_Naglowek where id = @Id", conn);
                    cmd.Parameters.AddWithValue("@Id", Convert.ToInt32(idNaglowka));
                    conn.Open();
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        // When no header row exists the array keeps nulls, and the fallbacks below
                        // fill them.
                        if (dr.Read())
                            for (int i = 0; i < 3; i++)
                                kod[i] = dr[i].ToString();
                    }
                }
                // Only the V7 headers fill KodSystemowy/WersjaSchemy; the others take them from
                // KodFormularza in the file itself.
                XElement xKod = XDocument.Load(dane.sciezkaXml).Descendants().FirstOrDefault(x => x.Name.LocalName == "KodFormularza");
                // Each part falls back separately, and to "" when the file has no KodFormularza or
                // lacks the attribute.
                if (string.IsNullOrEmpty(kod[0])) kod[0] = xKod?.Value ?? "";
                if (string.IsNullOrEmpty(kod[1])) kod[1] = (string)xKod?.Attribute("kodSystemowy") ?? "";
                if (string.IsNullOrEmpty(kod[2])) kod[2] = (string)xKod?.Attribute("wersjaSchemy") ?? "";

                // Key, IV, sizes and hashes all come from the same DaneAES, which ties this
                // document to one specific .aes file.
                XDocument xInit = new XDocument(
                    new XElement(nsMF + "InitUpload",
                        new XElement(nsMF + "DocumentType", "JPK"),
                        new XElement(nsMF + "Version", "01.02.01.20160617"),
                        new XElement(nsMF + "EncryptionKey", new XAttribute("algorithm", "RSA"), new XAttribute("mode", "ECB"),
                            new XAttribute("padding", "PKCS#1"), new XAttribute("encoding", "Base64"), Convert.ToBase64String(bKlucz)),
                        new XElement(nsMF + "DocumentList",
                            new XElement(nsMF + "Document",
                                new XElement(nsMF + "FormCode", new XAttribute("systemCode", kod[1]), new XAttribute("schemaVersion", kod[2]), kod[0]),
                                new XElement(nsMF + "FileName", Path.GetFileName(dane.sciezkaXml)),
                                new XElement(nsMF + "ContentLength", dane.rozmiarXml),
                                new XElement(nsMF + "HashValue", new XAttribute("algorithm", "SHA-256"), new XAttribute("encoding", "Base64"), dane.skrotSHA256Xml),
                                new XElement(nsMF + "FileSignatureList", new XAttribute("filesNumber", 1),
                                    new XElement(nsMF + "Packaging",
                                        new XElement(nsMF + "SplitZip", new XAttribute("type", "split"), new XAttribute("mode", "zip"))),
                                    new XElement(nsMF + "Encryption",
                                        new XElement(nsMF + "AES", new XAttribute("size", 256), new XAttribute("block", 16), new XAttribute("mode", "CBC"), new XAttribute("padding", "PKCS#7"),
                                            new XElement(nsMF + "IV", new XAttribute("bytes", 16), new XAttribute("encoding", "Base64"), Convert.ToBase64String(dane.wektorIV)))),
                                    new XElement(nsMF + "FileSignature",
                                        new XElement(nsMF + "OrdinalNumber", 1),
                                        new XElement(nsMF + "FileName", Path.GetFileName(dane.sciezkaZip) + ".aes"),
                                        new XElement(nsMF + "ContentLength", dane.rozmiarAES),
                                        new XElement(nsMF + "HashValue", new XAttribute("algorithm", "MD5"), new XAttribute("encoding", "Base64"), dane.skrotMD5AES)))))));

                string sciezka = Path.GetTempPath() + "InitUpload_" + idNaglowka + ".xml";
                // Written as UTF-8 without a byte-order mark, indented.
                using (XmlWriter w = XmlWriter.Create(sciezka, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                {
                    xInit.Save(w);
                }
                return sciezka;
            }
            catch (Exception ex)
            {
                // Every failure, including a missing certificate or XML file, ends here with a
                // message and "".
                MessageBox.Show("Nie udało się wygenerować pliku InitUpload: " + ex.Message, "InitUpload...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "";
            }
        }
        #endregion
    }
}
