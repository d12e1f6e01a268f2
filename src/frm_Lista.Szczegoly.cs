/*
 * Opens one JPK file in a details view inside the list form, and switches back to the document
 * list. ZaladujSzczegoły shows a loading window and recalculates positions for the chosen header
 * id. It then swaps the visible panels and binds the header and Podmiot grids. Finally it detaches
 * every tab page and reattaches only those for the current JPK type, binding each grid to rows
 * filtered by IdNaglowka. The list-side handlers pick the id from gridEXLista and call it, and
 * cmd_lista_Click reverses the panel switch. Other handlers highlight merged sub-documents, set
 * column tooltips and flag a header as inactive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        #region Private Methods

        /// <summary>
        /// Zaladowanie szczegolow pliku dla danego Id
        /// </summary>
        /// <param name="id">Id pliku</param>
        private void ZaladujSzczegoły(string id)
        {
            // Hides the six JPK type buttons while details are open; cmd_lista_Click passes true
            // to show them again when the user returns to the list.
            PrzyciskiMenuVisible(false);

            // The loading window is shown modelessly. Refresh forces it to paint at once, because
            // the queries below run synchronously on the UI thread and would otherwise leave it
            // blank until they finish.
            frm_Wczytywanie frmWczytywanie = new frm_Wczytywanie();
            frmWczytywanie.Show();
            frmWczytywanie.Refresh();
            frmWczytywanie.Invalidate();

            //ustawianie parametrow paska postepu
            frmWczytywanie.UstawProgessBarMax(100);
            // Progress moves in three fixed steps on a 0–100 scale: 30 before the recalculation,
            // 60 after it, and 100 once all grids are bound.
            frmWczytywanie.UstawProgessBarValue(30);

            // najpierw wyliczane sa pozycje na fakturze
            Arkusz Ark = new Arkusz(tp_TypJPK);

            // Runs before any grid is queried, so the rows bound below already carry the
            // recalculated values. The id is already a string, so ToString returns the same text.
            Ark.PrzeliczLP(id.ToString());

            Ark = null;

            frmWczytywanie.UstawProgessBarValue(60);

            // Switches from the list layout to the details layout. cmd_lista_Click sets each of
            // these controls back to the opposite state, so a control added here also needs
            // handling there.
            Drzewko.Visible = false;
            treeViewFoldery.Visible = false;
            panelLista.Visible = false;
            chk_scalone.Visible = false;
            chk_Wyslane.Visible = false;
            cb_PokazSciezke.Visible = false;
            panelSzczegoly.Visible = true;
            cmd_lista.Visible = true;
            cmd_OperacjePozycje.Visible = false;
            cmb_EksportExcel.Visible = true;

            // The header and Podmiot grids are loaded for every JPK type. Each DataMember must
            // equal the table name passed as the second argument to DajDataSet, for example
            // "Naglowek", or the grid finds no table to show.
            gridEXNaglowek.DataSource = BaseData.DajDataSet("Select * from tbl_Naglowek n where id =" + id, "Naglowek");
            gridEXNaglowek.DataMember = "Naglowek";

            gridEXPodmiot.DataSource = BaseData.DajDataSet("Select * from tbl_Podmiot n where n.IdNaglowka =" + id, "Podmiot");
            gridEXPodmiot.DataMember = "Podmiot";
            // Podmiot columns come from the bound data, so their visibility is set after binding.
            UstawWidocznoscKolumn();


            // The type blocks are separate if statements that compare against different enum
            // values, so at most one of them runs. Each block starts the same way: it sets the
            // buffer label and the global header id, detaches all tabs, and then attaches that
            // type's tabs.
            if (PobierzTYPJPK() == TypyJPK.JPK_VAT)
            {
                // The buffer label is shown only for the id "-1". Any other id hides it, including
                // "0", which the double-click handler passes when no row is selected.
                lab_Bufor.Visible = id == "-1" ? true : false;
                // Stores the open header as an integer in a form-level field, so "-1" becomes -1.
                // Convert.ToInt32 throws FormatException if id is not numeric text.
                iIdNaglowkaGlobal = Convert.ToInt32(id);
                // Detaching first keeps tabs from a previously opened file of another type from
                // staying on TAB_CONTROL next to the new ones.
                ukryjWszystkieKarty();
                // A page assigned to TAB_CONTROL is added to the end of its tab pages, so the
                // order of these assignments sets the order of the tabs.
                tab_Sprzedaz.Parent = TAB_CONTROL;
                tab_Zakup.Parent = TAB_CONTROL;

                // Adds an integer copy of LpSprzedazy as Lp, so the grid can sort that column
                // numerically (2 before 10) whatever type the source column has.
                gridEXSprzedaz.DataSource = BaseData.DajDataSet("Select *,cast(LpSprzedazy as INT) as Lp from tbl_Sprzedaz where IdNaglowka =" + id, "Sprzedaz");
                gridEXSprzedaz.DataMember = "Sprzedaz";
                gridEXZakup.DataSource = BaseData.DajDataSet("Select *,cast(LpZakupu as INT) as Lp from tbl_Zakup where IdNaglowka = " + id, "Zakup");
                gridEXZakup.DataMember = "Zakup";
                // Runs after both grids have their DataSource and DataMember set, so it works on
                // the bound columns.
                BaseData.PogrubienieWypelnionychKwot(gridEXZakup);
                BaseData.PogrubienieWypelnionychKwot(gridEXSprzedaz);
            }

            // JPK_FA attaches three tabs: invoices, invoice lines and order lines. Each of the
            // three data grids gets its own DataSet filtered by the header id.
            if (PobierzTYPJPK() == TypyJPK.JPK_FA)
            {
                lab_Bufor.Visible = id == "-1" ? true : false;
                iIdNaglowkaGlobal = Convert.ToInt32(id);
                ukryjWszystkieKarty();
                tab_Faktura.Parent = TAB_CONTROL;
                tab_FakturaWiersz.Parent = TAB_CONTROL;
                tab_fa_ZamowienieWiersz.Parent = TAB_CONTROL;

                gridEX_fa_faktura.DataSource = BaseData.DajDataSet("Select * from tbl_fa_Faktura where IdNaglowka =" + id, "Faktura");
                gridEX_fa_faktura.DataMember = "Faktura";
                gridEX_fa_StawkiPodatku.DataMember = "StawkiPodatku";
                gridEX_fa_FakturaWiersz.DataSource = BaseData.DajDataSet("Select * from tbl_fa_FakturaWiersz where IdNaglowka = " + id, "FakturaWiersz");
                gridEX_fa_FakturaWiersz.DataMember = "FakturaWiersz";
                gridex_fa_ZamowienieWiersz.DataSource = BaseData.DajDataSet("Select * from tbl_fa_ZamowienieWiersz where IdNaglowka = " + id, "ZamowienieWiersz");
                gridex_fa_ZamowienieWiersz.DataMember = "ZamowienieWiersz";
                BaseData.PogrubienieWypelnionychKwot(gridEX_fa_faktura);
                BaseData.PogrubienieWypelnionychKwot(gridEX_fa_FakturaWiersz);
            }

            // JPK_MAG attaches nine tabs: Magazyn plus a Wartosc and Wiersz pair for each of MM,
            // PZ, RW and WZ. Every grid is bound to its own tbl_mag_ table filtered by IdNaglowka.
            if (PobierzTYPJPK() == TypyJPK.JPK_MAG)
            {
                lab_Bufor.Visible = id == "-1" ? true : false;
                iIdNaglowkaGlobal = Convert.ToInt32(id);
                ukryjWszystkieKarty();
                tab_mag_Magazyn.Parent = TAB_CONTROL;
                tab_mag_MMWartosc.Parent = TAB_CONTROL;
                tab_mag_MMWiersz.Parent = TAB_CONTROL;
                tab_mag_PZWartosc.Parent = TAB_CONTROL;
                tab_mag_PZWiersz.Parent = TAB_CONTROL;
                tab_mag_RWWartosc.Parent = TAB_CONTROL;
                tab_mag_RWWiersz.Parent = TAB_CONTROL;
                tab_mag_WZWartosc.Parent = TAB_CONTROL;
                tab_mag_WZWiersz.Parent = TAB_CONTROL;

                gridEX_mag_Magazyn.DataSource = BaseData.DajDataSet("Select * from tbl_mag_Magazyn where IdNaglowka =" + id, "Magazyn");
                gridEX_mag_Magazyn.DataMember = "Magazyn";
                gridEX_mag_MMWartosc.DataSource = BaseData.DajDataSet("Select * from tbl_mag_MMWartosc where IdNaglowka =" + id, "MMWartosc");
                gridEX_mag_MMWartosc.DataMember = "MMWartosc";
                gridEX_mag_MMWiersz.DataSource = BaseData.DajDataSet("Select * from tbl_mag_MMWiersz where IdNaglowka =" + id, "MMWiersz");
                gridEX_mag_MMWiersz.DataMember = "MMWiersz";
                gridEX_mag_PZWartosc.DataSource = BaseData.DajDataSet("Select * from tbl_mag_PZWartosc where IdNaglowka =" + id, "PZWartosc");
                gridEX_mag_PZWartosc.DataMember = "PZWartosc";
                gridEX_mag_PZWiersz.DataSource = BaseData.DajDataSet("Select * from tbl_mag_PZWiersz where IdNaglowka =" + id, "PZWiersz");
                gridEX_mag_PZWiersz.DataMember = "PZWiersz";
                gridEX_mag_RWWartosc.DataSource = BaseData.DajDataSet("Select * from tbl_mag_RWWartosc where IdNaglowka =" + id, "RWWartosc");
                gridEX_mag_RWWartosc.DataMember = "RWWartosc";
                gridEX_mag_RWWiersz.DataSource = BaseData.DajDataSet("Select * from tbl_mag_RWWiersz where IdNaglowka =" + id, "RWWiersz");
                gridEX_mag_RWWiersz.DataMember = "RWWiersz";
                gridEX_mag_WZWartosc.DataSource = BaseData.DajDataSet("Select * from tbl_mag_WZWartosc where IdNaglowka =" + id, "WZWartosc");
                gridEX_mag_WZWartosc.DataMember = "WZWartosc";
                gridEX_mag_WZWiersz.DataSource = BaseData.DajDataSet("Select * from tbl_mag_WZWiersz where IdNaglowka =" + id, "WZWiersz");
                gridEX_mag_WZWiersz.DataMember = "WZWiersz";
            }

            // JPK_KR tabs appear as Dziennik, KontoZapis, ZOiS. The grids are bound in a different
            // order below, which does not affect the tab order.
            if (PobierzTYPJPK() == TypyJPK.JPK_KR)
            {
                lab_Bufor.Visible = id == "-1" ? true : false;
                iIdNaglowkaGlobal = Convert.ToInt32(id);
                ukryjWszystkieKarty();
                tab_kr_Dziennik.Parent = TAB_CONTROL;
                tab_kr_KontoZapis.Parent = TAB_CONTROL;
                tab_kr_ZOiS.Parent = TAB_CONTROL;

                gridEX_kr_Dziennik.DataSource = BaseData.DajDataSet("Select * from tbl_kr_Dziennik where IdNaglowka =" + id, "Dziennik");
                gridEX_kr_Dziennik.DataMember = "Dziennik";
                gridEX_kr_ZOiS.DataSource = BaseData.DajDataSet("Select * from tbl_kr_ZOiS where IdNaglowka =" + id, "ZOiS");
                gridEX_kr_ZOiS.DataMember = "ZOiS";
                gridEX_kr_KontoZapis.DataSource = BaseData.DajDataSet("Select * from tbl_kr_KontoZapis where IdNaglowka =" + id, "KontoZapis");
                gridEX_kr_KontoZapis.DataMember = "KontoZapis";
            }

            // JPK_V7 attaches declaration, sales and purchase tabs, and bolds filled amounts in
            // all three grids after they are bound.
            if (PobierzTYPJPK() == TypyJPK.JPK_V7)
            {
                lab_Bufor.Visible = id == "-1" ? true : false;
                iIdNaglowkaGlobal = Convert.ToInt32(id);
                ukryjWszystkieKarty();
                tab_V7_deklaracja.Parent = TAB_CONTROL;
                tab_v7_sprzedaz.Parent = TAB_CONTROL;
                tab_v7_zakup.Parent = TAB_CONTROL;

                gridEX_V7_Zakup.DataSource = BaseData.DajDataSet("Select * from tbl_v7_Zakup where IdNaglowka =" + id, "Zakup");
                gridEX_V7_Zakup.DataMember = "Zakup";
                gridEX_V7_Sprzedaz.DataSource = BaseData.DajDataSet("Select * from tbl_v7_Sprzedaz where IdNaglowka =" + id, "Sprzedaz");
                gridEX_V7_Sprzedaz.DataMember = "Sprzedaz";
                gridEX_V7_Deklaracja.DataSource = BaseData.DajDataSet("Select * from tbl_v7_Deklaracja where IdNaglowka =" + id, "Deklaracja");
                gridEX_V7_Deklaracja.DataMember = "Deklaracja";

                BaseData.PogrubienieWypelnionychKwot(gridEX_V7_Zakup);
                BaseData.PogrubienieWypelnionychKwot(gridEX_V7_Sprzedaz);
                BaseData.PogrubienieWypelnionychKwot(gridEX_V7_Deklaracja);
            }

            // VAT_UE chooses between two tab sets by the form code stored in the header row. A
            // code that is neither "VAT-UE" nor "VAT-UEK" leaves no type tabs attached after
            // ukryjWszystkieKarty.
            if (PobierzTYPJPK() == TypyJPK.VAT_UE)
            {
                lab_Bufor.Visible = id == "-1" ? true : false;
                iIdNaglowkaGlobal = Convert.ToInt32(id);
                ukryjWszystkieKarty();

                // Reads the first row of the header DataSet bound above, so the header query must
                // have returned a row for this id. With KodFormularza "VAT-UEK", only the second
                // branch below runs.
                string sKodFormularza = ((DataSet)gridEXNaglowek.DataSource).Tables[0].Rows[0]["KodFormularza"]?.ToString() ?? "";
                // "VAT-UE" binds the three groups from the tbl_VATUE_ tables.
                if (sKodFormularza == "VAT-UE")
                {
                    tab_vatue_Grupa1.Parent = TAB_CONTROL;
                    tab_vatue_Grupa2.Parent = TAB_CONTROL;
                    tab_vatue_Grupa3.Parent = TAB_CONTROL;

                    Gridex_vatue_Grupa1.DataSource = BaseData.DajDataSet("Select * from tbl_VATUE_Grupa1 where IdNaglowka =" + id, "Grupa1");
                    Gridex_vatue_Grupa1.DataMember = "Grupa1";
                    Gridex_vatue_Grupa2.DataSource = BaseData.DajDataSet("Select * from tbl_VATUE_Grupa2 where IdNaglowka =" + id, "Grupa2");
                    Gridex_vatue_Grupa2.DataMember = "Grupa2";
                    Gridex_vatue_Grupa3.DataSource = BaseData.DajDataSet("Select * from tbl_VATUE_Grupa3 where IdNaglowka =" + id, "Grupa3");
                    Gridex_vatue_Grupa3.DataMember = "Grupa3";
                }

                // "VAT-UEK" binds the correction tables tbl_VATUEK_. The table names "Grupa1" to
                // "Grupa3" repeat those of the other branch, but each sits in its own DataSet, so
                // they do not clash.
                if (sKodFormularza == "VAT-UEK")
                {
                    tab_vatue_Grupa1Kor.Parent = TAB_CONTROL;
                    tab_vatue_Grupa2Kor.Parent = TAB_CONTROL;
                    tab_vatue_Grupa3Kor.Parent = TAB_CONTROL;

                    Gridex_vatue_Grupa1Kor.DataSource = BaseData.DajDataSet("Select * from tbl_VATUEK_Grupa1 where IdNaglowka =" + id, "Grupa1");
                    Gridex_vatue_Grupa1Kor.DataMember = "Grupa1";
                    Gridex_vatue_Grupa2Kor.DataSource = BaseData.DajDataSet("Select * from tbl_VATUEK_Grupa2 where IdNaglowka =" + id, "Grupa2");
                    Gridex_vatue_Grupa2Kor.DataMember = "Grupa2";
                    Gridex_vatue_Grupa3Kor.DataSource = BaseData.DajDataSet("Select * from tbl_VATUEK_Grupa3 where IdNaglowka =" + id, "Grupa3");
                    Gridex_vatue_Grupa3Kor.DataMember = "Grupa3";
                }
            }

            // Progress reaches 100 after every grid for the chosen type is bound, and the loading
            // window is then closed.
            frmWczytywanie.UstawProgessBarValue(100);

            frmWczytywanie.Close();
            frmWczytywanie.UstawProgessBarValue(100);
            frmWczytywanie.Close();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Usawi bieżącą widoczność kolumn w zależności od typu dokumentu
        /// </summary>
        public void UstawWidocznoscKolumn()
        {
            // Every Podmiot column is hidden first, so only the names listed below end up visible,
            // whatever columns the query returned.
            foreach (GridEXColumn gexCol in gridEXPodmiot.RootTable.Columns)
            {
                gexCol.Visible = false;
            }

            // tablica do widocznch kolumn
            List<string> tabVisible = new List<string>();

            // For JPK_V7, four columns stay visible (NIP, PelnaNazwa, Email, Telefon). Every other
            // type shows fifteen, which adds Regon, the address fields and Poczta.
            if (PobierzTYPJPK() == TypyJPK.JPK_V7)
            {
                tabVisible.Add("NIP");
                tabVisible.Add("PelnaNazwa");
                tabVisible.Add("Email");
                tabVisible.Add("Telefon");
            }
            else
            {
                tabVisible.Add("NIP");
                tabVisible.Add("PelnaNazwa");
                tabVisible.Add("Email");
                tabVisible.Add("Regon");
                tabVisible.Add("Kodkraju");
                tabVisible.Add("Wojewodztwo");
                tabVisible.Add("Powiat");
                tabVisible.Add("Gmina");
                tabVisible.Add("Ulica");
                tabVisible.Add("NrDomu");
                tabVisible.Add("NrLokalu");
                tabVisible.Add("Miejscowosc");
                tabVisible.Add("KodPocztowy");
                tabVisible.Add("Telefon");
                tabVisible.Add("Poczta");
            }


            // Columns are looked up by key, so each string must match a column name of tbl_Podmiot
            // exactly, including case variants such as "Kodkraju".
            foreach (string s in tabVisible)
            {
                gridEXPodmiot.RootTable.Columns[s].Visible = true;
            }
            // Sizing runs after the visibility pass, so widths are computed with only the chosen
            // columns shown.
            gridEXPodmiot.AutoSizeColumns();
        }

        /// <summary>
        /// Ukrywanie wszystkich kart z siatkami
        /// </summary>
        public void ukryjWszystkieKarty()
        {
            // Setting Parent to null removes a page from its TabControl without disposing it, so
            // ZaladujSzczegoły can attach the same page object again later. The null checks skip
            // page fields that hold no page.
            if (tab_Sprzedaz != null) tab_Sprzedaz.Parent = null;
            if (tab_Zakup != null) tab_Zakup.Parent = null;
            if (tab_Faktura != null) tab_Faktura.Parent = null;
            if (tab_FakturaWiersz != null) tab_FakturaWiersz.Parent = null;
            if (tab_StawkiPodatku != null) tab_StawkiPodatku.Parent = null;
            if (tab_fa_ZamowienieWiersz != null) tab_fa_ZamowienieWiersz.Parent = null;
            if (tab_mag_Magazyn != null) tab_mag_Magazyn.Parent = null;
            if (tab_mag_MMWartosc != null) tab_mag_MMWartosc.Parent = null;
            if (tab_mag_MMWiersz != null) tab_mag_MMWiersz.Parent = null;
            if (tab_mag_PZWartosc != null) tab_mag_PZWartosc.Parent = null;
            if (tab_mag_PZWiersz != null) tab_mag_PZWiersz.Parent = null;
            if (tab_mag_RWWartosc != null) tab_mag_RWWartosc.Parent = null;
            if (tab_mag_RWWiersz != null) tab_mag_RWWiersz.Parent = null;
            if (tab_mag_WZWartosc != null) tab_mag_WZWartosc.Parent = null;
            if (tab_mag_WZWiersz != null) tab_mag_WZWiersz.Parent = null;
            if (tab_kr_Dziennik != null) tab_kr_Dziennik.Parent = null;
            if (tab_kr_KontoZapis != null) tab_kr_KontoZapis.Parent = null;
            if (tab_kr_ZOiS != null) tab_kr_ZOiS.Parent = null;
            if (tab_V7_deklaracja != null) tab_V7_deklaracja.Parent = null;
            if (tab_v7_sprzedaz != null) tab_v7_sprzedaz.Parent = null;
            if (tab_v7_zakup != null) tab_v7_zakup.Parent = null;
            if (tab_vatue_Grupa1 != null) tab_vatue_Grupa1.Parent = null;
            if (tab_vatue_Grupa2 != null) tab_vatue_Grupa2.Parent = null;
            if (tab_vatue_Grupa3 != null) tab_vatue_Grupa3.Parent = null;
            if (tab_vatue_Grupa1Kor != null) tab_vatue_Grupa1Kor.Parent = null;
            if (tab_vatue_Grupa2Kor != null) tab_vatue_Grupa2Kor.Parent = null;
            if (tab_vatue_Grupa3Kor != null) tab_vatue_Grupa3Kor.Parent = null;
        }

        #endregion

        #region Event Handlers

        private void cmd_OperacjePozycje_Click(object sender, EventArgs e)
        {
            // The menu point lies directly under the button, in the coordinates of the button's
            // parent. For a button at (10, 5) with height 23, the point is (10, 28).
            Point p = new Point(cmd_OperacjePozycje.Location.X, cmd_OperacjePozycje.Location.Y + cmd_OperacjePozycje.Size.Height);

            // The point is given relative to the button's parent, so that parent is passed as the
            // control the menu is positioned against.
            mnu_Operacje.Show(cmd_OperacjePozycje.Parent, p);

            // Opens the mnu_PlikJPK submenu at once, so one click shows both the menu and that
            // submenu.
            mnu_PlikJPK.ShowDropDown();

        }
        private void cmd_lista_Click(object sender, EventArgs e)
        {
            // Returns to the list layout by reversing each visibility change made in
            // ZaladujSzczegoły.
            PrzyciskiMenuVisible(true);

            this.Drzewko.Visible = true;
            this.treeViewFoldery.Visible = true;
            this.cmd_lista.Visible = false;
            this.cmd_OperacjePozycje.Visible = true;
            this.panelLista.Visible = true;
            this.panelSzczegoly.Visible = false;
            this.chk_scalone.Visible = true;
            this.chk_Wyslane.Visible = true;
            // The buffer label is hidden on return no matter which id was open.
            this.lab_Bufor.Visible = false;
            this.cb_PokazSciezke.Visible = true;
            this.cmb_EksportExcel.Visible = false;
        }

        /// <summary>
        /// Pokazywanie lub chowanie przycisko menu w zależnosci od potrzeby
        /// </summary>
        /// <param name="b">Czy pokazać czy schować</param>
        public void PrzyciskiMenuVisible(bool b)
        {
            // The same flag drives all six JPK type buttons, so they are always shown or hidden
            // together.
            cmd_JPK.Visible = b;
            cmd_JPK_FA.Visible = b;
            cmd_JPK_MAG.Visible = b;
            cmd_JPK_KR.Visible = b;
            cmd_JPK_V7.Visible = b;
            cmd_JPK_VAT_UE.Visible = b;
        }

        private void FindDaty(DateTime DataOd, DateTime DataDo)
        {
            // The parameters share the names of the form fields, so this. is needed to assign the
            // fields instead of the parameters.
            this.DataOd = DataOd;
            this.DataDo = DataDo;
        }

        private void FindText(string sTekst, string s1, bool bDokladne)
        {
            // Only the search text is stored in the form; the other two arguments are not kept.
            this.sTekst = sTekst;
        }

        /// <summary>
        /// Obsluga dwukliku na liście dokumentów, przejście do szczegółów
        /// </summary>
        private void gridEXLista_RowDoubleClick(object sender, Janus.Windows.GridEX.RowActionEventArgs e)
        {

            // The id starts as "0" and is overwritten for each selected item, so the last item in
            // SelectedItems decides which file opens. With no selection, "0" is passed on.
            GridEXSelectedItemCollection col;
            col = this.gridEXLista.SelectedItems;
            string id = "0";

            foreach (GridEXSelectedItem row in col)
            {
                id = Convert.ToString(row.GetRow().Cells["Id"].Value);
            }

            this.ZaladujSzczegoły(id);
        }

        private void gridEXZakup_MouseHover(object sender, EventArgs e)
        {
            // Tooltips are assigned on every hover rather than once. The text is the same each
            // time, so repeated hovers change nothing, but the K_43 to K_50 columns must exist in
            // the bound grid.
            gridEXZakup.RootTable.Columns["K_43"].HeaderToolTip = "Kwota netto - Nabycie towarów i usług zaliczanych u podatnika do środków trwałych";
            gridEXZakup.RootTable.Columns["K_44"].HeaderToolTip = "Kwota podatku naliczonego - Nabycie towarów i usług zaliczanych u podatnika do środków trwałych";
            gridEXZakup.RootTable.Columns["K_45"].HeaderToolTip = "Kwota netto - Nabycie towarów i usług pozostałych";
            gridEXZakup.RootTable.Columns["K_46"].HeaderToolTip = "Kwota podatku naliczonego - Nabycie towarów i usług pozostałych";
            gridEXZakup.RootTable.Columns["K_47"].HeaderToolTip = "Korekta podatku naliczonego od nabycia środków trwałych";
            gridEXZakup.RootTable.Columns["K_48"].HeaderToolTip = "Korekta podatku naliczonego od pozostałych nabyć";
            gridEXZakup.RootTable.Columns["K_49"].HeaderToolTip = "Korekta podatku naliczonego, o której mowa w art. 89b ust. 1 ustawy";
            gridEXZakup.RootTable.Columns["K_50"].HeaderToolTip = "Korekta podatku naliczonego, o której mowa w art. 89b ust. 4 ustawy";
        }

        private void gridEXSprzedaz_MouseHover(object sender, EventArgs e)
        {
            // Same approach as the purchase grid: each hover sets the header tooltips for columns
            // K_10 to K_39, which must be present in the bound sales data.
            gridEXSprzedaz.RootTable.Columns["K_10"].HeaderToolTip = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, zwolnione od podatku";
            gridEXSprzedaz.RootTable.Columns["K_11"].HeaderToolTip = "Kwota netto - Dostawa towarów oraz świadczenie usług poza terytorium kraju";
            gridEXSprzedaz.RootTable.Columns["K_12"].HeaderToolTip = "Kwota netto - w tym świadczenie usług, o których mowa w art. 100 ust. 1 pkt 4 ustawy";
            gridEXSprzedaz.RootTable.Columns["K_13"].HeaderToolTip = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 0%";
            gridEXSprzedaz.RootTable.Columns["K_14"].HeaderToolTip = "Kwota netto - w tym dostawa towarów, o której mowa w art. 129 ustawy";
            gridEXSprzedaz.RootTable.Columns["K_15"].HeaderToolTip = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 5%";
            gridEXSprzedaz.RootTable.Columns["K_16"].HeaderToolTip = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 5%";
            gridEXSprzedaz.RootTable.Columns["K_17"].HeaderToolTip = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 7% albo 8%";
            gridEXSprzedaz.RootTable.Columns["K_18"].HeaderToolTip = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 7% albo 8%";
            gridEXSprzedaz.RootTable.Columns["K_19"].HeaderToolTip = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 22% albo 23%";
            gridEXSprzedaz.RootTable.Columns["K_20"].HeaderToolTip = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 22% albo 23%";
            gridEXSprzedaz.RootTable.Columns["K_21"].HeaderToolTip = "Kwota netto - Wewnątrzwspólnotowa dostawa towarów";
            gridEXSprzedaz.RootTable.Columns["K_22"].HeaderToolTip = "Kwota netto - Eksport towarów";
            gridEXSprzedaz.RootTable.Columns["K_23"].HeaderToolTip = "Kwota netto - Wewnątrzwspólnotowe nabycie towarów";
            gridEXSprzedaz.RootTable.Columns["K_24"].HeaderToolTip = "Kwota podatku należnego - Wewnątrzwspólnotowe nabycie towarów";
            gridEXSprzedaz.RootTable.Columns["K_25"].HeaderToolTip = "Kwota netto - Import towarów podlegający rozliczeniu zgodnie z art. 33a ustawy";
            gridEXSprzedaz.RootTable.Columns["K_26"].HeaderToolTip = "Kwota podatku należnego - Import towarów podlegający rozliczeniu zgodnie z art. 33a ustawy";
            gridEXSprzedaz.RootTable.Columns["K_27"].HeaderToolTip = "Kwota netto - Import usług z wyłączeniem usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            gridEXSprzedaz.RootTable.Columns["K_28"].HeaderToolTip = "Kwota podatku należnego - Import usług z wyłączeniem usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            gridEXSprzedaz.RootTable.Columns["K_29"].HeaderToolTip = "Kwota netto - Import usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            gridEXSprzedaz.RootTable.Columns["K_30"].HeaderToolTip = "Kwota podatku należnego - Import usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            gridEXSprzedaz.RootTable.Columns["K_31"].HeaderToolTip = "Kwota netto - Dostawa towarów oraz świadczenie usług, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 7 lub 8 ustawy (wypełnia dostawca)";
            gridEXSprzedaz.RootTable.Columns["K_32"].HeaderToolTip = "Kwota netto - Dostawa towarów, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 5 ustawy (wypełnia nabywca)";
            gridEXSprzedaz.RootTable.Columns["K_33"].HeaderToolTip = "Kwota podatku należnego - Dostawa towarów, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 5 ustawy (wypełnia nabywca)";
            gridEXSprzedaz.RootTable.Columns["K_34"].HeaderToolTip = "Kwota netto - Dostawa towarów oraz świadczenie usług, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 7 lub 8 ustawy (wypełnia nabywca)";
            gridEXSprzedaz.RootTable.Columns["K_35"].HeaderToolTip = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 7 lub 8 ustawy (wypełnia nabywca)";
            gridEXSprzedaz.RootTable.Columns["K_36"].HeaderToolTip = "Kwota podatku należnego od towarów i usług objętych spisem z natury, o którym mowa w art. 14 ust. 5 ustawy";
            gridEXSprzedaz.RootTable.Columns["K_37"].HeaderToolTip = "Zwrot odliczonej lub zwróconej kwoty wydatkowanej na zakup kas rejestrujących, o którym mowa w art. 111 ust. 6 ustawy";
            gridEXSprzedaz.RootTable.Columns["K_38"].HeaderToolTip = "Kwota podatku należnego od wewnątrzwspólnotowego nabycia środków transportu, wykazanego w elemencie K_24, podlegająca wpłacie w terminie, o którym mowa w art. 103 ust. 3, w związku z ust. 4 ustawy";
            gridEXSprzedaz.RootTable.Columns["K_39"].HeaderToolTip = "Kwota podatku od wewnątrzwspólnotowego nabycia paliw silnikowych, podlegająca wpłacie w terminach, o których mowa w art. 103 ust. 5a i 5b ustawy";

        }

        /// <summary>
        /// Both branches make the same call, so the list is refilled with the current state of both
        /// the merged and the sent checkboxes whichever way chk_scalone changed.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_scalone.Checked == true)
            {
                WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            }
            else
            {
                WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            }
        }

        private void gridEXLista_SelectionChanged(object sender, EventArgs e)
        {
            // Both guards skip the highlighting when no row is current or the row has no id value.
            if (gridEXLista.CurrentRow != null)
            {
                if (gridEXLista.CurrentRow.Cells["id"].Value != null)
                {
                    string IdScal = gridEXLista.CurrentRow.Cells["id"].Value.ToString();
                    DataTable dt;
                    // Gets the ids of the subordinate headers merged into the selected header,
                    // through tbl_scalone joined to tbl_Naglowek on the main id.
                    dt = BaseData.DajTabele("select s.idpodrzedne from tbl_scalone s inner join tbl_Naglowek n on s.idGlowne = n.id  where s.IdGlowne = " + IdScal, "PozycjePodrzedne");
                    GridEXFormatCondition cond;
                    // Removes the conditions from the previous selection first, so rows
                    // highlighted for an earlier header lose their colour.
                    this.gridEXLista.RootTable.FormatConditions.Clear();
                    // A base condition paints every row whose id is not 0 white before the
                    // subordinate conditions are added.
                    cond = new GridEXFormatCondition(gridEXLista.RootTable.Columns["id"], ConditionOperator.NotEqual, 0);
                    cond.FormatStyle.BackColor = Color.White;
                    this.gridEXLista.RootTable.FormatConditions.Add(cond);
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each subordinate id returned by the query gets its own equality
                        // condition painting that row beige. For example, if header 7 merges
                        // headers 3 and 5, rows 3 and 5 are highlighted while 7 is selected.
                        cond = new GridEXFormatCondition(gridEXLista.RootTable.Columns["id"], ConditionOperator.Equal, dr[0]);
                        cond.FormatStyle.BackColor = Color.Beige;
                        this.gridEXLista.RootTable.FormatConditions.Add(cond);
                    }
                }
            }
        }

        private void gridEXLista_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (gridEXLista.CurrentRow != null)
            {
                string id;
                // The id is read on every key press, but only Return uses it, opening the same
                // details view as a double-click.
                id = gridEXLista.CurrentRow.Cells["id"].Value.ToString();
                if (e.KeyCode == Keys.Return)
                {
                    this.ZaladujSzczegoły(id);
                }
            }
        }



        #endregion

        #region Temp method



        /// <summary>
        /// Marks a header inactive by setting Akt to 0 rather than deleting its row, with the id
        /// sent as a SQL parameter.
        /// </summary>
        public void UsunPozycje(string IdNaglowek, string okres)    // tymczasowo
        {
            try
            {
                System.Data.SqlClient.SqlConnection sqlCon;
                sqlCon = new System.Data.SqlClient.SqlConnection(BaseData.CurrCnnStr);
                string sCommand;
                sCommand = "";
                // Tests the Shift bit of the modifier keys held down at the moment of the call.
                // When it is set, the update ignores the header's status.
                if ((Control.ModifierKeys & Keys.Shift) != 0)
                {
                    sCommand = "Update tbl_Naglowek set Akt = 0 where Id = @IdNaglowek";
                }
                else
                {
                    // Without Shift, a header whose status is 'Wysłany' does not match the WHERE
                    // clause, so ExecuteNonQuery changes no rows for it.
                    sCommand = "Update tbl_Naglowek set Akt = 0 where Id = @IdNaglowek and status <> 'Wysłany'";
                }
                System.Data.SqlClient.SqlCommand sqlComm;
                sqlComm = new System.Data.SqlClient.SqlCommand(sCommand, sqlCon);
                // A null IdNaglowek is passed to SQL as DBNull.Value instead of null.
                sqlComm.Parameters.AddWithValue("@IdNaglowek", (object)IdNaglowek ?? DBNull.Value);
                // The connection is opened just before the command runs and closed right after it.
                sqlCon.Open();
                sqlComm.ExecuteNonQuery();
                sqlCon.Close();
            }
            catch
            {
            }
        }
        #endregion Temp method
    }
}
