/*
 * Tests the list window's XML import, one sample file per JPK kind, and checks what it writes to
 * the database. Each test calls Importuj, which queues two answers in the static Dialogi queues:
 * first the file path, then an Action that fills or cancels the program's modal period/sender
 * window. It then runs the list's button and menu handlers inside s.WUI. The tests read the new
 * header back as the row with the highest Id in tbl_Naglowek, so each import has to be checked
 * before the next one replaces it. Naglowek and Szczegoly then check the header's rows and the
 * detail grids.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using Xunit;

namespace JPK.Tests
{
    /// <summary>
    /// The list window's "import from XML" menu handler on one sample file of
    /// each kind (tests/data/xml), the period/sender dialog answered through its own controls, then
    /// the rows in the database and the header's details.
    /// </summary>
    [Collection("Program")]
    public class ImportXmlTests
    {
        /// <summary>
        /// Fixture of the Program collection; Importuj and Szczegoly run their window steps through
        /// its WUI, and Szczegoly returns the value its lambda gives back.
        /// </summary>
        readonly Srodowisko s;
        public ImportXmlTests(Srodowisko s) { this.s = s; }

        /// <summary>
        /// Scalar results arrive as strings, so the asserts compare text such as "True", "False",
        /// "1" or "" and not typed values.
        /// </summary>
        static string Sql(string sql) => BaseData.DajWartosc(sql);
        /// <summary>
        /// Converts the scalar to decimal, so 2875m matches however the database formats the
        /// number.
        /// </summary>
        static decimal Kwota(string sql) => Convert.ToDecimal(BaseData.DajObiekt(sql));
        /// <summary>
        /// Counts the table's rows for one header; the id is placed straight into the SQL text.
        /// </summary>
        static int Ile(string tabela, string id) => Convert.ToInt32(Sql("select count(*) from " + tabela + " where IdNaglowka = " + id));
        /// <summary>
        /// The newest header id; if an import saved nothing, it is still the id from before, which
        /// is how the failure and cancel tests detect that nothing was saved.
        /// </summary>
        static string Ostatni() => Sql("select top 1 id from tbl_Naglowek order by Id desc");

        /// <summary>
        /// Opens the list, switches to the kind with its button and runs the menu's import on the
        /// sample file. The dialog gets year 2024, month IV (or, with biezacy, keeps the year and
        /// month it offers), sender "Firma &lt;file&gt;" and OK, or Cancel. Returns the newest
        /// header id afterwards.
        /// </summary>
        string Importuj(string przycisk, string plik, bool biezacy = false, bool anuluj = false)
        {
            // Clears the queues so each import starts fresh. An Action left unused by an earlier
            // import, for example when a message box appeared instead of the modal window, cannot
            // answer this one, and Komunikaty holds only this import's messages.
            Dialogi.Zeruj();
            // The path must go first: Dialogi fills a file dialog only while a string is at the
            // front of the queue, and otherwise cancels it.
            Dialogi.Odpowiedzi.Enqueue(Path.Combine(Srodowisko.Dane, "xml", plik));
            // Dialogi dequeues this only when a modal form of the JPK namespace is open and an
            // Action<Form> is at the front of the queue.
            Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f =>
            {
                // Cancel clicks the window's cancel handler and fills no fields.
                if (anuluj) { Pomoc.Klik(f, "cmd_Anuluj_Click"); return; }
                // With biezacy the combos keep the year and month the window offers itself;
                // ImportJPK_VAT_2i3_OkresBiezacyZOkna checks those.
                if (!biezacy)
                {
                    Pomoc.Pole<UIComboBox>(f, "cmb_Rok").Text = "2024";
                    Pomoc.Pole<UIComboBox>(f, "cmb_Okres").Text = "IV";
                }
                // The sender is always set, because Naglowek expects "Firma " plus the file name.
                Pomoc.Pole<EditBox>(f, "txt_Nadawca").Text = "Firma " + plik;
                Pomoc.Klik(f, "cmd_OK_Click");
            }));
            s.WUI(() =>
            {
                BaseData.WywolajOkno(BaseData.E_Okna.Lista);
                var lista = (frm_Lista)BaseData.DajOkno(BaseData.E_Okna.Lista);
                // The kind button is clicked before the menu, so the import runs for that kind;
                // the wrong-kind test relies on this order.
                Pomoc.Klik(lista, przycisk);
                Pomoc.Klik(lista, "mnu_WczytajDaneZXML");
            });
            // Read after WUI returns, so it gives the header of this import or, if nothing was
            // saved, the previous newest one.
            return Ostatni();
        }

        /// <summary>Checks the new header and its subject as the import writes them.</summary>
        static void Naglowek(string id, frm_Lista.TypyJPK typ, string plik, string okres = "2024-IV")
        {
            // A successful import shows no message box; Komunikaty was cleared at the start of
            // Importuj.
            Assert.Empty(Dialogi.Komunikaty);
            // The kind is stored as the enum's integer value, and here it is compared as text.
            Assert.Equal(((int)typ).ToString(), Sql("select RodzajJPK from tbl_Naglowek where id = " + id));
            Assert.Equal(okres, Sql("select Okres from tbl_Naglowek where id = " + id));
            Assert.Equal("Firma " + plik, Sql("select Nadawca from tbl_Naglowek where id = " + id));
            // Only the file name is compared, because the full path depends on Srodowisko.Dane.
            Assert.Equal(plik, Path.GetFileName(Sql("select Sciezka from tbl_Naglowek where id = " + id)));
            Assert.Equal(1, Ile("tbl_Podmiot", id));
        }

        /// <summary>Opens the details of the header the import left checked and returns the row counts of the named grids, then goes back to the list.</summary>
        int[] Szczegoly(params string[] gridy)
        {
            // The grids are read on the WUI path and their counts are returned through it;
            // cmd_lista_Click at the end leaves the list shown for the next import.
            return s.WUI(() =>
            {
                var lista = (frm_Lista)BaseData.DajOkno(BaseData.E_Okna.Lista);
                Pomoc.Klik(lista, "mnu_Szczegóły_Click");
                // The subject grid must hold exactly one row, matching the one tbl_Podmiot row
                // that Naglowek checks.
                Assert.Single(Pomoc.Pole<GridEX>(lista, "gridEXPodmiot").GetRows());
                var ile = Array.ConvertAll(gridy, g => Pomoc.Pole<GridEX>(lista, g).GetRows().Length);
                Pomoc.Klik(lista, "cmd_lista_Click");
                return ile;
            });
        }

        [Fact]
        public void ImportV7_MiK_ObieGeneracje()
        {
            string v7k1 = null;
            foreach (var plik in new[] { "JPK_V7K_1.xml", "JPK_V7M_1.xml", "JPK_V7K_2.xml", "JPK_V7M_2.xml" })
            {
                string id = Importuj("cmd_JPK_V7_Click", plik);
                Naglowek(id, frm_Lista.TypyJPK.JPK_V7, plik);
                Assert.Equal(new[] { 1, 3, 2 }, new[] { Ile("tbl_V7_Deklaracja", id), Ile("tbl_V7_Sprzedaz", id), Ile("tbl_V7_Zakup", id) });
                Assert.Equal(2875m, Kwota("select P_20 from tbl_V7_Deklaracja where IdNaglowka = " + id));
                Assert.Equal(2300m, Kwota("select K_20 from tbl_V7_Sprzedaz where LpSprzedazy = '1' and IdNaglowka = " + id));
                // Keeps only the first id, which is the one from JPK_V7K_1.xml, for the
                // natural-person checks after the loop.
                v7k1 = v7k1 ?? id;
            }
            // V7K(1) is a natural person
            Assert.Equal("True", Sql("select OSOBA_FIZYCZNA from tbl_Podmiot where IdNaglowka = " + v7k1));
            Assert.Equal("Nowak", Sql("select NAZWISKO from tbl_Podmiot where IdNaglowka = " + v7k1));
            Assert.Equal("1", Sql("select Kwartal from tbl_Naglowek where id = " + v7k1));

            // After the loop the newest header is the one from the last file, JPK_V7M_2.xml.
            string v7m2 = Ostatni();
            Assert.Equal("JPK_V7M (2)", Sql("select KodSystemowy from tbl_Naglowek where id = " + v7m2));
            Assert.Equal("1", Sql("select P_540 from tbl_V7_Deklaracja where IdNaglowka = " + v7m2));
            Assert.Equal(new DateTime(2024, 3, 29), Convert.ToDateTime(BaseData.DajObiekt("select TerminPlatnosci from tbl_V7_Sprzedaz where LpSprzedazy = '2' and IdNaglowka = " + v7m2)));
            // Details are opened after the last import, so these counts belong to JPK_V7M_2.xml.
            Assert.Equal(new[] { 1, 3, 2 }, Szczegoly("gridEX_V7_Deklaracja", "gridEX_V7_Sprzedaz", "gridEX_V7_Zakup"));
        }

        [Fact]
        public void ImportJPK_VAT_2i3_OkresBiezacyZOkna()
        {
            foreach (var plik in new[] { "JPK_VAT_2.xml", "JPK_VAT_3.xml" })
            {
                // the dialog's own offer: this year and month (the list once ended at 2023)
                string id = Importuj("cmd_JPK_Click", plik, biezacy: true);
                string[] rzymskie = { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI", "XII" };
                Naglowek(id, frm_Lista.TypyJPK.JPK_VAT, plik, DateTime.Now.Year + "-" + rzymskie[DateTime.Now.Month - 1]);
                Assert.Equal(DateTime.Now.Year.ToString(), Sql("select Rok from tbl_Naglowek where id = " + id));
                Assert.Equal("1234563218", Sql("select NIP from tbl_Podmiot where IdNaglowka = " + id));
                Assert.Equal(new[] { 2, 2 }, new[] { Ile("tbl_Sprzedaz", id), Ile("tbl_Zakup", id) });
                Assert.Equal(8000m, Kwota("select K_19 from tbl_Sprzedaz where LpSprzedazy = '1' and IdNaglowka = " + id));
                // Sum over both purchase rows of the file.
                Assert.Equal(6000m, Kwota("select sum(K_43) from tbl_Zakup where IdNaglowka = " + id));
            }
            // The email is checked only for the last file, JPK_VAT_3.xml.
            Assert.Equal("biuro@przyklad.pl", Sql("select Email from tbl_Podmiot where IdNaglowka = " + Ostatni()));
            Assert.Equal(new[] { 2, 2 }, Szczegoly("gridEXSprzedaz", "gridEXZakup"));
        }

        [Fact]
        public void ImportJPK_FA_2i3()
        {
            // Two FA files imported one after another; the second also fills the order-line table,
            // and its third grid is that table.
            string id = Importuj("cmd_JPK_FA_Click", "JPK_FA_2.xml");
            Naglowek(id, frm_Lista.TypyJPK.JPK_FA, "JPK_FA_2.xml");
            Assert.Equal(new[] { 3, 3, 1 }, new[] { Ile("tbl_fa_Faktura", id), Ile("tbl_fa_FakturaWiersz", id), Ile("tbl_fa_StawkiPodatku", id) });
            // the advance invoice: P_14_1W and the advance amounts with a decimal point
            string zal = " from tbl_fa_Faktura where P_2A = 'FZAL/1/04/2024' and IdNaglowka = " + id;
            Assert.Equal(230m, Kwota("select P_14_1W" + zal));
            Assert.Equal(1230m, Kwota("select ZalZaplata" + zal));
            Assert.Equal(230m, Kwota("select ZalPodatek" + zal));
            Assert.Equal(new[] { 3, 3 }, Szczegoly("gridEX_fa_faktura", "gridEX_fa_FakturaWiersz"));

            id = Importuj("cmd_JPK_FA_Click", "JPK_FA_3.xml");
            Naglowek(id, frm_Lista.TypyJPK.JPK_FA, "JPK_FA_3.xml");
            Assert.Equal(new[] { 2, 3, 1, 2 }, new[] { Ile("tbl_fa_Faktura", id), Ile("tbl_fa_FakturaWiersz", id), Ile("tbl_fa_StawkiPodatku", id), Ile("tbl_fa_ZamowienieWiersz", id) });
            Assert.Equal(new[] { 2, 3, 2 }, Szczegoly("gridEX_fa_faktura", "gridEX_fa_FakturaWiersz", "gridex_fa_ZamowienieWiersz"));
        }

        [Fact]
        public void ImportJPK_MAG()
        {
            string id = Importuj("cmd_JPK_MAG_Click", "JPK_MAG_1.xml");
            Naglowek(id, frm_Lista.TypyJPK.JPK_MAG, "JPK_MAG_1.xml");
            Assert.Equal("MAG01 Magazyn główny", Sql("select Magazyn from tbl_mag_Magazyn where IdNaglowka = " + id));
            // Each of the four document kinds gives two value rows and two line rows.
            foreach (var t in new[] { "PZ", "MM", "RW", "WZ" })
                Assert.Equal(new[] { 2, 2 }, new[] { Ile("tbl_mag_" + t + "Wartosc", id), Ile("tbl_mag_" + t + "Wiersz", id) });
            Assert.Equal(1500m, Kwota("select WartoscPZ from tbl_mag_PZWartosc where NumerPZ = 'PZ/1/04/2024' and IdNaglowka = " + id));
            // Nine grids: the warehouse, then the value and line grid for each of the four
            // document kinds in the same order.
            Assert.Equal(new[] { 1, 2, 2, 2, 2, 2, 2, 2, 2 }, Szczegoly("gridEX_mag_Magazyn", "gridEX_mag_PZWartosc", "gridEX_mag_PZWiersz",
                "gridEX_mag_MMWartosc", "gridEX_mag_MMWiersz", "gridEX_mag_RWWartosc", "gridEX_mag_RWWiersz", "gridEX_mag_WZWartosc", "gridEX_mag_WZWiersz"));
        }

        [Fact]
        public void ImportJPK_KR()
        {
            string id = Importuj("cmd_JPK_KR_Click", "JPK_KR_1.xml");
            Naglowek(id, frm_Lista.TypyJPK.JPK_KR, "JPK_KR_1.xml");
            // Three account entries, whose KwotaWinien sum to 24600.
            Assert.Equal(new[] { 3, 2, 3 }, new[] { Ile("tbl_kr_ZOiS", id), Ile("tbl_kr_Dziennik", id), Ile("tbl_kr_KontoZapis", id) });
            Assert.Equal(24600m, Kwota("select sum(KwotaWinien) from tbl_kr_KontoZapis where IdNaglowka = " + id));
            Assert.Equal(new[] { 3, 2, 3 }, Szczegoly("gridEX_kr_ZOiS", "gridEX_kr_Dziennik", "gridEX_kr_KontoZapis"));
        }

        [Fact]
        public void ImportVAT_UE_PotemKorektaVAT_UEK()
        {
            // The VAT-UE file is imported first, because the correction imported after it in the
            // same period takes its "before" values from it.
            string ue = Importuj("cmd_JPK_VAT_UE_Click", "VAT-UE_5.xml");
            Naglowek(ue, frm_Lista.TypyJPK.VAT_UE, "VAT-UE_5.xml");
            Assert.Equal(new[] { 2, 2, 2 }, new[] { Ile("tbl_VATUE_Grupa1", ue), Ile("tbl_VATUE_Grupa2", ue), Ile("tbl_VATUE_Grupa3", ue) });
            Assert.Equal(new[] { 2, 2, 2 }, Szczegoly("Gridex_vatue_Grupa1", "Gridex_vatue_Grupa2", "Gridex_vatue_Grupa3"));

            // the correction's "before" comes from the VAT-UE of the same period, "after" = before + (J - B)
            string uek = Importuj("cmd_JPK_VAT_UE_Click", "VAT-UEK_5.xml");
            // The correction is still stored under the VAT_UE kind, but its groups go to the
            // VATUEK tables and show in the "Kor" grids.
            Naglowek(uek, frm_Lista.TypyJPK.VAT_UE, "VAT-UEK_5.xml");
            Assert.Equal(new[] { 2, 2, 2 }, new[] { Ile("tbl_VATUEK_Grupa1", uek), Ile("tbl_VATUEK_Grupa2", uek), Ile("tbl_VATUEK_Grupa3", uek) });
            string cz = " from tbl_VATUEK_Grupa1 where P_DJb = 'CZ12345678' and IdNaglowka = " + uek;
            Assert.Equal(4200m, Kwota("select P_DBc" + cz));
            Assert.Equal(4000m, Kwota("select P_DJc" + cz));
            Assert.Equal(new[] { 2, 2, 2 }, Szczegoly("Gridex_vatue_Grupa1Kor", "Gridex_vatue_Grupa2Kor", "Gridex_vatue_Grupa3Kor"));
        }

        [Fact]
        public void ZlyRodzajLubNieobslugiwanaWersja_KomunikatIBezZapisu()
        {
            string przed = Ostatni();
            // A FA file read as V7 is rejected with the unsupported-version message; in the next
            // two cases, MAG and KR files read as each other are rejected with a structure
            // message.
            Importuj("cmd_JPK_V7_Click", "JPK_FA_2.xml");
            Assert.Equal(new[] { "Plik w tej wersji nie jest obsługiwany." }, Dialogi.Komunikaty);
            Importuj("cmd_JPK_MAG_Click", "JPK_KR_1.xml");
            Assert.Equal(new[] { "Wczytywany plik nie jest zgodny ze strukturą JPK_MAG ." }, Dialogi.Komunikaty);
            Importuj("cmd_JPK_KR_Click", "JPK_MAG_1.xml");
            Assert.Equal(new[] { "Wczytywany plik nie jest zgodny ze strukturą JPK_KR ." }, Dialogi.Komunikaty);
            // None of the three imports added a header.
            Assert.Equal(przed, Ostatni());
        }

        [Fact]
        public void AnulujWOknie_NicNieZapisuje()
        {
            string przed = Ostatni();
            Importuj("cmd_JPK_KR_Click", "JPK_KR_1.xml", anuluj: true);
            Importuj("cmd_JPK_VAT_UE_Click", "VAT-UE_5.xml", anuluj: true);
            Assert.Empty(Dialogi.Komunikaty);
            Assert.Equal(przed, Ostatni());
        }

        [Fact]
        public void PoprzedniImport_NiePrzenosiOsobyFizycznejAniPolV7()
        {
            Importuj("cmd_JPK_V7_Click", "JPK_V7K_1.xml");
            string id = Importuj("cmd_JPK_Click", "JPK_VAT_3.xml");
            Naglowek(id, frm_Lista.TypyJPK.JPK_VAT, "JPK_VAT_3.xml");
            Assert.Equal("False", Sql("select OSOBA_FIZYCZNA from tbl_Podmiot where IdNaglowka = " + id));
            Assert.Equal("", Sql("select NAZWISKO from tbl_Podmiot where IdNaglowka = " + id));
            // Both values are concatenated, so one assert checks that KodSystemowy and Kwartal are
            // both empty.
            Assert.Equal("", Sql("select KodSystemowy from tbl_Naglowek where id = " + id) + Sql("select Kwartal from tbl_Naglowek where id = " + id));
        }
    }
}
