/*
 * Handles list-form menu and toolbar actions for the JPK document types held in the static
 * tp_TypJPK field. The type buttons set that field, reload the grids and switch which header
 * columns are visible. The context menu's Opening handler and the move-to-buffer handler then
 * branch on that field. Moving to the buffer detaches each checked purchase, sales or declaration
 * row from its header by setting IdNaglowka to -1 in the database, removes it from the bound
 * DataSet and renumbers the rows that remain. Other handlers fill the period of checked rows from
 * a dialog, fetch confirmation receipts for checked headers and open the removal form.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using Janus.Windows.UI.Dock;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Net.Sockets;
using System.Xml.Linq;
using Janus.Windows.GridEX;
using System.Linq;

namespace JPK
{
    public partial class frm_Lista : System.Windows.Forms.Form
    {

        /// <summary>
        /// Moves the checked rows of the visible tab out of the current header. The steps run in
        /// this order: a confirmation, a send-status guard, a per-row permission check based on the
        /// sign of the row's amount sum, the database update, removal from the grid's DataSet and
        /// renumbering. Only JPK_VAT and JPK_V7 have branches. For other types nothing is moved,
        /// but the final Arkusz call still runs.
        /// </summary>
        private void przenieśDoBuforaToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (MessageBox.Show("Zaznaczone pozycje zostaną przeniesione do bufora? \nCzy kontynuować?", "Pytanie....", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            String waro;
            // The wait cursor set here is cleared by ZerujKursor at the end of the method.
            Kursorek kur = new Kursorek(Kursorek.E_Kursorki.IDC_WAIT);


            Janus.Windows.GridEX.GridEXRow[] gridEXRows = null;

            // When iIdNaglowkaGlobal is -1 the status guard is skipped entirely.
            if (iIdNaglowkaGlobal != -1)
            {
                // Compares the displayed Status text of the header grid's current row, so only
                // these two exact strings block the move; any other status lets it continue.
                if (gridEXNaglowek.GetRow().Cells["Status"].Text == "Wysłany" || gridEXNaglowek.GetRow().Cells["Status"].Text == "Przetwarzany")
                {
                    MessageBox.Show("Nie można przenosić pozycji z wysłanego pliku", "Przenoszenie do bufora...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
            }


            if (tp_TypJPK  == TypyJPK.JPK_VAT)
            {

                // In JPK_VAT the tab is chosen by its caption: "Zakup" takes the purchase grid,
                // and every other tab falls through to the sales grid.
                if (TAB_CONTROL.SelectedTab.Text == "Zakup")
                {
                    gridEXRows = gridEXZakup.GetCheckedRows();
                    // If nothing is checked, the handler ends here, before any database change.
                    if (gridEXRows.Count() == 0)
                    {
                        MessageBox.Show("Nie zaznaczono pozycji.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    DataSet ds = (DataSet)gridEXZakup.DataSource;
                    foreach (GridEXRow gridEXRow in gridEXRows)
                    {
                        // DajWartosc returns the sum of the amount columns as text, and the sign
                        // test below looks only for a minus character in it. For example,
                        // "-120.50" counts as negative, while "0" and "350.00" count as positive,
                        // so a zero sum is governed by the positive-amount setting.
                        waro = BaseData.DajWartosc("Select K_43+ K_44+ K_45+ K_46+ K_47+ K_48+K_49+ K_50 from tbl_zakup where id = '" + gridEXRow.Cells["Id"].Value.ToString() + "'");
                        // Both settings are compared with the literal "true", so any other text
                        // blocks that sign. A row moves when the setting for its sign allows it;
                        // otherwise it stays, and a message names its document number.
                        if ((BaseData.ZezwolZakupDoBuforaDodatnie == "true" && !waro.Contains("-")) || (BaseData.ZezwolZakupDoBuforaUjemne == "true" && waro.Contains("-")))
                        {
                            // The filter is built from the Id text without quotes, so Id is
                            // compared as a number, and dr[0] is the first row with that Id.
                            DataRow[] dr = ds.Tables["Zakup"].Select("Id=" + gridEXRow.Cells["Id"].Value.ToString());
                            // Setting IdNaglowka to -1 in the database detaches the row from its
                            // header.
                            BaseData.WstawWartosc("Update tbl_Zakup set IdNaglowka = '-1' where id = '" + gridEXRow.Cells["Id"].Value.ToString() + "'");
                            // Delete followed by AcceptChanges removes the row from the table
                            // outright, instead of leaving it marked Deleted. This keeps the
                            // DataSet from holding a pending change for a row the database has
                            // already updated.
                            dr[0].Delete();
                            dr[0].AcceptChanges();
                        }
                        else
                        {
                            MessageBox.Show("Nie można przenieść pozycji \" : " + gridEXRow.Cells["DowodZakupu"].Value?.ToString() + "\" , z powodu blokady przenoszenia do bufora.", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }

                    // Renumbers LpZakupu from 1 over the rows left in the grid. For example, with
                    // rows 1, 2, 3 and 4 where row 2 is moved, the remaining rows become 1, 2 and
                    // 3. Rows blocked by a setting keep their place in the sequence.
                    Int32 i = 1;

                    foreach (GridEXRow gridEXRow in gridEXZakup.GetRows())
                    {
                        gridEXRow.BeginEdit();
                        gridEXRow.Cells["LpZakupu"].Value = i++;
                        gridEXRow.EndEdit();
                    }
                    // UpdateData pushes the edited cell values from the grid into its bound data
                    // source.
                    gridEXZakup.UpdateData();

                }
                else
                {
                    gridEXRows = gridEXSprzedaz.GetCheckedRows();
                    if (gridEXRows.Count() == 0)
                    {
                        MessageBox.Show("Nie zaznaczono pozycji.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    // Follows the same steps as the purchase branch, using tbl_Sprzedaz, the
                    // Sprzedaz table, the sales permission settings and LpSprzedazy.
                    DataSet ds = (DataSet)gridEXSprzedaz.DataSource;
                    foreach (GridEXRow gridEXRow in gridEXRows)
                    {
                        // The sales sum adds K_10 through K_39; as above, only a minus sign in the
                        // result decides the sign.
                        waro = BaseData.DajWartosc("Select  K_10+ K_11+ K_12+ K_13+ K_14+ K_15+ K_16+ K_17+ K_18+ K_19+ K_20+ K_21+ K_22+ K_23+ K_24+ K_25+ K_26+ K_27+ K_28+ K_29+ K_30+ K_31+ K_32+ K_33+ K_34+ K_35+ K_36+ K_37+ K_38+ K_39 from tbl_Sprzedaz where id = '" + gridEXRow.Cells["Id"].Value.ToString() + "'");
                        if ((BaseData.ZezwolSprzedazDoBuforaDodatnie == "true" && !waro.Contains("-")) || (BaseData.ZezwolSprzedazDoBuforaUjemne == "true" && waro.Contains("-")))
                        {
                            DataRow[] dr = ds.Tables["Sprzedaz"].Select("Id=" + gridEXRow.Cells["Id"].Value.ToString());
                            BaseData.WstawWartosc("Update tbl_Sprzedaz set IdNaglowka = '-1' where id = '" + gridEXRow.Cells["Id"].Value.ToString() + "'");
                            dr[0].Delete();
                            dr[0].AcceptChanges();
                        }
                        else
                        {
                            MessageBox.Show("Nie można przenieść pozycji \" : " + gridEXRow.Cells["DowodSprzedazy"].Value?.ToString() + "\" , z powodu blokady przenoszenia do bufora.", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }

                    Int32 i = 1;

                    foreach (GridEXRow gridEXRow in gridEXSprzedaz.GetRows())
                    {
                        gridEXRow.BeginEdit();
                        gridEXRow.Cells["LpSprzedazy"].Value = i++;
                        gridEXRow.EndEdit();
                    }
                    gridEXSprzedaz.UpdateData();
                }




            }


            // The JPK_V7 block uses three separate caption tests rather than else, so a tab whose
            // caption matches none of them moves nothing.
            if (tp_TypJPK  == TypyJPK.JPK_V7)
            {

                // V7 purchase rows take their sum from K_40 to K_47 of tbl_v7_zakup. They use the
                // same purchase permission settings as JPK_VAT, and the bound DataSet table is
                // still named Zakup.
                if (TAB_CONTROL.SelectedTab.Text == "V7_Zakup")
                {
                    gridEXRows = gridEX_V7_Zakup.GetCheckedRows();
                    if (gridEXRows.Count() == 0)
                    {
                        MessageBox.Show("Nie zaznaczono pozycji.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    DataSet ds = (DataSet)gridEX_V7_Zakup.DataSource;
                    foreach (GridEXRow gridEXRow in gridEXRows)
                    {
                        waro = BaseData.DajWartosc("Select K_40+ K_41+ K_42+ K_43+ K_44+ K_45+K_46+ K_47 from tbl_v7_zakup where id = '" + gridEXRow.Cells["Id"].Value.ToString() + "'");
                        if ((BaseData.ZezwolZakupDoBuforaDodatnie == "true" && !waro.Contains("-")) || (BaseData.ZezwolZakupDoBuforaUjemne == "true" && waro.Contains("-")))
                        {
                            DataRow[] dr = ds.Tables["Zakup"].Select("Id=" + gridEXRow.Cells["Id"].Value.ToString());
                            BaseData.WstawWartosc("Update tbl_v7_Zakup set IdNaglowka = '-1' where id = '" + gridEXRow.Cells["Id"].Value.ToString() + "'");
                            dr[0].Delete();
                            dr[0].AcceptChanges();
                        }
                        else
                        {
                            MessageBox.Show("Nie można przenieść pozycji \" : " + gridEXRow.Cells["DowodZakupu"].Value?.ToString() + "\" , z powodu blokady przenoszenia do bufora.", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }

                    Int32 i = 1;

                    foreach (GridEXRow gridEXRow in gridEX_V7_Zakup.GetRows())
                    {
                        gridEXRow.BeginEdit();
                        gridEXRow.Cells["LpZakupu"].Value = i++;
                        gridEXRow.EndEdit();
                    }
                    gridEX_V7_Zakup.UpdateData();

                }

                // The caption compared here is "V7_sprzedaz" with a lowercase s. The sum covers
                // K_10 through K_36 of tbl_v7_Sprzedaz, and the DataSet table is Sprzedaz.
                if (TAB_CONTROL.SelectedTab.Text == "V7_sprzedaz")
                {
                    gridEXRows = gridEX_V7_Sprzedaz.GetCheckedRows();
                    if (gridEXRows.Count() == 0)
                    {
                        MessageBox.Show("Nie zaznaczono pozycji.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    DataSet ds = (DataSet)gridEX_V7_Sprzedaz.DataSource;
                    foreach (GridEXRow gridEXRow in gridEXRows)
                    {
                        waro = BaseData.DajWartosc("Select  K_10+ K_11+ K_12+ K_13+ K_14+ K_15+ K_16+ K_17+ K_18+ K_19+ K_20+ K_21+ K_22+ K_23+ K_24+ K_25+ K_26+ K_27+ K_28+ K_29+ K_30+ K_31+ K_32+ K_33+ K_34+ K_35+ K_36 from tbl_v7_Sprzedaz where id = '" + gridEXRow.Cells["Id"].Value.ToString() + "'");
                        if ((BaseData.ZezwolSprzedazDoBuforaDodatnie == "true" && !waro.Contains("-")) || (BaseData.ZezwolSprzedazDoBuforaUjemne == "true" && waro.Contains("-")))
                        {
                            DataRow[] dr = ds.Tables["Sprzedaz"].Select("Id=" + gridEXRow.Cells["Id"].Value.ToString());
                            BaseData.WstawWartosc("Update tbl_v7_Sprzedaz set IdNaglowka = '-1' where id = '" + gridEXRow.Cells["Id"].Value.ToString() + "'");
                            dr[0].Delete();
                            dr[0].AcceptChanges();
                        }
                        else
                        {
                            MessageBox.Show("Nie można przenieść pozycji \" : " + gridEXRow.Cells["DowodSprzedazy"].Value?.ToString() + "\" , z powodu blokady przenoszenia do bufora.", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }

                    Int32 i = 1;

                    foreach (GridEXRow gridEXRow in gridEX_V7_Sprzedaz.GetRows())
                    {
                        gridEXRow.BeginEdit();
                        gridEXRow.Cells["LpSprzedazy"].Value = i++;
                        gridEXRow.EndEdit();
                    }
                    gridEX_V7_Sprzedaz.UpdateData();
                }

                // Declaration rows skip the sign check entirely: every checked row is detached and
                // removed. No renumbering follows; only UpdateData is called.
                if (TAB_CONTROL.SelectedTab.Text == "V7_Deklaracja")
                {
                    gridEXRows = gridEX_V7_Deklaracja.GetCheckedRows();
                    if (gridEXRows.Count() == 0)
                    {
                        MessageBox.Show("Nie zaznaczono pozycji.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    DataSet ds = (DataSet)gridEX_V7_Deklaracja.DataSource;
                    foreach (GridEXRow gridEXRow in gridEXRows)
                    {
                        DataRow[] dr = ds.Tables["Deklaracja"].Select("Id=" + gridEXRow.Cells["Id"].Value.ToString());
                        BaseData.WstawWartosc("Update tbl_v7_Deklaracja set IdNaglowka = '-1' where id = '" + gridEXRow.Cells["Id"].Value.ToString() + "'");
                        dr[0].Delete();
                        dr[0].AcceptChanges();
                        
                    }

                    gridEX_V7_Deklaracja.UpdateData();
                }
            }
            // Arkusz is built for the current type, and PrzeliczLP is called with the header id as
            // text. This runs for every type, including those with no branch above, and also when
            // iIdNaglowkaGlobal is -1.
            Arkusz arkusz = new Arkusz(tp_TypJPK);
            arkusz.PrzeliczLP(iIdNaglowkaGlobal.ToString());
            arkusz = null;
            kur.ZerujKursor();

        }

        /// <summary>
        /// For each checked header row, reads its ReferenceNumber from tbl_naglowek and passes each
        /// non-empty one, with the row id, to pobierzUPOiZapisz. Rows with an empty number are
        /// skipped without a message.
        /// </summary>
        private void mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                GridEXRow[] gridEXRows = gridEXLista.GetCheckedRows();

                foreach (GridEXRow gridEXrow in gridEXRows)
                {
                    // The id is taken from the cell's display Text and placed into the query
                    // unquoted, so it is used as a numeric id.
                    string id = gridEXrow.Cells["Id"].Text;
                    string referenceNumber = BaseData.DajWartosc("Select ReferenceNumber from tbl_naglowek where id = " + id);
                    if (referenceNumber != "") pobierzUPOiZapisz(referenceNumber, id);
                }
                // This message appears whenever the loop finishes, even if no rows were checked or
                // every reference number was empty.
                MessageBox.Show("Dostepne UPO zostały zapisane.", "Urzędowe poświadczenia odbioru...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // An exception from any row stops the loop there, so later rows are not processed
                // and earlier calls are not undone here. Only the exception text is shown.
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }
        //---------------------------------------------------

        private void mnu_wypełnijOkres_Click(object sender, EventArgs e)
        {
            // Sets the Okres value of checked purchase or sales rows to the period chosen in a
            // dialog. The dialog opens with the sender and recipient read from the global ini file
            // and the current year and month.
            DelegatImportZXml deg = PobierzDaneDoImportuXML;
            String Nadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
            String Odbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");
            // The current month becomes a Roman numeral for the dialog; for example, 7 becomes
            // "VII". Month is always 1 to 12, so exactly one of the twelve tests matches.
            Int32 msc = DateTime.Now.Month;
            string m_miesiac = "";
            if (msc == 1) m_miesiac = "I";
            if (msc == 2) m_miesiac = "II";
            if (msc == 3) m_miesiac = "III";
            if (msc == 4) m_miesiac = "IV";
            if (msc == 5) m_miesiac = "V";
            if (msc == 6) m_miesiac = "VI";
            if (msc == 7) m_miesiac = "VII";
            if (msc == 8) m_miesiac = "VIII";
            if (msc == 9) m_miesiac = "IX";
            if (msc == 10) m_miesiac = "X";
            if (msc == 11) m_miesiac = "XI";
            if (msc == 12) m_miesiac = "XII";

            Janus.Windows.GridEX.GridEXRow[] gridEXRows = null;
            // Any tab other than Zakup uses the sales grid; tp_TypJPK is not checked in this
            // handler.
            if (TAB_CONTROL.SelectedTab.Text == "Zakup")
            {
                gridEXRows = gridEXZakup.GetCheckedRows();
            }
            else
            {
                gridEXRows = gridEXSprzedaz.GetCheckedRows();
            }
            // The dialog receives PobierzDaneDoImportuXML as its delegate, the year as text and
            // the Roman month.
            frm_DaneDoImportuZXML pobierz = new frm_DaneDoImportuZXML(deg, Nadawca, Odbiorca, DateTime.Now.Year.ToString(), m_miesiac, "Wypełnianie okresu");
            // Anything but OK (Anuluj closes the dialog with Cancel) cancels before the
            // confirmation question.
            if (pobierz.ShowDialog() != DialogResult.OK) return;

            if (MessageBox.Show("Program wypełni okres zaznaczonych pozycji \nCzy kontynuować?", "Pytanie....", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;

            // Naglowek.Okres is read only after the dialog and the confirmation. Adding "" turns
            // null into an empty string, and doubling single quotes keeps the SQL literal intact;
            // for example, a'b becomes a''b.
            string okresSql = (Naglowek.Okres + "").Replace("'", "''");
            foreach (GridEXRow gridEXRow in gridEXRows)
            {
                // The caption is tested again for each row, but it cannot change during the loop,
                // so every row goes to the table of the grid its checks came from.
                if (TAB_CONTROL.SelectedTab.Text == "Zakup")
                {
                    BaseData.WstawWartosc("Update tbl_zakup set Okres ='" + okresSql + "' where id = " + gridEXRow.Cells["Id"].Value?.ToString());
                    DataSet ds = (DataSet)gridEXZakup.DataSource;
                    DataRow[] dr = ds.Tables["Zakup"].Select("Id=" + gridEXRow.Cells["Id"].Value?.ToString());
                    // The local DataRow gets the unescaped value, so the grid shows what the
                    // database stores.
                    dr[0]["Okres"] = Naglowek.Okres;
                }
                else
                {
                    // Mirrors the purchase branch for tbl_Sprzedaz and the Sprzedaz table.
                    BaseData.WstawWartosc("Update tbl_Sprzedaz set Okres ='" + okresSql + "' where id = " + gridEXRow.Cells["Id"].Value?.ToString());
                    DataSet ds = (DataSet)gridEXSprzedaz.DataSource;
                    DataRow[] dr = ds.Tables["Sprzedaz"].Select("Id=" + gridEXRow.Cells["Id"].Value?.ToString());
                    dr[0]["Okres"] = Naglowek.Okres;
                }

            }
            // Both grids are flushed and redrawn, whichever one was edited.
            gridEXZakup.UpdateData();
            gridEXZakup.Refresh();
            gridEXSprzedaz.UpdateData();
            gridEXSprzedaz.Refresh();

        }

        

        private void mnu_UsunUpload_Click(object sender, EventArgs e)
        {
            // The removal form receives this form and is shown modelessly. WpiszOkres is called
            // after Show, so it acts on a form already on screen.
            frm_Usuwanie tu = new frm_Usuwanie(this);
            tu.Show();
            tu.WpiszOkres();

        }
     

        /// <summary>
        /// Each type button follows the same order. It highlights itself with Office2007 and resets
        /// the others to Office2003, then stores the type in tp_TypJPK. It then reloads the grids
        /// with the merged and sent checkbox states, informs the main form, retitles the file menu
        /// and sets the header column visibility.
        /// </summary>
        private void cmd_JPK_V7_Click(object sender, EventArgs e)
        {

            cmd_JPK_V7.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            cmd_JPK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_FA.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_MAG.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_KR.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            // tp_TypJPK is set before the menu text is built, because PobierzTYPJPK returns this
            // field.
            tp_TypJPK = TypyJPK.JPK_V7;
            WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            BaseData.frm_main_static.UstawPanelTYPJPK("JPK_V7");
            mnu_PlikJPK.Text = "Plik " + PobierzTYPJPK().ToString();
            // Only JPK_V7 shows the year, month, quarter and declaration columns and hides
            // DomyslnyKodWaluty; the other four type buttons do the reverse.
            gridEXLista.RootTable.Columns["Rok"].Visible = true;
            gridEXLista.RootTable.Columns["Miesiac"].Visible = true;
            gridEXLista.RootTable.Columns["Kwartal"].Visible = true;
            gridEXLista.RootTable.Columns["KodFormularzaDekl"].Visible = true;
            gridEXLista.RootTable.Columns["V7_KodSystemowy"].Visible = true;
            gridEXLista.RootTable.Columns["V7_RodzajZobowiazania"].Visible = true;
            gridEXLista.RootTable.Columns["V7_KodPodatku"].Visible = true;
            gridEXLista.RootTable.Columns["V7_WersjaSchemy"].Visible = true;
            gridEXLista.RootTable.Columns["WariantFormularzaDekl"].Visible = true;
            gridEXLista.RootTable.Columns["DomyslnyKodWaluty"].Visible = false;

        }

        /// <summary>
        /// Runs the same sequence as cmd_JPK_V7_Click for JPK_VAT, hiding the V7 columns and
        /// showing the currency column.
        /// </summary>
        private void cmd_JPK_Click(object sender, EventArgs e)
        {
            cmd_JPK_V7.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            cmd_JPK_FA.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_MAG.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_KR.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            tp_TypJPK = TypyJPK.JPK_VAT;
            WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            BaseData.frm_main_static.UstawPanelTYPJPK("JPK_VAT");
            mnu_PlikJPK.Text = "Plik "+PobierzTYPJPK().ToString();
            gridEXLista.RootTable.Columns["Rok"].Visible = false;
            gridEXLista.RootTable.Columns["Miesiac"].Visible = false;
            gridEXLista.RootTable.Columns["Kwartal"].Visible = false;
            gridEXLista.RootTable.Columns["KodFormularzaDekl"].Visible = false;
            gridEXLista.RootTable.Columns["V7_KodSystemowy"].Visible = false;
            gridEXLista.RootTable.Columns["V7_RodzajZobowiazania"].Visible = false;
            gridEXLista.RootTable.Columns["V7_KodPodatku"].Visible = false;
            gridEXLista.RootTable.Columns["V7_WersjaSchemy"].Visible = false;
            gridEXLista.RootTable.Columns["WariantFormularzaDekl"].Visible = false;
            gridEXLista.RootTable.Columns["DomyslnyKodWaluty"].Visible = true;

        }


        /// <summary>
        /// Runs the same sequence for JPK_FA; the column visibility matches JPK_VAT.
        /// </summary>
        private void cmd_JPK_FA_Click(object sender, EventArgs e)
        {
            cmd_JPK_V7.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_FA.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            cmd_JPK_MAG.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_KR.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            tp_TypJPK = TypyJPK.JPK_FA;
            WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            BaseData.frm_main_static.UstawPanelTYPJPK("JPK_FA");
            mnu_PlikJPK.Text = "Plik " + PobierzTYPJPK().ToString();
            gridEXLista.RootTable.Columns["Rok"].Visible = false;
            gridEXLista.RootTable.Columns["Miesiac"].Visible = false;
            gridEXLista.RootTable.Columns["Kwartal"].Visible = false;
            gridEXLista.RootTable.Columns["KodFormularzaDekl"].Visible = false;
            gridEXLista.RootTable.Columns["V7_KodSystemowy"].Visible = false;
            gridEXLista.RootTable.Columns["V7_RodzajZobowiazania"].Visible = false;
            gridEXLista.RootTable.Columns["V7_KodPodatku"].Visible = false;
            gridEXLista.RootTable.Columns["V7_WersjaSchemy"].Visible = false;
            gridEXLista.RootTable.Columns["WariantFormularzaDekl"].Visible = false;
            gridEXLista.RootTable.Columns["DomyslnyKodWaluty"].Visible = true;

        }

        /// <summary>
        /// Runs the same sequence for JPK_MAG; the column visibility matches JPK_VAT.
        /// </summary>
        private void cmd_JPK_MAG_Click(object sender, EventArgs e)
        {
            cmd_JPK_V7.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_V7.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_FA.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_MAG.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            cmd_JPK_KR.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            tp_TypJPK = TypyJPK.JPK_MAG;
            WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            BaseData.frm_main_static.UstawPanelTYPJPK("JPK_MAG");
            mnu_PlikJPK.Text = "Plik " + PobierzTYPJPK().ToString();
            gridEXLista.RootTable.Columns["Rok"].Visible = false;
            gridEXLista.RootTable.Columns["Miesiac"].Visible = false;
            gridEXLista.RootTable.Columns["Kwartal"].Visible = false;
            gridEXLista.RootTable.Columns["KodFormularzaDekl"].Visible = false;
            gridEXLista.RootTable.Columns["V7_KodSystemowy"].Visible = false;
            gridEXLista.RootTable.Columns["V7_RodzajZobowiazania"].Visible = false;
            gridEXLista.RootTable.Columns["V7_KodPodatku"].Visible = false;
            gridEXLista.RootTable.Columns["V7_WersjaSchemy"].Visible = false;
            gridEXLista.RootTable.Columns["WariantFormularzaDekl"].Visible = false;
            gridEXLista.RootTable.Columns["DomyslnyKodWaluty"].Visible = true;

        }

        /// <summary>
        /// Runs the same sequence for JPK_KR; the column visibility matches JPK_VAT.
        /// </summary>
        private void cmd_JPK_KR_Click(object sender, EventArgs e)
        {
            cmd_JPK_V7.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_FA.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_MAG.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            cmd_JPK_KR.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            tp_TypJPK = TypyJPK.JPK_KR;
            WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            BaseData.frm_main_static.UstawPanelTYPJPK("JPK_KR");
            mnu_PlikJPK.Text = "Plik " + PobierzTYPJPK().ToString();
            gridEXLista.RootTable.Columns["Rok"].Visible = false;
            gridEXLista.RootTable.Columns["Miesiac"].Visible = false;
            gridEXLista.RootTable.Columns["Kwartal"].Visible = false;
            gridEXLista.RootTable.Columns["KodFormularzaDekl"].Visible = false;
            gridEXLista.RootTable.Columns["V7_KodSystemowy"].Visible = false;
            gridEXLista.RootTable.Columns["V7_RodzajZobowiazania"].Visible = false;
            gridEXLista.RootTable.Columns["V7_KodPodatku"].Visible = false;
            gridEXLista.RootTable.Columns["V7_WersjaSchemy"].Visible = false;
            gridEXLista.RootTable.Columns["WariantFormularzaDekl"].Visible = false;
            gridEXLista.RootTable.Columns["DomyslnyKodWaluty"].Visible = true;
        }

        /// <summary>
        /// Static accessor for tp_TypJPK. Because the method is static, the field is static too, so
        /// the selected type is shared by every frm_Lista instance and can be read without one.
        /// </summary>
        public static TypyJPK PobierzTYPJPK()
        {
            return tp_TypJPK;
        }

        /// <summary>
        /// The Load handler does no work.
        /// </summary>
        private void frm_Lista_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs each time the context menu opens, so the item states follow the currently selected
        /// type. For JPK_VAT the removal item is enabled and the conversion item is shown. For
        /// every other type both are disabled and hidden.
        /// </summary>
        private void mnu_OperacjePozycje_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (tp_TypJPK  == TypyJPK.JPK_VAT)
            {
                mnu_UsunUpload.Enabled = true;
                mnu_KonwertujNaVAT3.Visible = true;
            }
            else
            {
                mnu_UsunUpload.Enabled = false;
                mnu_KonwertujNaVAT3.Visible = false;
            }
        }
    }
}
