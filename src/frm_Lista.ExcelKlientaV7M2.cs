/*
 * Imports the first worksheet of an Excel workbook into the in-memory Sprzedaz and Zakup tables of
 * the shared DataSet _Ds, with one DataRow for each non-blank spreadsheet row from row 3 on. The
 * text in cell (2,1) picks the layout: "Business Unit" runs the sales mapping, and "Supplier" runs
 * the purchase mapping, which also adds a mirrored Sprzedaz row for reverse-charge purchases. Each
 * kept row is linked to a declaration header through ZnajdzArkusz and given a period through
 * BaseData.ZamienDateNaPeriod, and warnings go out through BaseData.DelegatWalidacja. Purchase
 * rows may also look up or store supplier data in the GUS table via PobierzDaneGus and
 * Wypelnij_Tbl_GUS_z_Pliku. The form fields SlownikOkresow, iIdNaglowkaGlobal and bKwotaIstnieje
 * are shared with the rest of the form and are reset or written during the import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.UI.Dock;
using Janus.Windows.CalendarCombo;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using Janus.Windows.ExplorerBar;
using Ionic.Zip;
using System.Linq.Expressions;
using System.Web;
using System.Data.SqlClient;
using MAPRegon;


using JPK;
using LicenseServerConnector;
using LicenseServerModels;
using IronPdf;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Returns true when the import finished. Returns false when the sheet type is not
        /// recognised, when a sales sheet has fewer than 46 columns, when ZnajdzArkusz yields ""
        /// for a row, when an exception stops the loop, or when a purchase row lacks all seller
        /// data. Rows added before an early return stay in _Ds.
        /// </summary>
        public bool PrzepiszDaneZExcelaJPK_V7M_2(string sExcelFileName)
        {
            // Only the two catch blocks and the missing-seller check set this flag to false; the
            // other failures return false directly.
            bool bKontynuuj = true;

            // Held as a plain Delegate, so each warning is sent by reflection through
            // Method.Invoke on its Target, with an object[] of a message text and a number. Most
            // warnings pass 1; the missing-seller warning and the reverse-charge pre-2017 warning
            // pass 2.
            Delegate delegatWalidacja = BaseData.DelegatWalidacja;

            // Excel is driven through COM Interop and kept hidden. The whole used range is copied
            // into memory and Excel is shut down before any row is processed.
            Microsoft.Office.Interop.Excel.Application excel_app = new Microsoft.Office.Interop.Excel.Application();
            excel_app.Visible = false;

            // The fourth argument of Workbooks.Open is ReadOnly and is set to true; every other
            // option keeps its default.
            Microsoft.Office.Interop.Excel.Workbook excel_workbook = excel_app.Workbooks.Open(
                                    sExcelFileName, Type.Missing, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing,
                                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            Microsoft.Office.Interop.Excel.Worksheet excel_worksheet;
            // Worksheets is 1-based in Interop, so index 1 is the first sheet of the workbook.
            excel_worksheet = (Microsoft.Office.Interop.Excel.Worksheet)excel_workbook.Worksheets[1];



            // Value on a multi-cell range returns a 1-based object[,] indexed [row, column],
            // counted from the top-left cell of UsedRange. Every GetValue(i, c) below uses these
            // numbers, and empty cells come back as null.
            Microsoft.Office.Interop.Excel.Range excel_cell_range = excel_worksheet.UsedRange;
            object[,] value2_array = excel_cell_range.Value;

            // Close(false) discards any changes. From here on only the copied array is used.
            excel_workbook.Close(false, Type.Missing, Type.Missing);
            excel_app.Quit();

            // Running numbers for the rows added. lpSprzedazy also numbers the mirrored
            // reverse-charge sales rows of a purchase import.
            int lpSprzedazy = 0;
            int lpZakupu = 0;

            // Holds the header id of the last successful ZnajdzArkusz lookup and starts as "0".
            // Rows that skip the lookup reuse this value.
            string idDeklaracji = "0";
            // Cleared at the start of every import.
            SlownikOkresow.Clear();

            // The adapter starts with empty SQL. Each FillSchema below first sets CommandText and
            // then loads only the table's columns and keys from the database, not its rows.
            SqlDataAdapter da = new SqlDataAdapter("", BaseData.CurrCnnStr);
            // The Sprzedaz table is dropped and rebuilt from the database schema, so rows left
            // from an earlier import are discarded.
            if (_Ds.Tables["Sprzedaz"] != null) _Ds.Tables["Sprzedaz"].Clear();
            if (_Ds.Tables["Sprzedaz"] != null) { _Ds.Tables.Remove("Sprzedaz"); }
            da.SelectCommand.CommandText = "select * from dbo.tbl_v7_Sprzedaz"; da.FillSchema(_Ds, SchemaType.Source, "Sprzedaz");
            // Zakup is dropped and rebuilt in the same way.
            if (_Ds.Tables["Zakup"] != null) { _Ds.Tables.Remove("Zakup"); }
            da.SelectCommand.CommandText = "select * from dbo.tbl_v7_Zakup"; da.FillSchema(_Ds, SchemaType.Source, "Zakup");
            // Deklaracja is created only once and then kept across imports. When it already
            // exists, the else branch clears Zakup's rows instead.
            if (_Ds.Tables["Deklaracja"] == null)
            {
                da.SelectCommand.CommandText = "select * from dbo.tbl_v7_Deklaracja"; da.FillSchema(_Ds, SchemaType.Source, "Deklaracja");
            }
            else
            {
                _Ds.Tables["Zakup"].Rows.Clear();
            }
           

            // An empty string means the sheet type was not recognised and leads to the early
            // return below.
            string sTypFaktury = "";
            // Row 2, column 1 decides the layout. The GetLength(0) >= 2 check guards short arrays,
            // and a null array from an empty sheet leaves sRodzaj null, so the type stays "".
            string sRodzaj = (value2_array != null && value2_array.GetLength(0) >= 2) ? value2_array[2, 1]?.ToString() : null;
            if (sRodzaj == "Business Unit")
            {
                sTypFaktury = "Sprzedaz";
            }
            if (sRodzaj == "Supplier")
            {
                sTypFaktury = "Zakup";
            }


            // Example: a sheet whose cell (2,1) reads "Customer" matches neither text, so the user
            // sees the error and nothing is imported.
            if (sTypFaktury == "")
            {
                MessageBox.Show("Identyfikacja rodzaju pliku nie powiodła sie.. \n" +
                    "Sprawdź poprawność struktury pliku i spróbuj ponownie...", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            
            // This one client instance is passed to every PobierzDaneGus call in the purchase
            // loop.
            MAPRegon.MAP_Regon mapRegon = new MAP_Regon();
            // The array is 1-based, so adding one lets "i < iRowCount" reach the last row. For
            // example, an array of 10 rows gives iRowCount 11, and i runs from 3 to 10.
            int iRowCount = value2_array.GetLength(0) + 1;
            // Column count of the used range. The sales mapping reads up to column 46.
            int iFieldCount = value2_array.GetLength(1);


            if (sTypFaktury == "Sprzedaz")
            {
                // Checked before the loop because GetValue throws IndexOutOfRangeException for a
                // column past the array's end.
                if (iFieldCount < 46)
                {
                    MessageBox.Show("Niepoprawny plik wejściowy, powinien mieć 46 kolumn, a ma " + iFieldCount.ToString());
                    return false;
                }

                // The progress window is closed in finally on every exit, including a return false
                // from inside the loop.
                frm_Wczytywanie frmWczytywanie = new frm_Wczytywanie();
                frmWczytywanie.Show();
                frmWczytywanie.UstawProgessBarMax(iRowCount);
                try
                {
                    #region przepis Excel->Sprzedaz
                    // Rows 1 and 2 are header rows, so data starts at row 3.
                    for (int i = 3; i < iRowCount; i++)
                    {
                        DateTime DataSprzedazy;
                        string sOddzial;
                        string sPeriod;


                        // In the sales loop the bar advances for every row, blank ones included.
                        frmWczytywanie.UstawProgessBarValue(i);


                        // NewRow only builds a detached row with the table's columns. The row
                        // joins the table only at Rows.Add at the end of this block.
                        DataRow drSprzedaz = _Ds.Tables["Sprzedaz"].NewRow();
                        DataRow drDeklaracja = _Ds.Tables["Deklaracja"].NewRow();


                        // A row with columns 1 to 4 all empty counts as blank. It is skipped with
                        // no warning and takes no number.
                        if (!(value2_array.GetValue(i, 1) == null
                            && value2_array.GetValue(i, 2) == null
                            && value2_array.GetValue(i, 3) == null
                            && value2_array.GetValue(i, 4) == null
                            ))
                        {

                            // A row with no date in column 12, or with "CR" in column 34, is
                            // handled as a storno row. It gets header -1 and skips the year check
                            // and ZnajdzArkusz.
                            if (value2_array.GetValue(i, 12) == null || (value2_array.GetValue(i, 34) != null && value2_array.GetValue(i, 34).ToString() == "CR"))
                            {
                                // STORNO 
                                drSprzedaz["IdNaglowka"] = -1;
                                Arkusz a = new Arkusz(tp_TypJPK);
                                // Renumbering is requested for header "-1", the storno header just
                                // assigned, before this row is added.
                                a.PrzeliczLP(drSprzedaz["IdNaglowka"].ToString());
                                a = null;
                            }
                            else
                            {

                                // Column 12 is non-null here, so its text is parsed. Text that
                                // Convert.ToDateTime cannot read throws and ends the whole import
                                // through the catch below.
                                DataSprzedazy = Convert.ToDateTime(value2_array.GetValue(i, 12) == null ? Convert.ToDateTime(null) : Convert.ToDateTime(value2_array.GetValue(i, 12).ToString()));
                                sOddzial = value2_array.GetValue(i, 24) == null ? "" : value2_array.GetValue(i, 24).ToString();
                                sPeriod = value2_array.GetValue(i, 23) == null ? "" : value2_array.GetValue(i, 23).ToString();

                                // Rows dated before 2017 are reported and dropped with continue,
                                // so they take no LpSprzedazy number. For example, 2016-12-31 is
                                // skipped and 2017-01-01 is kept.
                                if (DataSprzedazy.Year < 2017)
                                {
                                    object[] parametry1 = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + i.ToString(), 1 };
                                    delegatWalidacja.Method.Invoke(delegatWalidacja.Target, parametry1);

                                    continue;
                                }

                                // Finds the declaration header from the branch (column 24), the
                                // sale date and the period (column 23). An empty result stops the
                                // import at once with false.
                                idDeklaracji = ZnajdzArkusz(sOddzial, DataSprzedazy, Naglowek.Nadawca, sPeriod, true, false, "okres zgodny z Vat Declaration Date");
                                if (idDeklaracji == "") return false;

                                drSprzedaz["IdNaglowka"] = Convert.ToInt32(idDeklaracji);
                            }
                            // Storno rows do not update idDeklaracji, so iIdNaglowkaGlobal keeps
                            // the previous row's header, or 0 if no lookup has run yet.
                            iIdNaglowkaGlobal = Convert.ToInt32(idDeklaracji);


                            // A missing buyer number only triggers a warning, and the row is still
                            // imported with "BRAK" below. Null cells and whitespace-only cells
                            // give the same message.
                            if (value2_array.GetValue(i, 28) == null)
                            {
                                object[] parametry1 = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + i.ToString(), 1 };
                                delegatWalidacja.Method.Invoke(delegatWalidacja.Target, parametry1);
                            }

                            if (value2_array.GetValue(i, 28) != null && value2_array.GetValue(i, 28).ToString().Trim() == "")
                            {
                                object[] parametry1 = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + i.ToString(), 1 };
                                delegatWalidacja.Method.Invoke(delegatWalidacja.Target, parametry1);
                            }


                            // Incremented only for rows that reach this point, so the numbering
                            // runs 1, 2, 3 with no gaps for blank or pre-2017 rows.
                            lpSprzedazy++;

                            drSprzedaz["LpSprzedazy"] = lpSprzedazy;
                            // Column 8 holds the country value passed to MapujKodKraju; an empty
                            // cell is passed as "".
                            drSprzedaz["KodKrajuNadaniaTIN"] = BaseData.MapujKodKraju(value2_array.GetValue(i, 8) == null ? "" : value2_array.GetValue(i, 8).ToString());
                            drSprzedaz["NrKontrahenta"] = value2_array.GetValue(i, 28) == null ? "BRAK" : value2_array.GetValue(i, 28).ToString();
                            // A whitespace-only number is also replaced by "BRAK".
                            if (drSprzedaz["NrKontrahenta"]?.ToString()?.Trim() == "") drSprzedaz["NrKontrahenta"] = "BRAK";
                            // Columns 5 and 6 are joined with no separator, so "Part1" and "Part2"
                            // give "Part1Part2".
                            drSprzedaz["NazwaKontrahenta"] = (value2_array.GetValue(i, 5) == null ? "" : value2_array.GetValue(i, 5).ToString()) + (value2_array.GetValue(i, 6) == null ? "" : value2_array.GetValue(i, 6).ToString());
                            drSprzedaz["DowodSprzedazy"] = value2_array.GetValue(i, 2) == null ? "" : value2_array.GetValue(i, 2).ToString();
                            // Date cells are stored as Excel returned them, and empty cells become
                            // DBNull.
                            drSprzedaz["DataWystawienia"] = value2_array.GetValue(i, 11) == null ? DBNull.Value : value2_array.GetValue(i, 11);
                            drSprzedaz["DataSprzedazy"] = value2_array.GetValue(i, 12) == null ? DBNull.Value : value2_array.GetValue(i, 12);


                            // Column 40 equal to "InterCo" sets TP. Any other value leaves the
                            // column untouched.
                            string zaliczSprzedazZpasMarza = value2_array.GetValue(i, 40) == null ? "" : value2_array.GetValue(i, 40).ToString();
                            if (zaliczSprzedazZpasMarza == "InterCo")
                                drSprzedaz["TP"] = true;



                            // Column 42 equal to "V_MPP_POL" sets MPP.
                            string zaliczSprzedazZpasMarza1 = value2_array.GetValue(i, 42) == null ? "" : value2_array.GetValue(i, 42).ToString(); ;
                            if (zaliczSprzedazZpasMarza1 == "V_MPP_POL")
                                drSprzedaz["MPP"] = true;

                            string sRodzajDokumentu0 = "";
                            // Any error while reading column 43 is swallowed, and the type stays
                            // "".
                            try
                            {
                                sRodzajDokumentu0 = value2_array.GetValue(i, 43) == null ? "" : value2_array.GetValue(i, 43).ToString();
                            }
                            catch { }
                            drSprzedaz["TypDokumentu"] = sRodzajDokumentu0;




                            // Column 41 holds one numeric code, which maps to a single GTU flag.
                            // For example, "28" sets GTU_01 and "20" sets GTU_12. Codes outside 20
                            // to 32 set no flag.
                            string sGTU1 = value2_array.GetValue(i, 41) == null ? "" : value2_array.GetValue(i, 41).ToString();
                            if (sGTU1 == "20")
                                drSprzedaz["GTU_12"] = true;
                            if (sGTU1 == "21")
                                drSprzedaz["GTU_10"] = true;
                            if (sGTU1 == "22")
                                drSprzedaz["GTU_13"] = true;
                            if (sGTU1 == "23")
                                drSprzedaz["GTU_06"] = true;
                            if (sGTU1 == "24")
                                drSprzedaz["GTU_03"] = true;
                            if (sGTU1 == "25")
                                drSprzedaz["GTU_07"] = true;
                            if (sGTU1 == "26")
                                drSprzedaz["GTU_02"] = true;
                            if (sGTU1 == "27")
                                drSprzedaz["GTU_05"] = true;
                            if (sGTU1 == "28")
                                drSprzedaz["GTU_01"] = true;
                            if (sGTU1 == "29")
                                drSprzedaz["GTU_04"] = true;
                            if (sGTU1 == "30")
                                drSprzedaz["GTU_11"] = true;
                            if (sGTU1 == "31")
                                drSprzedaz["GTU_09"] = true;
                            if (sGTU1 == "32")
                                drSprzedaz["GTU_08"] = true;



                            // Column 44 equal to "ZD" sets KorektaPodstawyOpodt. Read errors are
                            // swallowed, as for column 43.
                            string sKorektaPodstawyOpodt1 = "";
                            try
                            {
                                sKorektaPodstawyOpodt1 = value2_array.GetValue(i, 44) == null ? "" : value2_array.GetValue(i, 44).ToString();
                            }
                            catch { }

                            if (sKorektaPodstawyOpodt1 == "ZD")
                                drSprzedaz["KorektaPodstawyOpodt"] = true;


                            // Columns 45 and 46 are the last ones read, which is why at least 46
                            // columns are required.
                            drSprzedaz["TerminPlatnosci"] = value2_array.GetValue(i, 45) == null ? DBNull.Value : value2_array.GetValue(i, 45);
                            drSprzedaz["DataZaplaty"] = value2_array.GetValue(i, 46) == null ? DBNull.Value : value2_array.GetValue(i, 46);



                            // Recomputed here because storno rows skipped the earlier block. When
                            // column 12 is empty, Convert.ToDateTime of a null string gives
                            // DateTime.MinValue.
                            DataSprzedazy = Convert.ToDateTime(value2_array.GetValue(i, 12) == null ? Convert.ToDateTime(null) : Convert.ToDateTime(value2_array.GetValue(i, 12).ToString()));
                            sOddzial = value2_array.GetValue(i, 24) == null ? "" : value2_array.GetValue(i, 24).ToString();
                            sPeriod = value2_array.GetValue(i, 23) == null ? "" : value2_array.GetValue(i, 23).ToString();
                            // The period comes from the same date, period and branch, but with the
                            // label "okres zgodny z Period". ZnajdzArkusz was given "okres zgodny
                            // z Vat Declaration Date".
                            string sOkres = BaseData.ZamienDateNaPeriod(DataSprzedazy, sPeriod, sOddzial, false, "okres zgodny z Period");

                            drSprzedaz["Okres"] = sOkres;
                            drSprzedaz["Sciezka"] = sExcelFileName;


                            // All amount columns K_10 to K_36 start at 0, so only the pairs
                            // matched below hold values.
                            for (int j = 10; j < 36 + 1; j++) drSprzedaz["K_" + j.ToString()] = 0;
                            // Column 17 (Q) and column 18 (R) together choose which K columns
                            // receive amounts from column 14 or column 15.
                            string sdrSprzedaz_Q = value2_array.GetValue(i, 17) == null ? "" : value2_array.GetValue(i, 17).ToString();
                            string sdrSprzedaz_R = value2_array.GetValue(i, 18) == null ? "" : value2_array.GetValue(i, 18).ToString();

                            // bKwotaIstnieje is a class field reset for each row. Any matching Q/R
                            // pair sets it.
                            bKwotaIstnieje = false;
                            // The conditions are independent ifs, so one row can fill several
                            // columns. For example, "PLREVCHR"/"EUSS" writes column 14 to both
                            // K_11 and K_12. The & operator evaluates both comparisons and gives
                            // the same result as && here.
                            if (sdrSprzedaz_Q == "" & sdrSprzedaz_R == "OOS")
                            {
                                drSprzedaz["K_10"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLREVCHR" & sdrSprzedaz_R == "EUSS")
                            {
                                drSprzedaz["K_11"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLREVCHR" & sdrSprzedaz_R == "ZRSE")
                            {
                                drSprzedaz["K_11"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLREVCHR" & sdrSprzedaz_R == "EUSS")
                            {
                                drSprzedaz["K_12"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLZERO" & sdrSprzedaz_R == "DGS")
                            {
                                drSprzedaz["K_13"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLZERO" & sdrSprzedaz_R == "DSS")
                            {
                                drSprzedaz["K_13"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            drSprzedaz["K_14"] = 0;
                            // "PLRED2" with "DGS" or "DSS" fills K_15 from column 14 and K_16 from
                            // column 15. "PLRED1" and "PLSTD" follow the same two-column pattern.
                            if (sdrSprzedaz_Q == "PLRED2" & sdrSprzedaz_R == "DGS")
                            {
                                drSprzedaz["K_15"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLRED2" & sdrSprzedaz_R == "DSS")
                            {
                                drSprzedaz["K_15"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLRED2" & sdrSprzedaz_R == "DGS")
                            {
                                drSprzedaz["K_16"] = Convert.ToDouble(value2_array.GetValue(i, 15));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLRED2" & sdrSprzedaz_R == "DSS")
                            {
                                drSprzedaz["K_16"] = Convert.ToDouble(value2_array.GetValue(i, 15));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLRED1" & sdrSprzedaz_R == "DGS")
                            {
                                drSprzedaz["K_17"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLRED1" & sdrSprzedaz_R == "DSS")
                            {
                                drSprzedaz["K_17"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLRED1" & sdrSprzedaz_R == "DGS")
                            {
                                drSprzedaz["K_18"] = Convert.ToDouble(value2_array.GetValue(i, 15));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLRED1" & sdrSprzedaz_R == "DSS")
                            {
                                drSprzedaz["K_18"] = Convert.ToDouble(value2_array.GetValue(i, 15));
                                bKwotaIstnieje = true;
                            }
                            // Example: Q "PLSTD", R "DGS", column 14 = 1000 and column 15 = 230
                            // give K_19 = 1000 and K_20 = 230.
                            if (sdrSprzedaz_Q == "PLSTD" & sdrSprzedaz_R == "DGS")
                            {
                                drSprzedaz["K_19"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLSTD" & sdrSprzedaz_R == "DSS")
                            {
                                drSprzedaz["K_19"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLSTD" & sdrSprzedaz_R == "DGS")
                            {
                                drSprzedaz["K_20"] = Convert.ToDouble(value2_array.GetValue(i, 15));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLSTD" & sdrSprzedaz_R == "DSS")
                            {
                                drSprzedaz["K_20"] = Convert.ToDouble(value2_array.GetValue(i, 15));
                                bKwotaIstnieje = true;
                            }
                            if (sdrSprzedaz_Q == "PLZERO" & sdrSprzedaz_R == "EUGS")
                            {
                                drSprzedaz["K_21"] = Convert.ToDouble(value2_array.GetValue(i, 14));
                                bKwotaIstnieje = true;
                            }

                            drSprzedaz["K_22"] = 0;
                            drSprzedaz["K_23"] = 0;
                            drSprzedaz["K_24"] = 0;
                            drSprzedaz["K_25"] = 0;
                            drSprzedaz["K_26"] = 0;
                            drSprzedaz["K_27"] = 0;
                            drSprzedaz["K_28"] = 0;
                            drSprzedaz["K_29"] = 0;
                            drSprzedaz["K_30"] = 0;
                            drSprzedaz["K_31"] = 0;
                            drSprzedaz["K_32"] = 0;
                            drSprzedaz["K_33"] = 0;
                            drSprzedaz["K_34"] = 0;
                            drSprzedaz["K_35"] = 0;
                            drSprzedaz["K_36"] = 0;
                            // An unrecognised Q/R pair is reported, but the row is still added
                            // with every amount at 0.
                            if (bKwotaIstnieje == false)
                            {
                                object[] parametry1 = { "Nie rozpoznano kombinacji Q/R:  " + sdrSprzedaz_Q + "/" + sdrSprzedaz_R + " , wiersz: " + i.ToString(), 1 };
                                delegatWalidacja.Method.Invoke(delegatWalidacja.Target, parametry1);
                            }

                            drSprzedaz["SprzedazVAT_Marza"] = "0";  // funkcjonalnosc nie zaimplementowana

                            // The row joins the table only here. Rows left by continue or by a
                            // return never reach this line.
                            _Ds.Tables["Sprzedaz"].Rows.Add(drSprzedaz);
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception ends the whole loop. Rows added before it stay in the table,
                    // and the method returns false. The message shows only ex.Message.
                    bKontynuuj = false;
                    MessageBox.Show("Podczas importu arkusza sprzedażowego napotkano błąd: " + ex.Message);
                }
                finally
                {
                    frmWczytywanie.Close();
                }


            }
            // The purchase branch has no column-count check. Only the read of column 44 is wrapped
            // in try/catch; a missing lower column throws into the outer catch.
            if (sTypFaktury == "Zakup")
            {

                // Set for each row when column 18 is EUGP, SASI, EUSP or DRCP. Such rows also
                // produce a mirrored Sprzedaz row further down.
                bool bRewoLubOdwrot = false;
                #region Zakup
                DateTime dDataZakupu0;
                DateTime dDataZakupu;
                string sOddzial;
                string sPeriod;



                frm_Wczytywanie frmWczytywanie = new frm_Wczytywanie();
                frmWczytywanie.Show();
                frmWczytywanie.UstawProgessBarMax(iRowCount);
                try
                {

                    #region pętla dla zakupu
                    for (int i = 3; i < iRowCount; i++)
                    {
                        if (!(value2_array.GetValue(i, 1) == null
                            && value2_array.GetValue(i, 2) == null
                            && value2_array.GetValue(i, 3) == null
                            && value2_array.GetValue(i, 4) == null
                            ))
                        {

                            // Here the bar advances only for non-blank rows.
                            frmWczytywanie.UstawProgessBarValue(i);


                            bRewoLubOdwrot = false;


                            if (value2_array.GetValue(i, 18) != null && (value2_array.GetValue(i, 18).ToString() == "EUGP" || value2_array.GetValue(i, 18).ToString() == "SASI" || value2_array.GetValue(i, 18).ToString() == "EUSP" || value2_array.GetValue(i, 18).ToString() == "DRCP"))
                            {
                                bRewoLubOdwrot = true;
                            }

                            DataRow drZakup = _Ds.Tables["Zakup"].NewRow();



                            // The declaration date text comes from column 8, with column 7 as the
                            // fallback. When both are empty, the row gets header -1 and no lookup
                            // is made.
                            string dDataVatDeklaracji_s = "";
                            if (value2_array.GetValue(i, 8) != null)
                            {
                                dDataVatDeklaracji_s = value2_array.GetValue(i, 8).ToString();
                            }
                            if (dDataVatDeklaracji_s == "" || dDataVatDeklaracji_s == null)
                            {
                                if (value2_array.GetValue(i, 7) != null)
                                {
                                    dDataVatDeklaracji_s= value2_array.GetValue(i, 7).ToString();
                                }
                            }

                      

                            if (dDataVatDeklaracji_s == "" || dDataVatDeklaracji_s == null)
                            {
                                drZakup["IdNaglowka"] = -1;
                            }
                            else
                            {


                                string sNIP = value2_array.GetValue(i, 1) == null ? "" : value2_array.GetValue(i, 1).ToString();



                                // When column 7 is empty, the fallback date 2016-12-31 is used,
                                // and column 16 overrides both. Example: column 8 filled with
                                // columns 7 and 16 empty gives 2016-12-31, which the year check
                                // below drops.
                                dDataZakupu0 = Convert.ToDateTime(value2_array.GetValue(i, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(value2_array.GetValue(i, 7).ToString()));

                                dDataZakupu = Convert.ToDateTime(value2_array.GetValue(i, 16) == null ? dDataZakupu0 : Convert.ToDateTime(value2_array.GetValue(i, 16).ToString()));



                                sPeriod = value2_array.GetValue(i, 20) == null ? "" : value2_array.GetValue(i, 20).ToString();
                                sOddzial = value2_array.GetValue(i, 21) == null ? "" : value2_array.GetValue(i, 21).ToString();
                                string sRodzajDokumentu = value2_array.GetValue(i, 18) == null ? "" : value2_array.GetValue(i, 18).ToString();



                                // Because (Y >= 2017 || M >= 11) && Y >= 2017 reduces to Y >=
                                // 2017, the test is true exactly when the year is before 2017.
                                // Example: 2016-11-30 is skipped and 2017-02-01 is kept.
                                if (!((dDataZakupu.Year >= 2017 || dDataZakupu.Month >= 11)
                          && dDataZakupu.Year >= 2017) || ((dDataZakupu.Year < 2017) && bRewoLubOdwrot))
                                {
                                    object[] parametry1 = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + i.ToString(), 1 };
                                    delegatWalidacja.Method.Invoke(delegatWalidacja.Target, parametry1);

                                    continue;
                                }


                                // Document types DGP and DSP in column 18 pass the label "okres
                                // zgodny z Vat Declaration Date", and every other type passes "".
                                // bRewoLubOdwrot is forwarded as the sixth argument.
                                if (sRodzajDokumentu == "DGP" || sRodzajDokumentu == "DSP")
                                {
                                    idDeklaracji = ZnajdzArkusz(sOddzial, dDataZakupu, Naglowek.Nadawca, sPeriod, true, bRewoLubOdwrot, "okres zgodny z Vat Declaration Date");
                                }
                                else
                                {
                                    idDeklaracji = ZnajdzArkusz(sOddzial, dDataZakupu, Naglowek.Nadawca, sPeriod, true, bRewoLubOdwrot, "");
                                }

                                if (idDeklaracji == "") return false;

                                // Writes Naglowek.Sciezka, not sExcelFileName, into the header
                                // that was found. Single quotes are doubled for the SQL literal.
                                BaseData.WstawWartosc("Update tbl_Naglowek set Sciezka ='" + Naglowek.Sciezka?.Replace("'", "''") + "' where id =" + idDeklaracji);

                                drZakup["IdNaglowka"] = Convert.ToInt32(idDeklaracji);




                            }
                            // Rows with header -1 keep the previous idDeklaracji here.
                            iIdNaglowkaGlobal = Convert.ToInt32(idDeklaracji);

                            // Column 4 is the supplier number, and an empty cell becomes "BRAK".
                            // With dashes and spaces removed, this value is the key for the GUS
                            // lookups.
                            string sKontrachent = "";
                            if (value2_array.GetValue(i, 4) != null)
                            {
                                sKontrachent = value2_array.GetValue(i, 4).ToString();
                            }
                            if (sKontrachent == "") { sKontrachent = "BRAK"; }

                            
                            string sNazwaKontrachenta = "";
                            if (value2_array.GetValue(i, 1) != null)
                            {
                                sNazwaKontrachenta = value2_array.GetValue(i, 1).ToString();
                            }


                            string sRegon = "";
                            if (value2_array.GetValue(i, 2) != null)
                            {
                                sRegon = value2_array.GetValue(i, 2).ToString();
                            }
                            // When columns 1, 2 and 4 are all empty, the row is reported with the
                            // number 2 and not added. The final result becomes false, but the loop
                            // goes on.
                            if (sNazwaKontrachenta == "" && sRegon == "" && (value2_array.GetValue(i, 4) == null || value2_array.GetValue(i, 4).ToString() == ""))
                            {
                                object[] parametry1 = { "W pliku stwierdzono brak danych danych sprzedawcy ,wiersz: " + i.ToString(), 2 };
                                delegatWalidacja.Method.Invoke(delegatWalidacja.Target, parametry1);

                                 bKontynuuj= false;
                            }
                            else
                            {

                                // When a name or a column 2 value is present, the number is looked
                                // up through PobierzDaneGus. If that returns false,
                                // Wypelnij_Tbl_GUS_z_Pliku stores the number together with the
                                // sheet's columns 1 and 2. If column 4 is empty, the number passed
                                // is "BRAK".
                                if (sNazwaKontrachenta != "" || sRegon != "")
                                {
                                    bool bCzyZnaleziono = PobierzDaneGus(mapRegon, sKontrachent.Replace("-", "").Replace(" ", ""));

                                    if (bCzyZnaleziono == false)
                                    {
                                        Wypelnij_Tbl_GUS_z_Pliku(sKontrachent.Replace("-", "").Replace(" ", ""), value2_array != null ? value2_array[i, 1]?.ToString() : null, value2_array != null ? value2_array[i, 2]?.ToString() : null);
                                    }
                                }


                                // When column 1 or column 2 is empty, both are filled from the GUS
                                // table. The cells of value2_array are overwritten, so
                                // NazwaDostawcy and the mirrored NazwaKontrahenta below read the
                                // filled name.
                                if (sNazwaKontrachenta == "" || sRegon == "")
                                {
                                    string sNip = "";
                                    // sNip stays "" when column 4 is null, so the Select then
                                    // looks for an empty NIP.
                                    if (value2_array[i, 4] != null)
                                    {
                                        sNip = sKontrachent.Replace("-", "").Replace(" ", "");
                                    }
                                    DataRow[] rowsGusJpk = _Ds.Tables["GUS"].Select("NIP = '" + sNip + "'");

                                    if (rowsGusJpk.Length > 0)
                                    {
                                        value2_array[i, 1] = rowsGusJpk[0]["NazwaFirmy"].ToString();
                                        // Column 2 becomes Ulica, Miejscowosc and KodPocztowy
                                        // joined with single spaces.
                                        value2_array[i, 2] = rowsGusJpk[0]["Ulica"].ToString() + " " + rowsGusJpk[0]["Miejscowosc"].ToString() + " " + rowsGusJpk[0]["KodPocztowy"].ToString();
                                    }
                                    else
                                    {

                                        // A second Select runs after PobierzDaneGus. The cells are
                                        // filled only if a matching row is then present in GUS;
                                        // otherwise a warning is sent.
                                        bool bCzyZnaleziono = PobierzDaneGus(mapRegon, sNip);

                                        DataRow[] rowsGusJpk2 = _Ds.Tables["GUS"].Select("NIP = '" + sNip + "'");


                                        if (rowsGusJpk2.Length > 0)
                                        {
                                           value2_array[i, 1] = rowsGusJpk2[0]["NazwaFirmy"].ToString();
                                           value2_array[i, 2] = "" + rowsGusJpk2[0]["Ulica"].ToString() + " " + rowsGusJpk2[0]["Miejscowosc"].ToString() + " " + rowsGusJpk2[0]["KodPocztowy"].ToString();
                                        }
                                        else
                                        {

                                            object[] parametry1 = { "Weryfikacja numeru NIP '" + sNip + "' w bazie GUS nieudana,  ,wiersz: " + i.ToString(), 1 };
                                            delegatWalidacja.Method.Invoke(delegatWalidacja.Target, parametry1);
                                        }




                                    }

                                }





                                // Purchase rows are numbered 1, 2, 3 in the order they are added.
                                lpZakupu++;
                                drZakup["LpZakupu"] = lpZakupu;
                                drZakup["KodKrajuNadaniaTIN"] = BaseData.MapujKodKraju(value2_array.GetValue(i, 3) == null ? "" : value2_array.GetValue(i, 3).ToString());
                                drZakup["NrDostawcy"] = value2_array.GetValue(i, 4) == null ? "BRAK" : value2_array.GetValue(i, 4).ToString();
                                if (drZakup["NrDostawcy"]?.ToString()?.Trim() == "") drZakup["NrDostawcy"] = "BRAK";
                                drZakup["NazwaDostawcy"] = value2_array.GetValue(i, 1) == null ? "" : value2_array.GetValue(i, 1).ToString();
                                drZakup["DowodZakupu"] = value2_array.GetValue(i, 6) == null ? "" : value2_array.GetValue(i, 6).ToString();

                                // When column 8 is empty, DataZakupu gets dDataVatDeklaracji_s,
                                // which then holds the text of column 7.
                                drZakup["DataZakupu"] = value2_array.GetValue(i, 8) == null ? dDataVatDeklaracji_s : value2_array.GetValue(i, 8);
                                // The receipt date prefers column 7, then column 16, then DBNull.
                                drZakup["DataWplywu"] = value2_array.GetValue(i, 7) == null ? (value2_array.GetValue(i, 16) == null ? DBNull.Value : value2_array.GetValue(i, 16)) : value2_array.GetValue(i, 7);

                                string sMPP = value2_array.GetValue(i, 26) == null ? "" : value2_array.GetValue(i, 26).ToString();

                                if (sMPP == "Y")
                                    drZakup["MPP"] = true;

                                string sRodzajDokumentu2 = value2_array.GetValue(i, 27) == null ? "" : value2_array.GetValue(i, 27).ToString();
                                // Column 27 "MK" and "MKS" both give DokumentZakupu "MK", and
                                // "VAT_RR" is kept as it is.
                                if (sRodzajDokumentu2 == "MK" || sRodzajDokumentu2 == "MKS")
                                    drZakup["DokumentZakupu"] = "MK";
                                if (sRodzajDokumentu2 == "VAT_RR")
                                    drZakup["DokumentZakupu"] = "VAT_RR";


                                // Same date as before the lookup. For header -1 rows it is
                                // computed here for the first time: columns 7 and 8 are empty, so
                                // it is 2016-12-31 unless column 16 is set, and no year check
                                // applies to them.
                                dDataZakupu0 = Convert.ToDateTime(value2_array.GetValue(i, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(value2_array.GetValue(i, 7).ToString()));

                                dDataZakupu = Convert.ToDateTime(value2_array.GetValue(i, 16) == null ? dDataZakupu0 : Convert.ToDateTime(value2_array.GetValue(i, 16).ToString()));


                                sPeriod = value2_array.GetValue(i, 20) == null ? "" : value2_array.GetValue(i, 20).ToString();
                                sOddzial = value2_array.GetValue(i, 21) == null ? "" : value2_array.GetValue(i, 21).ToString();

                                // The period uses the purchase date (column 16, else column 7)
                                // with the label "okres zgodny z Period".
                                string sOkres = BaseData.ZamienDateNaPeriod(dDataZakupu, sPeriod, sOddzial, false, "okres zgodny z Period");

                                drZakup["Okres"] = sOkres;
                                drZakup["Sciezka"] = sExcelFileName;


                                // K_40 to K_47 all end up 0 except K_42, taken from column 9, and
                                // K_43, taken from column 11. Example: column 9 = 1000 and column
                                // 11 = 230 give K_42 = 1000 and K_43 = 230.
                                for (int j = 43; j < 47 + 1; j++) drZakup["K_" + j.ToString()] = 0;


                                drZakup["K_40"] = 0;
                                drZakup["K_41"] = 0;

                                drZakup["K_42"] = Convert.ToDouble(value2_array.GetValue(i, 9));
                                drZakup["K_43"] = Convert.ToDouble(value2_array.GetValue(i, 11));

                                drZakup["K_44"] = 0;
                                drZakup["K_45"] = 0;
                                drZakup["K_46"] = 0;
                                drZakup["K_47"] = 0;

                                // The purchase row is added before the reverse-charge step, so a
                                // later skip of the mirrored row leaves this row in place.
                                _Ds.Tables["Zakup"].Rows.Add(drZakup);
                                #region zakup odwrotne obciążenie

                                // For reverse-charge rows a second row is built in the Sprzedaz
                                // table, reusing the drZakup variable.
                                if (bRewoLubOdwrot)
                                {

                                    drZakup = _Ds.Tables["Sprzedaz"].NewRow();

                                    // Without column 16, the mirrored row gets header -1 and keeps
                                    // the date, period and branch already computed for the
                                    // purchase row.
                                    if (value2_array.GetValue(i, 16) == null)
                                    {
                                        // STORNO 
                                        drZakup["IdNaglowka"] = -1;
                                    }
                                    else
                                    {



                                        string sNIP1 = value2_array.GetValue(i, 1) == null ? "" : value2_array.GetValue(i, 1).ToString();

                                        dDataZakupu0 = Convert.ToDateTime(value2_array.GetValue(i, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(value2_array.GetValue(i, 7).ToString()));
                                        // Column 16 is non-null in this branch, so its value is
                                        // parsed, and the column 7 fallback in the ternary is not
                                        // reached.
                                        dDataZakupu = Convert.ToDateTime(value2_array.GetValue(i, 16) == null ? Convert.ToDateTime(value2_array.GetValue(i, 7).ToString()) : Convert.ToDateTime(value2_array.GetValue(i, 16).ToString()));


                                        sPeriod = value2_array.GetValue(i, 20) == null ? "" : value2_array.GetValue(i, 20).ToString();
                                        sOddzial = value2_array.GetValue(i, 21) == null ? "" : value2_array.GetValue(i, 21).ToString();



                                        // A pre-2017 date here drops only the mirrored row,
                                        // reported with the number 2. The purchase row above is
                                        // already in Zakup.
                                        if (dDataZakupu.Year < 2017)
                                        {
                                            object[] parametry1 = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + i.ToString(), 2 };
                                            delegatWalidacja.Method.Invoke(delegatWalidacja.Target, parametry1);
                                            continue;
                                        }
                                        // Looks up the header with the sixth argument set to true
                                        // and the label "Sprzedaz odwrotne". An empty result stops
                                        // the import with false.
                                        idDeklaracji = ZnajdzArkusz(sOddzial, dDataZakupu, Naglowek.Nadawca, sPeriod, true, true, "Sprzedaz odwrotne");
                                        if (idDeklaracji == "") return false;

                                        drZakup["IdNaglowka"] = Convert.ToInt32(idDeklaracji);
                                    }




                                    // Shares the counter with the sales branch. In a purchase
                                    // import it numbers only the mirrored rows.
                                    lpSprzedazy++;

                                    drZakup["LpSprzedazy"] = lpSprzedazy;

                                    // Column 4 is the buyer number of the mirrored row. A missing
                                    // or blank value triggers a warning and becomes "BRAK".
                                    if (value2_array.GetValue(i, 4) == null)
                                    {
                                        object[] parametry1 = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + i.ToString(), 1 };
                                        delegatWalidacja.Method.Invoke(delegatWalidacja.Target, parametry1);
                                    }
                                    if (value2_array.GetValue(i, 4) != null && value2_array.GetValue(i, 4).ToString().Trim() == "")
                                    {
                                        object[] parametry1 = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + i.ToString(), 1 };
                                        delegatWalidacja.Method.Invoke(delegatWalidacja.Target, parametry1);
                                    }




                                    drZakup["KodKrajuNadaniaTIN"] = BaseData.MapujKodKraju(value2_array.GetValue(i, 3) == null ? "" : value2_array.GetValue(i, 3).ToString());
                                    drZakup["NrKontrahenta"] = value2_array.GetValue(i, 4) == null ? "BRAK" : value2_array.GetValue(i, 4).ToString();
                                    if (drZakup["NrKontrahenta"]?.ToString()?.Trim() == "") drZakup["NrKontrahenta"] = "BRAK";
                                    drZakup["NazwaKontrahenta"] = value2_array.GetValue(i, 1) == null ? "" : value2_array.GetValue(i, 1).ToString();
                                    drZakup["DowodSprzedazy"] = value2_array.GetValue(i, 6) == null ? "" : value2_array.GetValue(i, 6).ToString();
                                    // Column 7 becomes the issue date and column 16 the sale date,
                                    // and empty cells become DBNull.
                                    drZakup["DataWystawienia"] = value2_array.GetValue(i, 7) == null ? DBNull.Value : value2_array.GetValue(i, 7);
                                    drZakup["DataSprzedazy"] = value2_array.GetValue(i, 16) == null ? DBNull.Value : value2_array.GetValue(i, 16);

                                    string sMPP1 = value2_array.GetValue(i, 26) == null ? "" : value2_array.GetValue(i, 26).ToString();

                                    if (sMPP1 == "Y")
                                        drZakup["MPP"] = true;

                                    string sRodzajDokumentu3 = value2_array.GetValue(i, 27) == null ? "" : value2_array.GetValue(i, 27).ToString();
                                    // Here only "MKS" maps to "MK", and "VAT_RR" is kept as it is.
                                    if (sRodzajDokumentu3 == "MKS")
                                        drZakup["TypDokumentu"] = "MK";
                                    if (sRodzajDokumentu3 == "VAT_RR")
                                        drZakup["TypDokumentu"] = "VAT_RR";


                                    // Column 28 equal to "InterCo" sets TP.
                                    string zaliczSprzedazZpasMarza = value2_array.GetValue(i, 28) == null ? "" : value2_array.GetValue(i, 28).ToString();
                                    if (zaliczSprzedazZpasMarza == "InterCo")
                                        drZakup["TP"] = true;




                                    // Column 29 uses the same code-to-GTU mapping as column 41 of
                                    // the sales sheet.
                                    string sGTU1 = value2_array.GetValue(i, 29) == null ? "" : value2_array.GetValue(i, 29).ToString();
                                    if (sGTU1 == "20")
                                        drZakup["GTU_12"] = true;
                                    if (sGTU1 == "21")
                                        drZakup["GTU_10"] = true;
                                    if (sGTU1 == "22")
                                        drZakup["GTU_13"] = true;
                                    if (sGTU1 == "23")
                                        drZakup["GTU_06"] = true;
                                    if (sGTU1 == "24")
                                        drZakup["GTU_03"] = true;
                                    if (sGTU1 == "25")
                                        drZakup["GTU_07"] = true;
                                    if (sGTU1 == "26")
                                        drZakup["GTU_02"] = true;
                                    if (sGTU1 == "27")
                                        drZakup["GTU_05"] = true;
                                    if (sGTU1 == "28")
                                        drZakup["GTU_01"] = true;
                                    if (sGTU1 == "29")
                                        drZakup["GTU_04"] = true;
                                    if (sGTU1 == "30")
                                        drZakup["GTU_11"] = true;
                                    if (sGTU1 == "31")
                                        drZakup["GTU_09"] = true;
                                    if (sGTU1 == "32")
                                        drZakup["GTU_08"] = true;


                                    // Column 44 may lie past the sheet's last column. The catch
                                    // then leaves the text "".
                                    string sKorektaPodstawyOpodt1 = "";
                                    try
                                    {
                                        sKorektaPodstawyOpodt1 = value2_array.GetValue(i, 44) == null ? "" : value2_array.GetValue(i, 44).ToString();
                                    }
                                    catch { }

                                    if (sKorektaPodstawyOpodt1 == "ZD")
                                        drZakup["KorektaPodstawyOpodt"] = true;


                                    // Uses dDataZakupu from this block, or the purchase row's
                                    // value when column 16 is empty.
                                    sOkres = BaseData.ZamienDateNaPeriod(dDataZakupu, sPeriod, sOddzial, false, "okres zgodny z Period");

                                    drZakup["Okres"] = sOkres;
                                    drZakup["Sciezka"] = sExcelFileName;


                                    // Q is column 17 and R is column 18, as in the sales sheet,
                                    // but the amounts come from columns 9 and 11.
                                    for (int j = 10; j < 36 + 1; j++) drZakup["K_" + j.ToString()] = 0;
                                    string sdrZakup_Q = value2_array.GetValue(i, 17) == null ? "" : value2_array.GetValue(i, 17).ToString();
                                    string sdrZakup_R = value2_array.GetValue(i, 18) == null ? "" : value2_array.GetValue(i, 18).ToString();

                                    drZakup["K_10"] = 0;
                                    drZakup["K_11"] = 0;
                                    drZakup["K_12"] = 0;
                                    drZakup["K_13"] = 0;
                                    drZakup["K_14"] = 0;
                                    drZakup["K_15"] = 0;
                                    drZakup["K_16"] = 0;
                                    drZakup["K_17"] = 0;
                                    drZakup["K_18"] = 0;
                                    drZakup["K_19"] = 0;
                                    drZakup["K_20"] = 0;
                                    if (sdrZakup_Q == "ZERO" & sdrZakup_R == "EUGS")
                                    {
                                        drZakup["K_21"] = Convert.ToDouble(value2_array.GetValue(i, 11));

                                    }
                                    drZakup["K_22"] = 0;
                                    // R picks a pair of columns: EUGP fills K_23/K_24, SASI fills
                                    // K_27/K_28, EUSP fills K_29/K_30 and DRCP fills K_34/K_35,
                                    // from columns 9 and 11. Example: R "DRCP", column 9 = 500 and
                                    // column 11 = 115 give K_34 = 500 and K_35 = 115 here, and
                                    // K_42 = 500 and K_43 = 115 on the purchase row.
                                    if (sdrZakup_R == "EUGP")
                                    {
                                        drZakup["K_23"] = Convert.ToDouble(value2_array.GetValue(i, 9));
                                    }
                                    if (sdrZakup_R == "EUGP")
                                    {
                                        drZakup["K_24"] = Convert.ToDouble(value2_array.GetValue(i, 11));
                                    }
                                    drZakup["K_25"] = 0;
                                    drZakup["K_26"] = 0;
                                    if (sdrZakup_R == "SASI")
                                    {
                                        drZakup["K_27"] = Convert.ToDouble(value2_array.GetValue(i, 9));
                                    }
                                    if (sdrZakup_R == "SASI")
                                    {
                                        drZakup["K_28"] = Convert.ToDouble(value2_array.GetValue(i, 11));
                                    }
                                    if (sdrZakup_R == "EUSP")
                                    {
                                        drZakup["K_29"] = Convert.ToDouble(value2_array.GetValue(i, 9));
                                    }
                                    if (sdrZakup_R == "EUSP")
                                    {
                                        drZakup["K_30"] = Convert.ToDouble(value2_array.GetValue(i, 11));
                                    }
                                    drZakup["K_31"] = 0;
                                    drZakup["K_32"] = 0;
                                    drZakup["K_33"] = 0;
                                    if (sdrZakup_R == "DRCP")
                                    {
                                        drZakup["K_34"] = Convert.ToDouble(value2_array.GetValue(i, 9));
                                    }
                                    if (sdrZakup_R == "DRCP")
                                    {
                                        drZakup["K_35"] = Convert.ToDouble(value2_array.GetValue(i, 11));
                                    }
                                    drZakup["K_36"] = 0;


                                    // The header renumbered here is iIdNaglowkaGlobal, the
                                    // purchase row's header set above. The renumbering
                                    // runs before the new row is added.
                                    Arkusz a = new Arkusz(tp_TypJPK);
                                    a.PrzeliczLP(iIdNaglowkaGlobal.ToString());
                                    a = null;

                                    // The mirrored row joins Sprzedaz only after the renumbering.
                                    _Ds.Tables["Sprzedaz"].Rows.Add(drZakup);
                                }
                                #endregion odwrotne obciążenie

                            }
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Unlike the sales branch, the message shows ex.ToString(), which includes the
                    // stack trace.
                    bKontynuuj = false;
                    MessageBox.Show("Podczas importu arkusza zakupowego napotkano błąd: " + ex.ToString());
                }
                finally
                {
                    frmWczytywanie.Close();
                }
                #endregion
            }

            // Still true unless a catch block or the missing-seller check cleared it.
            return bKontynuuj;
        }








    }
}
