/*
 * Checks data operations of the list window against the database: merging, declaration
 * recalculation and rounding, buffer moves, fixed-asset assignment, period filling, variant
 * conversion, corrections, row numbering and cell formatting. Each test opens the list through
 * Lista, which leaves any details view, picks a JPK kind and clears Dialogi. It then imports a
 * sample with Importuj, and many tests open that header with Szczegoly. Dialog answers are queued
 * in Dialogi.Odpowiedzi before the call that opens the dialog, and results are read back through
 * DajWartosc, Kwota and Kolumna. Two tests reset the static buffer settings or the ini entries
 * they change in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using Xunit;

namespace JPK.Tests
{
    /// <summary>
    /// Data operations of the list window on headers imported by the
    /// program's own XML import. Each test uses its own sender, so the shared database holds no surprises.
    /// </summary>
    [Collection("Program")]
    public class OperacjeTests
    {
        readonly Srodowisko s;
        /// <summary>
        /// Dialogi is reset in Lista rather than here, after the window clicks, so any message
        /// those clicks raise is not counted by a test.
        /// </summary>
        public OperacjeTests(Srodowisko s) { this.s = s; }

        static frm_Lista Lista(string typ)
        {
            BaseData.WywolajOkno(BaseData.E_Okna.Lista);
            var lista = (frm_Lista)BaseData.DajOkno(BaseData.E_Okna.Lista);
            // cmd_lista_Click comes first, so a window still showing details is back on the list
            // before the kind button is clicked.
            Pomoc.Klik(lista, "cmd_lista_Click");
            Pomoc.Klik(lista, typ);
            Dialogi.Zeruj();
            return lista;
        }

        /// <summary>Imports a sample through the list's XML menu, answering the period dialog through its controls; returns the new header id.</summary>
        static string Importuj(frm_Lista lista, string plik, string rok, string miesiac, string nadawca)
        {
            // The order matters: the path answers the file dialog, and the Okres action answers
            // the period form that follows.
            Dialogi.Odpowiedzi.Enqueue(Path.Combine(Srodowisko.Dane, "xml", plik));
            Dialogi.Odpowiedzi.Enqueue(Okres(rok, miesiac, nadawca));
            Pomoc.Klik(lista, "mnu_WczytajDaneZXML");
            // The newest header id as text. If the import added nothing, it is the id of an older
            // header.
            return BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by id desc");
        }

        /// <summary>Answers frm_DaneDoImportuZXML with year, Roman month and sender.</summary>
        static Action<Form> Okres(string rok, string miesiac, string nadawca) => f =>
        {
            // All three fields are set before cmd_OK_Click. The same answer also serves the period
            // dialogs of the buffer assignment and of period filling.
            Pomoc.Pole<UIComboBox>(f, "cmb_Rok").Text = rok;
            Pomoc.Pole<UIComboBox>(f, "cmb_Okres").Text = miesiac;
            Pomoc.Pole<EditBox>(f, "txt_Nadawca").Text = nadawca;
            Pomoc.Klik(f, "cmd_OK_Click");
        };

        /// <summary>Ticks exactly the rows of the grid whose Id is listed.</summary>
        static void Zaznacz(GridEX grid, params string[] ids)
        {
            // Compares each row's cell Text with the ids, so ids have to be given as the grid
            // shows them. Rows not listed are unchecked.
            foreach (GridEXRow r in grid.GetRows()) r.IsChecked = ids.Contains(r.Cells["Id"].Text);
        }

        static void Szczegoly(frm_Lista lista, string id)
        {
            // Only this header is checked, so the details item has exactly one header to open.
            Zaznacz(Pomoc.Pole<GridEX>(lista, "gridEXLista"), id);
            Pomoc.Klik(lista, "mnu_Szczegóły_Click");
        }

        static void Karta(frm_Lista lista, string karta)
        {
            // The buffer test switches tabs between moves, and the same menu item then moves a
            // purchase or a sale depending on the tab selected.
            Pomoc.Pole<TabControl>(lista, "TAB_CONTROL").SelectedTab = Pomoc.Pole<TabPage>(lista, karta);
        }

        /// <summary>
        /// Convert.ToDecimal throws InvalidCastException on DBNull, so the queried field has to
        /// hold a value.
        /// </summary>
        static decimal Kwota(string sql) => Convert.ToDecimal(BaseData.DajObiekt(sql));

        /// <summary>
        /// Returns the first column of every row as text, in the query's order. An empty result
        /// gives an empty array.
        /// </summary>
        static string[] Kolumna(string sql) => BaseData.DajTabele(sql, "t").Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();

        [Fact]
        public void ScalenieZaSprawdzeniemLicencji()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_V7_Click");
                string a = Importuj(lista, "JPK_V7M_2.xml", "2023", "III", "Scal");
                string b = Importuj(lista, "JPK_V7M_2.xml", "2023", "III", "Scal");
                var grid = Pomoc.Pole<GridEX>(lista, "gridEXLista");
                // WypelnijGridex reloads the list so both new headers are in the grid before they
                // are checked.
                Pomoc.Wywolaj(lista, "WypelnijGridex", false, false);
                Zaznacz(grid, a, b);

                // From the menu the licence check refuses, and nothing is merged.
                Pomoc.Klik(lista, "mnu_Scal_Click");
                // The message is expected from the menu item; no tbl_Scalone row for either id
                // shows the refusal came before any merge.
                Assert.Contains("Aby wysłać plik należy posiadać aktywną licencję", Dialogi.Komunikaty);
                Assert.Equal("0", BaseData.DajWartosc("select count(*) from tbl_Scalone where IdPodrzedne in (" + a + "," + b + ")"));

                // Behind the check: the window gets what the handler gathers for JPK_V7.
                var zakup = BaseData.DajTabele("Select * from tbl_v7_Zakup where idNaglowka = '999999999'", "ZakupTemp");
                var sprzedaz = BaseData.DajTabele("Select * from tbl_v7_Sprzedaz where idNaglowka = '999999999'", "SprzedazTemp");
                var deklaracja = BaseData.DajTabele("Select * from tbl_v7_Deklaracja where idNaglowka = '999999999'", "DeklaracjaTemp");
                var mapa = new Dictionary<string, string>();
                foreach (GridEXRow r in grid.GetCheckedRows())
                {
                    string id = r.Cells["id"].Value.ToString();
                    // mapa.Count is read before Add, giving keys "0", "1", ... in the order the
                    // checked rows come.
                    mapa.Add(mapa.Count.ToString(), id);
                    zakup.Merge(BaseData.DajTabele("Select * from tbl_v7_Zakup z where z.idNaglowka = '" + id + "'", "ZakupDoScalenia"));
                    sprzedaz.Merge(BaseData.DajTabele("Select * from tbl_v7_Sprzedaz s where s.idNaglowka = '" + id + "'", "SprzedazDoScalenia"));
                    deklaracja.Merge(BaseData.DajTabele("Select * from tbl_v7_Deklaracja s where s.idNaglowka = '" + id + "'", "DeklaracjaDoScalenia"));
                }
                // The window's input, in order: purchases, sales, the id map, the form's delegat
                // field and the declarations.
                BaseData.ParametrArray = new object[] { zakup, sprzedaz, mapa, Pomoc.Pole<frm_Lista.MyDelegat>(lista, "delegat"), deklaracja };
                BaseData.WywolajOkno(BaseData.E_Okna.Scalanie);
                var okno = Application.OpenForms.OfType<frm_Scalanie>().Single();
                // gridEXScalane shows one row per merged header, 2 here.
                Assert.Equal(2, Pomoc.Pole<GridEX>(okno, "gridEXScalane").GetRows().Length);
                Pomoc.Klik(okno, "cmd_Scal_Click");
                // Scalenie disposes its own window after merging.
                Assert.True(okno.IsDisposed);

                // The new header is the IdGlowne of the most recent tbl_Scalone row.
                string nowy = BaseData.DajWartosc("select top 1 IdGlowne from tbl_Scalone order by Id desc");
                // Both sources are linked to the new header in id order.
                Assert.Equal(new[] { a, b }, Kolumna("select IdPodrzedne from tbl_Scalone where IdGlowne = " + nowy + " order by IdPodrzedne"));
                Assert.Equal("2023-III|Scal|Niewysłany", BaseData.DajWartosc("select Okres + '|' + Nadawca + '|' + Status from tbl_Naglowek where Id = " + nowy));
                // The sale rows are renumbered 1 to 6 across both headers, three each.
                Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, Kolumna("select LpSprzedazy from tbl_v7_Sprzedaz where IdNaglowka = " + nowy + " order by Id"));
                // All 2 + 2 purchase rows are kept.
                Assert.Equal(4, Kolumna("select Id from tbl_v7_Zakup where IdNaglowka = " + nowy).Length);
                // P_38 is the sum of the two declarations, 2 × 2955.
                Assert.Equal(2 * 2955m, Kwota("select P_38 from tbl_v7_Deklaracja where IdNaglowka = " + nowy));
                // The list shows the merged header and hides the two it was made of.
                var widoczne = grid.GetRows().Select(r => r.Cells["Id"].Text).ToList();
                Assert.Contains(nowy, widoczne);
                Assert.DoesNotContain(a, widoczne);
                Assert.DoesNotContain(b, widoczne);
            });
        }

        [Fact]
        public void PrzeliczenieDeklaracjiZaokraglaJakPoproszono()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_V7_Click");
                string id = Importuj(lista, "JPK_V7M_2.xml", "2023", "IV", "Dekl");
                // Grosze in two sale rows: K_19 12500,80 and K_20 2875,49 in all.
                BaseData.WstawWartosc("update tbl_v7_Sprzedaz set K_19 = K_19 + 0.40 where IdNaglowka = " + id + " and K_19 > 0");
                // K_20 changes only in the row holding 2300, so its total rises by 0.49 to
                // 2875,49.
                BaseData.WstawWartosc("update tbl_v7_Sprzedaz set K_20 = 2300.49 where IdNaglowka = " + id + " and K_20 = 2300");
                Szczegoly(lista, id);
                var grid = Pomoc.Pole<GridEX>(lista, "gridEX_V7_Deklaracja");
                // Reads one declaration field and formats it with two decimals. The expected
                // strings use a comma, so they rely on the current culture's decimal separator.
                string P(string pole) => Convert.ToDecimal(BaseData.DajObiekt("select " + pole + " from tbl_v7_Deklaracja where IdNaglowka = " + id)).ToString("0.00");

                // Yes answers the rounding question that the recalculation asks.
                Dialogi.Odpowiedzi.Enqueue(DialogResult.Yes);
                Pomoc.Klik(lista, "Przelicz_V7_Deklaracja_Click");
                Assert.Contains("Czy zaokrąglić do pełnych kwot? (Wymagane w pliku xml)", Dialogi.Komunikaty);
                // Rounded: 12500,80 → 12501 and 2875,49 → 2875. P_51 1966 is P_38 2955 minus P_48
                // 989.
                Assert.Equal(new[] { "12501,00", "2875,00", "13501,00", "2955,00", "4300,00", "989,00", "1966,00" },
                    new[] { "P_19", "P_20", "P_37", "P_38", "P_42", "P_48", "P_51" }.Select(P).ToArray());
                // The declaration grid of the details view is expected to show the new value too,
                // not only the table.
                Assert.Equal(2955m, Convert.ToDecimal(grid.GetRows()[0].Cells["P_38"].Value));

                // No keeps the grosze: the same sums without rounding, and 2955,49 − 989 = 1966,49
                // for P_51.
                Dialogi.Odpowiedzi.Enqueue(DialogResult.No);
                Pomoc.Klik(lista, "Przelicz_V7_Deklaracja_Click");
                Assert.Equal(new[] { "12500,80", "2875,49", "13500,80", "2955,49", "1966,49" },
                    new[] { "P_19", "P_20", "P_37", "P_38", "P_51" }.Select(P).ToArray());
                Assert.Equal(2955.49m, Convert.ToDecimal(grid.GetRows()[0].Cells["P_38"].Value));

                // A sent file keeps its declaration.
                BaseData.WstawWartosc("update tbl_Naglowek set Status = 'Wysłany' where Id = " + id);
                // The details are reopened after the status change, so the recalculation works on
                // the sent header.
                Szczegoly(lista, id);
                // Dialogi is cleared so the check can require the refusal to be the only message.
                Dialogi.Zeruj();
                Pomoc.Klik(lista, "Przelicz_V7_Deklaracja_Click");
                Assert.Equal(new[] { "Nie można edytować pozycji z wysłanego pliku" }, Dialogi.Komunikaty);
                Assert.Equal("2955,49", P("P_38"));
            });
        }

        [Fact]
        public void DeklaracjaNadwyzkaNaliczonegoIKasy()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_V7_Click");
                string id = Importuj(lista, "JPK_V7M_2.xml", "2023", "IV", "Nadwyzka");
                // Purchases of 4000 VAT on top: P_48 = 100 carried + 989 + 4000 > P_38 = 2955.
                BaseData.WstawWartosc("update tbl_v7_Zakup set K_41 = 4000 where Id = (select min(Id) from tbl_v7_Zakup where IdNaglowka = " + id + ")");
                // P_39 100, P_52 50 and P_54 1000 are the remaining inputs behind the expected
                // results below.
                BaseData.WstawWartosc("update tbl_v7_Deklaracja set P_39 = 100, P_52 = 50, P_54 = 1000 where IdNaglowka = " + id);
                // Oblicz_V7M_Deklaracja recalculates the listed headers directly, without going
                // through the list window.
                BaseData.Oblicz_V7M_Deklaracja(new List<string> { id }, 0);
                string P(string pole) => Convert.ToDecimal(BaseData.DajObiekt("select " + pole + " from tbl_v7_Deklaracja where IdNaglowka = " + id)).ToString("0");
                // Expected: P_48 = 100 + 989 + 4000 = 5089, above P_38 2955, so P_51 is 0 and P_53
                // = 5089 − 2955 + 50 = 2184. Then P_62 = 2184 − 1000 = 1184 after P_54.
                Assert.Equal(new[] { "4000", "5089", "0", "2184", "1184" }, new[] { "P_41", "P_48", "P_51", "P_53", "P_62" }.Select(P).ToArray());
                // Tax due above input tax: what is left of the till relief (P_52) is the whole excess.
                BaseData.WstawWartosc("update tbl_v7_Zakup set K_41 = 0 where IdNaglowka = " + id);
                BaseData.WstawWartosc("update tbl_v7_Deklaracja set P_49 = 300, P_54 = 0 where IdNaglowka = " + id);
                BaseData.Oblicz_V7M_Deklaracja(new List<string> { id }, 0);
                // With K_41 back at 0, P_48 = 100 + 989 = 1089 and P_51 = 2955 − 1089 − 300 (P_49)
                // = 1566. P_53 and P_62 are then the 50 of P_52.
                Assert.Equal(new[] { "1089", "1566", "50", "50" }, new[] { "P_48", "P_51", "P_53", "P_62" }.Select(P).ToArray());
            });
        }

        [Fact]
        public void BuforPrzeniesienieIPrzypisanieDoOkresu()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_V7_Click");
                string a = Importuj(lista, "JPK_V7M_2.xml", "2023", "VI", "Bufor");
                // A is June and B is July of 2023 under the same sender; July is the period the
                // buffered purchase is later assigned to.
                string b = Importuj(lista, "JPK_V7M_2.xml", "2023", "VII", "Bufor");
                // A's purchase ids in Id order; the sample gives two.
                string[] zakupA = Kolumna("select Id from tbl_v7_Zakup where IdNaglowka = " + a + " order by Id");
                // A sale of A turned into a negative correction.
                string sprzedazA = BaseData.DajWartosc("select min(Id) from tbl_v7_Sprzedaz where IdNaglowka = " + a);
                // K_19 and K_20 change sign in place on that one sale.
                BaseData.WstawWartosc("update tbl_v7_Sprzedaz set K_19 = -K_19, K_20 = -K_20 where Id = " + sprzedazA);
                // BaseData's buffer settings are changed below, so the finally block sets both
                // back to "false" even when an assertion fails.
                try
                {
                    Szczegoly(lista, a);
                    var zakup = Pomoc.Pole<GridEX>(lista, "gridEX_V7_Zakup");
                    var sprzedaz = Pomoc.Pole<GridEX>(lista, "gridEX_V7_Sprzedaz");
                    Karta(lista, "tab_v7_zakup");
                    Zaznacz(zakup, zakupA[0]);
                    // Positive purchases may not go to the buffer unless the settings allow it.
                    Pomoc.Klik(lista, "przenieśDoBuforaToolStripMenuItem_Click");
                    Assert.Contains("Nie można przenieść pozycji \" : FZ/123/2024\" , z powodu blokady przenoszenia do bufora.", Dialogi.Komunikaty);
                    // The refused purchase stays under A.
                    Assert.Equal(a, BaseData.DajWartosc("select IdNaglowka from tbl_v7_Zakup where Id = " + zakupA[0]));

                    BaseData.ZezwolZakupDoBuforaDodatnie = "true";
                    Pomoc.Klik(lista, "przenieśDoBuforaToolStripMenuItem_Click");
                    // A moved row has IdNaglowka -1. It leaves the grid, and the remaining
                    // purchase is renumbered to LpZakupu 1.
                    Assert.Equal("-1", BaseData.DajWartosc("select IdNaglowka from tbl_v7_Zakup where Id = " + zakupA[0]));
                    Assert.Equal(new[] { zakupA[1] }, zakup.GetRows().Select(r => r.Cells["Id"].Text).ToArray());
                    Assert.Equal("1", BaseData.DajWartosc("select LpZakupu from tbl_v7_Zakup where Id = " + zakupA[1]));

                    // Only negative sales are allowed: the negative one moves.
                    BaseData.ZezwolSprzedazDoBuforaUjemne = "true";
                    Karta(lista, "tab_v7_sprzedaz");
                    Zaznacz(sprzedaz, sprzedazA);
                    Pomoc.Klik(lista, "przenieśDoBuforaToolStripMenuItem_Click");
                    // The negative sale goes to the buffer in the same way.
                    Assert.Equal("-1", BaseData.DajWartosc("select IdNaglowka from tbl_v7_Sprzedaz where Id = " + sprzedazA));

                    // The buffer shows them; the purchase is assigned to period 2023-VII of the same sender.
                    Pomoc.Klik(lista, "mnu_bufor_Click");
                    Assert.True(Pomoc.Pole<Label>(lista, "lab_Bufor").Visible);
                    Assert.Contains(zakupA[0], zakup.GetRows().Select(r => r.Cells["Id"].Text));
                    Karta(lista, "tab_v7_zakup");
                    Zaznacz(zakup, zakupA[0]);
                    // A right click on a purchase in the buffer offers the assignment.
                    var komorka = zakup.GetCellDisplayRectangle(zakup.FirstDisplayedScrollingColumnIndex, 0, true);
                    // Cursor.Position is put on the same point the MouseEventArgs carry: 2 pixels
                    // into the first displayed column of row 0, at half its height.
                    Cursor.Position = zakup.PointToScreen(new System.Drawing.Point(komorka.X + 2, komorka.Y + komorka.Height / 2));
                    Pomoc.Wywolaj(lista, "gridEX_V7_Zakup_MouseClick", zakup, new MouseEventArgs(MouseButtons.Right, 1, komorka.X + 2, komorka.Y + komorka.Height / 2, 0));
                    // Available shows the right click put the assignment item on mnu_PPM. The menu
                    // is then closed so it does not stay open for the next steps.
                    Assert.True(Pomoc.Pole<ToolStripMenuItem>(lista, "mnu_PrzypiszDoOKresu").Available);
                    Pomoc.Pole<ContextMenuStrip>(lista, "mnu_PPM").Close();
                    // Anuluj in the period dialog leaves the purchase in the buffer.
                    Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f => Pomoc.Klik(f, "cmd_Anuluj_Click")));
                    Pomoc.Klik(lista, "mnu_PrzypiszDoOKresu_Click");
                    Assert.Equal("-1", BaseData.DajWartosc("select IdNaglowka from tbl_v7_Zakup where Id = " + zakupA[0]));
                    // A cell of the purchase still being edited when it leaves the buffer holds up no later details.
                    zakup.CurrentCell = zakup.Rows[Array.FindIndex(zakup.GetRows(), r => r.Cells["Id"].Text == zakupA[0])].Cells["NrDostawcy"];
                    zakup.BeginEdit(true);
                    Dialogi.Odpowiedzi.Enqueue(Okres("2023", "VII", "Bufor"));
                    Pomoc.Klik(lista, "mnu_PrzypiszDoOKresu_Click");
                    // The purchase moves to B, the 2023-VII header of sender Bufor, and leaves the
                    // buffer grid.
                    Assert.Equal(b, BaseData.DajWartosc("select IdNaglowka from tbl_v7_Zakup where Id = " + zakupA[0]));
                    Assert.DoesNotContain(zakupA[0], zakup.GetRows().Select(r => r.Cells["Id"].Text));
                    // B's two purchases plus the moved one are numbered 1 to 3.
                    Assert.Equal(new[] { "1", "2", "3" }, Kolumna("select LpZakupu from tbl_v7_Zakup where IdNaglowka = " + b + " order by Id"));

                    // Rows of a sent file stay where they are.
                    BaseData.WstawWartosc("update tbl_Naglowek set Status = 'Wysłany' where Id = " + b);
                    Pomoc.Klik(lista, "cmd_lista_Click");
                    Szczegoly(lista, b);
                    // B's details show the purchase assigned to it.
                    Assert.Contains(zakupA[0], zakup.GetRows().Select(r => r.Cells["Id"].Text));
                    Karta(lista, "tab_v7_zakup");
                    Zaznacz(zakup, zakupA[0]);
                    Dialogi.Zeruj();
                    Pomoc.Klik(lista, "przenieśDoBuforaToolStripMenuItem_Click");
                    Assert.Contains("Nie można przenosić pozycji z wysłanego pliku", Dialogi.Komunikaty);
                    // The refused purchase stays under B.
                    Assert.Equal(b, BaseData.DajWartosc("select IdNaglowka from tbl_v7_Zakup where Id = " + zakupA[0]));
                }
                finally
                {
                    BaseData.ZezwolZakupDoBuforaDodatnie = BaseData.ZezwolSprzedazDoBuforaUjemne = "false";
                }
            });
        }

        [Fact]
        public void SrodekTrwalyIJegoCofniecie()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_V7_Click");
                string id = Importuj(lista, "JPK_V7M_2.xml", "2023", "V", "ST");
                string[] z = Kolumna("select Id from tbl_v7_Zakup where IdNaglowka = " + id + " order by Id");
                // Reads K_40 to K_43 of one purchase as whole numbers joined by "/", for example
                // "4000/920/0/0".
                string Kwoty(string zid) => string.Join("/", BaseData.DajTabele("select K_40, K_41, K_42, K_43 from tbl_v7_Zakup where Id = " + zid, "k").Rows[0].ItemArray.Select(o => Convert.ToDecimal(o).ToString("0")));
                Szczegoly(lista, id);
                Karta(lista, "tab_v7_zakup");
                var grid = Pomoc.Pole<GridEX>(lista, "gridEX_V7_Zakup");
                // Row 0 is selected and every purchase is checked before mnu_ST.
                grid.SelectedItems.Add(0);
                Zaznacz(grid, z);
                Pomoc.Klik(lista, "mnu_ST_Click");
                // Both purchases have their 42/43 amounts moved to 40/41: 4000 and 920 for the
                // first, 300 and 69 for the second.
                Assert.Equal("4000/920/0/0", Kwoty(z[0]));
                Assert.Equal("300/69/0/0", Kwoty(z[1]));
                // The grid shows the moved amount in K_40 too.
                Assert.Equal(4000m, Convert.ToDecimal(grid.GetRows()[0].Cells["K_40"].Value));

                // Undo acts on the selected row only.
                grid.SelectedItems.Clear();
                grid.SelectedItems.Add(1);
                Pomoc.Klik(lista, "cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem_Click");
                Assert.Equal("4000/920/0/0", Kwoty(z[0]));
                // Only z[1] goes back to columns 42/43, while z[0] keeps 4000/920.
                Assert.Equal("0/0/300/69", Kwoty(z[1]));

                // A row with nothing in 42/43 is refused.
                Zaznacz(grid, z[0]);
                Dialogi.Zeruj();
                Pomoc.Klik(lista, "mnu_ST_Click");
                Assert.Contains("Operacji nie udało się wykonać, wartości w kolumnach 42 i 43 muszą być różne od zera.", Dialogi.Komunikaty);
                // The refused row is left as it was.
                Assert.Equal("4000/920/0/0", Kwoty(z[0]));
            });
        }

        [Fact]
        public void WypelnienieOkresuZaznaczonychZakupow()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_Click");
                string id = Importuj(lista, "JPK_VAT_3.xml", "2023", "VIII", "Okres");
                Szczegoly(lista, id);
                Karta(lista, "tab_Zakup");
                var grid = Pomoc.Pole<GridEX>(lista, "gridEXZakup");
                string[] z = Kolumna("select Id from tbl_Zakup where IdNaglowka = " + id + " order by Id");
                // Only the second purchase is checked, so only its Okres is expected to change.
                Zaznacz(grid, z[1]);
                // Anuluj in the period dialog leaves the rows as they are.
                Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f => Pomoc.Klik(f, "cmd_Anuluj_Click")));
                Pomoc.Klik(lista, "mnu_wypełnijOkres_Click");
                // Both purchases start with an empty Okres and keep it after Anuluj.
                Assert.Equal(new[] { "", "" }, Kolumna("select Okres from tbl_Zakup where IdNaglowka = " + id + " order by Id"));
                Dialogi.Odpowiedzi.Enqueue(Okres("2023", "IX", "Okres"));
                Pomoc.Klik(lista, "mnu_wypełnijOkres_Click");
                // The period from the dialog, 2023-IX, goes to the checked purchase only, and the
                // grid shows it.
                Assert.Equal(new[] { "", "2023-IX" }, Kolumna("select Okres from tbl_Zakup where IdNaglowka = " + id + " order by Id"));
                Assert.Equal("2023-IX", grid.GetRows()[1].Cells["Okres"].Text);
                // The sale rows of the header stay untouched.
                Assert.Empty(Kolumna("select Okres from tbl_Sprzedaz where IdNaglowka = " + id + " and Okres is not null"));
            });
        }

        [Fact]
        public void OkresFakturyKorygowanej()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_FA_Click");
                string id = Importuj(lista, "JPK_FA_3.xml", "2023", "X", "FaKor");
                Szczegoly(lista, id);
                var grid = Pomoc.Pole<GridEX>(lista, "gridEX_fa_faktura");
                grid.SelectedItems.Clear();
                // Only the second invoice is selected, and the dialog is expected to list just
                // that one.
                grid.SelectedItems.Add(1);
                int wOknie = 0;
                Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f =>
                {
                    // The row count is kept in wOknie because the assertion runs after the dialog
                    // has gone.
                    wOknie = Pomoc.Pole<GridEX>(f, "gridEXFaktury").GetRows().Length;
                    Pomoc.Pole<EditBox>(f, "txt_Okres").Text = "2023-09";
                    Pomoc.Klik(f, "cmd_Wypelnij_Click");
                    // Wypelnij runs before Zapisz. The check below finds the period on the
                    // selected invoice only.
                    Pomoc.Klik(f, "cmd_Zapisz_Click");
                }));
                Pomoc.Klik(lista, "mnu_WypelnijOkresFAKorygowanej_Click");
                Assert.Equal(1, wOknie);
                Assert.Equal(new[] { "", "2023-09" }, Kolumna("select OkresFaKorygowanej from tbl_fa_Faktura where IdNaglowka = " + id + " order by Id"));
                Assert.Equal("2023-09", grid.GetRows()[1].Cells["OkresFaKorygowanej"].Text);
            });
        }

        [Fact]
        public void KonwersjaVAT2NaWariant3()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_Click");
                string stary = Importuj(lista, "JPK_VAT_2.xml", "2017", "X", "Konw");
                string wyslany = Importuj(lista, "JPK_VAT_3.xml", "2017", "X", "Konw");
                BaseData.WstawWartosc("update tbl_Naglowek set Status = 'Wysłany', UPO = 3 where Id = " + wyslany);
                // WypelnijGridex(false, true) reloads the list. These checks show that a reload
                // leaves 2017 files at variant 2 but converts later ones.
                Pomoc.Wywolaj(lista, "WypelnijGridex", false, true);
                var grid = Pomoc.Pole<GridEX>(lista, "gridEXLista");
                // 2017 files keep variant 2 on a list load.
                Assert.Equal("2", BaseData.DajWartosc("select WariantFormularza from tbl_Naglowek where Id = " + stary));

                Zaznacz(grid, stary);
                Pomoc.Klik(lista, "mnu_KonwertujNaVAT3_Click");
                Assert.Contains("Konwersja zakończona prawidłowo, ilość plików: 1.", Dialogi.Komunikaty);
                // Converting stary sets variant 3 and CelZlozenia 1, and the message counts one
                // file.
                Assert.Equal("3|1", BaseData.DajWartosc("select WariantFormularza + '|' + cast(CelZlozenia as varchar(10)) from tbl_Naglowek where Id = " + stary));

                // A variant 3 file among the checked ones stops the conversion.
                string nowy = Importuj(lista, "JPK_VAT_2.xml", "2017", "XI", "Konw");
                Pomoc.Wywolaj(lista, "WypelnijGridex", false, true);
                Zaznacz(grid, stary, nowy);
                Dialogi.Zeruj();
                Pomoc.Klik(lista, "mnu_KonwertujNaVAT3_Click");
                // stary is already variant 3, so checking it together with nowy stops the whole
                // conversion and nowy stays at 2.
                Assert.Equal(new[] { "Nie można konwertować plików JPK_VAT_3, zaznacz właściwe pliki." }, Dialogi.Komunikaty);
                Assert.Equal("2", BaseData.DajWartosc("select WariantFormularza from tbl_Naglowek where Id = " + nowy));

                // Files after 2017 are converted on the next list load.
                string pozny = Importuj(lista, "JPK_VAT_2.xml", "2019", "X", "Konw");
                Pomoc.Wywolaj(lista, "WypelnijGridex", false, true);
                Assert.Equal("3", BaseData.DajWartosc("select WariantFormularza from tbl_Naglowek where Id = " + pozny));
            });
        }

        [Fact]
        public void KorektaWyslanegoINowyNaglowekOkresu()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_V7_Click");
                string zrodlo = Importuj(lista, "JPK_V7M_2.xml", "2023", "XI", "Korekta");
                BaseData.WstawWartosc("update tbl_Naglowek set Status = 'Wysłany', UPO = 3 where Id = " + zrodlo);
                // Yes: the rows of the sent file are copied into the correction.
                string korekta = (string)Pomoc.Wywolaj(lista, "UtworzKorekte_JPK_V7", zrodlo);
                // The correction gets CelZlozenia 2, variant 1, status Niewysłany and UPO 0, while
                // period, sender and code come from the source.
                Assert.Equal("2|1|Niewysłany|0|2023-XI|Korekta|JPK_V7M (2)", BaseData.DajWartosc("select cast(CelZlozenia as varchar(10)) + '|' + WariantFormularza + '|' + Status + '|' + cast(UPO as varchar(10)) + '|' + Okres + '|' + Nadawca + '|' + KodSystemowy from tbl_Naglowek where Id = " + korekta));
                // tbl_PowiazaniaNaglowkow links the source to the correction.
                Assert.Equal(zrodlo + "|" + korekta, BaseData.DajWartosc("select cast(IdZrodlowego as varchar(10)) + '|' + cast(IdDodanego as varchar(10)) from tbl_PowiazaniaNaglowkow where IdDodanego = " + korekta));
                // The correction receives 3 sales, 2 purchases and the subject's NIP.
                Assert.Equal("3|2|1234563218", BaseData.DajWartosc("select cast((select count(*) from tbl_v7_Sprzedaz where IdNaglowka = " + korekta + ") as varchar(10)) + '|' + cast((select count(*) from tbl_v7_Zakup where IdNaglowka = " + korekta + ") as varchar(10)) + '|' + (select NIP from tbl_Podmiot where IdNaglowka = " + korekta + ")"));
                Assert.Equal(2955m, Kwota("select P_38 from tbl_v7_Deklaracja where IdNaglowka = " + korekta));

                // A new period header takes the V7M(2) codes and the company from the ini file.
                IniOperator.PiszIni(BaseData.GlbalIni, "Podmiot", "NIP", "5260250274");
                IniOperator.PiszIni(BaseData.GlbalIni, "Podmiot", "KodUrzedu", "1435");
                try
                {
                    // tp_TypJPK_V7 is a private static field, so it is set to M2 by reflection
                    // before DodajWiersz reads the V7 type.
                    typeof(frm_Lista).GetField("tp_TypJPK_V7", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, frm_Lista.Typ_JPK_V7.M2);
                    // For 2023-II starting 1 February, the expected row has DataDo 28 February
                    // (the month has 28 days), Miesiac 2, CelZlozenia 1, and KodUrzedu and NIP
                    // from the ini file.
                    string nowy = lista.DodajWiersz("2023-II", new DateTime(2023, 2, 1));
                    var n = BaseData.DajTabele("select KodSystemowy, Okres, Miesiac, KodUrzedu, DataOd, DataDo, CelZlozenia, p.NIP from tbl_Naglowek n inner join tbl_Podmiot p on p.IdNaglowka = n.Id where n.Id = " + nowy, "n").Rows[0];
                    Assert.Equal(new object[] { "JPK_V7M (2)", "2023-II", "2", "1435", new DateTime(2023, 2, 1), new DateTime(2023, 2, 28), 1, "5260250274" }, n.ItemArray);
                }
                finally
                {
                    // The finally block blanks both ini entries again, even when an assertion
                    // fails.
                    IniOperator.PiszIni(BaseData.GlbalIni, "Podmiot", "NIP", "");
                    IniOperator.PiszIni(BaseData.GlbalIni, "Podmiot", "KodUrzedu", "");
                }

                // A JPK_VAT correction counts the accepted files of its period; No leaves it empty.
                Pomoc.Klik(lista, "cmd_JPK_Click");
                string vat = Importuj(lista, "JPK_VAT_3.xml", "2023", "XI", "Korekta");
                BaseData.WstawWartosc("update tbl_Naglowek set Status = 'Wysłany', UPO = 3 where Id = " + vat);
                // No answers the question asked by the JPK_VAT correction. The new header has
                // CelZlozenia 1 and variant 2, and no purchase rows are copied.
                Dialogi.Odpowiedzi.Enqueue(DialogResult.No);
                string korektaVat = (string)Pomoc.Wywolaj(lista, "UtworzKorekte_JPK_VAT", vat);
                Assert.Equal("1|2|Niewysłany", BaseData.DajWartosc("select cast(CelZlozenia as varchar(10)) + '|' + WariantFormularza + '|' + Status from tbl_Naglowek where Id = " + korektaVat));
                Assert.Equal("0", BaseData.DajWartosc("select count(*) from tbl_Zakup where IdNaglowka = " + korektaVat));
            });
        }

        [Fact]
        public void SzczegolyNumerujaWierszeOdNowa()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_V7_Click");
                string id = Importuj(lista, "JPK_V7M_2.xml", "2023", "XII", "Lp");
                // Every sale gets Lp '9'; opening the details has to show the rows numbered 1, 2,
                // 3.
                BaseData.WstawWartosc("update tbl_v7_Sprzedaz set LpSprzedazy = '9' where IdNaglowka = " + id);
                Szczegoly(lista, id);
                Assert.Equal(new[] { "1", "2", "3" }, Pomoc.Pole<GridEX>(lista, "gridEX_V7_Sprzedaz").GetRows().Select(r => r.Cells["LpSprzedazy"].Text).ToArray());
            });
        }

        [Fact]
        public void PogrubienieNiezerowychKwot()
        {
            s.WUI(() =>
            {
                var lista = Lista("cmd_JPK_V7_Click");
                string id = Importuj(lista, "JPK_V7M_2.xml", "2023", "XII", "Pogrubienie");
                Szczegoly(lista, id);
                Karta(lista, "tab_v7_sprzedaz");
                var grid = Pomoc.Pole<GridEX>(lista, "gridEX_V7_Sprzedaz");
                bool Pogrubiona(string kolumna)
                {
                    // Builds the formatting event for row 0 of the column, with a style whose font
                    // is the grid's own. DataGridView's protected OnCellFormatting is then called
                    // by reflection, which raises CellFormatting for the form's handler, and the
                    // result is read from the style the handler may change.
                    var c = grid.Columns[kolumna];
                    var e = new DataGridViewCellFormattingEventArgs(c.Index, 0, grid.Rows[0].Cells[c.Index].Value, typeof(string), new DataGridViewCellStyle(grid.DefaultCellStyle) { Font = grid.Font });
                    typeof(DataGridView).GetMethod("OnCellFormatting", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { e });
                    return e.CellStyle.Font.Bold;
                }
                // K_19 holds a non-zero amount in the sample and is expected in bold; K_10 and the
                // contractor name are not.
                Assert.True(Pogrubiona("K_19"));
                Assert.False(Pogrubiona("K_10"));
                Assert.False(Pogrubiona("NazwaKontrahenta"));
            });
        }
    }
}
