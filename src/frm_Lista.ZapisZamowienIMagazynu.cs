/*
 * Saves several in-memory record sets into SQL Server, one table per kind of record, and links
 * every row to the header id the caller passes in. Each method reads parallel arrays from a shared
 * member, such as PZWartosc or WZWartosc. It walks them by position up to a caller-supplied count
 * and runs one parameterised INSERT per position on a connection built from BaseData.CurrCnnStr.
 * The caller must fill those arrays and obtain the header id first, and each count must not exceed
 * the length of any array read. Failures are shown in dialogs and not rethrown, so the caller gets
 * no signal that a save stopped part-way.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Janus.Windows.CalendarCombo;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX;
using Janus.Windows.UI.CommandBars;
using Janus.Windows.UI.Dock;
using Janus.Windows.UI.Tab;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Writes the first iZamowienieCount positions of the Zamowienie arrays to
        /// tbl_fa_ZamowienieWiersz. Unlike the other methods here, it passes each element through
        /// unchanged, with no substitution of "" for null. Every value, including the amount-like
        /// fields, is sent as text.
        /// </summary>
        public void DodajZamowienie(string sNoweIdNaglowka, int iZamowienieCount)
        {
            try
            {
                // The connection is opened and closed around each single INSERT below rather than
                // held for the whole loop. No transaction spans the rows.
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                // Column order and parameter names must stay in step with the Parameters.Add calls
                // in the loop. A renamed placeholder without a matching parameter makes
                // ExecuteNonQuery throw.
                string sql = "INSERT INTO tbl_fa_ZamowienieWiersz (P_2AZ, P_7Z, P_8AZ, P_8BZ, P_9AZ, P_11NettoZ, P_11VatZ, P_12Z, IdNaglowka )VALUES(@P_2AZ, @P_7Z, @P_8AZ, @P_8BZ, @P_9AZ, @P_11NettoZ, @P_11VatZ, @P_12Z, @IdNaglowka ) ";
                // One command object is reused for every row. Only its parameter values change
                // between iterations.
                using (SqlCommand cmd = new SqlCommand(sql, cnn))
                {
                    // A count of zero or less skips the loop, so no connection is opened and
                    // nothing is written. A count larger than any Zamowienie array throws
                    // IndexOutOfRangeException at that position, after earlier rows were already
                    // committed.
                    for (int i = 0; i < iZamowienieCount; i++)
                    {
                        // Clearing is required because each iteration adds the same parameter
                        // names again. Without it the second row would carry duplicate @P_2AZ etc.
                        // declarations and the INSERT would fail.
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@P_2AZ", SqlDbType.VarChar, 1000).Value = Zamowienie.P_2AZ[i];
                        cmd.Parameters.Add("@P_7Z", SqlDbType.VarChar, 1000).Value = Zamowienie.P_7Z[i];
                        cmd.Parameters.Add("@P_8AZ", SqlDbType.VarChar, 1000).Value = Zamowienie.P_8AZ[i];
                        cmd.Parameters.Add("@P_8BZ", SqlDbType.VarChar, 1000).Value = Zamowienie.P_8BZ[i];
                        cmd.Parameters.Add("@P_9AZ", SqlDbType.VarChar, 1000).Value = Zamowienie.P_9AZ[i];
                        cmd.Parameters.Add("@P_11NettoZ", SqlDbType.VarChar, 1000).Value = Zamowienie.P_11NettoZ[i];
                        cmd.Parameters.Add("@P_11VatZ", SqlDbType.VarChar, 1000).Value = Zamowienie.P_11VatZ[i];
                        cmd.Parameters.Add("@P_12Z", SqlDbType.VarChar, 1000).Value = Zamowienie.P_12Z[i];
                        // The same header id is attached to every inserted row. This is what
                        // groups the rows of one save.
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;

                        // Open comes after all parameters are set, so a conversion failure while
                        // building parameters never leaves this connection open. Each Open/Close
                        // pair commits one row on its own.
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop at the failing position, and rows already inserted
                // stay in the table. Answering No returns quietly. Answering Yes falls through to
                // show the stack trace.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                // Only reached when the user chose Yes. The method still returns normally
                // afterwards, so callers continue with their next save step.
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Inserts exactly one row into tbl_mag_Magazyn holding Magazyn._Magazyn and the header id.
        /// There is no loop, so no count argument is needed.
        /// </summary>
        public void dodajMagazyn(string sNoweIdNaglowka)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                string sql = "INSERT INTO tbl_mag_Magazyn (Magazyn, IdNaglowka )VALUES(@Magazyn, @IdNaglowka) ";
                using (SqlCommand cmd = new SqlCommand(sql, cnn))
                {
                    cmd.Parameters.Clear();
                    // A null warehouse value is stored as an empty string, so the column never
                    // receives a null from this path.
                    cmd.Parameters.Add("@Magazyn", SqlDbType.VarChar, 1000).Value = Magazyn._Magazyn == null ? "" : Magazyn._Magazyn;
                    cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                    cnn.Open();
                    cmd.ExecuteNonQuery();
                    cnn.Close();
                }
            }
            catch (Exception ex)
            {
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the first iPZWartoscCount positions of the PZWartosc arrays to tbl_mag_PZWartosc.
        /// Text fields turn null into "". Date fields turn null or "" into today's date. The amount
        /// turns null or "" into zero.
        /// </summary>
        public void dodajPZWartosc(string sNoweIdNaglowka, int iPZWartoscCount)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                string sql = "INSERT INTO tbl_mag_PZWartosc (NumerPZ, DataPZ, WartoscPZ, DataOtrzymaniaPZ, Dostawca, NumerFaPZ, DataFaPZ, IdNaglowka )VALUES(@NumerPZ, @DataPZ, @WartoscPZ, @DataOtrzymaniaPZ, @Dostawca, @NumerFaPZ, @DataFaPZ, @IdNaglowka) ";
                using (SqlCommand cmd = new SqlCommand(sql, cnn))
                {
                    for (int i = 0; i < iPZWartoscCount; i++)
                    {
                        cmd.Parameters.Clear();
                        // Only null is replaced. An empty string is stored as-is.
                        cmd.Parameters.Add("@NumerPZ", SqlDbType.VarChar, 1000).Value = PZWartosc.NumerPZ[i] == null ? "" : PZWartosc.NumerPZ[i];
                        // Null or "" becomes DateTime.Now.Date, which is today at midnight. Any
                        // other text is parsed with Convert.ToDateTime in the current culture, and
                        // .Date drops the time part. Text that does not parse throws
                        // FormatException and stops the loop at this row.
                        cmd.Parameters.Add("@DataPZ", SqlDbType.DateTime, 1000).Value = PZWartosc.DataPZ[i] == "" || PZWartosc.DataPZ[i] == null ? System.DateTime.Now.Date : Convert.ToDateTime(PZWartosc.DataPZ[i]).Date;
                        // The dot is swapped for a comma before Convert.ToDecimal parses in the
                        // current culture, so the parse assumes a comma decimal separator. With
                        // that culture, "1234.567" becomes "1234,567", parses to 1234.567 and
                        // rounds to 1234.57. Math.Round on decimal rounds halves to even, so 2.345
                        // gives 2.34 and 2.355 gives 2.36.
                        cmd.Parameters.Add("@WartoscPZ", SqlDbType.Money, 1000).Value = PZWartosc.WartoscPZ[i] == "" || PZWartosc.WartoscPZ[i] == null ? decimal.Zero : Math.Round(Convert.ToDecimal((PZWartosc.WartoscPZ[i]).Replace(".", ",")), 2);
                        // Same empty-to-today rule as DataPZ. A blank receipt date is therefore
                        // indistinguishable from one genuinely dated today.
                        cmd.Parameters.Add("@DataOtrzymaniaPZ", SqlDbType.DateTime, 1000).Value = PZWartosc.DataOtrzymaniaPZ[i] == "" || PZWartosc.DataOtrzymaniaPZ[i] == null ? System.DateTime.Now.Date : Convert.ToDateTime(PZWartosc.DataOtrzymaniaPZ[i]).Date;
                        cmd.Parameters.Add("@Dostawca", SqlDbType.VarChar, 1000).Value = PZWartosc.Dostawca[i] == null ? "" : PZWartosc.Dostawca[i];
                        cmd.Parameters.Add("@NumerFaPZ", SqlDbType.VarChar, 1000).Value = PZWartosc.NumerFaPZ[i] == null ? "" : PZWartosc.NumerFaPZ[i];
                        // The invoice date follows the same rule. All three PZ dates default
                        // independently, so any mix of parsed and defaulted dates can appear on
                        // one row.
                        cmd.Parameters.Add("@DataFaPZ", SqlDbType.DateTime, 1000).Value = PZWartosc.DataFaPZ[i] == "" || PZWartosc.DataFaPZ[i] == null ? System.DateTime.Now.Date : Convert.ToDateTime(PZWartosc.DataFaPZ[i]).Date;
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        // Everything before this point only builds parameters. A bad date or
                        // amount throws before Open, so the failing row is never half-written.
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the first iPZWierszCount positions of the PZWiersz arrays to tbl_mag_PZWiersz.
        /// Only the unit price is parsed as money. Quantity and line value are stored as the text
        /// they hold.
        /// </summary>
        public void dodajPZWiersz(string sNoweIdNaglowka, int iPZWierszCount)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                string sql = "INSERT INTO tbl_mag_PZWiersz (Numer2PZ, KodTowaruPZ, NazwaTowaruPZ, IloscPrzyjetaPZ, JednostkaMiaryPZ, CenaJednPZ, WartoscPozycjiPZ, IdNaglowka )VALUES(@Numer2PZ, @KodTowaruPZ, @NazwaTowaruPZ, @IloscPrzyjetaPZ, @JednostkaMiaryPZ, @CenaJednPZ, @WartoscPozycjiPZ, @IdNaglowka) ";
                using (SqlCommand cmd = new SqlCommand(sql, cnn))
                {
                    for (int i = 0; i < iPZWierszCount; i++)
                    {
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@Numer2PZ", SqlDbType.VarChar, 1000).Value = PZWiersz.Numer2PZ[i] == null ? "" : PZWiersz.Numer2PZ[i];
                        cmd.Parameters.Add("@KodTowaruPZ", SqlDbType.VarChar, 1000).Value = PZWiersz.KodTowaruPZ[i] == null ? "" : PZWiersz.KodTowaruPZ[i];
                        cmd.Parameters.Add("@NazwaTowaruPZ", SqlDbType.VarChar, 1000).Value = PZWiersz.NazwaTowaruPZ[i] == null ? "" : PZWiersz.NazwaTowaruPZ[i];
                        // Quantity goes in as VarChar, so no numeric parsing or rounding happens
                        // here. Null becomes "".
                        cmd.Parameters.Add("@IloscPrzyjetaPZ", SqlDbType.VarChar, 1000).Value = PZWiersz.IloscPrzyjetaPZ[i] == null ? "" : PZWiersz.IloscPrzyjetaPZ[i];
                        cmd.Parameters.Add("@JednostkaMiaryPZ", SqlDbType.VarChar, 1000).Value = PZWiersz.JednostkaMiaryPZ[i] == null ? "" : PZWiersz.JednostkaMiaryPZ[i];
                        // Unit price uses the same dot-to-comma swap and two-place rounding as
                        // WartoscPZ. For example, "10.005" becomes 10.00 under half-to-even
                        // rounding. Null or "" becomes zero.
                        cmd.Parameters.Add("@CenaJednPZ", SqlDbType.Money, 1000).Value = PZWiersz.CenaJednPZ[i] == "" || PZWiersz.CenaJednPZ[i] == null ? decimal.Zero : Math.Round(Convert.ToDecimal((PZWiersz.CenaJednPZ[i]).Replace(".", ",")), 2);
                        // Line value, unlike unit price, is stored as raw text. Null becomes ""
                        // and no rounding is applied.
                        cmd.Parameters.Add("@WartoscPozycjiPZ", SqlDbType.VarChar, 1000).Value = PZWiersz.WartoscPozycjiPZ[i] == null ? "" : PZWiersz.WartoscPozycjiPZ[i];
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the first iMMWartoscCount positions of the MMWartosc arrays to tbl_mag_MMWartosc.
        /// It uses the same null and empty defaults as dodajPZWartosc, with source and destination
        /// text fields in place of supplier and invoice fields.
        /// </summary>
        public void dodajMMWartosc(string sNoweIdNaglowka, int iMMWartoscCount)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                string sql = "INSERT INTO tbl_mag_MMWartosc ( NumerMM, DataMM, WartoscMM, DataWydaniaMM, SkadMM, DokadMM, IdNaglowka )VALUES( @NumerMM, @DataMM, @WartoscMM, @DataWydaniaMM, @SkadMM, @DokadMM, @IdNaglowka) ";
                using (SqlCommand cmd = new SqlCommand(sql, cnn))
                {
                    for (int i = 0; i < iMMWartoscCount; i++)
                    {
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@NumerMM", SqlDbType.VarChar, 1000).Value = MMWartosc.NumerMM[i] == null ? "" : MMWartosc.NumerMM[i];
                        // Null or "" gives today's date. Otherwise the text is parsed in the
                        // current culture and truncated to the day.
                        cmd.Parameters.Add("@DataMM", SqlDbType.DateTime, 1000).Value = MMWartosc.DataMM[i] == "" || MMWartosc.DataMM[i] == null ? System.DateTime.Now.Date : Convert.ToDateTime(MMWartosc.DataMM[i]).Date;
                        // Blank means zero. Other text is parsed after replacing "." with "," and
                        // rounded to two decimals, for example "99.999" becomes 100.00.
                        cmd.Parameters.Add("@WartoscMM", SqlDbType.Money, 1000).Value = MMWartosc.WartoscMM[i] == "" || MMWartosc.WartoscMM[i] == null ? decimal.Zero : Math.Round(Convert.ToDecimal((MMWartosc.WartoscMM[i]).Replace(".", ",")), 2);
                        // The issue date defaults to today independently of DataMM.
                        cmd.Parameters.Add("@DataWydaniaMM", SqlDbType.DateTime, 1000).Value = MMWartosc.DataWydaniaMM[i] == "" || MMWartosc.DataWydaniaMM[i] == null ? System.DateTime.Now.Date : Convert.ToDateTime(MMWartosc.DataWydaniaMM[i]).Date;
                        cmd.Parameters.Add("@SkadMM", SqlDbType.VarChar, 1000).Value = MMWartosc.SkadMM[i] == null ? "" : MMWartosc.SkadMM[i];
                        cmd.Parameters.Add("@DokadMM", SqlDbType.VarChar, 1000).Value = MMWartosc.DokadMM[i] == null ? "" : MMWartosc.DokadMM[i];
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the first iMMWierszCount positions of the MMWiersz arrays to tbl_mag_MMWiersz.
        /// Here the unit price stays text and the line value is parsed as money, the reverse of
        /// dodajPZWiersz.
        /// </summary>
        public void dodajMMWiersz(string sNoweIdNaglowka, int iMMWierszCount)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                string sql = "INSERT INTO tbl_mag_MMWiersz ( Numer2MM, KodTowaruMM, NazwaTowaruMM, IloscWydanaMM, JednostkaMiaryMM, CenaJednMM, WartoscPozycjiMM, IdNaglowka )VALUES( @Numer2MM, @KodTowaruMM, @NazwaTowaruMM, @IloscWydanaMM, @JednostkaMiaryMM, @CenaJednMM, @WartoscPozycjiMM, @IdNaglowka) ";
                using (SqlCommand cmd = new SqlCommand(sql, cnn))
                {
                    for (int i = 0; i < iMMWierszCount; i++)
                    {
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@Numer2MM", SqlDbType.VarChar, 1000).Value = MMWiersz.Numer2MM[i] == null ? "" : MMWiersz.Numer2MM[i];
                        cmd.Parameters.Add("@KodTowaruMM", SqlDbType.VarChar, 1000).Value = MMWiersz.KodTowaruMM[i] == null ? "" : MMWiersz.KodTowaruMM[i];
                        cmd.Parameters.Add("@NazwaTowaruMM", SqlDbType.VarChar, 1000).Value = MMWiersz.NazwaTowaruMM[i] == null ? "" : MMWiersz.NazwaTowaruMM[i];
                        cmd.Parameters.Add("@IloscWydanaMM", SqlDbType.VarChar, 1000).Value = MMWiersz.IloscWydanaMM[i] == null ? "" : MMWiersz.IloscWydanaMM[i];
                        cmd.Parameters.Add("@JednostkaMiaryMM", SqlDbType.VarChar, 1000).Value = MMWiersz.JednostkaMiaryMM[i] == null ? "" : MMWiersz.JednostkaMiaryMM[i];
                        // Unit price is stored as VarChar without parsing. Null becomes "".
                        cmd.Parameters.Add("@CenaJednMM", SqlDbType.VarChar, 1000).Value = MMWiersz.CenaJednMM[i] == null ? "" : MMWiersz.CenaJednMM[i];
                        // Only the line value is converted: blank becomes zero, and other text is
                        // parsed after the dot-to-comma swap and rounded to two places. Text that
                        // will not parse stops the loop before this row is inserted.
                        cmd.Parameters.Add("@WartoscPozycjiMM", SqlDbType.Money, 1000).Value = MMWiersz.WartoscPozycjiMM[i] == "" || MMWiersz.WartoscPozycjiMM[i] == null ? decimal.Zero : Math.Round(Convert.ToDecimal((MMWiersz.WartoscPozycjiMM[i]).Replace(".", ",")), 2);
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the first iRWWartoscCount positions of the RWWartosc arrays to tbl_mag_RWWartosc.
        /// Its field handling matches dodajMMWartosc field for field.
        /// </summary>
        public void dodajRWWartosc(string sNoweIdNaglowka, int iRWWartoscCount)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                string sql = "INSERT INTO tbl_mag_RWWartosc ( NumerRW, DataRW, WartoscRW, DataWydaniaRW, SkadRW, DokadRW, IdNaglowka )VALUES( @NumerRW, @DataRW, @WartoscRW, @DataWydaniaRW, @SkadRW, @DokadRW, @IdNaglowka) ";
                using (SqlCommand cmd = new SqlCommand(sql, cnn))
                {
                    for (int i = 0; i < iRWWartoscCount; i++)
                    {
                        cmd.Parameters.Clear();
                        // Null becomes ""; an empty string is kept.
                        cmd.Parameters.Add("@NumerRW", SqlDbType.VarChar, 1000).Value = RWWartosc.NumerRW[i] == null ? "" : RWWartosc.NumerRW[i];
                        // Blank dates become today's date at midnight. Parsed dates lose their
                        // time part.
                        cmd.Parameters.Add("@DataRW", SqlDbType.DateTime, 1000).Value = RWWartosc.DataRW[i] == "" || RWWartosc.DataRW[i] == null ? System.DateTime.Now.Date : Convert.ToDateTime(RWWartosc.DataRW[i]).Date;
                        // Blank becomes zero. Otherwise the text is parsed with a comma decimal
                        // separator and rounded to two places with half-to-even rounding.
                        cmd.Parameters.Add("@WartoscRW", SqlDbType.Money, 1000).Value = RWWartosc.WartoscRW[i] == "" || RWWartosc.WartoscRW[i] == null ? decimal.Zero : Math.Round(Convert.ToDecimal((RWWartosc.WartoscRW[i]).Replace(".", ",")), 2);
                        cmd.Parameters.Add("@DataWydaniaRW", SqlDbType.DateTime, 1000).Value = RWWartosc.DataWydaniaRW[i] == "" || RWWartosc.DataWydaniaRW[i] == null ? System.DateTime.Now.Date : Convert.ToDateTime(RWWartosc.DataWydaniaRW[i]).Date;
                        cmd.Parameters.Add("@SkadRW", SqlDbType.VarChar, 1000).Value = RWWartosc.SkadRW[i] == null ? "" : RWWartosc.SkadRW[i];
                        cmd.Parameters.Add("@DokadRW", SqlDbType.VarChar, 1000).Value = RWWartosc.DokadRW[i] == null ? "" : RWWartosc.DokadRW[i];
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the first iRWWierszCount positions of the RWWiersz arrays to tbl_mag_RWWiersz. As
        /// in dodajMMWiersz, only the line value is parsed as money.
        /// </summary>
        public void dodajRWWiersz(string sNoweIdNaglowka, int iRWWierszCount)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                string sql = "INSERT INTO tbl_mag_RWWiersz ( Numer2RW, KodTowaruRW, NazwaTowaruRW, IloscWydanaRW, JednostkaMiaryRW, CenaJednRW, WartoscPozycjiRW, IdNaglowka)VALUES( @Numer2RW, @KodTowaruRW, @NazwaTowaruRW, @IloscWydanaRW, @JednostkaMiaryRW, @CenaJednRW, @WartoscPozycjiRW, @IdNaglowka) ";
                using (SqlCommand cmd = new SqlCommand(sql, cnn))
                {
                    for (int i = 0; i < iRWWierszCount; i++)
                    {
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@Numer2RW", SqlDbType.VarChar, 1000).Value = RWWiersz.Numer2RW[i] == null ? "" : RWWiersz.Numer2RW[i];
                        cmd.Parameters.Add("@KodTowaruRW", SqlDbType.VarChar, 1000).Value = RWWiersz.KodTowaruRW[i] == null ? "" : RWWiersz.KodTowaruRW[i];
                        cmd.Parameters.Add("@NazwaTowaruRW", SqlDbType.VarChar, 1000).Value = RWWiersz.NazwaTowaruRW[i] == null ? "" : RWWiersz.NazwaTowaruRW[i];
                        cmd.Parameters.Add("@IloscWydanaRW", SqlDbType.VarChar, 1000).Value = RWWiersz.IloscWydanaRW[i] == null ? "" : RWWiersz.IloscWydanaRW[i];
                        cmd.Parameters.Add("@JednostkaMiaryRW", SqlDbType.VarChar, 1000).Value = RWWiersz.JednostkaMiaryRW[i] == null ? "" : RWWiersz.JednostkaMiaryRW[i];
                        // Unit price stays text. Null becomes "".
                        cmd.Parameters.Add("@CenaJednRW", SqlDbType.VarChar, 1000).Value = RWWiersz.CenaJednRW[i] == null ? "" : RWWiersz.CenaJednRW[i];
                        // For example, "15.5" becomes "15,5", parses to 15.5 and is stored as
                        // 15.50. Blank becomes zero.
                        cmd.Parameters.Add("@WartoscPozycjiRW", SqlDbType.Money, 1000).Value = RWWiersz.WartoscPozycjiRW[i] == "" || RWWiersz.WartoscPozycjiRW[i] == null ? decimal.Zero : Math.Round(Convert.ToDecimal((RWWiersz.WartoscPozycjiRW[i]).Replace(".", ",")), 2);
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the first iWZWartosc positions of the WZWartosc arrays to tbl_mag_WZWartosc. The
        /// parameter is a row count despite its name. The field rules match dodajPZWartosc, with a
        /// recipient field in place of the supplier field.
        /// </summary>
        public void dodajWZWartosc(string sNoweIdNaglowka, int iWZWartosc)
        {
            try
            {
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);
                string sql = "INSERT INTO tbl_mag_WZWartosc ( NumerWZ, DataWZ, WartoscWZ, DataWydaniaWZ, OdbiorcaWZ, NumerFaWZ, DataFaWZ, IdNaglowka )VALUES( @NumerWZ, @DataWZ, @WartoscWZ, @DataWydaniaWZ, @OdbiorcaWZ, @NumerFaWZ, @DataFaWZ,  @IdNaglowka) ";
                using (SqlCommand cmd = new SqlCommand(sql, cnn))
                {
                    // Zero or a negative value inserts nothing. A value past the end of any
                    // WZWartosc array throws at that position after earlier rows were saved.
                    for (int i = 0; i < iWZWartosc; i++)
                    {
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add("@NumerWZ", SqlDbType.VarChar, 1000).Value = WZWartosc.NumerWZ[i] == null ? "" : WZWartosc.NumerWZ[i];
                        // Null or "" gives today's date. Other text is parsed in the current
                        // culture and cut to the day.
                        cmd.Parameters.Add("@DataWZ", SqlDbType.DateTime, 1000).Value = WZWartosc.DataWZ[i] == "" || WZWartosc.DataWZ[i] == null ? System.DateTime.Now.Date : Convert.ToDateTime(WZWartosc.DataWZ[i]).Date;
                        // Blank becomes zero. Other text has "." replaced by "," before parsing
                        // and is rounded to two decimals.
                        cmd.Parameters.Add("@WartoscWZ", SqlDbType.Money, 1000).Value = WZWartosc.WartoscWZ[i] == "" || WZWartosc.WartoscWZ[i] == null ? decimal.Zero : Math.Round(Convert.ToDecimal((WZWartosc.WartoscWZ[i]).Replace(".", ",")), 2);
                        cmd.Parameters.Add("@DataWydaniaWZ", SqlDbType.DateTime, 1000).Value = WZWartosc.DataWydaniaWZ[i] == "" || WZWartosc.DataWydaniaWZ[i] == null ? System.DateTime.Now.Date : Convert.ToDateTime(WZWartosc.DataWydaniaWZ[i]).Date;
                        cmd.Parameters.Add("@OdbiorcaWZ", SqlDbType.VarChar, 1000).Value = WZWartosc.OdbiorcaWZ[i] == null ? "" : WZWartosc.OdbiorcaWZ[i];
                        cmd.Parameters.Add("@NumerFaWZ", SqlDbType.VarChar, 1000).Value = WZWartosc.NumerFaWZ[i] == null ? "" : WZWartosc.NumerFaWZ[i];
                        // The invoice date defaults to today when blank, independently of the
                        // other two WZ dates.
                        cmd.Parameters.Add("@DataFaWZ", SqlDbType.DateTime, 1000).Value = WZWartosc.DataFaWZ[i] == "" || WZWartosc.DataFaWZ[i] == null ? System.DateTime.Now.Date : Convert.ToDateTime(WZWartosc.DataFaWZ[i]).Date;
                        cmd.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;
                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the other methods, the error ends this save without rethrowing. Rows
                // inserted before the failure remain linked to the header id.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) return;
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
