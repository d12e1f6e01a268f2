/*
 * Imports the first worksheet of an Excel file into JPK_FA invoice tables held in the form's
 * shared DataSet _Ds. PrzepiszDaneZExcelaJPK_FA_TALRITIA_COS opens the workbook read-only through
 * Excel Interop, copies the used range into an array and closes Excel. It then rebuilds the
 * FakturaCalosc schema and resets the Faktura, FakturaWiersz and StawkiPodatku tables, and walks
 * the sheet from its third row. In the sales path each row becomes one FakturaCalosc row. That row
 * is tied to a header Id from ZnajdzArkusz, takes its seller data from tbl_Podmiot, and has its
 * amounts placed into P_13/P_14 columns by the codes in columns 17 and 18. A purchase path writes
 * Zakup and, for some codes, Sprzedaz rows instead, filling missing supplier data from the GUS
 * table. Problems go to BaseData.DelegatWalidacja, and a false result marks a failed header
 * lookup, an exception or a purchase row lacking all seller data.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace JPK
{
    public partial class frm_Lista : System.Windows.Forms.Form
    {
        /// <summary>
        /// Appends rows to _Ds tables and runs header updates in the database, then returns the
        /// result flag. Rows added before an early return or an exception are not removed, so the
        /// caller sees a partly filled table on false.
        /// </summary>
        public bool PrzepiszDaneZExcelaJPK_FA_TALRITIA_COS(string sExcelFileName)
        {
            // Result flag. It starts true and is set false by an exception in either branch, or by
            // a purchase row with no seller name, address or NIP. Early returns of false bypass
            // it.
            bool tlumaczenie = true;
            // Makes sure the StawkiPodatku rates row is written only once per call, for the header
            // of the first imported sales row.
            bool zrobiony_wiersz_StawkiPodatku = false;
            // Validation sink. Each report below calls the delegate's method by reflection with a
            // message and a number, which is 1 or 2 in this method.
            Delegate VD2 = BaseData.DelegatWalidacja;

            // Excel runs hidden. The fourth Open argument is ReadOnly = true, so the workbook is
            // opened read-only.
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            excelApp.Visible = false;

            Microsoft.Office.Interop.Excel.Workbook excelWorkbook =
                excelApp.Workbooks.Open(sExcelFileName, Type.Missing, Type.Missing, true, Type.Missing, Type.Missing
                                             , Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing
                                             , Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            // Only the first worksheet is read. UsedRange values arrive as a 1-based object[,]
            // whose indices count from the first used row and column, so every column number below
            // is relative to the used range. Empty cells come back as null.
            Microsoft.Office.Interop.Excel.Worksheet xlWorkSheet = (Microsoft.Office.Interop.Excel.Worksheet)excelWorkbook.Worksheets[1];
            Microsoft.Office.Interop.Excel.Range range = xlWorkSheet.UsedRange;
            object[,] valueArray = (object[,])range.get_Value(Type.Missing);

            //Close and Release
            excelWorkbook.Close(false);
            // All cell values are already in valueArray, so Excel can be shut before any row is
            // processed, and nothing below touches Excel again.
            excelApp.Quit();

            Int32 iIloscWierszy;
            // Running number written to LpZakupu. It is incremented once per purchase row that
            // reaches the row-building step.
            Int32 LicznikZakupu = 0;

            // Incremented for each sales row and for each purchase-side sale row. Only the
            // purchase branch writes it out, to LpSprzedazy.
            int LicznikFaktur = 0;
            i = 0;
            // Header Id of the current row as returned by ZnajdzArkusz. An empty string from
            // ZnajdzArkusz makes the method return false at once.
            string Id = "0";

            // The shared period dictionary is emptied at the start of every import, so entries
            // from an earlier file do not stay in it.
            SlownikOkresow.Clear();

            // One adapter serves all the schema reads, and its CommandText is replaced before each
            // FillSchema call.
            SqlDataAdapter da = new SqlDataAdapter("", BaseData.CurrCnnStr);

            // The combined table is built afresh on each import, because the other layout's reader
            // builds it with other columns. This join only supplies the combined column set, since
            // FillSchema reads no data. The other tables are loaded once, and later calls only
            // clear their rows.
            if (_Ds.Tables["FakturaCalosc"] != null)
            {
                _Ds.Tables.Remove("FakturaCalosc");
            }
            // Only the listed columns exist in FakturaCalosc, so a new field written to dr below
            // must also be added to this select list, or the DataRow indexer throws for the
            // unknown column name. f.Id is aliased to IdFaktury so that the invoice key gets its
            // own name.
            da.SelectCommand.CommandText = "select "
                                 + "  f.Id as IdFaktury, P_1, P_2A, P_3A, P_3B, P_3C, P_3D, P_4A, P_4B, P_5A, P_5B, P_6, P_13_1, P_14_1, P_13_2, P_14_2, P_13_3, P_14_3, P_13_4, P_14_4, P_13_5, P_14_5, P_13_6, P_13_7, P_15, P_16, P_17, P_18, P_19, P_19A, P_19B, P_19C, P_20, P_20A, P_20B, P_21, P_21A, P_21B, P_21C, P_22A, P_22B, P_22C, P_23, P_106E_2, P_106E_3, P_106E_3A, RodzajFaktury, PrzyczynaKorekty, NrFaKorygowanej, OkresFaKorygowanej, ZALZaplata, ZALPodatek, f.IdNaglowka,p_14_1W,p_14_2W,p_14_3W,p_14_4W,p_18A,p_22,NrFaZaliczkowej,kodwaluty, P_2B, P_7, P_8A, P_8B, P_9A, P_9B, P_10, P_11, P_11A, P_12 "
                                 + " from tbl_fa_Faktura f inner join "
                                 + " tbl_fa_FakturaWiersz fw on 1 = 1";

            da.FillSchema(_Ds, SchemaType.Source, "FakturaCalosc");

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

            string sRodzaj = "";
            // The kind is set to Sprzedaz here, which selects the sales branch below.
            sRodzaj = "Sprzedaz";
            if (sRodzaj == "")
            {
                System.Windows.Forms.MessageBox.Show("Identyfikacja rodzaju pliku nie powiodła sie.. \n" +
                     "Sprawdź poprawność struktury pliku i spróbuj ponownie...", "Uwaga...",
                                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            else
            {
                // Client passed to PobierzDaneGus by the purchase branch when a NIP is not yet in
                // the in-memory GUS table.
                MAPRegon.MAP_Regon gus = new MAPRegon.MAP_Regon();

                //Warunek w pytanu okreslaja ze pobieramy plik od linij 3 dalej az do ostatniej tablicy
                iIloscWierszy = valueArray.GetLength(0) + 1;
                //Jezeli Okreslimy ze chodzi o sprzedaz  
                if (sRodzaj == "Sprzedaz")
                {
                    // A single try covers the whole loop. The first exception in any row stops all
                    // later rows, shows the message in the catch and makes the method return
                    // false, while rows already added stay in the tables.
                    try
                    {
                        for (int NrWiersza = 3; NrWiersza < iIloscWierszy; NrWiersza++)
                       // Petla pobiera dane z naglowka dla sprzedaży
                        {
                            // Insert a row to the dt DataTable in Memory
                            DataRow dr;
                            // Each sheet row that gets through its header lookup becomes exactly
                            // one row of the combined FakturaCalosc schema built above.
                            dr = _Ds.Tables["FakturaCalosc"].NewRow();

                            // An empty column 12 yields DateTime.MinValue, because
                            // Convert.ToDateTime of a null string returns it. Text that is not a
                            // date throws, which ends the import through the catch.
                            DateTime OkresData = Convert.ToDateTime(valueArray.GetValue(NrWiersza, 12) == null ? Convert.ToDateTime((string)null) : Convert.ToDateTime(valueArray.GetValue(NrWiersza, 12).ToString()));
                            string PeriodTyp = valueArray.GetValue(NrWiersza, 24) == null ? "" : valueArray.GetValue(NrWiersza, 24).ToString();
                            string Okres = (valueArray.GetValue(NrWiersza, 23) == null ? "" : valueArray.GetValue(NrWiersza, 23).ToString());

                            // These tests map the Roman numeral from index 5 of Naglowek.Okres
                            // onward to a month number in iOkres; for example, if the text from
                            // index 5 on is exactly XI, iOkres becomes 11. A value that matches
                            // none of them leaves iOkres as it was, and a string shorter than five
                            // characters makes Substring throw.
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

                            OkresData = Convert.ToDateTime(DateTime.Now.Month.ToString() + "-" + DateTime.Now.Year.ToString());
                            // The header lookup takes its arguments from Naglowek and iOkres, not
                            // from any cell of the row. An empty result returns false at once and
                            // leaves the earlier rows in the tables.
                            Id = ZnajdzArkusz(iOkres.ToString(), Convert.ToDateTime(iOkres.ToString() + "-" + Naglowek.Rok), Naglowek.Nadawca, Naglowek.Rok,true,false,"okres zgodny z Vat Declaration Date");
                            if (Id == "") return false;
                            // Convert.ToInt32 throws on a non-numeric Id, which the catch then
                            // reports.
                            dr["IdNaglowka"] = Convert.ToInt32(Id);

                            LicznikFaktur++;
                            // A null or blank buyer NIP in column 28 is reported at level 1, but
                            // the row is still imported; P_5B then ends up empty below.
                            if (valueArray.GetValue(NrWiersza, 28) == null)
                            {
                                object[] ar1 = new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + NrWiersza.ToString(), 1 };
                                VD2.Method.Invoke(VD2.Target, ar1);
                            }

                            if (valueArray.GetValue(NrWiersza, 28) != null && valueArray.GetValue(NrWiersza, 28).ToString().Trim() == "")
                            {
                                object[] ar1 = new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + NrWiersza.ToString(), 1 };
                                VD2.Method.Invoke(VD2.Target, ar1);
                            }

                            // P_1 comes from column 11 and P_2A from column 2. Empty cells become
                            // DBNull.
                            dr["P_1"] = valueArray.GetValue(NrWiersza, 11) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 11);
                            dr["P_2A"] = valueArray.GetValue(NrWiersza, 2) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 2);
                            // Columns 5 and 6 are joined with no separator, so "Ab" and "Cd" give
                            // "AbCd". With both empty, P_3A is an empty string, not DBNull.
                            string miast = "";
                            if (valueArray.GetValue(NrWiersza, 5) != null)
                            {
                                miast = miast + valueArray.GetValue(NrWiersza, 5)?.ToString();
                            }
                            if (valueArray.GetValue(NrWiersza, 6) != null)
                            {
                                miast = miast + valueArray.GetValue(NrWiersza, 6)?.ToString();
                            }
                            dr["P_3A"] = miast;
                            dr["P_3B"] = "";
                            if (valueArray.GetValue(NrWiersza, 7) != null)
                            {
                                dr["P_3B"] = valueArray.GetValue(NrWiersza, 7);
                            }
                            // Seller name, address and NIP come from tbl_Podmiot for the header,
                            // not from the sheet. Three queries run for every row, each with Id
                            // appended to the SQL text. In SQL Server's default setting, + with
                            // any NULL part makes the whole address NULL.
                            dr["P_3C"] = BaseData.DajWartosc("Select PelnaNazwa from tbl_Podmiot where idNaglowka = " + Id);
                            dr["P_3D"] = BaseData.DajWartosc("Select Ulica + ' ' + Miejscowosc + ' ' + kodPocztowy from tbl_Podmiot where idNaglowka = " + Id);

                            dr["P_4A"] = "PL";
                            dr["P_4B"] = BaseData.DajWartosc("Select NIP from tbl_Podmiot where idNaglowka = " + Id);
                            string kraj = "";
                            if (valueArray.GetValue(NrWiersza, 29) != null)
                           {
                                // P_5A receives MapujKodKraju's result for the column 29 text. An
                                // empty cell leaves P_5A as an empty string.
                                kraj = BaseData.MapujKodKraju(valueArray.GetValue(NrWiersza, 29).ToString());
                            }
                            dr["P_5A"] = kraj;
                            // Every "PL" and every "_" is removed from column 28, and the result
                            // is kept only if exactly 10 characters remain. For example,
                            // "PL1234567890" gives "1234567890", while an 11-character number
                            // stays 11 long and P_5B becomes empty.
                            string nipek = valueArray.GetValue(NrWiersza, 28) == null ? "" : valueArray.GetValue(NrWiersza, 28).ToString().Replace("PL", "").Replace("_", "");
                            if (nipek.Length == 10)
                            {
                                dr["P_5B"] = nipek;
                            }
                            else
                            {
                                dr["P_5B"] = "";
                            }
                            dr["P_6"] = valueArray.GetValue(NrWiersza, 12) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 12);

                            // val14 and val15 are the net and tax amounts from columns 14 and 15.
                            // val31 and val32 take columns 31 and 32, but are DBNull whenever
                            // column 14 or 15, respectively, is empty.
                            object val14 = valueArray.GetValue(NrWiersza, 14) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 14);
                            object val15 = valueArray.GetValue(NrWiersza, 15) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 15);

                            object val31 = valueArray.GetValue(NrWiersza, 14) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 31);
                            object val32 = valueArray.GetValue(NrWiersza, 15) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 32);
                            // Column 33 must hold a value, because an empty cell makes ToString
                            // throw and ends the import. ToUpper makes the PLN test
                            // case-insensitive, so "pln" counts as PLN.
                            string kod_waluty = valueArray.GetValue(NrWiersza, 33).ToString().ToUpper();

                            // For PLN the net amount goes to a P_13_x by the column 17 code
                            // (PLSTD, PLRED1, PLRED2, PLZERO) or by the column 18 code (EUSS,
                            // ZRSE, ZESS, OOS to P_13_4; "exempt" in any case to P_13_7). The
                            // tests are independent, so PLSTD with OOS fills both P_13_1 and
                            // P_13_4 with the same amount. A row matching none leaves every P_13_x
                            // unset.
                            if (kod_waluty == "PLN")
                            {
                                if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLSTD")
                                    dr["P_13_1"] = val14;/// (vat nalezny) jezeli podatek w kolumnie 17 to 23%

                                if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED1")
                                    dr["P_13_2"] = val14;/// vat naliczony jezeli podatek w kolumnie 17 to 8%

                                if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED2")
                                    dr["P_13_3"] = val14;/// vat naliczony jezeli podatek w kolumnie 17 to 5%

                                if (valueArray.GetValue(NrWiersza, 18)?.ToString() == "EUSS"
                                    || valueArray.GetValue(NrWiersza, 18)?.ToString() == "ZRSE"
                                    || valueArray.GetValue(NrWiersza, 18)?.ToString() == "ZESS"
                                    || valueArray.GetValue(NrWiersza, 18)?.ToString() == "OOS")
                                    dr["P_13_4"] = val14;/// odwrotne obciążenie 
                                dr["P_13_5"] = System.DBNull.Value;/// dodatkowe warunki transakcji

                                if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLZERO")
                                    dr["P_13_6"] = val14;  /// zwolnienia

                                if (valueArray.GetValue(NrWiersza, 18)?.ToString().ToLower() == "exempt")
                                    dr["P_13_7"] = val14;/// pozostałe (szczególne)

                                // DBNull.ToString() is empty, so tax columns are filled only when
                                // column 14 held a value. Here PLREVCHR in column 17 selects
                                // P_14_4 and OOS in column 18 selects P_14_5.
                                if (!string.IsNullOrEmpty(val14.ToString()))
                                {
                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLSTD")
                                        dr["P_14_1"] = val15;/// (vat nalezny) jezeli podatek w kolumnie 17 to 23%

                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED1")
                                        dr["P_14_2"] = val15;/// vat naliczony jezeli podatek w kolumnie 17 to 8%

                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED2")
                                        dr["P_14_3"] = val15;/// vat naliczony jezeli podatek w kolumnie 17 to 5%

                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLREVCHR")
                                        dr["P_14_4"] = val15;/// odwrotne obciążenie

                                    if (valueArray.GetValue(NrWiersza, 18)?.ToString() == "OOS")
                                        dr["P_14_5"] = val15;/// odwrotne obciązenie - wszystkie pozostałe

                                }
                                // An empty net amount (14) or tax amount (15) counts as 0. For
                                // example, 100 and 23 give P_15 = 123.
                                dr["P_15"] = (val14 == System.DBNull.Value ? 0m : Convert.ToDecimal(val14)) + (val15 == System.DBNull.Value ? 0m : Convert.ToDecimal(val15));

                                // The W tax columns are only filled for other currencies, so they
                                // are cleared for PLN invoices.
                                dr["P_14_1W"] = System.DBNull.Value;
                                dr["P_14_2W"] = System.DBNull.Value;
                                dr["P_14_3W"] = System.DBNull.Value;
                                dr["P_14_4W"] = System.DBNull.Value;
                            }
                            else
                            {
                                // For other currencies the same code tests place column 31 in
                                // P_13_x. On the tax side, column 32 goes to P_14_x and column 15
                                // goes to the matching P_14_xW.
                                if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLSTD")
                                    dr["P_13_1"] = val31;/// (vat nalezny) jezeli podatek w kolumnie 17 to 23%

                                if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED1")
                                    dr["P_13_2"] = val31;/// vat naliczony jezeli podatek w kolumnie 17 to 8%

                                if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED2")
                                    dr["P_13_3"] = val31;/// vat naliczony jezeli podatek w kolumnie 17 to 5%

                                if (valueArray.GetValue(NrWiersza, 18)?.ToString() == "EUSS"
                                    || valueArray.GetValue(NrWiersza, 18)?.ToString() == "ZRSE"
                                    || valueArray.GetValue(NrWiersza, 18)?.ToString() == "ZESS"
                                    || valueArray.GetValue(NrWiersza, 18)?.ToString() == "OOS")
                                    dr["P_13_4"] = val31;/// odwrotne obciążenie 
                                dr["P_13_5"] = System.DBNull.Value;/// dodatkowe warunki transakcji

                                if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLZERO")
                                    dr["P_13_6"] = val31;  /// zwolnienia

                                if (valueArray.GetValue(NrWiersza, 18)?.ToString().ToLower() == "exempt")
                                    dr["P_13_7"] = val31;/// pozostałe (szczególne)

                                if (!string.IsNullOrEmpty(val31.ToString()))
                                {
                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLSTD")
                                        dr["P_14_1W"] = val15;/// w zł (vat nalezny) jezeli podatek w kolumnie 17 to 23%

                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED1")
                                        dr["P_14_2W"] = val15;/// w zł vat naliczony jezeli podatek w kolumnie 17 to 8%

                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED2")
                                        dr["P_14_3W"] = val15;/// w zł vat naliczony jezeli podatek w kolumnie 17 to 5%

                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLREVCHR")
                                        dr["P_14_4W"] = val15;/// w zł odwrotne obciążenie

                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLSTD")
                                        dr["P_14_1"] = val32;/// w walucie obcej (vat nalezny) jezeli podatek w kolumnie 17 to 23%

                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED1")
                                        dr["P_14_2"] = val32;/// w walucie obcej (vat nalezny) jezeli podatek w kolumnie 17 to 8%

                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED2")
                                        dr["P_14_3"] = val32;/// w walucie obcej (vat nalezny) jezeli podatek w kolumnie 17 to 5%

                                    if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLREVCHR")
                                        dr["P_14_4"] = val32;/// w walucie obcej odwrotne obciążenie

                                    if (valueArray.GetValue(NrWiersza, 18)?.ToString() == "OOS")
                                        dr["P_14_5"] = val32;/// odwrotne obciązenie - wszystkie pozostałe

                                }
                                // Unlike the PLN branch there is no empty-to-zero step here. A
                                // DBNull in val31 or val32 makes Convert.ToDecimal throw and ends
                                // the import, while a null converts to 0.
                                dr["P_15"] = Convert.ToDecimal(val31) + Convert.ToDecimal(val32);
                            }

                            // Fixed flag texts for fields the sheet does not supply. P_18 is
                            // "true" only when column 17 is exactly PLREVCHR.
                            dr["P_16"] = "false";
                            dr["P_17"] = "false";
                            dr["P_18"] = valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLREVCHR" ? "true" : "false";

                            // Only the exact text EXEM in column 18 sets P_19. This is a separate
                            // test from the case-insensitive "exempt" used for P_13_7, so "Exempt"
                            // sets P_13_7 but not P_19.
                            if (valueArray.GetValue(NrWiersza, 18)?.ToString() == "EXEM")
                            {
                                dr["P_19"] = "true";
                            }
                            else
                            {
                                dr["P_19"] = "false";
                            }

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
                            dr["P_22A"] = System.DBNull.Value;
                            dr["P_22B"] = "";
                            dr["P_22C"] = "";
                            dr["P_23"] = "false";
                            dr["P_106E_2"] = "false";
                            dr["P_106E_3"] = "false";
                            dr["P_106E_3A"] = "false";

                            // An empty column 34 gives a normal VAT invoice. Only the
                            // exact text "CR" marks a correction. Any other value is a normal VAT
                            // invoice.
                            dr["RodzajFaktury"] = (valueArray.GetValue(NrWiersza, 34)?.ToString() == "CR") ? "KOREKTA" : "VAT";
                            // Corrections take the corrected invoice's period from column 12, or
                            // the current time when that cell is empty, plus the reason from
                            // column 36 and the number from column 35. DataTable column lookup
                            // ignores case when only one column matches, so the names here resolve
                            // to the Fa-spelled columns of the select list.
                            if (dr["RodzajFaktury"].ToString()== "KOREKTA")
                            {
                                dr["OkresFAKorygowanej"] = valueArray.GetValue(NrWiersza, 12) == null ? DateTime.Now : Convert.ToDateTime(valueArray.GetValue(NrWiersza, 12));
                                dr["PrzyczynaKorekty"] = valueArray.GetValue(NrWiersza, 36) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 36);
                                dr["NrFAKorygowanej"] = valueArray.GetValue(NrWiersza, 35) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 35);
                            }
                            else
                            {
                                dr["OkresFAKorygowanej"] = null;
                                dr["PrzyczynaKorekty"] = null;
                                dr["NrFAKorygowanej"] = null;
                            }
                            // No advance-payment data is read, so both totals are fixed at "0".
                            dr["ZALZaplata"] = "0";
                            dr["ZALPodatek"] = "0";
                            dr["IdNaglowka"] = Id;

                            // P_2B repeats column 2, the same cell that P_2A reads.
                            dr["P_2B"] = valueArray.GetValue(NrWiersza, 2) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 2);

                            // P_7 is filled from column 19 only for corrections and is DBNull
                            // otherwise.
                            if (dr["RodzajFaktury"].ToString() == "KOREKTA")
                            {
                                dr["P_7"] = valueArray.GetValue(NrWiersza, 19) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 19);
                            }
                            else
                            {
                                dr["P_7"] = System.DBNull.Value;
                            }
                            // Each invoice becomes one line of quantity 1 in unit SZT. The line's
                            // P_9A and P_11 are therefore both the whole net amount: column 14 for
                            // PLN and column 31 otherwise. P_10 is 0.
                            dr["P_8A"] = "SZT";
                            dr["P_8B"] = "1";
                            // Naglowek.DomyslnyKodWaluty is shared header state, overwritten with
                            // each row's column 33. It keeps the cell's original case, which is
                            // why the tests below call ToUpper.
                            Naglowek.DomyslnyKodWaluty = valueArray.GetValue(NrWiersza, 33).ToString();
                            if (Naglowek.DomyslnyKodWaluty.ToUpper() == "PLN")
                                dr["P_9A"] = valueArray.GetValue(NrWiersza, 14) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 14);
                            else
                                dr["P_9A"] = valueArray.GetValue(NrWiersza, 31) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 31);


                            dr["P_9B"] = System.DBNull.Value;
                            dr["P_10"] = 0;
                            if (Naglowek.DomyslnyKodWaluty.ToUpper() == "PLN")
                                dr["P_11"] = valueArray.GetValue(NrWiersza, 14) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 14);
                            else
                                dr["P_11"] = valueArray.GetValue(NrWiersza, 31) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 31);

                            dr["P_11A"] = System.DBNull.Value;

                            // Sets the rate text in P_12 from column 17: PLSTD gives 23, PLRED1 8,
                            // PLRED2 5 and PLRED3 4; PLREVCHR gives empty, and PLSTDRC and PLZERO
                            // give 0. The tests run in order and each match overwrites the last.
                            // Any other code, or an empty cell, keeps the default "0".
                            dr["P_12"] = "0";

                            if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED1") dr["P_12"] = "8";
                            if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED2") dr["P_12"] = "5";
                            if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLRED3") dr["P_12"] = "4";
                            if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLREVCHR") dr["P_12"] = "";
                            if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLSTD") dr["P_12"] = "23";
                            if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLSTDRC") dr["P_12"] = "0";
                            if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "PLZERO") dr["P_12"] = "0";
                            if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "") dr["P_12"] = "zw";
                            if (valueArray.GetValue(NrWiersza, 17)?.ToString() == "") dr["P_12"] = "0";

                            // Copies the currency from column 33 and the advance invoice number
                            // from column 39. Empty cells become DBNull.
                            dr["KodWaluty"] = valueArray.GetValue(NrWiersza, 33) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 33);

                            dr["NrFaZaliczkowej"] = valueArray.GetValue(NrWiersza, 39)== null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 39);

                            // A flag is "true" only when its text is TRUE in any case. For
                            // example, an Excel boolean true reads as "True", which ToUpper turns
                            // into a match.
                            dr["P_18A"] = valueArray.GetValue(NrWiersza, 37)?.ToString()?.ToUpper() == "TRUE" ? "true" : "false";
                            dr["P_22"] = valueArray.GetValue(NrWiersza, 38)?.ToString()?.ToUpper() == "TRUE" ? "true" : "false";

                            // Recomputes the row's period from column 12 (MinValue when empty) and
                            // columns 23 and 24 through ZamienDateNaPeriod. A non-date column 12
                            // throws here as well.
                            OkresData = Convert.ToDateTime(valueArray.GetValue(NrWiersza, 12) == null ? Convert.ToDateTime((string)null) : Convert.ToDateTime(valueArray.GetValue(NrWiersza, 12).ToString()));
                            PeriodTyp = valueArray.GetValue(NrWiersza, 24) == null ? "" : valueArray.GetValue(NrWiersza, 24).ToString();
                            Okres = (valueArray.GetValue(NrWiersza, 23) == null ? "" : valueArray.GetValue(NrWiersza, 23).ToString());
                            string sPeriod = BaseData.ZamienDateNaPeriod(OkresData, Okres, PeriodTyp, false, "okres zgodny z Period");
                            Naglowek.DomyslnyKodWaluty = valueArray.GetValue(NrWiersza, 33).ToString();
                            // The header's default currency is updated on every row, so when rows
                            // of one header carry different codes, the last row's code is the one
                            // stored. Single quotes in the code are doubled for the SQL literal.
                            BaseData.DajWartosc($"update tbl_naglowek set domyslnykodwaluty = '{Naglowek.DomyslnyKodWaluty.Replace("'", "''")}' where id = '{Id}'");

                            // The row is added only after all its fields are set, so an exception
                            // above leaves no half-filled row in FakturaCalosc.
                            _Ds.Tables["FakturaCalosc"].Rows.Add(dr);

                            // Only the first row of the call adds a rates row, tied to that row's
                            // header Id; rows under other headers get none in this call. The rates
                            // are comma-decimal strings.
                            if (zrobiony_wiersz_StawkiPodatku == false)
                            {
                                zrobiony_wiersz_StawkiPodatku = true;
                                dr = _Ds.Tables["StawkiPodatku"].NewRow();

                                dr["Stawka1"] = "0,23";
                                dr["Stawka2"] = "0,08";
                                dr["Stawka3"] = "0,05";
                                dr["Stawka4"] = "0,00";
                                dr["Stawka5"] = "0,00";
                                dr["IdNaglowka"] = Id;
                                _Ds.Tables["StawkiPodatku"].Rows.Add(dr);
                            }
                        }
                    }
                    catch (Exception e_)
                    {
                        // The message shows only the exception text and does not name the failing
                        // sheet row.
                        tlumaczenie = false;
                        System.Windows.Forms.MessageBox.Show("Podczas importu arkusza " +
                                                             "sprzedażowego napotkano błąd: " + e_.Message);
                    }
                }

                // Runs only when sRodzaj is Zakup. Each valid row becomes a Zakup row, and rows
                // whose column 18 code is EUGP, SASI, EUSP or DRCP also produce a Sprzedaz row.
                if (sRodzaj == "Zakup")
                {
                    bool sprzedaż = false;

                    try
                    {
                        for (int NrWiersza = 3; NrWiersza < iIloscWierszy; NrWiersza++)
                        {

                            // Insert a row to the dt DataTable in Memory
                            sprzedaż = false;
                            if (valueArray.GetValue(NrWiersza, 18) != null
                                && (valueArray.GetValue(NrWiersza, 18).ToString() == "EUGP"
                                    || valueArray.GetValue(NrWiersza, 18).ToString() == "SASI"
                                    || valueArray.GetValue(NrWiersza, 18).ToString() == "EUSP"
                                    || valueArray.GetValue(NrWiersza, 18).ToString() == "DRCP"))
                            {
                                sprzedaż = true;
                            }

                            DataRow dr;
                            dr = _Ds.Tables["Zakup"].NewRow();

                            // The purchase date is taken from column 8, or from column 7 when
                            // column 8 is empty. With both empty the row gets IdNaglowka -1 and
                            // goes on without a header lookup.
                            string sDate = ""; // Get Date
                            if (valueArray.GetValue(NrWiersza, 8) != null)
                            {
                                sDate = valueArray.GetValue(NrWiersza, 8).ToString();
                            }

                            if (sDate == "" || sDate == null)
                            {
                                if (valueArray.GetValue(NrWiersza, 7) != null)
                                {
                                    sDate = valueArray.GetValue(NrWiersza, 7).ToString();
                                }
                            }

                            if (sDate == "" || sDate == null)
                            {
                                dr["IdNaglowka"] = -1;
                            }
                            else
                            {
                                DateTime OkresData;
                                string PeriodTyp, Okres;
                                string PodmiotNTelefon = (valueArray.GetValue(NrWiersza, 1) == null ? "" : valueArray.GetValue(NrWiersza, 1).ToString());
                                // OkresData is column 7 or a fixed fallback date. OkresData2,
                                // which selects the header, is column 16 or else OkresData.
                                OkresData = Convert.ToDateTime(valueArray.GetValue(NrWiersza, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(valueArray.GetValue(NrWiersza, 7).ToString()));
                                DateTime OkresData2 = Convert.ToDateTime(valueArray.GetValue(NrWiersza, 16) == null ? OkresData : Convert.ToDateTime(valueArray.GetValue(NrWiersza, 16).ToString()));
                                PeriodTyp = valueArray.GetValue(NrWiersza, 21) == null ? "" : valueArray.GetValue(NrWiersza, 21).ToString();
                                Okres = (valueArray.GetValue(NrWiersza, 20) == null ? "" : valueArray.GetValue(NrWiersza, 20).ToString());

                                string t_zakup_sprzedaz = (valueArray.GetValue(NrWiersza, 18) == null ? "" : valueArray.GetValue(NrWiersza, 18).ToString());

                                // Rows whose OkresData2 falls in a year before 2017 are reported
                                // and skipped with continue, before any Zakup row is added. With
                                // columns 7 and 16 both empty, the fallback date lies before 2017,
                                // so such a row is always skipped here.
                                if ((OkresData2.Year < 2017 && OkresData2.Month < 11) || OkresData2.Year < 2017)
                                {
                                    object[] ar1 = new object[] { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + NrWiersza.ToString(), 1 };
                                    VD2.Method.Invoke(VD2.Target, ar1);
                                    continue;
                                }

                                    // DGP and DSP rows pass a different message text to
                                    // ZnajdzArkusz, and the two calls are otherwise the same.
                                    // sprzedaż is passed through in both.
                                    if (t_zakup_sprzedaz == "DGP" || t_zakup_sprzedaz == "DSP")
                                    {
                                        Id = ZnajdzArkusz(PeriodTyp, OkresData2, Naglowek.Nadawca, Okres, true, sprzedaż, "okres zgodny z Vat Declaration Date");
                                    }
                                    else
                                    {
                                        Id = ZnajdzArkusz(PeriodTyp, OkresData2, Naglowek.Nadawca, Okres, true, sprzedaż,"");
                                    }

                                if (Id == "") return false;
                                // The header's Sciezka is set to Naglowek.Sciezka on every row,
                                // with single quotes doubled. Id is appended unquoted.
                                BaseData.WstawWartosc("Update tbl_Naglowek set Sciezka =" + "'" + (Naglowek.Sciezka ?? "").Replace("'", "''") + "'" + " where id =" + Id);
                                dr["IdNaglowka"] = Convert.ToInt32(Id);
                            }

                            // An empty seller NIP in column 4 is only reported, and the row
                            // continues.
                            string sNIP = ""; // Get NIP
                            if (valueArray.GetValue(NrWiersza, 4) != null)
                            {
                                sNIP = valueArray.GetValue(NrWiersza, 4).ToString();
                            }

                            if (sNIP == "")
                            {
                                object[] ar1 = new object[] { "W pliku stwierdzono brak danych NIP sprzedawcy ,wiersz: " + NrWiersza.ToString(), 1 };
                                VD2.Method.Invoke(VD2.Target, ar1);
                            }


                            ////////////polaczenia z serwerem GUS == wyliczenie/weryfikacja nip + nazwa dostawcy + adres dostawcy
                            string Sprzedawca = "";
                            if (valueArray.GetValue(NrWiersza, 1) != null)
                            {
                                Sprzedawca = valueArray.GetValue(NrWiersza, 1).ToString();
                            }

                            string Adres = "";
                            if (valueArray.GetValue(NrWiersza, 2) != null)
                            {
                                Adres = valueArray.GetValue(NrWiersza, 2).ToString();
                            }

                            // A row with no name, address and NIP is reported at level 2 and marks
                            // the import as failed, and no Zakup row is added for it. Later rows
                            // are still processed.
                            if (Sprzedawca == "" && Adres == "" && sNIP == "")
                            {
                                object[] arb1 = new object[] { "W pliku stwierdzono brak danych danych sprzedawcy ,wiersz: " + NrWiersza.ToString(), 2 };
                                VD2.Method.Invoke(VD2.Target, arb1);
                                tlumaczenie = false;

                            }
                            else
                            {
                                // If the name or the address is missing, the NIP is stripped of
                                // hyphens and spaces ("123-456 78" becomes "12345678") and looked
                                // up in the in-memory GUS table. On a miss PobierzDaneGus fetches
                                // it and the table is searched again. A hit overwrites cells 1 and
                                // 2 of valueArray, even a filled one, so the fields below read the
                                // looked-up values; a final miss is only reported.
                                if (Sprzedawca == "" || Adres == "")
                                {
                                    string s_sNip = "";
                                    if (valueArray[NrWiersza, 4] != null)
                                    {
                                        s_sNip = sNIP.Replace("-", "").Replace(" ", "");
                                    }

                                    DataRow[] rekordy_gus;

                                    rekordy_gus = _Ds.Tables["GUS"].Select("NIP = '" + s_sNip + "'");
                                    if (rekordy_gus.Length > 0)
                                    {
                                        valueArray[NrWiersza, 1] = rekordy_gus[0]["NazwaFirmy"].ToString();
                                        valueArray[NrWiersza, 2] = rekordy_gus[0]["Ulica"].ToString() + " " + rekordy_gus[0]["Miejscowosc"].ToString() + " " + rekordy_gus[0]["KodPocztowy"].ToString();
                                    }
                                    else
                                    {
                                        PobierzDaneGus(gus, s_sNip);
                                        rekordy_gus = _Ds.Tables["GUS"].Select("NIP = '" + s_sNip + "'");
                                        if (rekordy_gus.Length > 0)
                                        {
                                            valueArray[NrWiersza, 1] = rekordy_gus[0]["NazwaFirmy"].ToString();
                                            valueArray[NrWiersza, 2] = rekordy_gus[0]["Ulica"].ToString() + " " + rekordy_gus[0]["Miejscowosc"].ToString() + " " + rekordy_gus[0]["KodPocztowy"].ToString();
                                        }
                                        else
                                        {
                                            object[] ar1 = new object[] { "Weryfikacja numeru NIP '" + s_sNip + "' w bazie GUS nieudana,  ,wiersz: " + NrWiersza.ToString(), 1 };
                                            VD2.Method.Invoke(VD2.Target, ar1);
                                        }
                                    }
                                    //polaczenie i dodanie danych do excela na podstawie wyszukane danych                   
                                }


                                // The counter advances only for rows that reach this step, so
                                // LpZakupu numbers the added purchase rows 1, 2, 3 without gaps.
                                LicznikZakupu++;
                                dr["LpZakupu"] = LicznikZakupu;

                                dr["NrDostawcy"] = (valueArray.GetValue(NrWiersza, 4) == null ? "" : valueArray.GetValue(NrWiersza, 4).ToString());
                                dr["NazwaDostawcy"] = (valueArray.GetValue(NrWiersza, 1) == null ? "" : valueArray.GetValue(NrWiersza, 1).ToString());
                                dr["AdresDostawcy"] = (valueArray.GetValue(NrWiersza, 2) == null ? "" : valueArray.GetValue(NrWiersza, 2).ToString());

                                dr["DowodZakupu"] = (valueArray.GetValue(NrWiersza, 6) == null ? "" : valueArray.GetValue(NrWiersza, 6).ToString());
                                // DataZakupu falls back to the column 7 text held in sDate.
                                // DataWplywu takes column 7, else column 16, else DBNull.
                                dr["DataZakupu"] = valueArray.GetValue(NrWiersza, 8) == null ? sDate : valueArray.GetValue(NrWiersza, 8);
                                dr["DataWplywu"] = (valueArray.GetValue(NrWiersza, 7) == null ? (valueArray.GetValue(NrWiersza, 16) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 16)) : valueArray.GetValue(NrWiersza, 7));


                                DateTime OkresData;
                                string PeriodTyp, Okres;
                                OkresData = Convert.ToDateTime(valueArray.GetValue(NrWiersza, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(valueArray.GetValue(NrWiersza, 7).ToString()));
                                DateTime OkresData2 = Convert.ToDateTime(valueArray.GetValue(NrWiersza, 16) == null ? OkresData : Convert.ToDateTime(valueArray.GetValue(NrWiersza, 16).ToString()));
                                PeriodTyp = valueArray.GetValue(NrWiersza, 21) == null ? "" : valueArray.GetValue(NrWiersza, 21).ToString();
                                Okres = (valueArray.GetValue(NrWiersza, 20) == null ? "" : valueArray.GetValue(NrWiersza, 20).ToString());

                                // The Okres text comes from OkresData2 (column 16, else column 7)
                                // together with columns 20 and 21.
                                string sPeriod = BaseData.ZamienDateNaPeriod(OkresData2, Okres, PeriodTyp, false, "okres zgodny z Period");
                                dr["Okres"] = sPeriod;
                                dr["Sciezka"] = sExcelFileName;

                                for (int i1 = 43; i1 < 51; i1++)
                                    dr["K_" + i1.ToString()] = 0;

                                dr["K_43"] = 0;
                                dr["K_44"] = 0;

                                dr["K_45"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 9));

                                dr["K_46"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 11));

                                dr["K_47"] = 0;
                                dr["K_48"] = 0;

                                dr["K_49"] = 0;

                                dr["K_50"] = 0;

                                _Ds.Tables["Zakup"].Rows.Add(dr);

                                // The sale side reuses the same cells. It needs column 16 for its
                                // header lookup and gets IdNaglowka -1 when that cell is empty.
                                if (sprzedaż)
                                {
                                    dr = _Ds.Tables["Sprzedaz"].NewRow();
                                    if (valueArray.GetValue(NrWiersza, 16) == null)
                                    {
                                        dr["IdNaglowka"] = -1;
                                    }
                                    else
                                    {
                                        string PodmiotNTelefon = (valueArray.GetValue(NrWiersza, 1) == null ? "" : valueArray.GetValue(NrWiersza, 1).ToString());
                                        OkresData = Convert.ToDateTime(valueArray.GetValue(NrWiersza, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(valueArray.GetValue(NrWiersza, 7).ToString()));
                                        OkresData2 = Convert.ToDateTime(valueArray.GetValue(NrWiersza, 16) == null ? OkresData : Convert.ToDateTime(valueArray.GetValue(NrWiersza, 16).ToString()));
                                        PeriodTyp = valueArray.GetValue(NrWiersza, 21) == null ? "" : valueArray.GetValue(NrWiersza, 21).ToString();
                                        Okres = (valueArray.GetValue(NrWiersza, 20) == null ? "" : valueArray.GetValue(NrWiersza, 20).ToString());

                                        // A sale side dated before 2017 is reported at level 2 and
                                        // skipped with continue. The Zakup row for the same sheet
                                        // row is already added; only the Sprzedaz row is dropped.
                                        if (OkresData2.Year < 2017 )
                                        {
                                            object[] ar1 = new object[] { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + NrWiersza.ToString(), 2 };
                                            VD2.Method.Invoke(VD2.Target, ar1);
                                            continue;
                                        }

                                        // The sale header is looked up with the text "Sprzedaz
                                        // odwrotne". An empty Id returns false at once.
                                        Id = ZnajdzArkusz(PeriodTyp, OkresData2, Naglowek.Nadawca, Okres, true, sprzedaż, "Sprzedaz odwrotne");
                                        if (Id == "") return false;
                                        dr["IdNaglowka"] = Convert.ToInt32(Id);
                                    }

                                    LicznikFaktur++;
                                    dr["LpSprzedazy"] = LicznikFaktur;

                                    // Column 4 serves as the buyer NIP here, the same cell used as
                                    // the seller NIP on the Zakup side. A missing value is only
                                    // reported.
                                    if (valueArray.GetValue(NrWiersza, 4) == null)
                                    {
                                        object[] ar1 = new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + NrWiersza.ToString(), 1 };
                                        VD2.Method.Invoke(VD2.Target, ar1);
                                    }

                                    if (valueArray.GetValue(NrWiersza, 4) != null && valueArray.GetValue(NrWiersza, 4).ToString().Trim() == "")
                                    {
                                        object[] ar1 = new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + NrWiersza.ToString(), 1 };
                                        VD2.Method.Invoke(VD2.Target, ar1);
                                    }

                                    dr["NrKontrahenta"] = (valueArray.GetValue(NrWiersza, 4) == null ? "" : valueArray.GetValue(NrWiersza, 4).ToString());
                                    dr["NazwaKontrahenta"] = (valueArray.GetValue(NrWiersza, 1) == null ? "" : valueArray.GetValue(NrWiersza, 1).ToString());
                                    dr["AdresKontrahenta"] = (valueArray.GetValue(NrWiersza, 2) == null ? "" : valueArray.GetValue(NrWiersza, 2).ToString());
                                    dr["DowodSprzedazy"] = (valueArray.GetValue(NrWiersza, 6) == null ? "" : valueArray.GetValue(NrWiersza, 6).ToString());
                                    dr["DataWystawienia"] = valueArray.GetValue(NrWiersza, 7) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 7);
                                    dr["DataSprzedazy"] = valueArray.GetValue(NrWiersza, 16) == null ? System.DBNull.Value : valueArray.GetValue(NrWiersza, 16);

                                    sPeriod = BaseData.ZamienDateNaPeriod(OkresData2, Okres, PeriodTyp, false, "okres zgodny z Period");
                                    dr["Okres"] = sPeriod;
                                    dr["Sciezka"] = sExcelFileName;

                                    // K_10 to K_39 start at 0. The column 18 code then picks which
                                    // pair receives columns 9 and 11: EUGP fills K_23/K_24, SASI
                                    // K_27/K_28, EUSP K_29/K_30 and DRCP K_34/K_35. For example,
                                    // EUGP with 1000 in column 9 and 230 in column 11 sets K_23 =
                                    // 1000 and K_24 = 230.
                                    for (int i1 = 10; i1 < 40; i1++)
                                        dr["K_" + i1.ToString()] = 0;

                                    string s_w1 = valueArray.GetValue(NrWiersza, 17) == null ? "" : valueArray.GetValue(NrWiersza, 17).ToString();
                                    string s_w2 = valueArray.GetValue(NrWiersza, 18) == null ? "" : valueArray.GetValue(NrWiersza, 18).ToString();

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


                                    if (s_w1 == "ZERO" && s_w2 == "EUGS")
                                    {
                                        dr["K_21"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 11));
                                    }

                                    dr["K_22"] = 0;

                                    if (s_w2 == "EUGP")
                                    {
                                        dr["K_23"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 9));
                                    }
                                    if (s_w2 == "EUGP")
                                    {
                                        dr["K_24"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 11));
                                    }

                                    dr["K_25"] = 0;
                                    dr["K_26"] = 0;
                                    if (s_w2 == "SASI")
                                    {
                                        dr["K_27"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 9));
                                    }

                                    if (s_w2 == "SASI")
                                    {
                                        dr["K_28"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 11));
                                    }
                                    if (s_w2 == "EUSP")
                                    {
                                        dr["K_29"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 9));
                                    }
                                    if (s_w2 == "EUSP")
                                    {
                                        dr["K_30"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 11));
                                    }

                                    dr["K_31"] = 0;
                                    dr["K_32"] = 0;
                                    dr["K_33"] = 0;
                                    if (s_w2 == "DRCP")
                                    {
                                        dr["K_34"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 9));
                                    }
                                    if (s_w2 == "DRCP")
                                    {
                                        dr["K_35"] = Convert.ToDouble(valueArray.GetValue(NrWiersza, 11));
                                    }
                                    dr["K_36"] = 0;
                                    dr["K_37"] = 0;
                                    dr["K_38"] = 0;
                                    dr["K_39"] = 0;

                                    // PrzeliczLP runs once per sale row, before this row is added,
                                    // and uses iIdNaglowkaGlobal rather than the row's own Id.
                                    Arkusz ark = new Arkusz(tp_TypJPK);
                                    ark.PrzeliczLP(iIdNaglowkaGlobal.ToString());
                                    ark = null;
                                    _Ds.Tables["Sprzedaz"].Rows.Add(dr);
                                }
                            }
                        }
                    }



                    catch (Exception e_)
                    {
                        // Handled the same way as the sales catch: later rows are not processed
                        // and rows already added remain.
                        tlumaczenie = false;
                        System.Windows.Forms.MessageBox.Show("Podczas importu arkusza " +
                                                             "zakupowego napotkano błąd: " + e_.Message);
                    }
                }

                // Returns false when any purchase row lacked all seller data, even though the
                // other rows were imported.
                return tlumaczenie;
            }
        }

    }
}
