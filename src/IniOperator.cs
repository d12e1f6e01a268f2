/*
 * Reads and writes key=value entries of a UTF-8 ini file, matching section and key names
 * case-insensitively. Both methods scan trimmed lines the same way: a line wrapped in brackets
 * switches the current section, and a line with '=' after its first character is an entry of that
 * section. Each write rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace JPK
{
    /// <summary>
    /// Odczyt i zapis zwykłego pliku ini ([sekcja] klucz=wartość); brak pliku, sekcji lub klucza daje "".
    /// </summary>
    public static class IniOperator
    {
        public static string CzytajIni(string plikIni, string sekcja, string klucz)
        {
            // A missing file reads the same as an absent key.
            if (!File.Exists(plikIni)) return "";
            string sAktualna = "";
            foreach (string linia in File.ReadAllLines(plikIni, Encoding.UTF8))
            {
                string l = linia.Trim();
                if (l.StartsWith("[") && l.EndsWith("]"))
                {
                    sAktualna = l.Substring(1, l.Length - 2).Trim();
                    continue;
                }
                // The check i > 0 skips lines without '=' and lines whose key would be empty.
                int i = l.IndexOf('=');
                if (i > 0 && string.Equals(sAktualna, sekcja, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(l.Substring(0, i).Trim(), klucz, StringComparison.OrdinalIgnoreCase))
                {
                    // The first matching entry wins, and the value is everything after the first
                    // '=', so "a=b=c" gives "b=c".
                    return l.Substring(i + 1).Trim();
                }
            }
            return "";
        }

        public static void PiszIni(string plikIni, string sekcja, string klucz, string wartosc)
        {
            List<string> linie = File.Exists(plikIni) ? new List<string>(File.ReadAllLines(plikIni, Encoding.UTF8)) : new List<string>();
            string sAktualna = null;
            // This holds the index of the last non-empty line seen in the target section, so a new
            // key lands after it and before any blank separator lines.
            int iKoniecSekcji = -1;
            for (int n = 0; n < linie.Count; n++)
            {
                string l = linie[n].Trim();
                if (l.StartsWith("[") && l.EndsWith("]"))
                {
                    sAktualna = l.Substring(1, l.Length - 2).Trim();
                    continue;
                }
                if (!string.Equals(sAktualna, sekcja, StringComparison.OrdinalIgnoreCase)) continue;
                if (l != "") iKoniecSekcji = n;
                int i = l.IndexOf('=');
                if (i > 0 && string.Equals(l.Substring(0, i).Trim(), klucz, StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first match is replaced, and it is written as klucz=wartosc without
                    // its original spacing.
                    linie[n] = klucz + "=" + wartosc;
                    File.WriteAllLines(plikIni, linie, Encoding.UTF8);
                    return;
                }
            }
            // The section header is missing or has no non-empty lines after it, so the key goes
            // right after the header, which is appended at the end if absent.
            if (iKoniecSekcji < 0)
            {
                int iNaglowek = linie.FindIndex(x => string.Equals(x.Trim(), "[" + sekcja + "]", StringComparison.OrdinalIgnoreCase));
                if (iNaglowek < 0)
                {
                    linie.Add("[" + sekcja + "]");
                    iNaglowek = linie.Count - 1;
                }
                iKoniecSekcji = iNaglowek;
            }
            linie.Insert(iKoniecSekcji + 1, klucz + "=" + wartosc);
            File.WriteAllLines(plikIni, linie, Encoding.UTF8);
        }
    }
}
