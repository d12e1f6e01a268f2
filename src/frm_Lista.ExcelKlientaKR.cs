/*
 * Imports a JPK_KR ledger workbook into the form's DataSet. Both methods open the workbook
 * read-only in a hidden Excel instance, copy the second and third sheets into object arrays, close
 * Excel, and then build DataRows from fixed cell positions. Table schemas come from the database
 * through FillSchema, so column types and constraints match tbl_KR_Dziennik, tbl_KR_KontoZapis and
 * tbl_kr_ZOiS; Dziennik is only created or emptied here and gets no rows. Each non-blank journal
 * line from row 11 yields one DziennikCalosc row and one KontoZapis row, and each row from row 15
 * of the third sheet yields one ZOiS row. The two methods run the same steps on the same cells and
 * share _Ds, so the tables hold whatever the last run left there.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Reads journal lines from the second sheet and the account list from the third sheet into
        /// DziennikCalosc, KontoZapis and ZOiS. It returns false at once when ZnajdzArkusz gives an
        /// empty string, leaving any rows added so far in place. Exceptions inside the row loops
        /// are shown in a message box and also give false. A failure to open the file happens
        /// before the try block and propagates to the caller.
        /// </summary>
        public bool PrzepiszDaneZExcelaJPK_KR_TALRITIA(string sExcelFileName)
        {
            bool isReady = true;
            bool isTestowy = false;
            Delegate _DelegatWalidacja = BaseData.DelegatWalidacja;

            Excel.Application app = new Excel.Application();
            app.Visible = false;
            // The fourth argument opens the workbook read-only. Worksheets is 1-based, so indexes
            // 2 and 3 are the second and third sheets.
            Excel.Workbook excelbook = app.Workbooks.Open(sExcelFileName, Type.Missing, Type.Missing, true);
            Excel.Worksheet excelSheet3 = (Excel.Worksheet)excelbook.Worksheets[2];
            Excel.Worksheet excelSheet4 = (Excel.Worksheet)excelbook.Worksheets[3];

            Excel.Range range3 = excelSheet3.UsedRange;
            Excel.Range range4 = excelSheet4.UsedRange;
            // Value returns a 1-based object array over the used range, with null for empty cells
            // and boxed numbers or DateTime values for typed cells. Every read below works on
            // these copies, which is why Excel can be closed before the loops start.
            object[,] worksheetData = range3.Value[Type.Missing];
            object[,] worksheetData2 = range4.Value[Type.Missing];

            // Closing with false discards any changes, and Quit ends the Excel instance; the
            // arrays stay usable after this.
            excelbook.Close(false, Type.Missing, Type.Missing);
            app.Quit();

            i = 0;

            int lineCount = 0;
            string rp = "0";

            SlownikOkresow.Clear();

            // One adapter is reused for every FillSchema call, with only CommandText changed
            // between calls. FillSchema loads column layout and keys, not rows.
            SqlDataAdapter da2 = new SqlDataAdapter("", BaseData.CurrCnnStr);

            //przygotuj dataset pomocniczy do zasilania bazy
            // The table is built afresh on each import, so rows from the previous file never mix
            // with this one and the other layout's columns never carry over.
            if (_Ds.Tables["DziennikCalosc"] != null)
            {
                _Ds.Tables.Remove("DziennikCalosc");
            }
            // The join condition 1 = 0 never matches, so FillSchema takes only the column
            // layout of the joined journal and posting tables. This yields a table that holds
            // both journal fields and the debit and credit amounts per journal line, with no data
            // loaded.
            da2.SelectCommand.CommandText = "select kz.KwotaWinien ,kz.KwotaMa, kz.nrZapisu, d.*,d.NrZapisuDziennika as NrZapisuDziennikaIDocNumber   from tbl_KR_Dziennik D inner join tbl_KR_KontoZapis kz on 1 = 0";

            da2.FillSchema(_Ds, SchemaType.Source, "DziennikCalosc");

            // Dziennik, KontoZapis and ZOiS are created from the database schema only on the first
            // import. Later imports keep the schema and drop the rows, so each run starts with
            // empty tables whichever method created them.
            if (_Ds.Tables["Dziennik"] == null)
            {
                da2.SelectCommand.CommandText = "select * from tbl_kr_Dziennik";
                da2.FillSchema(_Ds, SchemaType.Source, "Dziennik");
            }
            else
            {
                _Ds.Tables["Dziennik"].Rows.Clear();
            }

            if (_Ds.Tables["KontoZapis"] == null)
            {
                da2.SelectCommand.CommandText = "select * from dbo.tbl_kr_KontoZapis ";
                da2.FillSchema(_Ds, SchemaType.Source, "KontoZapis");
            }
            else
            {
                _Ds.Tables["KontoZapis"].Rows.Clear();
            }

            if (_Ds.Tables["ZOiS"] == null)
            {
                da2.SelectCommand.CommandText = "select * from dbo.tbl_kr_ZOiS";
                da2.FillSchema(_Ds, SchemaType.Source, "ZOiS");
            }
            else
            {
                _Ds.Tables["ZOiS"].Rows.Clear();
            }

            // GetLength(0) is the row count of the used range, and the array is 1-based, so adding
            // one lets the < test reach the last row. For example, a used range of 50 rows gives
            // lineMax 51 and journal rows 11 to 50.
            int lineMax = worksheetData.GetLength(0) + 1;
            int lineMax1 = worksheetData2.GetLength(0) + 1;
            DateTime currVatDeclPeriod;
            try
            {
                // Rows above 11 are not imported as lines. Of those rows, only rows 3 and 4 of
                // column 1 are read, as period and year values.
                for (lineCount = 11; lineCount < lineMax; lineCount++)
                {
                    // A row is skipped only when columns 26, 5, 27 and 7 are all empty. A row with
                    // any one of them set is imported even if its amounts are empty, and those
                    // amounts then become 0.
                    if (((worksheetData.GetValue(lineCount, 26) == null) && (worksheetData.GetValue(lineCount, 5) == null) && (worksheetData.GetValue(lineCount, 27) == null)) && (worksheetData.GetValue(lineCount, 7) == null))
                    {
                       continue;
                    }
                    // Period and year are re-read from the two header cells on every row, with
                    // their label text stripped. A cell reading GL Period From = 4 leaves 4. The
                    // year Replace leaves a leading space, which Convert.ToInt32 accepts. The
                    // month must be 1 to 12, or new DateTime throws and the catch ends the import
                    // with false.
                    string Okres = worksheetData.GetValue(4, 1) == null ? "" : worksheetData.GetValue(4, 1).ToString().Replace("GL Period From = ","");
                    string Rok = worksheetData.GetValue(3, 1) == null ? "" : worksheetData.GetValue(3, 1).ToString().Replace("Fiscal Year =", "");
                    DateTime aDate = new DateTime(Convert.ToInt32(Rok), Convert.ToInt32(Okres), 1);

                    // zidentyfikuj okres
                    if (Naglowek.Okres.Substring(5) == "I")
                        iOkres = 1;
                    // These tests map the Roman numeral that follows the first five characters of
                    // Naglowek.Okres to a month number; for example, a tail of IX gives 9. Whole
                    // strings are compared, so at most one test matches. If none does, iOkres
                    // keeps the value it already held. An Okres shorter than five characters makes
                    // Substring throw.
                    if (Naglowek.Okres.Substring(5) == "II")
                        iOkres = 2;
                    if (Naglowek.Okres.Substring(5) == "III")
                        iOkres = 3;
                    if (Naglowek.Okres.Substring(5) == "IV")
                        iOkres = 4;
                    if (Naglowek.Okres.Substring(5) == "V")
                        iOkres = 5;
                    if (Naglowek.Okres.Substring(5) == "VI")
                        iOkres = 6;
                    if (Naglowek.Okres.Substring(5) == "VII")
                        iOkres = 7;
                    if (Naglowek.Okres.Substring(5) == "VIII")
                        iOkres = 8;
                    if (Naglowek.Okres.Substring(5) == "IX")
                        iOkres = 9;
                    if (Naglowek.Okres.Substring(5) == "X")
                        iOkres = 10;
                    if (Naglowek.Okres.Substring(5) == "XI")
                        iOkres = 11;
                    if (Naglowek.Okres.Substring(5) == "XII")
                        iOkres = 12;
                    
                    DateTime VatDeclarationCurrDate = Convert.ToDateTime(System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Year.ToString());

                    // ZnajdzArkusz is called on every imported row with arguments built from
                    // iOkres and Naglowek, not from the Excel cells, so each call in one run gets
                    // the same values. The month-year text is parsed with the current culture. The
                    // returned string becomes IdNaglowka on the rows of all three tables.
                    rp = ZnajdzArkusz(iOkres.ToString(), Convert.ToDateTime(iOkres.ToString() + "-" + Naglowek.Rok), Naglowek.Nadawca, Naglowek.Rok, true, false, "okres zgodny z Vat Declaration Date");
                    // An empty result ends the import with false and no message. Because this
                    // return sits inside the try block, the catch does not run, and rows already
                    // added stay in the tables.
                    if (rp == "")
                        return false;

                    // DziennikCalosc gets one row per imported sheet line, combining the journal
                    // fields with that line's debit and credit amounts.
                    System.Data.DataRow drow2 = _Ds.Tables["DziennikCalosc"].NewRow(); // Dziennik przechowuje unikalne zapisy

                    drow2["IdNaglowka"] = Convert.ToInt32(rp);
                    // Lp numbers follow the sheet row, not a running count. Row 11 gives 1, and if
                    // row 12 is skipped, row 13 gives 3, so gaps appear where blank rows were
                    // passed over.
                    drow2["LpZapisuDziennika"] = lineCount - 10;
                    drow2["NrZapisuDziennika"] = worksheetData.GetValue(lineCount, 3) == null ? "" : worksheetData.GetValue(lineCount, 3).ToString();
                    // The combined number is column 3 followed directly by column 5 with no
                    // separator; for example, 12 and FV7 give 12FV7. A missing part contributes an
                    // empty string.
                    drow2["NrZapisuDziennikaIDocNumber"] = (worksheetData.GetValue(lineCount, 3) == null ? "" : worksheetData.GetValue(lineCount, 3).ToString()) + (worksheetData.GetValue(lineCount, 5)==null ? "" : worksheetData.GetValue(lineCount, 5).ToString());
                    drow2["OpisDziennika"] = worksheetData.GetValue(lineCount, 26) == null ? "" : worksheetData.GetValue(lineCount, 26).ToString();
                    drow2["NrDowoduKsiegowego"] = worksheetData.GetValue(lineCount, 5) == null ? "" : worksheetData.GetValue(lineCount, 5).ToString();
                    drow2["RodzajDowodu"] = worksheetData.GetValue(lineCount, 27) == null ? "" : worksheetData.GetValue(lineCount, 27).ToString();
                    // Dates go through ToString and Convert.ToDateTime in the current culture, so
                    // a DateTime cell is turned into text and parsed back. A text cell must hold a
                    // date in that culture, or the catch ends the import. An empty cell stores
                    // DBNull.
                    drow2["DataOperacji"] = worksheetData.GetValue(lineCount, 7) == null ? DBNull.Value : (object)Convert.ToDateTime(worksheetData.GetValue(lineCount, 7).ToString());
                    drow2["DataDowodu"] = worksheetData.GetValue(lineCount, 28) == null ? DBNull.Value : (object)Convert.ToDateTime(worksheetData.GetValue(lineCount, 28).ToString());
                    drow2["DataKsiegowania"] = worksheetData.GetValue(lineCount, 8) == null ? DBNull.Value : (object)Convert.ToDateTime(worksheetData.GetValue(lineCount, 8).ToString());
                    drow2["KodOperatora"] = worksheetData.GetValue(lineCount, 9) == null ? "-" : worksheetData.GetValue(lineCount, 9).ToString();
                    drow2["OpisOperacji"] = worksheetData.GetValue(lineCount, 4) == null ? "-" : worksheetData.GetValue(lineCount, 4).ToString();
                    // Here the debit and credit amounts are forced to decimal. The KontoZapis amounts
                    // below are stored as the raw cell object, and the column type then decides how
                    // they convert.
                    drow2["KwotaWinien"] = worksheetData.GetValue(lineCount, 15) == null ? 0.0M : Convert.ToDecimal(worksheetData.GetValue(lineCount, 15));
                    drow2["KwotaMa"] = worksheetData.GetValue(lineCount, 18) == null ? 0.0M : Convert.ToDecimal(worksheetData.GetValue(lineCount, 18));
                    _Ds.Tables["DziennikCalosc"].Rows.Add(drow2);

                    // The drow2 variable is reused for the KontoZapis row. The DziennikCalosc row
                    // was already added, so reassigning the variable leaves that table unchanged.
                    drow2 = _Ds.Tables["KontoZapis"].NewRow();


                    drow2["IdNaglowka"] = Convert.ToInt32(rp);
                    drow2["LpZapisu"] = lineCount - 10;
                    drow2["NrZapisu"] = worksheetData.GetValue(lineCount, 3) == null ? "" : worksheetData.GetValue(lineCount, 3).ToString();
                    // Commas and spaces in the account code both become dashes, so 100,01 A
                    // becomes 100-01-A, and a missing code becomes a single dash. The credit
                    // account in column 12 gets the same treatment.
                    drow2["KodKontaWinien"] = (worksheetData.GetValue(lineCount, 11) == null ? "-" : worksheetData.GetValue(lineCount, 11).ToString().Replace(",", "-").Replace(" ", "-"));
                    // (object)0 is a boxed int. When the row is assigned, the KontoZapis column
                    // type converts it, and also converts raw cell values such as doubles; a value
                    // it cannot convert throws into the catch.
                    drow2["KwotaWinien"] = worksheetData.GetValue(lineCount, 15) == null ? (object)0 : worksheetData.GetValue(lineCount, 15);
                    drow2["KwotaWinienWaluta"] = worksheetData.GetValue(lineCount, 16) == null ? (object)0 : worksheetData.GetValue(lineCount, 16);
                    // Only the debit currency code has dots replaced by commas. The credit
                    // currency code from column 20 is copied as it is.
                    drow2["KodWalutyWinien"] = worksheetData.GetValue(lineCount, 17) == null ? "" : worksheetData.GetValue(lineCount, 17).ToString().Replace(".", ",");
                    // Both the debit and credit descriptions are filled from column 13.
                    drow2["OpisZapisuWinien"] = worksheetData.GetValue(lineCount, 13) == null ? "" : worksheetData.GetValue(lineCount, 13).ToString();



                    drow2["KodKontaMa"] = (worksheetData.GetValue(lineCount, 12) == null ? "-" : worksheetData.GetValue(lineCount, 12).ToString().Replace(",", "-").Replace(" ", "-"));
                    drow2["KwotaMa"] = worksheetData.GetValue(lineCount, 18) == null ? (object)0 : worksheetData.GetValue(lineCount, 18);
                    drow2["KwotaMaWaluta"] = worksheetData.GetValue(lineCount, 19) == null ? (object)0 : worksheetData.GetValue(lineCount, 19);
                    drow2["KodWalutyMa"] = worksheetData.GetValue(lineCount, 20) == null ? "" : worksheetData.GetValue(lineCount, 20).ToString();
                    drow2["OpisZapisuMA"] = worksheetData.GetValue(lineCount, 13) == null ? "" : worksheetData.GetValue(lineCount, 13).ToString();


                    _Ds.Tables["KontoZapis"].Rows.Add(drow2);
                }

                // The account list on the third sheet starts at row 15 and runs to the last row of
                // its used range with no blank-row test. Every row, including empty ones, becomes
                // a ZOiS row with empty texts and zero amounts.
                for (int lineCount2 = 15; lineCount2 < lineMax1; lineCount2++)
                {
                    System.Data.DataRow drow3 = _Ds.Tables["ZOiS"].NewRow();

                    // rp here is the value left by the last journal row's ZnajdzArkusz call. If no
                    // journal row was imported, it is still 0, so the ZOiS rows get IdNaglowka 0.
                    drow3["IdNaglowka"] = Convert.ToInt32(rp);
                    // Only commas become dashes here, so 100,01 A becomes 100-01 A. In the journal
                    // account codes, spaces also become dashes.
                    drow3["KodKonta"] = worksheetData2.GetValue(lineCount2, 1) == null ? "" : worksheetData2.GetValue(lineCount2, 1).ToString().Replace(",", "-");
                    drow3["OpisKonta"] = worksheetData2.GetValue(lineCount2, 2) == null ? "" : worksheetData2.GetValue(lineCount2, 2).ToString();
                    drow3["TypKonta"] = worksheetData2.GetValue(lineCount2, 11) == null ? "" : worksheetData2.GetValue(lineCount2, 11).ToString();
                    drow3["KodZespolu"] = worksheetData2.GetValue(lineCount2, 12) == null ? "" : worksheetData2.GetValue(lineCount2, 12).ToString();
                    drow3["OpisZespolu"] = worksheetData2.GetValue(lineCount2, 13) == null ? "" : worksheetData2.GetValue(lineCount2, 13).ToString();
                    drow3["KodKategorii"] = worksheetData2.GetValue(lineCount2, 14) == null ? "" : worksheetData2.GetValue(lineCount2, 14).ToString();
                    drow3["OpisKategorii"] = worksheetData2.GetValue(lineCount2, 15) == null ? "" : worksheetData2.GetValue(lineCount2, 15).ToString();
                    drow3["KodPodkategorii"] = "Pole opcjonalne";
                    drow3["OpisPodkategorii"] = "Pole opcjonalne";
                    // The eight amount columns, 3 to 10, are stored in pairs, Winien then Ma, as
                    // raw cell values converted by the ZOiS column types; an empty cell becomes 0.
                    drow3["BilansOtwarciaWinien"] = worksheetData2.GetValue(lineCount2, 3) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 3);
                    drow3["BilansOtwarciaMa"] = worksheetData2.GetValue(lineCount2, 4) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 4);
                    drow3["ObrotyWinien"] = worksheetData2.GetValue(lineCount2, 5) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 5);
                    drow3["ObrotyMa"] = worksheetData2.GetValue(lineCount2, 6) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 6);
                    drow3["ObrotyWinienNarast"] = worksheetData2.GetValue(lineCount2, 7) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 7);
                    drow3["ObrotyMaNarast"] = worksheetData2.GetValue(lineCount2, 8) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 8);
                    drow3["SaldoWinien"] = worksheetData2.GetValue(lineCount2, 9) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 9);
                    drow3["SaldoMa"] = worksheetData2.GetValue(lineCount2, 10) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 10);

                    _Ds.Tables["ZOiS"].Rows.Add(drow3);

                }
            }
            catch (Exception ex)
            {
                // Any exception in either loop, such as an unreadable date, a bad header value or
                // an amount the column rejects, ends the import here. Rows added before the
                // failure remain in the tables.
                isReady = false;
                MessageBox.Show("Podczas importu arkusza napotkano błąd: " + ex.Message);
            }
            // The result is true only when both loops run to the end of their sheets.
            return isReady;
        }
    
        /// <summary>
        /// This works like PrzepiszDaneZExcelaJPK_KR_TALRITIA with the same sheet layout, except
        /// that DziennikCalosc also carries the credit amount KwotaMa from column 18. The two
        /// methods must be kept in step when the workbook layout changes.
        /// </summary>
        public bool PrzepiszDaneZExcelaJPK_KR_CBRECOS(string sExcelFileName)
        {
            // Every step below matches PrzepiszDaneZExcelaJPK_KR_TALRITIA on the same cells, so
            // row numbering, defaults and failure paths behave the same. In both methods,
            // DziennikCalosc takes KwotaWinien from column 15 and KwotaMa from column 18.
            bool isReady = true;
            bool isTestowy = false;
            Delegate _DelegatWalidacja = BaseData.DelegatWalidacja;

            Excel.Application app = new Excel.Application();
            app.Visible = false;
            Excel.Workbook excelbook = app.Workbooks.Open(sExcelFileName, Type.Missing, Type.Missing, true);
            Excel.Worksheet excelSheet3 = (Excel.Worksheet)excelbook.Worksheets[2]; //arkusz
            Excel.Worksheet excelSheet4 = (Excel.Worksheet)excelbook.Worksheets[3]; //ZOiS

            Excel.Range range3 = excelSheet3.UsedRange;
            Excel.Range range4 = excelSheet4.UsedRange;
            object[,] worksheetData = range3.Value[Type.Missing];
            object[,] worksheetData2 = range4.Value[Type.Missing];

            // Excel is closed before any row is built, so an error in the loops below does not
            // leave the workbook open in this instance.
            excelbook.Close(false, Type.Missing, Type.Missing);
            app.Quit();

            i = 0;

            int lineCount = 0;
            string rp = "0";

            SlownikOkresow.Clear();

            SqlDataAdapter da2 = new SqlDataAdapter("", BaseData.CurrCnnStr);

            //przygotuj dataset pomocniczy do zasilania bazy
            // The table is built afresh on each import, with KwotaMa in the empty-join schema.
            if (_Ds.Tables["DziennikCalosc"] != null)
            {
                _Ds.Tables.Remove("DziennikCalosc");
            }
            // The 1 = 0 join yields column layout only. The alias adds NrZapisuDziennikaIDocNumber
            // beside NrZapisuDziennika, and the loop fills it with the combined number.
            da2.SelectCommand.CommandText = "select kz.KwotaWinien ,kz.KwotaMa, kz.nrZapisu, d.*,d.NrZapisuDziennika as NrZapisuDziennikaIDocNumber   from tbl_KR_Dziennik D inner join tbl_KR_KontoZapis kz on 1 = 0";

            da2.FillSchema(_Ds, SchemaType.Source, "DziennikCalosc");

            if (_Ds.Tables["Dziennik"] == null)
            {
                da2.SelectCommand.CommandText = "select * from tbl_kr_Dziennik";
                da2.FillSchema(_Ds, SchemaType.Source, "Dziennik");
            }
            else
            {
                _Ds.Tables["Dziennik"].Rows.Clear();
            }

            if (_Ds.Tables["KontoZapis"] == null)
            {
                da2.SelectCommand.CommandText = "select * from dbo.tbl_kr_KontoZapis ";
                da2.FillSchema(_Ds, SchemaType.Source, "KontoZapis");
            }
            else
            {
                _Ds.Tables["KontoZapis"].Rows.Clear();
            }

            if (_Ds.Tables["ZOiS"] == null)
            {
                da2.SelectCommand.CommandText = "select * from dbo.tbl_kr_ZOiS";
                da2.FillSchema(_Ds, SchemaType.Source, "ZOiS");
            }
            else
            {
                _Ds.Tables["ZOiS"].Rows.Clear();
            }

            // The +1 bounds let the < tests include the last used row of each sheet.
            int lineMax = worksheetData.GetLength(0) + 1;
            int lineMax1 = worksheetData2.GetLength(0) + 1;
            DateTime currVatDeclPeriod;
            try
            {
                // Journal lines are read from row 11 and ZOiS rows from row 15, each to the end of
                // its own sheet's used range.
                for (lineCount = 11; lineCount < lineMax; lineCount++)
                {
                    // The four-column blank test is the only row filter, so a row that has only
                    // amounts filled in is skipped.
                    if (((worksheetData.GetValue(lineCount, 26) == null) && (worksheetData.GetValue(lineCount, 5) == null) && (worksheetData.GetValue(lineCount, 27) == null)) && (worksheetData.GetValue(lineCount, 7) == null))
                    {
                        continue;
                    }
                    // An empty header cell gives an empty string, and a cell without the exact
                    // label text leaves extra characters. Convert.ToInt32 throws on either, and
                    // the catch returns false.
                    string Okres = worksheetData.GetValue(4, 1) == null ? "" : worksheetData.GetValue(4, 1).ToString().Replace("GL Period From = ", "");
                    string Rok = worksheetData.GetValue(3, 1) == null ? "" : worksheetData.GetValue(3, 1).ToString().Replace("Fiscal Year =", "");
                    DateTime aDate = new DateTime(Convert.ToInt32(Rok), Convert.ToInt32(Okres), 1);

                    // zidentyfikuj okres
                    if (Naglowek.Okres.Substring(5) == "I")
                        iOkres = 1;
                    // If Naglowek.Okres ends in none of the twelve numerals, ZnajdzArkusz is
                    // called with the iOkres left from earlier.
                    if (Naglowek.Okres.Substring(5) == "II")
                        iOkres = 2;
                    if (Naglowek.Okres.Substring(5) == "III")
                        iOkres = 3;
                    if (Naglowek.Okres.Substring(5) == "IV")
                        iOkres = 4;
                    if (Naglowek.Okres.Substring(5) == "V")
                        iOkres = 5;
                    if (Naglowek.Okres.Substring(5) == "VI")
                        iOkres = 6;
                    if (Naglowek.Okres.Substring(5) == "VII")
                        iOkres = 7;
                    if (Naglowek.Okres.Substring(5) == "VIII")
                        iOkres = 8;
                    if (Naglowek.Okres.Substring(5) == "IX")
                        iOkres = 9;
                    if (Naglowek.Okres.Substring(5) == "X")
                        iOkres = 10;
                    if (Naglowek.Okres.Substring(5) == "XI")
                        iOkres = 11;
                    if (Naglowek.Okres.Substring(5) == "XII")
                        iOkres = 12;

                    DateTime VatDeclarationCurrDate = Convert.ToDateTime(System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Year.ToString());

                    rp = ZnajdzArkusz(iOkres.ToString(), Convert.ToDateTime(iOkres.ToString() + "-" + Naglowek.Rok), Naglowek.Nadawca, Naglowek.Rok, true, false, "okres zgodny z Vat Declaration Date");
                    // An empty id aborts without a message box, unlike failures that reach the
                    // catch below.
                    if (rp == "")
                        return false;

                    System.Data.DataRow drow2 = _Ds.Tables["DziennikCalosc"].NewRow(); // Dziennik przechowuje unikalne zapisy

                    // Convert.ToInt32 throws if ZnajdzArkusz returns text that is not a number,
                    // and the catch then reports it.
                    drow2["IdNaglowka"] = Convert.ToInt32(rp);
                    drow2["LpZapisuDziennika"] = lineCount - 10;
                    drow2["NrZapisuDziennika"] = worksheetData.GetValue(lineCount, 3) == null ? "" : worksheetData.GetValue(lineCount, 3).ToString();
                    drow2["NrZapisuDziennikaIDocNumber"] = (worksheetData.GetValue(lineCount, 3) == null ? "" : worksheetData.GetValue(lineCount, 3).ToString()) + (worksheetData.GetValue(lineCount, 5) == null ? "" : worksheetData.GetValue(lineCount, 5).ToString());
                    drow2["OpisDziennika"] = worksheetData.GetValue(lineCount, 26) == null ? "" : worksheetData.GetValue(lineCount, 26).ToString();
                    drow2["NrDowoduKsiegowego"] = worksheetData.GetValue(lineCount, 5) == null ? "" : worksheetData.GetValue(lineCount, 5).ToString();
                    drow2["RodzajDowodu"] = worksheetData.GetValue(lineCount, 27) == null ? "" : worksheetData.GetValue(lineCount, 27).ToString();
                    drow2["DataOperacji"] = worksheetData.GetValue(lineCount, 7) == null ? DBNull.Value : (object)Convert.ToDateTime(worksheetData.GetValue(lineCount, 7).ToString());
                    drow2["DataDowodu"] = worksheetData.GetValue(lineCount, 28) == null ? DBNull.Value : (object)Convert.ToDateTime(worksheetData.GetValue(lineCount, 28).ToString());
                    drow2["DataKsiegowania"] = worksheetData.GetValue(lineCount, 8) == null ? DBNull.Value : (object)Convert.ToDateTime(worksheetData.GetValue(lineCount, 8).ToString());
                    drow2["KodOperatora"] = worksheetData.GetValue(lineCount, 9) == null ? "-" : worksheetData.GetValue(lineCount, 9).ToString();
                    drow2["OpisOperacji"] = worksheetData.GetValue(lineCount, 4) == null ? "-" : worksheetData.GetValue(lineCount, 4).ToString();
                    // DziennikCalosc converts amounts with Convert.ToDecimal here. A text amount
                    // it cannot read fails on this line, not at column assignment as in
                    // KontoZapis.
                    drow2["KwotaWinien"] = worksheetData.GetValue(lineCount, 15) == null ? 0.0M : Convert.ToDecimal(worksheetData.GetValue(lineCount, 15));
                    drow2["KwotaMa"] = worksheetData.GetValue(lineCount, 18) == null ? 0.0M : Convert.ToDecimal(worksheetData.GetValue(lineCount, 18));
                    _Ds.Tables["DziennikCalosc"].Rows.Add(drow2);

                    drow2 = _Ds.Tables["KontoZapis"].NewRow();


                    drow2["IdNaglowka"] = Convert.ToInt32(rp);
                    drow2["LpZapisu"] = lineCount - 10;
                    drow2["NrZapisu"] = worksheetData.GetValue(lineCount, 3) == null ? "" : worksheetData.GetValue(lineCount, 3).ToString();
                    // Journal account codes on both sides turn commas and spaces into dashes; ZOiS
                    // codes below get only the comma replacement.
                    drow2["KodKontaWinien"] = (worksheetData.GetValue(lineCount, 11) == null ? "-" : worksheetData.GetValue(lineCount, 11).ToString().Replace(",", "-").Replace(" ", "-"));
                    drow2["KwotaWinien"] = worksheetData.GetValue(lineCount, 15) == null ? (object)0 : worksheetData.GetValue(lineCount, 15);
                    drow2["KwotaWinienWaluta"] = worksheetData.GetValue(lineCount, 16) == null ? (object)0 : worksheetData.GetValue(lineCount, 16);
                    drow2["KodWalutyWinien"] = worksheetData.GetValue(lineCount, 17) == null ? "" : worksheetData.GetValue(lineCount, 17).ToString().Replace(".", ",");
                    drow2["OpisZapisuWinien"] = worksheetData.GetValue(lineCount, 13) == null ? "" : worksheetData.GetValue(lineCount, 13).ToString();



                    drow2["KodKontaMa"] = (worksheetData.GetValue(lineCount, 12) == null ? "-" : worksheetData.GetValue(lineCount, 12).ToString().Replace(",", "-").Replace(" ", "-"));
                    drow2["KwotaMa"] = worksheetData.GetValue(lineCount, 18) == null ? (object)0 : worksheetData.GetValue(lineCount, 18);
                    drow2["KwotaMaWaluta"] = worksheetData.GetValue(lineCount, 19) == null ? (object)0 : worksheetData.GetValue(lineCount, 19);
                    drow2["KodWalutyMa"] = worksheetData.GetValue(lineCount, 20) == null ? "" : worksheetData.GetValue(lineCount, 20).ToString();
                    drow2["OpisZapisuMA"] = worksheetData.GetValue(lineCount, 13) == null ? "" : worksheetData.GetValue(lineCount, 13).ToString();


                    _Ds.Tables["KontoZapis"].Rows.Add(drow2);
                }

                // ZOiS rows are added even when no journal line was imported, and they then carry
                // IdNaglowka 0 from the initial rp.
                for (int lineCount2 = 15; lineCount2 < lineMax1; lineCount2++)
                {
                    System.Data.DataRow drow3 = _Ds.Tables["ZOiS"].NewRow();

                    drow3["IdNaglowka"] = Convert.ToInt32(rp);
                    drow3["KodKonta"] = worksheetData2.GetValue(lineCount2, 1) == null ? "" : worksheetData2.GetValue(lineCount2, 1).ToString().Replace(",", "-");
                    drow3["OpisKonta"] = worksheetData2.GetValue(lineCount2, 2) == null ? "" : worksheetData2.GetValue(lineCount2, 2).ToString();
                    drow3["TypKonta"] = worksheetData2.GetValue(lineCount2, 11) == null ? "" : worksheetData2.GetValue(lineCount2, 11).ToString();
                    drow3["KodZespolu"] = worksheetData2.GetValue(lineCount2, 12) == null ? "" : worksheetData2.GetValue(lineCount2, 12).ToString();
                    drow3["OpisZespolu"] = worksheetData2.GetValue(lineCount2, 13) == null ? "" : worksheetData2.GetValue(lineCount2, 13).ToString();
                    drow3["KodKategorii"] = worksheetData2.GetValue(lineCount2, 14) == null ? "" : worksheetData2.GetValue(lineCount2, 14).ToString();
                    drow3["OpisKategorii"] = worksheetData2.GetValue(lineCount2, 15) == null ? "" : worksheetData2.GetValue(lineCount2, 15).ToString();
                    drow3["KodPodkategorii"] = "Pole opcjonalne";
                    drow3["OpisPodkategorii"] = "Pole opcjonalne";
                    drow3["BilansOtwarciaWinien"] = worksheetData2.GetValue(lineCount2, 3) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 3);
                    drow3["BilansOtwarciaMa"] = worksheetData2.GetValue(lineCount2, 4) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 4);
                    drow3["ObrotyWinien"] = worksheetData2.GetValue(lineCount2, 5) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 5);
                    drow3["ObrotyMa"] = worksheetData2.GetValue(lineCount2, 6) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 6);
                    drow3["ObrotyWinienNarast"] = worksheetData2.GetValue(lineCount2, 7) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 7);
                    drow3["ObrotyMaNarast"] = worksheetData2.GetValue(lineCount2, 8) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 8);
                    drow3["SaldoWinien"] = worksheetData2.GetValue(lineCount2, 9) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 9);
                    drow3["SaldoMa"] = worksheetData2.GetValue(lineCount2, 10) == null ? (object)0 : worksheetData2.GetValue(lineCount2, 10);

                    _Ds.Tables["ZOiS"].Rows.Add(drow3);

                }
            }
            catch (Exception ex)
            {
                // The message shows only ex.Message. No rows are removed, so after false the
                // tables hold a partial import.
                isReady = false;
                MessageBox.Show("Podczas importu arkusza napotkano błąd: " + ex.Message);
            }
            return isReady;
        }
    }
}
