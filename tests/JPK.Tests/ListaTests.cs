/*
 * Drives the list window through its own event handlers and checks the grid and the database after
 * each step. Each test gets the window from BaseData. It queues answers in Dialogi.Odpowiedzi
 * before the call that opens a dialog, and reads shown messages back from Dialogi.Komunikaty.
 * Importuj adds a header from a sample XML file and returns its id by reading the newest
 * tbl_Naglowek row. Later checks find that header in the grid through Widoczne and tick it through
 * Zaznacz. Most tests put the filters, checkboxes and views they change back before they end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Xunit;

namespace JPK.Tests
{
    /// <summary>
    /// Tests in the xUnit collection "Program" run one after another rather than in parallel, and
    /// they share the Srodowisko fixture the constructor receives. They all act on the window
    /// BaseData hands back and on one database, so running them side by side would mix their rows
    /// and dialogs.
    /// </summary>
    [Collection("Program")]
    public class ListaTests
    {
        readonly Srodowisko s;
        /// <summary>
        /// xUnit builds a new instance for every test, so Dialogi is reset before each test, and
        /// messages left by an earlier test cannot satisfy this test's Contains checks.
        /// </summary>
        public ListaTests(Srodowisko s) { this.s = s; Dialogi.Zeruj(); }

        static frm_Lista Lista()
        {
            // WywolajOkno comes first so that DajOkno has a list window to return. The cast throws
            // InvalidCastException if DajOkno returns another form type.
            BaseData.WywolajOkno(BaseData.E_Okna.Lista);
            return (frm_Lista)BaseData.DajOkno(BaseData.E_Okna.Lista);
        }

        /// <summary>Imports a sample through the list's menu (file dialog, then the period dialog
        /// answered through its controls) and returns the new header's id.</summary>
        static int Importuj(frm_Lista lista, string plik, string nadawca, string oddzial, string rok, string miesiac)
        {
            // Answers are used in the order the dialogs open: the path answers the file dialog,
            // then the Action fills and confirms the period form. Swapping the two Enqueue calls
            // would hand the path to the wrong dialog.
            Dialogi.Odpowiedzi.Enqueue(Path.Combine(Srodowisko.Dane, "xml", plik));
            Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f =>
            {
                Pomoc.Pole<TextBox>(f, "txt_Nadawca").Text = nadawca;
                Pomoc.Pole<TextBox>(f, "txt_Oddzial").Text = oddzial;
                Pomoc.Pole<ComboBox>(f, "cmb_Rok").Text = rok;
                Pomoc.Pole<ComboBox>(f, "cmb_Okres").Text = miesiac;
                // The answer confirms the form itself through cmd_OK_Click; setting the four
                // fields alone does not submit them.
                Pomoc.Klik(f, "cmd_OK_Click");
            }));
            // The menu handler is raised with a null sender, and both queued answers are used up
            // during this call.
            Pomoc.Wywolaj(lista, "mnu_WczytajDaneZXML", null, EventArgs.Empty);
            // The id is the highest one in tbl_Naglowek, not a value returned by the import. If
            // the import adds no header, the newest existing header's id comes back and the test
            // goes on with that row.
            return int.Parse(BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by id desc"));
        }

        static GridEX Siatka(frm_Lista lista, string nazwa = "gridEXLista") => Pomoc.Pole<GridEX>(lista, nazwa);

        /// <summary>
        /// Returns the Id of every row the grid currently shows, in grid order, so tests can see
        /// which headers the current kind, filter node and checkboxes let through.
        /// </summary>
        static int[] Widoczne(frm_Lista lista) => Siatka(lista).GetRows().Select(r => Convert.ToInt32(r.Cells["Id"].Value)).ToArray();

        static void Zaznacz(frm_Lista lista, params int[] idy)
        {
            // Every row is set, not only the listed ones: rows whose Id is not in idy are
            // unchecked, so a call with no ids clears all checks.
            foreach (GridEXRow r in Siatka(lista).GetRows()) r.IsChecked = idy.Contains(Convert.ToInt32(r.Cells["Id"].Value));
        }

        /// <summary>Types a value into a cell as the user does (the grid's own editor).</summary>
        static void Wpisz(GridEX g, int wiersz, string kolumna, string wartosc)
        {
            // CurrentCell is set before BeginEdit because the editor opens on the current cell.
            // BeginEdit(true) selects the existing text and setting EditingControl.Text replaces
            // it. The value is left in the editor, and the caller's next step (a save click or
            // Enter) is what commits it.
            g.CurrentCell = g.Rows[wiersz].Cells[kolumna];
            g.BeginEdit(true);
            g.EditingControl.Text = wartosc;
        }

        static void Filtr(frm_Lista lista, string wezel, Action<Form> odpowiedz)
        {
            TreeView drzewko = Pomoc.Pole<TreeView>(lista, "Drzewko");
            // Only the direct children of the first root node are searched, by exact Text. First
            // throws InvalidOperationException when no child has that text.
            TreeNode n = drzewko.Nodes[0].Nodes.Cast<TreeNode>().First(w => w.Text == wezel);
            // A null answer queues nothing, which is used for the Wszystkie node because it opens
            // no dialog in these tests.
            if (odpowiedz != null) Dialogi.Odpowiedzi.Enqueue(odpowiedz);
            // The click carries zero coordinates, unlike the folder clicks in KatalogiNaglowkow,
            // which pass a point inside the node.
            Pomoc.Wywolaj(lista, "Drzewko_NodeMouseClick", drzewko, new TreeNodeMouseClickEventArgs(n, MouseButtons.Left, 1, 0, 0));
        }

        [Fact]
        public void OknoListyPrzelaczaRodzajJPK()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
                int id = Importuj(lista, "JPK_V7M_2.xml", "Kappa J01", "", "2023", "III");
                // Each tuple pairs a kind button's handler with the TypyJPK value it is expected
                // to select. The V7 button is last, so the loop ends with the window back on
                // JPK_V7.
                var przyciski = new[] { ("cmd_JPK_FA_Click", frm_Lista.TypyJPK.JPK_FA), ("cmd_JPK_MAG_Click", frm_Lista.TypyJPK.JPK_MAG), ("cmd_JPK_KR_Click", frm_Lista.TypyJPK.JPK_KR),
                    ("cmd_JPK_VAT_UE_Click", frm_Lista.TypyJPK.VAT_UE), ("cmd_JPK_Click", frm_Lista.TypyJPK.JPK_VAT), ("cmd_JPK_V7_Click", frm_Lista.TypyJPK.JPK_V7) };
                foreach (var (przycisk, typ) in przyciski)
                {
                    Pomoc.Klik(lista, przycisk);
                    Assert.Equal(typ, frm_Lista.PobierzTYPJPK());
                    // Every visible row has to carry the selected kind in RodzajJPK, compared as
                    // the enum's int value. An empty grid passes Assert.All.
                    Assert.All(Siatka(lista).GetRows(), r => Assert.Equal((int)typ, Convert.ToInt32(r.Cells["RodzajJPK"].Value)));
                    // The header imported above is expected only while JPK_V7 is selected and is
                    // absent under every other kind.
                    Assert.Equal(typ == frm_Lista.TypyJPK.JPK_V7, Widoczne(lista).Contains(id));
                }
            });
        }

        [Fact]
        public void FiltryListy()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
                // The two headers differ in sample, sender, branch and year, so each filter below
                // can keep one and drop the other.
                int stary = Importuj(lista, "JPK_V7M_1.xml", "Alfa J02", "Północ", "2021", "III");
                int nowy = Importuj(lista, "JPK_V7M_2.xml", "Beta J02", "Południe", "2023", "III");

                // Outside the answering timer's tick, so that the message about the reversed range gets answered too.
                Filtr(lista, "Data wytworzenia JPK", f => f.BeginInvoke((Action)(() =>
                {
                    // From 1 May to 1 April is a reversed range, which must raise the message
                    // checked below before the valid range is tried.
                    Pomoc.Pole<DateTimePicker>(f, "dtp_Od").Value = new DateTime(2024, 5, 1);
                    Pomoc.Pole<DateTimePicker>(f, "dtp_Do").Value = new DateTime(2024, 4, 1);
                    Pomoc.Klik(f, "cmd_OK_Click");
                    // The second pair, 1 to 12 April 2024, is a valid range and applies the
                    // filter. The stored creation dates of the two imports must fall on opposite
                    // sides of it for the checks below to hold.
                    Pomoc.Pole<DateTimePicker>(f, "dtp_Od").Value = new DateTime(2024, 4, 1);
                    Pomoc.Pole<DateTimePicker>(f, "dtp_Do").Value = new DateTime(2024, 4, 12);
                    Pomoc.Klik(f, "cmd_OK_Click");
                })));
                Assert.Contains("Data początkowa jest późniejsza niż data końcowa.", Dialogi.Komunikaty);
                Assert.Contains(nowy, Widoczne(lista));
                Assert.DoesNotContain(stary, Widoczne(lista));

                // "Alfa J0" is only part of stary's sender "Alfa J02", and exactly stary has to
                // remain. So the sender filter matches part of the text and drops nowy's "Beta
                // J02". Stary reappears although the date filter had dropped it, so picking
                // another node replaces the previous filter rather than adding to it.
                Filtr(lista, "Nadawca", f => { Pomoc.Pole<TextBox>(f, "txt_Tekst").Text = "Alfa J0"; Pomoc.Klik(f, "cmd_OK_Click"); });
                Assert.Equal(new[] { stary }, Widoczne(lista));
                // "Połu" is likewise part of nowy's branch "Południe" and not of stary's "Północ".
                Filtr(lista, "Oddział", f => { Pomoc.Pole<TextBox>(f, "txt_Tekst").Text = "Połu"; Pomoc.Klik(f, "cmd_OK_Click"); });
                Assert.Contains(nowy, Widoczne(lista));
                Assert.DoesNotContain(stary, Widoczne(lista));

                // Wszystkie removes the node filter first, so only the sent status decides what
                // the next checks see.
                Filtr(lista, "Wszystkie", null);
                // Marking nowy as sent through the row refresh hides it from the list until
                // chk_Wyslane is checked.
                lista.OdswiezWierszGrida(nowy, "Ustaw wysłany", "");
                Pomoc.Pole<CheckBox>(lista, "chk_Wyslane").Checked = true;
                Assert.Contains(nowy, Widoczne(lista));
                // Unchecking puts the checkbox back and shows the opposite set: nowy hidden, stary
                // shown.
                Pomoc.Pole<CheckBox>(lista, "chk_Wyslane").Checked = false;
                Assert.DoesNotContain(nowy, Widoczne(lista));
                Assert.Contains(stary, Widoczne(lista));

                // The merge window (its menu item is behind the licence check) puts both under a new header.
                BaseData.ParametrArray = new object[] { null, null, new Dictionary<string, string> { { "0", stary.ToString() }, { "1", nowy.ToString() } }, (frm_Lista.MyDelegat)lista.OdswiezWierszGrida };
                // The using block disposes the window after cmd_Scal_Click, so the merge is
                // checked only through the database and the list.
                using (var scalanie = new frm_Scalanie()) Pomoc.Klik(scalanie, "cmd_Scal_Click");
                // tbl_Scalone links each merged header (IdPodrzedne) to the new header (IdGlowne),
                // so stary's row gives the new header's id.
                int glowny = int.Parse(BaseData.DajWartosc("select IdGlowne from tbl_Scalone where IdPodrzedne = " + stary));
                Assert.Contains(glowny, Widoczne(lista));
                Assert.DoesNotContain(stary, Widoczne(lista));
                // chk_scalone brings merged headers back into the list. It is cleared again so the
                // list returns to its default view.
                Pomoc.Pole<CheckBox>(lista, "chk_scalone").Checked = true;
                Assert.Contains(stary, Widoczne(lista));
                Pomoc.Pole<CheckBox>(lista, "chk_scalone").Checked = false;
            });
        }

        [Fact]
        public void SzczegolyNaglowkaIPowrot()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
                int id = Importuj(lista, "JPK_V7M_2.xml", "Gamma J03", "", "2023", "III");

                // With nothing checked, the details item has to answer with the message asking for
                // a single item.
                Zaznacz(lista);
                Pomoc.Klik(lista, "mnu_Szczegóły_Click");
                Assert.Contains(Dialogi.Komunikaty, k => k.Contains("proszę zaznaczyć jedną pozycję"));

                Zaznacz(lista, id);
                Pomoc.Klik(lista, "mnu_Szczegóły_Click");
                // With exactly one header checked, the details panel replaces the list panel.
                Assert.True(Pomoc.Pole<Panel>(lista, "panelSzczegoly").Visible);
                Assert.False(Pomoc.Pole<Panel>(lista, "panelLista").Visible);
                // Single throws unless gridEXNaglowek holds exactly one row, which has to be the
                // chosen header.
                Assert.Equal(id, Convert.ToInt32(Siatka(lista, "gridEXNaglowek").GetRows().Single().Cells["Id"].Value));
                // JPK_V7M_2.xml gives three sale rows to the V7 sales grid.
                Assert.Equal(3, Siatka(lista, "gridEX_V7_Sprzedaz").GetRows().Length);

                Pomoc.Klik(lista, "cmd_lista_Click");
                Assert.True(Pomoc.Pole<Panel>(lista, "panelLista").Visible);
                Assert.False(Pomoc.Pole<Panel>(lista, "panelSzczegoly").Visible);
                // Going back to the list also shows the kind buttons again, checked here through
                // cmd_JPK_FA.
                Assert.True(Pomoc.Pole<Button>(lista, "cmd_JPK_FA").Visible);

                // Enter on the list's current row opens its details too.
                var g = Siatka(lista);
                // The grid's row index is looked up by id because the imported header need not be
                // the first row.
                int pozycja = g.GetRows().First(r => Convert.ToInt32(r.Cells["Id"].Value) == id).Position;
                // CurrentCell has to be a visible cell, because DataGridView rejects an invisible
                // one with InvalidOperationException. So the first visible cell of the row is
                // used.
                g.CurrentCell = g.Rows[pozycja].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                // The PreviewKeyDown handler gets Keys.Return with the row set above as the
                // current row.
                Pomoc.Wywolaj(lista, "gridEXLista_PreviewKeyDown", g, new PreviewKeyDownEventArgs(Keys.Return));
                Assert.True(Pomoc.Pole<Panel>(lista, "panelSzczegoly").Visible);
                Pomoc.Klik(lista, "cmd_lista_Click");
            });
        }

        [Fact]
        public void UsuwanieNaglowkow()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
                int a = Importuj(lista, "JPK_V7M_2.xml", "Delta J04", "", "2023", "III");
                // Both headers come from the same sample and sender. b is then marked sent, and
                // chk_Wyslane is checked so that both stay visible and can be checked.
                int b = Importuj(lista, "JPK_V7M_2.xml", "Delta J04", "", "2023", "III");
                lista.OdswiezWierszGrida(b, "Ustaw wysłany", "");
                Pomoc.Pole<CheckBox>(lista, "chk_Wyslane").Checked = true;

                Zaznacz(lista, a, b);
                // Both headers are selected: the sent header b is refused with the message while a
                // is still deleted, so the refusal applies per item and does not stop the rest.
                Pomoc.Klik(lista, "mnu_Usun_Click");
                Assert.Contains("Nie można usunąc pozycji, która była wysłana", Dialogi.Komunikaty);
                // Deleting sets Akt to False instead of removing the row, which is why the value
                // can still be read.
                Assert.Equal("False", BaseData.DajWartosc("select Akt from tbl_Naglowek where id = " + a));
                Assert.Equal("True", BaseData.DajWartosc("select Akt from tbl_Naglowek where id = " + b));
                Assert.DoesNotContain(a, Widoczne(lista));
                Assert.Contains(b, Widoczne(lista));
                Pomoc.Pole<CheckBox>(lista, "chk_Wyslane").Checked = false;
            });
        }

        [Fact]
        public void OtwarciePlikuWejsciowego()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
                int id = Importuj(lista, "JPK_V7M_2.xml", "Epsilon J05", "", "2023", "III");
                // The import stores the full path of the chosen file in Sciezka, the same string
                // that was queued for the file dialog.
                Assert.Equal(Path.Combine(Srodowisko.Dane, "xml", "JPK_V7M_2.xml"), BaseData.DajWartosc("select Sciezka from tbl_Naglowek where id = " + id));

                // With nothing checked, opening the input file has to be refused with the message
                // asking for one file.
                Zaznacz(lista);
                Pomoc.Klik(lista, "otwórzPlikWejściowyToolStripMenuItem_Click");
                Assert.Contains("Wybierz jeden plik.", Dialogi.Komunikaty);

                // Mono hands an existing document that is not a program to no viewer: Process.Start
                // answers "access denied" (a missing file would be "not found"), so reaching it with
                // the stored path is what can be seen here.
                Zaznacz(lista, id);
                var ex = Record.Exception(() => Pomoc.Klik(lista, "otwórzPlikWejściowyToolStripMenuItem_Click"));
                // Assert.IsType fails on a null inner exception, so the handler has to throw for
                // the test to pass. The Win32Exception is expected as the InnerException of what
                // Pomoc.Klik throws.
                Assert.Equal(5, Assert.IsType<Win32Exception>(ex?.InnerException).NativeErrorCode);
            });
        }

        [Fact]
        public void EdycjaNaglowka()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
                int a = Importuj(lista, "JPK_V7M_2.xml", "Zeta J06", "Stare", "2023", "III");
                int b = Importuj(lista, "JPK_V7M_2.xml", "Zeta J06", "", "2023", "III");

                // Two checked headers are refused with the message asking for a single unsent
                // file.
                Zaznacz(lista, a, b);
                Pomoc.Klik(lista, "Edytuj_Click");
                Assert.Contains("Wybierz jeden niewysłany plik.", Dialogi.Komunikaty);

                Zaznacz(lista, a);
                Pomoc.Klik(lista, "Edytuj_Click");
                // Last takes the most recently opened edit window.
                var okno = Application.OpenForms.OfType<frm_EDYCJA_UNIWERSALNA>().Last();
                var pola = Pomoc.Pole<GridEX>(okno, "gridEXPola");
                foreach (var (pole, wartosc) in new[] { ("Oddzial", "Nowe J06"), ("CelZlozenia", "dwa") })
                {
                    // Each field is found by its name in the Pole column and typed into that row's
                    // Wartosc cell through the grid's editor.
                    Wpisz(pola, pola.GetRows().First(r => r.Cells["Pole"].Text == pole).Position, "Wartosc", wartosc);
                }
                Pomoc.Klik(okno, "cmd_Zapisz_Click");
                // The invalid CelZlozenia blocks the whole save: Oddzial keeps "Stare" although
                // its new value was valid.
                Assert.Contains("Nieprawidłowa wartość pola CelZlozenia: \"dwa\".", Dialogi.Komunikaty);
                Assert.Equal("Stare", BaseData.DajWartosc("select Oddzial from tbl_Naglowek where id = " + a));

                var cel = pola.GetRows().First(r => r.Cells["Pole"].Text == "CelZlozenia");
                // This time the cell's Value is set directly rather than through the editor. The
                // Oddzial text typed earlier is still in the grid and is saved along with it.
                cel.Cells["Wartosc"].Value = "2";
                Pomoc.Klik(okno, "cmd_Zapisz_Click");
                // The window is closed before the final checks, which read only the database.
                okno.Close();
                Assert.Equal("Nowe J06", BaseData.DajWartosc("select Oddzial from tbl_Naglowek where id = " + a));
                Assert.Equal("2", BaseData.DajWartosc("select CelZlozenia from tbl_Naglowek where id = " + a));
            });
        }

        [Fact]
        public void EdycjaWierszyZapisEnterem()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
                int id = Importuj(lista, "JPK_V7M_2.xml", "Eta J25", "", "2023", "III");
                Zaznacz(lista, id);
                Pomoc.Klik(lista, "mnu_Szczegóły_Click");

                // Each tuple names a detail grid, a column of its first row and the text to type.
                // The amounts are typed with a comma as the decimal separator.
                foreach (var (siatka, kolumna, wartosc) in new[] { ("gridEX_V7_Sprzedaz", "K_19", "12345,67"), ("gridEX_V7_Zakup", "K_42", "4321,5") })
                {
                    Wpisz(Siatka(lista, siatka), 0, kolumna, wartosc);
                    // Enter goes to the grid's KeyDown handler, and the queries below check that
                    // the edit reached the database, not only the grid.
                    Pomoc.Wywolaj(lista, siatka + "_KeyDown", Siatka(lista, siatka), new KeyEventArgs(Keys.Return));
                }
                // order by Id is expected to make DajWartosc read the header's first row, the one
                // edited at grid position 0.
                Assert.Equal(12345.67m, Convert.ToDecimal(BaseData.DajWartosc("select K_19 from tbl_v7_Sprzedaz where IdNaglowka = " + id + " order by Id")));
                Assert.Equal(4321.5m, Convert.ToDecimal(BaseData.DajWartosc("select K_42 from tbl_v7_Zakup where IdNaglowka = " + id + " order by Id")));
                Pomoc.Klik(lista, "cmd_lista_Click");

                // The same Enter save is checked for the JPK_FA kind with its own sample, after
                // switching the list to FA.
                Pomoc.Klik(lista, "cmd_JPK_FA_Click");
                int fa = Importuj(lista, "JPK_FA_3.xml", "Eta J25", "", "2023", "IV");
                Zaznacz(lista, fa);
                Pomoc.Klik(lista, "mnu_Szczegóły_Click");
                foreach (var (siatka, kolumna, wartosc) in new[] { ("gridEX_fa_faktura", "P_15", "12400,5"), ("gridEX_fa_FakturaWiersz", "P_7", "Usługa J25") })
                {
                    Wpisz(Siatka(lista, siatka), 0, kolumna, wartosc);
                    Pomoc.Wywolaj(lista, siatka + "_KeyDown", Siatka(lista, siatka), new KeyEventArgs(Keys.Return));
                }
                Assert.Equal(12400.5m, Convert.ToDecimal(BaseData.DajWartosc("select P_15 from tbl_fa_Faktura where IdNaglowka = " + fa + " order by Id")));
                Assert.Equal("Usługa J25", BaseData.DajWartosc("select P_7 from tbl_fa_FakturaWiersz where IdNaglowka = " + fa + " order by Id"));
                Pomoc.Klik(lista, "cmd_lista_Click");
                // The list is left on the details-free V7 view that the test started from.
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
            });
        }

        [Fact]
        public void UsuniecieWczytanychPozycji()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                Pomoc.Klik(lista, "cmd_JPK_Click");
                // A JPK_VAT_3 sample is imported under July 2018, the period the delete window is
                // then asked to show.
                int id = Importuj(lista, "JPK_VAT_3.xml", "Theta J31", "", "2018", "VII");
                Pomoc.Klik(lista, "mnu_UsunUpload_Click");
                var okno = Application.OpenForms.OfType<frm_Usuwanie>().Last();
                Pomoc.Pole<ComboBox>(okno, "cmb_Rok").Text = "2018";
                Pomoc.Pole<ComboBox>(okno, "cmb_Miesiac").Text = "VII";
                Pomoc.Klik(okno, "cmd_Pokaz_Click");
                var pozycje = Pomoc.Pole<CheckedListBox>(okno, "lst_Pozycje");
                // Deleting with nothing ticked has to give the message and delete nothing.
                Pomoc.Klik(okno, "cmd_Usun_Click");
                Assert.Contains("Żeby usunąć, proszę zaznaczyć minimum jedną pozycję.", Dialogi.Komunikaty);

                // Items are matched by text beginning with the id and " |". FindIndex returns -1
                // when none matches, and SetItemChecked then throws ArgumentOutOfRangeException.
                int i = pozycje.Items.Cast<object>().ToList().FindIndex(o => o.ToString().StartsWith(id + " |"));
                pozycje.SetItemChecked(i, true);
                Pomoc.Klik(okno, "cmd_Usun_Click");
                okno.Close();
                // Deleting here also only clears Akt, and the header leaves the list.
                Assert.Equal("False", BaseData.DajWartosc("select Akt from tbl_Naglowek where id = " + id));
                Assert.DoesNotContain(id, Widoczne(lista));
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
            });
        }

        [Fact]
        public void KatalogiNaglowkow()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                Pomoc.Klik(lista, "cmd_JPK_V7_Click");
                int id = Importuj(lista, "JPK_V7M_2.xml", "Iota J44", "", "2023", "III");
                var drzewo = Pomoc.Pole<TreeView>(lista, "treeViewFoldery");
                // Looks for the folder among the root's direct children. SingleOrDefault gives
                // null when the folder is absent but throws if two folders share the name.
                Func<TreeNode> folder = () => drzewo.Nodes[0].Nodes.Cast<TreeNode>().SingleOrDefault(n => n.Text == "Klienci J44");
                Action<TreeNode> klik = n =>
                {
                    // The point is 5 pixels in from the node's left edge at half its height, so it
                    // lies on the node. For Bounds (20, 16, 60, 16) it is (25, 24).
                    Point p = new Point(n.Bounds.X + 5, n.Bounds.Y + n.Bounds.Height / 2);
                    Pomoc.Wywolaj(lista, "treeViewFoldery_NodeMouseClick", drzewo, new TreeNodeMouseClickEventArgs(n, MouseButtons.Left, 1, p.X, p.Y));
                    // Both folder handlers receive the same point.
                    Pomoc.Wywolaj(lista, "treeViewFoldery_MouseClick", drzewo, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                };

                // The root is clicked first, and the add item then creates Klienci J44 under it
                // through the queued answer.
                klik(drzewo.Nodes[0]);
                Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f => { Pomoc.Pole<TextBox>(f, "txt_Katalog").Text = "Klienci J44"; Pomoc.Klik(f, "cmd_OK_Click"); }));
                Pomoc.Klik(lista, "dodajToolStripMenuItem_Click");
                Assert.NotNull(folder());
                // The node's Tag holds the folder id, the value later found in
                // tbl_Naglowek.IdFolderu and tbl_Foldery.Id.
                string idFolderu = folder().Tag.ToString();

                // Wszystkie first, so the imported header is in the grid and can be checked.
                Filtr(lista, "Wszystkie", null);
                Zaznacz(lista, id);
                Rectangle b = folder().Bounds;
                // DragEventArgs takes screen coordinates, so the point inside the folder node is
                // converted with PointToScreen.
                Point cel = drzewo.PointToScreen(new Point(b.X + 5, b.Y + b.Height / 2));
                var dane = new DataObject(Siatka(lista).GetCheckedRows());
                Pomoc.Wywolaj(lista, "treeViewFoldery_DragDrop", drzewo, new DragEventArgs(dane, 0, cel.X, cel.Y, DragDropEffects.Copy, DragDropEffects.Copy));
                // Dropping the checked rows on the folder stores the folder id on the header.
                Assert.Equal(idFolderu, BaseData.DajWartosc("select IdFolderu from tbl_Naglowek where id = " + id));

                klik(folder());
                // Clicking the folder narrows the list to its headers, here only id.
                Assert.Equal(new[] { id }, Widoczne(lista));

                Zaznacz(lista, id);
                // Removing the header from the folder clears IdFolderu and empties the folder's
                // view.
                Pomoc.Klik(lista, "menuitem_UsunZKatalogu_Click");
                Assert.Equal("", BaseData.DajWartosc("select IdFolderu from tbl_Naglowek where id = " + id));
                Assert.Empty(Widoczne(lista));

                // Deleting the folder removes the node and its tbl_Foldery row but keeps the root
                // node.
                Pomoc.Klik(lista, "usuńToolStripMenuItem_Click");
                Assert.Null(folder());
                Assert.Equal("0", BaseData.DajWartosc("select count(*) from tbl_Foldery where Id = " + idFolderu));
                Assert.NotEmpty(drzewo.Nodes);
                // Wszystkie again, so the list no longer shows only the deleted folder's view.
                Filtr(lista, "Wszystkie", null);
            });
        }
    }
}
