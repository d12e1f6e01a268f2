/*
 * Reads the first worksheet of an Excel workbook through Office Interop into an in-memory array,
 * closes Excel, and turns the rows from the third row onward into rows of the form's DataSet
 * tables. sSprawdzenie picks the branch. For Sprzedaz, rows become FakturaCalosc invoice rows,
 * their tax columns chosen by the code in column 17, plus one StawkiPodatku row of rates and a
 * final update of the header's currency. For Zakup, rows become Zakup rows, and reverse-charge
 * rows also get a mirror row in Sprzedaz. ZnajdzArkusz supplies the header id (dt) that links rows
 * to a declaration, and warnings go out through the validation delegate.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using Janus.Windows.ExplorerBar;
using Janus.Windows.Common;
using Janus.Windows.GridEX;
using System.Linq;
using System.Security.Cryptography;

namespace JPK
{
    public partial class frm_Lista : Form
    {

        /// <summary>
        /// Returns true when the chosen branch finishes its loop. It returns false when
        /// ZnajdzArkusz yields an empty id, when a purchase row has no seller data at all, or when
        /// an exception is caught inside a branch. Rows added before a false return stay in the
        /// tables.
        /// </summary>
        public bool PrzepiszDaneZExcelaJPK_FA_TALRITIA(string sExcelFileName)
        {
            // Result flag. It starts as true and is cleared by the catch blocks and by the
            // purchase check for a seller with no name, address or NIP.
            bool bwynik = true;
            // Set once the first StawkiPodatku row is written, so one call adds at most one rates
            // row.
            bool bstawki = false;
            Delegate dlg = null;

            // Warnings are sent by calling this delegate through reflection with two arguments: a
            // message and a level. This method passes 1 for warnings and 2 for more serious
            // problems.
            dlg = BaseData.DelegatWalidacja;

            // Excel runs hidden. This part lies outside both try blocks, so an error while opening
            // or reading the workbook reaches the caller instead of the message boxes below.
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            excelApp.Visible = false;
            // The fourth argument opens the workbook read-only.
            Microsoft.Office.Interop.Excel.Workbook excelbook =
                 excelApp.Workbooks.Open(sExcelFileName, Type.Missing,
                Type.Missing, true, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing);
            Microsoft.Office.Interop.Excel.Worksheet excelworksheet = (Microsoft.Office.Interop.Excel.Worksheet)excelbook.Worksheets[1];
            // UsedRange covers the block of used cells on the first sheet. Its values come back as
            // one two-dimensional array whose row and column indices start at 1.
            Microsoft.Office.Interop.Excel.Range excelcellrange = excelworksheet.UsedRange;

            // Every later step reads this array, not the sheet. The purchase branch also writes
            // looked-up names and addresses back into it.
            object[,] cellValues = (object[,])excelcellrange.get_Value(Type.Missing);


            // The workbook is closed without saving, and Excel quits before any row is processed.
            // Rows are read only from cellValues after this point.
            excelbook.Close(false, Type.Missing, Type.Missing);
            excelApp.Quit();


            i = 0;
            // Running counters for sales and purchase rows. The purchase branch writes them into
            // LpZakupu and LpSprzedazy.
            int iWierszSprzedazy = 0;
            int iWierszZakupy = 0;
            // Holds the header id returned by ZnajdzArkusz as text. It keeps its value across loop
            // rows, so rows that skip the lookup use the id from the latest successful lookup, or
            // "0" if no lookup has succeeded yet.
            String dt = "0";
            SlownikOkresow.Clear();

            // The adapter starts with an empty command. Its command text is replaced before each
            // FillSchema call, and it is used only to load column structure into _Ds.
            SqlDataAdapter da = new SqlDataAdapter("", BaseData.CurrCnnStr);

            // The table is built afresh on each import, because the other layout's reader builds it
            // with other columns.
            if (_Ds.Tables["FakturaCalosc"] != null)
            {
                _Ds.Tables.Remove("FakturaCalosc");
            }
            // The join on 1 = 1 puts columns of both invoice tables into a single select list.
            // FillSchema reads only the structure from it, so no rows are loaded.
            da.SelectCommand.CommandText = "select  f.Id as IdFaktury, P_1, P_2A, P_3A, P_3B, P_3C, P_3D, P_4A, P_4B, P_5A, P_5B, P_6, P_13_1, P_14_1, P_13_2, P_14_2, P_13_3, P_14_3, P_13_4, P_14_4, P_13_5, P_14_5, P_13_6, P_13_7, P_15, P_16, P_17, P_18, P_19, P_19A, P_19B, P_19C, P_20, P_20A, P_20B, P_21, P_21A, P_21B, P_21C, P_22A, P_22B, P_22C, P_23, P_106E_2, P_106E_3, P_106E_3A, RodzajFaktury, PrzyczynaKorekty, NrFaKorygowanej, OkresFaKorygowanej, ZALZaplata, ZALPodatek, f.IdNaglowka, P_2B, P_7, P_8A, P_8B, P_9A, P_9B, P_10, P_11, P_11A, P_12 from tbl_fa_Faktura f inner join  tbl_fa_FakturaWiersz fw on 1 = 1";
            da.FillSchema(_Ds, SchemaType.Source, "FakturaCalosc");

            // Faktura, FakturaWiersz and StawkiPodatku get their schema on the first import. On
            // later imports only their rows are cleared, so earlier data does not mix with this
            // file.
            if (_Ds.Tables["Faktura"] == null)
            {
                da.SelectCommand.CommandText = "select * from dbo.tbl_fa_Faktura ";
                da.FillSchema(_Ds, SchemaType.Source, "Faktura");
            }
            else
            {
                _Ds.Tables["Faktura"].Rows.Clear();
            }

            if (_Ds.Tables["FakturaWiersz"] == null)
            {
                da.SelectCommand.CommandText = "select * from dbo.tbl_fa_FakturaWiersz";
                da.FillSchema(_Ds, SchemaType.Source, "FakturaWiersz");
            }
            else
            {
                _Ds.Tables["FakturaWiersz"].Rows.Clear();
            }
            if (_Ds.Tables["StawkiPodatku"] == null)
            {
                da.SelectCommand.CommandText = "select * from dbo.tbl_fa_StawkiPodatku";
                da.FillSchema(_Ds, SchemaType.Source, "StawkiPodatku");
            }
            else
            {
                _Ds.Tables["StawkiPodatku"].Rows.Clear();
            }

            string sSprawdzenie;
            // This value selects which of the two branches below runs.
            sSprawdzenie = "Sprzedaz";

            if (sSprawdzenie == "")
            {
                MessageBox.Show("Identyfikacja rodzaju pliku nie powiodła sie.. \nSprawdź poprawność struktury pliku i spróbuj ponownie...", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error); return false;
            }

            DataRow[] drFilter;
            // Passed to PobierzDaneGus in the purchase branch when a NIP is not yet in the GUS
            // table.
            MAPRegon.MAP_Regon obGus = new MAPRegon.MAP_Regon();
            // GetLength(0) is the count of used rows, and the array is 1-based, so adding 1 makes
            // the loop reach the last row. For example, 10 used rows give iRowCount 11, and x runs
            // from 3 to 10.
            int iRowCount = cellValues.GetLength(0) + 1;
            DataRow dr;
            string sIDO;

            if (sSprawdzenie == "Sprzedaz")
            {

                try
                {
                    // Loop rows 1 and 2 are skipped. Each later row becomes one FakturaCalosc row,
                    // unless a lookup failure ends the method early.
                    for (int x = 3; x < iRowCount; x++)
                    {
                        dr = _Ds.Tables["FakturaCalosc"].NewRow();
                        DateTime dWS;
                        string sWRF;
                        string sEDF;
                        // When column 12 is empty or column 34 holds CR, no header lookup is done.
                        // The row gets IdNaglowka -1, and Arkusz recounts the ordinal numbers for
                        // that id.
                        if ((cellValues.GetValue(x, 12) == null) || ((cellValues.GetValue(x, 34) != null) && (cellValues.GetValue(x, 34).ToString() == "CR")))
                        {
                            dr["IdNaglowka"] = -1;
                            Arkusz obArkusz = new Arkusz(tp_TypJPK);
                            obArkusz.PrzeliczLP(dr["IdNaglowka"].ToString());
                            obArkusz = null;
                        }
                        else
                        {
                            dWS = Convert.ToDateTime((cellValues.GetValue(x, 12) == null) ? Convert.ToDateTime(null) : Convert.ToDateTime(cellValues.GetValue(x, 12).ToString()));

                            sWRF = cellValues.GetValue(x, 24) == null ? "" : cellValues.GetValue(x, 24).ToString();
                            sEDF = cellValues.GetValue(x, 23) == null ? "" : cellValues.GetValue(x, 23).ToString();

                            // Maps the Roman numeral from index 5 of Naglowek.Okres to a month
                            // number. For example, "2024-III" yields "III" and iOkres 3. Text that
                            // matches none of the numerals leaves iOkres at its earlier value.
                            // Text shorter than 5 characters makes Substring throw, and the catch
                            // below ends the import with a message.
                            if (Naglowek.Okres.Substring(5) == "I") iOkres = 1;
                            if (Naglowek.Okres.Substring(5) == "II") iOkres = 2;
                            if (Naglowek.Okres.Substring(5) == "III") iOkres = 3;
                            if (Naglowek.Okres.Substring(5) == "IV") iOkres = 4;
                            if (Naglowek.Okres.Substring(5) == "V") iOkres = 5;
                            if (Naglowek.Okres.Substring(5) == "VI") iOkres = 6;
                            if (Naglowek.Okres.Substring(5) == "VII") iOkres = 7;
                            if (Naglowek.Okres.Substring(5) == "VIII") iOkres = 8;
                            if (Naglowek.Okres.Substring(5) == "IX") iOkres = 9;
                            if (Naglowek.Okres.Substring(5) == "X") iOkres = 10;
                            if (Naglowek.Okres.Substring(5) == "XI") iOkres = 11;
                            if (Naglowek.Okres.Substring(5) == "XII") iOkres = 12;

                            dWS = Convert.ToDateTime(DateTime.Now.Month.ToString() + "-" + DateTime.Now.Year.ToString());

                            // Finds or creates the header for that month and year of Naglowek.Rok.
                            // If the result is empty, the method returns false at once without a
                            // message, and rows added so far remain.
                            dt = ZnajdzArkusz(iOkres.ToString(), Convert.ToDateTime(iOkres.ToString() + "-" + Naglowek.Rok), Naglowek.Nadawca, Naglowek.Rok, true, false, "okres zgodny z Vat Declaration Date");
                            if (dt == "") return false;
                            dr["IdNaglowka"] = Convert.ToInt32(dt);
                        }
                        iWierszSprzedazy++;

                        // A missing or blank buyer NIP in column 28 only raises a level 1 warning.
                        // The row is still imported.
                        if (cellValues.GetValue(x, 28) == null)
                        {
                            dlg.Method.Invoke(dlg.Target, new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + x.ToString(), 1 });
                        }

                        if (cellValues.GetValue(x, 28) != null)
                            if (cellValues.GetValue(x, 28).ToString().Trim() == "")
                            {
                                dlg.Method.Invoke(dlg.Target, new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + x.ToString(), 1 });
                            }

                        dr["P_1"] = (cellValues.GetValue(x, 11) == null) ? DBNull.Value : cellValues.GetValue(x, 11);
                        dr["P_2A"] = (cellValues.GetValue(x, 2) == null) ? DBNull.Value : cellValues.GetValue(x, 2);

                        string sP_3A;
                        sP_3A = "";
                        if (cellValues.GetValue(x, 5) != null)
                        {
                            // Columns 5 and 6 are joined with no separator. For example, "AB" and
                            // "CD" give "ABCD". An empty column adds nothing.
                            sP_3A = sP_3A + cellValues.GetValue(x, 5)?.ToString();
                        }
                        if (cellValues.GetValue(x, 6) != null)
                        {
                            sP_3A = sP_3A + cellValues.GetValue(x, 6)?.ToString();
                        }
                        dr["P_3A"] = sP_3A;
                        dr["P_3B"] = "";
                        if (cellValues.GetValue(x, 7) != null)
                        {
                            dr["P_3B"] = cellValues.GetValue(x, 7);

                        }
                        // The seller's name, address and NIP come from tbl_Podmiot for the current
                        // header id dt. DajWartosc runs the query text built here.
                        dr["P_3C"] = BaseData.DajWartosc("Select PelnaNazwa from tbl_Podmiot where idNaglowka = " + dt);
                        dr["P_3D"] = BaseData.DajWartosc("Select Ulica + ' ' + Miejscowosc + ' ' + kodPocztowy from tbl_Podmiot where idNaglowka = " + dt);
                        dr["P_4A"] = "PL";
                        dr["P_4B"] = BaseData.DajWartosc("Select NIP from tbl_Podmiot where idNaglowka = " + dt);

                        string sP_5A;
                        sP_5A = "";
                        if (cellValues.GetValue(x, 29) != null)
                        {
                            // The country code in column 29 is translated by
                            // BaseData.MapujKodKraju. An empty cell leaves P_5A as "".
                            sP_5A = BaseData.MapujKodKraju(cellValues.GetValue(x, 29).ToString());

                        }
                        dr["P_5A"] = sP_5A;
                        string sP_5B;
                        // Every "PL" and "_" in column 28 is removed, not only a prefix. The
                        // result is kept only when exactly 10 characters remain. For example,
                        // "PL1234567890" gives "1234567890", while "PL_123" gives "123", which is
                        // replaced by "".
                        sP_5B = (cellValues.GetValue(x, 28) == null) ? "" : cellValues.GetValue(x, 28).ToString().Replace("PL", "").Replace("_", "");
                        if (sP_5B.Length == 10)
                        {
                            dr["P_5B"] = sP_5B;
                        }
                        else
                        {
                            dr["P_5B"] = "";
                        }
                        dr["P_6"] = (cellValues.GetValue(x, 12) == null) ? DBNull.Value : cellValues.GetValue(x, 12);

                        // Net amount (column 14) and tax (column 15) go to the P_13_x/P_14_x pair
                        // chosen by the code in column 17: PLSTD gives 1, PLRED1 gives 2, PLRED2
                        // gives 3 and PLREVCHR gives 4. PLZERO and an empty string set only the
                        // net fields P_13_6 and P_13_7. A null cell gives a null string, which
                        // matches none of these codes.
                        if (cellValues.GetValue(x, 17)?.ToString() == "PLSTD")
                            dr["P_13_1"] = (cellValues.GetValue(x, 14) == null) ? DBNull.Value : cellValues.GetValue(x, 14);

                        if (cellValues.GetValue(x, 17)?.ToString() == "PLRED1")
                            dr["P_13_2"] = (cellValues.GetValue(x, 14) == null) ? DBNull.Value : cellValues.GetValue(x, 14);

                        if (cellValues.GetValue(x, 17)?.ToString() == "PLRED2")
                            dr["P_13_3"] = (cellValues.GetValue(x, 14) == null) ? DBNull.Value : cellValues.GetValue(x, 14);

                        if (cellValues.GetValue(x, 17)?.ToString() == "PLZERO")
                            dr["P_13_6"] = (cellValues.GetValue(x, 14) == null) ? DBNull.Value : cellValues.GetValue(x, 14);

                        if (cellValues.GetValue(x, 17)?.ToString() == "")
                            dr["P_13_7"] = (cellValues.GetValue(x, 14) == null) ? DBNull.Value : cellValues.GetValue(x, 14);

                        if (cellValues.GetValue(x, 17)?.ToString() == "PLREVCHR")
                            dr["P_13_4"] = (cellValues.GetValue(x, 14) == null) ? DBNull.Value : cellValues.GetValue(x, 14);

                        // Column 18 is tested on its own. A row marked OOS also fills P_13_5 and
                        // P_14_5, even when column 17 has already filled another pair.
                        if (cellValues.GetValue(x, 18)?.ToString() == "OOS")
                            dr["P_13_5"] = (cellValues.GetValue(x, 14) == null) ? DBNull.Value : cellValues.GetValue(x, 14);



                        if (cellValues.GetValue(x, 17)?.ToString() == "PLREVCHR")
                            dr["P_14_4"] = (cellValues.GetValue(x, 15) == null) ? DBNull.Value : cellValues.GetValue(x, 15);

                        if (cellValues.GetValue(x, 18)?.ToString() == "OOS")
                            dr["P_14_5"] = (cellValues.GetValue(x, 15) == null) ? DBNull.Value : cellValues.GetValue(x, 15);

                        if (cellValues.GetValue(x, 17)?.ToString() == "PLSTD")
                            dr["P_14_1"] = (cellValues.GetValue(x, 15) == null) ? DBNull.Value : cellValues.GetValue(x, 15);

                        if (cellValues.GetValue(x, 17)?.ToString() == "PLRED1")
                            dr["P_14_2"] = (cellValues.GetValue(x, 15) == null) ? DBNull.Value : cellValues.GetValue(x, 15);

                        if (cellValues.GetValue(x, 17)?.ToString() == "PLRED2")
                            dr["P_14_3"] = (cellValues.GetValue(x, 15) == null) ? DBNull.Value : cellValues.GetValue(x, 15);

                        // The gross total is net plus tax, for example 100 + 23 = 123. An empty
                        // column 14 or 15 counts as 0.
                        dr["P_15"] = Convert.ToDecimal((cellValues.GetValue(x, 14) ?? "0").ToString()) + Convert.ToDecimal((cellValues.GetValue(x, 15) ?? "0").ToString());

                        dr["P_16"] = "false";
                        dr["P_17"] = "false";

                        // P_18 is set only for PLREVCHR. P_19 is true for a null or empty code in
                        // column 17, so it treats null and "" alike, while P_13_7 and the ZW rate
                        // below react only to "".
                        dr["P_18"] = (cellValues.GetValue(x, 17)?.ToString() == "PLREVCHR") ? "true" : "false";
                        dr["P_19"] = ((cellValues.GetValue(x, 17) == null) || (cellValues.GetValue(x, 17).ToString() == "")) ? "true" : "false";
                        dr["P_19A"] = "";
                        dr["P_19B"] = "";
                        dr["P_19C"] = "";
                        dr["P_20"] = "false";
                        dr["P_20A"] = "";
                        dr["P_20B"] = "";
                        dr["P_21"] = "false";
                        dr["P_21A"] = "";
                        dr["P_21B"] = "";
                        dr["P_21C"] = "";
                        // The current date is written as P_22A on every row.
                        dr["P_22A"] = DateTime.Now.Date;
                        dr["P_22B"] = "";
                        dr["P_22C"] = "";
                        dr["P_23"] = "false";
                        dr["P_106E_2"] = "false";
                        dr["P_106E_3"] = "false";
                        dr["P_106E_3A"] = "false";

                        // Column 34 with CR marks a correction. Correction rows take their
                        // corrected period from column 12, or the current time when that cell is
                        // empty, and their number from column 35.
                        dr["RodzajFaktury"] = (cellValues.GetValue(x, 34)?.ToString() == "CR") ? "KOREKTA" : "VAT";
                        if (dr["RodzajFaktury"].ToString() == "KOREKTA")
                        {
                            // DataTable falls back to a case-insensitive column name match, so
                            // these names reach the OkresFaKorygowanej and NrFaKorygowanej columns
                            // loaded by FillSchema.
                            dr["OkresFAKorygowanej"] = (cellValues.GetValue(x, 12) == null) ? DateTime.Now : Convert.ToDateTime(cellValues.GetValue(x, 12));
                            dr["PrzyczynaKorekty"] = (cellValues.GetValue(x, 3) == null) ? DBNull.Value : cellValues.GetValue(x, 3);
                            // A missing column 3 leaves DBNull, whose ToString is "". That case
                            // and an empty string both become "Brak".
                            dr["PrzyczynaKorekty"] = (dr["PrzyczynaKorekty"] == null || dr["PrzyczynaKorekty"].ToString() == "") ? "Brak" : dr["PrzyczynaKorekty"];
                            dr["NrFAKorygowanej"] = (cellValues.GetValue(x, 35) == null) ? DBNull.Value : cellValues.GetValue(x, 35);
                        }
                        else
                        {
                            dr["OkresFAKorygowanej"] = DBNull.Value;
                            dr["PrzyczynaKorekty"] = DBNull.Value;
                            dr["NrFAKorygowanej"] = DBNull.Value;
                        }

                        dr["ZALZaplata"] = "0";
                        dr["ZALPodatek"] = "0";
                        // This assignment replaces the IdNaglowka set above, so each row ends with
                        // the current dt.
                        dr["IdNaglowka"] = dt;

                        dr["P_2B"] = (cellValues.GetValue(x, 2) == null) ? DBNull.Value : cellValues.GetValue(x, 2);
                        // Correction rows first get DBNull in P_7. The check after this block
                        // still writes column 19 into P_7 for any row whose column 19 holds text.
                        if (dr["RodzajFaktury"].ToString() == "KOREKTA")
                        {
                            dr["P_7"] = DBNull.Value;
                        }
                        else
                        {
                            dr["P_7"] = (cellValues.GetValue(x, 19) == null) ? DBNull.Value : cellValues.GetValue(x, 19);
                        }



                        if ((cellValues.GetValue(x, 19) != null) && (cellValues.GetValue(x, 19).ToString() != ""))
                        {
                            dr["P_7"] = cellValues.GetValue(x, 19);
                        }
                        // Each spreadsheet row is stored as a single line of quantity 1 in unit
                        // SZT.
                        dr["P_8A"] = "SZT";
                        dr["P_8B"] = "1";

                        // Column 16 must hold a value, because ToString on a null cell throws and
                        // the catch ends the import. The value stays in Naglowek after the loop,
                        // so the update after the loop stores the currency of the last row.
                        Naglowek.DomyslnyKodWaluty = cellValues.GetValue(x, 16).ToString();
                        // For PLN rows, P_9A and P_11 take the net amount from column 14. For
                        // other currencies they take column 15.
                        if (Naglowek.DomyslnyKodWaluty.ToUpper() == "PLN")
                        {
                            dr["P_9A"] = (cellValues.GetValue(x, 14) == null) ? DBNull.Value : cellValues.GetValue(x, 14);
                        }
                        else
                        {
                            dr["P_9A"] = (cellValues.GetValue(x, 15) == null) ? DBNull.Value : cellValues.GetValue(x, 15);
                        }
                        dr["P_9B"] = DBNull.Value;
                        dr["P_10"] = 0;
                        if (Naglowek.DomyslnyKodWaluty.ToUpper() == "PLN")
                        {
                            dr["P_11"] = (cellValues.GetValue(x, 14) == null) ? DBNull.Value : cellValues.GetValue(x, 14);
                        }
                        else
                        {
                            dr["P_11"] = (cellValues.GetValue(x, 15) == null) ? DBNull.Value : cellValues.GetValue(x, 15);
                        }
                        dr["P_11A"] = DBNull.Value;

                        // P_12 starts at "0", and the code in column 17 overwrites it: PLSTD gives
                        // "23", PLRED1 "8", PLRED2 "5", PLRED3 "4", PLREVCHR "" and an empty
                        // string "ZW". Other codes, and a null cell, keep "0".
                        dr["P_12"] = "0";
                        if (cellValues.GetValue(x, 17)?.ToString() == "PLRED1") dr["P_12"] = "8";
                        if (cellValues.GetValue(x, 17)?.ToString() == "PLRED2") dr["P_12"] = "5";
                        if (cellValues.GetValue(x, 17)?.ToString() == "PLRED3") dr["P_12"] = "4";
                        if (cellValues.GetValue(x, 17)?.ToString() == "PLREVCHR") dr["P_12"] = "";
                        if (cellValues.GetValue(x, 17)?.ToString() == "PLSTD") dr["P_12"] = "23";
                        if (cellValues.GetValue(x, 17)?.ToString() == "PLSTDRC") dr["P_12"] = "0";
                        if (cellValues.GetValue(x, 17)?.ToString() == "PLZERO") dr["P_12"] = "0";
                        if (cellValues.GetValue(x, 17)?.ToString() == "") dr["P_12"] = "ZW";

                        dWS = Convert.ToDateTime((cellValues.GetValue(x, 12) == null) ? Convert.ToDateTime(null) : Convert.ToDateTime(cellValues.GetValue(x, 12).ToString()));
                        sWRF = cellValues.GetValue(x, 24) == null ? "" : cellValues.GetValue(x, 24).ToString();
                        sEDF = cellValues.GetValue(x, 23) == null ? "" : cellValues.GetValue(x, 23).ToString();


                        // BaseData.ZamienDateNaPeriod turns the sale date from column 12 and
                        // columns 23 and 24 into a period text. Converting a null cell yields
                        // DateTime.MinValue here.
                        sIDO = BaseData.ZamienDateNaPeriod(dWS, sEDF, sWRF, false, "okres zgodny z Period");



                        _Ds.Tables["FakturaCalosc"].Rows.Add(dr);

                        {
                            // The rates row is written with the first imported row and carries
                            // that row's dt. The rates are stored as text with a comma decimal
                            // separator.
                            if (!bstawki)
                            {

                                bstawki = true;
                                dr = _Ds.Tables["StawkiPodatku"].NewRow();
                                dr["Stawka1"] = "0,23";
                                dr["Stawka2"] = "0,08";
                                dr["Stawka3"] = "0,05";
                                dr["Stawka4"] = "0,00";
                                dr["Stawka5"] = "0,00";
                                dr["IdNaglowka"] = dt;
                                _Ds.Tables["StawkiPodatku"].Rows.Add(dr);
                            }


                        }
                    }
                    // The currency is written to the header named by the last dt, with single
                    // quotes doubled so they stay inside the SQL string literal.
                    BaseData.WstawWartosc("Update tbl_naglowek set DomyslnyKodWaluty = '" + (Naglowek.DomyslnyKodWaluty ?? "").Replace("'", "''") + "' where id = '" + dt + "' ");
                }
                catch (Exception ex)
                {
                    bwynik = false;
                    MessageBox.Show("Podczas importu arkusza sprzedażowego napotkano błąd: " + ex.Message);
                }
            }
            if (sSprawdzenie == "Zakup")
            {
                // Codes EUGP, SASI, EUSP and DRCP in column 18 mark a reverse-charge purchase.
                // Such rows also produce a row in Sprzedaz further down.
                bool isEUPurchaseReverse = false;
                try
                {
                    DateTime dWS;
                    DateTime dWWF;
                    string sWRF;
                    string sEDF;
                    for (int x = 3; x < iRowCount; x++)
                    {
                        isEUPurchaseReverse = false;

                        if (cellValues.GetValue(x, 18) != null &&
                            (
                                cellValues.GetValue(x, 18).ToString() == "EUGP"
                                || cellValues.GetValue(x, 18).ToString() == "SASI"
                                || cellValues.GetValue(x, 18).ToString() == "EUSP"
                                || cellValues.GetValue(x, 18).ToString() == "DRCP"
                            )

                        )
                        {

                            isEUPurchaseReverse = true;

                        }



                        dr = _Ds.Tables["Zakup"].NewRow();

                        // The lookup key comes from column 8, or from column 7 when column 8 is
                        // empty. When both are empty, no header lookup is done and the row gets
                        // IdNaglowka -1.
                        sIDO = "";
                        if (cellValues.GetValue(x, 8) != null)
                        {
                            sIDO = cellValues.GetValue(x, 8).ToString();



                        }
                        if (sIDO == "" || sIDO == null)
                        {
                            if (cellValues.GetValue(x, 7) != null)
                            {
                                sIDO = cellValues.GetValue(x, 7).ToString();



                            }

                        }

                        if (sIDO == "" || sIDO == null)
                        {
                            dr["IdNaglowka"] = -1;
                        }
                        else
                        {
                            string sNumerFaktury;
                            sNumerFaktury = (cellValues.GetValue(x, 1) == null) ? "" : cellValues.GetValue(x, 1).ToString();
                            // A missing column 7 defaults to 31 December 2016. Column 16 falls
                            // back to that date, so a row with neither column gets a 2016 date and
                            // is dropped by the year check below.
                            dWS = Convert.ToDateTime((cellValues.GetValue(x, 7) == null) ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(cellValues.GetValue(x, 7).ToString()));
                            dWWF = Convert.ToDateTime((cellValues.GetValue(x, 16) == null) ? dWS : Convert.ToDateTime(cellValues.GetValue(x, 16).ToString()));
                            sWRF = cellValues.GetValue(x, 21) == null ? "" : cellValues.GetValue(x, 21).ToString();
                            sEDF = cellValues.GetValue(x, 20) == null ? "" : cellValues.GetValue(x, 20).ToString();
                            string sRZ = cellValues.GetValue(x, 18) == null ? "" : cellValues.GetValue(x, 18).ToString();

                            // Because && binds tighter than ||, this condition reduces to
                            // dWWF.Year < 2017. Any row dated before 2017 is skipped with a level
                            // 1 warning, whatever its reverse-charge flag.
                            if (!((dWWF.Year >= 2017 || dWWF.Month >= 11) && dWWF.Year >= 2017) || dWWF.Year < 2017 && isEUPurchaseReverse)
                            {
                                dlg.Method.Invoke(dlg.Target, new object[] { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + x.ToString(), 1 });
                                continue;
                            }
                            // DGP and DSP rows are looked up with the same label text the sales
                            // branch uses. Other codes pass an empty label.
                            if (sRZ == "DGP" || sRZ == "DSP")
                                dt = ZnajdzArkusz(sWRF, dWWF, Naglowek.Nadawca, sEDF, true, isEUPurchaseReverse, "okres zgodny z Vat Declaration Date");
                            else
                            {

                                dt = ZnajdzArkusz(sWRF, dWWF, Naglowek.Nadawca, sEDF, true, isEUPurchaseReverse, "");
                            }

                            if (dt == "") return false;
                            // Each successful lookup stores the header's path from
                            // Naglowek.Sciezka, with quotes doubled. The id is built into the SQL
                            // text without quotes.
                            BaseData.WstawWartosc("Update tbl_Naglowek set Sciezka ='" + (Naglowek.Sciezka ?? "").Replace("'", "''") + "' where id =" + dt);
                            dr["IdNaglowka"] = Convert.ToInt32(dt);


                        }

                        string sNIP;
                        sNIP = "";
                        if (cellValues.GetValue(x, 4) != null)
                        {
                            sNIP = cellValues.GetValue(x, 4).ToString();
                        }
                        if (sNIP == "")
                        {
                            dlg.Method.Invoke(dlg.Target, new object[] { "W pliku stwierdzono brak danych NIP sprzedawcy ,wiersz: " + x.ToString(), 1 });
                        }

                        string sFN;
                        sFN = "";
                        if (cellValues.GetValue(x, 1) != null)
                        {
                            sFN = cellValues.GetValue(x, 1).ToString();
                        }
                        string sFA;
                        sFA = "";
                        if (cellValues.GetValue(x, 2) != null)
                        {
                            sFA = cellValues.GetValue(x, 2).ToString();
                        }
                        // With no name, address or NIP, the row raises a level 2 warning, sets the
                        // result to false and is not added. The loop still goes on to the next
                        // row.
                        if (sFN == "" && sFA == "" && sNIP == "")
                        {
                            dlg.Method.Invoke(dlg.Target, new object[] { "W pliku stwierdzono brak danych danych sprzedawcy ,wiersz: " + x.ToString(), 2 });
                            bwynik = false;
                        }
                        else
                        {
                            // When the name or the address is missing, the NIP without hyphens and
                            // spaces is looked up in the GUS table. If it is not there,
                            // PobierzDaneGus is called and the table is searched again. A match
                            // overwrites columns 1 and 2 of cellValues, which the fields below
                            // then read.
                            if (sFN == "" || sFA == "")
                            {
                                string sNipGus = "";
                                // With an empty column 4, sNipGus stays "", and the GUS search
                                // runs with an empty NIP.
                                if (cellValues[x, 4] != null)
                                {
                                    sNipGus = sNIP.Replace("-", "").Replace(" ", "");
                                }

                                drFilter = _Ds.Tables["GUS"].Select("NIP = '" + sNipGus.Replace("'", "''") + "'");
                                if (drFilter.Length > 0)
                                {
                                    cellValues[x, 1] = drFilter[0]["NazwaFirmy"].ToString();
                                    cellValues[x, 2] = drFilter[0]["Ulica"].ToString() + " " + drFilter[0]["Miejscowosc"].ToString() + " " + drFilter[0]["KodPocztowy"].ToString();
                                }
                                else
                                {
                                    PobierzDaneGus(obGus, sNipGus);
                                    DataRow[] drr;
                                    drr = _Ds.Tables["GUS"].Select("NIP = '" + sNipGus.Replace("'", "''") + "'");
                                    if (drr.Length > 0)
                                    {
                                        cellValues[x, 1] = drr[0]["NazwaFirmy"].ToString();
                                        cellValues[x, 2] = drr[0]["Ulica"].ToString() + " " + drr[0]["Miejscowosc"].ToString() + " " + drr[0]["KodPocztowy"].ToString();
                                    }
                                    else
                                    {
                                        dlg.Method.Invoke(dlg.Target, new object[] { "Weryfikacja numeru NIP '" + sNipGus + "' w bazie GUS nieudana,  ,wiersz: " + x.ToString(), 1 });
                                    }
                                }
                            }

                            iWierszZakupy++;
                            dr["LpZakupu"] = iWierszZakupy;
                            dr["NrDostawcy"] = (cellValues.GetValue(x, 4) == null) ? "" : cellValues.GetValue(x, 4).ToString();
                            dr["NazwaDostawcy"] = (cellValues.GetValue(x, 1) == null) ? "" : cellValues.GetValue(x, 1).ToString();
                            dr["AdresDostawcy"] = (cellValues.GetValue(x, 2) == null) ? "" : cellValues.GetValue(x, 2).ToString();
                            dr["DowodZakupu"] = (cellValues.GetValue(x, 6) == null) ? "" : cellValues.GetValue(x, 6).ToString();
                            // DataZakupu falls back to sIDO, which is "" here when columns 8 and 7
                            // are both empty.
                            dr["DataZakupu"] = (cellValues.GetValue(x, 8) == null) ? sIDO : cellValues.GetValue(x, 8);
                            // DataWplywu uses column 7, then column 16, then DBNull.
                            dr["DataWplywu"] = (cellValues.GetValue(x, 7) == null) ? ((cellValues.GetValue(x, 16) == null) ? DBNull.Value : cellValues.GetValue(x, 16)) : cellValues.GetValue(x, 7);


                            dWS = Convert.ToDateTime((cellValues.GetValue(x, 7) == null) ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(cellValues.GetValue(x, 7).ToString()));
                            dWWF = Convert.ToDateTime((cellValues.GetValue(x, 16) == null) ? dWS : Convert.ToDateTime(cellValues.GetValue(x, 16).ToString()));
                            sWRF = cellValues.GetValue(x, 21) == null ? "" : cellValues.GetValue(x, 21).ToString();
                            sEDF = cellValues.GetValue(x, 20) == null ? "" : cellValues.GetValue(x, 20).ToString();
                            // The period comes from the later date dWWF, not the issue date dWS.
                            sIDO = BaseData.ZamienDateNaPeriod(dWWF, sEDF, sWRF, false, "okres zgodny z Period");


                            dr["Okres"] = sIDO;
                            dr["Sciezka"] = sExcelFileName;
                            for (int jp = 43; jp < 51; jp++) dr["K_" + jp.ToString()] = 0;
                            dr["K_43"] = 0;
                            dr["K_44"] = 0;
                            dr["K_45"] = Convert.ToDouble(cellValues.GetValue(x, 9));
                            dr["K_46"] = Convert.ToDouble(cellValues.GetValue(x, 11));
                            dr["K_47"] = 0;
                            dr["K_48"] = 0;
                            dr["K_49"] = 0;
                            dr["K_50"] = 0;




                            _Ds.Tables["Zakup"].Rows.Add(dr);


                            // The mirror sales row gets its own header lookup under the label
                            // "Sprzedaz odwrotne". Rows dated before 2017 are skipped with a level
                            // 2 warning after their Zakup row has already been added.
                            if (isEUPurchaseReverse)
                            {
                                dr = _Ds.Tables["Sprzedaz"].NewRow();
                                if (cellValues.GetValue(x, 16) == null)
                                {
                                    dr["IdNaglowka"] = -1;
                                }
                                else
                                {
                                    string sNumerFaktury;
                                    sNumerFaktury = (cellValues.GetValue(x, 1) == null) ? "" : cellValues.GetValue(x, 1).ToString();
                                    dWS = Convert.ToDateTime((cellValues.GetValue(x, 7) == null) ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(cellValues.GetValue(x, 7).ToString()));
                                    dWWF = Convert.ToDateTime((cellValues.GetValue(x, 16) == null) ? Convert.ToDateTime(cellValues.GetValue(x, 7).ToString()) : Convert.ToDateTime(cellValues.GetValue(x, 16).ToString()));
                                    sWRF = cellValues.GetValue(x, 21) == null ? "" : cellValues.GetValue(x, 21).ToString();
                                    sEDF = cellValues.GetValue(x, 20) == null ? "" : cellValues.GetValue(x, 20).ToString();
                                    if (dWWF.Year < 2017)
                                    {
                                        dlg.Method.Invoke(dlg.Target, new object[] { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + x.ToString(), 2 });
                                        continue;
                                    }
                                    dt = ZnajdzArkusz(sWRF, dWWF, Naglowek.Nadawca, sEDF, true, true, "Sprzedaz odwrotne");
                                    if (dt == "") return false;
                                    dr["IdNaglowka"] = Convert.ToInt32(dt);



                                }
                                // The shared sales counter numbers mirror rows in the order they
                                // are created.
                                iWierszSprzedazy++;
                                dr["LpSprzedazy"] = iWierszSprzedazy;

                                if (cellValues.GetValue(x, 4) == null)

                                    dlg.Method.Invoke(dlg.Target, new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + x.ToString(), 1 });


                                if (cellValues.GetValue(x, 4) != null)
                                    if (cellValues.GetValue(x, 4).ToString().Trim() == "")

                                        dlg.Method.Invoke(dlg.Target, new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + x.ToString(), 1 });


                                dr["NrKontrahenta"] = (cellValues.GetValue(x, 4) == null) ? "" : cellValues.GetValue(x, 4).ToString();
                                dr["NazwaKontrahenta"] = (cellValues.GetValue(x, 1) == null) ? "" : cellValues.GetValue(x, 1).ToString();
                                dr["AdresKontrahenta"] = (cellValues.GetValue(x, 2) == null) ? "" : cellValues.GetValue(x, 2).ToString();
                                dr["DowodSprzedazy"] = (cellValues.GetValue(x, 6) == null) ? "" : cellValues.GetValue(x, 6).ToString();
                                dr["DataWystawienia"] = (cellValues.GetValue(x, 7) == null) ? DBNull.Value : cellValues.GetValue(x, 7);
                                dr["DataSprzedazy"] = (cellValues.GetValue(x, 16) == null) ? DBNull.Value : cellValues.GetValue(x, 16);
                                sIDO = BaseData.ZamienDateNaPeriod(dWWF, sEDF, sWRF, false, "okres zgodny z Period");
                                dr["Okres"] = sIDO;
                                dr["Sciezka"] = sExcelFileName;
                                // K_10 to K_39 start at zero. The reverse-charge code then puts
                                // net (column 9) and tax (column 11) into one pair: EUGP into
                                // K_23/K_24, SASI into K_27/K_28, EUSP into K_29/K_30 and DRCP
                                // into K_34/K_35.
                                for (int jpi = 10; jpi < 40; jpi++) dr["K_" + jpi.ToString()] = 0;
                                string sllv = cellValues.GetValue(x, 17) == null ? "" : cellValues.GetValue(x, 17).ToString();
                                string sRZ = cellValues.GetValue(x, 18) == null ? "" : cellValues.GetValue(x, 18).ToString();
                                dr["K_10"] = 0;
                                dr["K_11"] = 0;
                                dr["K_12"] = 0;
                                dr["K_13"] = 0;
                                dr["K_14"] = 0;
                                dr["K_15"] = 0;
                                dr["K_16"] = 0;
                                dr["K_17"] = 0;
                                dr["K_18"] = 0;
                                dr["K_19"] = 0;
                                dr["K_20"] = 0;
                                if (sllv == "ZERO" && sRZ == "EUGS")
                                {
                                    dr["K_21"] = Convert.ToDouble(cellValues.GetValue(x, 11));
                                }
                                dr["K_22"] = 0;
                                if (sRZ == "EUGP")
                                {
                                    dr["K_23"] = Convert.ToDouble(cellValues.GetValue(x, 9));
                                }
                                if (sRZ == "EUGP")
                                {
                                    dr["K_24"] = Convert.ToDouble(cellValues.GetValue(x, 11));
                                }
                                dr["K_25"] = 0;
                                dr["K_26"] = 0;
                                if (sRZ == "SASI")
                                {
                                    dr["K_27"] = Convert.ToDouble(cellValues.GetValue(x, 9));
                                }
                                if (sRZ == "SASI")
                                {
                                    dr["K_28"] = Convert.ToDouble(cellValues.GetValue(x, 11));
                                }
                                if (sRZ == "EUSP")
                                {
                                    dr["K_29"] = Convert.ToDouble(cellValues.GetValue(x, 9));
                                }
                                if (sRZ == "EUSP")
                                {
                                    dr["K_30"] = Convert.ToDouble(cellValues.GetValue(x, 11));
                                }
                                dr["K_31"] = 0;
                                dr["K_32"] = 0;
                                dr["K_33"] = 0;
                                if (sRZ == "DRCP")
                                {
                                    dr["K_34"] = Convert.ToDouble(cellValues.GetValue(x, 9));
                                }
                                if (sRZ == "DRCP")
                                {
                                    dr["K_35"] = Convert.ToDouble(cellValues.GetValue(x, 11));
                                }
                                dr["K_36"] = 0;
                                dr["K_37"] = 0;
                                dr["K_38"] = 0;
                                dr["K_39"] = 0;




                                // Ordinal numbers are recounted for the header in
                                // iIdNaglowkaGlobal before this row is added.
                                Arkusz obArkusz = new Arkusz(tp_TypJPK);
                                obArkusz.PrzeliczLP(iIdNaglowkaGlobal.ToString());
                                obArkusz = null;

                                _Ds.Tables["Sprzedaz"].Rows.Add(dr);
                            }
                        }

                    }


                }
                catch (Exception ex)
                {
                    bwynik = false;
                    MessageBox.Show("Podczas importu arkusza zakupowego napotkano błąd: " + ex.Message);
                }
            }
            // When the sales branch finishes without a caught exception, the result is true. The
            // purchase branch can return false after a full loop because of rows with no seller
            // data.
            return bwynik;


        }
    }
}
