/*
 * Drives the JPK list and validation windows the way a user would, and checks the XML that goes in
 * and comes out. Before each click that opens a dialog, its answers are queued in
 * Dialogi.Odpowiedzi. Messages that appear are collected in Dialogi.Komunikaty, which each test
 * clears first. The main theory imports a sample, previews and saves it, compares the leaf data of
 * all three files, and then validates the saved file against the expected schema. Temporary files
 * are found by listing the temp folder before and after an action.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Janus.Windows.GridEX;
using Xunit;

namespace JPK.Tests
{
    /// <summary>
    /// The "Program" collection keeps these tests from running in parallel with the other tests in
    /// it, and xUnit passes the shared Srodowisko to the constructor.
    /// </summary>
    [Collection("Program")]
    public class XmlTests
    {
        readonly Srodowisko s;
        public XmlTests(Srodowisko s) { this.s = s; }

        /// <summary>
        /// Sample files are kept in the xml subfolder of Srodowisko.Dane.
        /// </summary>
        static string Probka(string plik) => Path.Combine(Srodowisko.Dane, "xml", plik);

        /// <summary>
        /// Opens the list window, clicks the given button handler on it, and returns the window.
        /// </summary>
        frm_Lista Lista(string przycisk)
        {
            BaseData.WywolajOkno(BaseData.E_Okna.Lista);
            var lista = (frm_Lista)BaseData.DajOkno(BaseData.E_Okna.Lista);
            Pomoc.Klik(lista, przycisk);
            return lista;
        }

        // Import z XML jak z menu: ścieżka w oknie pliku, okres w oknie frm_DaneDoImportuZXML.
        static string Importuj(frm_Lista lista, string plik)
        {
            // Answers are queued in the order the dialogs open: first the file path, then a
            // callback that fills in the period form.
            Dialogi.Odpowiedzi.Enqueue(plik);
            Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f =>
            {
                // The year comes from the first element in the sample whose local name is Rok, or
                // 2024 when there is no such element; the period is always III.
                Pomoc.Pole<Control>(f, "cmb_Rok").Text = XDocument.Load(plik).Descendants().FirstOrDefault(e => e.Name.LocalName == "Rok")?.Value ?? "2024";
                Pomoc.Pole<Control>(f, "cmb_Okres").Text = "III";
                Pomoc.Klik(f, "cmd_OK_Click");
            }));
            Pomoc.Klik(lista, "mnu_WczytajDaneZXML");
            // The imported header is taken to be the tbl_Naglowek row with the highest Id.
            return BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");
        }

        // Dane pliku: ścieżka każdego liścia z jego tekstem i atrybutami, bez daty wytworzenia (stemplowanej przy
        // każdym zapisie) i bez telefonu (import go czyta, ale dodajPodmiot nie zapisuje go w tbl_Podmiot).
        static string[] Dane(string plik) => XDocument.Load(plik).Descendants().Where(e => !e.HasElements && e.Name.LocalName != "DataWytworzeniaJPK" && e.Name.LocalName != "Telefon")
            .Select(e => string.Join("/", e.AncestorsAndSelf().Reverse().Select(a => a.Name.LocalName)) + string.Concat(e.Attributes().Select(a => " " + a.Name + "=" + a.Value)) + " = " + e.Value)
            .ToArray();

        [Theory]
        [InlineData("cmd_JPK_V7_Click", "JPK_V7M_1.xml", "schemat_JPK_V7M.xsd")]
        [InlineData("cmd_JPK_V7_Click", "JPK_V7M_2.xml", "schemat_JPK_V7M(2).xsd")]
        [InlineData("cmd_JPK_V7_Click", "JPK_V7K_1.xml", "schemat_JPK_V7K.xsd")]
        [InlineData("cmd_JPK_V7_Click", "JPK_V7K_2.xml", "schemat_JPK_V7K(2).xsd")]
        [InlineData("cmd_JPK_Click", "JPK_VAT_2.xml", "SchematDoWalidacji_JPK_VAT_2.xsd")]
        [InlineData("cmd_JPK_Click", "JPK_VAT_3.xml", "Schemat_JPK_VAT(3)_v1-1.xsd")]
        [InlineData("cmd_JPK_FA_Click", "JPK_FA_2.xml", "Schemat_JPK_FA(2)_v1-0.xsd")]
        [InlineData("cmd_JPK_FA_Click", "JPK_FA_3.xml", "Schemat_JPK_FA(3)_v1-0.xsd")]
        [InlineData("cmd_JPK_MAG_Click", "JPK_MAG_1.xml", "Schemat_JPK_MAG(1)_v1-0.xsd")]
        [InlineData("cmd_JPK_KR_Click", "JPK_KR_1.xml", "Schemat_JPK_KR(1)_v1-0.xsd")]
        [InlineData("cmd_JPK_VAT_UE_Click", "VAT-UE_5.xml", "schemat_VAT_UE.xsd")]
        [InlineData("cmd_JPK_VAT_UE_Click", "VAT-UEK_5.xml", "VAT-UEK(5)_v2-1E.xsd")]
        public void ImportPodgladZapisWalidacja(string przycisk, string probka, string schemat)
        {
            // Saved copies go to the environment's folder with a zapis_ prefix on the sample's
            // name.
            string zapis = Path.Combine(s.Katalog, "zapis_" + probka);
            s.WUI(() =>
            {
                Dialogi.Zeruj();
                var lista = Lista(przycisk);
                string id = Importuj(lista, Probka(probka));
                // After the import, the new header must be the only checked row in the grid.
                Assert.Equal(id, Pomoc.Pole<GridEX>(lista, "gridEXLista").GetCheckedRows().Single().Cells["Id"].Text);

                // The preview writes a temp file named JPK followed by a GUID, and NowyPlik
                // returns that file.
                string podglad = NowyPlik(n => n.StartsWith("JPK") && Guid.TryParse(n.Substring(3), out _), () => Pomoc.Klik(lista, "mnu_Podglad_Click"));

                Dialogi.Odpowiedzi.Enqueue(zapis);
                Pomoc.Klik(lista, "mnu_ZapiszNaDyskXMLToolStripMenuItem_Click");
                Assert.Contains("Plik Xml został zapisany w lokalizacji: " + zapis, Dialogi.Komunikaty);
                // Dane keeps document order, so the saved file must match the sample leaf by leaf;
                // for example, <A><B k="v">t</B></A> gives "A/B k=v = t".
                Assert.Equal(Dane(Probka(probka)), Dane(zapis));
                Assert.Equal(Dane(zapis), Dane(podglad));

                var walidacja = new frm_Walidacja_0(zapis, true, true);
                // If validation fails, the assertion message lists every row of the validation
                // log.
                Assert.True(walidacja.PoprawnyPlik, string.Join("\n", Log()));
                // The last log row names the schema that was chosen for the file.
                Assert.Equal("Schemat walidujący: " + schemat, Log().Last());
            });
        }

        [Fact]
        public void BezZaznaczeniaIAnulowanyZapis()
        {
            s.WUI(() =>
            {
                Dialogi.Zeruj();
                var lista = Lista("cmd_JPK_Click");
                string id = Importuj(lista, Probka("JPK_VAT_2.xml"));
                var grid = Pomoc.Pole<GridEX>(lista, "gridEXLista");
                // With the row unchecked, preview and save each show a selection message and do
                // nothing else.
                grid.GetRows().Single(r => r.Cells["Id"].Text == id).IsChecked = false;
                Pomoc.Klik(lista, "mnu_Podglad_Click");
                Pomoc.Klik(lista, "mnu_ZapiszNaDyskXMLToolStripMenuItem_Click");
                grid.GetRows().Single(r => r.Cells["Id"].Text == id).IsChecked = true;
                // No path is queued here, so this save reports that the file was not written; the
                // exact list also requires that the import itself showed no messages.
                Pomoc.Klik(lista, "mnu_ZapiszNaDyskXMLToolStripMenuItem_Click"); // okno zapisu anulowane
                Assert.Equal(new[] { "Żeby wyświetlić podgląd, proszę zaznaczyć jedną pozycję.",
                    "Żeby zapisać plik Xml na dysk, proszę zaznaczyć minimum jedną pozycję.", "Plik Xml nie został zapisany." }, Dialogi.Komunikaty);
            });
        }

        [Fact]
        public void OknoWalidacjiBlednyPlikLogIEksport()
        {
            s.WUI(() =>
            {
                Dialogi.Zeruj();
                var lista = Lista("cmd_JPK_V7_Click");
                // The validation window is opened from the menu, and its button then takes the
                // file path from the queue.
                Pomoc.Pole<ToolStripMenuItem>(lista, "mnu_Waliduj").PerformClick();
                var okno = BaseData.DajOkno(BaseData.E_Okna.WalidacjaXML);
                Dialogi.Odpowiedzi.Enqueue(Probka("JPK_V7M_2_bledny.xml"));
                Pomoc.Klik(okno, "cmd_waliduj_Click");
                Assert.Contains("Plik xml NIE JEST zgodny ze schematem: schemat_JPK_V7M(2).xsd", Dialogi.Komunikaty);
                string[] log = Log();
                // The broken sample gives exactly two rows, which between them mention K_19 and
                // DowodSprzedazy.
                Assert.Equal(2, log.Length);
                Assert.Contains(log, k => k.Contains("K_19"));
                Assert.Contains(log, k => k.Contains("DowodSprzedazy"));
                Assert.All(Pomoc.Pole<GridEX>(okno, "gridEXLog").GetRows(), r => Assert.Equal("Błąd", r.Cells["Status"].Text));

                // The export writes a temp file named by a bare GUID, and each log message must be
                // the value of some Data element in it.
                string eksport = NowyPlik(n => Guid.TryParse(n, out _), () => Pomoc.Klik(okno, "cmd_Export_Click"));
                var komorki = XDocument.Load(eksport).Descendants().Where(e => e.Name.LocalName == "Data").Select(e => e.Value).ToList();
                Assert.All(log, k => Assert.Contains(k, komorki));
            });
        }

        [Fact]
        public void Walidacja0BlednyPlik()
        {
            s.WUI(() =>
            {
                Dialogi.Zeruj();
                Lista("cmd_JPK_V7_Click");
                var walidacja = new frm_Walidacja_0(true);
                ((frm_Walidacja)BaseData.DajOkno(BaseData.E_Okna.WalidacjaXML)).Zeruj();
                // When called directly, the validation returns false and shows a shorter message
                // than the window does.
                Assert.False(walidacja.Walidacja(Probka("JPK_V7M_2_bledny.xml"), true, false));
                Assert.Contains("Plik xml nie jest zgodny ze schematem.", Dialogi.Komunikaty);
                string[] log = Log();
                // The log has three rows, and the last one names the schema.
                Assert.Equal(3, log.Length);
                Assert.Contains(log, k => k.Contains("K_19"));
                Assert.Contains(log, k => k.Contains("DowodSprzedazy"));
                Assert.Equal("Schemat walidujący: schemat_JPK_V7M(2).xsd", log.Last());
            });
        }

        // Plik .xml, który akcja dopisała w katalogu tymczasowym (nazwa bez rozszerzenia spełnia wzór).
        static string NowyPlik(Func<string, bool> wzor, Action a)
        {
            // Only .xml files directly in the temp folder whose name, without the extension,
            // matches wzor are counted.
            Func<string[]> pliki = () => Directory.GetFiles(Path.GetTempPath(), "*.xml").Where(f => wzor(Path.GetFileNameWithoutExtension(f))).ToArray();
            string[] przed = pliki();
            a();
            // Single throws unless the action added exactly one matching file; an existing file
            // that is overwritten is not detected.
            return pliki().Except(przed).Single();
        }

        static string[] Log()
        {
            // Reads the Komunikat column of the validation window's log grid, in grid order.
            var okno = BaseData.DajOkno(BaseData.E_Okna.WalidacjaXML);
            return Pomoc.Pole<GridEX>(okno, "gridEXLog").GetRows().Select(r => r.Cells["Komunikat"].Text).ToArray();
        }
    }
}
