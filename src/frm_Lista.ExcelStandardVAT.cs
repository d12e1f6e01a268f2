/*
 * Imports a three-sheet Excel workbook into the form's in-memory data. The first sheet supplies
 * header and company fields from fixed cells, the second supplies sales rows and the third
 * supplies purchase rows. The workbook's values are copied into arrays and Excel is shut down
 * before any row is processed, so all later work runs on those arrays. Each row gets a header id
 * from ZnajdzArkusz for the month and year on the first sheet, is numbered, and is added to the
 * "Sprzedaz" or "Zakup" table of _Ds, whose schema is first reloaded from the database. Row-level
 * problems go to the validation delegate and whole-sheet failures go to a message box.
 */
using MAPRegon;
using Microsoft.Office.Interop.Excel;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Returns true when both sheets were copied without an exception. A failure in the sales
        /// sheet does not stop the purchase sheet, but an empty header id from ZnajdzArkusz returns
        /// false at once. Rows added before any failure stay in _Ds.
        /// </summary>
        public bool PrzepiszDaneZExcelaStandard_JPK_VAT(string sExcelFileName)
        {
            // Either catch block sets this to false, and a later sheet that succeeds does not set
            // it back.
            bool blnCzyPrzepisany = true;
            // Row warnings are sent by invoking this delegate through reflection with two
            // arguments: the message text and the number 1.
            Delegate dlgt = BaseData.DelegatWalidacja;
            Microsoft.Office.Interop.Excel.Application excelApp =
                new Microsoft.Office.Interop.Excel.Application();
            excelApp.Visible = false;
            Workbook excelWorkbook = excelApp.Workbooks.Open(sExcelFileName, Type.Missing, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // Worksheets are indexed from 1 and taken by position, not by name, so the sheet order
            // in the workbook decides which data is read as header, sales and purchases.
            Worksheet excelSheet = (Worksheet)excelWorkbook.Worksheets[1];
            Worksheet excelSheet_sprzedaz = (Worksheet)excelWorkbook.Worksheets[2];
            Worksheet excelSheet_zakup = (Worksheet)excelWorkbook.Worksheets[3];
            Range excelRange_naglowekipodmiot = excelSheet.UsedRange; 
            Range excelRange_sprzedaz = excelSheet_sprzedaz.UsedRange;
            Range excelRange_zakup = excelSheet_zakup.UsedRange;
            // For a multi-cell range, get_Value gives a 1-based two-dimensional array indexed
            // [row, column], which is why every later GetValue counts rows and columns from 1.
            object[,] valueArray_naglowekipodmiot = excelRange_naglowekipodmiot.get_Value();
            object[,] valueArray_sprzedaz = excelRange_sprzedaz.get_Value();
            object[,] valueArray_zakup = excelRange_zakup.get_Value();
            // Excel is closed and quit right after the values are copied out, and everything below
            // reads only the arrays.
            excelWorkbook.Close(false);
            excelApp.Quit();
            i = 0;
            int iLpSprzedazy = 0;
            int iLpZakupu = 0;
            string sIdNaglowka = "0";
            // Emptied so that entries from an earlier call do not carry over into this import.
            SlownikOkresow.Clear();
            // The adapter's select text is used only to load column layouts with FillSchema, and
            // no rows are read from the database here.
            SqlDataAdapter da = new SqlDataAdapter("", BaseData.CurrCnnStr);
            // The schema is read afresh on every import: a JPK_V7 import leaves its own layout
            // under the same table names.
            if (_Ds.Tables["Sprzedaz"] != null) _Ds.Tables.Remove("Sprzedaz");
            da.SelectCommand.CommandText = "select * from dbo.tbl_Sprzedaz";
            da.FillSchema(_Ds, SchemaType.Source, "Sprzedaz");
            if (_Ds.Tables["Zakup"] != null) _Ds.Tables.Remove("Zakup");
            da.SelectCommand.CommandText = "select * from dbo.tbl_Zakup";
            da.FillSchema(_Ds, SchemaType.Source, "Zakup");
            MAP_Regon mAP_Regon = new MAP_Regon();
            // GetLength(0) is the number of rows in the used range, and i_Max is one larger, so
            // the loop below runs from row 2 to the last row inclusive and row 1 is left out. For
            // example, 5 rows give i = 2..5.
            Int32 i_Max = valueArray_sprzedaz.GetLength(0) + 1;
            // Header fields come from row 3 (columns 5, 6 and 8) and company fields from row 7
            // (columns 1 to 13). An empty cell becomes an empty string rather than null.
            Naglowek.KodUrzedu = valueArray_naglowekipodmiot.GetValue(3, 8) == null ? "" : valueArray_naglowekipodmiot.GetValue(3, 8).ToString();
            Naglowek.DataOd = valueArray_naglowekipodmiot.GetValue(3, 5) == null ? "" : valueArray_naglowekipodmiot.GetValue(3, 5).ToString();
            Naglowek.DataDo = valueArray_naglowekipodmiot.GetValue(3, 6) == null ? "" : valueArray_naglowekipodmiot.GetValue(3, 6).ToString();
            Naglowek.Oddzial = valueArray_naglowekipodmiot.GetValue(7, 13) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 13).ToString();
            Podmiot.NIP = valueArray_naglowekipodmiot.GetValue(7, 1) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 1).ToString();
            Podmiot.PelnaNazwa = valueArray_naglowekipodmiot.GetValue(7, 2) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 2).ToString(); ;
            Podmiot.REGON = valueArray_naglowekipodmiot.GetValue(7, 3) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 3).ToString(); ;
            Podmiot.KodKraju = valueArray_naglowekipodmiot.GetValue(7, 4) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 4).ToString(); ;
            Podmiot.Wojewodztwo = valueArray_naglowekipodmiot.GetValue(7, 5) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 5).ToString(); ;
            Podmiot.Powiat = valueArray_naglowekipodmiot.GetValue(7, 6) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 6).ToString(); ;
            Podmiot.Gmina = valueArray_naglowekipodmiot.GetValue(7, 7) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 7).ToString(); ;
            Podmiot.Ulica = valueArray_naglowekipodmiot.GetValue(7, 8) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 8).ToString(); ;
            Podmiot.NrDomu = valueArray_naglowekipodmiot.GetValue(7, 9) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 9).ToString();
            Podmiot.Miejscowosc = valueArray_naglowekipodmiot.GetValue(7, 10) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 10).ToString(); ;
            Podmiot.KodPocztowy = valueArray_naglowekipodmiot.GetValue(7, 11) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 11).ToString(); ;
            Podmiot.Poczta = valueArray_naglowekipodmiot.GetValue(7, 12) == null ? "" : valueArray_naglowekipodmiot.GetValue(7, 12).ToString(); ;
            // The e-mail address does not come from the workbook; it is read from the "Podmiot"
            // section of the global ini file.
            Podmiot.Email = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "Email");

            //Przepis sprzedaży
            try
            {
                for (int i = 2; i < i_Max; i++)
                {
                    DataRow drA = _Ds.Tables["Sprzedaz"].NewRow();
                    // Month and year are read from header cells (3, 9) and (3, 10) on every row,
                    // so every sales row gets the same period.
                    string sMiesiac = valueArray_naglowekipodmiot.GetValue(3, 9) == null ? "" : valueArray_naglowekipodmiot.GetValue(3, 9).ToString();
                    string sRok = valueArray_naglowekipodmiot.GetValue(3, 10) == null ? "" : valueArray_naglowekipodmiot.GetValue(3, 10).ToString();
                    // The text "month-year" is parsed with Convert.ToDateTime. A value that cannot
                    // be parsed throws, and the catch below then ends the whole sales sheet.
                    DateTime dtOkres = Convert.ToDateTime(sMiesiac + "-" + sRok);
                    // Because the period is the same for every row, a period before 2017 skips
                    // every row, with one warning per row and no header lookup.
                    if (dtOkres.Year < 2017)
                    {
                        Object[] parametersDlgt = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + i.ToString(), 1 };
                        dlgt.Method.Invoke(dlgt.Target, parametersDlgt);
                        continue;
                    }
                    // The header id for this period comes back as text and is converted to an int
                    // before it is stored.
                    sIdNaglowka = ZnajdzArkusz(sMiesiac, dtOkres, Naglowek.Nadawca, sRok, true, false, "DaneZObiektow");
                    // An empty id ends the import at once with false. The purchase sheet is then
                    // skipped, and sales rows already added stay in the table.
                    if (sIdNaglowka == "")
                        return false;
                    drA["IdNaglowka"] = Convert.ToInt32(sIdNaglowka);
                    // The counter is incremented only after the period checks pass, so it numbers
                    // added rows starting at 1.
                    iLpSprzedazy++;
                    drA["LpSprzedazy"] = iLpSprzedazy;
                    // A missing buyer NIP only produces a warning, and the row is still imported
                    // with an empty NrKontrahenta.
                    if (valueArray_sprzedaz.GetValue(i, 1) == null)
                    {
                        Object[] parametersDlgt = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + i.ToString(), 1 };
                        dlgt.Method.Invoke(dlgt.Target, parametersDlgt);
                    }
                    // A cell holding only spaces gets the same warning, but its untrimmed text is
                    // stored unchanged.
                    if (valueArray_sprzedaz.GetValue(i, 1) != null && valueArray_sprzedaz.GetValue(i, 1).ToString().Trim()=="" )
                    {
                        Object[] parametersDlgt = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + i.ToString(), 1 };
                        dlgt.Method.Invoke(dlgt.Target, parametersDlgt);
                    }
                    drA["NrKontrahenta"] = valueArray_sprzedaz.GetValue(i, 1) == null ? "" : valueArray_sprzedaz.GetValue(i, 1).ToString(); //NIP
                    drA["NazwaKontrahenta"] = valueArray_sprzedaz.GetValue(i, 2) == null ? "" : valueArray_sprzedaz.GetValue(i, 2).ToString(); //Nazwa
                    drA["AdresKontrahenta"] = valueArray_sprzedaz.GetValue(i, 3) == null ? "" : valueArray_sprzedaz.GetValue(i, 3).ToString(); //Adres
                    drA["DowodSprzedazy"] = valueArray_sprzedaz.GetValue(i, 4) == null ? "" : valueArray_sprzedaz.GetValue(i, 4).ToString(); //Dowód sprzedaży
                    // Dates are stored as the raw cell object, and an empty cell becomes DBNull.
                    drA["DataWystawienia"] = valueArray_sprzedaz.GetValue(i, 5) == null ? DBNull.Value : valueArray_sprzedaz.GetValue(i, 5);  //Data wystawienia
                    drA["DataSprzedazy"] = valueArray_sprzedaz.GetValue(i, 6) == null ? DBNull.Value : valueArray_sprzedaz.GetValue(i, 6);  //Data sprzedaży
                    // Every column from K_10 to K_39 is first set to 0, and the lines below then
                    // overwrite each of them.
                    for (int l = 10; l < 40; l++) drA["K_" + l.ToString()] = 0;
                    // Amount columns map by a fixed offset: sheet column c goes to K_(c+3), so
                    // columns 7 to 36 fill K_10 to K_39. The value is turned into text, dots are
                    // replaced by commas, and the text is parsed with the current culture. An
                    // empty cell becomes "0". For example, the text "12.50" becomes "12,50", which
                    // is read as 12.5 where the comma is the decimal separator.
                    drA["K_10"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 7) ?? "0").ToString().Replace(".", ","));
                    drA["K_11"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 8) ?? "0").ToString().Replace(".", ","));
                    drA["K_12"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 9) ?? "0").ToString().Replace(".", ","));
                    drA["K_13"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 10) ?? "0").ToString().Replace(".", ","));
                    drA["K_14"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 11) ?? "0").ToString().Replace(".", ","));
                    drA["K_15"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 12) ?? "0").ToString().Replace(".", ","));
                    drA["K_16"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 13) ?? "0").ToString().Replace(".", ","));
                    drA["K_17"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 14) ?? "0").ToString().Replace(".", ","));
                    drA["K_18"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 15) ?? "0").ToString().Replace(".", ","));
                    drA["K_19"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 16) ?? "0").ToString().Replace(".", ","));
                    drA["K_20"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 17) ?? "0").ToString().Replace(".", ","));
                    drA["K_21"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 18) ?? "0").ToString().Replace(".", ","));
                    drA["K_22"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 19) ?? "0").ToString().Replace(".", ","));
                    drA["K_23"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 20) ?? "0").ToString().Replace(".", ","));
                    drA["K_24"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 21) ?? "0").ToString().Replace(".", ","));
                    drA["K_25"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 22) ?? "0").ToString().Replace(".", ","));
                    drA["K_26"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 23) ?? "0").ToString().Replace(".", ","));
                    drA["K_27"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 24) ?? "0").ToString().Replace(".", ","));
                    drA["K_28"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 25) ?? "0").ToString().Replace(".", ","));
                    drA["K_29"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 26) ?? "0").ToString().Replace(".", ","));
                    drA["K_30"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 27) ?? "0").ToString().Replace(".", ","));
                    drA["K_31"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 28) ?? "0").ToString().Replace(".", ","));
                    drA["K_32"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 29) ?? "0").ToString().Replace(".", ","));
                    drA["K_33"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 30) ?? "0").ToString().Replace(".", ","));
                    drA["K_34"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 31) ?? "0").ToString().Replace(".", ","));
                    drA["K_35"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 32) ?? "0").ToString().Replace(".", ","));
                    drA["K_36"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 33) ?? "0").ToString().Replace(".", ","));
                    drA["K_37"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 34) ?? "0").ToString().Replace(".", ","));
                    drA["K_38"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 35) ?? "0").ToString().Replace(".", ","));
                    drA["K_39"] = Convert.ToDouble((valueArray_sprzedaz.GetValue(i, 36) ?? "0").ToString().Replace(".", ","));
                    // Rows are added one at a time, so an exception in a later row leaves the
                    // earlier rows in the table.
                    _Ds.Tables["Sprzedaz"].Rows.Add(drA);
                }
            }
            catch (Exception ex)
            {
                // The error is shown, and the method goes on to the purchase sheet.
                blnCzyPrzepisany = false;
                MessageBox.Show("Podczas importu arkusza sprzedażowego napotkano błąd: " + ex.Message);
            }
            //Przepis zakupu
            try
            {
                // The purchase sheet has its own row count, and the loop again covers row 2 to the
                // last row.
                i_Max = valueArray_zakup.GetLength(0) + 1;
                for (int i = 2; i < i_Max; i++)
                {
                    DataRow drA = _Ds.Tables["Zakup"].NewRow();
                    // The period comes from the same header cells as for sales, so purchases and
                    // sales share one period and one header lookup.
                    string sMiesiac = valueArray_naglowekipodmiot.GetValue(3, 9) == null ? "" : valueArray_naglowekipodmiot.GetValue(3, 9).ToString();
                    string sRok = valueArray_naglowekipodmiot.GetValue(3, 10) == null ? "" : valueArray_naglowekipodmiot.GetValue(3, 10).ToString();
                    DateTime dtOkres = Convert.ToDateTime(sMiesiac + "-" + sRok);
                    if (dtOkres.Year < 2017)
                    {
                        Object[] parametersDlgt = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + i.ToString(), 1 };
                        dlgt.Method.Invoke(dlgt.Target, parametersDlgt);
                        continue;
                    }
                    // The lookup and abort rule are the same as for sales. An empty id returns
                    // false here even though the sales rows were already added.
                    sIdNaglowka = ZnajdzArkusz(sMiesiac, dtOkres, Naglowek.Nadawca, sRok, true, false, "DaneZObiektow");
                    if (sIdNaglowka == "")
                        return false;
                    drA["IdNaglowka"] = Convert.ToInt32(sIdNaglowka);
                    // Purchase numbering is separate from sales numbering and also starts at 1.
                    iLpZakupu++;
                    drA["LpZakupu"] = iLpZakupu;
                    //Nip dostawcy
                    if (valueArray_zakup.GetValue(i, 1) == null)
                    {
                        Object[] parametersDlgt = { "W pliku stwierdzono brak danych NIP dostawcy, wiersz: " + i.ToString(), 1 };
                        dlgt.Method.Invoke(dlgt.Target, parametersDlgt);
                    }
                    // As for sales, a missing or blank supplier NIP only produces a warning, and
                    // the row is still imported.
                    if (valueArray_zakup.GetValue(i, 1) != null && valueArray_zakup.GetValue(i, 1).ToString().Trim()=="")
                    {
                        Object[] parametersDlgt = { "W pliku stwierdzono brak danych NIP dostawcy, wiersz: " + i.ToString(), 1 };
                        dlgt.Method.Invoke(dlgt.Target, parametersDlgt);
                    }
                    drA["NrDostawcy"] = valueArray_zakup.GetValue(i, 1) == null ? "" : valueArray_zakup.GetValue(i, 1).ToString(); //NIP
                    drA["NazwaDostawcy"] = valueArray_zakup.GetValue(i, 2) == null ? "" : valueArray_zakup.GetValue(i, 2).ToString(); //Nazwa
                    drA["AdresDostawcy"] = valueArray_zakup.GetValue(i, 3) == null ? "" : valueArray_zakup.GetValue(i, 3).ToString(); //Adres
                    drA["DowodZakupu"] = valueArray_zakup.GetValue(i, 4) == null ? "" : valueArray_zakup.GetValue(i, 4).ToString(); //Dowód zakupu
                    // Purchase and receipt dates keep the raw cell value, or DBNull when the cell
                    // is empty.
                    drA["DataZakupu"] = valueArray_zakup.GetValue(i, 5) == null ? DBNull.Value : valueArray_zakup.GetValue(i, 5);  //Data zakupu
                    drA["DataWplywu"] = valueArray_zakup.GetValue(i, 6) == null ? DBNull.Value : valueArray_zakup.GetValue(i, 6);  //Data wpływu
                    // Only K_43 to K_50 are filled for purchases. Sheet column c maps to K_(c+36),
                    // so columns 7 to 14 fill them.
                    for (int l = 43; l < 51; l++) drA["K_" + l.ToString()] = 0;
                    // The same text-based conversion as for sales is used here. An empty amount
                    // cell counts as 0.
                    drA["K_43"] = Convert.ToDouble((valueArray_zakup.GetValue(i, 7) ?? "0").ToString().Replace(".", ","));
                    drA["K_44"] = Convert.ToDouble((valueArray_zakup.GetValue(i, 8) ?? "0").ToString().Replace(".", ","));
                    drA["K_45"] = Convert.ToDouble((valueArray_zakup.GetValue(i, 9) ?? "0").ToString().Replace(".", ","));
                    drA["K_46"] = Convert.ToDouble((valueArray_zakup.GetValue(i, 10) ?? "0").ToString().Replace(".", ","));
                    drA["K_47"] = Convert.ToDouble((valueArray_zakup.GetValue(i, 11) ?? "0").ToString().Replace(".", ","));
                    drA["K_48"] = Convert.ToDouble((valueArray_zakup.GetValue(i, 12) ?? "0").ToString().Replace(".", ","));
                    drA["K_49"] = Convert.ToDouble((valueArray_zakup.GetValue(i, 13) ?? "0").ToString().Replace(".", ","));
                    drA["K_50"] = Convert.ToDouble((valueArray_zakup.GetValue(i, 14) ?? "0").ToString().Replace(".", ","));
                    _Ds.Tables["Zakup"].Rows.Add(drA);
                }
            }
            catch (Exception ex)
            {
                // After a purchase-sheet error, the method still reaches the final return and
                // returns false.
                blnCzyPrzepisany = false;
                MessageBox.Show("Podczas importu arkusza zakupowego napotkano błąd: " + ex.Message);
            }
            // True only if neither catch block ran and no header lookup returned an empty id.
            return blnCzyPrzepisany;
        }
    }
}
