/*
 * Saves edits from two Janus GridEX grids back to SQL Server and switches the list form to the
 * VAT_UE type. When Return is pressed in the sales or purchase grid, the handler builds a
 * SqlDataAdapter whose update command is a parameterized UPDATE, with each parameter mapped to a
 * column of the grid's bound DataSet. It then calls Update on one named table of that DataSet. A
 * double-click handler makes every purchase-grid column selectable. The VAT_UE button handler
 * restyles the command buttons, sets the static JPK type field, reloads the list and chooses which
 * list columns are visible.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace JPK
{
    public partial class frm_Lista : Form
    {

        /// <summary>
        /// Runs only for the Return key; every other key leaves the grid and the database alone.
        /// Each press builds a fresh adapter, commands and connection, so nothing is kept between
        /// presses.
        /// </summary>
        private void gridEX_V7_Sprzedaz_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Commits the cell still being edited into the bound DataSet first, so that row is
                // marked Modified and its newest value is what Update sends; without this the last
                // typed value would not reach the database.
                gridEX_V7_Sprzedaz.UpdateData();
                string filter = "";
                string Id = gridEX_V7_Sprzedaz.CurrentRow.Cells["id"].Text;
                SqlDataAdapter SDA = new SqlDataAdapter();
                // The grid's DataSource must be a DataSet, or the cast throws
                // InvalidCastException. Update later works on that DataSet's "Sprzedaz" table, so
                // that table name must exist in it.
                DataSet DS = (DataSet)gridEX_V7_Sprzedaz.DataSource;

                // The adapter's insert and delete commands are bare SqlCommand objects with no
                // text; only the update command below carries SQL.
                SqlCommand InsertCommand = new SqlCommand();
                SDA.InsertCommand = InsertCommand;
                SqlCommand UpdateCommand = new SqlCommand();


                // The batch first sets dateformat ymd, so date strings in the parameters are read
                // as year-month-day. Each amount goes through replace, so a value typed as
                // '1234,56' reaches the server as '1234.56'. The row to change is chosen by WHERE
                // Id = @Original_Id.
                filter = @"set dateformat ymd UPDATE [dbo].[tbl_V7_Sprzedaz]
                   SET [LpSprzedazy] =   		@LpSprzedazy
                      ,[KodKrajuNadaniaTin] =	@KodKrajuNadaniaTin
                      ,[NrKontrahenta] =		@NrKontrahenta
                      ,[NazwaKontrahenta] =		@NazwaKontrahenta
                      ,[DowodSprzedazy] =		@DowodSprzedazy
                      ,[DataWystawienia] =		@DataWystawienia
                      ,[DataSprzedazy] =		@DataSprzedazy
                      ,[TypDokumentu] =			@TypDokumentu
                      ,[GTU_01] =				@GTU_01
                      ,[GTU_02] =				@GTU_02
                      ,[GTU_03] =				@GTU_03
                      ,[GTU_04] =				@GTU_04
                      ,[GTU_05] =				@GTU_05
                      ,[GTU_06] =				@GTU_06
                      ,[GTU_07] =				@GTU_07
                      ,[GTU_08] =				@GTU_08
                      ,[GTU_09] =				@GTU_09
                      ,[GTU_10] =				@GTU_10
                      ,[GTU_11] =				@GTU_11
                      ,[GTU_12] =				@GTU_12
                      ,[GTU_13] =				@GTU_13
                      ,[SW] =					@SW
                      ,[EE] =					@EE
                      ,[TP] =					@TP
                      ,[TT_WNT] =			    @TT_WNT
                      ,[TT_D] =					@TT_D
                      ,[MR_T] =					@MR_T
                      ,[MR_UZ] =				@MR_UZ
                      ,[I_42] =					@I_42
                      ,[I_63] =					@I_63
                      ,[B_SPV] =				@B_SPV
                      ,[B_SPV_DOSTAWA] =		@B_SPV_DOSTAWA
                      ,[B_MPV_PROWIZJA] =		@B_MPV_PROWIZJA
                      ,[MPP] =					@MPP
                      ,[KorektaPodstawyOpodt] = @KorektaPodstawyOpodt
                      ,[K_10] =					replace(@K_10,',','.')
                      ,[K_11] =					replace(@K_11,',','.')
                      ,[K_12] =					replace(@K_12,',','.')
                      ,[K_13] =					replace(@K_13,',','.')
                      ,[K_14] =					replace(@K_14,',','.')
                      ,[K_15] =					replace(@K_15,',','.')
                      ,[K_16] =					replace(@K_16,',','.')
                      ,[K_17] =					replace(@K_17,',','.')
                      ,[K_18] =					replace(@K_18,',','.')
                      ,[K_19] =					replace(@K_19,',','.')
                      ,[K_20] =					replace(@K_20,',','.')
                      ,[K_21] =					replace(@K_21,',','.')
                      ,[K_22] =					replace(@K_22,',','.')
                      ,[K_23] =					replace(@K_23,',','.')
                      ,[K_24] =					replace(@K_24,',','.')
                      ,[K_25] =					replace(@K_25,',','.')
                      ,[K_26] =					replace(@K_26,',','.')
                      ,[K_27] =					replace(@K_27,',','.')
                      ,[K_28] =					replace(@K_28,',','.')
                      ,[K_29] =					replace(@K_29,',','.')
                      ,[K_30] =					replace(@K_30,',','.')
                      ,[K_31] =					replace(@K_31,',','.')
                      ,[K_32] =					replace(@K_32,',','.')
                      ,[K_33] =					replace(@K_33,',','.')
                      ,[K_34] =					replace(@K_34,',','.')
                      ,[K_35] =					replace(@K_35,',','.')
                      ,[K_36] =					replace(@K_36,',','.')
                      ,[SprzedazVAT_Marza] =    replace(@SprzedazVAT_Marza,',','.')
                      ,[IdNaglowka] =           @IdNaglowka
                          WHERE Id = @Original_Id";



                UpdateCommand.CommandText = filter;
                // Each parameter is VarChar with size 2000 and names its DataSet source column as
                // the last argument. For every modified row, the adapter copies that column's
                // current value into the parameter. Values therefore travel as strings, and the
                // server converts them to the column types.
                UpdateCommand.Parameters.Add(new SqlParameter("LpSprzedazy", SqlDbType.VarChar, 2000, "LpSprzedazy"));
                UpdateCommand.Parameters.Add(new SqlParameter("KodKrajuNadaniaTin", SqlDbType.VarChar, 2000, "KodKrajuNadaniaTin"));
                UpdateCommand.Parameters.Add(new SqlParameter("NrKontrahenta", SqlDbType.VarChar, 2000, "NrKontrahenta"));
                UpdateCommand.Parameters.Add(new SqlParameter("NazwaKontrahenta", SqlDbType.VarChar, 2000, "NazwaKontrahenta"));
                UpdateCommand.Parameters.Add(new SqlParameter("DowodSprzedazy", SqlDbType.VarChar, 2000, "DowodSprzedazy"));
                UpdateCommand.Parameters.Add(new SqlParameter("DataWystawienia", SqlDbType.VarChar, 2000, "DataWystawienia"));
                UpdateCommand.Parameters.Add(new SqlParameter("DataSprzedazy", SqlDbType.VarChar, 2000, "DataSprzedazy"));
                UpdateCommand.Parameters.Add(new SqlParameter("TypDokumentu", SqlDbType.VarChar, 2000, "TypDokumentu"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_01", SqlDbType.VarChar, 2000, "GTU_01"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_02", SqlDbType.VarChar, 2000, "GTU_02"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_03", SqlDbType.VarChar, 2000, "GTU_03"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_04", SqlDbType.VarChar, 2000, "GTU_04"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_05", SqlDbType.VarChar, 2000, "GTU_05"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_06", SqlDbType.VarChar, 2000, "GTU_06"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_07", SqlDbType.VarChar, 2000, "GTU_07"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_08", SqlDbType.VarChar, 2000, "GTU_08"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_09", SqlDbType.VarChar, 2000, "GTU_09"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_10", SqlDbType.VarChar, 2000, "GTU_10"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_11", SqlDbType.VarChar, 2000, "GTU_11"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_12", SqlDbType.VarChar, 2000, "GTU_12"));
                UpdateCommand.Parameters.Add(new SqlParameter("GTU_13", SqlDbType.VarChar, 2000, "GTU_13"));
                UpdateCommand.Parameters.Add(new SqlParameter("SW", SqlDbType.VarChar, 2000, "SW"));
                UpdateCommand.Parameters.Add(new SqlParameter("EE", SqlDbType.VarChar, 2000, "EE"));
                UpdateCommand.Parameters.Add(new SqlParameter("TP", SqlDbType.VarChar, 2000, "TP"));
                UpdateCommand.Parameters.Add(new SqlParameter("TT_WNT", SqlDbType.VarChar, 2000, "TT_WNT"));
                UpdateCommand.Parameters.Add(new SqlParameter("TT_D", SqlDbType.VarChar, 2000, "TT_D"));
                UpdateCommand.Parameters.Add(new SqlParameter("MR_T", SqlDbType.VarChar, 2000, "MR_T"));
                UpdateCommand.Parameters.Add(new SqlParameter("MR_UZ", SqlDbType.VarChar, 2000, "MR_UZ"));
                UpdateCommand.Parameters.Add(new SqlParameter("I_42", SqlDbType.VarChar, 2000, "I_42"));
                UpdateCommand.Parameters.Add(new SqlParameter("I_63", SqlDbType.VarChar, 2000, "I_63"));
                UpdateCommand.Parameters.Add(new SqlParameter("B_SPV", SqlDbType.VarChar, 2000, "B_SPV"));
                UpdateCommand.Parameters.Add(new SqlParameter("B_SPV_DOSTAWA", SqlDbType.VarChar, 2000, "B_SPV_DOSTAWA"));
                UpdateCommand.Parameters.Add(new SqlParameter("B_MPV_PROWIZJA", SqlDbType.VarChar, 2000, "B_MPV_PROWIZJA"));
                UpdateCommand.Parameters.Add(new SqlParameter("MPP", SqlDbType.VarChar, 2000, "MPP"));
                UpdateCommand.Parameters.Add(new SqlParameter("@KorektaPodstawyOpodt", SqlDbType.VarChar, 2000, "KorektaPodstawyOpodt"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_10", SqlDbType.VarChar, 2000, "K_10"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_11", SqlDbType.VarChar, 2000, "K_11"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_12", SqlDbType.VarChar, 2000, "K_12"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_13", SqlDbType.VarChar, 2000, "K_13"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_14", SqlDbType.VarChar, 2000, "K_14"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_15", SqlDbType.VarChar, 2000, "K_15"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_16", SqlDbType.VarChar, 2000, "K_16"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_17", SqlDbType.VarChar, 2000, "K_17"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_18", SqlDbType.VarChar, 2000, "K_18"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_19", SqlDbType.VarChar, 2000, "K_19"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_20", SqlDbType.VarChar, 2000, "K_20"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_21", SqlDbType.VarChar, 2000, "K_21"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_22", SqlDbType.VarChar, 2000, "K_22"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_23", SqlDbType.VarChar, 2000, "K_23"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_24", SqlDbType.VarChar, 2000, "K_24"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_25", SqlDbType.VarChar, 2000, "K_25"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_26", SqlDbType.VarChar, 2000, "K_26"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_27", SqlDbType.VarChar, 2000, "K_27"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_28", SqlDbType.VarChar, 2000, "K_28"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_29", SqlDbType.VarChar, 2000, "K_29"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_30", SqlDbType.VarChar, 2000, "K_30"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_31", SqlDbType.VarChar, 2000, "K_31"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_32", SqlDbType.VarChar, 2000, "K_32"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_33", SqlDbType.VarChar, 2000, "K_33"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_34", SqlDbType.VarChar, 2000, "K_34"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_35", SqlDbType.VarChar, 2000, "K_35"));
                UpdateCommand.Parameters.Add(new SqlParameter("K_36", SqlDbType.VarChar, 2000, "K_36"));
                UpdateCommand.Parameters.Add(new SqlParameter("@SprzedazVAT_Marza", SqlDbType.VarChar, 2000, "SprzedazVAT_Marza"));
                UpdateCommand.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 2000, "IdNaglowka"));
                UpdateCommand.Parameters.Add(new SqlParameter("@Sciezka", SqlDbType.VarChar, 2000, "Sciezka"));
                // This key parameter uses DataRowVersion.Original, so the WHERE clause matches the
                // row's Id as it was loaded, even if the Id cell was edited in the grid since
                // then. It is typed Int with size 4, unlike the string parameters above.
                UpdateCommand.Parameters.Add(new SqlParameter("@Original_Id", SqlDbType.Int, 4, ParameterDirection.Input, false, 0, 0, "Id", DataRowVersion.Original, null));

                // Connects using the current connection string from BaseData. The connection is
                // never opened here; DbDataAdapter.Update opens a closed connection for the call
                // and closes it again afterwards.
                UpdateCommand.Connection = new SqlConnection(BaseData.CurrCnnStr);
                SDA.UpdateCommand = UpdateCommand;

                SqlCommand DeleteCommand = new SqlCommand();
                SDA.DeleteCommand = DeleteCommand;
                string TestSql = BaseData.DajZapytanieZCMD(UpdateCommand);
                // Update walks the rows of the "Sprzedaz" table and runs the UPDATE once for each
                // Modified row, skipping unchanged rows. For example, one edited row sends one
                // statement. After each successful row the adapter accepts its changes, so
                // pressing Return again without edits sends nothing. A SQL error is not caught
                // here and leaves the handler as an exception.
                SDA.Update(DS, "Sprzedaz");
               
            }
        }

        /// <summary>
        /// Same save path as the sales grid, aimed at tbl_V7_Zakup and the DataSet table "Zakup".
        /// Only the Return key triggers it.
        /// </summary>
        private void gridEX_V7_Zakup_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.KeyCode == Keys.Return)
            {
                // Pushes the pending cell edit into the DataSet before saving, for the same reason
                // as in the sales handler.
                gridEX_V7_Zakup.UpdateData();
                string filter = "";
                string Id = gridEX_V7_Zakup.CurrentRow.Cells["id"].Text;

                SqlDataAdapter SDA = new SqlDataAdapter();
                // The purchase grid must also be bound to a DataSet that contains a "Zakup" table,
                // or the cast or the later Update fails.
                DataSet DS = (DataSet)gridEX_V7_Zakup.DataSource;

                SqlCommand InsertCommand = new SqlCommand();
                SDA.InsertCommand = InsertCommand;
                SqlCommand UpdateCommand = new SqlCommand();


                // Like the sales statement, this text sets dateformat ymd and replaces a comma
                // decimal in the amount strings with a dot before the server converts them.
                filter = @"set dateformat ymd UPDATE [dbo].[tbl_V7_Zakup]
   SET [LpZakupu] =				@LpZakupu
      ,[KodKrajuNadaniaTIN] =   @KodKrajuNadaniaTIN
      ,[NrDostawcy] =			@NrDostawcy
      ,[NazwaDostawcy] =	    @NazwaDostawcy
      ,[DowodZakupu] =			@DowodZakupu
      ,[DataZakupu] =			@DataZakupu
      ,[DataWplywu] =			@DataWplywu
      ,[DokumentZakupu] =		@DokumentZakupu
      ,[MPP] =					@MPP
      ,[IMP] =					@IMP
      ,[K_40] =					replace(@K_40,',','.')
      ,[K_41] =					replace(@K_41,',','.')
      ,[K_42] =					replace(@K_42,',','.')
      ,[K_43] =					replace(@K_43,',','.')
      ,[K_44] =					replace(@K_44,',','.')
      ,[K_45] =					replace(@K_45,',','.')
      ,[K_46] =					replace(@K_46,',','.')
      ,[K_47] =					replace(@K_47,',','.')
      ,[ZakupVAT_Marza] =		replace(@ZakupVAT_Marza,',','.')
      ,[IdNaglowka] =			@IdNaglowka
      ,[Okres] =				@Okres
      ,[Sciezka] =				@Sciezka
                     WHERE Id = @Original_Id";



                // Every placeholder here carries the @ prefix and has a matching column mapping.
                // Besides the amounts and document fields, this statement also writes Okres and
                // Sciezka.
                UpdateCommand.CommandText = filter;
                UpdateCommand.Parameters.Add(new SqlParameter("@LpZakupu", SqlDbType.VarChar, 2000, "LpZakupu"));
                UpdateCommand.Parameters.Add(new SqlParameter("@KodKrajuNadaniaTIN", SqlDbType.VarChar, 2000, "KodKrajuNadaniaTIN"));
                UpdateCommand.Parameters.Add(new SqlParameter("@NrDostawcy", SqlDbType.VarChar, 2000, "NrDostawcy"));
                UpdateCommand.Parameters.Add(new SqlParameter("@NazwaDostawcy", SqlDbType.VarChar, 2000, "NazwaDostawcy"));
                UpdateCommand.Parameters.Add(new SqlParameter("@DowodZakupu", SqlDbType.VarChar, 2000, "DowodZakupu"));
                UpdateCommand.Parameters.Add(new SqlParameter("@DataZakupu", SqlDbType.VarChar, 2000, "DataZakupu"));
                UpdateCommand.Parameters.Add(new SqlParameter("@DataWplywu", SqlDbType.VarChar, 2000, "DataWplywu"));
                UpdateCommand.Parameters.Add(new SqlParameter("@DokumentZakupu", SqlDbType.VarChar, 2000, "DokumentZakupu"));
                UpdateCommand.Parameters.Add(new SqlParameter("@MPP", SqlDbType.VarChar, 2000, "MPP"));
                UpdateCommand.Parameters.Add(new SqlParameter("@IMP", SqlDbType.VarChar, 2000, "IMP"));
                UpdateCommand.Parameters.Add(new SqlParameter("@K_40", SqlDbType.VarChar, 2000, "K_40"));
                UpdateCommand.Parameters.Add(new SqlParameter("@K_41", SqlDbType.VarChar, 2000, "K_41"));
                UpdateCommand.Parameters.Add(new SqlParameter("@K_42", SqlDbType.VarChar, 2000, "K_42"));
                UpdateCommand.Parameters.Add(new SqlParameter("@K_43", SqlDbType.VarChar, 2000, "K_43"));
                UpdateCommand.Parameters.Add(new SqlParameter("@K_44", SqlDbType.VarChar, 2000, "K_44"));
                UpdateCommand.Parameters.Add(new SqlParameter("@K_45", SqlDbType.VarChar, 2000, "K_45"));
                UpdateCommand.Parameters.Add(new SqlParameter("@K_46", SqlDbType.VarChar, 2000, "K_46"));
                UpdateCommand.Parameters.Add(new SqlParameter("@K_47", SqlDbType.VarChar, 2000, "K_47"));
                UpdateCommand.Parameters.Add(new SqlParameter("@ZakupVAT_Marza", SqlDbType.VarChar, 2000, "ZakupVAT_Marza"));
                UpdateCommand.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 2000, "IdNaglowka"));
                UpdateCommand.Parameters.Add(new SqlParameter("@Okres", SqlDbType.VarChar, 2000, "Okres"));
                UpdateCommand.Parameters.Add(new SqlParameter("@Sciezka", SqlDbType.VarChar, 2000, "Sciezka"));
                // Holds the row's Id as originally loaded, taken from DataRowVersion.Original, so
                // that the UPDATE targets the same database row after any edits.
                UpdateCommand.Parameters.Add(new SqlParameter("@Original_Id", SqlDbType.Int, 4, ParameterDirection.Input, false, 0, 0, "Id", DataRowVersion.Original, null));

                // Builds a new connection for each Return press; Update opens it for the call and
                // closes it afterwards.
                UpdateCommand.Connection = new SqlConnection(BaseData.CurrCnnStr);
                SDA.UpdateCommand = UpdateCommand;

                SqlCommand DeleteCommand = new SqlCommand();
                SDA.DeleteCommand = DeleteCommand;
                string TestSql = BaseData.DajZapytanieZCMD(UpdateCommand);
                // Sends one UPDATE for each Modified row in "Zakup" and accepts that row's changes
                // on success. Rows that are added or deleted would go to the empty insert or
                // delete commands set above.
                SDA.Update(DS, "Zakup");
               
            }

        }

        /// <summary>
        /// Any double-click in the purchase grid turns on selection for all root-table columns. The
        /// setting stays on the grid afterwards, and repeated double-clicks only set the same
        /// values again.
        /// </summary>
        private void gridEX_V7_Zakup_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            foreach (Janus.Windows.GridEX.GridEXColumn column in gridEX_V7_Zakup.RootTable.Columns)
            {
                
                column.Selectable = true;
                // AllCells lets any cell of the column be selected, not only some of them.
                column.SelectableCells = SelectableCells.AllCells;
            }
        }

        /// <summary>
        /// Because these fields are static, their values are shared by every frm_Lista instance,
        /// not held per form. The current type starts as JPK_VAT and the V7 variant starts as M2
        /// until a handler changes them.
        /// </summary>
        private static TypyJPK tp_TypJPK = TypyJPK.JPK_VAT;
        private static Typ_JPK_V7 tp_TypJPK_V7 = Typ_JPK_V7.M2;



        /// <summary>
        /// Switches the list to VAT_UE documents: it restyles the type buttons, stores the new
        /// type, reloads the list, updates the main form's panel and menu caption, and sets column
        /// visibility.
        /// </summary>
        private void cmd_JPK_VAT_UE_Click(object sender, EventArgs e)
        {

            // Four of the type buttons get the Office2007 style, while cmd_JPK_KR gets Office2010.
            cmd_JPK_V7.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            cmd_JPK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            cmd_JPK_FA.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            cmd_JPK_MAG.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            cmd_JPK_KR.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;

            // Storing VAT_UE in the static field changes the current type for every open instance
            // of this form. The field is set before the reload and before the menu caption is
            // built.
            tp_TypJPK = TypyJPK.VAT_UE;
            // The reload is passed the current checked states of chk_scalone and chk_Wyslane, so
            // those filters carry over into the new list.
            WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            BaseData.frm_main_static.UstawPanelTYPJPK("VAT_UE");
            // The caption is "Plik " followed by the string form of whatever PobierzTYPJPK returns
            // after the type was set above.
            mnu_PlikJPK.Text = "Plik " + PobierzTYPJPK().ToString();
            // For this type the list shows year, month and default currency, and hides quarter,
            // the declaration form code and variant, and all V7_ columns. Each column is looked up
            // by its name in the root table.
            gridEXLista.RootTable.Columns["Rok"].Visible = true;
            gridEXLista.RootTable.Columns["Miesiac"].Visible = true;
            gridEXLista.RootTable.Columns["Kwartal"].Visible = false;
            gridEXLista.RootTable.Columns["KodFormularzaDekl"].Visible = false;
            gridEXLista.RootTable.Columns["V7_KodSystemowy"].Visible = false;
            gridEXLista.RootTable.Columns["V7_RodzajZobowiazania"].Visible = false;
            gridEXLista.RootTable.Columns["V7_KodPodatku"].Visible = false;
            gridEXLista.RootTable.Columns["V7_WersjaSchemy"].Visible = false;
            gridEXLista.RootTable.Columns["WariantFormularzaDekl"].Visible = false;
            gridEXLista.RootTable.Columns["DomyslnyKodWaluty"].Visible = true;
        }
    }


}
