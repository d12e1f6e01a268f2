/*
 * Shows JPK header records of the current JPK type in a Janus GridEX list and lets the user
 * filter, refresh, inspect and delete them. WypelnijGridex builds one SQL query from tbl_Naglowek
 * joined with tbl_podmiot. The shared field FiltrSql carries the filter: a tree-node click sets
 * it, WypelnijGridex appends the checkbox conditions, runs the query and then clears it.
 * OdswiezWierszGrida takes text commands from other code through delegat to change single rows or
 * reload the list. SprawdzWaznoscLicencji checks the stored license dates before a file is sent.
 */
using Janus.Windows.GridEX;
using LicenseServerModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        public frm_Lista()
        {
            InitializeComponent();
            tp_TypJPK = TypyJPK.JPK_V7;
            
            BaseData.frm_main_static.UstawBramka(BaseData.BramkaMF);


            BaseData.ZapiszUchwytOkna(BaseData.E_Okna.Lista, this);
            cmd_lista.Visible = false;
            cmd_OperacjePozycje.Visible = true;
            cmb_EksportExcel.Visible = false;
            WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            // Code that later invokes delegat reaches OdswiezWierszGrida, which is how row icons
            // and statuses are changed from outside this form.
            delegat = OdswiezWierszGrida;
            Drzewko.ExpandAll();
            BaseData.frm_main_static.UstawPanelTYPJPK(tp_TypJPK.ToString());
            TreeNode root = treeViewFoldery.Nodes.Add("Kategorie");
            treeViewFoldery.AllowDrop = true;
            treeViewFoldery.ExpandAll();
            WypelnijDrzewko();
            //Odśwież listę po minimalizacji na maxa
            this.MdiParent = BaseData.frm_main_static; // przed Show: pod Mono późniejsza zmiana MdiParent zostawia widoczne kopie przycisków
            this.WindowState = FormWindowState.Minimized;
            this.Show();
            this.WindowState = FormWindowState.Maximized;
            this.Show();
            // A Lite license hides every menu entry for sending, signing, importing, deleting
            // uploads, preview, buffer and UPO. The list itself stays usable.
            if (BaseData.Licencja == BaseData.eWersjaLicencji.Lite)
            {
                wyslijToolStripMenuItem.Visible = false;
                mnu_wyślijToolStripMenuItem.Visible = false;
                mnu_podpiszWZewnętrznejAplikacji.Visible = false;
                mnu_podpiszToolStripMenuItem.Visible = false;
                mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem.Visible = false;
                mnu_importDanychZMSExcelToolStripMenuItem.Visible = false;
                mnu_UsunUpload.Visible = false;
                mnu_Podglad.Visible = false;
                mnu_Bufor.Visible = false;
                mnu_UPO.Visible = false;
            }

            // The "odswiez" branch of OdswiezWierszGrida matches rows through the Id cell's
            // display text.
            gridEXLista.RootTable.Columns["Id"].Visible = true;

        }

        private DataSet _Ds = new DataSet();
        private string FiltrSql = "";
        private Dictionary<string, string> SlownikOkresow = new Dictionary<string, string>();
        private bool Usuniete = false;
        public bool ZgodnyZXSD = true;
        private bool bKwotaIstnieje = false;
        private int iOkres = 0;
        #region  Wypełnij()

        /// <summary>
        /// Field initializers run before the constructor body, so the endpoint is fixed from
        /// BramkaMF when the form is created. It is "Produkcyjna" for production and anything else
        /// for test, and later changes to BramkaMF do not affect an existing form.
        /// </summary>
        private string URI = BaseData.BramkaMF == "Produkcyjna" ? "https://e-dokumenty.mf.gov.pl/api/Storage/": "https://test-e-dokumenty.mf.gov.pl/api/Storage/";

        /// <summary>
        /// Runs the text command in sDoZrobienia against the row whose id equals idRec. The
        /// commands are exact, case-sensitive strings tested one after another, and an unknown
        /// command does nothing. Any exception becomes a message box instead of reaching the
        /// caller.
        /// </summary>
        public void OdswiezWierszGrida(int idRec, string sDoZrobienia, string sParametr)
        {
            try
            {

                if (sDoZrobienia == "Ustaw podpisany")
                {
                    foreach (GridEXRow gp in gridEXLista.GetRows())
                    {
                        if (Convert.ToInt32(gp.Cells["id"].Value) == idRec)
                        {
                            gp.Cells["Podpis"].ImageIndex = 40; //ustawianie rekordu na znacznik "plik podpisany" (40)
                        }
                    }
                }
                if (sDoZrobienia == "Ustaw nie podpisany")
                {
                    foreach (GridEXRow gp in gridEXLista.GetRows())
                    {
                        if (Convert.ToInt32(gp.Cells["id"].Value) == idRec)
                        {
                            gp.Cells["Podpis"].ImageIndex = -1; //ustawianie rekordu na znacznik "plik nie podpisany" (-1)
                        }
                    }
                }
                // sParametr must be an integer image index. Text such as "abc" throws in
                // Convert.ToInt32 and is reported by the catch block.
                if (sDoZrobienia == "Ustaw obrazek statusu upo parametrem")
                {
                    foreach (GridEXRow gp in gridEXLista.GetRows())
                    {
                        if (Convert.ToInt32(gp.Cells["id"].Value) == idRec)
                        {
                            gp.Cells["UPO"].ImageIndex = Convert.ToInt32(sParametr);
                        }
                    }
                }
                // Both the grid cell and the database row are updated, so the status survives the
                // next reload.
                if (sDoZrobienia == "Ustaw wysłany")
                {
                    foreach (GridEXRow gp in gridEXLista.GetRows())
                    {
                        if (Convert.ToInt32(gp.Cells["id"].Value) == idRec)
                        {
                            gp.Cells["Status"].Text = "Wysłany";
                            BaseData.WstawWartosc("update tbl_Naglowek set status = 'Wysłany' where id = '" + idRec.ToString() + "'");
                        }
                    }
                }
                // Reloads the list, then checks and selects the row with the highest id in
                // tbl_Naglowek, which is the newest header.
                if (sDoZrobienia == "odswiez")
                {
                    WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
                    gridEXLista.SelectedItems.Clear();
                    //podświetlanie ostatniego rekordu
                    foreach (GridEXRow gridex in gridEXLista.GetRows())
                    {
                        if (gridex.Cells["Id"].Text == BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by id desc"))
                        {
                            gridEXLista.SelectedItems.Add(gridex.Cells["Id"].Row.Position);
                            gridex.Cells["Id"].Row.IsChecked = true;
                        }
                    }
                    if (gridEXLista.CurrentRow != null)
                    {
                        if (gridEXLista.CurrentRow.Cells["id"].Value != null)
                        {
                            string lastid = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by id desc");


                            // Finds the headers merged under the newest one. For example, if the
                            // newest id is 57 and tbl_scalone links it to 12 and 13, rows 12 and
                            // 13 get a beige background. Every other row with a nonzero id gets
                            // white.
                            DataTable dtRows = BaseData.DajTabele("select s.idpodrzedne from tbl_scalone s inner join tbl_Naglowek n on s.idGlowne = n.id  where s.IdGlowne = " + lastid, "PozycjePodrzedne");
                            GridEXFormatCondition gfc = new GridEXFormatCondition(gridEXLista.RootTable.Columns["id"], ConditionOperator.NotEqual, 0);
                            gfc.FormatStyle.BackColor = Color.White;
                            gridEXLista.RootTable.FormatConditions.Add(gfc);

                            foreach (System.Data.DataRow dr in dtRows.Rows)
                            {
                                gfc = new GridEXFormatCondition(gridEXLista.RootTable.Columns["id"], ConditionOperator.Equal, dr[0]);
                                gfc.FormatStyle.BackColor = Color.Beige;
                                gridEXLista.RootTable.FormatConditions.Add(gfc);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }
        /// <summary>
        /// Rebinds the grid to the headers of tp_TypJPK that are not marked akt = false. Merged
        /// subordinate rows are added only when bPokazujScalone is true, and sent rows only when
        /// bPokazujWyslane is true.
        /// </summary>
        public void WypelnijGridex(bool bPokazujScalone, bool bPokazujWyslane)
        {
            try
            {
                // The conditions are appended after any filter a tree click has already placed in
                // FiltrSql, so both apply together.
                if (!bPokazujScalone)
                {
                    FiltrSql += "and n.Id not in (select IdPodrzedne from tbl_scalone)";
                }
                if (!bPokazujWyslane)
                {
                    FiltrSql += "and status <> 'Wysłany'";
                }
                // The conversion reads the rows still bound from the previous fill, so it runs
                // before the new query replaces them.
                if (tp_TypJPK == TypyJPK.JPK_VAT)
                {
                    CONVERT_VAT2_TO_VAT3_ALL_2018();
                }

                // podpis is '1' when the first type-3 tbl_Pliki row for the header has XML
                // content. scalony is '1' when the header is a main record in tbl_Scalone. "set
                // dateformat ymd" makes the date literals from the date filter read as
                // year-month-day.
                string sql = "set dateformat ymd " +
                    " Select case when (select top 1 plikXml from tbl_Pliki p where n.Id = p.IdNaglowka and p.TypPliku = 3)  IS null then '0' else '1' end as podpis, case " +
                    " when (select top 1 sc.IdGlowne from tbl_Scalone sc where sc.IdGlowne = n.Id order by sc.IdGlowne desc) IS NULL then '0'" +
                    "  else '1' end as scalony,* from tbl_Naglowek n inner join tbl_podmiot p on n.id = p.idNaglowka where RodzajJPK = " + (Convert.ToInt32(tp_TypJPK)).ToString() + " and n.akt <> 'false' " + FiltrSql + "order by n.id";

                gridEXLista.DataSource = BaseData.DajDataSet(sql, "NaglowekPodmiot");
                gridEXLista.DataMember = "NaglowekPodmiot";
                // Clearing FiltrSql here means the next call starts with only the filter its
                // caller sets.
                FiltrSql = "";
            }
            catch (Exception ex)
            {
                MessageBox.Show("Metoda: Wypełnij Gridex(). Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }
        #endregion
        #region Convert VAT2 to VAT3
        /// <summary>
        /// Handles unsent headers with RodzajJPK 0 and form variant 2 whose period does not contain
        /// 2017. It moves them to variant 3 and recomputes CelZlozenia. Each change goes straight
        /// to the database by id.
        /// </summary>
        public void CONVERT_VAT2_TO_VAT3_ALL_2018()
        {
            GridEXRow[] rows = gridEXLista.GetRows();
            foreach (GridEXRow row in rows)
            {
                //Warianty formularza, dodano wariant 3 do aktualizacji na poczatek 2018
                //Cel złożenia - zmiana z alternatywnego na korygujący - wszystko dla okresów od roku 2018
                if (row.Cells["RodzajJPK"].Text == "0" && row.Cells["WariantFormularza"].Text == "2" && !(row.Cells["Okres"].Text.Contains("2017")) && row.Cells["Status"].Text != "Wysłany")
                {
                    BaseData.DajWartosc("Update tbl_Naglowek set WariantFormularza = 3 where id = " + row.Cells["Id"].Text);
                    BaseData.DajWartosc("Update tbl_Naglowek set CelZlozenia = 0 where celZlozenia = 1 and id = " + row.Cells["Id"].Text);
                    string gL = BaseData.DajWartosc("Select okres from tbl_Naglowek where id = " + row.Cells["Id"].Text);
                    // j counts the sent, active headers of the same period and JPK type that have
                    // UPO 3. For example, two such headers give CelZlozenia = 2, and none gives 0.
                    int j = Convert.ToInt32(BaseData.DajWartosc("select count(celZlozenia) from tbl_naglowek where okres = '" + gL + "' and Status = 'Wysłany' and UPO =3 and akt = 1 and RodzajJPK = " + Convert.ToInt32(tp_TypJPK).ToString()));
                    BaseData.DajWartosc("Update tbl_Naglowek set CelZlozenia = " + j.ToString() + " where id = " + row.Cells["Id"].Text);

                    i = i + 1;
                }
            }
        }
        #endregion
        #region  Drzewko
        /// <summary>
        /// Every click first clears FiltrSql, so filters from different nodes never combine.
        /// </summary>
        private void Drzewko_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                FiltrSql = "";
                // "Wszystkie" reloads without a filter and also rebuilds the folder tree.
                if (e.Node.Text == "Wszystkie")
                {
                    FiltrSql = "";
                    WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
                    WypelnijDrzewko();
                }
                if (e.Node.Text == "Data wytworzenia JPK")
                {
                    // The dialog is modal, so DataOd and DataDo are read only after it closes.
                    FindPrzedzialDatDelegate myDel = FindDaty;
                    frm_WyszukiwaniePrzedzialDat frm_Daty = new frm_WyszukiwaniePrzedzialDat(myDel);
                    frm_Daty.ShowDialog();
                    // The date range is exclusive at both ends and is written as year-month-day
                    // with the invariant culture, matching the query's dateformat ymd.
                    FiltrSql = "and DataWytworzeniaJPK > '" + DataOd.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "' and DataWytworzeniaJPK < '" + DataDo.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                    WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
                }
                // This node is matched by Name, while the others are matched by their visible
                // Text.
                if (e.Node.Name == "Nadawca")
                {
                    FindTextDelegate myDel = FindText;
                    frm_WyszukiwanieText frm_tekst = new frm_WyszukiwanieText(myDel);
                    frm_tekst.ShowDialog();
                    // A null sTekst becomes an empty string, giving like '%%', which matches every
                    // non-null sender. Single quotes are doubled so the typed text stays inside
                    // the literal.
                    FiltrSql = "and Nadawca like '%" + (sTekst ?? "").Replace("'", "''") + "%'";
                    WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
                }
                if (e.Node.Text == "Oddział")
                {
                    FindTextDelegate myDel = FindText;
                    frm_WyszukiwanieText frm_tekst = new frm_WyszukiwanieText(myDel);
                    frm_tekst.ShowDialog();
                    FiltrSql = "and Oddzial like '%" + (sTekst ?? "").Replace("'", "''") + "%'";
                    WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
                }
                // After any node click the list panel is shown again and the details panel hidden.
                chk_scalone.Visible = true;
                panelLista.Visible = true;
                panelSzczegoly.Visible = false;
                cmd_lista.Visible = false;
                cmd_OperacjePozycje.Visible = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }
        #endregion
        #region Operacje na pozycjach, szczegóły, usuwanie, email, itp..
        private void mnu_Szczegóły_Click(object sender, EventArgs e)
        {
            try
            {
                // Works on checked rows, not highlighted ones, and needs exactly one.
                GridEXRow[] rows = gridEXLista.GetCheckedRows();
                if (rows.Length != 1)
                {
                    MessageBox.Show("Żeby wyświetlić szczegoły, proszę zaznaczyć jedną pozycję.", "Szczegóły...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // The Id cell value is passed on as text to ZaladujSzczegoły.
                string id = rows[0].Cells["Id"].Value.ToString();

                ZaladujSzczegoły(id);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }
        private void mnu_Usun_Click(object sender, EventArgs e)
        {
            try
            {
                // Deletion also uses checked rows. Zero rows stop here, before the confirmation
                // question.
                GridEXRow[] rows = gridEXLista.GetCheckedRows();
                if (rows.Length == 0)
                {
                    MessageBox.Show("Żeby usunąć, proszę zaznaczyć minimum jedną pozycję.", "Usuwanie...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (MessageBox.Show("Czy na pewno usunąć?", "Usuwanie", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
                foreach (GridEXRow row in rows)
                {
                    string id = row.Cells["Id"].Value.ToString();
                    string okres = row.Cells["Okres"].Value.ToString();
                    // Status is read fresh from the database, not from the grid, and compared
                    // case-insensitively with "Niewysłany".
                    if (BaseData.DajWartosc("Select status from tbl_naglowek where id =" + id).ToLower() == "Niewysłany".ToLower())
                    {
                        UsunPozycje(id, okres);
                    }
                    else
                    {
                        // Holding Shift forces deletion of a sent row. The key state is read again
                        // for each row, so releasing Shift midway stops deletions for the rows
                        // that follow.
                        if ((ModifierKeys & Keys.Shift) != 0) UsunPozycje(id, okres);
                        else { MessageBox.Show("Nie można usunąc pozycji, która była wysłana"); }
                    }
                }
                // The grid is reloaded once, after all checked rows have been handled.
                WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns 1 when at least one stored license date, once decrypted, is later than now.
        /// Otherwise it shows a warning and returns 0.
        /// </summary>
        public int SprawdzWaznoscLicencji()
        {
            int w = 0;
            // The value is compared with the text "NULL". The expiry date itself is then read from
            // tbl_Wersja, not from tbl_licencje.
            if (BaseData.DajWartosc("Select Data from tbl_licencje") != "NULL")
            {
                string DataWaznoscLicencji = BaseData.DajWartosc("Select DataWaznosciLicencji from tbl_Wersja");
                DataWaznoscLicencji = KodowanieRSA.RSADecrypt(DataWaznoscLicencji);
                if (!String.IsNullOrEmpty(DataWaznoscLicencji))
                {
                    // Convert.ToDateTime uses the current culture. Decrypted text that is not a
                    // date throws, and this method does not catch it.
                    if (Convert.ToDateTime(DataWaznoscLicencji) > DateTime.Now)
                    {
                        w = 1;
                    }
                }
            }
            // This second source is checked on its own and can set 1 even when the first one found
            // an expired date. For example, an expired tbl_Wersja date with a future file date
            // still returns 1.
            if (BaseData.DajWartosc("Select Data_Lic_Z_Pliku from tbl_licencje") != "NULL")
            {
                string Data_Lic_Z_Pliku = BaseData.DajWartosc("Select Data_Lic_Z_Pliku from tbl_Licencje");
                Data_Lic_Z_Pliku = KodowanieRSA.RSADecrypt(Data_Lic_Z_Pliku);
                if (!String.IsNullOrEmpty(Data_Lic_Z_Pliku))
                {
                    if (Convert.ToDateTime(Data_Lic_Z_Pliku) > DateTime.Now)
                    {
                        w = 1;
                    }
                }
            }
            if (w == 0) MessageBox.Show("Aby wysłać plik należy posiadać aktywną licencję", "Wysyłanie pliku JPK", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return w;
        }
        #endregion   
    }
}
