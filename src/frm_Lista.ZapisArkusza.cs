/*
 * Copies the rows that the form holds in the DataSet _Ds for the selected JPK type into SQL Server
 * tables, and reports whether that worked. For each source table present, ZapiszArkusz opens a
 * connection, builds a parameterized INSERT whose parameters are bound by source column to the
 * DataTable, hands the adapter and table name to ProgressWyswietl, runs SqlDataAdapter.Update,
 * then empties the DataTable and closes the connection. The invoice and journal paths first push
 * detail rows into a session temp table #sm on one open connection. They then read those rows back
 * grouped into a second DataTable with Fill, mark them Added and insert them into the target
 * table. The V7 path ends by passing the collected header ids to BaseData.Oblicz_V7M_Deklaracja,
 * and the finally block calls the main form's UstawBramka and hides its progress bar whatever the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace JPK {
	public partial class frm_Lista: System.Windows.Forms.Form {
		/// <summary>
		/// Returns true only when the branch for tp_TypJPK finishes without an exception. A failure
		/// anywhere, including the rethrow from the journal grouping, lands in the outer catch and
		/// gives false. The four branches are separate if statements, but each compares tp_TypJPK
		/// with a different value, so at most one runs. A type that matches none of them gives true
		/// with nothing written.
		/// </summary>
		private bool ZapiszArkusz () {
			// The single try around all branches means one failing table stops the rest. Tables
			// already written and cleared before the failure stay written.
			try {
				{
					// sql is reused in every block: it first holds the adapter's select text, then
					// is overwritten with the INSERT text that the command uses.
					string sql = "";
					#region JPK_V7
					// V7 writes sales, purchases and the declaration to their tables, then
					// recalculates the declaration for every header id met in sales or purchases.
					if (tp_TypJPK == TypyJPK.JPK_V7) {
						
						// Distinct IdNaglowka values, kept as strings, from both Sprzedaz and
						// Zakup. For rows with ids 5, 5 and 7 it ends as "5", "7". It stays empty
						// when neither table exists, and it is the only input handed to the
						// recalculation at the end of this branch.
						List<string> lstNaglowkiMC = new List<string>();
						if (_Ds.Tables["Sprzedaz"] != null) {
							foreach (DataRow dr in _Ds.Tables["Sprzedaz"].Rows) {
								// A DBNull id becomes an empty string and is kept as one more
								// entry. The table must have an IdNaglowka column, or the indexer
								// throws and the whole save returns false.
								string tmpNaglowek = dr["IdNaglowka"]?.ToString();
								if (!lstNaglowkiMC.Contains(tmpNaglowek))
									lstNaglowkiMC.Add(tmpNaglowek);
							}							
							// Only Update is called on this adapter, and Update uses InsertCommand
							// for new rows, so this select is not executed in this block.
							sql = "Select * from dbo.tbl_v7_Sprzedaz where id = 0";
							// The adapter gets its own connection string, while the insert command
							// is tied to cnn below. That command's connection is the one the rows
							// actually travel over.
							SqlDataAdapter adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
							// cnn is opened before Update, so the adapter finds it open and leaves
							// it open for all rows instead of opening and closing it itself. The
							// explicit Close after the rows are cleared ends it.
							cnn.Open();
							// Every @name in the VALUES list needs a matching parameter in
							// cmd.Parameters, or the server rejects the insert. Columns left out
							// of this list get whatever the table's defaults give them.
							sql = @"INSERT INTO tbl_v7_Sprzedaz (LpSprzedazy,KodKrajuNadaniaTin, NrKontrahenta,  NazwaKontrahenta,  DowodSprzedazy,  DataWystawienia,  DataSprzedazy, TypDokumentu, GTU_01, GTU_02, GTU_03, GTU_04, GTU_05, GTU_06, GTU_07, GTU_08, GTU_09, GTU_10, GTU_11, GTU_12, GTU_13,  SW, EE, TP, TT_WNT, MR_T, MR_UZ, I_42, I_63, B_SPV, B_SPV_DOSTAWA, B_MPV_PROWIZJA, MPP, KorektaPodstawyOpodt, K_10, K_11,  K_12,  K_13,  K_14,  K_15,  K_16,  K_17,  K_18,  K_19,  K_20,  K_21,  K_22,  K_23,  K_24,  K_25,  K_26,  K_27,  K_28,  K_29,  K_30,  K_31,  K_32,  K_33,  K_34,  K_35,  K_36,SprzedazVAT_Marza, WSTO_EE, IED, TerminPlatnosci, DataZaplaty, IdNaglowka ,Okres,Sciezka )VALUES(@LpSprzedazy,@KodKrajuNadaniaTin, @NrKontrahenta, @NazwaKontrahenta, @DowodSprzedazy, @DataWystawienia, @DataSprzedazy,@TypDokumentu, @GTU_01, @GTU_02, @GTU_03, @GTU_04, @GTU_05, @GTU_06, @GTU_07, @GTU_08, @GTU_09, @GTU_10, @GTU_11, @GTU_12, @GTU_13,  @SW, @EE, @TP, @TT_WNT, @MR_T, @MR_UZ, @I_42, @I_63, @B_SPV, @B_SPV_DOSTAWA, @B_MPV_PROWIZJA, @MPP, @KorektaPodstawyOpodt, @K_10, @K_11, @K_12, @K_13, @K_14, @K_15, @K_16, @K_17, @K_18, @K_19, @K_20, @K_21, @K_22, @K_23, @K_24, @K_25, @K_26, @K_27, @K_28, @K_29, @K_30, @K_31, @K_32, @K_33, @K_34, @K_35, @K_36,@SprzedazVAT_Marza, @WSTO_EE, @IED, @TerminPlatnosci, @DataZaplaty,  @IdNaglowka,@Okres,@Sciezka ) ";
							SqlCommand cmd = new SqlCommand(sql, cnn);
							
							// The fourth argument is the source column. For each row, Update reads
							// the value of the DataTable column with that name into the parameter,
							// and throws if the table lacks that column. For VarChar parameters
							// the size is the most data sent, so a longer value is cut to that
							// length, e.g. an 18-character LpSprzedazy to 14.
							cmd.Parameters.Add(new SqlParameter("@LpSprzedazy", SqlDbType.VarChar, 14, "LpSprzedazy"));
							cmd.Parameters.Add(new SqlParameter("@KodKrajuNadaniaTin", SqlDbType.VarChar, 140, "KodKrajuNadaniaTin"));
							cmd.Parameters.Add(new SqlParameter("@NrKontrahenta", SqlDbType.VarChar, 20, "NrKontrahenta"));
							cmd.Parameters.Add(new SqlParameter("@NazwaKontrahenta", SqlDbType.VarChar, 256, "NazwaKontrahenta"));
							cmd.Parameters.Add(new SqlParameter("@DowodSprzedazy", SqlDbType.VarChar, 256, "DowodSprzedazy"));
							cmd.Parameters.Add(new SqlParameter("@DataWystawienia", SqlDbType.DateTime, 8, "DataWystawienia"));
							cmd.Parameters.Add(new SqlParameter("@DataSprzedazy", SqlDbType.DateTime, 8, "DataSprzedazy"));
							// IdNaglowka is sent as Int here, so the source value must convert to
							// an integer.
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.Int, 4, "IdNaglowka"));
							cmd.Parameters.Add(new SqlParameter("@Okres", SqlDbType.VarChar, 100, "Okres"));
							cmd.Parameters.Add(new SqlParameter("@Sciezka", SqlDbType.VarChar, 100, "Sciezka"));
							
							cmd.Parameters.Add(new SqlParameter("@TypDokumentu", SqlDbType.VarChar, 100, "TypDokumentu"));
							cmd.Parameters.Add(new SqlParameter("@GTU_01", SqlDbType.VarChar, 100, "GTU_01"));
							cmd.Parameters.Add(new SqlParameter("@GTU_02", SqlDbType.VarChar, 100, "GTU_02"));
							cmd.Parameters.Add(new SqlParameter("@GTU_03", SqlDbType.VarChar, 100, "GTU_03"));
							cmd.Parameters.Add(new SqlParameter("@GTU_04", SqlDbType.VarChar, 100, "GTU_04"));
							cmd.Parameters.Add(new SqlParameter("@GTU_05", SqlDbType.VarChar, 100, "GTU_05"));
							cmd.Parameters.Add(new SqlParameter("@GTU_06", SqlDbType.VarChar, 100, "GTU_06"));
							cmd.Parameters.Add(new SqlParameter("@GTU_07", SqlDbType.VarChar, 100, "GTU_07"));
							cmd.Parameters.Add(new SqlParameter("@GTU_08", SqlDbType.VarChar, 100, "GTU_08"));
							cmd.Parameters.Add(new SqlParameter("@GTU_09", SqlDbType.VarChar, 100, "GTU_09"));
							cmd.Parameters.Add(new SqlParameter("@GTU_10", SqlDbType.VarChar, 100, "GTU_10"));
							cmd.Parameters.Add(new SqlParameter("@GTU_11", SqlDbType.VarChar, 100, "GTU_11"));
							cmd.Parameters.Add(new SqlParameter("@GTU_12", SqlDbType.VarChar, 100, "GTU_12"));
							cmd.Parameters.Add(new SqlParameter("@GTU_13", SqlDbType.VarChar, 100, "GTU_13"));
							cmd.Parameters.Add(new SqlParameter("@SW", SqlDbType.VarChar, 100, "SW"));
							cmd.Parameters.Add(new SqlParameter("@EE", SqlDbType.VarChar, 100, "EE"));
							cmd.Parameters.Add(new SqlParameter("@TP", SqlDbType.VarChar, 100, "TP"));
							cmd.Parameters.Add(new SqlParameter("@TT_WNT", SqlDbType.VarChar, 100, "TT_WNT"));
							cmd.Parameters.Add(new SqlParameter("@TT_D", SqlDbType.VarChar, 100, "TT_D"));
							cmd.Parameters.Add(new SqlParameter("@MR_T", SqlDbType.VarChar, 100, "MR_T"));
							cmd.Parameters.Add(new SqlParameter("@MR_UZ", SqlDbType.VarChar, 100, "MR_UZ"));
							cmd.Parameters.Add(new SqlParameter("@I_42", SqlDbType.VarChar, 100, "I_42"));
							cmd.Parameters.Add(new SqlParameter("@I_63", SqlDbType.VarChar, 100, "I_63"));
							cmd.Parameters.Add(new SqlParameter("@B_SPV", SqlDbType.VarChar, 100, "B_SPV"));
							cmd.Parameters.Add(new SqlParameter("@B_SPV_DOSTAWA", SqlDbType.VarChar, 100, "B_SPV_DOSTAWA"));
							cmd.Parameters.Add(new SqlParameter("@B_MPV_PROWIZJA", SqlDbType.VarChar, 100, "B_MPV_PROWIZJA"));
							cmd.Parameters.Add(new SqlParameter("@MPP", SqlDbType.VarChar, 100, "MPP"));
							
							cmd.Parameters.Add(new SqlParameter("@KorektaPodstawyOpodt", SqlDbType.VarChar, 100, "KorektaPodstawyOpodt"));
							cmd.Parameters.Add(new SqlParameter("@SprzedazVAT_Marza", SqlDbType.VarChar, 100, "SprzedazVAT_Marza"));
							cmd.Parameters.Add(new SqlParameter("@WSTO_EE", SqlDbType.VarChar, 100, "WSTO_EE"));
							cmd.Parameters.Add(new SqlParameter("@IED", SqlDbType.VarChar, 100, "IED"));
							cmd.Parameters.Add(new SqlParameter("@TerminPlatnosci", SqlDbType.DateTime, 8, "TerminPlatnosci"));
							cmd.Parameters.Add(new SqlParameter("@DataZaplaty", SqlDbType.DateTime, 8, "DataZaplaty"));
							
							// i runs from 10 to 36 inclusive, adding the 27 money parameters @K_10
							// to @K_36 that the INSERT lists. Changing the bounds means changing
							// the column list above to match.
							for (int i = 10; i < 37; i++)
								cmd.Parameters.Add(new SqlParameter("@K_" + i.ToString(), SqlDbType.Money, 8, "K_" + i.ToString()));
							
							// Update sends this command once per row whose RowState is Added.
							// Unchanged rows are skipped. A Modified or Deleted row throws,
							// because no update or delete command is set.
							adapter.InsertCommand = cmd;
							// Called before Update with the same adapter and table name as every
							// other block.
							ProgressWyswietl(adapter, "Sprzedaz");
							// Rows go one INSERT each. At the first row the server rejects, Update
							// throws, the rows inserted before it remain in the table, and the
							// outer catch returns false.
							adapter.Update(_Ds, "Sprzedaz");
							// Runs only after a successful Update. The rows are cleared but the
							// table stays, so a later call on the same DataSet finds it non-null
							// and empty and inserts nothing again.
							_Ds.Tables["Sprzedaz"].Rows.Clear();
							cnn.Close();
						}
					 // Same pattern for purchases. Its ids join the same list, so the
					 // recalculation covers headers that appear in either table.
					 if (_Ds.Tables["Zakup"] != null) {
							foreach (DataRow dr in _Ds.Tables["Zakup"].Rows) {
								string tmpNaglowek = dr["IdNaglowka"]?.ToString();
								if (!lstNaglowkiMC.Contains(tmpNaglowek))
									lstNaglowkiMC.Add(tmpNaglowek);
							}							
							sql = "";
							sql = "Select * from dbo.tbl_v7_Zakup where id = 0";
							SqlDataAdapter adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
							cnn.Open();
							
							// The 22 columns here pair one to one with the 22 parameters added
							// below, in any order, since binding is by name.
							sql = @"INSERT INTO tbl_v7_Zakup ( LpZakupu,KodKrajuNadaniaTIN, NrDostawcy,  NazwaDostawcy,   DowodZakupu,  DataZakupu,  DataWplywu,DokumentZakupu,MPP,IMP, K_40,K_41,K_42, K_43,  K_44,  K_45,  K_46,  K_47,ZakupVAT_Marza, IdNaglowka,Okres,Sciezka ) VALUES (@LpZakupu,@KodKrajuNadaniaTIN, @NrDostawcy, @NazwaDostawcy, @DowodZakupu, @DataZakupu, @DataWplywu,@DokumentZakupu,@MPP,@IMP, @K_40, @K_41, @K_42, @K_43, @K_44, @K_45, @K_46, @K_47,@ZakupVAT_Marza ,@IdNaglowka,@Okres,@Sciezka) ";
							SqlCommand cmd = new SqlCommand(sql, cnn);
							cmd.Parameters.Add(new SqlParameter("@LpZakupu", SqlDbType.VarChar, 14, "LpZakupu"));
							cmd.Parameters.Add(new SqlParameter("@NrDostawcy", SqlDbType.VarChar, 20, "NrDostawcy"));
							cmd.Parameters.Add(new SqlParameter("@NazwaDostawcy", SqlDbType.VarChar, 256, "NazwaDostawcy"));
							cmd.Parameters.Add(new SqlParameter("@DowodZakupu", SqlDbType.VarChar, 256, "DowodZakupu"));
							cmd.Parameters.Add(new SqlParameter("@DataZakupu", SqlDbType.DateTime, 8, "DataZakupu"));
							cmd.Parameters.Add(new SqlParameter("@DataWplywu", SqlDbType.DateTime, 8, "DataWplywu"));
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.Int, 4, "IdNaglowka"));
							cmd.Parameters.Add(new SqlParameter("@Okres", SqlDbType.VarChar, 100, "Okres"));
							cmd.Parameters.Add(new SqlParameter("@Sciezka", SqlDbType.VarChar, 100, "Sciezka"));

							cmd.Parameters.Add(new SqlParameter("@KodKrajuNadaniaTIN", SqlDbType.VarChar, 100, "KodKrajuNadaniaTIN"));
							cmd.Parameters.Add(new SqlParameter("@DokumentZakupu", SqlDbType.VarChar, 300, "DokumentZakupu"));
							cmd.Parameters.Add(new SqlParameter("@MPP", SqlDbType.VarChar, 100, "MPP"));
							cmd.Parameters.Add(new SqlParameter("@IMP", SqlDbType.VarChar, 100, "IMP"));
							
							// ZakupVAT_Marza is bound as Money, so its source value must convert
							// to a number.
							cmd.Parameters.Add(new SqlParameter("@ZakupVAT_Marza", SqlDbType.Money, 8, "ZakupVAT_Marza"));
							// i runs from 40 to 47, giving the eight money parameters @K_40 to
							// @K_47 used in the INSERT.
							for (int i = 40; i < 48; i++)
								cmd.Parameters.Add(new SqlParameter("@K_" + i.ToString(), SqlDbType.Money, 8, "K_" + i.ToString()));
							
							
							// Same Update, clear and close sequence as for sales, on this block's
							// own connection.
							adapter.InsertCommand = cmd;
							ProgressWyswietl(adapter, "Zakup");
							adapter.Update(_Ds, "Zakup");
							_Ds.Tables["Zakup"].Rows.Clear();
							cnn.Close();
						}
						 // The declaration block does not add to lstNaglowkiMC, so its own header
						 // ids reach the recalculation only if sales or purchases use them too.
						 if (_Ds.Tables["Deklaracja"] != null){
							sql = "";
											sql = "Select * from dbo.tbl_v7_Deklaracja where id = 0";
						SqlDataAdapter adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
							// The delete below is keyed on iIdNaglowkaGlobal, a form-level value,
							// and not on the IdNaglowka values of the rows about to be inserted.
							// It runs before the inserts, so the new rows follow it.
							cnn.Open();
							//czyszczę poprzedni okres bo wymagana jest jedna deklaracja na miesiąc
							
							var komenda = BaseData.DajWartosc("delete from  [tbl_V7_Deklaracja] where IdNaglowka = " + iIdNaglowkaGlobal.ToString());
							
							// Fields P_10 to P_69 plus P_ORDZU, P_540, P_560, P_660 and the three
							// bookkeeping columns. P_540 and the others after P_ORDZU fall outside
							// the loop below and are added by hand.
							sql = @"INSERT INTO tbl_v7_Deklaracja (  P_10, P_11, P_12, P_13, P_14, P_15, P_16, P_17, P_18, P_19, P_20, P_21, P_22, P_23, P_24, P_25, P_26, P_27, P_28, P_29, P_30, P_31, P_32, P_33, P_34, P_35, P_36, P_37, P_38, P_39, P_40, P_41, P_42, P_43, P_44, P_45, P_46, P_47, P_48, P_49, P_50, P_51, P_52, P_53, P_54, P_55, P_56, P_57, P_58, P_59, P_60, P_61, P_62, P_63, P_64, P_65, P_66, P_67, P_68, P_69, P_ORDZU, IdNaglowka, P_540, P_560, P_660, Okres, Sciezka ) VALUES ( @P_10, @P_11, @P_12, @P_13, @P_14, @P_15, @P_16, @P_17, @P_18, @P_19, @P_20, @P_21, @P_22, @P_23, @P_24, @P_25, @P_26, @P_27, @P_28, @P_29, @P_30, @P_31, @P_32, @P_33, @P_34, @P_35, @P_36, @P_37, @P_38, @P_39, @P_40, @P_41, @P_42, @P_43, @P_44, @P_45, @P_46, @P_47, @P_48, @P_49, @P_50, @P_51, @P_52, @P_53, @P_54, @P_55, @P_56, @P_57, @P_58, @P_59, @P_60, @P_61, @P_62, @P_63, @P_64, @P_65, @P_66, @P_67, @P_68, @P_69, @P_ORDZU, @IdNaglowka, @P_540, @P_560, @P_660, @Okres, @Sciezka) ";
							SqlCommand cmd = new SqlCommand(sql, cnn);
							
							// These seven are all VarChar of size 1000, including IdNaglowka. The
							// server converts the text to the column's type, so it must be
							// convertible.
							cmd.Parameters.Add(new SqlParameter("@P_ORDZU", SqlDbType.VarChar, 1000, "P_ORDZU"));
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 1000, "IdNaglowka"));
							cmd.Parameters.Add(new SqlParameter("@Okres", SqlDbType.VarChar, 1000, "Okres"));
							cmd.Parameters.Add(new SqlParameter("@Sciezka", SqlDbType.VarChar, 1000, "Sciezka"));
							cmd.Parameters.Add(new SqlParameter("@P_540", SqlDbType.VarChar, 1000, "P_540"));
							cmd.Parameters.Add(new SqlParameter("@P_560", SqlDbType.VarChar, 1000, "P_560"));
							cmd.Parameters.Add(new SqlParameter("@P_660", SqlDbType.VarChar, 1000, "P_660"));
							// i runs from 10 to 69 inclusive, giving the 60 money parameters @P_10
							// to @P_69.
							for (int i = 10; i < 70; i++)
								cmd.Parameters.Add(new SqlParameter("@P_" + i.ToString(), SqlDbType.Money, 8, "P_" + i.ToString()));
							
							// Same Update, clear and close sequence as the two tables above.
							adapter.InsertCommand = cmd;
							ProgressWyswietl(adapter, "Deklaracja");
							adapter.Update(_Ds, "Deklaracja");
							_Ds.Tables["Deklaracja"].Rows.Clear();
							cnn.Close();
						}
						//Przeliczam sprzedaż i zakup (na wszelki wypadek)
            BaseData.Oblicz_V7M_Deklaracja(lstNaglowkiMC, 2);
            // Reached only after all three present tables were written without an exception. Both
            // calls receive the same list of header ids and the same second argument, 2.
            BaseData.Oblicz_V7M_Deklaracja(lstNaglowkiMC, 2);
					}
					#endregion
					#region JPK_VAT - Starczy informacyjnie
					// Same pattern as V7 for the non-V7 tables tbl_Sprzedaz and tbl_Zakup, with
					// address columns and without the declaration or the recalculation.
					if (tp_TypJPK == TypyJPK.JPK_VAT) {
						if (_Ds.Tables["Sprzedaz"] != null) {
							sql = "";
							sql = "Select * from dbo.tbl_Sprzedaz where id = 0";
							SqlDataAdapter adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
							cnn.Open();
							// The column list ends at K_39 and includes AdresKontrahenta, which
							// the V7 sales insert does not have.
							sql = @"INSERT INTO tbl_Sprzedaz (LpSprzedazy, NrKontrahenta,  NazwaKontrahenta,  AdresKontrahenta,  DowodSprzedazy,  DataWystawienia,  DataSprzedazy,  K_10,  K_11,  K_12,  K_13,  K_14,  K_15,  K_16,  K_17,  K_18,  K_19,  K_20,  K_21,  K_22,  K_23,  K_24,  K_25,  K_26,  K_27,  K_28,  K_29,  K_30,  K_31,  K_32,  K_33,  K_34,  K_35,  K_36,  K_37,  K_38,  K_39, IdNaglowka ,Okres,Sciezka )VALUES(@LpSprzedazy, @NrKontrahenta, @NazwaKontrahenta, @AdresKontrahenta, @DowodSprzedazy, @DataWystawienia, @DataSprzedazy, @K_10, @K_11, @K_12, @K_13, @K_14, @K_15, @K_16, @K_17, @K_18, @K_19, @K_20, @K_21, @K_22, @K_23, @K_24, @K_25, @K_26, @K_27, @K_28, @K_29, @K_30, @K_31, @K_32, @K_33, @K_34, @K_35, @K_36, @K_37, @K_38, @K_39, @IdNaglowka,@Okres,@Sciezka ) ";
							SqlCommand cmd = new SqlCommand(sql, cnn);
							cmd.Parameters.Add(new SqlParameter("@LpSprzedazy", SqlDbType.VarChar, 14, "LpSprzedazy"));
							cmd.Parameters.Add(new SqlParameter("@NrKontrahenta", SqlDbType.VarChar, 20, "NrKontrahenta"));
							cmd.Parameters.Add(new SqlParameter("@NazwaKontrahenta", SqlDbType.VarChar, 256, "NazwaKontrahenta"));
							cmd.Parameters.Add(new SqlParameter("@AdresKontrahenta", SqlDbType.VarChar, 256, "AdresKontrahenta"));
							cmd.Parameters.Add(new SqlParameter("@DowodSprzedazy", SqlDbType.VarChar, 256, "DowodSprzedazy"));
							cmd.Parameters.Add(new SqlParameter("@DataWystawienia", SqlDbType.DateTime, 8, "DataWystawienia"));
							cmd.Parameters.Add(new SqlParameter("@DataSprzedazy", SqlDbType.DateTime, 8, "DataSprzedazy"));
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.Int, 4, "IdNaglowka"));
							cmd.Parameters.Add(new SqlParameter("@Okres", SqlDbType.VarChar, 100, "Okres"));
							cmd.Parameters.Add(new SqlParameter("@Sciezka", SqlDbType.VarChar, 100, "Sciezka"));
							// i runs from 10 to 39, giving the 30 money parameters @K_10 to @K_39.
							for (int i = 10; i < 40; i++)
								cmd.Parameters.Add(new SqlParameter("@K_" + i.ToString(), SqlDbType.Money, 8, "K_" + i.ToString()));
							
							
							adapter.InsertCommand = cmd;
							ProgressWyswietl(adapter, "Sprzedaz");
							adapter.Update(_Ds, "Sprzedaz");
							_Ds.Tables["Sprzedaz"].Rows.Clear();
							cnn.Close();
						}
						// Purchases for this type use K_43 to K_50 instead of the V7 range K_40 to
						// K_47.
						if (_Ds.Tables["Zakup"] != null) {
							sql = "";
							sql = "Select * from dbo.tbl_Zakup where id = 0";
							SqlDataAdapter adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
							cnn.Open();
							
							sql = @"INSERT INTO tbl_Zakup ( LpZakupu,  NrDostawcy,  NazwaDostawcy,  AdresDostawcy,  DowodZakupu,  DataZakupu,  DataWplywu,  K_43,  K_44,  K_45,  K_46,  K_47,  K_48,  K_49,  K_50,  IdNaglowka,Okres,Sciezka ) VALUES (@LpZakupu, @NrDostawcy, @NazwaDostawcy, @AdresDostawcy, @DowodZakupu, @DataZakupu, @DataWplywu, @K_43, @K_44, @K_45, @K_46, @K_47, @K_48, @K_49, @K_50, @IdNaglowka,@Okres,@Sciezka) ";
							SqlCommand cmd = new SqlCommand(sql, cnn);
							
							cmd.Parameters.Add(new SqlParameter("@LpZakupu", SqlDbType.VarChar, 14, "LpZakupu"));
							cmd.Parameters.Add(new SqlParameter("@NrDostawcy", SqlDbType.VarChar, 20, "NrDostawcy"));
							cmd.Parameters.Add(new SqlParameter("@NazwaDostawcy", SqlDbType.VarChar, 256, "NazwaDostawcy"));
							cmd.Parameters.Add(new SqlParameter("@AdresDostawcy", SqlDbType.VarChar, 256, "AdresDostawcy"));
							cmd.Parameters.Add(new SqlParameter("@DowodZakupu", SqlDbType.VarChar, 256, "DowodZakupu"));
							cmd.Parameters.Add(new SqlParameter("@DataZakupu", SqlDbType.DateTime, 8, "DataZakupu"));
							cmd.Parameters.Add(new SqlParameter("@DataWplywu", SqlDbType.DateTime, 8, "DataWplywu"));
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.Int, 4, "IdNaglowka"));
							cmd.Parameters.Add(new SqlParameter("@Okres", SqlDbType.VarChar, 100, "Okres"));
							cmd.Parameters.Add(new SqlParameter("@Sciezka", SqlDbType.VarChar, 100, "Sciezka"));
							// i runs from 43 to 50, giving the eight money parameters @K_43 to
							// @K_50.
							for (int i = 43; i < 51; i++)
								cmd.Parameters.Add(new SqlParameter("@K_" + i.ToString(), SqlDbType.Money, 8, "K_" + i.ToString()));
							
							
							adapter.InsertCommand = cmd;
							ProgressWyswietl(adapter, "Zakup");
							// Update, then clear and close, in the same order as every other
							// block.
							adapter.Update(_Ds, "Zakup");
							_Ds.Tables["Zakup"].Rows.Clear();
							cnn.Close();
						}
					}
					#endregion
					#region JPK_FA
					// Invoices come in as one FakturaCalosc row per invoice line. They are written
					// three ways: grouped per invoice into tbl_fa_faktura, one row per line into
					// tbl_fa_FakturaWiersz, and the StawkiPodatku table into tbl_fa_StawkiPodatku.
					if (tp_TypJPK == TypyJPK.JPK_FA) {
						
						#region FakturaCałość
						// Every step below, including the tax-rate table, runs only when
						// FakturaCalosc exists.
						if (_Ds.Tables["FakturaCalosc"] != null) {
							sql = "Select from dbo.tbl_fa_Faktura where id = 0";
							SqlDataAdapter adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
							cnn.Open();
							
							// #sm is a local temp table: it belongs to this cnn session only. The
							// insert command and the grouping select below are therefore built on
							// cnn itself, and closing cnn drops the table.
							SqlCommand cmd0 = new SqlCommand(@"Create table #sm (Id int, P_1 datetime, P_2A varchar(256), P_3A varchar(256), P_3B varchar(256), P_3C varchar(256), P_3D varchar(256), P_4A varchar(12), P_4B varchar(10), P_5A varchar(12), P_5B varchar(10), P_6 datetime, P_13_1 money, P_14_1 money, P_13_2 money, P_14_2 money, P_13_3 money, P_14_3 money, P_13_4 money, P_14_4 money, P_13_5 money, P_14_5 money, P_13_6 money, P_13_7 money, P_15 money, P_16 bit, P_17 bit, P_18 bit , P_19 bit, P_19A varchar(256), P_19B varchar(256), P_19C varchar(256), P_20 bit, P_20A varchar(256), P_20B varchar(256), P_21 bit, P_21A varchar(256), P_21B varchar(256), P_21C varchar(256), P_22A datetime, P_22B varchar(256), P_22C varchar(256), P_23 bit, P_106E_2 bit, P_106E_3 bit, P_106E_3A bit, RodzajFaktury varchar(256), PrzyczynaKorekty varchar(256), NrFaKorygowanej varchar(256), OkresFaKorygowanej date, ZALZaplata money, ZALPodatek money , IdNaglowka int, P_2B varchar(256),P_7 varchar(256),P_8A varchar(256),P_9A money, P_9B money,P_10 money, P_11 money, P_11A money, P_12 varchar(256),p_14_1W money,p_14_2W money,p_14_3W money,p_14_4W money,p_18A varchar(256) ,p_22 varchar(256),NrFaZaliczkowej varchar(256),kodwaluty varchar(256))", cnn);
							cmd0.ExecuteNonQuery();
							// Lines go into #sm rather than a permanent table, so the grouping
							// query can work on them in SQL.
							sql = @"INSERT INTO #sm ( P_1, P_2A, P_3A, P_3B, P_3C, P_3D, P_4A, P_4B, P_5A, P_5B, P_6, P_13_1, P_14_1, P_13_2, P_14_2, P_13_3, P_14_3, P_13_4, P_14_4, P_13_5, P_14_5, P_13_6, P_13_7, P_15, P_16, P_17, P_18, P_19, P_19A, P_19B, P_19C, P_20, P_20A, P_20B, P_21, P_21A, P_21B, P_21C, P_22A, P_22B, P_22C, P_23, P_106E_2, P_106E_3, P_106E_3A, RodzajFaktury, PrzyczynaKorekty, NrFaKorygowanej, OkresFaKorygowanej,ZALZaplata, ZALPodatek , IdNaglowka ,P_2B, P_7,P_8A,P_9A,P_9B, P_10,P_11,P_11A, P_12,p_14_1W,p_14_2W,p_14_3W,p_14_4W,p_18A,p_22,NrFaZaliczkowej,kodwaluty )VALUES( @P_1, @P_2A, @P_3A, @P_3B, @P_3C, @P_3D, @P_4A, @P_4B, @P_5A, @P_5B, @P_6, @P_13_1 , @P_14_1, @P_13_2, @P_14_2, @P_13_3, @P_14_3, @P_13_4, @P_14_4, @P_13_5, @P_14_5, @P_13_6, @P_13_7, @P_15, @P_16, @P_17, @P_18, @P_19, @P_19A, @P_19B, @P_19C, @P_20, @P_20A, @P_20B, @P_21, @P_21A, @P_21B, @P_21C, @P_22A, @P_22B, @P_22C, @P_23, @P_106E_2, @P_106E_3, @P_106E_3A, @RodzajFaktury, @PrzyczynaKorekty, @NrFaKorygowanej, @OkresFaKorygowanej, @ZALZaplata, @ZALPodatek, @IdNaglowka, @P_2B, @P_7,@P_8A,@P_9A,@P_9B, @P_10,@P_11,@P_11A, @P_12, @p_14_1W, @p_14_2W, @p_14_3W, @p_14_4W, @p_18A, @p_22, @NrFaZaliczkowej, @kodwaluty) ";
							SqlCommand cmd = new SqlCommand(sql, cnn);
							// The parameters mirror #sm's columns except that the bit flags are
							// sent as VarChar.
							cmd.Parameters.Add(new SqlParameter("@P_1", SqlDbType.DateTime, 256, "P_1"));
							cmd.Parameters.Add(new SqlParameter("@P_2A", SqlDbType.VarChar, 256, "P_2A"));
							cmd.Parameters.Add(new SqlParameter("@P_3A", SqlDbType.VarChar, 256, "P_3A"));
							cmd.Parameters.Add(new SqlParameter("@P_3B", SqlDbType.VarChar, 256, "P_3B"));
							cmd.Parameters.Add(new SqlParameter("@P_3C", SqlDbType.VarChar, 256, "P_3C"));
							cmd.Parameters.Add(new SqlParameter("@P_3D", SqlDbType.VarChar, 256, "P_3D"));
							cmd.Parameters.Add(new SqlParameter("@P_4A", SqlDbType.VarChar, 256, "P_4A"));
							cmd.Parameters.Add(new SqlParameter("@P_4B", SqlDbType.VarChar, 256, "P_4B"));
							cmd.Parameters.Add(new SqlParameter("@P_5A", SqlDbType.VarChar, 256, "P_5A"));
							cmd.Parameters.Add(new SqlParameter("@P_5B", SqlDbType.VarChar, 256, "P_5B"));
							cmd.Parameters.Add(new SqlParameter("@P_6", SqlDbType.DateTime, 256, "P_6"));
							cmd.Parameters.Add(new SqlParameter("@P_13_1", SqlDbType.Money, 256, "P_13_1"));
							cmd.Parameters.Add(new SqlParameter("@P_14_1", SqlDbType.Money, 256, "P_14_1"));
							cmd.Parameters.Add(new SqlParameter("@P_13_2", SqlDbType.Money, 256, "P_13_2"));
							cmd.Parameters.Add(new SqlParameter("@P_14_2", SqlDbType.Money, 256, "P_14_2"));
							cmd.Parameters.Add(new SqlParameter("@P_13_3", SqlDbType.Money, 256, "P_13_3"));
							cmd.Parameters.Add(new SqlParameter("@P_14_3", SqlDbType.Money, 256, "P_14_3"));
							cmd.Parameters.Add(new SqlParameter("@P_13_4", SqlDbType.Money, 256, "P_13_4"));
							cmd.Parameters.Add(new SqlParameter("@P_14_4", SqlDbType.Money, 256, "P_14_4"));
							cmd.Parameters.Add(new SqlParameter("@P_13_5", SqlDbType.Money, 256, "P_13_5"));
							cmd.Parameters.Add(new SqlParameter("@P_14_5", SqlDbType.Money, 256, "P_14_5"));
							cmd.Parameters.Add(new SqlParameter("@P_13_6", SqlDbType.Money, 256, "P_13_6"));
							cmd.Parameters.Add(new SqlParameter("@P_13_7", SqlDbType.Money, 256, "P_13_7"));
							cmd.Parameters.Add(new SqlParameter("@P_15", SqlDbType.Money, 256, "P_15"));
							// P_16 to P_23 and the P_106E flags land in bit columns of #sm. Their
							// text must be something SQL Server converts to bit, such as 1, 0,
							// true or false. Any other value fails that row's insert, and Update
							// throws.
							cmd.Parameters.Add(new SqlParameter("@P_16", SqlDbType.VarChar, 256, "P_16"));
							cmd.Parameters.Add(new SqlParameter("@P_17", SqlDbType.VarChar, 256, "P_17"));
							cmd.Parameters.Add(new SqlParameter("@P_18", SqlDbType.VarChar, 256, "P_18"));
							cmd.Parameters.Add(new SqlParameter("@P_19", SqlDbType.VarChar, 256, "P_19"));
							cmd.Parameters.Add(new SqlParameter("@P_19A", SqlDbType.VarChar, 256, "P_19A"));
							cmd.Parameters.Add(new SqlParameter("@P_19B", SqlDbType.VarChar, 256, "P_19B"));
							cmd.Parameters.Add(new SqlParameter("@P_19C", SqlDbType.VarChar, 256, "P_19C"));
							cmd.Parameters.Add(new SqlParameter("@P_20", SqlDbType.VarChar, 256, "P_20"));
							cmd.Parameters.Add(new SqlParameter("@P_20A", SqlDbType.VarChar, 256, "P_20A"));
							cmd.Parameters.Add(new SqlParameter("@P_20B", SqlDbType.VarChar, 256, "P_20B"));
							cmd.Parameters.Add(new SqlParameter("@P_21", SqlDbType.VarChar, 256, "P_21"));
							cmd.Parameters.Add(new SqlParameter("@P_21A", SqlDbType.VarChar, 256, "P_21A"));
							cmd.Parameters.Add(new SqlParameter("@P_21B", SqlDbType.VarChar, 256, "P_21B"));
							cmd.Parameters.Add(new SqlParameter("@P_21C", SqlDbType.VarChar, 256, "P_21C"));
							cmd.Parameters.Add(new SqlParameter("@P_22A", SqlDbType.DateTime, 256, "P_22A"));
							cmd.Parameters.Add(new SqlParameter("@P_22B", SqlDbType.VarChar, 256, "P_22B"));
							cmd.Parameters.Add(new SqlParameter("@P_22C", SqlDbType.VarChar, 256, "P_22C"));
							cmd.Parameters.Add(new SqlParameter("@P_23", SqlDbType.VarChar, 256, "P_23"));
							cmd.Parameters.Add(new SqlParameter("@P_106E_2", SqlDbType.VarChar, 256, "P_106E_2"));
							cmd.Parameters.Add(new SqlParameter("@P_106E_3", SqlDbType.VarChar, 256, "P_106E_3"));
							cmd.Parameters.Add(new SqlParameter("@P_106E_3A", SqlDbType.VarChar, 256, "P_106E_3A"));
							cmd.Parameters.Add(new SqlParameter("@RodzajFaktury", SqlDbType.VarChar, 256, "RodzajFaktury"));
							cmd.Parameters.Add(new SqlParameter("@PrzyczynaKorekty", SqlDbType.VarChar, 256, "PrzyczynaKorekty"));
							cmd.Parameters.Add(new SqlParameter("@NrFaKorygowanej", SqlDbType.VarChar, 256, "NrFaKorygowanej"));
							cmd.Parameters.Add(new SqlParameter("@OkresFaKorygowanej", SqlDbType.Date, 256, "OkresFaKorygowanej"));
							cmd.Parameters.Add(new SqlParameter("@ZALZaplata", SqlDbType.Money, 256, "ZALZaplata"));
							cmd.Parameters.Add(new SqlParameter("@ZALPodatek", SqlDbType.Money, 256, "ZALPodatek"));
							// IdNaglowka is sent as VarChar but #sm stores it as int, so the value
							// must be numeric text.
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
							cmd.Parameters.Add(new SqlParameter("@P_2B", SqlDbType.VarChar, 256, "P_2B"));
							cmd.Parameters.Add(new SqlParameter("@P_7", SqlDbType.VarChar, 256, "P_7"));
							cmd.Parameters.Add(new SqlParameter("@P_8A", SqlDbType.VarChar, 256, "P_8A"));
							cmd.Parameters.Add(new SqlParameter("@P_8B", SqlDbType.VarChar, 256, "P_8B"));
							cmd.Parameters.Add(new SqlParameter("@P_9A", SqlDbType.Money, 256, "P_9A"));
							cmd.Parameters.Add(new SqlParameter("@P_9B", SqlDbType.Money, 256, "P_9B"));
							cmd.Parameters.Add(new SqlParameter("@P_10", SqlDbType.Money, 256, "P_10"));
							cmd.Parameters.Add(new SqlParameter("@P_11", SqlDbType.Money, 256, "P_11"));
							cmd.Parameters.Add(new SqlParameter("@P_11A", SqlDbType.Money, 256, "P_11A"));
							cmd.Parameters.Add(new SqlParameter("@P_12", SqlDbType.VarChar, 256, "P_12"));
							cmd.Parameters.Add(new SqlParameter("@p_14_1W", SqlDbType.Money, 256, "p_14_1W"));
							cmd.Parameters.Add(new SqlParameter("@p_14_2W", SqlDbType.Money, 256, "p_14_2W"));
							cmd.Parameters.Add(new SqlParameter("@p_14_3W", SqlDbType.Money, 256, "p_14_3W"));
							cmd.Parameters.Add(new SqlParameter("@p_14_4W", SqlDbType.Money, 256, "p_14_4W"));
							cmd.Parameters.Add(new SqlParameter("@P_18A", SqlDbType.VarChar, 256, "P_18A"));
							cmd.Parameters.Add(new SqlParameter("@P_22", SqlDbType.VarChar, 256, "P_22"));
							cmd.Parameters.Add(new SqlParameter("@NrFaZaliczkowej", SqlDbType.VarChar, 1000, "NrFaZaliczkowej"));
							cmd.Parameters.Add(new SqlParameter("@KodWaluty", SqlDbType.VarChar, 1000, "KodWaluty"));
							// With the same command as both UpdateCommand and InsertCommand,
							// Modified rows are inserted into #sm just like Added ones.
							adapter.UpdateCommand = cmd;
							adapter.InsertCommand = cmd;
							ProgressWyswietl(adapter, "FakturaCalosc");
							// After this succeeds, the adapter accepts the changes on
							// FakturaCalosc, so its rows become Unchanged. That is why they are
							// marked Added again before the line insert further down.
							adapter.Update(_Ds, "FakturaCalosc");
							// Collapses lines that share every grouped header column into one
							// invoice row. The amount columns are summed, and P_13_1 is rounded to
							// 2 decimals per line first, so lines of 10.004 and 5.006 give 10.00 +
							// 5.01 = 15.01. Line-only columns such as P_7 or P_9A are not
							// selected, and rows differing in any grouped column stay separate.
							sql = @"select distinct f.p_1, f.P_2a, f.p_3a, f.P_3B, P_3C,P_3D,P_4A, P_4B,P_5A, P_5B, P_6, sum(Round(P_13_1,2)) as P_13_1, sum(P_14_1) as P_14_1,sum(P_13_2) as P_13_2,sum(P_14_2) as P_14_2,sum(P_13_3) as P_13_3,sum(P_14_3) as P_14_3,sum(P_13_4) as P_13_4,sum(P_14_4) as P_14_4,sum(P_13_5) as P_13_5,sum(P_14_5) as P_14_5,sum(P_13_6) as P_13_6,sum(P_13_7) as P_13_7,sum(f.P_15) as P_15, P_16, P_17, P_18, P_19, P_19A, P_19B, P_19C, P_20, P_20A, P_20B, P_21, P_21A, P_21B, P_21C, P_22A, P_22B, P_22C, P_23, 	P_106E_2, P_106E_3, P_106E_3A, RodzajFaktury, PrzyczynaKorekty, NrFaKorygowanej,OkresFaKorygowanej, ZALZaplata, ZALPodatek, IdNaglowka,sum(p_14_1W) as p_14_1W, sum(p_14_2W) as p_14_2W, sum(p_14_3W) as p_14_3W, sum(p_14_4W) as p_14_4W, p_18A, p_22, NrFaZaliczkowej, kodwaluty from #sm f group by f.p_1, f.p_2a, f.P_3A, f.P_3B, P_3C,P_3D,P_4A, P_4B,P_5A, P_5B, P_6, P_16, P_17, P_18, P_19, P_19A, P_19B, P_19C, P_20, P_20A, P_20B, P_21, P_21A, P_21B, P_21C, P_22A, P_22B, P_22C, P_23, P_106E_2, P_106E_3, P_106E_3A, RodzajFaktury, PrzyczynaKorekty, NrFaKorygowanej,OkresFaKorygowanej, ZALZaplata, ZALPodatek, IdNaglowka ,p_14_1W,p_14_2W,p_14_3W,p_14_4W,p_18A,p_22,NrFaZaliczkowej,kodwaluty";
							// The new adapter is built on the still-open cnn, so its select can
							// see #sm.
							adapter = new SqlDataAdapter(sql, cnn);
							adapter.UpdateCommand = new SqlCommand(sql, cnn);
							// Both calls are in this try, so a grouping failure is only shown to
							// the user. The method then carries on to the invoice insert with
							// whatever Faktura holds.
							try {
								adapter.Update(_Ds, "Faktura");
								// Fill runs the grouping query and appends one row per group to
								// Faktura, creating that table if it is missing. Filled rows
								// arrive Unchanged.
								adapter.Fill(_Ds, "Faktura");
							} catch (Exception ex){
								MessageBox.Show("Błąd podczas grupowania faktur "  + ex.Message);
							}
							// Closing here ends the session and drops #sm. The grouped rows now
							// live only in Faktura.
							cnn.Close();
							// From here a fresh adapter and connection write the grouped rows into
							// the permanent invoice table.
							sql = "Select * from dbo.tbl_fa_Faktura where id = 0";
							adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							cnn = new SqlConnection(BaseData.CurrCnnStr);
							cnn.Open();
							
							// Header columns only, one row per grouped invoice. Line detail is
							// written separately to tbl_fa_FakturaWiersz.
							sql = @"INSERT INTO tbl_fa_faktura (P_1, P_2A, P_3A, P_3B, P_3C, P_3D, P_4A, P_4B, P_5A, P_5B, P_6, P_13_1, P_14_1, P_13_2, P_14_2, P_13_3, P_14_3, P_13_4, P_14_4, P_13_5, P_14_5, P_13_6, P_13_7, P_15, P_16, P_17, P_18, P_19, P_19A, P_19B, P_19C, P_20, P_20A, P_20B, P_21, P_21A, P_21B, P_21C, P_22A, P_22B, P_22C, P_23, P_106E_2, P_106E_3, P_106E_3A, RodzajFaktury, PrzyczynaKorekty, NrFaKorygowanej, OkresFaKorygowanej, ZALZaplata, ZALPodatek, p_14_1W, p_14_2W, p_14_3W, p_14_4W, p_18A, p_22, NrFaZaliczkowej, kodwaluty, IdNaglowka )VALUES(@P_1, @P_2A,@P_3A,@P_3B,@P_3C,@P_3D,@P_4A,@P_4B,@P_5A,@P_5B,@P_6,@P_13_1,@P_14_1,@P_13_2,@P_14_2,@P_13_3,@P_14_3,@P_13_4,@P_14_4,@P_13_5,@P_14_5,@P_13_6,@P_13_7,@P_15,@P_16,@P_17,@P_18,@P_19,@P_19A,@P_19B,@P_19C,@P_20,@P_20A,@P_20B,@P_21,@P_21A,@P_21B,@P_21C,@P_22A,@P_22B,@P_22C,@P_23,@P_106E_2,@P_106E_3,@P_106E_3A,@RodzajFaktury,@PrzyczynaKorekty, @NrFaKorygowanej, @OkresFaKorygowanej, @ZALZaplata, @ZALPodatek, @P_14_1W, @P_14_2W, @P_14_3W, @P_14_4W, @P_18A, @P_22, @NrFaZaliczkowej, @kodwaluty ,@IdNaglowka ) ";
							cmd = new SqlCommand(sql, cnn);
							
							cmd.Parameters.Add(new SqlParameter("@P_1", SqlDbType.DateTime, 14, "P_1"));
							cmd.Parameters.Add(new SqlParameter("@P_2A", SqlDbType.VarChar, 256, "P_2A"));
							cmd.Parameters.Add(new SqlParameter("@P_3A", SqlDbType.VarChar, 256, "P_3A"));
							cmd.Parameters.Add(new SqlParameter("@P_3B", SqlDbType.VarChar, 256, "P_3B"));
							cmd.Parameters.Add(new SqlParameter("@P_3C", SqlDbType.VarChar, 256, "P_3C"));
							cmd.Parameters.Add(new SqlParameter("@P_3D", SqlDbType.VarChar, 256, "P_3D"));
							cmd.Parameters.Add(new SqlParameter("@P_4A", SqlDbType.VarChar, 256, "P_4A"));
							cmd.Parameters.Add(new SqlParameter("@P_4B", SqlDbType.VarChar, 256, "P_4B"));
							cmd.Parameters.Add(new SqlParameter("@P_5A", SqlDbType.VarChar, 256, "P_5A"));
							cmd.Parameters.Add(new SqlParameter("@P_5B", SqlDbType.VarChar, 256, "P_5B"));
							cmd.Parameters.Add(new SqlParameter("@P_6", SqlDbType.DateTime, 14, "P_6"));
							cmd.Parameters.Add(new SqlParameter("@P_13_1", SqlDbType.Money, 256, "P_13_1"));
							cmd.Parameters.Add(new SqlParameter("@P_14_1", SqlDbType.Money, 256, "P_14_1"));
							cmd.Parameters.Add(new SqlParameter("@P_13_2", SqlDbType.Money, 256, "P_13_2"));
							cmd.Parameters.Add(new SqlParameter("@P_14_2", SqlDbType.Money, 256, "P_14_2"));
							cmd.Parameters.Add(new SqlParameter("@P_13_3", SqlDbType.Money, 256, "P_13_3"));
							cmd.Parameters.Add(new SqlParameter("@P_14_3", SqlDbType.Money, 256, "P_14_3"));
							cmd.Parameters.Add(new SqlParameter("@P_13_4", SqlDbType.Money, 256, "P_13_4"));
							cmd.Parameters.Add(new SqlParameter("@P_14_4", SqlDbType.Money, 256, "P_14_4"));
							cmd.Parameters.Add(new SqlParameter("@P_13_5", SqlDbType.Money, 256, "P_13_5"));
							cmd.Parameters.Add(new SqlParameter("@P_14_5", SqlDbType.Money, 256, "P_14_5"));
							cmd.Parameters.Add(new SqlParameter("@P_13_6", SqlDbType.Money, 256, "P_13_6"));
							cmd.Parameters.Add(new SqlParameter("@P_13_7", SqlDbType.Money, 256, "P_13_7"));
							cmd.Parameters.Add(new SqlParameter("@P_15", SqlDbType.Money, 256, "P_15"));
							cmd.Parameters.Add(new SqlParameter("@P_16", SqlDbType.VarChar, 256, "P_16"));
							cmd.Parameters.Add(new SqlParameter("@P_17", SqlDbType.VarChar, 256, "P_17"));
							cmd.Parameters.Add(new SqlParameter("@P_18", SqlDbType.VarChar, 256, "P_18"));
							cmd.Parameters.Add(new SqlParameter("@P_19", SqlDbType.VarChar, 256, "P_19"));
							cmd.Parameters.Add(new SqlParameter("@P_19A", SqlDbType.VarChar, 256, "P_19A"));
							cmd.Parameters.Add(new SqlParameter("@P_19B", SqlDbType.VarChar, 256, "P_19B"));
							cmd.Parameters.Add(new SqlParameter("@P_19C", SqlDbType.VarChar, 256, "P_19C"));
							cmd.Parameters.Add(new SqlParameter("@P_20", SqlDbType.VarChar, 256, "P_20"));
							cmd.Parameters.Add(new SqlParameter("@P_20A", SqlDbType.VarChar, 256, "P_20A"));
							cmd.Parameters.Add(new SqlParameter("@P_20B", SqlDbType.VarChar, 256, "P_20B"));
							cmd.Parameters.Add(new SqlParameter("@P_21", SqlDbType.VarChar, 256, "P_21"));
							cmd.Parameters.Add(new SqlParameter("@P_21A", SqlDbType.VarChar, 256, "P_21A"));
							cmd.Parameters.Add(new SqlParameter("@P_21B", SqlDbType.VarChar, 256, "P_21B"));
							cmd.Parameters.Add(new SqlParameter("@P_21C", SqlDbType.VarChar, 256, "P_21C"));
							cmd.Parameters.Add(new SqlParameter("@P_22A", SqlDbType.Date, 14, "P_22A"));
							cmd.Parameters.Add(new SqlParameter("@P_22B", SqlDbType.VarChar, 256, "P_22B"));
							cmd.Parameters.Add(new SqlParameter("@P_22C", SqlDbType.VarChar, 256, "P_22C"));
							cmd.Parameters.Add(new SqlParameter("@P_23", SqlDbType.VarChar, 256, "P_23"));
							cmd.Parameters.Add(new SqlParameter("@P_106E_2", SqlDbType.VarChar, 256, "P_106E_2"));
							cmd.Parameters.Add(new SqlParameter("@P_106E_3", SqlDbType.VarChar, 256, "P_106E_3"));
							cmd.Parameters.Add(new SqlParameter("@P_106E_3A", SqlDbType.VarChar, 256, "P_106E_3A"));
							cmd.Parameters.Add(new SqlParameter("@RodzajFaktury", SqlDbType.VarChar, 256, "RodzajFaktury"));
							cmd.Parameters.Add(new SqlParameter("@PrzyczynaKorekty", SqlDbType.VarChar, 256, "PrzyczynaKorekty"));
							cmd.Parameters.Add(new SqlParameter("@NrFaKorygowanej", SqlDbType.VarChar, 256, "NrFaKorygowanej"));
							cmd.Parameters.Add(new SqlParameter("@OkresFaKorygowanej", SqlDbType.Date, 256, "OkresFaKorygowanej"));
							cmd.Parameters.Add(new SqlParameter("@ZALZaplata", SqlDbType.Money, 256, "ZALZaplata"));
							cmd.Parameters.Add(new SqlParameter("@ZALPodatek", SqlDbType.Money, 256, "ZALPodatek"));
							// IdNaglowka again travels as text and is converted by the server to
							// the column's type.
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
							cmd.Parameters.Add(new SqlParameter("@p_14_1W", SqlDbType.Money, 256, "p_14_1W"));
							cmd.Parameters.Add(new SqlParameter("@p_14_2W", SqlDbType.Money, 256, "p_14_2W"));
							cmd.Parameters.Add(new SqlParameter("@p_14_3W", SqlDbType.Money, 256, "p_14_3W"));
							cmd.Parameters.Add(new SqlParameter("@p_14_4W", SqlDbType.Money, 256, "p_14_4W"));
							cmd.Parameters.Add(new SqlParameter("@P_18A", SqlDbType.VarChar, 256, "P_18A"));
							cmd.Parameters.Add(new SqlParameter("@P_22", SqlDbType.VarChar, 256, "P_22"));
							cmd.Parameters.Add(new SqlParameter("@NrFaZaliczkowej", SqlDbType.VarChar, 1000, "NrFaZaliczkowej"));
							cmd.Parameters.Add(new SqlParameter("@KodWaluty", SqlDbType.VarChar, 1000, "KodWaluty"));
							// Update needs an insert command because every Faktura row is forced
							// to Added just below. UpdateCommand points at the same insert.
							adapter.UpdateCommand = cmd;
							adapter.InsertCommand = cmd;
							
							// Fill left these rows Unchanged, and Update would skip them. SetAdded
							// turns each one into an insert and accepts only Unchanged rows.
							foreach (DataRow dr in _Ds.Tables["Faktura"].Rows) {
								dr.SetAdded();
							}
							ProgressWyswietl(adapter, "Faktura");
							// One INSERT per grouped invoice. A rejected row stops Update, and the
							// outer catch returns false.
							adapter.Update(_Ds, "Faktura");
							// Clearing Faktura here keeps the grouped rows from being written
							// again by a later save on the same DataSet.
							_Ds.Tables["Faktura"].Rows.Clear();
							cnn.Close();
							
							#region tbl_fa_fakturawiersz
							// The line rows are taken from FakturaCalosc again, each written as
							// its own row.
							sql = "Select * from dbo.tbl_fa_FakturaWiersz where id = 0";
							adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							cnn = new SqlConnection(BaseData.CurrCnnStr);
							cnn.Open();
							
							// Only the line-level fields and IdNaglowka are written. P_8B reaches
							// the database only through this insert.
							sql = @"INSERT INTO dbo.tbl_fa_FakturaWiersz ( P_2B, P_7, P_8A, P_8B, P_9A, P_9B, P_10, P_11, P_11A, P_12, IdNaglowka )VALUES( @P_2B, @P_7, @P_8A, @P_8B, @P_9A, @P_9B, @P_10, @P_11, @P_11A, @P_12, @IdNaglowka) ";
							cmd = new SqlCommand(sql, cnn);
							
							cmd.Parameters.Add(new SqlParameter("@P_2B", SqlDbType.VarChar, 256, "P_2B"));
							cmd.Parameters.Add(new SqlParameter("@P_7", SqlDbType.VarChar, 256, "P_7"));
							cmd.Parameters.Add(new SqlParameter("@P_8A", SqlDbType.VarChar, 256, "P_8A"));
							cmd.Parameters.Add(new SqlParameter("@P_8B", SqlDbType.VarChar, 256, "P_8B"));
							cmd.Parameters.Add(new SqlParameter("@P_9A", SqlDbType.Money, 256, "P_9A"));
							cmd.Parameters.Add(new SqlParameter("@P_9B", SqlDbType.Money, 256, "P_9B"));
							cmd.Parameters.Add(new SqlParameter("@P_10", SqlDbType.Money, 256, "P_10"));
							cmd.Parameters.Add(new SqlParameter("@P_11", SqlDbType.Money, 256, "P_11"));
							cmd.Parameters.Add(new SqlParameter("@P_11A", SqlDbType.Money, 256, "P_11A"));
							cmd.Parameters.Add(new SqlParameter("@P_12", SqlDbType.VarChar, 256, "P_12"));
							// Same text-typed IdNaglowka as the header insert.
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
							adapter.UpdateCommand = cmd;
							adapter.InsertCommand = cmd;
							
							// The earlier Update into #sm accepted FakturaCalosc's changes and
							// left these rows Unchanged. Without SetAdded this Update would insert
							// nothing.
							foreach (DataRow dr in _Ds.Tables["FakturaCalosc"].Rows) {
								dr.SetAdded();
							}
							ProgressWyswietl(adapter, "FakturaCalosc");
							// One INSERT per original invoice line; after it, FakturaCalosc is
							// cleared like the other source tables.
							adapter.Update(_Ds, "FakturaCalosc");
							_Ds.Tables["FakturaCalosc"].Rows.Clear();
							cnn.Close();
							#endregion
							#region tbl_fa_StawkiPodatku
							// Tax rates are written from the StawkiPodatku table, inside the
							// FakturaCalosc check, so they are saved only when invoices were
							// loaded.
							sql = "Select * from dbo.tbl_fa_StawkiPodatku where id = 0";
							adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							cnn = new SqlConnection(BaseData.CurrCnnStr);
							cnn.Open();
							
							// Five text rate columns plus IdNaglowka, one row per Added row in
							// StawkiPodatku.
							sql = @"INSERT INTO dbo.tbl_fa_StawkiPodatku (  Stawka1, Stawka2, Stawka3, Stawka4, Stawka5, IdNaglowka )VALUES(  @Stawka1, @Stawka2, @Stawka3, @Stawka4, @Stawka5, @IdNaglowka) ";
							cmd = new SqlCommand(sql, cnn);
							
							cmd.Parameters.Add(new SqlParameter("@Stawka1", SqlDbType.VarChar, 256, "Stawka1"));
							cmd.Parameters.Add(new SqlParameter("@Stawka2", SqlDbType.VarChar, 256, "Stawka2"));
							cmd.Parameters.Add(new SqlParameter("@Stawka3", SqlDbType.VarChar, 256, "Stawka3"));
							cmd.Parameters.Add(new SqlParameter("@Stawka4", SqlDbType.VarChar, 256, "Stawka4"));
							cmd.Parameters.Add(new SqlParameter("@Stawka5", SqlDbType.VarChar, 256, "Stawka5"));
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
							adapter.UpdateCommand = cmd;
							adapter.InsertCommand = cmd;
							ProgressWyswietl(adapter, "StawkiPodatku");
							// Fill runs the select through the adapter's own connection. It
							// creates StawkiPodatku with the database columns if the table is
							// absent, and appends any row whose id is 0. Those appended rows come
							// in Unchanged and are not inserted.
							adapter.Fill(_Ds, "StawkiPodatku");
							// Only rows already in the Added state before the Fill are inserted
							// here.
							adapter.Update(_Ds, "StawkiPodatku");
							// Clears the rate rows and closes cnn, ending the invoice branch.
							_Ds.Tables["StawkiPodatku"].Rows.Clear();
							cnn.Close();
							#endregion
						}
						#endregion
					}
					#endregion
					#region JPK_KR
					// Journal data follows the invoice pattern: detail rows go through #sm and are
					// grouped into Dziennik, then Dziennik, ZOiS and KontoZapis are each inserted.
					if (tp_TypJPK == TypyJPK.JPK_KR) {
					  // The staging and grouping run only when DziennikCalosc exists. The Dziennik
					  // insert below checks its own table and runs either way.
					  if (_Ds.Tables["DziennikCalosc"] != null) {
					  sql = "Select from dbo.tbl_kr_dziennik where id = 0";
					  SqlDataAdapter adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
					  SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
					  // cnn must stay open from the temp-table creation through the grouping Fill,
					  // because #sm lives only in this session.
					  cnn.Open();
					  // #sm here holds one row per journal detail line, with debit and credit
					  // amounts in KwotaWinien and KwotaMa.
					  SqlCommand cmd0 = new SqlCommand(@"Create table #sm (Id int, LpZapisuDziennika int, NrZapisuDziennika varchar(256), NrZapisuDziennikaIDocNumber varchar(256),OpisDziennika varchar(256), NrDowoduKsiegowego varchar(256), RodzajDowodu varchar(256), DataOperacji datetime, DataDowodu datetime, DataKsiegowania datetime, KodOperatora varchar(256), OpisOperacji varchar(256), DziennikKwotaOperacji Money, IdNaglowka int , KwotaWinien Money, KwotaMa Money)", cnn);
					  cmd0.ExecuteNonQuery();
					  // Id is inserted as well, unlike in the invoice staging.
					  sql = @"INSERT INTO #sm ( Id, LpZapisuDziennika, NrZapisuDziennika,NrZapisuDziennikaIDocNumber, OpisDziennika, NrDowoduKsiegowego, RodzajDowodu, DataOperacji, DataDowodu, DataKsiegowania, KodOperatora, OpisOperacji, DziennikKwotaOperacji, IdNaglowka ,KwotaWinien ,KwotaMa)VALUES(@Id, @LpZapisuDziennika, @NrZapisuDziennika,@NrZapisuDziennikaIDocNumber, @OpisDziennika, @NrDowoduKsiegowego, @RodzajDowodu, @DataOperacji, @DataDowodu, @DataKsiegowania, @KodOperatora, @OpisOperacji, @DziennikKwotaOperacji, @IdNaglowka ,@KwotaWinien,@KwotaMa)";
					  SqlCommand cmd = new SqlCommand(sql, cnn);
					  // Id, LpZapisuDziennika and IdNaglowka are bound as Int, so their source
					  // values must convert to integers.
					  cmd.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int, 256, "Id"));
					  cmd.Parameters.Add(new SqlParameter("@LpZapisuDziennika", SqlDbType.Int, 256, "LpZapisuDziennika"));
					  cmd.Parameters.Add(new SqlParameter("@NrZapisuDziennika", SqlDbType.VarChar, 256, "NrZapisuDziennika"));
					  cmd.Parameters.Add(new SqlParameter("@NrZapisuDziennikaIDocNumber", SqlDbType.VarChar, 256, "NrZapisuDziennikaIDocNumber"));
					  cmd.Parameters.Add(new SqlParameter("@OpisDziennika", SqlDbType.VarChar, 256, "OpisDziennika"));
					  cmd.Parameters.Add(new SqlParameter("@NrDowoduKsiegowego", SqlDbType.VarChar, 256, "NrDowoduKsiegowego"));
					  cmd.Parameters.Add(new SqlParameter("@RodzajDowodu", SqlDbType.VarChar, 256, "RodzajDowodu"));
					  cmd.Parameters.Add(new SqlParameter("@DataOperacji", SqlDbType.DateTime, 256, "DataOperacji"));
					  cmd.Parameters.Add(new SqlParameter("@DataDowodu", SqlDbType.DateTime, 256, "DataDowodu"));
					  cmd.Parameters.Add(new SqlParameter("@DataKsiegowania", SqlDbType.DateTime, 256, "DataKsiegowania"));
					  cmd.Parameters.Add(new SqlParameter("@KodOperatora", SqlDbType.VarChar, 256, "KodOperatora"));
					  cmd.Parameters.Add(new SqlParameter("@OpisOperacji", SqlDbType.VarChar, 256, "OpisOperacji"));
					  cmd.Parameters.Add(new SqlParameter("@DziennikKwotaOperacji", SqlDbType.Money, 256, "DziennikKwotaOperacji"));
					  cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.Int, 256, "IdNaglowka"));
					  cmd.Parameters.Add(new SqlParameter("@KwotaWinien", SqlDbType.Money, 256, "KwotaWinien"));
					  cmd.Parameters.Add(new SqlParameter("@KwotaMa", SqlDbType.Money, 256, "KwotaMa"));
					  // The same insert serves Added and Modified rows, as in the invoice staging.
					  adapter.UpdateCommand= cmd;
					  adapter.InsertCommand = cmd;
					  ProgressWyswietl(adapter, "DziennikCalosc");
					  // Writes the detail rows into #sm; afterwards the rows of DziennikCalosc are
					  // accepted and stay in memory.
					  adapter.Update(_Ds, "DziennikCalosc");
					  // Groups detail lines into one journal entry per distinct set of entry
					  // fields. DziennikKwotaOperacji = sum of KwotaWinien + sum of KwotaMa, each
					  // passed through a comma-to-dot replace and a cast to money. Lines (100, 0)
					  // and (0, 100) give 100 + 100 = 200. If every KwotaMa in a group is NULL,
					  // that sum is NULL and so is the total.
					  sql = @"select (select top 1 LpZapisuDziennika from #sm m where m.NrZapisuDziennikaIDocNumber = s.NrZapisuDziennikaIDocNumber) as LpZapisuDziennika, s.* from (select   NrZapisuDziennika,NrZapisuDziennikaIDocNumber,opisDziennika,RodzajDowodu,DataOperacji,DataDowodu, DataKsiegowania, KodOperatora,NrDowoduKsiegowego,OpisOperacji, ((sum(cast( Replace(KwotaWinien,',','.') as money))) + (sum(cast( Replace(KwotaMa,',','.') as money)))) as DziennikKwotaOperacji,idnaglowka   from #sm x group by NrZapisuDziennika, NrZapisuDziennikaIDocNumber,opisDziennika,RodzajDowodu,DataOperacji,DataDowodu, DataKsiegowania, KodOperatora,NrDowoduKsiegowego,OpisOperacji, idnaglowka)s";
					  // Built on cnn so the grouping select can read #sm.
					  adapter = new SqlDataAdapter(sql, cnn);
					  adapter.UpdateCommand = new SqlCommand(sql, cnn);
					  try {
					  ProgressWyswietl(adapter, "Dziennik");
					  adapter.Update(_Ds, "Dziennik");
					  // Fill appends one Dziennik row per group, creating Dziennik if missing,
					  // with rows marked Unchanged. LpZapisuDziennika comes from one #sm row
					  // sharing the document number. Without ORDER BY, which row is not fixed, and
					  // a NULL document number gives NULL.
					  adapter.Fill(_Ds, "Dziennik");
					  } 
					  catch (Exception)
					  {
					    // The hint is shown for any exception in this try, then throw rethrows it.
					    // The outer catch therefore shows its own message too and returns false.
					    MessageBox.Show("Proszę zwrócić uwagę, że wszystkie pozycje w Excelu posiadające ten sam JournalID i DocumentID powinny zawierać te same dane Dziennika (OpisDziennika, NrDowoduKsiegowego ,RodzajDowodu ,DataOperacji,DataDowodu, DataKsiegowania,KodOperatora,OpisOperacji) ");
					    throw;
					  }
					  finally
					  {
					    // Runs on success and on failure, so #sm is dropped either way.
					    cnn.Close();
					  }
					  }
						#region Dziennik
						// Runs whenever Dziennik exists, whether it was just filled by the
						// grouping or supplied some other way.
						if (_Ds.Tables["Dziennik"] != null) {
							sql = "";
							sql = "Select * from dbo.tbl_kr_Dziennik where id = 0";
							SqlDataAdapter adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
							cnn.Open();
							
							// NrZapisuDziennikaIDocNumber is used only for grouping and is not
							// written to tbl_kr_Dziennik.
							sql = @"INSERT INTO tbl_kr_Dziennik ( LpZapisuDziennika, NrZapisuDziennika, OpisDziennika, NrDowoduKsiegowego, RodzajDowodu, DataOperacji, DataDowodu, DataKsiegowania, KodOperatora, OpisOperacji, DziennikKwotaOperacji,IdNaglowka )VALUES( @LpZapisuDziennika, @NrZapisuDziennika, @OpisDziennika, @NrDowoduKsiegowego, @RodzajDowodu, @DataOperacji, @DataDowodu, @DataKsiegowania, @KodOperatora, @OpisOperacji, @DziennikKwotaOperacji,@IdNaglowka ) ";
							SqlCommand cmd = new SqlCommand(sql, cnn);
							
							// LpZapisuDziennika is sent as VarChar here although #sm held it as
							// int.
							cmd.Parameters.Add(new SqlParameter("@LpZapisuDziennika", SqlDbType.VarChar, 256, "LpZapisuDziennika"));
							cmd.Parameters.Add(new SqlParameter("@NrZapisuDziennika", SqlDbType.VarChar, 256, "NrZapisuDziennika"));
							cmd.Parameters.Add(new SqlParameter("@OpisDziennika", SqlDbType.VarChar, 256, "OpisDziennika"));
							cmd.Parameters.Add(new SqlParameter("@NrDowoduKsiegowego", SqlDbType.VarChar, 256, "NrDowoduKsiegowego"));
							cmd.Parameters.Add(new SqlParameter("@RodzajDowodu", SqlDbType.VarChar, 256, "RodzajDowodu"));
							cmd.Parameters.Add(new SqlParameter("@DataOperacji", SqlDbType.DateTime, 256, "DataOperacji"));
							cmd.Parameters.Add(new SqlParameter("@DataDowodu", SqlDbType.DateTime, 8, "DataDowodu"));
							cmd.Parameters.Add(new SqlParameter("@DataKsiegowania", SqlDbType.DateTime, 8, "DataKsiegowania"));
							cmd.Parameters.Add(new SqlParameter("@KodOperatora", SqlDbType.VarChar, 256, "KodOperatora"));
							cmd.Parameters.Add(new SqlParameter("@OpisOperacji", SqlDbType.VarChar, 256, "OpisOperacji"));
							cmd.Parameters.Add(new SqlParameter("@DziennikKwotaOperacji", SqlDbType.Money, 256, "DziennikKwotaOperacji"));
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
							adapter.InsertCommand = cmd;
							adapter.UpdateCommand = cmd;
							
							// Rows from the grouping Fill are Unchanged and would be skipped.
							// SetAdded makes every row an insert, and it accepts only Unchanged
							// rows.
							foreach (DataRow dr in _Ds.Tables["Dziennik"].Rows) {
								dr.SetAdded();
							}
							ProgressWyswietl(adapter, "Dziennik");
							// One INSERT per grouped journal entry, then the table is cleared and
							// the connection closed.
							adapter.Update(_Ds, "Dziennik");
							_Ds.Tables["Dziennik"].Rows.Clear();
							cnn.Close();
						}
						#endregion
						#region  ZOiS
						// Account balances; each amount is rounded upward to whole cents inside
						// the INSERT.
						if (_Ds.Tables["ZOiS"] != null) {
							sql = "";
							sql = "Select * from dbo.tbl_kr_ZOiS where id = 0";
							SqlDataAdapter adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
							cnn.Open();
							
							// CEILING(x*100)/100 rounds toward positive infinity at two decimals:
							// 12.341 gives 1234.1, ceiling 1235, so 12.35. For -12.341 the result
							// is -12.34, since the ceiling of -1234.1 is -1234.
							sql = @"INSERT INTO tbl_kr_ZOiS ( KodKonta, OpisKonta, TypKonta, KodZespolu, OpisZespolu, KodKategorii, OpisKategorii, KodPodkategorii, OpisPodkategorii, BilansOtwarciaWinien, BilansOtwarciaMa, ObrotyWinien, ObrotyMa, ObrotyWinienNarast, ObrotyMaNarast, SaldoWinien, SaldoMa,IdNaglowka )VALUES( @KodKonta, @OpisKonta, @TypKonta, @KodZespolu, @OpisZespolu, @KodKategorii, @OpisKategorii, @KodPodkategorii, @OpisPodkategorii, CEILING( @BilansOtwarciaWinien *100) /100, CEILING( @BilansOtwarciaMa *100) /100 ,CEILING( @ObrotyWinien *100) /100 ,CEILING( @ObrotyMa *100) /100,CEILING( @ObrotyWinienNarast *100) /100 ,CEILING( @ObrotyMaNarast *100) /100, CEILING(  @SaldoWinien *100) /100,CEILING(  @SaldoMa *100) /100 ,@IdNaglowka ) ";
							SqlCommand cmd = new SqlCommand(sql, cnn);
							
							cmd.Parameters.Add(new SqlParameter("@KodKonta", SqlDbType.VarChar, 256, "KodKonta"));
							cmd.Parameters.Add(new SqlParameter("@OpisKonta", SqlDbType.VarChar, 256, "OpisKonta"));
							cmd.Parameters.Add(new SqlParameter("@TypKonta", SqlDbType.VarChar, 256, "TypKonta"));
							cmd.Parameters.Add(new SqlParameter("@KodZespolu", SqlDbType.VarChar, 256, "KodZespolu"));
							cmd.Parameters.Add(new SqlParameter("@OpisZespolu", SqlDbType.VarChar, 256, "OpisZespolu"));
							cmd.Parameters.Add(new SqlParameter("@KodKategorii", SqlDbType.VarChar, 256, "KodKategorii"));
							cmd.Parameters.Add(new SqlParameter("@OpisKategorii", SqlDbType.VarChar, 256, "OpisKategorii"));
							cmd.Parameters.Add(new SqlParameter("@KodPodKategorii", SqlDbType.VarChar, 256, "KodPodKategorii"));
							cmd.Parameters.Add(new SqlParameter("@OpisPodKategorii", SqlDbType.VarChar, 256, "OpisPodKategorii"));
							cmd.Parameters.Add(new SqlParameter("@BilansOtwarciaWinien", SqlDbType.Money, 256, "BilansOtwarciaWinien"));
							cmd.Parameters.Add(new SqlParameter("@BilansOtwarciaMa", SqlDbType.Money, 256, "BilansOtwarciaMa"));
							cmd.Parameters.Add(new SqlParameter("@ObrotyWinien", SqlDbType.Money, 256, "ObrotyWinien"));
							cmd.Parameters.Add(new SqlParameter("@ObrotyMa", SqlDbType.Money, 256, "ObrotyMa"));
							cmd.Parameters.Add(new SqlParameter("@ObrotyWinienNarast", SqlDbType.Money, 256, "ObrotyWinienNarast"));
							cmd.Parameters.Add(new SqlParameter("@ObrotyMaNarast", SqlDbType.Money, 256, "ObrotyMaNarast"));
							cmd.Parameters.Add(new SqlParameter("@SaldoWinien", SqlDbType.Money, 256, "SaldoWinien"));
							cmd.Parameters.Add(new SqlParameter("@SaldoMa", SqlDbType.Money, 256, "SaldoMa"));
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
							// Only InsertCommand is set and no SetAdded pass runs here, so only
							// rows already Added are written. A Modified row throws.
							adapter.InsertCommand = cmd;
							ProgressWyswietl(adapter, "ZOiS");
							// One INSERT per Added ZOiS row, then the rows are cleared and the
							// connection closed.
							adapter.Update(_Ds, "ZOiS");
							_Ds.Tables["ZOiS"].Rows.Clear();
							cnn.Close();
						}
						#endregion
						#region Konto Zapis
						// Account entries, written straight from KontoZapis with the same upward
						// cent rounding on the four amounts.
						if (_Ds.Tables["KontoZapis"] != null) {
							sql = "";
							sql = "Select * from dbo.tbl_kr_KontoZapis where id = 0";
							SqlDataAdapter adapter = new SqlDataAdapter(sql, BaseData.CurrCnnStr);
							SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
							cnn.Open();
							
							// KwotaWinien, KwotaWinienWaluta, KwotaMa and KwotaMaWaluta pass
							// through CEILING(x*100)/100; the codes and descriptions are stored as
							// given.
							sql = @"INSERT INTO tbl_kr_KontoZapis ( LpZapisu, NrZapisu, KodKontaWinien, KwotaWinien, KwotaWinienWaluta, KodWalutyWinien, OpisZapisuWinien, KodKontaMa, KwotaMa, KwotaMaWaluta, KodWalutyMa, OpisZapisuMA, IdNaglowka )VALUES( @LpZapisu, @NrZapisu, @KodKontaWinien,CEILING( @KwotaWinien *100) /100 ,CEILING( @KwotaWinienWaluta *100) /100, @KodWalutyWinien, @OpisZapisuWinien, @KodKontaMa, CEILING(@KwotaMa *100) /100, CEILING(@KwotaMaWaluta *100) /100, @KodWalutyMa, @OpisZapisuMA, @IdNaglowka ) ";
							SqlCommand cmd = new SqlCommand(sql, cnn);
							
							cmd.Parameters.Add(new SqlParameter("@LpZapisu", SqlDbType.VarChar, 256, "LpZapisu"));
							cmd.Parameters.Add(new SqlParameter("@NrZapisu", SqlDbType.VarChar, 256, "NrZapisu"));
							cmd.Parameters.Add(new SqlParameter("@KodKontaWinien", SqlDbType.VarChar, 256, "KodKontaWinien"));
							cmd.Parameters.Add(new SqlParameter("@KwotaWinien", SqlDbType.Money, 256, "KwotaWinien"));
							cmd.Parameters.Add(new SqlParameter("@KwotaWinienWaluta", SqlDbType.Money, 256, "KwotaWinienWaluta"));
							cmd.Parameters.Add(new SqlParameter("@KodWalutyWinien", SqlDbType.VarChar, 256, "KodWalutyWinien"));
							cmd.Parameters.Add(new SqlParameter("@OpisZapisuWinien", SqlDbType.VarChar, 256, "OpisZapisuWinien"));
							cmd.Parameters.Add(new SqlParameter("@KodKontaMa", SqlDbType.VarChar, 256, "KodKontaMa"));
							cmd.Parameters.Add(new SqlParameter("@KwotaMa", SqlDbType.Money, 8, "KwotaMa"));
							cmd.Parameters.Add(new SqlParameter("@KwotaMaWaluta", SqlDbType.Money, 256, "KwotaMaWaluta"));
							cmd.Parameters.Add(new SqlParameter("@KodWalutyMa", SqlDbType.VarChar, 256, "KodWalutyMa"));
							cmd.Parameters.Add(new SqlParameter("@OpisZapisuMA", SqlDbType.VarChar, 256, "OpisZapisuMA"));
							cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
							// As with ZOiS, only rows already in the Added state are written.
							adapter.InsertCommand = cmd;
							ProgressWyswietl(adapter, "KontoZapis");
							adapter.Update(_Ds, "KontoZapis");
							_Ds.Tables["KontoZapis"].Rows.Clear();
							cnn.Close();
						}
						#endregion

					}
					#endregion
				}
			} catch (Exception exp) {
				// Every exception not handled inside a block ends here, after any tables written
				// before it remain saved.
				MessageBox.Show("Podczas zapisu danych napotkano błąd: " + exp.Message, "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				// Returning false signals the failed save. The finally block still runs before the
				// method returns.
				return false;
			} finally {
				// Runs after success and after failure, so the main form's gate is set to
				// BaseData.BramkaMF and the progress bar is hidden in both cases.
				BaseData.frm_main_static.UstawBramka(BaseData.BramkaMF);
				BaseData.frm_main_static.ProgresBarVisible(false);
			}
			// Reached only when no exception escaped the branch for the selected type.
			return true;
		}
	}
}
