/*
 * Copies invoice data held in parallel arrays (Faktura, FakturaWiersz, StawkiPodatku) into three
 * SQL tables, tagging every inserted row with a header id the caller supplies. Each method builds
 * one parameterized INSERT and reuses that command for every index from 0 to the given count. Per
 * row it clears and refills the parameters, opens the shared connection, executes, and closes it
 * again. Index i of every array in a group describes the same record, so all arrays in a group
 * must hold at least count entries. An exception ends the loop at the failing row and shows a
 * dialog; earlier rows stay inserted because no transaction wraps the loop.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        #region Metody do zapisu danych z JPK do bazy danych
        /// <summary>
        /// Metoda zapisuje rekordy do tabeli tbl_fa_faktura
        /// </summary>
        public void dodajFaktura(string sNoweIdNaglowka, int iFakturaCount)
        {
            // The whole loop sits inside this try, so the first bad row stops all later rows. The
            // exception is not rethrown, so the method returns normally whether or not every row
            // was written.
            try
            {
                // One connection serves every row; it is opened just before each insert and closed
                // right after it.
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                // SqlClient binds parameters by name, not by position, so the Add calls below may
                // come in any order (for example @IdNaglowka is added before @p_14_1W). Each name
                // used here still needs exactly one matching Add.
                string strSQL1 = "INSERT INTO tbl_fa_faktura " +
                    "(P_1, P_2A, P_3A, P_3B, P_3C, P_3D, P_4A, P_4B, P_5A, P_5B, P_6, P_13_1, P_14_1, P_13_2, P_14_2, P_13_3, P_14_3, P_13_4, P_14_4, P_13_5, P_14_5, P_13_6, P_13_7, P_15, P_16, P_17, P_18, P_19, P_19A, P_19B, P_19C, P_20, P_20A, P_20B, P_21, P_21A, P_21B, P_21C, P_22A, P_22B, P_22C, P_23, P_106E_2, P_106E_3, P_106E_3A, RodzajFaktury, PrzyczynaKorekty, NrFaKorygowanej, OkresFaKorygowanej, ZALZaplata, ZALPodatek,p_14_1W,p_14_2W,p_14_3W,p_14_4W,p_18A,p_22,NrFaZaliczkowej,kodwaluty, IdNaglowka ) " +
                    "VALUES(@P_1, @P_2A,@P_3A,@P_3B,@P_3C,@P_3D,@P_4A,@P_4B,@P_5A,@P_5B,@P_6,@P_13_1,@P_14_1,@P_13_2,@P_14_2,@P_13_3,@P_14_3,@P_13_4,@P_14_4,@P_13_5,@P_14_5,@P_13_6,@P_13_7,@P_15,@P_16,@P_17,@P_18,@P_19,@P_19A,@P_19B,@P_19C,@P_20,@P_20A,@P_20B,@P_21,@P_21A,@P_21B,@P_21C,@P_22A,@P_22B,@P_22C,@P_23,@P_106E_2,@P_106E_3,@P_106E_3A,@RodzajFaktury,@PrzyczynaKorekty,@NrFaKorygowanej,@OkresFaKorygowanej,@ZALZaplata,@ZALPodatek,@P_14_1W,@P_14_2W,@P_14_3W,@P_14_4W,@P_18A,@P_22,@NrFaZaliczkowej,@kodwaluty ,@IdNaglowka ) ";
                using (var cmd = new SqlCommand(strSQL1, cnn))
                {
                    // iFakturaCount comes from the caller; if it exceeds any Faktura array's
                    // length, the IndexOutOfRangeException lands in the catch below.
                    for (int i = 0; i < iFakturaCount; i++)
                    {
                        // Nulls are turned into "" in the Faktura arrays themselves, so the data
                        // is changed as a side effect. Without this step, the later == "" tests
                        // would not catch null and Replace would throw on it.
                        if (Faktura.P_1[i] == null) { Faktura.P_1[i] = ""; }
                        if (Faktura.P_2A[i] == null) { Faktura.P_2A[i] = ""; }
                        if (Faktura.P_3A[i] == null) { Faktura.P_3A[i] = ""; }
                        if (Faktura.P_3B[i] == null) { Faktura.P_3B[i] = ""; }
                        if (Faktura.P_3C[i] == null) { Faktura.P_3C[i] = ""; }
                        if (Faktura.P_3D[i] == null) { Faktura.P_3D[i] = ""; }
                        if (Faktura.P_4A[i] == null) { Faktura.P_4A[i] = ""; }
                        if (Faktura.P_4B[i] == null) { Faktura.P_4B[i] = ""; }
                        if (Faktura.P_5A[i] == null) { Faktura.P_5A[i] = ""; }
                        if (Faktura.P_5B[i] == null) { Faktura.P_5B[i] = ""; }
                        if (Faktura.P_6[i] == null) { Faktura.P_6[i] = ""; }
                        if (Faktura.P_13_1[i] == null) { Faktura.P_13_1[i] = ""; }
                        if (Faktura.P_14_1[i] == null) { Faktura.P_14_1[i] = ""; }
                        if (Faktura.P_13_2[i] == null) { Faktura.P_13_2[i] = ""; }
                        if (Faktura.P_14_2[i] == null) { Faktura.P_14_2[i] = ""; }
                        if (Faktura.P_13_3[i] == null) { Faktura.P_13_3[i] = ""; }
                        if (Faktura.P_14_3[i] == null) { Faktura.P_14_3[i] = ""; }
                        if (Faktura.P_13_4[i] == null) { Faktura.P_13_4[i] = ""; }
                        if (Faktura.P_14_4[i] == null) { Faktura.P_14_4[i] = ""; }
                        if (Faktura.P_13_5[i] == null) { Faktura.P_13_5[i] = ""; }
                        if (Faktura.P_14_5[i] == null) { Faktura.P_14_5[i] = ""; }
                        if (Faktura.P_13_6[i] == null) { Faktura.P_13_6[i] = ""; }
                        if (Faktura.P_13_7[i] == null) { Faktura.P_13_7[i] = ""; }
                        if (Faktura.P_15[i] == null) { Faktura.P_15[i] = ""; }
                        if (Faktura.P_16[i] == null) { Faktura.P_16[i] = ""; }
                        if (Faktura.P_17[i] == null) { Faktura.P_17[i] = ""; }
                        if (Faktura.P_18[i] == null) { Faktura.P_18[i] = ""; }
                        if (Faktura.P_19[i] == null) { Faktura.P_19[i] = ""; }
                        if (Faktura.P_19A[i] == null) { Faktura.P_19A[i] = ""; }
                        if (Faktura.P_19B[i] == null) { Faktura.P_19B[i] = ""; }
                        if (Faktura.P_19C[i] == null) { Faktura.P_19C[i] = ""; }
                        if (Faktura.P_20[i] == null) { Faktura.P_20[i] = ""; }
                        if (Faktura.P_20A[i] == null) { Faktura.P_20A[i] = ""; }
                        if (Faktura.P_20B[i] == null) { Faktura.P_20B[i] = ""; }
                        if (Faktura.P_21[i] == null) { Faktura.P_21[i] = ""; }
                        if (Faktura.P_21A[i] == null) { Faktura.P_21A[i] = ""; }
                        if (Faktura.P_21B[i] == null) { Faktura.P_21B[i] = ""; }
                        if (Faktura.P_21C[i] == null) { Faktura.P_21C[i] = ""; }
                        if (Faktura.P_22A[i] == null) { Faktura.P_22A[i] = ""; }
                        if (Faktura.P_22B[i] == null) { Faktura.P_22B[i] = ""; }
                        if (Faktura.P_22C[i] == null) { Faktura.P_22C[i] = ""; }
                        if (Faktura.P_23[i] == null) { Faktura.P_23[i] = ""; }
                        if (Faktura.P_106E_2[i] == null) { Faktura.P_106E_2[i] = ""; }
                        if (Faktura.P_106E_3[i] == null) { Faktura.P_106E_3[i] = ""; }
                        if (Faktura.P_106E_3A[i] == null) { Faktura.P_106E_3A[i] = ""; }
                        if (Faktura.RodzajFaktury[i] == null) { Faktura.RodzajFaktury[i] = ""; }
                        if (Faktura.PrzyczynaKorekty[i] == null) { Faktura.PrzyczynaKorekty[i] = ""; }
                        if (Faktura.NrFaKorygowanej[i] == null) { Faktura.NrFaKorygowanej[i] = ""; }
                        if (Faktura.OkresFaKorygowanej[i] == null) { Faktura.OkresFaKorygowanej[i] = ""; }
                        if (Faktura.ZalZaplata[i] == null) { Faktura.ZalZaplata[i] = ""; }
                        if (Faktura.ZalPodatek[i] == null) { Faktura.ZalPodatek[i] = ""; }
                        if (Faktura.KodWaluty[i] == null) { Faktura.KodWaluty[i] = ""; }
                        if (Faktura.P_14_1W[i] == null) { Faktura.P_14_1W[i] = ""; }
                        if (Faktura.P_14_2W[i] == null) { Faktura.P_14_2W[i] = ""; }
                        if (Faktura.P_14_3W[i] == null) { Faktura.P_14_3W[i] = ""; }
                        if (Faktura.P_14_4W[i] == null) { Faktura.P_14_4W[i] = ""; }
                        if (Faktura.P_18A[i] == null) { Faktura.P_18A[i] = ""; }
                        if (Faktura.P_22[i] == null) { Faktura.P_22[i] = ""; }
                        if (Faktura.NrFaZaliczkowej[i] == null) { Faktura.NrFaZaliczkowej[i] = ""; }

                        // The same SqlCommand is reused for every row, so the previous row's
                        // parameters must be removed before re-adding parameters with the same
                        // names.
                        cmd.Parameters.Clear();

                        // P_1 has no empty-string fallback: Convert.ToDateTime("") throws
                        // FormatException, so an empty P_1 aborts the save at this row. .Date
                        // drops any time part.
                        cmd.Parameters.Add("@P_1", SqlDbType.DateTime, 1000).Value = Convert.ToDateTime(Faktura.P_1[i]).Date;
                        cmd.Parameters.Add("@P_2A", SqlDbType.VarChar, 1000).Value = Faktura.P_2A[i];
                        cmd.Parameters.Add("@P_3A", SqlDbType.VarChar, 1000).Value = Faktura.P_3A[i];
                        cmd.Parameters.Add("@P_3B", SqlDbType.VarChar, 1000).Value = Faktura.P_3B[i];
                        cmd.Parameters.Add("@P_3C", SqlDbType.VarChar, 1000).Value = Faktura.P_3C[i];
                        cmd.Parameters.Add("@P_3D", SqlDbType.VarChar, 1000).Value = Faktura.P_3D[i];
                        cmd.Parameters.Add("@P_4A", SqlDbType.VarChar, 1000).Value = Faktura.P_4A[i];
                        cmd.Parameters.Add("@P_4B", SqlDbType.VarChar, 1000).Value = Faktura.P_4B[i];
                        cmd.Parameters.Add("@P_5A", SqlDbType.VarChar, 1000).Value = Faktura.P_5A[i];
                        cmd.Parameters.Add("@P_5B", SqlDbType.VarChar, 1000).Value = Faktura.P_5B[i];
                        // An empty P_6 falls back to today's date. Otherwise the parsed value is
                        // cut to midnight with .Date.
                        cmd.Parameters.Add("@P_6", SqlDbType.DateTime, 1000).Value = (Faktura.P_6[i] == null || Faktura.P_6[i] == "" ? DateTime.Today : Convert.ToDateTime(Faktura.P_6[i]).Date);
                        // An empty amount becomes 0. Otherwise dots are swapped for commas and
                        // Convert.ToDecimal parses the text with the current culture, so "123.456"
                        // reads as 123.456 where comma is the decimal separator.
                        // Math.Round(decimal, 2) uses banker's rounding: 123.456 gives 123.46, but
                        // "0.125" gives 0.12.
                        cmd.Parameters.Add("@P_13_1", SqlDbType.Money, 1000).Value = (Faktura.P_13_1[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_13_1[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_14_1", SqlDbType.Money, 1000).Value = (Faktura.P_14_1[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_14_1[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_13_2", SqlDbType.Money, 1000).Value = (Faktura.P_13_2[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_13_2[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_14_2", SqlDbType.Money, 1000).Value = (Faktura.P_14_2[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_14_2[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_13_3", SqlDbType.Money, 1000).Value = (Faktura.P_13_3[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_13_3[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_14_3", SqlDbType.Money, 1000).Value = (Faktura.P_14_3[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_14_3[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_13_4", SqlDbType.Money, 1000).Value = (Faktura.P_13_4[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_13_4[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_14_4", SqlDbType.Money, 1000).Value = (Faktura.P_14_4[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_14_4[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_13_5", SqlDbType.Money, 1000).Value = (Faktura.P_13_5[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_13_5[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_14_5", SqlDbType.Money, 1000).Value = (Faktura.P_14_5[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_14_5[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_13_6", SqlDbType.Money, 1000).Value = (Faktura.P_13_6[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_13_6[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_13_7", SqlDbType.Money, 1000).Value = (Faktura.P_13_7[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_13_7[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@P_15", SqlDbType.Money, 1000).Value = (Faktura.P_15[i] == "" ? 0 : Math.Round(Convert.ToDecimal(Faktura.P_15[i].Replace(".", ",")), 2));
                        // The raw string goes into a Bit parameter and is only converted when the
                        // command executes. Text the provider cannot turn into a bit makes
                        // ExecuteNonQuery throw and ends the loop.
                        cmd.Parameters.Add("@P_16", SqlDbType.Bit, 1000).Value = Faktura.P_16[i];
                        cmd.Parameters.Add("@P_17", SqlDbType.Bit, 1000).Value = Faktura.P_17[i];
                        cmd.Parameters.Add("@P_18", SqlDbType.Bit, 1000).Value = Faktura.P_18[i];
                        cmd.Parameters.Add("@P_19", SqlDbType.Bit, 1000).Value = Faktura.P_19[i];
                        cmd.Parameters.Add("@P_19A", SqlDbType.VarChar, 1000).Value = Faktura.P_19A[i];
                        cmd.Parameters.Add("@P_19B", SqlDbType.VarChar, 1000).Value = Faktura.P_19B[i];
                        cmd.Parameters.Add("@P_19C", SqlDbType.VarChar, 1000).Value = Faktura.P_19C[i];
                        cmd.Parameters.Add("@P_20", SqlDbType.Bit, 1000).Value = Faktura.P_20[i];
                        cmd.Parameters.Add("@P_20A", SqlDbType.VarChar, 1000).Value = Faktura.P_20A[i];
                        cmd.Parameters.Add("@P_20B", SqlDbType.VarChar, 1000).Value = Faktura.P_20B[i];
                        cmd.Parameters.Add("@P_21", SqlDbType.VarChar, 1000).Value = Faktura.P_21[i];
                        cmd.Parameters.Add("@P_21A", SqlDbType.VarChar, 1000).Value = Faktura.P_21A[i];
                        cmd.Parameters.Add("@P_21B", SqlDbType.VarChar, 1000).Value = Faktura.P_21B[i];
                        cmd.Parameters.Add("@P_21C", SqlDbType.VarChar, 1000).Value = Faktura.P_21C[i];
                        // P_22A is stored as SQL NULL when it is empty or exactly "1900-01-01".
                        // Any other text is parsed as a date, for example "2020-05-31 14:00"
                        // becomes 2020-05-31 00:00.
                        if (Faktura.P_22A[i] == "" || Faktura.P_22A[i] == null || Faktura.P_22A[i] == "1900-01-01")
                        { cmd.Parameters.Add(new SqlParameter("@P_22A", DBNull.Value) { IsNullable = true, Direction = ParameterDirection.Input, SqlDbType = SqlDbType.DateTime }); }
                        else
                        { cmd.Parameters.Add("@P_22A", SqlDbType.DateTime).Value = Convert.ToDateTime(Faktura.P_22A[i]).Date; }
                        // P_22B and P_22C are passed through as text after the null-to-empty step
                        // above.
                        cmd.Parameters.Add("@P_22B", SqlDbType.VarChar, 1000).Value = Faktura.P_22B[i];
                        cmd.Parameters.Add("@P_22C", SqlDbType.VarChar, 1000).Value = Faktura.P_22C[i];
                        // Like P_16 to P_20, P_23 goes to a Bit parameter as a string.
                        cmd.Parameters.Add("@P_23", SqlDbType.Bit, 1000).Value = Faktura.P_23[i];
                        cmd.Parameters.Add("@P_106E_2", SqlDbType.VarChar, 1000).Value = Faktura.P_106E_2[i];
                        cmd.Parameters.Add("@P_106E_3", SqlDbType.VarChar, 1000).Value = Faktura.P_106E_3[i];
                        cmd.Parameters.Add("@P_106E_3A", SqlDbType.VarChar, 1000).Value = Faktura.P_106E_3A[i];
                        cmd.Parameters.Add("@RodzajFaktury", SqlDbType.VarChar, 1000).Value = Faktura.RodzajFaktury[i];
                        cmd.Parameters.Add("@PrzyczynaKorekty", SqlDbType.VarChar, 1000).Value = Faktura.PrzyczynaKorekty[i];
                        cmd.Parameters.Add("@NrFaKorygowanej", SqlDbType.VarChar, 1000).Value = Faktura.NrFaKorygowanej[i];
                        cmd.Parameters.Add("@OkresFaKorygowanej", SqlDbType.VarChar, 1000).Value = Faktura.OkresFaKorygowanej[i];
                        // An empty ZalZaplata is stored as 0; other values get the same dot-to-comma
                        // replacement as the P_13/P_14 amounts.
                        cmd.Parameters.Add("@ZalZaplata", SqlDbType.Money, 1000).Value = (Faktura.ZalZaplata[i] == "" ? 0 : Convert.ToDecimal(Faktura.ZalZaplata[i].Replace(".", ",")));
                        // Unlike the P_13/P_14 amounts, neither advance value is passed through
                        // Math.Round, so it reaches the server with every decimal place it was
                        // parsed with.
                        cmd.Parameters.Add("@ZalPodatek", SqlDbType.Money, 1000).Value = (Faktura.ZalPodatek[i] == "" ? 0 : Convert.ToDecimal(Faktura.ZalPodatek[i].Replace(".", ",")));
                        // Every invoice row inserted in this call gets the same header id, which
                        // links the rows to one import.
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        // The P_14_xW values are written as text, not parsed as amounts like
                        // P_14_x.
                        cmd.Parameters.Add("@p_14_1W", SqlDbType.VarChar, 1000).Value = Faktura.P_14_1W[i];
                        cmd.Parameters.Add("@p_14_2W", SqlDbType.VarChar, 1000).Value = Faktura.P_14_2W[i];
                        cmd.Parameters.Add("@p_14_3W", SqlDbType.VarChar, 1000).Value = Faktura.P_14_3W[i];
                        cmd.Parameters.Add("@p_14_4W", SqlDbType.VarChar, 1000).Value = Faktura.P_14_4W[i];
                        cmd.Parameters.Add("@P_18A", SqlDbType.VarChar, 1000).Value = Faktura.P_18A[i];
                        cmd.Parameters.Add("@P_22", SqlDbType.VarChar, 1000).Value = Faktura.P_22[i];
                        cmd.Parameters.Add("@NrFaZaliczkowej", SqlDbType.VarChar, 1000).Value = Faktura.NrFaZaliczkowej[i];
                        // The SQL text spells this name @kodwaluty; binding relies on that
                        // spelling and this one resolving to the same parameter.
                        cmd.Parameters.Add("@KodWaluty", SqlDbType.VarChar, 1000).Value = Faktura.KodWaluty[i];

                        // The connection is opened per row and closed after the insert, so each
                        // row runs as its own statement.
                        cnn.Open();
                        string sqlComm1 = BaseData.DajZapytanieZCMD(cmd);
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Choosing No just ends the method. Choosing Yes also shows the stack trace, then
                // the method ends. In both cases the rows after the failing one are not written.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                else
                {
                    MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Metoda zapisuje dane do tabeli tbl_fa_FakturaWiersz
        /// </summary>
        public void DodajFakturaWiersz(string sNoweIdNaglowka, int iFakturaWierszCount)
        {
            try
            {
                // The connection is shared by all lines and opened and closed around each insert.
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                // This table holds invoice lines. Each line carries the same IdNaglowka as the
                // invoice rows from the same import.
                string strSQL1 = "INSERT INTO tbl_fa_FakturaWiersz " +
                "(P_2B, P_7, P_8A, P_8B, P_9A,P_9B,P_10, P_11,P_11A, P_12, IdNaglowka )" +
                "VALUES(@P_2B, @P_7, @P_8A, @P_8B, @P_9A,@P_9B,@P_10, @P_11,@P_11A ,@P_12, @IdNaglowka ) ";
                using (var cmd = new SqlCommand(strSQL1, cnn))
                {
                    // iFakturaWierszCount bounds the index into every FakturaWiersz array; all of
                    // them need at least that many entries.
                    for (int i = 0; i < iFakturaWierszCount; i++)
                    {
                        // Null text fields become "" in the arrays themselves, so every parameter
                        // gets a string instead of a null reference.
                        if (FakturaWiersz.P_2B[i] == null) { FakturaWiersz.P_2B[i] = ""; }
                        if (FakturaWiersz.P_7[i] == null) { FakturaWiersz.P_7[i] = ""; }
                        if (FakturaWiersz.P_8A[i] == null) { FakturaWiersz.P_8A[i] = ""; }
                        if (FakturaWiersz.P_8B[i] == null) { FakturaWiersz.P_8B[i] = ""; }
                        if (FakturaWiersz.P_9A[i] == null) { FakturaWiersz.P_9A[i] = ""; }
                        if (FakturaWiersz.P_9B[i] == null) { FakturaWiersz.P_9B[i] = ""; }
                        if (FakturaWiersz.P_10[i] == null) { FakturaWiersz.P_10[i] = ""; }
                        if (FakturaWiersz.P_11[i] == null) { FakturaWiersz.P_11[i] = ""; }
                        if (FakturaWiersz.P_11A[i] == null) { FakturaWiersz.P_11A[i] = ""; }
                        // P_12 is forced to "0" when it is null, empty or a single space, so an
                        // empty value never reaches the column. Only one space is matched: "  "
                        // (two spaces) passes through unchanged.
                        if (FakturaWiersz.P_12[i] == null) { FakturaWiersz.P_12[i] = "0"; }
                        if (FakturaWiersz.P_12[i] == "") { FakturaWiersz.P_12[i] = "0"; }
                        if (FakturaWiersz.P_12[i] == " ") { FakturaWiersz.P_12[i] = "0"; }

                        // The parameters are cleared because the command object is shared across
                        // loop iterations.
                        cmd.Parameters.Clear();

                        // All line fields, including P_12, go to the database as VarChar text with
                        // no numeric parsing here.
                        cmd.Parameters.Add("@P_2B", SqlDbType.VarChar, 1000).Value = FakturaWiersz.P_2B[i];
                        cmd.Parameters.Add("@P_7", SqlDbType.VarChar, 1000).Value = FakturaWiersz.P_7[i];
                        cmd.Parameters.Add("@P_8A", SqlDbType.VarChar, 1000).Value = FakturaWiersz.P_8A[i];
                        cmd.Parameters.Add("@P_8B", SqlDbType.VarChar, 1000).Value = FakturaWiersz.P_8B[i];
                        cmd.Parameters.Add("@P_9A", SqlDbType.VarChar, 1000).Value = FakturaWiersz.P_9A[i];
                        cmd.Parameters.Add("@P_9B", SqlDbType.VarChar, 1000).Value = FakturaWiersz.P_9B[i];
                        cmd.Parameters.Add("@P_10", SqlDbType.VarChar, 1000).Value = FakturaWiersz.P_10[i];
                        cmd.Parameters.Add("@P_11", SqlDbType.VarChar, 1000).Value = FakturaWiersz.P_11[i];
                        cmd.Parameters.Add("@P_11A", SqlDbType.VarChar, 1000).Value = FakturaWiersz.P_11A[i];
                        cmd.Parameters.Add("@P_12", SqlDbType.VarChar, 1000).Value = FakturaWiersz.P_12[i];
                        // The caller's header id ties each line to the invoices inserted under the
                        // same id.
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;

                        // Same open, execute, close cycle per row as in dodajFaktura.
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The dialog flow matches dodajFaktura: the exception is swallowed and the method
                // returns once the user answers.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                else
                {
                    MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Inserts one tbl_fa_StawkiPodatku row per index of the StawkiPodatku arrays, tagged with
        /// the caller's header id. iFakturaWierszCount sets how many indices are read from those
        /// arrays; each StawkiPodatku array must be at least that long.
        /// </summary>
        public void DodajStawkiPodatku(string sNoweIdNaglowka, int iFakturaWierszCount)
        {
            try
            {
                // The connection is shared across rows and opened only around each
                // ExecuteNonQuery.
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                string strSQL1 = "INSERT INTO tbl_fa_StawkiPodatku " +
                    "(Stawka1, Stawka2, Stawka3, Stawka4, Stawka5, IdNaglowka )" +
                    "VALUES(@Stawka1, @Stawka2, @Stawka3, @Stawka4, @Stawka5, @IdNaglowka ) ";
                using (var cmd = new SqlCommand(strSQL1, cnn))
                {
                    // Unlike the other two methods, this loop has no null-to-empty step. A null
                    // StawkaN entry is not equal to "", so Replace is called on null and the
                    // NullReferenceException ends the loop in the catch.
                    for (int i = 0; i < iFakturaWierszCount; i++)
                    {
                        // The parameters are cleared so each row's five rates and id can be
                        // re-added under the same names.
                        cmd.Parameters.Clear();

                        // Rates follow the same parsing as the invoice amounts. "" gives 0;
                        // otherwise dots become commas before a culture-dependent parse. The
                        // result is rounded with banker's rounding, so "23.005" gives 23.00 and
                        // "8.015" gives 8.02.
                        cmd.Parameters.Add("@Stawka1", SqlDbType.Money, 1000).Value = (StawkiPodatku.Stawka1[i] == "" ? 0 : Math.Round(Convert.ToDecimal(StawkiPodatku.Stawka1[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@Stawka2", SqlDbType.Money, 1000).Value = (StawkiPodatku.Stawka2[i] == "" ? 0 : Math.Round(Convert.ToDecimal(StawkiPodatku.Stawka2[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@Stawka3", SqlDbType.Money, 1000).Value = (StawkiPodatku.Stawka3[i] == "" ? 0 : Math.Round(Convert.ToDecimal(StawkiPodatku.Stawka3[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@Stawka4", SqlDbType.Money, 1000).Value = (StawkiPodatku.Stawka4[i] == "" ? 0 : Math.Round(Convert.ToDecimal(StawkiPodatku.Stawka4[i].Replace(".", ",")), 2));
                        cmd.Parameters.Add("@Stawka5", SqlDbType.Money, 1000).Value = (StawkiPodatku.Stawka5[i] == "" ? 0 : Math.Round(Convert.ToDecimal(StawkiPodatku.Stawka5[i].Replace(".", ",")), 2));
                        
                        // The same header id is used for every rate row in this call.
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;

                        // Each row is its own command execution; rows before a failure remain in
                        // the table.
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is reported only through dialogs and is not rethrown, matching the
                // other two methods.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                else
                {
                    MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion

    }
}
