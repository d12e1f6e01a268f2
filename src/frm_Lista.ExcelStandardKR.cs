/*
 * Imports a four-sheet Excel workbook into in-memory tables and decides which header record each
 * imported row belongs to. PrzepiszDaneZExcelaStandard_JPK_KR reads header fields from the first
 * sheet into Naglowek and Podmiot. It then copies the rows of the other three sheets into the
 * Dziennik, KontoZapis and ZOIS tables of _Ds, tagging each row with an id from ZnajdzArkusz.
 * ZnajdzArkusz builds a period key with a Roman-numeral month and looks it up in the
 * SlownikOkresow cache or the database; it may ask the user to clear or correct an existing
 * header, or else it adds a new one. The cache is cleared at the start of each import, and once a
 * positive id is cached, later rows for that period reuse it without querying or prompting again.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using MAPRegon;

namespace JPK
{
    public partial class frm_Lista
    {
        #region Methods

        /// <summary>
        /// Returns true only if none of the three row-sheet loops throws. It returns false at once
        /// when ZnajdzArkusz yields an empty string, and rows already added stay in the tables.
        /// Worksheets are taken by position 1 to 4, so the order of sheets in the workbook matters,
        /// not their names.
        /// </summary>
        public bool PrzepiszDaneZExcelaStandard_JPK_KR(string sExcelFileName)
        {
            bool b = true;
            // Validation callback from BaseData. It is invoked by reflection below with a message
            // and the value 1 whenever a row is skipped.
            Delegate del = BaseData.DelegatWalidacja;
            // Excel is started hidden, and the workbook is opened read-only through the fourth
            // Open argument. All cell data is copied into arrays before the workbook is closed
            // without saving and Excel quits, so the rest of the method works on plain object
            // arrays.
            var exApp = new Microsoft.Office.Interop.Excel.Application();
            exApp.Visible = false;
            var exWorkbook = 
                exApp.Workbooks.Open(sExcelFileName, Type.Missing, Type.Missing, true);
            Microsoft.Office.Interop.Excel.Worksheet 
                exWorksheet1 = exWorkbook.Worksheets[1]; //naglowek
            Microsoft.Office.Interop.Excel.Worksheet 
                exWorksheet2 = exWorkbook.Worksheets[2]; // Dziennik
            Microsoft.Office.Interop.Excel.Worksheet 
                exWorksheet3 = exWorkbook.Worksheets[3]; // KontoZapis
            Microsoft.Office.Interop.Excel.Worksheet 
                exWorksheet4 = exWorkbook.Worksheets[4]; // Zois
            // UsedRange.Value gives a 1-based two-dimensional array indexed [row, column] relative
            // to the used range. The fixed cell positions used below therefore count from the
            // first used cell, not from A1 as such.
            Microsoft.Office.Interop.Excel.Range rg1 = 
                exWorksheet1.UsedRange;
            Microsoft.Office.Interop.Excel.Range rg2 = 
                exWorksheet2.UsedRange;
            Microsoft.Office.Interop.Excel.Range rg3 = 
                exWorksheet3.UsedRange;
            Microsoft.Office.Interop.Excel.Range rg4 = 
                exWorksheet4.UsedRange;
            object[,] arrData1 = rg1.Value;
            object[,] arrData2 = rg2.Value;
            object[,] arrData3 = rg3.Value;
            object[,] arrData4 = rg4.Value;
            exWorkbook.Close(false);
            exApp.Quit();
            i = 0;
            int irecnt;
            int irecnt2;
            int irecnt3;
            string idNaglowka ="0";
            // Period-to-header-id cache used by ZnajdzArkusz. Clearing it here makes every import
            // resolve its periods afresh against the database.
            SlownikOkresow.Clear();
            // A single adapter with an empty command is reused, and its command text is switched
            // before each FillSchema call.
            SqlDataAdapter sda1 = 
                new SqlDataAdapter("", BaseData.CurrCnnStr);
            // On first use, each table is created in _Ds with the schema of the matching database
            // table (columns, types, keys) but no data. On later imports only its rows are
            // cleared, so rows from an earlier import do not mix with the new ones.
            if (_Ds.Tables["Dziennik"] == null)
            {
                sda1.SelectCommand.CommandText = "select * from dbo.tbl_kr_Dziennik";
                sda1.FillSchema(_Ds, SchemaType.Source, "Dziennik");
            }
            else
            {
                _Ds.Tables["Dziennik"].Rows.Clear();
            }
            if (_Ds.Tables["KontoZapis"] == null)
            {
                sda1.SelectCommand.CommandText = "select * from dbo.tbl_kr_KontoZapis";
                sda1.FillSchema(_Ds, SchemaType.Source, "KontoZapis");
            }
            else
            {
                _Ds.Tables["KontoZapis"].Rows.Clear();
            }
            if (_Ds.Tables["ZOIS"] == null)
            {
                sda1.SelectCommand.CommandText = "select * from dbo.tbl_kr_ZOIS";
                sda1.FillSchema(_Ds, SchemaType.Source, "ZOIS");
            }
            else
            {
                _Ds.Tables["ZOIS"].Rows.Clear();
            }
            MAP_Regon oRegon = new MAP_Regon();
            // Header fields come from fixed cells of the first sheet: row 3 holds the declaration
            // fields and row 7 the entity fields. Empty cells become empty strings, and every
            // value is stored as text.
            Naglowek.KodUrzedu = (arrData1.GetValue(3, 8) == null) ? "" : arrData1.GetValue(3, 8).ToString();
            Naglowek.DataOd = (arrData1.GetValue(3, 5) == null) ? "" : arrData1.GetValue(3, 5).ToString();
            Naglowek.DataDo = (arrData1.GetValue(3, 6) == null) ? "" : arrData1.GetValue(3, 6).ToString();
            Naglowek.Oddzial = (arrData1.GetValue(7, 13) == null) ? "" : arrData1.GetValue(7, 13).ToString();
            Naglowek.CelZlozenia = (arrData1.GetValue(3, 3) == null) ? "" : arrData1.GetValue(3, 3).ToString();
            Podmiot.NIP = (arrData1.GetValue(7, 1) == null) ? "" : arrData1.GetValue(7, 1).ToString();
            Podmiot.PelnaNazwa = (arrData1.GetValue(7, 2) == null) ? "" : arrData1.GetValue(7, 2).ToString();
            Podmiot.REGON = (arrData1.GetValue(7, 3) == null) ? "" : arrData1.GetValue(7, 3).ToString();
            Podmiot.KodKraju = (arrData1.GetValue(7, 4) == null) ? "" : arrData1.GetValue(7, 4).ToString();
            Podmiot.Wojewodztwo = (arrData1.GetValue(7, 5) == null) ? "" : arrData1.GetValue(7, 5).ToString();
            Podmiot.Powiat = (arrData1.GetValue(7, 6) == null) ? "" : arrData1.GetValue(7, 6).ToString();
            Podmiot.Gmina = (arrData1.GetValue(7, 7) == null) ? "" : arrData1.GetValue(7, 7).ToString();
            Podmiot.Ulica = (arrData1.GetValue(7, 8) == null) ? "" : arrData1.GetValue(7, 8).ToString();
            Podmiot.NrDomu = (arrData1.GetValue(7, 9) == null) ? "" : arrData1.GetValue(7, 9).ToString();
            Podmiot.Miejscowosc = (arrData1.GetValue(7, 10) == null) ? "" : arrData1.GetValue(7, 10).ToString();
            Podmiot.KodPocztowy = (arrData1.GetValue(7, 11) == null) ? "" : arrData1.GetValue(7, 11).ToString();
            Podmiot.Poczta = (arrData1.GetValue(7, 12) == null) ? "" : arrData1.GetValue(7, 12).ToString();
            try
            {
                // GetLength(0) is the number of used rows, and the +1 bound makes the loop run
                // from row 2 up to and including the last row, skipping row 1 as the column-title
                // row. Example: 5 used rows give irecnt 6 and data rows 2 to 5.
                irecnt = arrData2.GetLength(0) + 1;
                for (irecnt2 = 2; irecnt2 < irecnt; irecnt2++)
                {
                    DataRow drRow = _Ds.Tables["Dziennik"].NewRow();
                    // Period and year are read from header cells (row 3, columns 9 and 10), not
                    // from this row. Every row of the sheet therefore gets the same date, the same
                    // year check and the same header id.
                    string sPeriod = (arrData1.GetValue(3, 9) == null) ? "" : arrData1.GetValue(3, 9).ToString();
                    string sRok = (arrData1.GetValue(3, 10) == null) ? "" : arrData1.GetValue(3, 10).ToString();
                    // The text "month-year" is parsed with the current culture. A value that does
                    // not parse throws, which ends this sheet in the catch below.
                    DateTime d = Convert.ToDateTime(sPeriod + "-" + sRok);
                    // Data dated before 2017 is skipped row by row, and the sheet row number is
                    // reported through the validation callback.
                    if (d.Year < 2017)
                    {
                        object[] parametryMetody = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + irecnt2.ToString(), 1 };
                        del.Method.Invoke(del.Target, parametryMetody);
                        continue;
                    }
                    // Resolves the header id with confirmation enabled, reverse charge off and the
                    // DaneZObiektow mode. The first row may prompt the user, while later rows
                    // normally get the cached id.
                    idNaglowka = ZnajdzArkusz(sPeriod, d, Naglowek.Nadawca, sRok,true,false, "DaneZObiektow");
                    // An empty result means the user cancelled or the lookup failed. The method
                    // stops here and the remaining sheets are not read.
                    if (idNaglowka == "") return false;  //przerwanie wczytywania danych
                    // Any other result, including "-1", must parse as an integer, or the
                    // conversion throws into the catch.
                    drRow["IdNaglowka"] = Convert.ToInt32(idNaglowka.Trim());
                    // Columns 1 to 11 of the journal sheet map in order to the Dziennik columns,
                    // with empty cells stored as empty strings. The DataRow converts each string
                    // to its column type, and a value the column cannot accept throws into the
                    // catch.
                    drRow["LpZapisuDziennika"] = (arrData2.GetValue(irecnt2, 1) == null) ? "" : arrData2.GetValue(irecnt2, 1).ToString();
                    drRow["NrZapisuDziennika"] = (arrData2.GetValue(irecnt2, 2) == null) ? "" : arrData2.GetValue(irecnt2, 2).ToString();
                    drRow["OpisDziennika"] = (arrData2.GetValue(irecnt2, 3) == null) ? "" : arrData2.GetValue(irecnt2, 3).ToString();
                    drRow["NrDowoduKsiegowego"] = (arrData2.GetValue(irecnt2, 4) == null) ? "" : arrData2.GetValue(irecnt2, 4).ToString();
                    drRow["RodzajDowodu"] = (arrData2.GetValue(irecnt2, 5) == null) ? "" : arrData2.GetValue(irecnt2, 5).ToString();
                    drRow["DataOperacji"] = (arrData2.GetValue(irecnt2, 6) == null) ? "" : arrData2.GetValue(irecnt2, 6).ToString();
                    drRow["DataDowodu"] = (arrData2.GetValue(irecnt2, 7) == null) ? "" : arrData2.GetValue(irecnt2, 7).ToString();
                    drRow["DataKsiegowania"] = (arrData2.GetValue(irecnt2, 8) == null) ? "" : arrData2.GetValue(irecnt2, 8).ToString();
                    drRow["KodOperatora"] = (arrData2.GetValue(irecnt2, 9) == null) ? "" : arrData2.GetValue(irecnt2, 9).ToString();
                    drRow["OpisOperacji"] = (arrData2.GetValue(irecnt2, 10) == null) ? "" : arrData2.GetValue(irecnt2, 10).ToString();
                    drRow["DziennikKwotaOperacji"] = (arrData2.GetValue(irecnt2, 11) == null) ? "" : arrData2.GetValue(irecnt2, 11).ToString();
                    _Ds.Tables["Dziennik"].Rows.Add(drRow);
                }
            }
            catch (Exception ex)
            {
                // Each sheet has its own try block. An exception shows a message, marks the result
                // false and moves on to the next sheet, keeping the rows of this sheet that were
                // added before the failure.
                b = false;
                System.Windows.Forms.MessageBox.Show("Podczas importu arkusza napotkano błąd: " + ex.Message);
            }
            try
            {
                // Same row rule as the journal sheet: rows 2 to the last used row, here of the
                // third sheet.
                irecnt3 = arrData3.GetLength(0) + 1;
                for (irecnt2 = 2; irecnt2 < irecnt3; irecnt2++)
                {
                    DataRow drRow = _Ds.Tables["KontoZapis"].NewRow();
                    string sPeriod = (arrData1.GetValue(3, 9) == null) ? "" : arrData1.GetValue(3, 9).ToString();
                    string sRok = (arrData1.GetValue(3, 10) == null) ? "" : arrData1.GetValue(3, 10).ToString();
                    DateTime d = Convert.ToDateTime(sPeriod + "-" + sRok);
                    if (d.Year < 2017)
                    {
                        object[] parametryMetody = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + irecnt2.ToString(), 1 };
                        del.Method.Invoke(del.Target, parametryMetody);
                        continue;
                    }
                    idNaglowka = ZnajdzArkusz(sPeriod, d, Naglowek.Nadawca, sRok,true,false, "DaneZObiektow");
                    if (idNaglowka == "") return false;  //przerwanie wczytywania danych
                    drRow["IdNaglowka"] = Convert.ToInt32(idNaglowka.Trim());
                    drRow["LpZapisu"] = (arrData3.GetValue(irecnt2, 1) == null) ? "" : arrData3.GetValue(irecnt2, 1).ToString();
                    drRow["NrZapisu"] = (arrData3.GetValue(irecnt2, 2) == null) ? "" : arrData3.GetValue(irecnt2, 2).ToString();
                    // Account codes have every space removed. An empty cell becomes "0" rather
                    // than an empty string, unlike the other columns.
                    drRow["KodKontaWinien"] = (arrData3.GetValue(irecnt2, 3) == null) ? "0" : arrData3.GetValue(irecnt2, 3).ToString().Replace(" ", "");
                    drRow["KwotaWinien"] = (arrData3.GetValue(irecnt2, 4) == null) ? "" : arrData3.GetValue(irecnt2, 4).ToString();
                    drRow["KwotaWinienWaluta"] = (arrData3.GetValue(irecnt2, 5) == null) ? "" : arrData3.GetValue(irecnt2, 5).ToString();
                    drRow["KodWalutyWinien"] = (arrData3.GetValue(irecnt2, 6) == null) ? "" : arrData3.GetValue(irecnt2, 6).ToString();
                    drRow["OpisZapisuWinien"] = (arrData3.GetValue(irecnt2, 7) == null) ? "" : arrData3.GetValue(irecnt2, 7).ToString();
                    drRow["KodKontaMa"] = (arrData3.GetValue(irecnt2, 8) == null) ? "0" : arrData3.GetValue(irecnt2, 8).ToString().Replace(" ", ""); ;
                    drRow["KwotaMa"] = (arrData3.GetValue(irecnt2, 9) == null) ? "" : arrData3.GetValue(irecnt2, 9).ToString();
                    drRow["KwotaMaWaluta"] = (arrData3.GetValue(irecnt2, 10) == null) ? "" : arrData3.GetValue(irecnt2, 10).ToString();
                    drRow["KodWalutyMa"] = (arrData3.GetValue(irecnt2, 11) == null) ? "" : arrData3.GetValue(irecnt2, 11).ToString();
                    drRow["OpisZapisuMA"] = (arrData3.GetValue(irecnt2, 12) == null) ? "" : arrData3.GetValue(irecnt2, 12).ToString();
                    _Ds.Tables["KontoZapis"].Rows.Add(drRow);
                }
            }
            catch (Exception ex)
            {
                b = false;
                System.Windows.Forms.MessageBox.Show("Podczas importu arkusza 2 napotkano błąd: " + ex.Message);
            }
            try
            {
                irecnt3 = arrData4.GetLength(0) + 1;
                for (irecnt2 = 2; irecnt2 < irecnt3; irecnt2++)
                {
                    // DataTableCollection falls back to a case-insensitive name match, so "Zois"
                    // finds the table created above as "ZOIS".
                    DataRow drRow = _Ds.Tables["Zois"].NewRow();
                    string sPeriod = (arrData1.GetValue(3, 9) == null) ? "" : arrData1.GetValue(3, 9).ToString();
                    string sRok = (arrData1.GetValue(3, 10) == null) ? "" : arrData1.GetValue(3, 10).ToString();
                    DateTime d = Convert.ToDateTime(sPeriod + "-" + sRok);
                    if (d.Year < 2017)
                    {
                        object[] parametryMetody = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + irecnt2.ToString(), 1 };
                        del.Method.Invoke(del.Target, parametryMetody);
                        continue;
                    }
                    idNaglowka = ZnajdzArkusz(sPeriod, d, Naglowek.Nadawca, sRok,true,false, "DaneZObiektow");
                    if (idNaglowka == "") return false;  //przerwanie wczytywania danych
                    drRow["IdNaglowka"] = Convert.ToInt32(idNaglowka.Trim());
                    drRow["KodKonta"] = (arrData4.GetValue(irecnt2, 1) == null) ? "" : arrData4.GetValue(irecnt2, 1).ToString();
                    drRow["OpisKonta"] = (arrData4.GetValue(irecnt2, 2) == null) ? "" : arrData4.GetValue(irecnt2, 2).ToString();
                    drRow["TypKonta"] = (arrData4.GetValue(irecnt2, 3) == null) ? "" : arrData4.GetValue(irecnt2, 3).ToString();
                    drRow["KodZespolu"] = (arrData4.GetValue(irecnt2, 4) == null) ? "" : arrData4.GetValue(irecnt2, 4).ToString();
                    drRow["OpisZespolu"] = (arrData4.GetValue(irecnt2, 5) == null) ? "" : arrData4.GetValue(irecnt2, 5).ToString();
                    drRow["KodKategorii"] = (arrData4.GetValue(irecnt2, 6) == null) ? "" : arrData4.GetValue(irecnt2, 6).ToString();
                    drRow["OpisKategorii"] = (arrData4.GetValue(irecnt2, 7) == null) ? "" : arrData4.GetValue(irecnt2, 7).ToString();
                    drRow["KodPodkategorii"] = (arrData4.GetValue(irecnt2, 8) == null) ? "" : arrData4.GetValue(irecnt2, 8).ToString();
                    drRow["OpisPodkategorii"] = (arrData4.GetValue(irecnt2, 9) == null) ? "" : arrData4.GetValue(irecnt2, 9).ToString();
                 
                    // For the balance and turnover columns 10 to 17, a missing or empty cell is
                    // stored as "0", and otherwise the cell text is stored. Example: a blank
                    // opening-debit cell gives BilansOtwarciaWinien "0".
                    string k=(arrData4.GetValue(irecnt2, 10) == null) ? "" : arrData4.GetValue(irecnt2, 10).ToString();
                    drRow["BilansOtwarciaWinien"] = string.IsNullOrEmpty(k) ? "0" : arrData4.GetValue(irecnt2, 10).ToString();
                    
                        k = (arrData4.GetValue(irecnt2, 11) == null) ? "" : arrData4.GetValue(irecnt2, 11).ToString();
                    drRow["BilansOtwarciaMa"] = string.IsNullOrEmpty(k) ? "0" : arrData4.GetValue(irecnt2, 11).ToString();

                        k = (arrData4.GetValue(irecnt2, 12) == null) ? "" : arrData4.GetValue(irecnt2, 12).ToString();
                    drRow["ObrotyWinien"] = string.IsNullOrEmpty(k) ? "0" : arrData4.GetValue(irecnt2, 12).ToString();
                    
                        k = (arrData4.GetValue(irecnt2, 13) == null) ? "" : arrData4.GetValue(irecnt2, 13).ToString();
                    drRow["ObrotyMa"] = string.IsNullOrEmpty(k) ? "0" : arrData4.GetValue(irecnt2, 13).ToString();
                    
                        k = (arrData4.GetValue(irecnt2, 14) == null) ? "" : arrData4.GetValue(irecnt2, 14).ToString();
                    drRow["ObrotyWinienNarast"] = string.IsNullOrEmpty(k) ? "0" : arrData4.GetValue(irecnt2, 14).ToString();

                        k = (arrData4.GetValue(irecnt2, 15) == null) ? "" : arrData4.GetValue(irecnt2, 15).ToString();
                    drRow["ObrotyMaNarast"] = string.IsNullOrEmpty(k) ? "0" : arrData4.GetValue(irecnt2, 15).ToString();
                    
                        k = (arrData4.GetValue(irecnt2, 16) == null) ? "" : arrData4.GetValue(irecnt2, 16).ToString();
                    drRow["SaldoWinien"] = string.IsNullOrEmpty(k) ? "0" : arrData4.GetValue(irecnt2, 16).ToString();
                    
                        k = (arrData4.GetValue(irecnt2, 17) == null) ? "" : arrData4.GetValue(irecnt2, 17).ToString();
                    drRow["SaldoMa"] = string.IsNullOrEmpty(k) ? "0" : arrData4.GetValue(irecnt2, 17).ToString();
                    
                    _Ds.Tables["Zois"].Rows.Add(drRow);
                }
            }
            catch (Exception ex)
            {
                b = false;
                System.Windows.Forms.MessageBox.Show("Podczas importu arkusza 3 napotkano błąd: " + ex.Message);
            }
            // True only when none of the three sheet loops threw.
            return b;
        }

        /// <summary>
        /// Returns the header id as a string for the period built from Period (month text) and Rok
        /// (year text). The result is either an existing, corrected or newly added id, or "" when
        /// the user cancels the first prompt or an exception occurs. It is "-1" when the period key
        /// is already in SlownikOkresow on reaching the last step. parametr selects special modes
        /// by exact string match.
        /// </summary>
        public string ZnajdzArkusz(string Period, DateTime VatDeclarationDate, string Nadawca, string Rok, bool bNeedAccept, bool bOdwrotneOciazenie, string parametr)
        {

            string idNaglowka = "0";
            try
            {
                string sExcelPeriod = VatDeclarationDate.Year.ToString() + "-" + VatDeclarationDate.Month.ToString();
                string sFindPeriod = Rok + "-" + Period;
                // miesiac counts how many months the given period lies after the month of
                // VatDeclarationDate. Example: Rok 2019, Period 1 and a November 2018 date give
                // (2019-2018)*12 - 11 + 1 = 2. In the same year, Period 5 with a May date gives 0.
                int miesiac = 0;
                if (VatDeclarationDate.Year.ToString().Equals(Rok))
                {
                    miesiac = Convert.ToInt32(Period) - VatDeclarationDate.Month;
                }
                else
                {
                    miesiac = (Convert.ToInt32(Rok) - VatDeclarationDate.Year) * 12 - VatDeclarationDate.Month + Convert.ToInt32(Period);
                }

                // With reverse charge, a period three or more months after the date keeps its own
                // month and year, unless parametr is "Sprzedaz odwrotne". Every other case falls
                // back to the month and year of the declaration date.
                if (bOdwrotneOciazenie)
                {
                    if (miesiac >= 3 && parametr != "Sprzedaz odwrotne")
                    {
                        Period = ZamianaLiczbArabskichNaRzymskie(Period);
                        sFindPeriod = Rok + "-" + Period;
                    }
                    else
                    {
                        string sMonthPeriod = VatDeclarationDate.Month.ToString();
                        sMonthPeriod = ZamianaLiczbArabskichNaRzymskie(sMonthPeriod);
                        Period = sMonthPeriod;
                        sFindPeriod = VatDeclarationDate.Year.ToString() + "-" + Period;
                        Rok = VatDeclarationDate.Year.ToString();
                    }
                }
                else
                {
                    // Without reverse charge, only a period in the date's month or the month after
                    // it (miesiac 0 or 1) keeps its own key. Anything earlier, or two or more
                    // months later, is replaced by the date's month. Example: a November 2018 date
                    // with Period 1 and Rok 2019 gives miesiac 2 and the key "2018-XI".
                    if (miesiac >= 2 || miesiac < 0)
                    {
                        string sMonthPeriod = VatDeclarationDate.Month.ToString();
                        sMonthPeriod = ZamianaLiczbArabskichNaRzymskie(sMonthPeriod);
                        Period = sMonthPeriod;
                        sFindPeriod = VatDeclarationDate.Year.ToString() + "-" + Period;
                        Rok = VatDeclarationDate.Year.ToString();
                    }
                    else
                    {
                        Period = ZamianaLiczbArabskichNaRzymskie(Period);
                        sFindPeriod = Rok + "-" + Period;
                    }
                    // This mode overrides the choice above and always keys on the declaration
                    // date's month and year.
                    if (parametr == "okres zgodny z Vat Declaration Date")
                    {
                        Period = VatDeclarationDate.Month.ToString();
                        Period = ZamianaLiczbArabskichNaRzymskie(Period);
                        Rok = VatDeclarationDate.Year.ToString();
                        sFindPeriod = Rok + "-" + Period;
                    }

                }


                // A cached positive id is returned without querying or prompting. A cached value
                // that is not positive stays in idNaglowka and goes to the checks below without
                // running the first query.
                if (SlownikOkresow.ContainsKey(sFindPeriod))
                {
                    SlownikOkresow.TryGetValue(sFindPeriod, out idNaglowka);
                    if (Convert.ToInt32(idNaglowka) > 0)
                    {
                        //raz dostali konkretne id to nie szukam już wiecej
                        return idNaglowka;
                    }
                }
                else
                {
                    //szukam wiersza naglowka o zadanym nadawcy ze w  slowniku dodaje
                    string strSql = "select \n"
                      + "     n.id  \n"
                        + " from  \n"
                        + "     tbl_Naglowek n inner join tbl_podmiot pdm on n.id = pdm.idnaglowka  \n"
                        + "         left outer join tbl_PowiazaniaNaglowkow p on n.id = p.IdZrodlowego  \n"
                        + " where  \n"
                        + "     isnull(p.id, -1) = -1 and " + " n.okres ='" + sFindPeriod + "' and n.akt = 1 and n.RodzajJPK = " + Convert.ToInt32(tp_TypJPK).ToString() + " and n.status = 'Niewysłany'  and  Nadawca ='" + (Nadawca ?? "").Replace("'", "''") + "' and n.akt = 1 and n.RodzajJPK = " + Convert.ToInt32(tp_TypJPK).ToString()
                        + " order by n.id desc"; ;
                    // The query looks for an active header of the current JPK type with this
                    // period and sender and status 'Niewysłany' that is not a source in
                    // tbl_PowiazaniaNaglowkow, newest id first. Quotes in Nadawca are doubled
                    // inside the literal, and a "NULL" result is turned into "0", meaning none was
                    // found.
                    idNaglowka = BaseData.DajWartosc(strSql);
                    if (idNaglowka == "NULL") idNaglowka = "0";
                }

                // An existing unsent header is reused. With bNeedAccept the user chooses: Cancel
                // aborts with "", Yes deletes the header's detail rows for the VAT, FA and V7
                // types, and No keeps them. Other types delete nothing. In every case except
                // Cancel, the id is cached and returned.
                if (idNaglowka != "0")
                {
                    if (bNeedAccept)
                    {
                        DialogResult dr =
                            System.Windows.Forms.MessageBox.Show("Istnieje już niewysłany plik(id=" + idNaglowka + ") JPK dla okresu: " + sFindPeriod + ". Czy usunąć dane z pliku (" + idNaglowka + ") przed wczytaniem ?" +
                                "\n\n Uwaga Dane Nagłówka pozostaną bez zmian. " +
                                "\nAby zaczytać je od nowa należy najpierw usunąc nagłówek z listy.", "Wczytywanie danych z MS Excel", MessageBoxButtons.YesNoCancel);
                        if (dr == DialogResult.Cancel) return "";//zamkniecie wyboru
                        if (dr == DialogResult.Yes)
                        {
                            if (tp_TypJPK == TypyJPK.JPK_VAT)
                            {
                                BaseData.UsunWiersz("tbl_Sprzedaz", "IdNaglowka =" + idNaglowka);
                                BaseData.UsunWiersz("tbl_Zakup", "IdNaglowka =" + idNaglowka);
                            }
                            if (tp_TypJPK == TypyJPK.JPK_FA)
                            {
                                BaseData.UsunWiersz("tbl_fa_faktura", "IdNaglowka=" + idNaglowka);
                                BaseData.UsunWiersz("tbl_fa_fakturaWiersz", "IdNaglowka =" + idNaglowka);
                                BaseData.UsunWiersz("tbl_fa_StawkiPodatku", "IdNaglowka=" + idNaglowka);
                                BaseData.UsunWiersz("tbl_fa_ZamowienieWiersz", "IdNaglowka =" + idNaglowka);
                            }
                            if (tp_TypJPK == TypyJPK.JPK_V7)
                            {
                                BaseData.UsunWiersz("tbl_v7_Sprzedaz", "IdNaglowka=" + idNaglowka);
                                BaseData.UsunWiersz("tbl_v7_Zakup", "IdNaglowka =" + idNaglowka);
                                BaseData.UsunWiersz("tbl_v7_Deklaracja", "IdNaglowka=" + idNaglowka);
                            }

                        }
                    }
                    if (!SlownikOkresow.ContainsKey(sFindPeriod))
                    {
                        SlownikOkresow.Add(sFindPeriod, idNaglowka);
                    }
                    return idNaglowka;
                }

                // dodawanie nagłówka z wibnym nadawca
                string strSql1 = "select \n"
                      + "     n.id  \n"
                        + " from  \n"
                        + "     tbl_Naglowek n  \n"
                        + "         left outer join tbl_PowiazaniaNaglowkow p on n.id = p.IdZrodlowego  \n"
                        + "         left outer join tbl_Naglowek n1 on n1.id = p.IdDodanego and n1.akt = 1  \n"
                        + " where  \n"
                        + "     isnull(n1.id, -1) = -1 and " + " n.okres ='" + sFindPeriod + "' and n.akt = 1 and n.RodzajJPK = " + Convert.ToInt32(tp_TypJPK).ToString() + " and n.status <> 'Niewysłany'  and  n.Nadawca ='" + (Nadawca ?? "").Replace("'", "''") + "' order by id desc";
                // Otherwise the method looks for a header already past 'Niewysłany' with the same
                // period, sender and type that has no active linked header added in
                // tbl_PowiazaniaNaglowkow, newest id first.
                idNaglowka = BaseData.DajWartosc(strSql1);//okres wcześniej zatwierdzony meidzy firmami
                if (idNaglowka == "NULL") idNaglowka = "0";
                if (idNaglowka != "0")
                {
                    // Answering Yes drops the found id, so a fresh header is added below instead
                    // of a correction.
                    if (System.Windows.Forms.MessageBox.Show("Czy pominąc dodawanie pozycji z wcześniej wczytanych plików z tego okresu?",
                        "Wczytywanie", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        idNaglowka = "0";
                    }
                }


                // After No, a correction header is created from the found one for FA, VAT and V7.
                // For other types, the found id itself is cached and returned.
                if (idNaglowka != "0")
                {

                    if (tp_TypJPK == TypyJPK.JPK_FA) idNaglowka = UtworzKorekte_JPK_FA(idNaglowka);
                    if (tp_TypJPK == TypyJPK.JPK_VAT) idNaglowka = UtworzKorekte_JPK_VAT(idNaglowka);
                    if (tp_TypJPK == TypyJPK.JPK_V7) idNaglowka = UtworzKorekte_JPK_V7(idNaglowka);
                    if (!SlownikOkresow.ContainsKey(sFindPeriod))
                    {
                        SlownikOkresow.Add(sFindPeriod, idNaglowka);
                    }
                    return idNaglowka;
                }
                // No usable header was found, so a new one is added: by DodajWierszZObiektu in the
                // DaneZObiektow mode that the Excel import passes, otherwise by DodajWiersz. Its
                // id is then cached.
                if (parametr == "DaneZObiektow")
                {
                    idNaglowka = DodajWierszZObiektu(sFindPeriod, VatDeclarationDate);
                }
                else
                {
                    idNaglowka = DodajWiersz(sFindPeriod, VatDeclarationDate);
                }
                if (!SlownikOkresow.ContainsKey(sFindPeriod))
                {
                    SlownikOkresow.Add(sFindPeriod, idNaglowka);
                    return idNaglowka;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a Period or Rok that is not numeric, shows an error and
                // returns "". The Excel import treats "" as a stop.
                System.Windows.Forms.MessageBox.Show("Podczas uzgadniania okresu księgowego napotkano błąd: " + ex.Message, "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return "";
            }


            return "-1";

        }
        /// <summary>
        /// Maps the month texts "1" to "12" to Roman numerals for period keys such as "2018-V". Any
        /// other text, including "01" or "13", is returned unchanged. Only one test can match,
        /// because each result is a Roman numeral that no later test equals.
        /// </summary>
        public static string ZamianaLiczbArabskichNaRzymskie(string Period)
        {
            if (Period == "1")
            {
                Period = "I";
            }
            if (Period == "2")
            {
                Period = "II";
            }
            if (Period == "3")
            {
                Period = "III";
            }
            if (Period == "4")
            {
                Period = "IV";
            }
            if (Period == "5")
            {
                Period = "V";
            }
            if (Period == "6")
            {
                Period = "VI";
            }
            if (Period == "7")
            {
                Period = "VII";
            }
            if (Period == "8")
            {
                Period = "VIII";
            }
            if (Period == "9")
            {
                Period = "IX";
            }
            if (Period == "10")
            {
                Period = "X";
            }
            if (Period == "11")
            {
                Period = "XI";
            }
            if (Period == "12")
            {
                Period = "XII";
            }

            return Period;
        }
        #endregion

    }
}
