/*
 * Writes the ledger entries held in the KontoZapis arrays into tbl_kr_KontoZapis, one row per
 * index, all tied to one header id from the caller. Text fields go in as they are, while the four
 * amount fields are parsed from text to money. Rows are inserted one at a time, with the
 * connection opened and closed around each insert. Any exception stops the loop and is shown to
 * the user in message boxes instead of being passed to the caller.
 */
using LicenseServerConnector.Configuration;
using MAPRegon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Web;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Formularz, na którym prezentowana jest lista JPKów
    /// </summary>
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Dodanie zapisów księgowych do bazy
        /// </summary>
        public void dodajKontoZapis(string sNoweIdNaglowka, int iKontoZapisCount)
        {
            try
            {
                SqlConnection Cnn = new SqlConnection(BaseData.CurrCnnStr);
                string cmdInsert = "INSERT INTO tbl_kr_KontoZapis (  LpZapisu, NrZapisu, KodKontaWinien, KwotaWinien, KwotaWinienWaluta, KodWalutyWinien, OpisZapisuWinien, KodKontaMa, KwotaMa, KwotaMaWaluta, KodWalutyMa, OpisZapisuMA, IdNaglowka )VALUES(  @LpZapisu, @NrZapisu, @KodKontaWinien, @KwotaWinien, @KwotaWinienWaluta, @KodWalutyWinien, @OpisZapisuWinien, @KodKontaMa, @KwotaMa, @KwotaMaWaluta, @KodWalutyMa, @OpisZapisuMA, @IdNaglowka ) ";
                using (SqlCommand cmdIn = new SqlCommand(cmdInsert, Cnn))
                {
                    // KontoZapis is read as parallel arrays indexed by i, so each of them must
                    // hold at least iKontoZapisCount entries; a shorter array throws inside the
                    // try and ends the loop at that row. A count of zero or less inserts nothing.
                    for (int i = 0; i < iKontoZapisCount; i++)
                    {
                        // The same command is reused for every row, so the previous row's
                        // parameters are cleared before they are added again; otherwise the second
                        // row would declare each name twice.
                        cmdIn.Parameters.Clear();
                        cmdIn.Parameters.Add("@LpZapisu", SqlDbType.VarChar, 1000).Value = KontoZapis.LpZapisu[i];
                        cmdIn.Parameters.Add("@NrZapisu", SqlDbType.VarChar, 1000).Value = KontoZapis.NrZapisu[i];
                        cmdIn.Parameters.Add("@KodKontaWinien", SqlDbType.VarChar, 1000).Value = KontoZapis.KodKontaWinien[i];
                        // The amount text has any comma replaced by a dot before
                        // Convert.ToDecimal, which uses the invariant culture, so "12.345"
                        // reads as 12.345 under any current culture. An
                        // empty string is stored as 0, and the value is rounded to 2 places, e.g.
                        // "10.005" becomes 10.00 under banker's rounding.
                        cmdIn.Parameters.Add("@KwotaWinien", SqlDbType.Money, 1000).Value = (KontoZapis.KwotaWinien[i] == String.Empty
                            ? 0
                            : Math.Round(Convert.ToDecimal(KontoZapis.KwotaWinien[i].Replace(",", "."), CultureInfo.InvariantCulture), 2));
                        // The currency amount is converted the same way as the amount above, e.g.
                        // "1,5" becomes 1.5.
                        cmdIn.Parameters.Add("@KwotaWinienWaluta", SqlDbType.Money, 1000).Value = (KontoZapis.KwotaWinienWaluta[i] == String.Empty
                            ? 0
                            : Math.Round(Convert.ToDecimal(KontoZapis.KwotaWinienWaluta[i].Replace(",", "."), CultureInfo.InvariantCulture), 2));
                        cmdIn.Parameters.Add("@KodWalutyWinien", SqlDbType.VarChar, 1000).Value = KontoZapis.KodWalutyWinien[i];
                        cmdIn.Parameters.Add("@OpisZapisuWinien", SqlDbType.VarChar, 1000).Value = KontoZapis.OpisZapisuWinien[i];
                        cmdIn.Parameters.Add("@KodKontaMa", SqlDbType.VarChar, 1000).Value = KontoZapis.KodKontaMa[i];
                        // Credit-side amounts use the same conversion as the debit ones.
                        cmdIn.Parameters.Add("@KwotaMa", SqlDbType.Money, 1000).Value = (KontoZapis.KwotaMa[i] == String.Empty ? 0 : Math.Round(Convert.ToDecimal(KontoZapis.KwotaMa[i].Replace(",", "."), CultureInfo.InvariantCulture), 2));
                        cmdIn.Parameters.Add("@KwotaMaWaluta", SqlDbType.Money, 1000).Value = (KontoZapis.KwotaMaWaluta[i] == String.Empty ? 0 : Math.Round(Convert.ToDecimal(KontoZapis.KwotaMaWaluta[i].Replace(",", "."), CultureInfo.InvariantCulture), 2));
                        cmdIn.Parameters.Add("@KodWalutyMa", SqlDbType.VarChar, 1000).Value = KontoZapis.KodWalutyMa[i];
                        cmdIn.Parameters.Add("@OpisZapisuMA", SqlDbType.VarChar, 1000).Value = KontoZapis.OpisZapisuMa[i];
                        // Every row gets the same header id, which links the whole batch to one
                        // header.
                        cmdIn.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka;

                        // Each insert runs on its own and no transaction wraps the loop, so if row
                        // i fails, rows 0 to i-1 stay in the table and the rest are never
                        // inserted.
                        Cnn.Open();
                        cmdIn.ExecuteNonQuery();
                        Cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Answering No returns at once, and Yes shows the stack trace. Either way the
                // method ends normally, so the caller cannot tell that saving failed.
                if (
                    MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message +
                                    "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Error) == DialogResult.No)
                { return; }
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }
    }
}
