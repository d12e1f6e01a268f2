/*
 * Imports one Excel workbook of four worksheets into the form's shared DataSet. Header cells fill
 * the Naglowek and Podmiot objects, and the second, third and fourth sheets become rows of the
 * Faktura, FakturaWiersz and StawkiPodatku tables. Excel is started through COM interop, and each
 * sheet's used range is copied into a 1-based object array. Excel is closed before any row is
 * parsed, so all later work reads only those arrays. Each row that is kept gets a header id that
 * ZnajdzArkusz returns for the year and month read from the header sheet. Problems in single rows
 * are reported through the BaseData.DelegatWalidacja delegate, while an exception inside a sheet
 * stops that sheet, shows a message box and makes the method return false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Newtonsoft.Json;
using MAPRegon;
using System.Reflection;
using System.ComponentModel.Design;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using Janus.Windows.CalendarCombo;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Returns true for exactly "1" or for "true" in any letter case, such as "TRUE" or "True",
        /// and false for anything else, such as "0", "yes" or an empty string. A null argument
        /// throws at ToLower, because only the "1" comparison tolerates null.
        /// </summary>
        public bool BoolFromString(string s)
        {
            if (s == "1") return true;
            else if (s.ToLower() == "true") return true;
            else return false;
        }

        /// <summary>
        /// Returns true when all three data sheets were read without an exception, and false when
        /// any sheet failed or ZnajdzArkusz gave an empty id. Rows added before a failure or an
        /// early return stay in the tables, so a caller can see partly filled tables together with
        /// false. Sheets are picked by position, not by name, so the workbook must keep the order
        /// header, sales, purchases, tax rates.
        /// </summary>
        public Boolean PrzepiszDaneZExcelaStandard_JPK_FA(String sExcelFileName)
        {
            Boolean b_Wynik = true;
            // Validation messages go through this delegate by reflection with a message string and
            // the number 1, so its target method must accept exactly those two arguments.
            Delegate delegatMetoda = BaseData.DelegatWalidacja;

            // A separate hidden Excel instance is started for each call and is quit as soon as the
            // cell values have been copied out.
            Excel.Application oXL = new Excel.Application();
            oXL.Visible = false;

            Excel.Workbook oWB = oXL.Workbooks.Open(sExcelFileName, Type.Missing, Type.Missing, true
          , Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing
          , Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            // Worksheets are indexed from 1 in the Excel object model, so index 1 is the first
            // sheet in the workbook's tab order.
            Excel.Worksheet ApWorkHeader = (Excel.Worksheet)oWB.Worksheets[1];
            Excel.Worksheet ApWorkSprzedaz = (Excel.Worksheet)oWB.Worksheets[2];
            Excel.Worksheet ApWorkZakupy = (Excel.Worksheet)oWB.Worksheets[3];
            Excel.Worksheet ApWorkRestauracja = (Excel.Worksheet)oWB.Worksheets[4];

            // wczytaj zakres wykorzystywany w arkuszu nagłówka, ze sprzedaza, zakupami oraz restauracją
            Excel.Range xlRange1 = ApWorkHeader.UsedRange;
            Excel.Range xlRange2 = ApWorkSprzedaz.UsedRange;
            Excel.Range xlRange3 = ApWorkZakupy.UsedRange;
            Excel.Range xlRange4 = ApWorkRestauracja.UsedRange;

            // skopiuj komórki z czterech arkuszy do tablic
            object[,] ApHeaderData = xlRange1.get_Value(Type.Missing);  //tablica dla arkusza numer 1: arkusz startowy
            // For a multi-cell range, get_Value returns a 2-D array indexed from 1 in both
            // dimensions and relative to the used range. That is why every later GetValue call
            // uses (row, column) counted from 1.
            object[,] ApSprzedazData = xlRange2.get_Value(Type.Missing);  //tablica dla arkusza numer 2: arkusz sprzedazy
            object[,] ApZakupyData = xlRange3.get_Value(Type.Missing);  //tablica dla arkusza numer 3: arkusz zakupów
            object[,] ApRestauracja = xlRange4.get_Value(Type.Missing);  //tablica dla arkusza numer 4: arkusz restauracji

            //zamknij excela bez zapisu
            oWB.Close(false, Type.Missing, Type.Missing);
            // Quitting here is possible because the four arrays already hold the values; from this
            // point no Range or Worksheet object is touched again.
            oXL.Quit();

            i = 0;

            // Holds the id from the most recent ZnajdzArkusz call and is overwritten for each kept
            // row.
            String sIdNaglowka = "0";

            // Emptied at the start so this import does not build on entries left from an earlier
            // run.
            SlownikOkresow.Clear();

            // One adapter with an empty command is reused only to load table schemas. Its command
            // text is set before each FillSchema call, and no row data is filled from it here.
            SqlDataAdapter da = new SqlDataAdapter("", BaseData.CurrCnnStr);

            // On the first import, FillSchema creates the table with the source columns and key
            // information. On later imports the existing table is kept and only its rows are
            // cleared, so the new rows replace the previous import's rows. The table must exist
            // before NewRow is called in the loops below.
            if (_Ds.Tables["Faktura"] == null)
            {
                da.SelectCommand.CommandText = "select * from dbo.tbl_fa_Faktura";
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


            MAPRegon.MAP_Regon mr = new MAPRegon.MAP_Regon();


            // Header values sit at fixed cells. Row 3 holds form-level fields in columns 2, 3, 5,
            // 6 and 8, with year and month in columns 9 and 10. Row 7 holds the entity fields in
            // columns 1 to 12, and its column 13 goes to Naglowek.Oddzial. Empty cells become
            // empty strings rather than null.
            Naglowek.KodUrzedu = ApHeaderData.GetValue(3, 8) == null ? "" : ApHeaderData.GetValue(3, 8).ToString();
            Naglowek.DataOd = ApHeaderData.GetValue(3, 5) == null ? "" : ApHeaderData.GetValue(3, 5).ToString(); ;
            Naglowek.DataDo = ApHeaderData.GetValue(3, 6) == null ? "" : ApHeaderData.GetValue(3, 6).ToString(); ;
            Naglowek.Oddzial = ApHeaderData.GetValue(7, 13) == null ? "" : ApHeaderData.GetValue(7, 13).ToString(); ;
            Naglowek.WariantFormularza = ApHeaderData.GetValue(3, 2) == null ? "" : ApHeaderData.GetValue(3, 2).ToString(); ;
            Naglowek.CelZlozenia = ApHeaderData.GetValue(3, 3) == null ? "" : ApHeaderData.GetValue(3, 3).ToString(); ;
            // The default currency is fixed to PLN instead of being read from the sheet; each
            // sales row also gets KodWaluty PLN below.
            Naglowek.DomyslnyKodWaluty = "PLN";

            Podmiot.NIP = ApHeaderData.GetValue(7, 1) == null ? "" : ApHeaderData.GetValue(7, 1).ToString();
            Podmiot.PelnaNazwa = ApHeaderData.GetValue(7, 2) == null ? "" : ApHeaderData.GetValue(7, 2).ToString(); ;
            Podmiot.REGON = ApHeaderData.GetValue(7, 3) == null ? "" : ApHeaderData.GetValue(7, 3).ToString(); ;
            Podmiot.KodKraju = ApHeaderData.GetValue(7, 4) == null ? "" : ApHeaderData.GetValue(7, 4).ToString(); ;
            Podmiot.Wojewodztwo = ApHeaderData.GetValue(7, 5) == null ? "" : ApHeaderData.GetValue(7, 5).ToString(); ;
            Podmiot.Powiat = ApHeaderData.GetValue(7, 6) == null ? "" : ApHeaderData.GetValue(7, 6).ToString(); ;
            Podmiot.Gmina = ApHeaderData.GetValue(7, 7) == null ? "" : ApHeaderData.GetValue(7, 7).ToString(); ;
            Podmiot.Ulica = ApHeaderData.GetValue(7, 8) == null ? "" : ApHeaderData.GetValue(7, 8).ToString(); ;
            Podmiot.NrDomu = ApHeaderData.GetValue(7, 9) == null ? "" : ApHeaderData.GetValue(7, 9).ToString(); ;
            Podmiot.Miejscowosc = ApHeaderData.GetValue(7, 10) == null ? "" : ApHeaderData.GetValue(7, 10).ToString(); ;
            Podmiot.KodPocztowy = ApHeaderData.GetValue(7, 11) == null ? "" : ApHeaderData.GetValue(7, 11).ToString(); ;
            Podmiot.Poczta = ApHeaderData.GetValue(7, 12) == null ? "" : ApHeaderData.GetValue(7, 12).ToString(); ;

            //arkusz faktury
            try
            {
                // Row 1 of each sheet is treated as column titles, so the loop starts at 2 and,
                // with the bound set to the row count plus one, ends at the last used row. For
                // example, a used range of 5 rows gives totalRows2 = 6 and processes rows 2, 3, 4
                // and 5. A range with only the title row gives no iterations.
                int totalRows2 = ApSprzedazData.GetLength(0) + 1;
                int numRows2 = 2;
                while (numRows2 < totalRows2)
                {
                    DataRow rNowyWierszNaglowka = _Ds.Tables["Faktura"].NewRow();

                    // Year and month come from header cells (3,9) and (3,10), not from the sales
                    // row, so every row is assigned to the same period; the cells are simply
                    // reread on each pass.
                    string sRok = ApHeaderData.GetValue(3, 9) == null ? "" : ApHeaderData.GetValue(3, 9).ToString();
                    string sMiesiac = ApHeaderData.GetValue(3, 10) == null ? "" : ApHeaderData.GetValue(3, 10).ToString();
                    // Joining the parts gives, for example, "2018" and "3" → "2018-3", which
                    // parses to the first day of March 2018. An empty or non-date value makes
                    // Convert.ToDateTime throw, which ends this sheet through the catch below.
                    DateTime dtOkres = Convert.ToDateTime(sRok + "-" + sMiesiac);
                    // Periods before 2017 skip the row but still advance the counter. Since the
                    // period is the same for every row, the message is raised once per row, each
                    // time with that row's number.
                    if (dtOkres.Year < 2017)
                    {
                        Object[] currArgs = new Object[] { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + numRows2.ToString(), 1 };
                        delegatMetoda.Method.Invoke(delegatMetoda.Target, currArgs);
                    }
                    else
                    {
                        // ZnajdzArkusz maps the period to a header id string. Naglowek.Nadawca is
                        // not set in this method, so it carries whatever value it had before the
                        // call.
                        sIdNaglowka = ZnajdzArkusz(sRok, dtOkres, Naglowek.Nadawca, sMiesiac, true, false, "DaneZObiektow");

                        // An empty id ends the whole import at once: the purchase and tax-rate
                        // sheets are not read, and rows already added remain in the tables.
                        if (sIdNaglowka == "") return false;

                        // Convert.ToInt32 throws on a non-numeric id, and the catch below turns
                        // that into a sheet failure.
                        rNowyWierszNaglowka["IdNaglowka"] = Convert.ToInt32(sIdNaglowka);


                        // Column 10 is checked for a missing buyer tax number only to warn; the
                        // row is still imported, with P_5B set to an empty string. A null cell and
                        // a cell of only spaces give the same message.
                        if (ApSprzedazData.GetValue(numRows2, 10) == null)
                        {
                            Object[] currArgs = new Object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + numRows2.ToString(), 1 };
                            delegatMetoda.Method.Invoke(delegatMetoda.Target, currArgs);
                        }
                        else if (ApSprzedazData.GetValue(numRows2, 10) != null && ApSprzedazData.GetValue(numRows2, 10).ToString().Trim() == "")
                        {
                            Object[] currArgs = new Object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + numRows2.ToString(), 1 };
                            delegatMetoda.Method.Invoke(delegatMetoda.Target, currArgs);
                        }

                        // A row whose first three columns are all null counts as blank and is
                        // skipped. Because this check comes after the column-10 warning, a fully
                        // blank row still reports a missing tax number first.
                        if (ApSprzedazData.GetValue(numRows2, 1) == null && ApSprzedazData.GetValue(numRows2, 2) == null && ApSprzedazData.GetValue(numRows2, 3) == null)
                        {
                            numRows2++;
                            continue;
                        }

                        // P_1 is stored as database null, not as an empty string, when the cell is
                        // missing or empty, unlike most text fields below.
                        if ((ApSprzedazData.GetValue(numRows2, 1) == null) || (ApSprzedazData.GetValue(numRows2, 1)?.ToString() == ""))
                            rNowyWierszNaglowka["P_1"] = System.DBNull.Value;
                        else
                            rNowyWierszNaglowka["P_1"] = ApSprzedazData.GetValue(numRows2, 1).ToString();

                        rNowyWierszNaglowka["P_2A"] = ApSprzedazData.GetValue(numRows2, 2) == null ? "" : ApSprzedazData.GetValue(numRows2, 2).ToString(); ;
                        rNowyWierszNaglowka["P_3A"] = ApSprzedazData.GetValue(numRows2, 3) == null ? "" : ApSprzedazData.GetValue(numRows2, 3).ToString(); ;
                        // A missing P_3B is filled with the literal "b.d." instead of an empty
                        // string.
                        rNowyWierszNaglowka["P_3B"] = ApSprzedazData.GetValue(numRows2, 4) == null ? "b.d." : ApSprzedazData.GetValue(numRows2, 4).ToString(); ;
                        rNowyWierszNaglowka["P_3C"] = ApSprzedazData.GetValue(numRows2, 5) == null ? "" : ApSprzedazData.GetValue(numRows2, 5).ToString(); ;
                        rNowyWierszNaglowka["P_3D"] = ApSprzedazData.GetValue(numRows2, 6) == null ? "" : ApSprzedazData.GetValue(numRows2, 6).ToString(); ;
                        rNowyWierszNaglowka["P_4A"] = ApSprzedazData.GetValue(numRows2, 7) == null ? "" : ApSprzedazData.GetValue(numRows2, 7).ToString(); ;
                        rNowyWierszNaglowka["P_4B"] = ApSprzedazData.GetValue(numRows2, 8) == null ? "" : ApSprzedazData.GetValue(numRows2, 8).ToString(); ;
                        rNowyWierszNaglowka["P_5A"] = ApSprzedazData.GetValue(numRows2, 9) == null ? "" : ApSprzedazData.GetValue(numRows2, 9).ToString(); ;
                        rNowyWierszNaglowka["P_5B"] = ApSprzedazData.GetValue(numRows2, 10) == null ? "" : ApSprzedazData.GetValue(numRows2, 10).ToString(); ;
                        rNowyWierszNaglowka["KodWaluty"] = "PLN";

                        // P_6 follows the same rule as P_1, turning a null or empty cell into
                        // DBNull.
                        if ((ApSprzedazData.GetValue(numRows2, 11) == null) || (ApSprzedazData.GetValue(numRows2, 11)?.ToString() == ""))
                            rNowyWierszNaglowka["P_6"] = System.DBNull.Value;
                        else
                            rNowyWierszNaglowka["P_6"] = ApSprzedazData.GetValue(numRows2, 11).ToString();


                        // Amount columns 12 to 27 are turned into text with every dot replaced by
                        // a comma, so a cell whose text is "1234.5" is stored as "1234,5". Text
                        // that already uses a comma is left unchanged.
                        rNowyWierszNaglowka["P_13_1"] = ApSprzedazData.GetValue(numRows2, 12) == null ? "" : ApSprzedazData.GetValue(numRows2, 12).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_14_1"] = ApSprzedazData.GetValue(numRows2, 13) == null ? "" : ApSprzedazData.GetValue(numRows2, 13).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_13_2"] = ApSprzedazData.GetValue(numRows2, 14) == null ? "" : ApSprzedazData.GetValue(numRows2, 14).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_14_2"] = ApSprzedazData.GetValue(numRows2, 15) == null ? "" : ApSprzedazData.GetValue(numRows2, 15).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_13_3"] = ApSprzedazData.GetValue(numRows2, 16) == null ? "" : ApSprzedazData.GetValue(numRows2, 16).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_14_3"] = ApSprzedazData.GetValue(numRows2, 17) == null ? "" : ApSprzedazData.GetValue(numRows2, 17).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_13_4"] = ApSprzedazData.GetValue(numRows2, 18) == null ? "" : ApSprzedazData.GetValue(numRows2, 18).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_14_4"] = ApSprzedazData.GetValue(numRows2, 19) == null ? "" : ApSprzedazData.GetValue(numRows2, 19).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_13_5"] = ApSprzedazData.GetValue(numRows2, 20) == null ? "" : ApSprzedazData.GetValue(numRows2, 20).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_14_5"] = ApSprzedazData.GetValue(numRows2, 21) == null ? "" : ApSprzedazData.GetValue(numRows2, 21).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_13_6"] = ApSprzedazData.GetValue(numRows2, 22) == null ? "" : ApSprzedazData.GetValue(numRows2, 22).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_13_7"] = ApSprzedazData.GetValue(numRows2, 23) == null ? "" : ApSprzedazData.GetValue(numRows2, 23).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_15"] = ApSprzedazData.GetValue(numRows2, 24) == null ? "" : ApSprzedazData.GetValue(numRows2, 24).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_16"] = ApSprzedazData.GetValue(numRows2, 25) == null ? "" : ApSprzedazData.GetValue(numRows2, 25).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_17"] = ApSprzedazData.GetValue(numRows2, 26) == null ? "" : ApSprzedazData.GetValue(numRows2, 26).ToString().Replace(".", ","); ;
                        rNowyWierszNaglowka["P_18"] = ApSprzedazData.GetValue(numRows2, 27) == null ? "" : ApSprzedazData.GetValue(numRows2, 27).ToString().Replace(".", ","); ;
                        // Flag cells count as true for "1" or "true" in any letter case. Excel boolean
                        // cells return "True" from ToString, so those map to 1 here;
                        // BoolFromString above lowercases its input, but it is not used.
                        if (ApSprzedazData.GetValue(numRows2, 28)?.ToString() == "1" || ApSprzedazData.GetValue(numRows2, 28)?.ToString()?.ToLowerInvariant() == "true")
                            rNowyWierszNaglowka["P_18A"] = 1;
                        else
                            rNowyWierszNaglowka["P_18A"] = 0;
                        // Columns 29 to 39 are copied as plain text without the dot-to-comma
                        // change.
                        rNowyWierszNaglowka["P_19"] = ApSprzedazData.GetValue(numRows2, 29) == null ? "" : ApSprzedazData.GetValue(numRows2, 29).ToString();
                        rNowyWierszNaglowka["P_19A"] = ApSprzedazData.GetValue(numRows2, 30) == null ? "" : ApSprzedazData.GetValue(numRows2, 30).ToString();
                        rNowyWierszNaglowka["P_19B"] = ApSprzedazData.GetValue(numRows2, 31) == null ? "" : ApSprzedazData.GetValue(numRows2, 31).ToString();
                        rNowyWierszNaglowka["P_19C"] = ApSprzedazData.GetValue(numRows2, 32) == null ? "" : ApSprzedazData.GetValue(numRows2, 32).ToString();
                        rNowyWierszNaglowka["P_20"] = ApSprzedazData.GetValue(numRows2, 33) == null ? "" : ApSprzedazData.GetValue(numRows2, 33).ToString();
                        rNowyWierszNaglowka["P_20A"] = ApSprzedazData.GetValue(numRows2, 34) == null ? "" : ApSprzedazData.GetValue(numRows2, 34).ToString();
                        rNowyWierszNaglowka["P_20B"] = ApSprzedazData.GetValue(numRows2, 35) == null ? "" : ApSprzedazData.GetValue(numRows2, 35).ToString();
                        rNowyWierszNaglowka["P_21"] = ApSprzedazData.GetValue(numRows2, 36) == null ? "" : ApSprzedazData.GetValue(numRows2, 36).ToString();
                        rNowyWierszNaglowka["P_21A"] = ApSprzedazData.GetValue(numRows2, 37) == null ? "" : ApSprzedazData.GetValue(numRows2, 37).ToString();
                        rNowyWierszNaglowka["P_21B"] = ApSprzedazData.GetValue(numRows2, 38) == null ? "" : ApSprzedazData.GetValue(numRows2, 38).ToString();
                        rNowyWierszNaglowka["P_21C"] = ApSprzedazData.GetValue(numRows2, 39) == null ? "" : ApSprzedazData.GetValue(numRows2, 39).ToString();

                        // P_22 uses the same flag rule as P_18A and stores 1 or 0.
                        if (ApSprzedazData.GetValue(numRows2, 40)?.ToString() == "1" || ApSprzedazData.GetValue(numRows2, 40)?.ToString()?.ToLowerInvariant() == "true")
                            rNowyWierszNaglowka["P_22"] = 1;
                        else
                            rNowyWierszNaglowka["P_22"] = 0;
                        // P_22A becomes database null for a missing cell, an empty string or the
                        // exact text "0". Any other value, such as "0.0", is stored as text.
                        if (ApSprzedazData.GetValue(numRows2, 41) == null || ApSprzedazData.GetValue(numRows2, 41)?.ToString() == "" ||
                            ApSprzedazData.GetValue(numRows2, 41)?.ToString() == "0")

                            rNowyWierszNaglowka["P_22A"] = System.DBNull.Value;
                        else
                            rNowyWierszNaglowka["P_22A"] = ApSprzedazData.GetValue(numRows2, 41).ToString();
                        // Unlike P_18A and P_22, the flags P_22B and P_22C get database null
                        // instead of 0 when the cell is not "1" or "true".
                        if (ApSprzedazData.GetValue(numRows2, 42)?.ToString() == "1" || ApSprzedazData.GetValue(numRows2, 42)?.ToString()?.ToLowerInvariant() == "true")
                            rNowyWierszNaglowka["P_22B"] = 1;
                        else
                            rNowyWierszNaglowka["P_22B"] = System.DBNull.Value;
                        if (ApSprzedazData.GetValue(numRows2, 43)?.ToString() == "1" || ApSprzedazData.GetValue(numRows2, 43)?.ToString()?.ToLowerInvariant() == "true")
                            rNowyWierszNaglowka["P_22C"] = 1;
                        else
                            rNowyWierszNaglowka["P_22C"] = System.DBNull.Value;
                        // Columns 44 to 53 are copied as plain text, and a null cell becomes an
                        // empty string.
                        rNowyWierszNaglowka["P_23"] = ApSprzedazData.GetValue(numRows2, 44) == null ? "" : ApSprzedazData.GetValue(numRows2, 44).ToString();
                        rNowyWierszNaglowka["P_106E_2"] = ApSprzedazData.GetValue(numRows2, 45) == null ? "" : ApSprzedazData.GetValue(numRows2, 45).ToString();
                        rNowyWierszNaglowka["P_106E_3"] = ApSprzedazData.GetValue(numRows2, 46) == null ? "" : ApSprzedazData.GetValue(numRows2, 46).ToString();
                        rNowyWierszNaglowka["P_106E_3A"] = ApSprzedazData.GetValue(numRows2, 47) == null ? "" : ApSprzedazData.GetValue(numRows2, 47).ToString();
                        rNowyWierszNaglowka["RodzajFaktury"] = ApSprzedazData.GetValue(numRows2, 48) == null ? "" : ApSprzedazData.GetValue(numRows2, 48).ToString();
                        rNowyWierszNaglowka["PrzyczynaKorekty"] = ApSprzedazData.GetValue(numRows2, 49) == null ? "" : ApSprzedazData.GetValue(numRows2, 49).ToString();
                        rNowyWierszNaglowka["NrFaKorygowanej"] = ApSprzedazData.GetValue(numRows2, 50) == null ? "" : ApSprzedazData.GetValue(numRows2, 50).ToString();
                        rNowyWierszNaglowka["OkresFaKorygowanej"] = ApSprzedazData.GetValue(numRows2, 51) == null ? "" : ApSprzedazData.GetValue(numRows2, 51).ToString();
                        rNowyWierszNaglowka["ZALZaplata"] = ApSprzedazData.GetValue(numRows2, 52) == null ? "" : ApSprzedazData.GetValue(numRows2, 52).ToString();
                        rNowyWierszNaglowka["ZALPodatek"] = ApSprzedazData.GetValue(numRows2, 53) == null ? "" : ApSprzedazData.GetValue(numRows2, 53).ToString();

                        // Rows are only added to the in-memory table here; nothing in this method
                        // writes them to the database.
                        _Ds.Tables["Faktura"].Rows.Add(rNowyWierszNaglowka);
                    }

                    numRows2++;
                }
            }
            catch (Exception ex)
            {
                // A failure ends the sales sheet at the failing row, but the purchase sheet is
                // still attempted.
                b_Wynik = false;
                System.Windows.Forms.MessageBox.Show("Podczas importu arkusza sprzedażowego napotkano błąd: " + ex.Message);
            }

            //arkusz zakupów
            try
            {
                // The purchase loop uses the same row bounds, period check and header-id lookup as
                // the sales loop.
                int totalRows3 = ApZakupyData.GetLength(0) + 1;
                int numRows3 = 2;

                while (numRows3 < totalRows3)
                {
                    DataRow rNowyWierszZakupy = _Ds.Tables["FakturaWiersz"].NewRow();

                    string sRok = ApHeaderData.GetValue(3, 9) == null ? "" : ApHeaderData.GetValue(3, 9).ToString();
                    string sMiesiac = ApHeaderData.GetValue(3, 10) == null ? "" : ApHeaderData.GetValue(3, 10).ToString();
                    DateTime dtOkres = Convert.ToDateTime(sRok + "-" + sMiesiac);
                    if (dtOkres.Year < 2017)
                    {
                        Object[] currArgs = new Object[] { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + numRows3.ToString(), 1 };
                        delegatMetoda.Method.Invoke(delegatMetoda.Target, currArgs);
                    }
                    else
                    {
                        sIdNaglowka = ZnajdzArkusz(sRok, dtOkres, Naglowek.Nadawca, sMiesiac, true, false, "DaneZObiektow");

                        if (sIdNaglowka == "") return false;

                        rNowyWierszZakupy["IdNaglowka"] = Convert.ToInt32(sIdNaglowka);

                        // Columns 1 to 10 map to P_2B through P_12 as text, with no dot-to-comma
                        // conversion. There is no blank-row check, so every row in the used range
                        // from row 2 onward is added, including an empty one.
                        rNowyWierszZakupy["P_2B"] = ApZakupyData.GetValue(numRows3, 1) == null ? "" : ApZakupyData.GetValue(numRows3, 1).ToString();
                        rNowyWierszZakupy["P_7"] = ApZakupyData.GetValue(numRows3, 2) == null ? "" : ApZakupyData.GetValue(numRows3, 2).ToString();
                        // A missing or empty P_7 becomes "b.d.", the same default that P_3B gets
                        // on the sales sheet.
                        if (String.IsNullOrEmpty(rNowyWierszZakupy["P_7"]?.ToString()))
                        {
                            rNowyWierszZakupy["P_7"] = "b.d.";
                        }
                        rNowyWierszZakupy["P_8A"] = ApZakupyData.GetValue(numRows3, 3) == null ? "" : ApZakupyData.GetValue(numRows3, 3).ToString();
                        rNowyWierszZakupy["P_8B"] = ApZakupyData.GetValue(numRows3, 4) == null ? "" : ApZakupyData.GetValue(numRows3, 4).ToString();
                        rNowyWierszZakupy["P_9A"] = ApZakupyData.GetValue(numRows3, 5) == null ? "" : ApZakupyData.GetValue(numRows3, 5).ToString();
                        rNowyWierszZakupy["P_9B"] = ApZakupyData.GetValue(numRows3, 6) == null ? "" : ApZakupyData.GetValue(numRows3, 6).ToString();
                        rNowyWierszZakupy["P_10"] = ApZakupyData.GetValue(numRows3, 7) == null ? "" : ApZakupyData.GetValue(numRows3, 7).ToString();
                        rNowyWierszZakupy["P_11"] = ApZakupyData.GetValue(numRows3, 8) == null ? "" : ApZakupyData.GetValue(numRows3, 8).ToString();
                        rNowyWierszZakupy["P_11A"] = ApZakupyData.GetValue(numRows3, 9) == null ? "" : ApZakupyData.GetValue(numRows3, 9).ToString();
                        rNowyWierszZakupy["P_12"] = ApZakupyData.GetValue(numRows3, 10) == null ? "" : ApZakupyData.GetValue(numRows3, 10).ToString();

                        _Ds.Tables["FakturaWiersz"].Rows.Add(rNowyWierszZakupy);
                    }

                    numRows3++;
                }
            }
            catch (Exception ex)
            {
                // A failure here keeps the purchase rows added so far and still lets the tax-rate
                // sheet run.
                b_Wynik = false;
                System.Windows.Forms.MessageBox.Show("Podczas importu arkusza zakupowego napotkano błąd: " + ex.Message);
            }

            //arkusz StawkiPodatku
            try
            {
                // Tax-rate rows follow the same pattern: row 2 onward, the header period check,
                // the header-id lookup, then the five text columns Stawka1 to Stawka5.
                int totalRows4 = ApRestauracja.GetLength(0) + 1;
                int numRows4 = 2;
                while (numRows4 < totalRows4)
                {
                    DataRow rNowyWierszRestauracja = _Ds.Tables["StawkiPodatku"].NewRow();

                    string sRok = ApHeaderData.GetValue(3, 9) == null ? "" : ApHeaderData.GetValue(3, 9).ToString();
                    string sMiesiac = ApHeaderData.GetValue(3, 10) == null ? "" : ApHeaderData.GetValue(3, 10).ToString();
                    DateTime dtOkres = Convert.ToDateTime(sRok + "-" + sMiesiac);
                    if (dtOkres.Year < 2017)
                    {
                        Object[] currArgs = new Object[] { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + numRows4.ToString(), 1 };
                        delegatMetoda.Method.Invoke(delegatMetoda.Target, currArgs);
                    }
                    else
                    {
                        sIdNaglowka = ZnajdzArkusz(sRok, dtOkres, Naglowek.Nadawca, sMiesiac, true, false, "DaneZObiektow");

                        // As in the other loops, an empty id returns false at once and leaves the
                        // earlier tables filled.
                        if (sIdNaglowka == "") return false;

                        rNowyWierszRestauracja["IdNaglowka"] = Convert.ToInt32(sIdNaglowka);

                        rNowyWierszRestauracja["Stawka1"] = ApRestauracja.GetValue(numRows4, 1) == null ? "" : ApRestauracja.GetValue(numRows4, 1).ToString();
                        rNowyWierszRestauracja["Stawka2"] = ApRestauracja.GetValue(numRows4, 2) == null ? "" : ApRestauracja.GetValue(numRows4, 2).ToString();
                        rNowyWierszRestauracja["Stawka3"] = ApRestauracja.GetValue(numRows4, 3) == null ? "" : ApRestauracja.GetValue(numRows4, 3).ToString();
                        rNowyWierszRestauracja["Stawka4"] = ApRestauracja.GetValue(numRows4, 4) == null ? "" : ApRestauracja.GetValue(numRows4, 4).ToString();
                        rNowyWierszRestauracja["Stawka5"] = ApRestauracja.GetValue(numRows4, 5) == null ? "" : ApRestauracja.GetValue(numRows4, 5).ToString();

                        _Ds.Tables["StawkiPodatku"].Rows.Add(rNowyWierszRestauracja);
                    }

                    numRows4++;
                }
            }
            catch (Exception ex)
            {
                // Sets the result to false but, as with the other sheets, does not remove rows
                // already added.
                b_Wynik = false;
                System.Windows.Forms.MessageBox.Show("Podczas importu arkusza zakupowego napotkano błąd: " + ex.Message);
            }

            // True only when none of the three catch blocks ran and no early return happened.
            return b_Wynik;
        }
    }
}
