/*
 * Runs the list window's spreadsheet imports through their UI handlers, then checks what reached
 * the database and the detail grids. Importuj runs on the UI thread through s.WUI: it opens the
 * list window, clicks the kind button, queues the dialog answers and calls the menu handler. Tests
 * then call Udane to check the success message, Naglowek to find the header id, and Tabela or
 * DajWartosc to query the stored rows; Szczegoly loads the details into a grid and counts them.
 * Tests in the "Program" collection share one environment and do not run in parallel, so a list
 * window left open by one test can be reused by the next. Each test imports under its own sender
 * names, so the header lookups of different tests do not find each other's headers.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using NPOI.SS.UserModel;
using Xunit;

namespace JPK.Tests
{
    /// <summary>Spreadsheet imports (standard templates and the client layouts) and the export of the details.</summary>
    [Collection("Program")]
    public class ExcelTests
    {
        /// <summary>
        /// Shared environment passed in by the collection. Its WUI runs a delegate on the UI thread
        /// and returns the delegate's result to the test thread.
        /// </summary>
        readonly Srodowisko s;
        public ExcelTests(Srodowisko s) { this.s = s; }

        /// <summary>
        /// Test workbooks sit in the excel folder under Srodowisko.Dane.
        /// </summary>
        static string Plik(string nazwa) => Path.Combine(Srodowisko.Dane, "excel", nazwa);

        // The import settings dialog answered with OK: the sender (each test its own, so each gets its own
        // header), month and year where it asks, and the branch.
        static Action<Form> Okres(string nadawca, string rok = null, string miesiac = null, string oddzial = "") => f =>
        {
            // The sender and branch are always written, and the branch defaults to "", so a branch
            // typed by an earlier test is cleared. Year and month are typed only when given;
            // otherwise the dialog keeps whatever it already shows.
            Pomoc.Pole<Control>(f, "txt_Nadawca").Text = nadawca;
            Pomoc.Pole<Control>(f, "txt_Oddzial").Text = oddzial;
            if (rok != null) Pomoc.Pole<Control>(f, "cmb_Rok").Text = rok;
            if (miesiac != null) Pomoc.Pole<Control>(f, "cmb_Okres").Text = miesiac;
            // The OK handler is called by its method name through Pomoc.Klik rather than by a real
            // button press.
            Pomoc.Klik(f, "cmd_OK_Click");
        };

        // The file-version choice of the client layout A import.
        static Action<Form> Wersja(string wersja) => f =>
        {
            // Selects the file version by typing its text into the combo, then confirms the
            // dialog.
            Pomoc.Pole<Control>(f, "cmb_Pozycje").Text = wersja;
            Pomoc.Klik(f, "cmd_OK_Click");
        };

        /// <summary>
        /// Names of the two client-layout menu handlers. Tests pass them to Importuj as handler
        /// names, not as captions.
        /// </summary>
        const string KlientA = "mnu_WczytajDaneZExcelaTALRITIA", KlientB = "mnu_WczytajDaneZExcelaTALRITIA_CORPORATE_OUTSOURCING";

        // Opens the list, switches the kind with its button and runs the menu handler with the answers queued.
        frm_Lista Importuj(string przycisk, string handler, params object[] odpowiedzi)
        {
            return s.WUI(() =>
            {
                // Dialogi is reset before anything is clicked. Udane later reads
                // Dialogi.Komunikaty, so the message it checks should come from this import.
                Dialogi.Zeruj();
                BaseData.WywolajOkno(BaseData.E_Okna.Lista);
                // The list window may still be open from an earlier test and is then reused with
                // its tables. Tests that need fresh tables close it first.
                var lista = (frm_Lista)BaseData.DajOkno(BaseData.E_Okna.Lista);
                // The kind button is clicked before the menu handler so that the handler imports
                // for that JPK kind.
                Pomoc.Klik(lista, przycisk);
                // Answers are queued in the order the dialogs will take them. Client layout A
                // takes the version, then the file, then the settings; layout B takes the file,
                // then the settings; the standard import takes the settings first and the file
                // second.
                foreach (var o in odpowiedzi) Dialogi.Odpowiedzi.Enqueue(o);
                Pomoc.Klik(lista, handler);
                return lista;
            });
        }

        /// <summary>
        /// The expected text is matched exactly, spelling included. If it is missing, the assertion
        /// message lists every recorded message on its own line.
        /// </summary>
        static void Udane() => Assert.True(Dialogi.Komunikaty.Contains("Opereacja zakończona prawidłowo."), string.Join("\n", Dialogi.Komunikaty));

        /// <summary>
        /// Reads the query result into a DataTable named "T".
        /// </summary>
        static DataTable Tabela(string sql) => BaseData.DajTabele(sql, "T");

        // Header id of the sender's imported period.
        static string Naglowek(frm_Lista.TypyJPK rodzaj, string nadawca) =>
            BaseData.DajWartosc("select Id from tbl_Naglowek where Akt = 1 and Okres = '2023-III' and RodzajJPK = " + (int)rodzaj + " and Nadawca = '" + nadawca + "'");

        /// <summary>
        /// Calls ZaladujSzczegoły by name with the header id, then returns the number of rows in
        /// the named grid. Both steps run on the UI thread.
        /// </summary>
        int Szczegoly(frm_Lista lista, string id, string siatka) => s.WUI(() =>
        {
            Pomoc.Wywolaj(lista, "ZaladujSzczegoły", id);
            return Pomoc.Pole<GridEX>(lista, siatka).GetRows().Length;
        });

        [Fact]
        public void KlientA_V7M1_Sprzedaz()
        {
            // Client layout A for JPK_V7 in version (1): the queued answers are the version, then
            // the workbook, then the settings with sender J13.
            var lista = Importuj("cmd_JPK_V7_Click", KlientA, Wersja("JPK_V7M(1)"), Plik("klient_v7m1_sprzedaz.xlsx"), Okres("J13"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_V7, "J13");
            // Ordering by document number makes row 0 the document S/1/2023 and row 1 the document
            // S/2/2023.
            var sp = Tabela("select DowodSprzedazy, GTU_01, K_19, K_17 from tbl_v7_Sprzedaz where IdNaglowka = " + id + " order by DowodSprzedazy");
            Assert.Equal(new[] { "S/1/2023", "S/2/2023" }, sp.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Equal(1000m, Convert.ToDecimal(sp.Rows[0]["K_19"]));
            Assert.Equal(200m, Convert.ToDecimal(sp.Rows[1]["K_17"]));
            Assert.True(Convert.ToBoolean(sp.Rows[0]["GTU_01"]));
            // The detail grid shows the same two rows that the table holds.
            Assert.Equal(2, Szczegoly(lista, id, "gridEX_V7_Sprzedaz"));
        }

        [Fact]
        public void KlientA_V7M2_Sprzedaz()
        {
            // The same flow as the version (1) test, but with version (2) and its own workbook and
            // sender.
            var lista = Importuj("cmd_JPK_V7_Click", KlientA, Wersja("JPK_V7M(2)"), Plik("klient_v7m2_sprzedaz.xlsx"), Okres("J14"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_V7, "J14");
            var sp = Tabela("select DowodSprzedazy, GTU_10, K_19, K_13 from tbl_v7_Sprzedaz where IdNaglowka = " + id + " order by DowodSprzedazy");
            Assert.Equal(new[] { "S/11/2023", "S/12/2023" }, sp.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Equal(500m, Convert.ToDecimal(sp.Rows[0]["K_19"]));
            Assert.Equal(300m, Convert.ToDecimal(sp.Rows[1]["K_13"]));
            Assert.True(Convert.ToBoolean(sp.Rows[0]["GTU_10"]));
            Assert.Equal(2, Szczegoly(lista, id, "gridEX_V7_Sprzedaz"));
        }

        // Purchases in a fresh window: the declaration of the header the rows went to is rounded to whole PLN.
        [Fact]
        public void KlientA_V7M2_Zakup()
        {
            // The ?. skips the Close call when no list window is open. Either way, the import that
            // follows starts in a new window.
            s.WUI(() => BaseData.DajOkno(BaseData.E_Okna.Lista)?.Close());
            Importuj("cmd_JPK_V7_Click", KlientA, Wersja("JPK_V7M(2)"), Plik("klient_v7m2_zakup.xlsx"), Okres("V7M2_Z"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_V7, "V7M2_Z");
            Assert.Equal(321m, Convert.ToDecimal(BaseData.DajWartosc("select P_43 from tbl_v7_Deklaracja where IdNaglowka = " + id)));
            // No declaration may be stored under header id 0; the declaration must belong to the
            // header found above.
            Assert.Equal("0", BaseData.DajWartosc("select count(*) from tbl_v7_Deklaracja where IdNaglowka = 0"));
        }

        [Fact]
        public void KlientA_VAT_ZakupZDanymiGUS()
        {
            // The JPK_VAT kind with client layout A still asks for a file version, so one is
            // queued.
            var lista = Importuj("cmd_JPK_Click", KlientA, Wersja("JPK_V7M(2)"), Plik("klient_vat_zakup.xlsx"), Okres("J15"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_VAT, "J15");
            var z = Tabela("select DowodZakupu, NazwaDostawcy, AdresDostawcy, K_45 from tbl_Zakup where IdNaglowka = " + id + " order by DowodZakupu");
            Assert.Equal(new[] { "Z/1/2023", "Z/2/2023", "Z/3/2023", "Z/4/2023" }, z.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            // The first supplier has only its NIP in the sheet: name and address come from the registry,
            // also where the registry writes the NIP with dashes (the fourth).
            Assert.Equal("Jan Kowalski Usługi", z.Rows[0]["NazwaDostawcy"]);
            Assert.Equal("ul. Długa 5 Łódź 90-001", z.Rows[0]["AdresDostawcy"]);
            Assert.Equal("Przykładowa Spółka z o.o.", z.Rows[3]["NazwaDostawcy"]);
            Assert.Equal(400m, Convert.ToDecimal(z.Rows[0]["K_45"]));
            // Found in the registry, and the unknown one stored from the file.
            Assert.Equal("987654321", BaseData.DajWartosc("select Regon from tbl_GUS where NIP = '7770002233'"));
            Assert.Equal("Hurtownia Beta", BaseData.DajWartosc("select NazwaFirmy from tbl_GUS where NIP = '1130001111'"));
            // The reverse-charge purchase (EUGP) also adds a sales row.
            Assert.Equal(1000m, Convert.ToDecimal(BaseData.DajWartosc("select K_23 from tbl_Sprzedaz where DowodSprzedazy = 'Z/3/2023'")));
            // The grid shows all four purchase rows.
            Assert.Equal(4, Szczegoly(lista, id, "gridEXZakup"));
        }

        [Fact]
        public void KlientA_FA()
        {
            // All four settings are given here, including a branch, which is checked against the
            // stored header next.
            var lista = Importuj("cmd_JPK_FA_Click", KlientA, Wersja("JPK_V7M(1)"), Plik("klient_fa.xls"), Okres("J16", "2023", "III", "Oddział J16"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_FA, "J16");
            Assert.Equal("Oddział J16", BaseData.DajWartosc("select Oddzial from tbl_Naglowek where Id = " + id));
            var fa = Tabela("select P_2A, P_5B, P_13_2, P_15 from tbl_fa_Faktura where IdNaglowka = " + id + " order by P_2A");
            Assert.Equal(new[] { "F/1/2023", "F/2/2023" }, fa.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Equal("7770002233", fa.Rows[0]["P_5B"]);
            Assert.Equal(1230m, Convert.ToDecimal(fa.Rows[0]["P_15"]));
            Assert.Equal(200m, Convert.ToDecimal(fa.Rows[1]["P_13_2"]));
            Assert.Equal(2, Szczegoly(lista, id, "gridEX_fa_faktura"));
        }

        [Fact]
        public void KlientB_FA_Waluta()
        {
            // Layout B asks no version question, so only the workbook and the settings are queued.
            var lista = Importuj("cmd_JPK_FA_Click", KlientB, Plik("klient_fa_b.xlsx"), Okres("J17", "2023", "III"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_FA, "J17");
            var fa = Tabela("select P_2A, KodWaluty, P_13_1, P_14_1W, RodzajFaktury from tbl_fa_Faktura where IdNaglowka = " + id + " order by P_2A");
            Assert.Equal(new[] { "F/11/2023", "F/12/2023" }, fa.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            // The first row leaves its document type (column 34) empty: an ordinary invoice.
            Assert.Equal("VAT", fa.Rows[0]["RodzajFaktury"]);
            Assert.Equal(1000m, Convert.ToDecimal(fa.Rows[0]["P_13_1"]));
            Assert.Equal("EUR", fa.Rows[1]["KodWaluty"]);
            Assert.Equal(430m, Convert.ToDecimal(fa.Rows[1]["P_13_1"]));
            Assert.Equal(23m, Convert.ToDecimal(fa.Rows[1]["P_14_1W"]));
            Assert.Equal(2, Szczegoly(lista, id, "gridEX_fa_faktura"));
        }

        [Fact]
        public void Klient_KR()
        {
            // Account-book import through layout A with version (1).
            var lista = Importuj("cmd_JPK_KR_Click", KlientA, Wersja("JPK_V7M(1)"), Plik("klient_kr.xlsx"), Okres("J18", "2023", "III"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_KR, "J18");
            var kz = Tabela("select NrZapisu, KodKontaWinien, KodKontaMa from tbl_kr_KontoZapis where IdNaglowka = " + id + " order by NrZapisu");
            // Column 1 of the result is KodKontaWinien; rows come in NrZapisu order.
            Assert.Equal(new[] { "200-1", "300" }, kz.Rows.Cast<DataRow>().Select(r => r[1].ToString()));
            // A credit account longer than eight characters is stored whole.
            Assert.Equal("201-1-0001", kz.Rows[1]["KodKontaMa"]);
            // An entry's amount is the sum of its debit and credit lines.
            var dz = Tabela("select DziennikKwotaOperacji from tbl_kr_Dziennik where IdNaglowka = " + id + " order by NrZapisuDziennika");
            // Two journal entries, in NrZapisuDziennika order.
            Assert.Equal(new[] { 2460m, 1230m }, dz.Rows.Cast<DataRow>().Select(r => Convert.ToDecimal(r[0])));
            // Two rows of turnover and balances are stored for this header.
            Assert.Equal(2, Tabela("select * from tbl_kr_ZOiS where IdNaglowka = " + id).Rows.Count);
            Assert.Equal(2, Szczegoly(lista, id, "gridEX_kr_KontoZapis"));
        }

        // Layout B after layout A of the same kind in one window: each builds its working table with its own columns.
        [Fact]
        public void KlientB_PoKliencieA_FA_KR()
        {
            // A fresh window: its tables are built by the first import in it.
            s.WUI(() => BaseData.DajOkno(BaseData.E_Okna.Lista)?.Close());
            // Each tuple holds the kind button, the workbook for layout A and the workbook for
            // layout B. The account-book kind uses the same workbook for both layouts.
            foreach (var (przycisk, arkuszA, arkuszB) in new[] { ("cmd_JPK_FA_Click", "klient_fa.xls", "klient_fa_b.xlsx"), ("cmd_JPK_KR_Click", "klient_kr.xlsx", "klient_kr.xlsx") })
            {
                // Layout A runs first in the fresh window, so it builds that window's working
                // tables.
                Importuj(przycisk, KlientA, Wersja("JPK_V7M(1)"), Plik(arkuszA), Okres("AB_A", "2023", "III"));
                Udane();
                // Layout B then runs in the same window under another sender, so it gets a header
                // of its own.
                Importuj(przycisk, KlientB, Plik(arkuszB), Okres("AB_B", "2023", "III"));
                Udane();
            }
            // Both senders must end up with two invoices and two journal entries each.
            foreach (var nadawca in new[] { "AB_A", "AB_B" })
            {
                Assert.Equal(2, Tabela("select * from tbl_fa_Faktura where IdNaglowka = " + Naglowek(frm_Lista.TypyJPK.JPK_FA, nadawca)).Rows.Count);
                Assert.Equal(2, Tabela("select * from tbl_kr_Dziennik where IdNaglowka = " + Naglowek(frm_Lista.TypyJPK.JPK_KR, nadawca)).Rows.Count);
            }
        }

        [Fact]
        public void StandardowyJPK_VAT()
        {
            // The standard template handler: settings first, then the workbook.
            var lista = Importuj("cmd_JPK_Click", "mnu_wczytajExcelStandard", Okres("J19"), Plik("standard_vat.xlsx"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_VAT, "J19");
            // Ordering by LpSprzedazy follows sheet order, because the standard VAT reader numbers
            // the rows it keeps from 1 in the order it reads them.
            var sp = Tabela("select DowodSprzedazy, K_19, K_15 from tbl_Sprzedaz where IdNaglowka = " + id + " order by LpSprzedazy");
            Assert.Equal(new[] { "FV/1/03/2023", "FV/2/03/2023" }, sp.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Equal(1000m, Convert.ToDecimal(sp.Rows[0]["K_19"]));
            // Both purchase rows are stored under the same header as the sales rows.
            Assert.Equal(2, Tabela("select * from tbl_Zakup where IdNaglowka = " + id).Rows.Count);
            // The NIP stored for the entity comes from the header sheet of the workbook, not from
            // the register rows.
            Assert.Equal("5250001009", BaseData.DajWartosc("select NIP from tbl_Podmiot where IdNaglowka = " + id));
            Assert.Equal(2, Szczegoly(lista, id, "gridEXSprzedaz"));
        }

        [Fact]
        public void StandardowyJPK_V7()
        {
            var lista = Importuj("cmd_JPK_V7_Click", "mnu_wczytajExcelStandard", Okres("J20"), Plik("standard_v7.xlsx"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_V7, "J20");
            var sp = Tabela("select DowodSprzedazy, K_20 from tbl_v7_Sprzedaz where IdNaglowka = " + id + " order by LpSprzedazy");
            Assert.Equal(new[] { "FV/1/03/2023", "FV/2/03/2023" }, sp.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Equal(230m, Convert.ToDecimal(sp.Rows[0]["K_20"]));
            Assert.Equal(2, Tabela("select * from tbl_v7_Zakup where IdNaglowka = " + id).Rows.Count);
            // A JPK_V7 import stores JPK_V7M as the header's form code.
            Assert.Equal("JPK_V7M", BaseData.DajWartosc("select KodFormularza from tbl_Naglowek where Id = " + id));
            Assert.Equal(2, Szczegoly(lista, id, "gridEX_V7_Sprzedaz"));
        }

        [Fact]
        public void StandardowyJPK_FA()
        {
            var lista = Importuj("cmd_JPK_FA_Click", "mnu_wczytajExcelStandard", Okres("J21"), Plik("standard_fa.xlsx"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_FA, "J21");
            var fa = Tabela("select P_2A, P_15 from tbl_fa_Faktura where IdNaglowka = " + id + " order by P_2A");
            Assert.Equal(new[] { "FV/1/03/2023", "FV/2/03/2023" }, fa.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Equal(1230m, Convert.ToDecimal(fa.Rows[0]["P_15"]));
            // Two invoice lines and one tax-rate row are stored for the two invoices.
            Assert.Equal(2, Tabela("select * from tbl_fa_FakturaWiersz where IdNaglowka = " + id).Rows.Count);
            Assert.Equal(1, Tabela("select * from tbl_fa_StawkiPodatku where IdNaglowka = " + id).Rows.Count);
            Assert.Equal(2, Szczegoly(lista, id, "gridEX_fa_faktura"));
        }

        [Fact]
        public void StandardowyJPK_KR()
        {
            var lista = Importuj("cmd_JPK_KR_Click", "mnu_wczytajExcelStandard", Okres("J22"), Plik("standard_kr.xlsx"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_KR, "J22");
            Assert.Equal(2, Tabela("select * from tbl_kr_Dziennik where IdNaglowka = " + id).Rows.Count);
            // Ordered by LpZapisu; the first column read below is the debit account.
            var kz = Tabela("select KodKontaWinien, KodKontaMa from tbl_kr_KontoZapis where IdNaglowka = " + id + " order by LpZapisu");
            Assert.Equal(new[] { "200-1", "300" }, kz.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            Assert.Equal("201-1-0001", kz.Rows[1]["KodKontaMa"]);
            Assert.Equal(2, Tabela("select * from tbl_kr_ZOiS where IdNaglowka = " + id).Rows.Count);
            Assert.Equal(2, Szczegoly(lista, id, "gridEX_kr_KontoZapis"));
        }

        // Both kinds keep their rows in the window's tables named Sprzedaz and Zakup, each with its own columns.
        [Fact]
        public void StandardowyVAT_PoImporcieV7WTymSamymOknie()
        {
            // Both imports use the sender V7VAT.
            Importuj("cmd_JPK_V7_Click", "mnu_wczytajExcelStandard", Okres("V7VAT"), Plik("standard_v7.xlsx"));
            Udane();
            Importuj("cmd_JPK_Click", "mnu_wczytajExcelStandard", Okres("V7VAT"), Plik("standard_vat.xlsx"));
            Udane();
            // Naglowek also filters by kind, so it picks the VAT header here and not the V7 one.
            Assert.Equal(2, Tabela("select * from tbl_Sprzedaz where IdNaglowka = " + Naglowek(frm_Lista.TypyJPK.JPK_VAT, "V7VAT")).Rows.Count);
        }

        [Fact]
        public void EksportSzczegolowDoArkusza()
        {
            var lista = Importuj("cmd_JPK_Click", "mnu_wczytajExcelStandard", Okres("J43"), Plik("standard_vat.xlsx"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_VAT, "J43");
            // The details are loaded into the grids before the export; their count is not checked
            // here.
            Szczegoly(lista, id, "gridEXSprzedaz");
            // Dialogi is reset again, so only messages from the export are recorded.
            s.WUI(() => { Dialogi.Zeruj(); Pomoc.Klik(lista, "cmb_EksportExcel_Click"); });
            // Read on the UI thread: the stand-in also writes the shown workbook when that thread goes idle.
            string plik = s.WUI(() => Microsoft.Office.Interop.Excel.Application.ShownFile);
            // The written file is read back with NPOI, which reads the file directly without
            // Excel.
            using (var f = File.OpenRead(plik))
            {
                var wb = WorkbookFactory.Create(f);
                var sp = wb.GetSheetAt(0);
                var z = wb.GetSheetAt(1);
                Assert.Equal(new[] { "Sprzedaż", "Zakup" }, new[] { sp.SheetName, z.SheetName });
                // Header block from row 1; captions in row 4, then the two rows and the grid's total row.
                Assert.Contains(sp.GetRow(0).Cells, k => k.StringCellValue == "KodFormularza");
                // NPOI rows are 0-based: GetRow(3) holds the captions, GetRow(4) and GetRow(5) the
                // two data rows, and GetRow(6) the total.
                Assert.Contains(sp.GetRow(4).Cells, k => k.StringCellValue == "FV/1/03/2023");
                Assert.Contains(z.GetRow(5).Cells, k => k.StringCellValue == "Z/11/2023");
                // The column is found by its caption text, so the test does not depend on the
                // column's position.
                int c = z.GetRow(3).Cells.First(k => k.StringCellValue == "Kwota netto - nabycie pozostałe").ColumnIndex;
                // Cells are read as text and parsed with decimal.Parse. The total row adds the two
                // data rows: 500 + 100 = 600.
                Assert.Equal(new[] { 500m, 100m, 600m }, new[] { 4, 5, 6 }.Select(r => decimal.Parse(z.GetRow(r).GetCell(c).StringCellValue)));
            }
        }

        // The second sales row has no K_15 and the second purchase row no K_47: both count as 0.
        [Fact]
        public void StandardowyJPK_VAT_PustaKwotaToZero()
        {
            // The workbook leaves one amount cell empty in the second sales row and one in the
            // second purchase row.
            Importuj("cmd_JPK_Click", "mnu_wczytajExcelStandard", Okres("Arkusz"), Plik("standard_vat_brak_kwoty.xlsx"));
            Udane();
            string id = Naglowek(frm_Lista.TypyJPK.JPK_VAT, "Arkusz");
            var sp = Tabela("select K_15, K_16 from tbl_Sprzedaz where IdNaglowka = " + id + " order by LpSprzedazy");
            // The empty K_15 cell goes through the reader's "?? "0"" branch and is stored as 0,
            // while the filled K_16 next to it is stored as 16.
            Assert.Equal(new[] { 0m, 16m }, new[] { Convert.ToDecimal(sp.Rows[1]["K_15"]), Convert.ToDecimal(sp.Rows[1]["K_16"]) });
            // The purchase row is picked by its document number, Z/11/2023.
            Assert.Equal(0m, Convert.ToDecimal(BaseData.DajWartosc("select K_47 from tbl_Zakup where IdNaglowka = " + id + " and DowodZakupu = 'Z/11/2023'")));
        }
    }
}
