// Stand-in for the MAPRegon company-registry client (GUS REGON lookup by NIP). Instead of the GUS service it
// reads a local registry file named by the setting PlikRejestru in section [GUS] of JPK.ini beside the program
// (AppDomain.CurrentDomain.BaseDirectory); a relative path is taken from that directory. The file is XML:
//   <Firmy>
//     <Firma><NIP>525-000-00-00</NIP><Regon>..</Regon><Nazwa>..</Nazwa><Wojewodztwo>..</Wojewodztwo>
//            <Powiat>..</Powiat><Gmina>..</Gmina><Ulica>..</Ulica><Miasto>..</Miasto><KodPocztowy>..</KodPocztowy></Firma>
//     ...
//   </Firmy>
// NIPs are compared by their digits only. A missing element reads as "".
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace MAPRegon
{
    public class MAP_Regon
    {
        /// <summary>Company found by the last GetDataByNIP (empty strings when nothing was found).</summary>
        public cFirmaInfo _cFirmaInfo = new cFirmaInfo();

        /// <summary>The company's &lt;Firma&gt; element as XML text, or "" when the NIP is not in the registry.</summary>
        public string GetDataByNIP(string nip)
        {
            _cFirmaInfo = new cFirmaInfo();
            string digits = Digits(nip);
            if (digits.Length == 0) return "";
            var doc = new XmlDocument();
            doc.Load(RegistryPath());
            foreach (XmlElement firma in doc.DocumentElement.SelectNodes("Firma"))
            {
                if (Digits(Field(firma, "NIP")) != digits) continue;
                _cFirmaInfo = new cFirmaInfo
                {
                    NIP = Field(firma, "NIP"), Regon = Field(firma, "Regon"), Nazwa = Field(firma, "Nazwa"),
                    Wojewodztwo = Field(firma, "Wojewodztwo"), Powiat = Field(firma, "Powiat"), Gmina = Field(firma, "Gmina"),
                    Ulica = Field(firma, "Ulica"), Miasto = Field(firma, "Miasto"), KodPocztowy = Field(firma, "KodPocztowy")
                };
                return firma.OuterXml;
            }
            return "";
        }

        static string Digits(string s) => new string((s ?? "").Where(char.IsDigit).ToArray());

        static string Field(XmlElement firma, string name) => firma[name]?.InnerText.Trim() ?? "";

        static string RegistryPath()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string ini = Path.Combine(dir, "JPK.ini"), section = null, path = null;
            if (File.Exists(ini))
                foreach (string raw in File.ReadAllLines(ini))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2).Trim();
                    else if (string.Equals(section, "GUS", StringComparison.OrdinalIgnoreCase) && line.Contains("=")
                             && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), "PlikRejestru", StringComparison.OrdinalIgnoreCase))
                        path = line.Substring(line.IndexOf('=') + 1).Trim();
                }
            if (string.IsNullOrEmpty(path))
                throw new InvalidOperationException("Brak ustawienia PlikRejestru w sekcji [GUS] pliku " + ini + " (plik rejestru firm).");
            path = Path.Combine(dir, path);
            if (!File.Exists(path)) throw new FileNotFoundException("Nie znaleziono pliku rejestru firm: " + path, path);
            return path;
        }
    }

    public class cFirmaInfo
    {
        public string NIP = "", Regon = "", Nazwa = "", Wojewodztwo = "", Powiat = "", Gmina = "", Ulica = "", Miasto = "", KodPocztowy = "";
    }
}
