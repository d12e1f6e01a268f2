/*
 * Event handlers on the list form for the V7 declaration grid, the invoice grid and the invoice
 * line grid. A right-click on the declaration grid's table header opens the shared context menu
 * with some items hidden, and a Shift-click copies the grid's selection into the row check marks.
 * The recalculate button refuses to run while the chosen header is sent or being processed;
 * otherwise it asks about rounding, recalculates through BaseData and reloads the details.
 * Pressing Enter in either invoice grid commits the edit into the bound DataSet and writes the
 * modified rows to SQL Server through a SqlDataAdapter. Double-clicking a grid makes its columns
 * selectable.
 */
using Janus.Windows.GridEX;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace JPK 
{
    public partial class frm_Lista : Form
    {

        /// <summary>
        /// The right-button branch and the Shift branch are independent checks, so a
        /// Shift+right-click on the header both opens the menu and rewrites the check marks.
        /// </summary>
        private void gridEX_V7_Deklaracja_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // HitTest here takes no coordinates and classifies the area under the mouse, so
                // right-clicks on data rows or empty space show no menu from this handler.
                if (this.gridEX_V7_Deklaracja.HitTest() == GridArea.TableHeader)
                {
                    // The menu is shared with other grids, so items that make no sense for
                    // declaration rows are switched off before it is shown.
                    mnu_ST.Visible = false;
                    // The assign-to-period item is offered exactly when the lab_Bufor label is
                    // visible, so the two stay in step.
                    mnu_PrzypiszDoOKresu.Visible = lab_Bufor.Visible;
                    // The point comes from the event, which is relative to the grid, so the menu
                    // opens where the click happened.
                    mnu_PPM.Show(this.gridEX_V7_Deklaracja, new Point(e.X, e.Y));
                    mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Visible = false;
                }
            }
            // ModifierKeys is read at click time and is independent of the mouse button, so a left
            // or right click with Shift held both reach this branch.
            if ((ModifierKeys & Keys.Shift) != 0)
            {
                // This needs a current row with an "id" cell; if the grid has no current row,
                // CurrentRow is null and the access throws.
                var temp = gridEX_V7_Deklaracja.CurrentRow.Cells["id"].Value.ToString();

                // Every row's check state is overwritten to match its selection: selected rows
                // become checked and all others unchecked. Any checks made earlier by hand are
                // lost.
                foreach (GridEXRow item in this.gridEX_V7_Deklaracja.GetRows())
                {
                    if (item.Selected)
                    {
                        item.Cells.Row.IsChecked = true;
                    }
                    else
                    {
                        item.Cells.Row.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates the declaration for the header held in iIdNaglowkaGlobal and then refreshes
        /// the detail grids.
        /// </summary>
        private void Przelicz_V7_Deklaracja_Click(object sender, EventArgs e)
        {
            GridEXRow[] gridEXRows = null; 


            // -1 means no header is chosen. In that case the status check is skipped and "-1" is
            // still passed on to the calculation.
            if(iIdNaglowkaGlobal != -1)
            {
                // The status is read from the current row of gridEXNaglowek, not from
                // iIdNaglowkaGlobal. Either of the two statuses stops the handler before anything
                // is recalculated.
                if(gridEXNaglowek.GetRow().Cells["Status"].Text == "Wysłany" || gridEXNaglowek.GetRow().Cells["Status"].Text == "Przetwarzany")
                {
                    MessageBox.Show("Nie można edytować pozycji z wysłanego pliku", "Usuwanie", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
              
            }

            // The calculation takes a list of header ids; here it always holds exactly one.
            List<string> Id = new List<string>();
            Id.Add(iIdNaglowkaGlobal.ToString());


            DialogResult dialog = new DialogResult();
            // The prompt says whole amounts are required in the XML file. Yes passes 0 as the
            // second argument and No passes 2, so any other answer also yields 2.
            dialog = MessageBox.Show("Czy zaokrąglić do pełnych kwot? (Wymagane w pliku xml)", "kwoty deklaracji", MessageBoxButtons.YesNo);

            if(dialog == DialogResult.Yes)
                BaseData.Oblicz_V7M_Deklaracja(Id, 0);
            else
                BaseData.Oblicz_V7M_Deklaracja(Id, 2);

            // Reloads the details for the same header so the grids show the recalculated values
            // rather than the ones loaded before.
            ZaladujSzczegoły(iIdNaglowkaGlobal.ToString());
        }

        private void gridEX_V7_Deklaracja_FormattingRow(object sender, RowLoadEventArgs e)
        {
            foreach (GridEXRow gridEXRow in gridEX_V7_Deklaracja.GetRows())
            {
                if (gridEXRow.Cells["P_60"].Text == "null")
                {

                }     
            }
            

        }

        /// <summary>
        /// Enables selection on every column of the line grid; nothing here turns it off again.
        /// </summary>
        private void gridEX_fa_FakturaWiersz_DoubleClick(object sender, EventArgs e)
        {
            foreach (GridEXColumn column in gridEX_fa_FakturaWiersz.RootTable.Columns)
            {
                column.Selectable = true;
            }
        }

        /// <summary>
        /// Enter saves the edited invoice lines: the grid is flushed, then the adapter sends an
        /// UPDATE for each modified row of the "FakturaWiersz" table.
        /// </summary>
        private void gridEX_fa_FakturaWiersz_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Commits the cell still being edited into the bound DataSet. Without it the last
                // typed value would not yet mark the row as Modified and would not be saved.
                gridEX_fa_FakturaWiersz.UpdateData();
                string querySave = "";
                String Id = gridEX_fa_FakturaWiersz.CurrentRow.Cells["id"].Text;

                var nowy = new SqlDataAdapter();
                // The grid's DataSource must be a DataSet containing a "FakturaWiersz" table; any
                // other source type makes this cast throw.
                var dane = (DataSet)gridEX_fa_FakturaWiersz.DataSource;

                nowy.InsertCommand = new SqlCommand();


                var cmd = new SqlCommand();

                // For the numeric columns the SQL replaces commas with dots, so a value typed as
                // "12,50" reaches the server as "12.50" before conversion. P_2B, P_7 and
                // IdNaglowka are stored unchanged.
                querySave = $" UPDATE [dbo].[tbl_FA_FakturaWiersz] \r\n                       SET[P_2B] = @P_2B\r\n                          ,[P_7] = @P_7\r\n                          ,[P_8A] = replace(@P_8A,',','.')\r\n                          ,[P_8B] =  replace(@P_8B,',','.')\r\n                          ,[P_9A] =  replace(@P_9A,',','.')\r\n                          ,[P_9B] =  replace(@P_9B,',','.')\r\n                          ,[P_10] =  replace(@P_10,',','.')\r\n                          ,[P_11] = replace(@P_11,',','.')\r\n                          ,[P_11A] =  replace(@P_11A,',','.')\r\n                          ,[P_12] =  replace(@P_12,',','.')\r\n                          ,[IdNaglowka] = @IdNaglowka\r\n                     WHERE Id = @Original_Id";
                cmd.CommandText = querySave;
                // Each parameter's source column has the same name as the parameter, so the
                // adapter fills it from the current value of that column in each modified row. All
                // values travel as VarChar(2000) and the server converts them.
                cmd.Parameters.Add(new SqlParameter("@P_2B", SqlDbType.VarChar, 2000, "P_2B"));
                cmd.Parameters.Add(new SqlParameter("@P_7", SqlDbType.VarChar, 2000, "P_7"));
                cmd.Parameters.Add(new SqlParameter("@P_8A", SqlDbType.VarChar, 2000, "P_8A"));
                cmd.Parameters.Add(new SqlParameter("@P_8B", SqlDbType.VarChar, 2000, "P_8B"));
                cmd.Parameters.Add(new SqlParameter("@P_9A", SqlDbType.VarChar, 2000, "P_9A"));
                cmd.Parameters.Add(new SqlParameter("@P_9B", SqlDbType.VarChar, 2000, "P_9B"));
                cmd.Parameters.Add(new SqlParameter("@P_10", SqlDbType.VarChar, 2000, "P_10"));
                cmd.Parameters.Add(new SqlParameter("@P_11A", SqlDbType.VarChar, 2000, "P_11A"));
                cmd.Parameters.Add(new SqlParameter("@P_11", SqlDbType.VarChar, 2000, "P_11"));
                cmd.Parameters.Add(new SqlParameter("@P_12", SqlDbType.VarChar, 2000, "P_12"));
                // This parameter reads the Original version of the Id column, so the WHERE clause
                // matches the row as it was loaded even if its Id cell was edited.
                cmd.Parameters.Add(new SqlParameter("@Original_Id", SqlDbType.Int, 4, ParameterDirection.Input, false, 0, 0, "Id", DataRowVersion.Original, null));
                cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 2000, "IdNaglowka"));

                // A new connection is built from the current connection string; when it is closed,
                // the adapter opens it for the Update call and closes it afterwards.
                cmd.Connection = new SqlConnection(BaseData.CurrCnnStr);
                nowy.UpdateCommand = cmd;



                nowy.DeleteCommand = new SqlCommand();

                String tempQuery = BaseData.DajZapytanieZCMD(cmd);

                // Update runs UpdateCommand once per row of "FakturaWiersz" in the Modified state
                // and then accepts those rows' changes, so pressing Enter again does not resend
                // them. If an UPDATE affects zero rows, the adapter throws a
                // DBConcurrencyException.
                nowy.Update(dane, "FakturaWiersz");
            }
        }

        /// <summary>
        /// Same save flow as the line grid, applied to the invoice header grid and its "Faktura"
        /// table.
        /// </summary>
        private void gridEX_fa_faktura_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                
                // Flushes the pending edit first, for the same reason as in the line grid:
                // otherwise the last change would not mark its row as Modified.
                gridEX_fa_faktura.UpdateData();
                string querySave = "";
                String Id = gridEX_fa_faktura.CurrentRow.Cells["id"].Text;

                var nowy = new SqlDataAdapter();
                // The DataSource must be a DataSet containing a "Faktura" table.
                var dane = (DataSet)gridEX_fa_faktura.DataSource;

                nowy.InsertCommand = new SqlCommand();


                var cmd = new SqlCommand();

                // Unlike the line query, this one does no comma-to-dot replacement, so every
                // column, numeric ones included, is sent as typed text and converted by the
                // server.
                querySave = $" UPDATE [dbo].[tbl_FA_Faktura]\r\n           SET [P_1] =\t  @P_1\r\n              ,[P_2A] =\t  @P_2A\r\n              ,[P_3A] =\t  @P_3A\r\n              ,[P_3B] =\t  @P_3B\r\n              ,[P_3C] =\t  @P_3C\r\n              ,[P_3D] =\t  @P_3D\r\n              ,[P_4A] =\t  @P_4A\r\n              ,[P_4B] =\t  @P_4B\r\n              ,[P_5A] =\t  @P_5A\r\n              ,[P_5B] =\t  @P_5B\r\n              ,[P_6] =\t  @P_6\r\n              ,[P_13_1] = @P_13_1\r\n              ,[P_14_1] = @P_14_1\r\n              ,[P_13_2] = @P_13_2\r\n              ,[P_14_2] = @P_14_2\r\n              ,[P_13_3] = @P_13_3\r\n              ,[P_14_3] = @P_14_3\r\n              ,[P_13_4] = @P_13_4\r\n              ,[P_14_4] = @P_14_4\r\n              ,[P_13_5] = @P_13_5\r\n              ,[P_14_5] = @P_14_5\r\n              ,[P_13_6] = @P_13_6\r\n              ,[P_13_7] = @P_13_7\r\n              ,[P_15] =   @P_15\r\n              ,[P_16] =   @P_16\r\n              ,[P_17] =   @P_17\r\n              ,[P_18] =   @P_18\r\n\r\n              ,[P_19A] =  @P_19A\r\n              ,[P_19B] =  @P_19B\r\n              ,[P_19C] =  @P_19C\r\n              ,[P_19] =   @P_19\r\n     \r\n              ,[P_20A] =  @P_20A\r\n              ,[P_20B] =  @P_20B\r\n              ,[P_20] =   @P_20\r\n\r\n              ,[P_21A] =  @P_21A\r\n              ,[P_21B] =  @P_21B\r\n              ,[P_21C] =  @P_21C\r\n              ,[P_21] =   @P_21\r\n\r\n              ,[P_22A] =  @P_22A\r\n              ,[P_22B] =  @P_22B\r\n              ,[P_22C] =  @P_22C\r\n\r\n              ,[P_23] =   @P_23\r\n              ,[P_106E_2] =  @P_106E_2\r\n              ,[P_106E_3] =  @P_106E_3\r\n              ,[P_106E_3A] = @P_106E_3A\r\n              ,[RodzajFaktury] =    @RodzajFaktury\r\n              ,[PrzyczynaKorekty] = @PrzyczynaKorekty\r\n              ,[NrFaKorygowanej] =  @NrFaKorygowanej\r\n              ,[OkresFaKorygowanej] = @OkresFaKorygowanej\r\n              ,[ZALZaplata] = @ZALZaplata\r\n              ,[ZALPodatek] = @ZALPodatek\r\n              ,[IdNaglowka] = @IdNaglowka\r\n              ,[KodWaluty] =  @KodWaluty\r\n              ,[P_14_1W] = @P_14_1W\r\n              ,[P_14_2W] = @P_14_2W\r\n              ,[P_14_3W] = @P_14_3W\r\n              ,[P_14_4W] = @P_14_4W\r\n              ,[P_18A] =   @P_18A\r\n              ,[P_22] =    @P_22\r\n              ,[NrFaZaliczkowej] = @NrFaZaliczkowej\r\n         WHERE Id = @Original_Id";
                cmd.CommandText = querySave;
                // Parameters are matched to the SQL by name, so their order here does not need to
                // follow the SET list. Each source column equals the parameter name without "@".
                cmd.Parameters.Add(new SqlParameter("@P_1", SqlDbType.VarChar, 2000, "P_1"));
                cmd.Parameters.Add(new SqlParameter("@P_2A", SqlDbType.VarChar, 2000, "P_2A"));
                cmd.Parameters.Add(new SqlParameter("@P_3A", SqlDbType.VarChar, 2000, "P_3A"));
                cmd.Parameters.Add(new SqlParameter("@P_3B", SqlDbType.VarChar, 2000, "P_3B"));
                cmd.Parameters.Add(new SqlParameter("@P_3C", SqlDbType.VarChar, 2000, "P_3C"));
                cmd.Parameters.Add(new SqlParameter("@P_3D", SqlDbType.VarChar, 2000, "P_3D"));
                cmd.Parameters.Add(new SqlParameter("@P_4A", SqlDbType.VarChar, 2000, "P_4A"));
                cmd.Parameters.Add(new SqlParameter("@P_4B", SqlDbType.VarChar, 2000, "P_4B"));
                cmd.Parameters.Add(new SqlParameter("@P_5A", SqlDbType.VarChar, 2000, "P_5A"));
                cmd.Parameters.Add(new SqlParameter("@P_5B", SqlDbType.VarChar, 2000, "P_5B"));
                cmd.Parameters.Add(new SqlParameter("@P_6", SqlDbType.VarChar, 2000, "P_6"));
                cmd.Parameters.Add(new SqlParameter("@P_13_1", SqlDbType.VarChar, 2000, "P_13_1"));
                cmd.Parameters.Add(new SqlParameter("@P_14_1", SqlDbType.VarChar, 2000, "P_14_1"));
                cmd.Parameters.Add(new SqlParameter("@P_13_2", SqlDbType.VarChar, 2000, "P_13_2"));
                cmd.Parameters.Add(new SqlParameter("@P_14_2", SqlDbType.VarChar, 2000, "P_14_2"));
                cmd.Parameters.Add(new SqlParameter("@P_13_3", SqlDbType.VarChar, 2000, "P_13_3"));
                cmd.Parameters.Add(new SqlParameter("@P_14_3", SqlDbType.VarChar, 2000, "P_14_3"));
                cmd.Parameters.Add(new SqlParameter("@P_13_4", SqlDbType.VarChar, 2000, "P_13_4"));
                cmd.Parameters.Add(new SqlParameter("@P_14_4", SqlDbType.VarChar, 2000, "P_14_4"));
                cmd.Parameters.Add(new SqlParameter("@P_13_5", SqlDbType.VarChar, 2000, "P_13_5"));
                cmd.Parameters.Add(new SqlParameter("@P_14_5", SqlDbType.VarChar, 2000, "P_14_5"));
                cmd.Parameters.Add(new SqlParameter("@P_13_6", SqlDbType.VarChar, 2000, "P_13_6"));
                cmd.Parameters.Add(new SqlParameter("@P_13_7", SqlDbType.VarChar, 2000, "P_13_7"));
                cmd.Parameters.Add(new SqlParameter("@P_15", SqlDbType.VarChar, 2000, "P_15"));
                cmd.Parameters.Add(new SqlParameter("@P_16", SqlDbType.VarChar, 2000, "P_16"));
                cmd.Parameters.Add(new SqlParameter("@P_17", SqlDbType.VarChar, 2000, "P_17"));
                cmd.Parameters.Add(new SqlParameter("@P_18", SqlDbType.VarChar, 2000, "P_18"));
                cmd.Parameters.Add(new SqlParameter("@P_19", SqlDbType.VarChar, 2000, "P_19"));
                cmd.Parameters.Add(new SqlParameter("@P_19A", SqlDbType.VarChar, 2000, "P_19A"));
                cmd.Parameters.Add(new SqlParameter("@P_19B", SqlDbType.VarChar, 2000, "P_19B"));
                cmd.Parameters.Add(new SqlParameter("@P_19C", SqlDbType.VarChar, 2000, "P_19C"));
                cmd.Parameters.Add(new SqlParameter("@P_20", SqlDbType.VarChar, 2000, "P_20"));
                cmd.Parameters.Add(new SqlParameter("@P_20A", SqlDbType.VarChar, 2000, "P_20A"));
                cmd.Parameters.Add(new SqlParameter("@P_20B", SqlDbType.VarChar, 2000, "P_20B"));
                cmd.Parameters.Add(new SqlParameter("@P_21", SqlDbType.VarChar, 2000, "P_21"));
                cmd.Parameters.Add(new SqlParameter("@P_21A", SqlDbType.VarChar, 2000, "P_21A"));
                cmd.Parameters.Add(new SqlParameter("@P_21B", SqlDbType.VarChar, 2000, "P_21B"));
                cmd.Parameters.Add(new SqlParameter("@P_21C", SqlDbType.VarChar, 2000, "P_21C"));
                cmd.Parameters.Add(new SqlParameter("@P_22A", SqlDbType.VarChar, 2000, "P_22A"));
                cmd.Parameters.Add(new SqlParameter("@P_22B", SqlDbType.VarChar, 2000, "P_22B"));
                cmd.Parameters.Add(new SqlParameter("@P_22C", SqlDbType.VarChar, 2000, "P_22C"));
                cmd.Parameters.Add(new SqlParameter("@P_23", SqlDbType.VarChar, 2000, "P_23"));
                cmd.Parameters.Add(new SqlParameter("@P_106E_2", SqlDbType.VarChar, 2000, "P_106E_2"));
                cmd.Parameters.Add(new SqlParameter("@P_106E_3", SqlDbType.VarChar, 2000, "P_106E_3"));
                cmd.Parameters.Add(new SqlParameter("@P_106E_3A", SqlDbType.VarChar, 2000, "P_106E_3A"));
                cmd.Parameters.Add(new SqlParameter("@RodzajFaktury", SqlDbType.VarChar, 2000, "RodzajFaktury"));
                cmd.Parameters.Add(new SqlParameter("@PrzyczynaKorekty", SqlDbType.VarChar, 2000, "PrzyczynaKorekty"));
                cmd.Parameters.Add(new SqlParameter("@NrFaKorygowanej", SqlDbType.VarChar, 2000, "NrFaKorygowanej"));
                cmd.Parameters.Add(new SqlParameter("@OkresFaKorygowanej", SqlDbType.VarChar, 2000, "OkresFaKorygowanej"));
                cmd.Parameters.Add(new SqlParameter("@ZALZaplata", SqlDbType.VarChar, 2000, "ZALZaplata"));
                cmd.Parameters.Add(new SqlParameter("@ZALPodatek", SqlDbType.VarChar, 2000, "ZALPodatek"));
                cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 2000, "IdNaglowka"));
                cmd.Parameters.Add(new SqlParameter("@KodWaluty", SqlDbType.VarChar, 2000, "KodWaluty"));
                cmd.Parameters.Add(new SqlParameter("@P_14_1W", SqlDbType.VarChar, 2000, "P_14_1W"));
                cmd.Parameters.Add(new SqlParameter("@P_14_2W", SqlDbType.VarChar, 2000, "P_14_2W"));
                cmd.Parameters.Add(new SqlParameter("@P_14_3W", SqlDbType.VarChar, 2000, "P_14_3W"));
                cmd.Parameters.Add(new SqlParameter("@P_14_4W", SqlDbType.VarChar, 2000, "P_14_4W"));
                cmd.Parameters.Add(new SqlParameter("@P_18A", SqlDbType.VarChar, 2000, "P_18A"));
                cmd.Parameters.Add(new SqlParameter("@P_22", SqlDbType.VarChar, 2000, "P_22"));
                cmd.Parameters.Add(new SqlParameter("@NrFaZaliczkowej", SqlDbType.VarChar, 2000, "NrFaZaliczkowej"));
                // As for the lines, the key comes from the Original row version, so editing the Id
                // cell does not redirect the UPDATE to another invoice.
                cmd.Parameters.Add(new SqlParameter("@Original_Id", SqlDbType.Int, 4, ParameterDirection.Input, false, 0, 0, "Id", DataRowVersion.Original, null));

                cmd.Connection = new SqlConnection(BaseData.CurrCnnStr);
                nowy.UpdateCommand = cmd;



                nowy.DeleteCommand = new SqlCommand();

                String tempQuery = BaseData.DajZapytanieZCMD(cmd);

                // Sends an UPDATE for every Modified row in "Faktura" and accepts the changes on
                // success.
                nowy.Update(dane, "Faktura");
            }
        }

        /// <summary>
        /// Double-clicking the invoice grid enables selection on all of its columns.
        /// </summary>
        private void gridEX_fa_faktura_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            foreach (GridEXColumn column in gridEX_fa_faktura.RootTable.Columns)
            {
                column.Selectable = true;
            }
        }

        /// <summary>
        /// For the sales grid the handler also sets SelectableCells to AllCells on each column, so
        /// every cell becomes selectable and not only the column.
        /// </summary>
        private void gridEX_V7_Sprzedaz_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            foreach (GridEXColumn column in gridEX_V7_Sprzedaz.RootTable.Columns)
            {
                column.Selectable = true;
                column.SelectableCells = SelectableCells.AllCells;
            }
        }
    }
}
