/*
 * Copies the purchase and sales rows held in the form's V7_Zakup and V7_Sprzedaz parallel arrays
 * into the tables tbl_V7_Zakup and tbl_V7_Sprzedaz, tagging every row with the header id passed
 * in. Both methods follow the same path. They build one parameterised INSERT, then loop over the
 * row count given by the caller. For each row they turn null amount cells into empty strings,
 * rebind all parameters and run the insert on a connection opened and closed around that single
 * row. Errors are not rethrown; they are shown to the user in message boxes, and rows already
 * inserted stay in the database.
 */
using System;
using System.Windows.Forms;
using Janus.Windows.Common;
using Janus.Windows.GridEX;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Security.Principal;
using System.Diagnostics;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace JPK
{
    public partial class frm_Lista : Form
    {  
        #region JPK V7

        /// <summary>
        /// Inserts rows 0 to iZakupCount-1 of V7_Zakup into tbl_V7_Zakup, one INSERT per row, and
        /// stores sNoweIdNaglowka in IdNaglowka on each of them. Every array read here must have at
        /// least iZakupCount elements; a shorter array throws IndexOutOfRangeException at the first
        /// missing index, which the catch block reports. A count of zero or less skips the loop, so
        /// nothing is written and no connection is opened.
        /// </summary>
        public void V7_dodajZakup(string sNoweIdNaglowka, int iZakupCount)
        {
            // Every failure in the loop ends up in the catch below, including a bad connection
            // string, a number or date that can't be parsed, or an SQL error. The method then
            // returns normally, so the caller can't tell from it whether all rows were saved.
            try
            {
                // The connection is built once but opened and closed separately for each row
                // inside the loop. No transaction wraps the loop, so each row is committed on its
                // own.
                SqlConnection oSqlConnection1 = new SqlConnection(BaseData.CurrCnnStr);
                // The column list and the VALUES list are matched by position. A column added or
                // removed here needs the same change in both lists and a matching Parameters.Add
                // call in the loop.
                string Query = "INSERT INTO tbl_V7_Zakup " + @"( LpZakupu, 
                                                            KodKrajuNadaniaTIN , 
                                                             NrDostawcy,  
                                                             NazwaDostawcy,   
                                                             DowodZakupu,  
                                                             DataZakupu,  
                                                             DataWplywu,
                                                             DokumentZakupu ,
                                                             MPP ,
                                                             IMP, 
                                                             K_40,  
                                                             K_41, 
                                                             K_42, 
                                                             K_43, 
                                                             K_44, 
                                                             K_45, 
                                                             K_46, 
                                                             K_47, 
                                                             ZakupVAT_Marza,  
                                                             IdNaglowka ) " + @"
                                                            VALUES
                                                            (@LpZakupu, 
                                                            @KodKrajuNadaniaTIN , 
                                                            @NrDostawcy, 
                                                            @NazwaDostawcy,  
                                                            @DowodZakupu, 
                                                            @DataZakupu, 
                                                            @DataWplywu,
                                                            @DokumentZakupu, 
                                                            @MPP, 
                                                            @IMP, 
                                                            @K_40, 
                                                            @K_41, 
                                                            @K_42, 
                                                            @K_43, 
                                                            @K_44, 
                                                            @K_45, 
                                                            @K_46, 
                                                            @K_47, 
                                                            @ZakupVAT_Marza, 
                                                            @IdNaglowka) ";
                // One command object serves the whole loop. Only its parameter values change from
                // row to row, because the SQL text stays the same.
                using (SqlCommand oSqlCommand = new SqlCommand(Query, oSqlConnection1))
                {
                    //Przechodzi przez kazdy element
                    for (int i = 0; i < iZakupCount; i++)
                    {
                        #region Obsluga danych NULL

                        // The amount columns K_40 to K_47 are normalised from null to "" so the
                        // empty-string test in the Money bindings below sends 0 for them. This
                        // writes into the shared V7_Zakup arrays, so those cells stay "" after the
                        // call. The other columns are passed as they are.
                        if (V7_Zakup.K_40[i] is null)
                        {
                            V7_Zakup.K_40[i] = "";
                        }

                        if (V7_Zakup.K_41[i] is null)
                        {
                            V7_Zakup.K_41[i] = "";
                        }
                        if (V7_Zakup.K_42[i] is null)
                        {
                            V7_Zakup.K_42[i] = "";
                        }
                        if (V7_Zakup.K_43[i] is null)
                        {
                            V7_Zakup.K_43[i] = "";
                        }

                        if (V7_Zakup.K_44[i] is null)
                        {
                            V7_Zakup.K_44[i] = "";
                        }

                        if (V7_Zakup.K_45[i] is null)
                        {
                            V7_Zakup.K_45[i] = "";
                        }

                        if (V7_Zakup.K_46[i] is null)
                        {
                            V7_Zakup.K_46[i] = "";
                        }

                        if (V7_Zakup.K_47[i] is null)
                        {
                            V7_Zakup.K_47[i] = "";
                        }

                        #endregion


                        // Each row starts from an empty parameter collection, so parameters added
                        // for earlier rows don't pile up on the command.
                        oSqlCommand.Parameters.Clear();
                        // Text fields are bound as VarChar with a declared size of 1000 and take
                        // the array value unchanged, including null.
                        oSqlCommand.Parameters.Add("@LpZakupu", System.Data.SqlDbType.VarChar, 1000).Value = V7_Zakup.LpZakupu[i];
                        oSqlCommand.Parameters.Add("@KodKrajuNadaniaTIN", System.Data.SqlDbType.VarChar, 1000).Value = V7_Zakup.KodKrajuNadaniaTIN[i];
                        oSqlCommand.Parameters.Add("@NrDostawcy", System.Data.SqlDbType.VarChar, 1000).Value = V7_Zakup.NrDostawcy[i];
                        oSqlCommand.Parameters.Add("@NazwaDostawcy", System.Data.SqlDbType.VarChar, 1000).Value = V7_Zakup.NazwaDostawcy[i];
                        oSqlCommand.Parameters.Add("@DowodZakupu", System.Data.SqlDbType.VarChar, 1000).Value = V7_Zakup.DowodZakupu[i];
                        // The date arrives as a string and is bound to a DateTime parameter.
                        // Converting it to a date is left to the data provider when the command
                        // runs, so a string it can't read fails at ExecuteNonQuery.
                        oSqlCommand.Parameters.Add("@DataZakupu", System.Data.SqlDbType.DateTime, 1000).Value = V7_Zakup.DataZakupu[i];
                        // The receipt date falls back to the purchase date only when its cell is
                        // exactly "". For example, DataWplywu[i] = "" stores DataZakupu[i] in both
                        // columns, while a filled DataWplywu[i] is passed through ToString and
                        // kept.
                        oSqlCommand.Parameters.Add("@DataWplywu", System.Data.SqlDbType.DateTime, 1000).Value = V7_Zakup.DataWplywu[i] == "" ? V7_Zakup.DataZakupu[i] : V7_Zakup.DataWplywu[i].ToString();
                        oSqlCommand.Parameters.Add("@DokumentZakupu", System.Data.SqlDbType.VarChar, 1000).Value = V7_Zakup.DokumentZakupu[i];
                        oSqlCommand.Parameters.Add("@MPP", System.Data.SqlDbType.VarChar, 1000).Value = V7_Zakup.MPP[i];
                        oSqlCommand.Parameters.Add("@IMP", System.Data.SqlDbType.VarChar, 1000).Value = V7_Zakup.IMP[i];

                        // An empty amount binds 0. Otherwise dots become commas, the string is
                        // parsed as a double with the current culture, rounded to 2 decimals
                        // (Math.Round rounds ties to even) and converted to decimal. Example:
                        // "1234.567" becomes "1234,567", which parses to 1234.567 under a culture
                        // using a comma as its decimal separator and is stored as 1234.57. The
                        // parse depends on that separator. A string that is still not a number
                        // after the replace, such as "1.234,56" turning into "1,234,56", throws
                        // FormatException and stops the loop at this row.
                        oSqlCommand.Parameters.Add("@K_40", System.Data.SqlDbType.Money, 1000).Value = V7_Zakup.K_40[i] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Zakup.K_40[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_41", System.Data.SqlDbType.Money, 1000).Value = V7_Zakup.K_41[i] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Zakup.K_41[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_42", System.Data.SqlDbType.Money, 1000).Value = V7_Zakup.K_42[i] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Zakup.K_42[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_43", System.Data.SqlDbType.Money, 1000).Value = V7_Zakup.K_43[i] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Zakup.K_43[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_44", System.Data.SqlDbType.Money, 1000).Value = V7_Zakup.K_44[i] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Zakup.K_44[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_45", System.Data.SqlDbType.Money, 1000).Value = V7_Zakup.K_45[i] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Zakup.K_45[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_46", System.Data.SqlDbType.Money, 1000).Value = V7_Zakup.K_46[i] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Zakup.K_46[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_47", System.Data.SqlDbType.Money, 1000).Value = V7_Zakup.K_47[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Zakup.K_47[i].Replace(".", ",")), 2));

                        // The margin marker is stored as text with no conversion.
                        oSqlCommand.Parameters.Add("@ZakupVAT_Marza", System.Data.SqlDbType.VarChar, 1000).Value = V7_Zakup.ZakupVAT_Marza[i];
                        // The same header id goes into every row of this call, which links all
                        // inserted purchase rows to one header.
                        oSqlCommand.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        // Opening just before the insert and closing right after keeps the
                        // connection open only while a single row is written. A row whose insert
                        // fails leaves the rows before it committed.
                        oSqlConnection1.Open();
                        oSqlCommand.ExecuteNonQuery();
                        oSqlConnection1.Close();

                    }
                }
            }
            catch (Exception e2)
            {
                // The first dialog shows only the exception message and asks whether to show
                // details. Answering No ends the method with nothing else shown.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + e2.Message + 
                    "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                    return;
                // Answering Yes shows the stack trace in a second dialog. The exception is not
                // rethrown after it.
                MessageBox.Show(e2.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Inserts rows 0 to iSprzedazCount-1 of V7_Sprzedaz into tbl_V7_Sprzedaz, one INSERT per
        /// row, each tagged with sNoweIdNaglowka. It follows the same loop, null handling, amount
        /// parsing and error reporting as V7_dodajZakup. It adds fallbacks for optional dates and
        /// bit conversion for two flags. Every array it indexes without ?[ ] must exist and hold at
        /// least iSprzedazCount elements.
        /// </summary>
        public void V7_dodajSprzedaz(string sNoweIdNaglowka, int iSprzedazCount)
        {
            // As with the purchase insert, any exception is caught and shown to the user, not
            // passed to the caller, and rows written before the failure remain.
            try
            {
                // One connection object is reused. It is opened and closed around each row's
                // insert, with no transaction across rows.
                SqlConnection oSqlConnection1 = new SqlConnection(BaseData.CurrCnnStr);
                // Columns and VALUES placeholders are matched by position. A change to this list
                // needs the same change in the other list and in the bindings below.
                string Query = "INSERT INTO tbl_V7_Sprzedaz " +
                                    "(LpSprzedazy,KodKrajuNadaniaTIN , NrKontrahenta,  NazwaKontrahenta,  DowodSprzedazy,  DataWystawienia,  DataSprzedazy," +
                                         "TypDokumentu, GTU_01, GTU_02, GTU_03, GTU_04, GTU_05, GTU_06, GTU_07, GTU_08, GTU_09, GTU_10, GTU_11, GTU_12, GTU_13, SW, EE, TP, TT_WNT, TT_D, MR_T, MR_UZ, I_42, I_63, B_SPV, B_SPV_DOSTAWA, B_MPV_PROWIZJA, MPP, KorektaPodstawyOpodt, " +
                                    " K_10,  K_11,  K_12,  K_13,  K_14,  K_15,  K_16,  K_17,  K_18,  K_19,  K_20,  K_21,  K_22,  K_23,  K_24,  K_25,  K_26,  K_27,  K_28,  K_29,  K_30,  K_31,  K_32,  K_33,  K_34,  K_35,  K_36, " +
                                     "WSTO_EE, IED, TerminPlatnosci, DataZaplaty, IdNaglowka )" +
                                     "VALUES(" +
                                     "@LpSprzedazy,@KodKrajuNadaniaTIN , @NrKontrahenta, @NazwaKontrahenta,@DowodSprzedazy, @DataWystawienia, @DataSprzedazy," +
                                     "@TypDokumentu,@GTU_01,@GTU_02,@GTU_03,@GTU_04,@GTU_05,@GTU_06,@GTU_07,@GTU_08,@GTU_09,@GTU_10,@GTU_11,@GTU_12,@GTU_13,@SW,@EE,@TP,@TT_WNT,@TT_D,@MR_T,@MR_UZ,@I_42, @I_63, @B_SPV, @B_SPV_DOSTAWA, @B_MPV_PROWIZJA, @MPP, @KorektaPodstawyOpodt, @K_10, @K_11, @K_12, @K_13, @K_14, @K_15, @K_16, @K_17, @K_18, @K_19, @K_20, @K_21, @K_22, @K_23, @K_24, @K_25, @K_26, @K_27, @K_28, @K_29, @K_30, @K_31, @K_32, @K_33, @K_34, @K_35, @K_36, @WSTO_EE, @IED, @TerminPlatnosci, @DataZaplaty, @IdNaglowka ) ";
                // The command text is fixed, so one command is reused and only its parameters are
                // rebuilt for each row.
                using (SqlCommand oSqlCommand = new SqlCommand(Query, oSqlConnection1))
                {
                    //Przechodzi przez kazdy element
                    for (int i = 0; i < iSprzedazCount; i++)
                    {
                        #region Obsluga danych NULL
                        // Null amounts in K_10 to K_36 become "" so the Money bindings below send
                        // 0 for them. These assignments change the shared V7_Sprzedaz arrays,
                        // which keep the "" after the call.
                        if (V7_Sprzedaz.K_10[i] is null) { V7_Sprzedaz.K_10[i] = ""; }
                        if (V7_Sprzedaz.K_11[i] is null) { V7_Sprzedaz.K_11[i] = ""; }
                        if (V7_Sprzedaz.K_12[i] is null) { V7_Sprzedaz.K_12[i] = ""; }
                        if (V7_Sprzedaz.K_13[i] is null) { V7_Sprzedaz.K_13[i] = ""; }
                        if (V7_Sprzedaz.K_14[i] is null) { V7_Sprzedaz.K_14[i] = ""; }
                        if (V7_Sprzedaz.K_15[i] is null) { V7_Sprzedaz.K_15[i] = ""; }
                        if (V7_Sprzedaz.K_16[i] is null) { V7_Sprzedaz.K_16[i] = ""; }
                        if (V7_Sprzedaz.K_17[i] is null) { V7_Sprzedaz.K_17[i] = ""; }
                        if (V7_Sprzedaz.K_18[i] is null) { V7_Sprzedaz.K_18[i] = ""; }
                        if (V7_Sprzedaz.K_19[i] is null) { V7_Sprzedaz.K_19[i] = ""; }
                        if (V7_Sprzedaz.K_20[i] is null) { V7_Sprzedaz.K_20[i] = ""; }
                        if (V7_Sprzedaz.K_21[i] is null) { V7_Sprzedaz.K_21[i] = ""; }
                        if (V7_Sprzedaz.K_22[i] is null) { V7_Sprzedaz.K_22[i] = ""; }
                        if (V7_Sprzedaz.K_23[i] is null) { V7_Sprzedaz.K_23[i] = ""; }
                        if (V7_Sprzedaz.K_24[i] is null) { V7_Sprzedaz.K_24[i] = ""; }
                        if (V7_Sprzedaz.K_25[i] is null) { V7_Sprzedaz.K_25[i] = ""; }
                        if (V7_Sprzedaz.K_26[i] is null) { V7_Sprzedaz.K_26[i] = ""; }
                        if (V7_Sprzedaz.K_27[i] is null) { V7_Sprzedaz.K_27[i] = ""; }
                        if (V7_Sprzedaz.K_28[i] is null) { V7_Sprzedaz.K_28[i] = ""; }
                        if (V7_Sprzedaz.K_29[i] is null) { V7_Sprzedaz.K_29[i] = ""; }
                        if (V7_Sprzedaz.K_30[i] is null) { V7_Sprzedaz.K_30[i] = ""; }
                        if (V7_Sprzedaz.K_31[i] is null) { V7_Sprzedaz.K_31[i] = ""; }
                        if (V7_Sprzedaz.K_32[i] is null) { V7_Sprzedaz.K_32[i] = ""; }
                        if (V7_Sprzedaz.K_33[i] is null) { V7_Sprzedaz.K_33[i] = ""; }
                        if (V7_Sprzedaz.K_34[i] is null) { V7_Sprzedaz.K_34[i] = ""; }
                        if (V7_Sprzedaz.K_35[i] is null) { V7_Sprzedaz.K_35[i] = ""; }
                        if (V7_Sprzedaz.K_36[i] is null) { V7_Sprzedaz.K_36[i] = ""; }
                        #endregion

                        // Clearing first keeps each row's parameter set free of those added for
                        // previous rows.
                        oSqlCommand.Parameters.Clear();
                        oSqlCommand.Parameters.Add("@LpSprzedazy", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.LpSprzedazy[i];
                        oSqlCommand.Parameters.Add("@KodKrajuNadaniaTIN", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.KodKrajuNadaniaTIN[i];
                        oSqlCommand.Parameters.Add("@NrKontrahenta", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.NrKontrahenta[i];
                        oSqlCommand.Parameters.Add("@NazwaKontrahenta", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.NazwaKontrahenta[i];
                        oSqlCommand.Parameters.Add("@DowodSprzedazy", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.DowodSprzedazy[i];
                        // The issue date is a string bound to a DateTime parameter. The provider
                        // converts it when the command runs, so an unreadable value fails at
                        // ExecuteNonQuery.
                        oSqlCommand.Parameters.Add("@DataWystawienia", System.Data.SqlDbType.DateTime, 1000).Value = V7_Sprzedaz.DataWystawienia[i];

                        // The null-conditional index covers both a missing DataSprzedazy array and
                        // an empty or null cell. Either case stores the issue date as the sale
                        // date. This is broader than the purchase receipt-date fallback, which
                        // reacts only to an exact "".
                        if (string.IsNullOrEmpty(V7_Sprzedaz.DataSprzedazy?[i]))
                        {
                            oSqlCommand.Parameters.Add("@DataSprzedazy", System.Data.SqlDbType.DateTime, 1000).Value = V7_Sprzedaz.DataWystawienia[i];
                        }
                        else
                        {
                            oSqlCommand.Parameters.Add("@DataSprzedazy", System.Data.SqlDbType.DateTime, 1000).Value = V7_Sprzedaz.DataSprzedazy[i];
                        }
                          

                        // Document type, GTU markers and the other procedure flags that follow are
                        // stored as text exactly as held in the arrays, null included.
                        oSqlCommand.Parameters.Add("@TypDokumentu", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.TypDokumentu[i];
                        oSqlCommand.Parameters.Add("@GTU_01", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_01[i];
                        oSqlCommand.Parameters.Add("@GTU_02 ", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_02[i];
                        oSqlCommand.Parameters.Add("@GTU_03", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_03[i];
                        oSqlCommand.Parameters.Add("@GTU_04 ", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_04[i];
                        oSqlCommand.Parameters.Add("@GTU_05", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_05[i];
                        oSqlCommand.Parameters.Add("@GTU_06", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_06[i];
                        oSqlCommand.Parameters.Add("@GTU_07", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_07[i];
                        oSqlCommand.Parameters.Add("@GTU_08", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_08[i];
                        oSqlCommand.Parameters.Add("@GTU_09", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_09[i];
                        oSqlCommand.Parameters.Add("@GTU_10", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_10[i];
                        oSqlCommand.Parameters.Add("@GTU_11", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_11[i];
                        oSqlCommand.Parameters.Add("@GTU_12", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_12[i];
                        oSqlCommand.Parameters.Add("@GTU_13", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.GTU_13[i];
                        oSqlCommand.Parameters.Add("@SW", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.SW[i];
                        oSqlCommand.Parameters.Add("@EE", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.EE[i];
                        oSqlCommand.Parameters.Add("@TP", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.TP[i];
                        oSqlCommand.Parameters.Add("@TT_WNT", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.TT_WNT[i];
                        oSqlCommand.Parameters.Add("@TT_D", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.TT_D[i];
                        oSqlCommand.Parameters.Add("@MR_T", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.MR_T[i];
                        oSqlCommand.Parameters.Add("@MR_UZ", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.MR_UZ[i];
                        oSqlCommand.Parameters.Add("@I_42", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.I_42[i];
                        oSqlCommand.Parameters.Add("@I_63 ", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.I_63[i];
                        oSqlCommand.Parameters.Add("@B_SPV ", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.B_SPV[i];
                        oSqlCommand.Parameters.Add("@B_SPV_DOSTAWA ", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.B_SPV_DOSTAWA[i];
                        oSqlCommand.Parameters.Add("@B_MPV_PROWIZJA", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.B_MPV_PROWIZJA[i];
                        oSqlCommand.Parameters.Add("@MPP", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.MPP[i];
                        oSqlCommand.Parameters.Add("@KorektaPodstawyOpodt ", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.KorektaPodstawyOpodt[i];


                        // An empty amount binds 0. Otherwise dots become commas, the string is
                        // parsed as a double with the current culture, rounded to 2 decimals and
                        // stored as decimal. For example "99.995" becomes "99,995", which parses
                        // under a comma-separator culture to a double near 99.995 and rounds to
                        // 99.99 or 100.00 depending on the value the double holds. Unparseable
                        // text throws FormatException, which the catch reports.
                        oSqlCommand.Parameters.Add("@K_10", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_10[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_10[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_11", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_11[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_11[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_12", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_12[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_12[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_13", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_13[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_13[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_14", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_14[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_14[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_15", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_15[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_15[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_16", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_16[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_16[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_17", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_17[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_17[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_18", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_18[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_18[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_19", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_19[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_19[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_20", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_20[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_20[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_21", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_21[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_21[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_22", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_22[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_22[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_23", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_23[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_23[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_24", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_24[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_24[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_25", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_25[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_25[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_26", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_26[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_26[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_27", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_27[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_27[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_28", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_28[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_28[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_29", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_29[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_29[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_30", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_30[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_30[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_31", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_31[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_31[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_32", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_32[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_32[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_33", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_33[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_33[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_34", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_34[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_34[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_35", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_35[i] == "" ? 0 :  Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_35[i].Replace(".", ",")), 2));
                        oSqlCommand.Parameters.Add("@K_36", System.Data.SqlDbType.Money, 1000).Value = V7_Sprzedaz.K_36[i] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(V7_Sprzedaz.K_36[i].Replace(".", ",")), 2));

                        oSqlCommand.Parameters.Add("@SprzedazVAT_Marza ", System.Data.SqlDbType.VarChar, 1000).Value = V7_Sprzedaz.SprzedazVAT_Marza[i];

                        // The flag is true only when the cell is exactly "1". Any other value,
                        // including "0", "", null or "true", stores false. The WSTO_EE array
                        // itself must exist, since it is indexed without a null check.
                        oSqlCommand.Parameters.Add("@WSTO_EE", System.Data.SqlDbType.Bit).Value = V7_Sprzedaz.WSTO_EE[i] == "1" ? true : false; 
                        // Same rule as WSTO_EE: only "1" gives true. The array has to exist.
                        oSqlCommand.Parameters.Add("@IED", System.Data.SqlDbType.Bit).Value = V7_Sprzedaz.IED[i] == "1" ? true : false;

                        // A missing TerminPlatnosci array, or a null or empty cell, stores SQL
                        // NULL. Any other string is bound to the DateTime parameter for the
                        // provider to convert.
                        if (!string.IsNullOrEmpty(V7_Sprzedaz.TerminPlatnosci?[i]))
                            oSqlCommand.Parameters.Add("@TerminPlatnosci", System.Data.SqlDbType.DateTime).Value = V7_Sprzedaz.TerminPlatnosci[i];
                        else
                            oSqlCommand.Parameters.Add("@TerminPlatnosci", System.Data.SqlDbType.DateTime).Value = DBNull.Value;

                        // Payment date follows the same rule as the due date: a missing array or
                        // an empty cell becomes SQL NULL, and any other value is sent as given.
                        if (!string.IsNullOrEmpty(V7_Sprzedaz.DataZaplaty?[i]))
                            oSqlCommand.Parameters.Add("@DataZaplaty", System.Data.SqlDbType.DateTime).Value = V7_Sprzedaz.DataZaplaty[i];
                        else
                            oSqlCommand.Parameters.Add("@DataZaplaty", System.Data.SqlDbType.DateTime).Value = DBNull.Value;

                        // Every sales row from this call carries the same header id, which ties
                        // them to one header record.
                        oSqlCommand.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        // The connection is open only for this row's insert. If the insert throws,
                        // the rows already written stay committed.
                        oSqlConnection1.Open();
                        oSqlCommand.ExecuteNonQuery();
                        oSqlConnection1.Close();

                    }
                }
            }
            catch(Exception e2)
            {
                // The first dialog shows the exception message and asks whether to show details.
                // Answering No returns at once.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + e2.Message +
                    "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                    return;
                // Answering Yes shows the stack trace. The method then returns normally and the
                // exception goes no further.
                MessageBox.Show(e2.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

    }
}
