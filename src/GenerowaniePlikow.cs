/*
 * Builds a JPK XML file for one header from database rows. GenerujXML reads the header and picks
 * the namespaces, system code, schema version, period style, subject layout and content writer
 * from the JPK type and the header's code fields. It then writes the root, Naglowek, Podmiot1 and
 * the content to a temp file. One Plik object carries the writer, namespaces, header id and header
 * row through every writer. Row elements are driven by field-description strings that Plik.Wiersz
 * parses, formatting values with Wartosc, Kwota and Flaga, while the control totals come from
 * Suma. The result is the file path, or "" when the header or its variant has no generator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace JPK
{
    public static partial class GenerowaniePlikow
    {
        #region GENEROWANIE XML
        /// <summary>
        /// The type-definition namespace bound to the etd prefix on the root; each form variant
        /// picks one of these four.
        /// </summary>
        private const string sEtd2016 = "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/";
        private const string sEtd2018 = "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2018/08/24/eD/DefinicjeTypy/";
        private const string sEtd2020 = "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2020/03/11/eD/DefinicjeTypy/";
        private const string sEtd2021 = "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2021/06/08/eD/DefinicjeTypy/";
        /// <summary>
        /// Invariant culture makes decimals use a dot, as in "12.50", whatever the machine's
        /// culture.
        /// </summary>
        private static readonly CultureInfo CI = CultureInfo.InvariantCulture;

        // Opis pól wiersza: nazwa elementu = nazwa kolumny, potem typ: $ kwota (2 miejsca), % kwota
        // w pełnych złotych, # data, ! znacznik "1" (pisany tylko gdy prawda), ^ true/false, ~ liczba;
        // na końcu ? = pomiń pustą wartość, - = pomiń też zero, =Pole = pomiń gdy równe innemu polu
        // (import wstawia wtedy to pole w miejsce brakującego). Ta sama struktura jest w src/xsd.
        private static string K(int od, int doK) => string.Join(" ", Enumerable.Range(od, doK - od + 1).Select(i => "K_" + i + "$-"));
        /// <summary>
        /// Gives "GTU_01! GTU_02! ... GTU_13!", flags written as "1" only when set.
        /// </summary>
        private static readonly string sGTU = string.Join(" ", Enumerable.Range(1, 13).Select(i => "GTU_" + i.ToString("00") + "!"));
        /// <summary>
        /// P_1# is a required date, P_4A? is optional text, and P_13_1$- is an amount left out when
        /// empty or zero.
        /// </summary>
        private const string sFaktura = "P_1# P_2A P_3A P_3B P_3C P_3D P_4A? P_4B? P_5A? P_5B? P_6#? P_13_1$- P_14_1$- P_14_1W$- P_13_2$- P_14_2$- P_14_2W$- " +
            "P_13_3$- P_14_3$- P_14_3W$- P_13_4$- P_14_4$- P_14_4W$- P_13_5$- P_14_5$- P_13_6$- P_13_7$- P_15$ P_16^ P_17^ P_18^ P_18A^? " +
            "P_19^ P_19A? P_19B? P_19C? P_20^ P_20A? P_20B? P_21^ P_21A? P_21B? P_21C? P_22^? P_22A#? P_22B? P_22C? P_23^ " +
            "P_106E_2^ P_106E_3^ P_106E_3A^ RodzajFaktury PrzyczynaKorekty? NrFaKorygowanej? OkresFaKorygowanej? NrFaZaliczkowej? ZalZaplata$- ZalPodatek$-";

        /// <summary>
        /// Plik JPK nagłówka idNaglowka zbudowany z bazy, w strukturze czytanej przez import z XML
        /// (frm_Lista.mnu_WczytajDaneZXML), zapisany jako %TEMP%\JPKVAT_id.xml. Wzór wybierany po
        /// KodFormularza/WariantFormularza/KodSystemowy nagłówka; "" gdy dla wariantu nie ma generatora.
        /// </summary>
        public static string GenerujXML(frm_Lista.TypyJPK typJPK, string idNaglowka)
        {
            Plik x = new Plik { id = Convert.ToInt32(idNaglowka) };
            DataTable tNaglowek = BaseData.DajTabele("select * from tbl_Naglowek where Id = " + x.id, "tbl_Naglowek");
            // A missing header gives "" and writes no file.
            if (tNaglowek.Rows.Count == 0) return "";
            x.n = tNaglowek.Rows[0];

            string sKod = Tekst(x.n, "KodFormularza").Trim().ToUpper();
            string sWariant = Tekst(x.n, "WariantFormularza").Trim();
            // Upper-cased with spaces removed, so "jpk_v7m (2)" becomes "JPK_V7M(2)" for the
            // Contains and StartsWith checks.
            string sKodSys = Tekst(x.n, "KodSystemowy").ToUpper().Replace(" ", "");
            // Defaults for the types that do not set them. Period "daty" writes DataOd and DataDo,
            // and subject style "etd" is used by FA, MAG and KR.
            string sSys = "", sWer = "1-0", sOkres = "daty", sPodmiot = "etd", sKorzen = "JPK", sPrefiks = null;
            Action<Plik> tresc;

            switch (typJPK)
            {
                case frm_Lista.TypyJPK.JPK_V7:
                    bool bK = sKodSys.Contains("V7K");
                    // The generation comes from KodSystemowy first and from WariantFormularza
                    // second. For example "JPK_V7K(1)" gives bK = true and iGen = 1.
                    int iGen = sKodSys.Contains("(2)") ? 2 : sKodSys.Contains("(1)") ? 1 : sWariant == "2" ? 2 : sWariant == "1" ? 1 : 0;
                    // When neither source names generation 1 or 2, there is no generator and "" is
                    // returned.
                    if (iGen == 0) return "";
                    x.ns = iGen == 1 ? (bK ? "http://crd.gov.pl/wzor/2020/05/08/9394/" : "http://crd.gov.pl/wzor/2020/05/08/9393/")
                                     : (bK ? "http://crd.gov.pl/wzor/2021/12/27/11149/" : "http://crd.gov.pl/wzor/2021/12/27/11148/");
                    x.etd = iGen == 1 ? sEtd2018 : sEtd2021;
                    // The prefix is "JPK_V7M" or "JPK_V7K" and is used below to decide whether the
                    // header's own system code applies.
                    sPrefiks = "JPK_V7" + (bK ? "K" : "M");
                    // The built default, such as "JPK_V7M (2)", is replaced below when the
                    // header's code starts with the prefix.
                    sSys = sPrefiks + " (" + iGen + ")";
                    sWer = iGen == 1 ? "1-2E" : "1-0E";
                    sOkres = bK ? "k" : "m";
                    sPodmiot = "v7";
                    tresc = p => V7(p, iGen);
                    break;
                case frm_Lista.TypyJPK.JPK_VAT:
                    // Only variants 2 and 3 of JPK_VAT are generated.
                    if (sKod != "JPK_VAT" || (sWariant != "2" && sWariant != "3")) return "";
                    x.ns = sWariant == "2" ? "http://jpk.mf.gov.pl/wzor/2016/10/26/10261/" : "http://jpk.mf.gov.pl/wzor/2017/11/13/1113/";
                    x.etd = sEtd2016;
                    sSys = "JPK_VAT (" + sWariant + ")";
                    sWer = sWariant == "2" ? "1-0" : "1-1";
                    sPodmiot = "vat" + sWariant;
                    tresc = VAT;
                    break;
                case frm_Lista.TypyJPK.JPK_FA:
                    if (sKod != "JPK_FA" || (sWariant != "2" && sWariant != "3")) return "";
                    x.ns = sWariant == "2" ? "http://jpk.mf.gov.pl/wzor/2019/03/21/03211/" : "http://jpk.mf.gov.pl/wzor/2019/09/27/09271/";
                    x.etd = sEtd2018;
                    sSys = "JPK_FA (" + sWariant + ")";
                    // Variant 3 adds KodWaluty to invoices and writes orders.
                    tresc = p => FA(p, sWariant == "3");
                    break;
                case frm_Lista.TypyJPK.JPK_MAG:
                    if (sKod != "JPK_MAG" || sWariant != "1") return "";
                    x.ns = "http://jpk.mf.gov.pl/wzor/2016/03/09/03093/";
                    x.etd = sEtd2016;
                    sSys = "JPK_MAG (1)";
                    tresc = MAG;
                    break;
                case frm_Lista.TypyJPK.JPK_KR:
                    if (sKod != "JPK_KR" || sWariant != "1") return "";
                    x.ns = "http://jpk.mf.gov.pl/wzor/2016/03/09/03091/";
                    x.etd = sEtd2016;
                    sSys = "JPK_KR (1)";
                    tresc = KR;
                    break;
                case frm_Lista.TypyJPK.VAT_UE:
                    if (sKod != "VAT-UE" && sKod != "VAT-UEK") return "";
                    bool bKor = sKod == "VAT-UEK";
                    // Wariant 4 ma starsze przestrzenie nazw, każdy inny zapisywany jest według wariantu 5.
                    if (sWariant == "4")
                    {
                        x.ns = bKor ? "http://crd.gov.pl/wzor/2017/01/11/3845/" : "http://crd.gov.pl/wzor/2017/01/11/3846/";
                        x.etd = sEtd2016;
                    }
                    else
                    {
                        // An empty variant is treated as 5, and that value is also written to
                        // WariantFormularza.
                        if (sWariant == "") sWariant = "5";
                        x.ns = bKor ? "http://crd.gov.pl/wzor/2021/01/26/10316/" : "http://crd.gov.pl/wzor/2021/01/12/10293/";
                        x.etd = sEtd2020;
                    }
                    // Spaces were removed from sKodSys, so the prefix carries no space. A stored
                    // "VAT-UE (5)" becomes "VAT-UE(5)" and matches "VAT-UE(".
                    sPrefiks = sKod + "(";
                    sSys = sKod + " (" + sWariant + ")";
                    // A correction in any variant but 4 gets "2-1E"; everything else gets "1-0E".
                    sWer = bKor && sWariant != "4" ? "2-1E" : "1-0E";
                    sOkres = "ue";
                    // VAT-UE files use Deklaracja as the root instead of JPK.
                    sKorzen = "Deklaracja";
                    tresc = p => VATUE(p, bKor);
                    break;
                default:
                    return "";
            }
            // Kod systemowy i wersja schematu z nagłówka, gdy należą do tego formularza (V7, VAT-UE);
            // import innych rodzajów zostawia w nagłówku wartości poprzednio wczytanego pliku.
            if (sPrefiks != null && sKodSys.StartsWith(sPrefiks))
            {
                // The stored text is used as it is, with its original spacing. WersjaSchemy
                // replaces the default only when it is non-empty.
                sSys = Tekst(x.n, "KodSystemowy");
                if (Tekst(x.n, "WersjaSchemy") != "") sWer = Tekst(x.n, "WersjaSchemy");
            }

            // GenerujZaszyfrowanyAES later overwrites this same path with the XML stored in the
            // database.
            string sciezka = Path.GetTempPath() + "JPKVAT_" + idNaglowka + ".xml";
            using (x.w = XmlWriter.Create(sciezka, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
            {
                x.w.WriteStartDocument();
                // The root is written in the tns namespace, so tns is declared there. etd is
                // declared explicitly on the next line.
                x.Start(sKorzen);
                x.w.WriteAttributeString("xmlns", "etd", null, x.etd);
                // KodFormularza is trimmed but keeps the header's original case.
                Naglowek(x, Tekst(x.n, "KodFormularza").Trim(), sSys, sWer, sWariant, sOkres);
                Podmiot(x, sPodmiot);
                // Writes the content chosen by the switch.
                tresc(x);
                x.Koniec();
                x.w.WriteEndDocument();
            }
            return sciezka;
        }

        private static void Naglowek(Plik x, string sKod, string sSys, string sWer, string sWariant, string sOkres)
        {
            DataRow n = x.n;
            x.Start("Naglowek");
            // Written by hand instead of with E because the element carries attributes.
            x.w.WriteStartElement("tns", "KodFormularza", x.ns);
            x.w.WriteAttributeString("kodSystemowy", sSys);
            x.w.WriteAttributeString("wersjaSchemy", sWer);
            x.w.WriteString(sKod);
            x.Koniec();
            x.E("WariantFormularza", sWariant);
            // An empty CelZlozenia is written as "1".
            x.E("CelZlozenia", Tekst(n, "CelZlozenia") == "" ? "1" : Tekst(n, "CelZlozenia"));
            // A NULL or missing creation date falls back to the current local time, written
            // without a time zone.
            x.E("DataWytworzeniaJPK", (n["DataWytworzeniaJPK"] is DateTime dt ? dt : DateTime.Now).ToString("yyyy-MM-ddTHH:mm:ss", CI));
            DateTime? dOd = n["DataOd"] as DateTime?;
            if (sOkres == "daty")
            {
                // Wartosc returns null for an empty date, so an empty element is written.
                x.E("DataOd", Wartosc(n["DataOd"], '#') ?? "");
                x.E("DataDo", Wartosc(n["DataDo"], '#') ?? "");
            }
            else
            {
                // VAT-UE: okres pliku to miesiąc z DataOd (import ustawia ją na pierwszy dzień miesiąca z pliku).
                bool bUE = sOkres == "ue" && dOd != null;
                // VAT-UE with DataOd uses DataOd's year. Otherwise the Rok column is used, and
                // DataOd's year only when Rok is empty.
                string sRok = bUE || Tekst(n, "Rok") == "" ? dOd?.Year.ToString() ?? "" : Tekst(n, "Rok");
                // Monthly files fall back to DataOd's month when Miesiac is empty. Quarterly files
                // keep Miesiac as it is, even when empty.
                string sMiesiac = bUE || (sOkres != "k" && Tekst(n, "Miesiac") == "") ? dOd?.Month.ToString() ?? "" : Tekst(n, "Miesiac");
                x.E("Rok", sRok);
                // Quarterly with Miesiac "" and Kwartal "2" skips Miesiac and writes Rok and
                // Kwartal. Monthly writes Miesiac even when it is empty.
                if (sOkres != "k" || sMiesiac != "") x.E("Miesiac", sMiesiac);
                if (sOkres == "k" && Tekst(n, "Kwartal") != "") x.E("Kwartal", Tekst(n, "Kwartal"));
            }
            // DomyslnyKodWaluty appears only when set.
            if (Tekst(n, "DomyslnyKodWaluty") != "") x.E("DomyslnyKodWaluty", Tekst(n, "DomyslnyKodWaluty"));
            x.E("KodUrzedu", Tekst(n, "KodUrzedu"));
            x.Koniec();
        }

        /// <summary>
        /// Podmiot1 w układzie, który czyta import danego rodzaju: v7 i vat3 mają NIP i nazwę w
        /// przestrzeni wzoru, vat2 i etd w przestrzeni typów (etd); adres etd tylko w stylu etd.
        /// </summary>
        private static void Podmiot(Plik x, string sStyl)
        {
            // Uses the subject row with the lowest Id. With no row, an empty new row is used, so
            // every text reads "" and every flag reads false.
            DataTable t = BaseData.DajTabele("select * from tbl_Podmiot where IdNaglowka = " + x.id + " order by Id", "tbl_Podmiot");
            DataRow p = t.Rows.Count > 0 ? t.Rows[0] : t.NewRow();
            bool bEtd = sStyl == "vat2" || sStyl == "etd";
            x.Start("Podmiot1");
            // Only the v7 style can write OsobaFizyczna, and only when the flag column is set.
            if (sStyl == "v7" && Flaga(Pole(p, "OSOBA_FIZYCZNA")))
            {
                x.Start("OsobaFizyczna");
                x.Etd("NIP", Tekst(p, "NIP"));
                x.Etd("ImiePierwsze", Tekst(p, "IMIE"));
                x.Etd("Nazwisko", Tekst(p, "NAZWISKO"));
                // The birth date is formatted through Wartosc as yyyy-MM-dd.
                if (Tekst(p, "DATAURODZENIA") != "") x.Etd("DataUrodzenia", Wartosc(Tekst(p, "DATAURODZENIA"), '#'));
            }
            else
            {
                x.Start(sStyl == "v7" ? "OsobaNiefizyczna" : "IdentyfikatorPodmiotu");
                if (bEtd) x.Etd("NIP", Tekst(p, "NIP")); else x.E("NIP", Tekst(p, "NIP"));
                if (bEtd) x.Etd("PelnaNazwa", Tekst(p, "PelnaNazwa")); else x.E("PelnaNazwa", Tekst(p, "PelnaNazwa"));
                // REGON goes in the etd namespace in every style, and only when present.
                if (Tekst(p, "Regon") != "") x.Etd("REGON", Tekst(p, "Regon"));
            }
            if (sStyl == "v7" || sStyl == "vat3")
            {
                if (Tekst(p, "Email") != "") x.E("Email", Tekst(p, "Email"));
                if (sStyl == "v7" && Tekst(p, "Telefon") != "") x.E("Telefon", Tekst(p, "Telefon"));
            }
            x.Koniec();
            // Every style writes the address except v7 with an empty KodKraju.
            if (sStyl != "v7" || Tekst(p, "KodKraju") != "")
            {
                x.Start("AdresPodmiotu");
                // Fields marked with ? are skipped when empty. The rest are written even when
                // empty.
                foreach (string s in "KodKraju Wojewodztwo Powiat Gmina Ulica? NrDomu NrLokalu? Miejscowosc KodPocztowy Poczta".Split(' '))
                {
                    string sPole = s.TrimEnd('?');
                    if (s.EndsWith("?") && Tekst(p, sPole) == "") continue;
                    // Only the etd style puts address fields in the etd namespace.
                    if (sStyl == "etd") x.Etd(sPole, Tekst(p, sPole)); else x.E(sPole, Tekst(p, sPole));
                }
                x.Koniec();
            }
            x.Koniec();
        }

        private static void V7(Plik x, int iGen)
        {
            // The Deklaracja part is written only when a declaration row exists.
            DataTable tD = x.Tabela("tbl_v7_Deklaracja");
            if (tD.Rows.Count > 0)
            {
                x.Start("Deklaracja");
                x.Start("Naglowek");
                x.w.WriteStartElement("tns", "KodFormularzaDekl", x.ns);
                // Each pair maps an attribute to a header column. An empty column leaves its
                // attribute out.
                foreach (string s in new[] { "kodSystemowy:V7_KodSystemowy", "kodPodatku:V7_KodPodatku", "rodzajZobowiazania:V7_RodzajZobowiazania", "wersjaSchemy:V7_WersjaSchemy" })
                {
                    string[] a = s.Split(':');
                    if (Tekst(x.n, a[1]) != "") x.w.WriteAttributeString(a[0], Tekst(x.n, a[1]));
                }
                // Defaults to "VAT-7" when the header has no declaration code.
                x.w.WriteString(Tekst(x.n, "KodFormularzaDekl") == "" ? "VAT-7" : Tekst(x.n, "KodFormularzaDekl"));
                x.Koniec();
                x.E("WariantFormularzaDekl", Tekst(x.n, "WariantFormularzaDekl"));
                x.Koniec();
                // Range(10, 60) covers P_10..P_69, each omitted only when empty, so zeros are
                // still written. Generation 2 adds P_540, P_560 and P_660.
                x.Wiersz("PozycjeSzczegolowe", tD.Rows[0], string.Join(" ", Enumerable.Range(10, 60).Select(i => "P_" + i + "$?"))
                    + (iGen == 2 ? " P_540? P_560? P_660?" : "") + " P_ORDZU?");
                x.Koniec();
            }

            x.Start("Ewidencja");
            DataTable tS = x.Tabela("tbl_v7_Sprzedaz");
            // DataSprzedazy is dropped when it formats the same as DataWystawienia. K(10, 36)
            // expands to "K_10$- ... K_36$-", so zero amounts are left out.
            x.Wiersze("SprzedazWiersz", tS, "LpSprzedazy KodKrajuNadaniaTIN? NrKontrahenta NazwaKontrahenta DowodSprzedazy DataWystawienia# DataSprzedazy#?=DataWystawienia TypDokumentu? "
                + sGTU + (iGen == 2 ? " WSTO_EE! IED!" : "") + " SW! EE! TP! TT_WNT! TT_D! MR_T! MR_UZ! I_42! I_63! B_SPV! B_SPV_DOSTAWA! B_MPV_PROWIZJA! MPP!"
                + (iGen == 2 ? " KorektaPodstawyOpodt! TerminPlatnosci#? DataZaplaty#?" : "") + " " + K(10, 36) + " SprzedazVAT_Marza$-");
            // For each row, PodatekNalezny adds the listed tax columns and subtracts K_35 and
            // K_36.
            x.Ctrl("SprzedazCtrl", "LiczbaWierszySprzedazy", tS.Rows.Count, "PodatekNalezny", Suma(tS, "K_16 K_18 K_20 K_24 K_26 K_28 K_30 K_32 K_33 K_34", "K_35 K_36"));
            DataTable tZ = x.Tabela("tbl_v7_Zakup");
            x.Wiersze("ZakupWiersz", tZ, "LpZakupu KodKrajuNadaniaTIN? NrDostawcy NazwaDostawcy DowodZakupu DataZakupu# DataWplywu#?=DataZakupu DokumentZakupu? MPP! IMP! " + K(40, 47) + " ZakupVAT_Marza$-");
            // Purchase tax has nothing subtracted.
            x.Ctrl("ZakupCtrl", "LiczbaWierszyZakupow", tZ.Rows.Count, "PodatekNaliczony", Suma(tZ, "K_41 K_43 K_44 K_45 K_46 K_47", ""));
            x.Koniec();
        }

        private static void VAT(Plik x)
        {
            DataTable tS = x.Tabela("tbl_Sprzedaz");
            // The older JPK_VAT layout: address text per party and columns K_10..K_39.
            x.Wiersze("SprzedazWiersz", tS, "LpSprzedazy NrKontrahenta NazwaKontrahenta AdresKontrahenta DowodSprzedazy DataWystawienia# DataSprzedazy#?=DataWystawienia " + K(10, 39));
            x.Ctrl("SprzedazCtrl", "LiczbaWierszySprzedazy", tS.Rows.Count, "PodatekNalezny", Suma(tS, "K_16 K_18 K_20 K_24 K_26 K_28 K_30 K_33 K_35 K_36 K_37", "K_38 K_39"));
            DataTable tZ = x.Tabela("tbl_Zakup");
            x.Wiersze("ZakupWiersz", tZ, "LpZakupu NrDostawcy NazwaDostawcy AdresDostawcy DowodZakupu DataZakupu# DataWplywu#?=DataZakupu " + K(43, 50));
            x.Ctrl("ZakupCtrl", "LiczbaWierszyZakupow", tZ.Rows.Count, "PodatekNaliczony", Suma(tZ, "K_44 K_46 K_47 K_48 K_49 K_50", ""));
        }

        private static void FA(Plik x, bool bFA3)
        {
            DataTable tF = x.Tabela("tbl_fa_Faktura");
            // Variant 3 puts KodWaluty before the common invoice fields.
            x.Wiersze("Faktura", tF, (bFA3 ? "KodWaluty? " : "") + sFaktura);
            // WartoscFaktur is the sum of P_15 over all invoices.
            x.Ctrl("FakturaCtrl", "LiczbaFaktur", tF.Rows.Count, "WartoscFaktur", Suma(tF, "P_15", ""));
            DataTable tS = x.Tabela("tbl_fa_StawkiPodatku");
            // Only the first rate row is written.
            if (tS.Rows.Count > 0) x.Wiersz("StawkiPodatku", tS.Rows[0], "Stawka1$ Stawka2$ Stawka3$ Stawka4$ Stawka5$");
            DataTable tW = x.Tabela("tbl_fa_FakturaWiersz");
            // P_8B~- leaves out a zero quantity.
            x.Wiersze("FakturaWiersz", tW, "P_2B P_7 P_8A? P_8B~- P_9A$- P_9B$- P_10$- P_11$ P_11A$- P_12?");
            x.Ctrl("FakturaWierszCtrl", "LiczbaWierszyFaktur", tW.Rows.Count, "WartoscWierszyFaktur", Suma(tW, "P_11", ""));
            // Variant 2 has no orders, so it ends here.
            if (!bFA3) return;

            // Wiersze zamówień grupowane po numerze zamówienia P_2AZ (import czyta go z elementu nadrzędnego).
            DataTable tZ = x.Tabela("tbl_fa_ZamowienieWiersz");
            // One Zamowienie element is written for each distinct P_2AZ value.
            List<string> zamowienia = tZ.Rows.Cast<DataRow>().Select(r => Tekst(r, "P_2AZ")).Distinct().ToList();
            foreach (string sNr in zamowienia)
            {
                x.Start("Zamowienie");
                x.E("P_2AZ", sNr);
                // Each order scans every row and nests those that share its number.
                foreach (DataRow r in tZ.Rows)
                    if (Tekst(r, "P_2AZ") == sNr) x.Wiersz("ZamowienieWiersz", r, "P_7Z P_8AZ? P_8BZ~? P_9AZ~? P_11NettoZ~? P_11VatZ~? P_12Z?");
                x.Koniec();
            }
            // LiczbaZamowien counts distinct orders, not rows. WartoscZamowien adds net and VAT
            // over all order rows.
            x.Ctrl("ZamowienieCtrl", "LiczbaZamowien", zamowienia.Count, "WartoscZamowien", Suma(tZ, "P_11NettoZ P_11VatZ", ""));
        }

        private static void MAG(Plik x)
        {
            DataTable tM = x.Tabela("tbl_mag_Magazyn");
            // With no row, an empty Magazyn element is written.
            x.E("Magazyn", tM.Rows.Count > 0 ? Tekst(tM.Rows[0], "Magazyn") : "");
            foreach (string d in new[] { "PZ", "WZ", "RW", "MM" })
            {
                DataTable tW = x.Tabela("tbl_mag_" + d + "Wartosc"), tR = x.Tabela("tbl_mag_" + d + "Wiersz");
                // A document kind with no value rows and no item rows is left out entirely.
                if (tW.Rows.Count == 0 && tR.Rows.Count == 0) continue;
                x.Start(d);
                x.Wiersze(d + "Wartosc", tW, d == "PZ" ? "NumerPZ DataPZ# WartoscPZ$ DataOtrzymaniaPZ# Dostawca NumerFaPZ? DataFaPZ#?"
                    : d == "WZ" ? "NumerWZ DataWZ# WartoscWZ$ DataWydaniaWZ# OdbiorcaWZ NumerFaWZ? DataFaWZ#?"
                    : string.Format("Numer{0} Data{0}# Wartosc{0}$ DataWydania{0}# Skad{0}? Dokad{0}?", d));
                x.Wiersze(d + "Wiersz", tR, d == "PZ" ? "Numer2PZ KodTowaruPZ? NazwaTowaruPZ IloscPrzyjetaPZ~? JednostkaMiaryPZ CenaJednPZ$ WartoscPozycjiPZ~?"
                    : string.Format("Numer2{0} KodTowaru{0}? NazwaTowaru{0} IloscWydana{0}~? JednostkaMiary{0} CenaJedn{0}~? WartoscPozycji{0}$", d));
                // The control counts the value rows and sums WartoscXX, for example WartoscPZ.
                x.Ctrl(d + "Ctrl", "Liczba" + d, tW.Rows.Count, "Suma" + d, Suma(tW, "Wartosc" + d, ""));
                x.Koniec();
            }
        }

        private static void KR(Plik x)
        {
            // Trial-balance amounts are required, so an empty one is written as "0.00".
            x.Wiersze("ZOiS", x.Tabela("tbl_kr_ZOiS"), "KodKonta OpisKonta TypKonta KodZespolu OpisZespolu KodKategorii OpisKategorii KodPodKategorii? OpisPodKategorii? " +
                "BilansOtwarciaWinien$ BilansOtwarciaMa$ ObrotyWinien$ ObrotyMa$ ObrotyWinienNarast$ ObrotyMaNarast$ SaldoWinien$ SaldoMa$");
            DataTable tD = x.Tabela("tbl_kr_Dziennik");
            x.Wiersze("Dziennik", tD, "LpZapisuDziennika NrZapisuDziennika OpisDziennika NrDowoduKsiegowego RodzajDowodu DataOperacji# DataDowodu# DataKsiegowania# KodOperatora OpisOperacji DziennikKwotaOperacji$");
            // SumaKwotOperacji adds DziennikKwotaOperacji over all journal rows.
            x.Ctrl("DziennikCtrl", "LiczbaWierszyDziennika", tD.Rows.Count, "SumaKwotOperacji", Suma(tD, "DziennikKwotaOperacji", ""));
            DataTable tK = x.Tabela("tbl_kr_KontoZapis");
            x.Wiersze("KontoZapis", tK, "LpZapisu NrZapisu KodKontaWinien KwotaWinien$ KwotaWinienWaluta$- KodWalutyWinien? OpisZapisuWinien? KodKontaMa KwotaMa$ KwotaMaWaluta$- KodWalutyMa? OpisZapisuMa?");
            // This control carries two totals, one for the debit side and one for the credit side.
            x.Ctrl("KontoZapisCtrl", "LiczbaWierszyKontoZapis", tK.Rows.Count, "SumaWinien", Suma(tK, "KwotaWinien", ""), "SumaMa", Suma(tK, "KwotaMa", ""));
        }

        // Kwoty VAT-UE w pełnych złotych: import korekty czyta je przez Convert.ToDecimal w bieżącej kulturze.
        private static void VATUE(Plik x, bool bKor)
        {
            x.Start("PozycjeSzczegolowe");
            // The % fields are rounded to whole zloty. Correction fields with B are optional, and
            // those with J are required.
            x.Wiersze("Grupa1", x.Tabela(bKor ? "tbl_VATUEK_Grupa1" : "tbl_VATUE_Grupa1"), bKor ? "P_DBa? P_DBb? P_DBc%? P_DBd? P_DJa P_DJb P_DJc% P_DJd" : "P_Da P_Db P_Dc% P_Dd");
            x.Wiersze("Grupa2", x.Tabela(bKor ? "tbl_VATUEK_Grupa2" : "tbl_VATUE_Grupa2"), bKor ? "P_NBa? P_NBb? P_NBc%? P_NBd? P_NJa P_NJb P_NJc% P_NJd" : "P_Na P_Nb P_Nc% P_Nd");
            x.Wiersze("Grupa3", x.Tabela(bKor ? "tbl_VATUEK_Grupa3" : "tbl_VATUE_Grupa3"), bKor ? "P_UBa? P_UBb? P_UBc%? P_UJa P_UJb P_UJc%" : "P_Ua P_Ub P_Uc%");
            x.Koniec();
        }

        /// <summary>
        /// Stan zapisu jednego pliku: pisarz, przestrzenie nazw (tns wzoru, etd typów), nagłówek.
        /// </summary>
        private class Plik
        {
            public XmlWriter w;
            /// <summary>
            /// ns is the form namespace written under the tns prefix; etd holds the type
            /// definitions.
            /// </summary>
            public string ns, etd;
            public int id;
            /// <summary>
            /// The header row, read by Naglowek, V7 and other writers for header-level fields.
            /// </summary>
            public DataRow n;

            public void Start(string s) { w.WriteStartElement("tns", s, ns); }
            public void Koniec() { w.WriteEndElement(); }
            public void E(string s, string v) { w.WriteElementString("tns", s, ns, v); }
            public void Etd(string s, string v) { w.WriteElementString("etd", s, etd, v); }

            public DataTable Tabela(string tabela)
            {
                // Ordered by Id, so elements follow the order of the row ids.
                return BaseData.DajTabele("select * from " + tabela + " where IdNaglowka = " + id + " order by Id", tabela);
            }

            public void Wiersze(string element, DataTable t, string pola)
            {
                foreach (DataRow r in t.Rows) Wiersz(element, r, pola);
            }

            public void Wiersz(string element, DataRow r, string pola)
            {
                Start(element);
                foreach (string sOpis in pola.Split(' '))
                {
                    // "DataSprzedazy#?=DataWystawienia" splits into "DataSprzedazy#?" and the
                    // field it is compared with, "DataWystawienia".
                    string[] a = sOpis.Split('=');
                    string s = a[0];
                    // "-" also makes the field optional, so an empty value is skipped as well as a
                    // zero.
                    bool bBezZera = s.EndsWith("-"), bOpc = bBezZera || s.EndsWith("?");
                    string sPole = s.TrimEnd('?', '-');
                    // The last character marks the type. "P_13_1$-" leaves sPole "P_13_1" with
                    // type '$' and bBezZera true.
                    char typ = "$%#!^~".IndexOf(sPole[sPole.Length - 1]) >= 0 ? sPole[sPole.Length - 1] : ' ';
                    if (typ != ' ') sPole = sPole.Substring(0, sPole.Length - 1);
                    object o = Pole(r, sPole);
                    // A flag is written as "1" when true and left out otherwise, whatever its
                    // suffix.
                    if (typ == '!')
                    {
                        if (Flaga(o)) E(sPole, "1");
                        continue;
                    }
                    string v = Wartosc(o, typ);
                    if (string.IsNullOrEmpty(v))
                    {
                        if (bOpc) continue;
                        // A required empty field gets a default: "0.00" for $, "0" for % and ~,
                        // "false" for ^, and an empty element for the rest.
                        v = typ == '$' ? "0.00" : typ == '%' || typ == '~' ? "0" : typ == '^' ? "false" : "";
                    }
                    // The zero check applies only to numeric types. An amount in text that cannot
                    // be parsed gives null, not 0, and is kept.
                    if (bBezZera && "$%~".IndexOf(typ) >= 0 && Kwota(o) == 0) continue;
                    // Both values are formatted with the same type before comparing, so equal
                    // dates are dropped even when stored differently.
                    if (a.Length > 1 && v == Wartosc(Pole(r, a[1]), typ)) continue;
                    E(sPole, v);
                }
                Koniec();
            }

            public void Ctrl(string element, params object[] pary)
            {
                Start(element);
                // Arguments come in name, value pairs. Counts are formatted invariantly, and sums
                // are already text from Suma.
                for (int i = 0; i < pary.Length; i += 2) E((string)pary[i], Convert.ToString(pary[i + 1], CI));
                Koniec();
            }
        }

        private static object Pole(DataRow r, string kolumna)
        {
            // A missing column reads as DBNull, so one field list can serve tables that lack some
            // columns.
            return r.Table.Columns.Contains(kolumna) ? r[kolumna] : DBNull.Value;
        }

        private static string Tekst(DataRow r, string kolumna)
        {
            object o = Pole(r, kolumna);
            // Non-null values are formatted with the invariant culture.
            return o == DBNull.Value ? "" : Convert.ToString(o, CI);
        }

        /// <summary>
        /// Tekst wartości pola według typu z opisu pól; null gdy pole jest puste.
        /// </summary>
        private static string Wartosc(object o, char typ)
        {
            if (o == null || o == DBNull.Value) return null;
            // Trimmed text serves as the fallback when a value cannot be parsed as its type.
            string s = Convert.ToString(o, CI).Trim();
            decimal? d;
            switch (typ)
            {
                case '$':
                    d = Kwota(o);
                    // 12.5 becomes "12.50". Text that cannot be parsed is returned unchanged.
                    return d == null ? s : d.Value.ToString("0.00", CI);
                case '%':
                    d = Kwota(o);
                    // Rounded to whole units away from zero, so 1234.5 becomes "1235" and -0.5
                    // becomes "-1".
                    return d == null ? s : Math.Round(d.Value, 0, MidpointRounding.AwayFromZero).ToString("0", CI);
                case '~':
                    d = Kwota(o);
                    // Text is normalized, so "1 234,5" becomes "1234.5". A number is written with
                    // up to four decimals, so 2.50 becomes "2.5".
                    return d == null ? s : o is string ? s.Replace(" ", "").Replace(',', '.') : d.Value.ToString("0.####", CI);
                case '#':
                    if (o is DateTime dt) return dt.ToString("yyyy-MM-dd", CI);
                    // Text dates are parsed in the current culture. Text that cannot be parsed is
                    // written unchanged.
                    return DateTime.TryParse(s, out dt) ? dt.ToString("yyyy-MM-dd", CI) : s;
                case '^':
                    // Empty text returns null, so an optional field is skipped and a required one
                    // gets "false".
                    return s == "" ? null : Flaga(o) ? "true" : "false";
                default:
                    return s;
            }
        }

        // Kwota z kolumny money albo z tekstu zapisanego przez import (z kropką lub przecinkiem).
        private static decimal? Kwota(object o)
        {
            if (o == null || o == DBNull.Value) return null;
            if (o is string s)
            {
                // Spaces, no-break spaces and a decimal comma are cleared, so "1 234,56" parses as
                // 1234.56.
                s = s.Trim().Replace(" ", "").Replace("\u00a0", "").Replace(',', '.');
                return decimal.TryParse(s, NumberStyles.Number, CI, out decimal d) ? d : (decimal?)null;
            }
            return Convert.ToDecimal(o, CI);
        }

        private static bool Flaga(object o)
        {
            if (o == null || o == DBNull.Value) return false;
            if (o is bool b) return b;
            string s = Convert.ToString(o, CI).Trim().ToLower();
            // Only "1", "true", "t" and "tak" count as true, in any case. "yes" or "0" gives
            // false.
            return s == "1" || s == "true" || s == "t" || s == "tak";
        }

        private static string Suma(DataTable t, string plus, string minus)
        {
            decimal suma = 0;
            foreach (DataRow r in t.Rows)
            {
                // Null, missing or unparseable amounts count as 0. The total is returned with two
                // decimals, so no rows gives "0.00".
                foreach (string s in plus.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) suma += Kwota(Pole(r, s)) ?? 0;
                foreach (string s in minus.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) suma -= Kwota(Pole(r, s)) ?? 0;
            }
            return suma.ToString("0.00", CI);
        }
        #endregion
    }
}
