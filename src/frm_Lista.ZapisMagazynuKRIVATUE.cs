/*
 * Copies the rows of an already loaded document into SQL Server tables, one INSERT per row, and
 * stamps every row with the header id the caller passes in. There are two kinds of writer. Some
 * take a count and read parallel collections on WZWiersz, ZOiS or Dziennik by the same index, so
 * the collections must line up row by row. The others walk a list of VAT_UE or VAT_UEK group
 * objects. Every writer builds its own connection from BaseData.CurrCnnStr and opens and closes it
 * around each single insert. Any exception ends that writer's loop and is shown in a message box,
 * not passed back to the caller.
 */
using Janus.Windows.CalendarCombo;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using JPK.Obiekty_JPK;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using System;
namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Inserts iWZWierszCount rows into tbl_mag_WZWiersz. Row i is built from index i of each
        /// WZWiersz collection, so every collection must hold at least that many entries. A count
        /// of zero writes nothing, and the connection is never opened.
        /// </summary>
        public void dodajWZWiersz(string sNoweIdNaglowka, int iWZWierszCount)
        {
            try
            {
                // One connection object is shared by every iteration. It is opened right before
                // each insert and closed right after, so at the top of each loop it is closed
                // again.
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                // The index i is used in every WZWiersz collection below. The loop stops at the
                // caller's count, not at the length of any one collection.
                for (int i = 0; i < iWZWierszCount; i++)
                {
                    // The statement is plain text with named placeholders. Every value goes in
                    // through a parameter below, so none is spliced into the SQL text.
                    string sCmd_InsertHeader = " INSERT INTO tbl_mag_WZWiersz " +
                                                    "(" +
                                                        "Numer2WZ, " +
                                                        "KodTowaruWZ, " +
                                                        "NazwaTowaruWZ, " +
                                                        "IloscWydanaWZ, " +
                                                        "JednostkaMiaryWZ, " +
                                                        "CenaJednWZ, " +
                                                        "WartoscPozycjiWZ, " +
                                                        "IdNaglowka " +
                                                    ")" +
                                                    "VALUES" +
                                                    "( " +
                                                        "@Numer2WZ, " +
                                                        "@KodTowaruWZ, " +
                                                        "@NazwaTowaruWZ, " +
                                                        "@IloscWydanaWZ, " +
                                                        "@JednostkaMiaryWZ, " +
                                                        "@CenaJednWZ, " +
                                                        "@WartoscPozycjiWZ, " +
                                                        "@IdNaglowka " +
                                                    ") ";

                    // The using block disposes only the command. The connection belongs to the
                    // method and lives across every iteration.
                    using (SqlCommand cmdHeader = new SqlCommand(sCmd_InsertHeader, cnn))
                    {
                        cmdHeader.Parameters.Clear();
                        // A null text entry is sent as an empty string, not SQL NULL. A row with a
                        // missing value therefore stores '' in that column.
                        cmdHeader.Parameters.Add("@Numer2WZ", System.Data.SqlDbType.VarChar, 1000).Value =
                                                                                                                (WZWiersz.Numer2WZ[i] == null ? "" : WZWiersz.Numer2WZ[i]);
                        cmdHeader.Parameters.Add("@KodTowaruWZ", System.Data.SqlDbType.VarChar, 1000).Value =
                                                                                                                (WZWiersz.KodTowaruWZ[i] == null ? "" : WZWiersz.KodTowaruWZ[i]);
                        cmdHeader.Parameters.Add("@NazwaTowaruWZ", System.Data.SqlDbType.VarChar, 1000).Value =
                                                                                                                (WZWiersz.NazwaTowaruWZ[i] == null ? "" : WZWiersz.NazwaTowaruWZ[i]);
                        // The quantity, like the unit price below, is sent as text with the same
                        // null-to-empty rule. Any numeric reading of it is left to the database
                        // column.
                        cmdHeader.Parameters.Add("@IloscWydanaWZ", System.Data.SqlDbType.VarChar, 1000).Value =
                                                                                                                (WZWiersz.IloscWydanaWZ[i] == null ? "" : WZWiersz.IloscWydanaWZ[i]);
                        cmdHeader.Parameters.Add("@JednostkaMiaryWZ", System.Data.SqlDbType.VarChar, 1000).Value =
                                                                                                                (WZWiersz.JednostkaMiaryWZ[i] == null ? "" : WZWiersz.JednostkaMiaryWZ[i]);
                        cmdHeader.Parameters.Add("@CenaJednWZ", System.Data.SqlDbType.VarChar, 1000).Value =
                                                                                                                (WZWiersz.CenaJednWZ[i] == null ? "" : WZWiersz.CenaJednWZ[i]);
                        // This is the only WZ value sent as a number. Empty or null gives 0.
                        // Otherwise every '.' becomes ',' before Convert.ToDecimal reads the text
                        // with the current culture. Under a comma-decimal culture, "12.345"
                        // becomes "12,345" and parses as 12.345. Math.Round to two places then
                        // rounds a midpoint to the even digit by default, giving 12.34. Text that
                        // still does not parse throws, and the catch below reports it.
                        cmdHeader.Parameters.Add("@WartoscPozycjiWZ", System.Data.SqlDbType.Money, 1000).Value =
                                                                                                                (WZWiersz.WartoscPozycjiWZ[i] == "" || WZWiersz.WartoscPozycjiWZ[i] == null ? 0 : Math.Round( Convert.ToDecimal(WZWiersz.WartoscPozycjiWZ[i].Replace(".",",")), 2));
                        // Every row written by one call carries the same header id. That id is
                        // what ties these rows to their header.
                        cmdHeader.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = (sNoweIdNaglowka);
                        
                        // The connection is opened per row and closed again right after the
                        // insert. Calling Open on an already open SqlConnection throws, so this
                        // Open must stay paired with the Close below.
                        cnn.Open();
                        // Each row is its own statement with no transaction around the loop. If a
                        // later row fails, rows already written stay in the table.
                        cmdHeader.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the caller continues as if the write had
                // finished. If the user answers No, the method returns with only the short message
                // shown.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\n" + "Wyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                // This runs only when the user asked for details. It shows the stack trace in a
                // second box.
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }
        /// <summary>
        /// Inserts iZOiSCount rows into tbl_kr_ZOiS, taking row i from index i of each ZOiS
        /// collection. All eighteen columns get their value this way, except IdNaglowka, which
        /// comes from sNoweIdNaglowka.
        /// </summary>
        public void dodajZOiS(string sNoweIdNaglowka, int iZOiSCount)
        {
            try
            {
                // This uses the same per-row pattern as the other writers: one connection, opened
                // and closed around each insert.
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                // Every ZOiS collection read below must have at least iZOiSCount entries.
                // Otherwise indexing past the end throws, the catch reports it, and rows already
                // inserted are kept.
                for (int i = 0; i < iZOiSCount; i++)
                {
                    string sCmd_InsertHeader =
                                                " INSERT INTO tbl_kr_ZOiS " +
                                                    "(" +
                                                        "KodKonta, " +
                                                        "OpisKonta, " +
                                                        "TypKonta, " +
                                                        "KodZespolu, " +
                                                        "OpisZespolu, " +
                                                        "KodKategorii, " +
                                                        "OpisKategorii, " +
                                                        "KodPodkategorii, " +
                                                        "OpisPodkategorii, " +
                                                        "BilansOtwarciaWinien, " +
                                                        "BilansOtwarciaMa, " +
                                                        "ObrotyWinien, " +
                                                        "ObrotyMa, " +
                                                        "ObrotyWinienNarast, " +
                                                        "ObrotyMaNarast, " +
                                                        "SaldoWinien, " +
                                                        "SaldoMa, " +
                                                        "IdNaglowka " +
                                                    ")" +
                                                    "VALUES" +
                                                    "( " +
                                                        "@KodKonta, " +
                                                        "@OpisKonta, " +
                                                        "@TypKonta, " +
                                                        "@KodZespolu, " +
                                                        "@OpisZespolu, " +
                                                        "@KodKategorii, " +
                                                        "@OpisKategorii, " +
                                                        "@KodPodkategorii, " +
                                                        "@OpisPodkategorii, " +
                                                        "@BilansOtwarciaWinien, " +
                                                        "@BilansOtwarciaMa, " +
                                                        "@ObrotyWinien, " +
                                                        "@ObrotyMa, " +
                                                        "@ObrotyWinienNarast, " +
                                                        "@ObrotyMaNarast, " +
                                                        "@SaldoWinien, " +
                                                        "@SaldoMa, " +
                                                        "@IdNaglowka " +
                                                    ") ";

                    using (SqlCommand cmdHeader = new SqlCommand(sCmd_InsertHeader, cnn))
                    {
                        cmdHeader.Parameters.Clear();
                        // Unlike the WZ writer, these values go in exactly as stored, with no
                        // null-to-empty step. SqlClient treats a parameter whose Value is null as
                        // not supplied, so every ZOiS entry must be non-null for the insert to
                        // run.
                        cmdHeader.Parameters.Add("@KodKonta", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.KodKonta[i]);
                        cmdHeader.Parameters.Add("@OpisKonta", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.OpisKonta[i]);
                        cmdHeader.Parameters.Add("@TypKonta", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.TypKonta[i]);
                        cmdHeader.Parameters.Add("@KodZespolu", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.KodZespolu[i]);
                        cmdHeader.Parameters.Add("@OpisZespolu", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.OpisZespolu[i]);
                        cmdHeader.Parameters.Add("@KodKategorii", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.KodKategorii[i]);
                        cmdHeader.Parameters.Add("@OpisKategorii", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.OpisKategorii[i]);
                        cmdHeader.Parameters.Add("@KodPodkategorii", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.KodPodkategorii[i]);
                        // The parameter @OpisPodkategorii is filled from the collection named
                        // OpisPodKategorii, with a capital K. That spelling is the member name on
                        // ZOiS.
                        cmdHeader.Parameters.Add("@OpisPodkategorii", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.OpisPodKategorii[i]);
                        // Opening balances, turnovers and balances are all sent as VarChar text.
                        // They are passed through without number parsing or rounding, so their
                        // format is whatever the ZOiS collections hold.
                        cmdHeader.Parameters.Add("@BilansOtwarciaWinien", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.BilansOtwarciaWinien[i]);
                        cmdHeader.Parameters.Add("@BilansOtwarciaMa", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.BilansOtwarciaMa[i]);
                        cmdHeader.Parameters.Add("@ObrotyWinien", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.ObrotyWinien[i]);
                        cmdHeader.Parameters.Add("@ObrotyMa", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.ObrotyMa[i]);
                        cmdHeader.Parameters.Add("@ObrotyWinienNarast", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.ObrotyWinienNarast[i]);
                        cmdHeader.Parameters.Add("@ObrotyMaNarast", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.ObrotyMaNarast[i]);
                        cmdHeader.Parameters.Add("@SaldoWinien", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.SaldoWinien[i]);
                        cmdHeader.Parameters.Add("@SaldoMa", System.Data.SqlDbType.VarChar, 1000).Value = (ZOiS.SaldoMa[i]);
                        // All ZOiS rows from one call share this header id.
                        cmdHeader.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = (sNoweIdNaglowka);


                        // Open, execute and close run in this order for each row, so the
                        // connection is closed again before the next iteration opens it.
                        cnn.Open();
                        cmdHeader.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are handled the same way as in the other writers: the message, an
                // optional stack trace, and no rethrow.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\n" + "Wyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }

        /// <summary>
        /// Inserts one tbl_VATUE_Grupa1 row for each object in lista, in list order. An empty list
        /// writes nothing. A null list throws at the foreach, and the catch below reports it.
        /// </summary>
        public void dodajGrupa1(string sNoweIdNaglowka, List<VAT_UE_Grupa1> lista)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                // Unlike the count-driven writers, this one takes its row count from the list
                // itself, so there is no index that can run past the data.
                foreach(VAT_UE_Grupa1 grupa in lista)
                {
                    string sCmd_InsertHeader =
                                                " INSERT INTO tbl_VATUE_Grupa1 " +
                                                    "(" +
                                                        "P_Da, " +
                                                        "P_Db, " +
                                                        "P_Dc, " +
                                                        "P_Dd, " +
                                                        "IdNaglowka " +
                                                    ")" +
                                                    "VALUES" +
                                                    "( " +
                                                        "@P_Da, " +
                                                        "@P_Db, " +
                                                        "@P_Dc, " +
                                                        "@P_Dd, " +
                                                        "@IdNaglowka " +
                                                    ") ";

                    using (SqlCommand cmdHeader = new SqlCommand(sCmd_InsertHeader, cnn))
                    {
                        cmdHeader.Parameters.Clear();
                        // The four P_D values are passed unchanged. A null property would leave
                        // its parameter without a value, and the insert would fail into the catch.
                        cmdHeader.Parameters.Add("@P_Da", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Da);
                        cmdHeader.Parameters.Add("@P_Db", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Db);
                        cmdHeader.Parameters.Add("@P_Dc", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Dc);
                        cmdHeader.Parameters.Add("@P_Dd", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Dd);
                        // Each group row from this call gets the same header id.
                        cmdHeader.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = (sNoweIdNaglowka);

                        // The connection is opened and closed around each group insert, one round
                        // trip per list element.
                        cnn.Open();
                        cmdHeader.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure stops the loop at the failing element. Earlier elements are already
                // stored, and nothing is rethrown.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\n" + "Wyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }

        /// <summary>
        /// Inserts one tbl_VATUE_Grupa2 row for each object in lista. It follows the same pattern
        /// as dodajGrupa1, with the four P_N values in place of P_D.
        /// </summary>
        public void dodajGrupa2(string sNoweIdNaglowka, List<VAT_UE_Grupa2> lista)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                // An empty list writes nothing. A null list throws here, and the exception goes to
                // the catch below.
                foreach (VAT_UE_Grupa2 grupa in lista)
                {
                    string sCmd_InsertHeader =
                                                " INSERT INTO tbl_VATUE_Grupa2 " +
                                                    "(" +
                                                        "P_Na, " +
                                                        "P_Nb, " +
                                                        "P_Nc, " +
                                                        "P_Nd, " +
                                                        "IdNaglowka " +
                                                    ")" +
                                                    "VALUES" +
                                                    "( " +
                                                        "@P_Na, " +
                                                        "@P_Nb, " +
                                                        "@P_Nc, " +
                                                        "@P_Nd, " +
                                                        "@IdNaglowka " +
                                                    ") ";

                    using (SqlCommand cmdHeader = new SqlCommand(sCmd_InsertHeader, cnn))
                    {
                        cmdHeader.Parameters.Clear();
                        // The P_N values go in unchanged, so each must be non-null for the
                        // parameter to be treated as supplied.
                        cmdHeader.Parameters.Add("@P_Na", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Na);
                        cmdHeader.Parameters.Add("@P_Nb", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Nb);
                        cmdHeader.Parameters.Add("@P_Nc", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Nc);
                        cmdHeader.Parameters.Add("@P_Nd", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Nd);
                        cmdHeader.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = (sNoweIdNaglowka);

                        // This is the same per-row open, insert and close sequence as the other
                        // writers.
                        cnn.Open();
                        cmdHeader.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is reported and not rethrown. Rows inserted before the failure remain.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\n" + "Wyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }
        /// <summary>
        /// Inserts one tbl_VATUE_Grupa3 row for each object in lista. Unlike groups 1 and 2, it
        /// carries three P_U values instead of four.
        /// </summary>
        public void dodajGrupa3(string sNoweIdNaglowka, List<VAT_UE_Grupa3> lista)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                // The list is walked in order, and each element becomes exactly one insert.
                foreach (VAT_UE_Grupa3 grupa in lista)
                {
                    string sCmd_InsertHeader =
                                                " INSERT INTO tbl_VATUE_Grupa3 " +
                                                    "(" +
                                                        "P_Ua, " +
                                                        "P_Ub, " +
                                                        "P_Uc, " +
                                                        "IdNaglowka " +
                                                    ")" +
                                                    "VALUES" +
                                                    "( " +
                                                        "@P_Ua, " +
                                                        "@P_Ub, " +
                                                        "@P_Uc, " +
                                                        "@IdNaglowka " +
                                                    ") ";

                    using (SqlCommand cmdHeader = new SqlCommand(sCmd_InsertHeader, cnn))
                    {
                        cmdHeader.Parameters.Clear();
                        // The three P_U values are passed without null handling.
                        cmdHeader.Parameters.Add("@P_Ua", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Ua);
                        cmdHeader.Parameters.Add("@P_Ub", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Ub);
                        cmdHeader.Parameters.Add("@P_Uc", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_Uc);
                        cmdHeader.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = (sNoweIdNaglowka);

                        // The connection is opened for this one insert and closed right after it.
                        cnn.Open();
                        cmdHeader.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are shown to the user. The method then returns normally.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\n" + "Wyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }

        /// <summary>
        /// Inserts one tbl_VATUEK_Grupa1 row for each object in lista. Each row has two sets of
        /// four values: P_DB and P_DJ.
        /// </summary>
        public void dodajGrupa1Kor(string sNoweIdNaglowka, List<VAT_UEK_Grupa1> lista)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                // An empty list writes nothing. A null list throws here and is caught below.
                foreach (VAT_UEK_Grupa1 grupa in lista)
                {
                    string sCmd_InsertHeader =
                                                " INSERT INTO tbl_VATUEK_Grupa1 " +
                                                    "(" +
                                                        "P_DBa, " +
                                                        "P_DBb, " +
                                                        "P_DBc, " +
                                                        "P_DBd, " +
                                                        "P_DJa, " +
                                                        "P_DJb, " +
                                                        "P_DJc, " +
                                                        "P_DJd, " +
                                                        "IdNaglowka " +
                                                    ")" +
                                                    "VALUES" +
                                                    "( " +
                                                        "@P_DBa, " +
                                                        "@P_DBb, " +
                                                        "@P_DBc, " +
                                                        "@P_DBd, " +
                                                        "@P_DJa, " +
                                                        "@P_DJb, " +
                                                        "@P_DJc, " +
                                                        "@P_DJd, " +
                                                        "@IdNaglowka " +
                                                    ") ";

                    using (SqlCommand cmdHeader = new SqlCommand(sCmd_InsertHeader, cnn))
                    {
                        cmdHeader.Parameters.Clear();
                        // For the P_DB values, both null and "" become SQL NULL. The (object) cast
                        // lets the conditional hold either DBNull.Value or a string.
                        cmdHeader.Parameters.Add("@P_DBa", System.Data.SqlDbType.VarChar, 1000).Value = (string.IsNullOrEmpty( grupa.P_DBa) ? (object)DBNull.Value : grupa.P_DBa);
                        cmdHeader.Parameters.Add("@P_DBb", System.Data.SqlDbType.VarChar, 1000).Value = (string.IsNullOrEmpty(grupa.P_DBb) ? (object)DBNull.Value : grupa.P_DBb);
                        cmdHeader.Parameters.Add("@P_DBc", System.Data.SqlDbType.VarChar, 1000).Value = (string.IsNullOrEmpty(grupa.P_DBc) ? (object)DBNull.Value : grupa.P_DBc);
                        cmdHeader.Parameters.Add("@P_DBd", System.Data.SqlDbType.VarChar, 1000).Value = (string.IsNullOrEmpty( grupa.P_DBd) ? (object)DBNull.Value : grupa.P_DBd);
                        // The P_DJ values follow a different rule from the P_DB ones: null becomes
                        // "", and "" stays "". So an empty P_DB column stores NULL, while an empty
                        // P_DJ column stores an empty string.
                        cmdHeader.Parameters.Add("@P_DJa", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_DJa == null ? "" : grupa.P_DJa);
                        cmdHeader.Parameters.Add("@P_DJb", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_DJb == null ? "" : grupa.P_DJb);
                        cmdHeader.Parameters.Add("@P_DJc", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_DJc == null ? "" : grupa.P_DJc);
                        cmdHeader.Parameters.Add("@P_DJd", System.Data.SqlDbType.VarChar, 1000).Value = (grupa.P_DJd == null ? "" : grupa.P_DJd);
                        // All group rows from one call share this header id.
                        cmdHeader.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = (sNoweIdNaglowka);

                        // Open and close bracket each insert, as in the other writers.
                        cnn.Open();
                        cmdHeader.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown in the same two-step dialog, and the method returns
                // normally.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\n" + "Wyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }
        /// <summary>
        /// Inserts one tbl_VATUEK_Grupa2 row for each object in lista. It uses the same two-set
        /// layout as dodajGrupa1Kor, with P_NB and P_NJ values.
        /// </summary>
        public void dodajGrupa2Kor(string sNoweIdNaglowka, List<VAT_UEK_Grupa2> lista)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                // Each list element gives exactly one insert, in list order.
                foreach (VAT_UEK_Grupa2 grupa in lista)
                {
                    string sCmd_InsertHeader =
                                                " INSERT INTO tbl_VATUEK_Grupa2 " +
                                                    "(" +
                                                        "P_NBa, " +
                                                        "P_NBb, " +
                                                        "P_NBc, " +
                                                        "P_NBd, " +
                                                        "P_NJa, " +
                                                        "P_NJb, " +
                                                        "P_NJc, " +
                                                        "P_NJd, " +
                                                        "IdNaglowka " +
                                                    ")" +
                                                    "VALUES" +
                                                    "( " +
                                                        "@P_NBa, " +
                                                        "@P_NBb, " +
                                                        "@P_NBc, " +
                                                        "@P_NBd, " +
                                                        "@P_NJa, " +
                                                        "@P_NJb, " +
                                                        "@P_NJc, " +
                                                        "@P_NJd, " +
                                                        "@IdNaglowka " +
                                                    ") ";

                    using (SqlCommand cmdHeader = new SqlCommand(sCmd_InsertHeader, cnn))
                    {
                        cmdHeader.Parameters.Clear();
                        // P_NB values that are null or "" are stored as SQL NULL. Otherwise the
                        // text is sent as it is.
                        cmdHeader.Parameters.Add("@P_NBa", System.Data.SqlDbType.VarChar, 1000).Value = (string.IsNullOrEmpty( grupa.P_NBa) ? (object)DBNull.Value : grupa.P_NBa);
                        cmdHeader.Parameters.Add("@P_NBb", System.Data.SqlDbType.VarChar, 1000).Value = (string.IsNullOrEmpty(grupa.P_NBb) ? (object)DBNull.Value : grupa.P_NBb);
                        cmdHeader.Parameters.Add("@P_NBc", System.Data.SqlDbType.VarChar, 1000).Value = ((string.IsNullOrEmpty(grupa.P_NBc)) ? (object) DBNull.Value : grupa.P_NBc);
                        cmdHeader.Parameters.Add("@P_NBd", System.Data.SqlDbType.VarChar, 1000).Value = (string.IsNullOrEmpty( grupa.P_NBd) ? (object)DBNull.Value : grupa.P_NBd);
                        // The ?? operator gives the same result as the null checks in
                        // dodajGrupa1Kor: null becomes "", and any other string, empty included,
                        // is sent unchanged.
                        cmdHeader.Parameters.Add("@P_NJa", System.Data.SqlDbType.VarChar, 1000).Value = grupa.P_NJa ?? "";
                        cmdHeader.Parameters.Add("@P_NJb", System.Data.SqlDbType.VarChar, 1000).Value = grupa.P_NJb ?? "";
                        cmdHeader.Parameters.Add("@P_NJc", System.Data.SqlDbType.VarChar, 1000).Value = grupa.P_NJc ?? "";
                        cmdHeader.Parameters.Add("@P_NJd", System.Data.SqlDbType.VarChar, 1000).Value = grupa.P_NJd ?? "";
                        // All rows of this call are tied to the same header id.
                        cmdHeader.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = (sNoweIdNaglowka);

                        // The connection is opened just for this insert and closed right after it.
                        cnn.Open();
                        cmdHeader.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception stops the remaining inserts and is shown to the user, not
                // rethrown.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\n" + "Wyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }
        /// <summary>
        /// Inserts one tbl_VATUEK_Grupa3 row for each object in lista. It has three P_UB and three
        /// P_UJ values, matching the three-value layout of dodajGrupa3.
        /// </summary>
        public void dodajGrupa3Kor(string sNoweIdNaglowka, List<VAT_UEK_Grupa3> lista)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                // An empty list writes nothing. A null list throws at this foreach, and the catch
                // handles it.
                foreach (VAT_UEK_Grupa3 grupa in lista)
                {
                    string sCmd_InsertHeader =
                                                " INSERT INTO tbl_VATUEK_Grupa3 " +
                                                    "(" +
                                                        "P_UBa, " +
                                                        "P_UBb, " +
                                                        "P_UBc, " +
                                                        "P_UJa, " +
                                                        "P_UJb, " +
                                                        "P_UJc, " +
                                                        "IdNaglowka " +
                                                    ")" +
                                                    "VALUES" +
                                                    "( " +
                                                        "@P_UBa, " +
                                                        "@P_UBb, " +
                                                        "@P_UBc, " +
                                                        "@P_UJa, " +
                                                        "@P_UJb, " +
                                                        "@P_UJc, " +
                                                        "@IdNaglowka " +
                                                    ") ";

                    using (SqlCommand cmdHeader = new SqlCommand(sCmd_InsertHeader, cnn))
                    {
                        cmdHeader.Parameters.Clear();
                        // The P_UB values use the NULL rule: both null and "" are stored as SQL
                        // NULL.
                        cmdHeader.Parameters.Add("@P_UBa", System.Data.SqlDbType.VarChar, 1000).Value = (string.IsNullOrEmpty(grupa.P_UBa) ? (object)DBNull.Value : grupa.P_UBa);
                        cmdHeader.Parameters.Add("@P_UBb", System.Data.SqlDbType.VarChar, 1000).Value = (string.IsNullOrEmpty(grupa.P_UBb) ? (object)DBNull.Value : grupa.P_UBb);
                        cmdHeader.Parameters.Add("@P_UBc", System.Data.SqlDbType.VarChar, 1000).Value = (string.IsNullOrEmpty(grupa.P_UBc) ? (object)DBNull.Value : grupa.P_UBc);
                        // The P_UJ values use the empty-string rule: null becomes "", and any
                        // other value is passed unchanged.
                        cmdHeader.Parameters.Add("@P_UJa", System.Data.SqlDbType.VarChar, 1000).Value = grupa.P_UJa ?? "";
                        cmdHeader.Parameters.Add("@P_UJb", System.Data.SqlDbType.VarChar, 1000).Value = grupa.P_UJb ?? "" ;
                        cmdHeader.Parameters.Add("@P_UJc", System.Data.SqlDbType.VarChar, 1000).Value = grupa.P_UJc ?? "";
                        cmdHeader.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = (sNoweIdNaglowka);

                        // This is the same per-row open, execute and close pattern.
                        cnn.Open();
                        cmdHeader.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported as in every writer in this class, and rows inserted before
                // the failure remain.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\n" + "Wyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }

        /// <summary>
        /// Inserts iDziennikCount rows into tbl_kr_Dziennik, reading row i from index i of each
        /// Dziennik collection. This is the only writer that sends typed dates.
        /// </summary>
        public void dodajDziennik(string sNoweIdNaglowka, int iDziennikCount)
        {
            try
            {
                // A single connection object is reused for every journal row, opened and closed
                // per insert.
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                // Every Dziennik collection used below must hold at least iDziennikCount entries
                // for each index to be valid.
                for (int i = 0; i < iDziennikCount; i++)
                {
                    string sCmd_InsertHeader =
                                                " INSERT INTO tbl_kr_Dziennik " +
                                                    "(" +
                                                        "LpZapisuDziennika, " +
                                                        "NrZapisuDziennika, " +
                                                        "OpisDziennika, " +
                                                        "NrDowoduKsiegowego, " +
                                                        "RodzajDowodu, " +
                                                        "DataOperacji, " +
                                                        "DataDowodu, " +
                                                        "DataKsiegowania, " +
                                                        "KodOperatora, " +
                                                        "OpisOperacji, " +
                                                        "DziennikKwotaOperacji, " +
                                                        "IdNaglowka " +
                                                    ")" +
                                                    "VALUES" +
                                                    "( " +
                                                        "@LpZapisuDziennika, " +
                                                        "@NrZapisuDziennika, " +
                                                        "@OpisDziennika, " +
                                                        "@NrDowoduKsiegowego, " +
                                                        "@RodzajDowodu, " +
                                                        "@DataOperacji, " +
                                                        "@DataDowodu, " +
                                                        "@DataKsiegowania, " +
                                                        "@KodOperatora, " +
                                                        "@OpisOperacji, " +
                                                        "@DziennikKwotaOperacji, " +
                                                        "@IdNaglowka " +
                                                    ") ";

                    using (SqlCommand cmdHeader = new SqlCommand(sCmd_InsertHeader, cnn))
                    {
                        cmdHeader.Parameters.Clear();
                        // Text values go in as stored, without null-to-empty handling. A null
                        // entry leaves its parameter unsupplied, and the insert fails into the
                        // catch.
                        cmdHeader.Parameters.Add("@LpZapisuDziennika", System.Data.SqlDbType.VarChar, 1000).Value = (Dziennik.LpZapisuDziennika[i]);
                        cmdHeader.Parameters.Add("@NrZapisuDziennika", System.Data.SqlDbType.VarChar, 1000).Value = (Dziennik.NrZapisuDziennika[i]);
                        cmdHeader.Parameters.Add("@OpisDziennika", System.Data.SqlDbType.VarChar, 1000).Value = (Dziennik.OpisDziennika[i]);
                        cmdHeader.Parameters.Add("@NrDowoduKsiegowego", System.Data.SqlDbType.VarChar, 1000).Value = (Dziennik.NrDowoduKsiegowego[i]);
                        cmdHeader.Parameters.Add("@RodzajDowodu", System.Data.SqlDbType.VarChar, 1000).Value = (Dziennik.RodzajDowodu[i]);
                        // Convert.ToDateTime turns the stored value into a DateTime, and .Date
                        // drops the time of day. For example, a value at 14:30 is sent as midnight
                        // of the same day. The same rule applies to the two date parameters below.
                        // A value that cannot be converted throws before the insert runs.
                        cmdHeader.Parameters.Add("@DataOperacji", System.Data.SqlDbType.DateTime, 1000).Value = Convert.ToDateTime(Dziennik.DataOperacji[i]).Date ;
                        cmdHeader.Parameters.Add("@DataDowodu", System.Data.SqlDbType.DateTime, 1000).Value = Convert.ToDateTime( Dziennik.DataDowodu[i]).Date ;
                        cmdHeader.Parameters.Add("@DataKsiegowania", System.Data.SqlDbType.DateTime, 1000).Value =Convert.ToDateTime( Dziennik.DataKsiegowania[i]).Date ;
                        cmdHeader.Parameters.Add("@KodOperatora", System.Data.SqlDbType.VarChar, 1000).Value = (Dziennik.KodOperatora[i]);
                        cmdHeader.Parameters.Add("@OpisOperacji", System.Data.SqlDbType.VarChar, 1000).Value = (Dziennik.OpisOperacji[i]);
                        // The operation amount is sent as VarChar text. Unlike the WZ item value,
                        // it is not converted to a number or rounded here.
                        cmdHeader.Parameters.Add("@DziennikKwotaOperacji", System.Data.SqlDbType.VarChar, 1000).Value = (Dziennik.DziennikKwotaOperacji[i]);
                        // All journal rows from one call get the same header id.
                        cmdHeader.Parameters.Add("@IdNaglowka", System.Data.SqlDbType.VarChar, 1000).Value = (sNoweIdNaglowka);
                       

                        // The connection is opened per row and closed after the insert, so the
                        // next iteration can open it again.
                        cnn.Open();
                        cmdHeader.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure on any journal row ends the loop. The user sees the message and, if
                // asked, the stack trace, and nothing is rethrown.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\n" + "Wyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }

        }

    }
}
