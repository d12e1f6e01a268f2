/*
 * Saves a VAT register's purchase and sales rows to SQL Server: dodajZakup copies the parallel
 * arrays in Zakup into tbl_Zakup, and dodajSprzedaz copies those in Sprzedaz into tbl_Sprzedaz.
 * Each builds one parameterised INSERT. Then, for each index below the given count, it turns null
 * amounts into empty strings, rebinds every parameter and runs the insert on a connection opened
 * and closed around that row. All rows get the IdNaglowka value the caller passes in. The null
 * clean-up changes the shared arrays in place, and failures are shown in dialogs rather than
 * passed back to the caller.
 */
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI.TabbedMdi;
using JPKdll;
using LicenseServerConnector;
using MAPRegon;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Net.Http;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace JPK
{
	public partial class frm_Lista : Form
	{
        /// <summary>
        /// Inserts the first iZakupCount purchase entries, one row per index. Every Zakup array
        /// read here (the text fields, both dates and K_43 to K_50) must hold at least that many
        /// elements. A count of zero or less inserts nothing and opens no connection.
        /// sNoweIdNaglowka is written unchanged into IdNaglowka on every row.
        /// </summary>
        public void dodajZakup(string sNoweIdNaglowka, int iZakupCount)
        {
            // Index lookups, parsing and the database calls all run inside this try. An
            // out-of-range index or an unparsable amount therefore ends the loop at that row. Rows
            // inserted before it stay in the table, because each insert is a separate statement
            // with no surrounding transaction.
            try
            {
                // The connection string is read from BaseData.CurrCnnStr at call time. Creating
                // the object does not open it; that happens per row inside the loop.
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                // The column list and the VALUES list must stay in the same order and name the
                // same parameters as the Add calls below, sixteen in all. Adding a column means
                // changing the statement and the parameter block together.
                string sqlStatement = "INSERT INTO tbl_Zakup ( " +
                                        " LpZakupu, " +
                                        " NrDostawcy, " +
                                        " NazwaDostawcy, " +
                                        " AdresDostawcy, " +
                                        " DowodZakupu, " +
                                        " DataZakupu, " +
                                        " DataWplywu, " +
                                        " K_43, " +
                                        " K_44, " +
                                        " K_45, " +
                                        " K_46, " +
                                        " K_47, " +
                                        " K_48, " +
                                        " K_49, " +
                                        " K_50, " +
                                        " IdNaglowka " +
                                        " ) " +
                                        "VALUES" +
                                        "(" +
                                        "@LpZakupu, " +
                                        "@NrDostawcy, " +
                                        "@NazwaDostawcy, " +
                                        "@AdresDostawcy, " +
                                        "@DowodZakupu, " +
                                        "@DataZakupu, " +
                                        "@DataWplywu, " +
                                        "@K_43, " +
                                        "@K_44, " +
                                        "@K_45, " +
                                        "@K_46, " +
                                        "@K_47, " +
                                        "@K_48, " +
                                        "@K_49, " +
                                        "@K_50, " +
                                        "@IdNaglowka" +
                                        ") ";
                // One command object is reused for every row; only its parameter values change
                // between iterations.
                using (SqlCommand cmd = new SqlCommand(sqlStatement, cnn))
                {
                    // Index ii selects the same position in every parallel array, so one row is
                    // built from element ii of each.
                    for (int ii = 0; ii < iZakupCount; ii++)
                    {
                        // Only the eight amount arrays are normalised. A null becomes an empty
                        // string, which the conversions below turn into 0, so a missing amount is
                        // stored as zero instead of failing the parse. The change is written back
                        // into Zakup itself, so later readers of these arrays see empty strings
                        // where there were nulls.
                        if (Zakup.K_43[ii] == null)
                            Zakup.K_43[ii] = "";
                        if (Zakup.K_44[ii] == null)
                            Zakup.K_44[ii] = "";
                        if (Zakup.K_45[ii] == null)
                            Zakup.K_45[ii] = "";
                        if (Zakup.K_46[ii] == null)
                            Zakup.K_46[ii] = "";
                        if (Zakup.K_47[ii] == null)
                            Zakup.K_47[ii] = "";
                        if (Zakup.K_48[ii] == null)
                            Zakup.K_48[ii] = "";
                        if (Zakup.K_49[ii] == null)
                            Zakup.K_49[ii] = "";
                        if (Zakup.K_50[ii] == null)
                            Zakup.K_50[ii] = "";
                        // Parameters from the previous row are removed before new ones are added
                        // under the same names, so each execution carries exactly one value per
                        // placeholder.
                        cmd.Parameters.Clear();
                        // The five text fields are passed as they are, with no null or empty
                        // check.
                        cmd.Parameters.Add("@LpZakupu", SqlDbType.VarChar, 1000).Value = Zakup.LpZakupu[ii];
                        cmd.Parameters.Add("@NrDostawcy", SqlDbType.VarChar, 1000).Value = Zakup.NrDostawcy[ii];
                        cmd.Parameters.Add("@NazwaDostawcy", SqlDbType.VarChar, 1000).Value = Zakup.NazwaDostawcy[ii];
                        cmd.Parameters.Add("@AdresDostawcy", SqlDbType.VarChar, 1000).Value = Zakup.AdresDostawcy[ii];
                        cmd.Parameters.Add("@DowodZakupu", SqlDbType.VarChar, 1000).Value = Zakup.DowodZakupu[ii];
                        // The purchase date is handed over as the array's value and converted to
                        // DateTime when the command runs. If the text cannot be converted, the row
                        // fails and the catch below handles it.
                        cmd.Parameters.Add("@DataZakupu", SqlDbType.DateTime, 1000).Value = Zakup.DataZakupu[ii];
                        // An empty receipt date falls back to the purchase date, so both columns
                        // get the same value. A non-empty DataWplywu is used as given.
                        cmd.Parameters.Add("@DataWplywu", SqlDbType.DateTime, 1000).Value = Zakup.DataWplywu[ii] == "" ? Zakup.DataZakupu[ii] : Zakup.DataWplywu[ii].ToString();
                        cmd.Parameters.Add("@K_43", SqlDbType.Money, 1000).Value = Zakup.K_43[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Zakup.K_43[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_44", SqlDbType.Money, 1000).Value = Zakup.K_44[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Zakup.K_44[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_45", SqlDbType.Money, 1000).Value = Zakup.K_45[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Zakup.K_45[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_46", SqlDbType.Money, 1000).Value = Zakup.K_46[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Zakup.K_46[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_47", SqlDbType.Money, 1000).Value = Zakup.K_47[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Zakup.K_47[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_48", SqlDbType.Money, 1000).Value = Zakup.K_48[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Zakup.K_48[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_49", SqlDbType.Money, 1000).Value = Zakup.K_49[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Zakup.K_49[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_50", SqlDbType.Money, 1000).Value = Zakup.K_50[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Zakup.K_50[ii].Replace(".", ",")), 2));
                        // Every row of this call gets the same sNoweIdNaglowka in IdNaglowka,
                        // which is what groups them together.
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        // The connection is opened just before and closed just after each insert,
                        // so it is not held open between rows. The next iteration opens it again.
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }

            catch (Exception ex)
            {
                // Any failure in the loop lands here. The user sees the exception message and is
                // asked whether to view details. The method returns normally in both branches, so
                // the caller cannot tell from the call that some or all rows were not saved.
                DialogResult MsgBoxResult = MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (MsgBoxResult.Equals(DialogResult.No))
                    return;

                // Answering Yes shows the stack trace in a second dialog before the method
                // returns.
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sales counterpart of dodajZakup: inserts the first iSprzedazCount entries of the
        /// Sprzedaz arrays into tbl_Sprzedaz, each tagged with sNoweIdNaglowka, with thirty amount
        /// columns K_10 to K_39 instead of eight. The same rules hold: every array must hold at
        /// least that many elements, nothing is inserted for a count of zero or less, and rows
        /// saved before a failure remain.
        /// </summary>
        public void dodajSprzedaz(string sNoweIdNaglowka, int iSprzedazCount)
        {
            try
            {
                // As in dodajZakup, the connection string is read when the method runs, and the
                // connection is opened only per row.
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                // Thirty-eight columns and thirty-eight placeholders, kept in the same order as
                // the Add calls that follow. They must change together.
                string sqlStatement = "INSERT INTO tbl_Sprzedaz (" +
                                        "LpSprzedazy, " +
                                        "NrKontrahenta, " +
                                        " NazwaKontrahenta, " +
                                        " AdresKontrahenta, " +
                                        " DowodSprzedazy, " +
                                        " DataWystawienia, " +
                                        " DataSprzedazy, " +
                                        " K_10, " +
                                        " K_11, " +
                                        " K_12, " +
                                        " K_13, " +
                                        " K_14, " +
                                        " K_15, " +
                                        " K_16, " +
                                        " K_17, " +
                                        " K_18, " +
                                        " K_19, " +
                                        " K_20, " +
                                        " K_21, " +
                                        " K_22, " +
                                        " K_23, " +
                                        " K_24, " +
                                        " K_25, " +
                                        " K_26, " +
                                        " K_27, " +
                                        " K_28, " +
                                        " K_29, " +
                                        " K_30, " +
                                        " K_31, " +
                                        " K_32, " +
                                        " K_33, " +
                                        " K_34, " +
                                        " K_35, " +
                                        " K_36, " +
                                        " K_37, " +
                                        " K_38, " +
                                        " K_39, " +
                                        " IdNaglowka " +
                                        ")" +
                                        "VALUES" +
                                        "(" +
                                        "@LpSprzedazy, " +
                                        "@NrKontrahenta, " +
                                        "@NazwaKontrahenta, " +
                                        "@AdresKontrahenta, " +
                                        "@DowodSprzedazy, " +
                                        "@DataWystawienia, " +
                                        "@DataSprzedazy, " +
                                        "@K_10, " +
                                        "@K_11, " +
                                        "@K_12, " +
                                        "@K_13, " +
                                        "@K_14, " +
                                        "@K_15, " +
                                        "@K_16, " +
                                        "@K_17, " +
                                        "@K_18, " +
                                        "@K_19, " +
                                        "@K_20, " +
                                        "@K_21, " +
                                        "@K_22, " +
                                        "@K_23, " +
                                        "@K_24, " +
                                        "@K_25, " +
                                        "@K_26, " +
                                        "@K_27, " +
                                        "@K_28, " +
                                        "@K_29, " +
                                        "@K_30, " +
                                        "@K_31, " +
                                        "@K_32, " +
                                        "@K_33, " +
                                        "@K_34, " +
                                        "@K_35, " +
                                        "@K_36, " +
                                        "@K_37, " +
                                        "@K_38, " +
                                        "@K_39, " +
                                        "@IdNaglowka" +
                                        ") ";
                // Shared by all iterations; its parameter set is rebuilt for each row.
                using (SqlCommand cmd = new SqlCommand(sqlStatement, cnn))
                {
                    // ii indexes every Sprzedaz array at once, so element ii of each makes one
                    // tbl_Sprzedaz row.
                    for (int ii = 0; ii < iSprzedazCount; ii++)
                    {
                        // Nulls in the thirty amount arrays become empty strings, written back
                        // into Sprzedaz, so the conversions below store 0 for them instead of
                        // failing. Text and date arrays are not touched.
                        if (Sprzedaz.K_10[ii] == null)
                            Sprzedaz.K_10[ii] = "";
                        if (Sprzedaz.K_11[ii] == null)
                            Sprzedaz.K_11[ii] = "";
                        if (Sprzedaz.K_12[ii] == null)
                            Sprzedaz.K_12[ii] = "";
                        if (Sprzedaz.K_13[ii] == null)
                            Sprzedaz.K_13[ii] = "";
                        if (Sprzedaz.K_14[ii] == null)
                            Sprzedaz.K_14[ii] = "";
                        if (Sprzedaz.K_15[ii] == null)
                            Sprzedaz.K_15[ii] = "";
                        if (Sprzedaz.K_16[ii] == null)
                            Sprzedaz.K_16[ii] = "";
                        if (Sprzedaz.K_17[ii] == null)
                            Sprzedaz.K_17[ii] = "";
                        if (Sprzedaz.K_18[ii] == null)
                            Sprzedaz.K_18[ii] = "";
                        if (Sprzedaz.K_19[ii] == null)
                            Sprzedaz.K_19[ii] = "";
                        if (Sprzedaz.K_20[ii] == null)
                            Sprzedaz.K_20[ii] = "";
                        if (Sprzedaz.K_21[ii] == null)
                            Sprzedaz.K_21[ii] = "";
                        if (Sprzedaz.K_22[ii] == null)
                            Sprzedaz.K_22[ii] = "";
                        if (Sprzedaz.K_23[ii] == null)
                            Sprzedaz.K_23[ii] = "";
                        if (Sprzedaz.K_24[ii] == null)
                            Sprzedaz.K_24[ii] = "";
                        if (Sprzedaz.K_25[ii] == null)
                            Sprzedaz.K_25[ii] = "";
                        if (Sprzedaz.K_26[ii] == null)
                            Sprzedaz.K_26[ii] = "";
                        if (Sprzedaz.K_27[ii] == null)
                            Sprzedaz.K_27[ii] = "";
                        if (Sprzedaz.K_28[ii] == null)
                            Sprzedaz.K_28[ii] = "";
                        if (Sprzedaz.K_29[ii] == null)
                            Sprzedaz.K_29[ii] = "";
                        if (Sprzedaz.K_30[ii] == null)
                            Sprzedaz.K_30[ii] = "";
                        if (Sprzedaz.K_31[ii] == null)
                            Sprzedaz.K_31[ii] = "";
                        if (Sprzedaz.K_32[ii] == null)
                            Sprzedaz.K_32[ii] = "";
                        if (Sprzedaz.K_33[ii] == null)
                            Sprzedaz.K_33[ii] = "";
                        if (Sprzedaz.K_34[ii] == null)
                            Sprzedaz.K_34[ii] = "";
                        if (Sprzedaz.K_35[ii] == null)
                            Sprzedaz.K_35[ii] = "";
                        if (Sprzedaz.K_36[ii] == null)
                            Sprzedaz.K_36[ii] = "";
                        if (Sprzedaz.K_37[ii] == null)
                            Sprzedaz.K_37[ii] = "";
                        if (Sprzedaz.K_38[ii] == null)
                            Sprzedaz.K_38[ii] = "";
                        if (Sprzedaz.K_39[ii] == null)
                            Sprzedaz.K_39[ii] = "";
                        // Clearing first keeps one value per placeholder for this row.
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@LpSprzedazy", SqlDbType.VarChar, 1000).Value = Sprzedaz.LpSprzedazy[ii];
                        cmd.Parameters.Add("@NrKontrahenta", SqlDbType.VarChar, 1000).Value = Sprzedaz.NrKontrahenta[ii];
                        cmd.Parameters.Add("@NazwaKontrahenta", SqlDbType.VarChar, 1000).Value = Sprzedaz.NazwaKontrahenta[ii];
                        cmd.Parameters.Add("@AdresKontrahenta", SqlDbType.VarChar, 1000).Value = Sprzedaz.AdresKontrahenta[ii];
                        cmd.Parameters.Add("@DowodSprzedazy", SqlDbType.VarChar, 1000).Value = Sprzedaz.DowodSprzedazy[ii];
                        // DataWystawienia is used as given here and also serves as the fallback
                        // for the sale date below.
                        cmd.Parameters.Add("@DataWystawienia", SqlDbType.DateTime, 1000).Value = Sprzedaz.DataWystawienia[ii];
                        // When DataSprzedazy is empty, the issue date is stored as the sale date
                        // too, so an empty string is never sent for that column. Otherwise the
                        // sale date is passed as it is. Exactly one of the two branches adds
                        // @DataSprzedazy.
                        if (Sprzedaz.DataSprzedazy[ii] == "")
                            cmd.Parameters.Add("@DataSprzedazy", SqlDbType.DateTime, 1000).Value = Sprzedaz.DataWystawienia[ii];
                        else
                            cmd.Parameters.Add("@DataSprzedazy", SqlDbType.DateTime, 1000).Value = Sprzedaz.DataSprzedazy[ii];
                        // Same amount rule as in dodajZakup: the dot is replaced by a comma, the
                        // text is parsed under the current culture and rounded to two decimals,
                        // and an empty string becomes 0. Example: "19.999" becomes "19,999",
                        // parses to 19.999 and rounds to 20.00; "" stores 0.
                        cmd.Parameters.Add("@K_10", SqlDbType.Money, 1000).Value = Sprzedaz.K_10[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_10[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_11", SqlDbType.Money, 1000).Value = Sprzedaz.K_11[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_11[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_12", SqlDbType.Money, 1000).Value = Sprzedaz.K_12[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_12[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_13", SqlDbType.Money, 1000).Value = Sprzedaz.K_13[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_13[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_14", SqlDbType.Money, 1000).Value = Sprzedaz.K_14[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_14[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_15", SqlDbType.Money, 1000).Value = Sprzedaz.K_15[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_15[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_16", SqlDbType.Money, 1000).Value = Sprzedaz.K_16[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_16[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_17", SqlDbType.Money, 1000).Value = Sprzedaz.K_17[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_17[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_18", SqlDbType.Money, 1000).Value = Sprzedaz.K_18[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_18[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_19", SqlDbType.Money, 1000).Value = Sprzedaz.K_19[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_19[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_20", SqlDbType.Money, 1000).Value = Sprzedaz.K_20[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_20[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_21", SqlDbType.Money, 1000).Value = Sprzedaz.K_21[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_21[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_22", SqlDbType.Money, 1000).Value = Sprzedaz.K_22[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_22[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_23", SqlDbType.Money, 1000).Value = Sprzedaz.K_23[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_23[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_24", SqlDbType.Money, 1000).Value = Sprzedaz.K_24[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_24[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_25", SqlDbType.Money, 1000).Value = Sprzedaz.K_25[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_25[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_26", SqlDbType.Money, 1000).Value = Sprzedaz.K_26[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_26[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_27", SqlDbType.Money, 1000).Value = Sprzedaz.K_27[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_27[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_28", SqlDbType.Money, 1000).Value = Sprzedaz.K_28[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_28[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_29", SqlDbType.Money, 1000).Value = Sprzedaz.K_29[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_29[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_30", SqlDbType.Money, 1000).Value = Sprzedaz.K_30[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_30[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_31", SqlDbType.Money, 1000).Value = Sprzedaz.K_31[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_31[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_32", SqlDbType.Money, 1000).Value = Sprzedaz.K_32[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_32[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_33", SqlDbType.Money, 1000).Value = Sprzedaz.K_33[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_33[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_34", SqlDbType.Money, 1000).Value = Sprzedaz.K_34[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_34[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_35", SqlDbType.Money, 1000).Value = Sprzedaz.K_35[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_35[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_36", SqlDbType.Money, 1000).Value = Sprzedaz.K_36[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_36[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_37", SqlDbType.Money, 1000).Value = Sprzedaz.K_37[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_37[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_38", SqlDbType.Money, 1000).Value = Sprzedaz.K_38[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_38[ii].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@K_39", SqlDbType.Money, 1000).Value = Sprzedaz.K_39[ii] == "" ? 0 : Convert.ToDecimal(Math.Round(Convert.ToDouble(Sprzedaz.K_39[ii].Replace(".", ",")), 2));
                        // All rows from one call share this IdNaglowka value.
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        // The connection is opened, used and closed per row, as in dodajZakup.
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }

            catch (Exception ex)
            {
                // Failures are reported to the user only. The method returns normally whatever the
                // answer, so rows before the failing index remain saved and the rest are not
                // attempted.
                DialogResult MsgBoxResult = MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (MsgBoxResult.Equals(DialogResult.No))
                    return;

                // Yes leads to the stack trace dialog; No has already returned without it.
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

    }
}
