/*
 * Imports a four-sheet Excel workbook of VAT records into the in-memory DataSet _Ds. The workbook
 * is opened through Excel interop and each sheet's used range is copied into an object array.
 * Excel is then closed, and all later work reads only those arrays. The first sheet fills the
 * Naglowek and Podmiot header objects from fixed cells. The sales, purchase and declaration sheets
 * are then turned row by row into rows of the Sprzedaz, Zakup and Deklaracja tables, whose columns
 * come from the database schema. Each row is tied to the header id returned by ZnajdzArkusz, and
 * problems are reported through BaseData.DelegatWalidacja or a message box.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using MAPRegon;
using System.Runtime.CompilerServices;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Returns true unless one of the section catches or the outer catch ran, and returns false
        /// at once if ZnajdzArkusz gives an empty id. Rows added before such an early return stay
        /// in the tables. The SqlDataAdapter is only used for FillSchema, so this method reads no
        /// rows from the database and writes none to it.
        /// </summary>
        public bool PrzepiszDaneZExcelaStandard_JPK_V7(string sExcelFileName)
        {
            // Set to false by any catch below, but later sections still run, so one sheet can fail
            // while the others still fill their tables.
            bool bRes = true;
            try
            {
                int i_counter = 0;

                // Validation messages go through this delegate by reflection, with a two-element
                // argument array of the message text and the number 1.
                Delegate delegat = BaseData.DelegatWalidacja;

                Microsoft.Office.Interop.Excel.Application oXL;
                Microsoft.Office.Interop.Excel._Workbook oWB;
                Microsoft.Office.Interop.Excel._Worksheet oSheet_JPK;
                Microsoft.Office.Interop.Excel._Worksheet oSheet_JPK_SPRZ;
                Microsoft.Office.Interop.Excel._Worksheet oSheet_JPK_ZAKUP;
                Microsoft.Office.Interop.Excel._Worksheet oSheet_JPK_DEKLARACJA;

                // A separate, hidden Excel instance is started for this import and quit right
                // after the values are copied out.
                oXL = new Microsoft.Office.Interop.Excel.Application();
                oXL.Visible = false;
                oWB = (Microsoft.Office.Interop.Excel._Workbook)(oXL.Workbooks.Open(sExcelFileName, Type.Missing, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing));
                // Worksheets are indexed from 1 and the order is fixed: header, sales, purchases,
                // declaration. A workbook with fewer than four sheets fails here and lands in the
                // outer catch.
                oSheet_JPK = (Microsoft.Office.Interop.Excel._Worksheet)oWB.Worksheets[1];
                oSheet_JPK_SPRZ = (Microsoft.Office.Interop.Excel._Worksheet)oWB.Worksheets[2];
                oSheet_JPK_ZAKUP = (Microsoft.Office.Interop.Excel._Worksheet)oWB.Worksheets[3];
                oSheet_JPK_DEKLARACJA = (Microsoft.Office.Interop.Excel._Worksheet)oWB.Worksheets[4];


                Microsoft.Office.Interop.Excel.Range oRng_JPK;
                Microsoft.Office.Interop.Excel.Range oRng_JPK_SPRZ;
                Microsoft.Office.Interop.Excel.Range oRng_JPK_ZAKUP;
                Microsoft.Office.Interop.Excel.Range oRng_JPK_DEKLARACJA;

                // UsedRange covers only cells Excel considers in use, so array row 1 is the first
                // used row of each sheet, not necessarily the sheet's row 1.
                oRng_JPK = oSheet_JPK.UsedRange;
                oRng_JPK_SPRZ = oSheet_JPK_SPRZ.UsedRange;
                oRng_JPK_ZAKUP = oSheet_JPK_ZAKUP.UsedRange;
                oRng_JPK_DEKLARACJA = oSheet_JPK_DEKLARACJA.UsedRange;

                // Range.Value for a multi-cell range gives a 1-based object[,] where blank cells
                // are null. Every index below, such as [3, 1] or GetValue(w, 36), relies on that
                // 1-based layout.
                object[,] xArr_JPK = (object[,])oRng_JPK.Value;
                object[,] xArr_JPK_SPRZ = (object[,])oRng_JPK_SPRZ.Value;
                object[,] xArr_JPK_ZAKUP = (object[,])oRng_JPK_ZAKUP.Value;
                object[,] xArr_JPK_DEKLARACJA = (object[,])oRng_JPK_DEKLARACJA.Value;


                // The workbook is closed without saving and Excel quits before any row is
                // processed, since everything needed is already in the four arrays.
                oWB.Close(false, Type.Missing, Type.Missing);
                oXL.Quit();

                i_counter = 0;
                // Running numbers for LpSprzedazy and LpZakupu. They count only rows that passed
                // the skip and year checks, so the numbering has no gaps even when blank rows are
                // skipped.
                int iLpSprzedazy = 0;
                int iLpZakup = 0;
                string sIdArkusza = "0";
                // Emptied before the first ZnajdzArkusz call of this import.
                SlownikOkresow.Clear();

                // The adapter's select command is swapped for each table, and FillSchema takes the
                // column layout from the database table without loading rows.
                SqlDataAdapter da = new SqlDataAdapter("", BaseData.CurrCnnStr);

                // Clearing all tables first means each import rebuilds the schemas below and
                // starts with no rows from an earlier import.
                _Ds.Tables.Clear();

                if ((_Ds.Tables["Sprzedaz"] == null))
                {
                    da.SelectCommand.CommandText = "select * from dbo.tbl_v7_Sprzedaz";
                    da.FillSchema(_Ds, SchemaType.Source, "Sprzedaz");
                }
                else
                {
                    _Ds.Tables["Sprzedaz"].Rows.Clear();
                }

                if ((_Ds.Tables["Zakup"] == null))
                {
                    da.SelectCommand.CommandText = "select * from dbo.tbl_v7_Zakup";
                    da.FillSchema(_Ds, SchemaType.Source, "Zakup");
                }
                else
                {
                    _Ds.Tables["Zakup"].Rows.Clear();
                }

                // The Deklaracja table is created if absent, and FillSchema then adds the columns
                // of dbo.tbl_v7_Deklaracja to it.
                if (!(_Ds.Tables.Contains("Deklaracja")))
                {
                    _Ds.Tables.Add("Deklaracja");
                }

                da.SelectCommand.CommandText = "select * from dbo.tbl_v7_Deklaracja";
                da.FillSchema(_Ds, SchemaType.Source, "Deklaracja");

                // Rows are cleared after the schema step, so the declaration table starts empty
                // for this import.
                _Ds.Tables["Deklaracja"].Rows.Clear();

                MAPRegon.MAP_Regon dwRegon = new MAPRegon.MAP_Regon();

                // The row count of the used range plus one is the loop's exclusive upper bound.
                // For a range of 10 rows, q = 11 and w runs from 2 to 10, so array row 1 is
                // treated as the column header and never imported.
                int q = xArr_JPK_SPRZ.GetLength(0) + 1;

                WyczyscNPZS();

                // The header values sit in row 3 of the first sheet's used range, columns 1 to 19.
                // Empty cells become empty strings.
                Naglowek.KodFormularza = xArr_JPK[3, 1] == null ? "" : xArr_JPK[3, 1].ToString();
                Naglowek.WariantFormularza = xArr_JPK[3, 2] == null ? "" : xArr_JPK[3, 2].ToString();
                Naglowek.CelZlozenia = xArr_JPK[3, 3] == null ? "" : xArr_JPK[3, 3].ToString();
                // Unlike the other header fields, an empty creation date falls back to today's
                // date in the current culture's short format.
                Naglowek.DataWytworzeniaJPK = xArr_JPK[3, 4] == null ? DateTime.Now.ToShortDateString() : xArr_JPK[3, 4].ToString();
                Naglowek.DataOd = xArr_JPK[3, 5] == null ? "" : xArr_JPK[3, 5].ToString();
                Naglowek.DataDo = xArr_JPK[3, 6] == null ? "" : xArr_JPK[3, 6].ToString();
                Naglowek.DomyslnyKodWaluty = xArr_JPK[3, 7] == null ? "" : xArr_JPK[3, 7].ToString();
                Naglowek.KodUrzedu = xArr_JPK[3, 8] == null ? "" : xArr_JPK[3, 8].ToString();
                Naglowek.Miesiac = xArr_JPK[3, 9] == null ? "" : xArr_JPK[3, 9].ToString();
                Naglowek.Rok = xArr_JPK[3, 10] == null ? "" : xArr_JPK[3, 10].ToString();
                Naglowek.Kwartal = xArr_JPK[3, 11] == null ? "" : xArr_JPK[3, 11].ToString();
                Naglowek.KodFormularzaDekl = xArr_JPK[3, 12] == null ? "" : xArr_JPK[3, 12].ToString();
                Naglowek.V7_KodSystemowy = xArr_JPK[3, 13] == null ? "" : xArr_JPK[3, 13].ToString();
                Naglowek.V7_RodzajZobowiazania = xArr_JPK[3, 14] == null ? "" : xArr_JPK[3, 14].ToString();
                Naglowek.V7_KodPodatku = xArr_JPK[3, 15] == null ? "" : xArr_JPK[3, 15].ToString();
                Naglowek.V7_WersjaSchemy = xArr_JPK[3, 16] == null ? "" : xArr_JPK[3, 16].ToString();
                Naglowek.WariantFormularzaDekl = xArr_JPK[3, 17] == null ? "" : xArr_JPK[3, 17].ToString();
                Naglowek.KodSystemowy = xArr_JPK[3, 18] == null ? "" : xArr_JPK[3, 18].ToString();
                Naglowek.WersjaSchemy = xArr_JPK[3, 19] == null ? "" : xArr_JPK[3, 19].ToString();


                // The subject data sit in row 7 of the same range, columns 1 to 7, with empty
                // cells turned into empty strings.
                Podmiot.NIP = xArr_JPK[7, 1] == null ? "" : xArr_JPK[7, 1].ToString();
                Podmiot.PelnaNazwa = xArr_JPK[7, 2] == null ? "" : xArr_JPK[7, 2].ToString();
                Podmiot.Email = xArr_JPK[7, 3] == null ? "" : xArr_JPK[7, 3].ToString();
                Podmiot.Telefon = xArr_JPK[7, 4] == null ? "" : xArr_JPK[7, 4].ToString();

                Podmiot.ImiePierwsze = xArr_JPK[7, 5] == null ? "" : xArr_JPK[7, 5].ToString();
                Podmiot.Nazwisko = xArr_JPK[7, 6] == null ? "" : xArr_JPK[7, 6].ToString();
                Podmiot.DataUrodzenia = xArr_JPK[7, 7] == null ? "" : xArr_JPK[7, 7].ToString();


                try
                {
                    // Each sales row from 2 to the last used row becomes at most one Sprzedaz row.
                    // An exception at any row stops the whole sales loop and falls to the catch
                    // below.
                    for (int w = 2; w < q; w++)
                    {
                        i_counter++;

                        DataRow newRow;
                        newRow = _Ds.Tables["Sprzedaz"].NewRow();

                        // The date is built from the header's month and year cells, not from the
                        // row, so it is the same on every iteration. For "3" and "2021" the string
                        // "3-2021" is parsed with the current culture. If both cells are empty,
                        // the string is "-", Convert.ToDateTime throws, and the section's catch
                        // ends the import of that sheet.
                        string sMiesiac = xArr_JPK[3, 9] == null ? "" : xArr_JPK[3, 9].ToString();
                        string sRok = xArr_JPK[3, 10] == null ? "" : xArr_JPK[3, 10].ToString();
                        DateTime dData = Convert.ToDateTime(sMiesiac + "-" + sRok);

                        // A row whose first cell is null or empty is skipped silently, with no
                        // message and no Lp number, but it still advances i_counter.
                        if (string.IsNullOrEmpty(xArr_JPK_SPRZ.GetValue(w, 1)?.ToString()))
                        {
                            continue;
                        }

                        // Because dData comes from the header, either every non-empty row triggers
                        // this message and is skipped, or none does.
                        if (dData.Year < 2017)
                        {
                            object[] myArray = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + w, 1 };
                            delegat.Method.Invoke(delegat.Target, myArray);
                            continue;
                        }

                        // The same arguments are passed for every row, and the returned string
                        // must convert to an int for IdNaglowka. An empty result aborts the whole
                        // method with false.
                        sIdArkusza = ZnajdzArkusz(sMiesiac, dData, Naglowek.Nadawca, sRok, true, false, "DaneZObiektow");
                        if (sIdArkusza == "") { return false; }

                        newRow["IdNaglowka"] = Convert.ToInt32(sIdArkusza);

                        // The number is taken only after the header id was found, so the first
                        // imported row gets 1.
                        iLpSprzedazy++;

                        if (string.IsNullOrEmpty(xArr_JPK_SPRZ.GetValue(w, 1)?.ToString()))
                        {
                            object[] myArray = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + w, 1 };
                            delegat.Method.Invoke(delegat.Target, myArray);
                        }

                        newRow["LpSprzedazy"] = iLpSprzedazy;
                        // Column 1 holds the counterparty number and column 2 its name. Column 3
                        // is not read by this import.
                        newRow["NrKontrahenta"] = xArr_JPK_SPRZ.GetValue(w, 1) == null ? "" : xArr_JPK_SPRZ.GetValue(w, 1).ToString();
                        newRow["NazwaKontrahenta"] = xArr_JPK_SPRZ.GetValue(w, 2) == null ? "" : xArr_JPK_SPRZ.GetValue(w, 2).ToString();


                        newRow["DowodSprzedazy"] = xArr_JPK_SPRZ.GetValue(w, 4) == null ? "" : xArr_JPK_SPRZ.GetValue(w, 4).ToString();
                        // Date and type cells are stored as the raw cell object, so the DataTable
                        // column type decides how the value is converted on assignment. Empty
                        // cells become DBNull.
                        newRow["DataWystawienia"] = xArr_JPK_SPRZ.GetValue(w, 5) == null ? DBNull.Value : xArr_JPK_SPRZ.GetValue(w, 5);
                        newRow["DataSprzedazy"] = xArr_JPK_SPRZ.GetValue(w, 6) == null ? DBNull.Value : xArr_JPK_SPRZ.GetValue(w, 6);
                        newRow["TypDokumentu"] = xArr_JPK_SPRZ.GetValue(w, 7) == null ? DBNull.Value : xArr_JPK_SPRZ.GetValue(w, 7);
                        newRow["KodKrajuNadaniaTin"] = xArr_JPK_SPRZ.GetValue(w, 8) == null ? DBNull.Value : xArr_JPK_SPRZ.GetValue(w, 8);
                        // These four columns default to DBNull, and only variant 2 of the form may
                        // overwrite them below.
                        newRow["WSTO_EE"] = DBNull.Value;
                        newRow["IED"] = DBNull.Value;
                        newRow["TerminPlatnosci"] = DBNull.Value;
                        newRow["DataZaplaty"] = DBNull.Value;
                        // The variant 2 cells at columns 64 to 67 are read inside their own empty
                        // catch. If the sales sheet is narrower, the index error is swallowed, the
                        // four columns stay DBNull, and the row is still imported.
                        try
                        {
                            if (Naglowek.WariantFormularza == "2")
                            {
                                // Only a cell reading exactly "1" sets the flag, which is stored
                                // as the string "True". Any other value leaves DBNull.
                                if (xArr_JPK_SPRZ.GetValue(w, 64)?.ToString() == "1")
                                    newRow["WSTO_EE"] = "True";
                                if (xArr_JPK_SPRZ.GetValue(w, 65)?.ToString() == "1")
                                    newRow["IED"] = "True";

                                // A null check on ToString gives the same result as a null check
                                // on the cell, so an empty cell stores DBNull and any other cell
                                // stores its raw value.
                                newRow["TerminPlatnosci"] = (xArr_JPK_SPRZ.GetValue(w, 66)?.ToString() == null ? DBNull.Value : xArr_JPK_SPRZ.GetValue(w, 66));
                                newRow["DataZaplaty"] = (xArr_JPK_SPRZ.GetValue(w, 67)?.ToString() == null ? DBNull.Value : xArr_JPK_SPRZ.GetValue(w, 67));
                            }
                        }
                        catch { }


                        // The GTU_01 to GTU_13 markers come from columns 9 to 21, an offset of 8.
                        // An empty cell stores the string "0", while a filled cell stores its raw
                        // value.
                        newRow["GTU_01"] = xArr_JPK_SPRZ.GetValue(w, 9) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 9);
                        newRow["GTU_02"] = xArr_JPK_SPRZ.GetValue(w, 10) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 10);
                        newRow["GTU_03"] = xArr_JPK_SPRZ.GetValue(w, 11) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 11);
                        newRow["GTU_04"] = xArr_JPK_SPRZ.GetValue(w, 12) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 12);
                        newRow["GTU_05"] = xArr_JPK_SPRZ.GetValue(w, 13) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 13);
                        newRow["GTU_06"] = xArr_JPK_SPRZ.GetValue(w, 14) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 14);
                        newRow["GTU_07"] = xArr_JPK_SPRZ.GetValue(w, 15) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 15);
                        newRow["GTU_08"] = xArr_JPK_SPRZ.GetValue(w, 16) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 16);
                        newRow["GTU_09"] = xArr_JPK_SPRZ.GetValue(w, 17) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 17);
                        newRow["GTU_10"] = xArr_JPK_SPRZ.GetValue(w, 18) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 18);
                        newRow["GTU_11"] = xArr_JPK_SPRZ.GetValue(w, 19) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 19);
                        newRow["GTU_12"] = xArr_JPK_SPRZ.GetValue(w, 20) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 20);
                        newRow["GTU_13"] = xArr_JPK_SPRZ.GetValue(w, 21) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 21);

                        // Procedure flags from columns 22 to 34 are stored as booleans. An empty
                        // cell gives false without calling BoolFromString, and otherwise its
                        // string form is passed to BoolFromString.
                        newRow["SW"] = xArr_JPK_SPRZ.GetValue(w, 22) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 22).ToString());
                        newRow["EE"] = xArr_JPK_SPRZ.GetValue(w, 23) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 23).ToString());
                        newRow["TP"] = xArr_JPK_SPRZ.GetValue(w, 24) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 24).ToString());
                        newRow["TT_WNT"] = xArr_JPK_SPRZ.GetValue(w, 25) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 25).ToString());
                        newRow["TT_D"] = xArr_JPK_SPRZ.GetValue(w, 26) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 26).ToString());
                        newRow["MR_T"] = xArr_JPK_SPRZ.GetValue(w, 27) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 27).ToString());
                        newRow["MR_UZ"] = xArr_JPK_SPRZ.GetValue(w, 28) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 28).ToString());
                        newRow["I_42"] = xArr_JPK_SPRZ.GetValue(w, 29) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 29).ToString());
                        newRow["I_63"] = xArr_JPK_SPRZ.GetValue(w, 30) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 30).ToString());
                        newRow["B_SPV"] = xArr_JPK_SPRZ.GetValue(w, 31) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 31).ToString());
                        newRow["B_SPV_DOSTAWA"] = xArr_JPK_SPRZ.GetValue(w, 32) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 32).ToString());
                        newRow["B_MPV_PROWIZJA"] = xArr_JPK_SPRZ.GetValue(w, 33) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 33).ToString());

                        newRow["MPP"] = xArr_JPK_SPRZ.GetValue(w, 34) != null && BoolFromString(xArr_JPK_SPRZ.GetValue(w, 34).ToString());
                        // A null or empty cell stores 0 instead of DBNull. Any other value is
                        // stored raw.
                        newRow["KorektaPodstawyOpodt"] = string.IsNullOrEmpty(xArr_JPK_SPRZ.GetValue(w, 35)?.ToString()) ? 0 : xArr_JPK_SPRZ.GetValue(w, 35);

                        // Zeroes K_10 through K_36 (27 columns), since the loop bound 37 is
                        // exclusive. The assignments below then fill the same range.
                        for (int y = 10; y < 37; y++)
                            newRow["K_" + y] = 0;

                        newRow["K_10"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 36) ?? "0").ToString().Replace(".", ","));
                        newRow["K_11"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 37) ?? "0").ToString().Replace(".", ","));
                        newRow["K_12"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 38) ?? "0").ToString().Replace(".", ","));
                        newRow["K_13"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 39) ?? "0").ToString().Replace(".", ","));
                        newRow["K_14"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 40) ?? "0").ToString().Replace(".", ","));
                        newRow["K_15"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 41) ?? "0").ToString().Replace(".", ","));
                        newRow["K_16"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 42) ?? "0").ToString().Replace(".", ","));
                        newRow["K_17"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 43) ?? "0").ToString().Replace(".", ","));
                        newRow["K_18"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 44) ?? "0").ToString().Replace(".", ","));
                        newRow["K_19"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 45) ?? "0").ToString().Replace(".", ","));
                        newRow["K_20"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 46) ?? "0").ToString().Replace(".", ","));
                        newRow["K_21"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 47) ?? "0").ToString().Replace(".", ","));
                        newRow["K_22"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 48) ?? "0").ToString().Replace(".", ","));
                        newRow["K_23"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 49) ?? "0").ToString().Replace(".", ","));
                        newRow["K_24"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 50) ?? "0").ToString().Replace(".", ","));
                        newRow["K_25"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 51) ?? "0").ToString().Replace(".", ","));
                        newRow["K_26"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 52) ?? "0").ToString().Replace(".", ","));
                        newRow["K_27"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 53) ?? "0").ToString().Replace(".", ","));
                        newRow["K_28"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 54) ?? "0").ToString().Replace(".", ","));
                        newRow["K_29"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 55) ?? "0").ToString().Replace(".", ","));
                        newRow["K_30"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 56) ?? "0").ToString().Replace(".", ","));
                        newRow["K_31"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 57) ?? "0").ToString().Replace(".", ","));
                        newRow["K_32"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 58) ?? "0").ToString().Replace(".", ","));
                        newRow["K_33"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 59) ?? "0").ToString().Replace(".", ","));
                        newRow["K_34"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 60) ?? "0").ToString().Replace(".", ","));
                        newRow["K_35"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 61) ?? "0").ToString().Replace(".", ","));
                        newRow["K_36"] = Convert.ToDouble((xArr_JPK_SPRZ.GetValue(w, 62) ?? "0").ToString().Replace(".", ","));

                        // The margin-sale value in column 63 is stored raw, or as "0" when empty.
                        newRow["SprzedazVAT_Marza"] = xArr_JPK_SPRZ.GetValue(w, 63) == null ? "0" : xArr_JPK_SPRZ.GetValue(w, 63);

                        
                        // A row is added only after every column above was set, so a row that
                        // throws part way is never in the table. Rows added earlier in the loop
                        // remain.
                        _Ds.Tables["Sprzedaz"].Rows.Add(newRow);
                    }
                }
                catch (Exception ex)
                {
                    // The reported line is i_counter, which is the array row index minus one.
                    bRes = false;
                    MessageBox.Show("Podczas importu arkusza sprzedażowego napotkano błąd(linia:" + i_counter.ToString() + "): " + ex.Message);
                }


                try
                {
                    // The counter restarts, so a reported purchase line also equals the array row
                    // index minus one.
                    i_counter = 0;

                    // The bound comes from the purchase sheet's own row count and follows the same
                    // rule as the sales loop.
                    q = xArr_JPK_ZAKUP.GetLength(0) + 1;
                    for (int w = 2; w < q; w++)
                    {
                        i_counter++;

                        DataRow newRow;
                        newRow = _Ds.Tables["Zakup"].NewRow();

                        // As in the sales loop, the period is taken from the header row, not from
                        // the purchase row.
                        string sMiesiac = xArr_JPK[3, 9] == null ? "" : xArr_JPK[3, 9].ToString();
                        string sRok = xArr_JPK[3, 10] == null ? "" : xArr_JPK[3, 10].ToString();
                        DateTime dData = Convert.ToDateTime(sMiesiac + "-" + sRok);

                        if (string.IsNullOrEmpty(xArr_JPK_ZAKUP.GetValue(w, 1)?.ToString()))
                        {
                            continue;
                        }


                        if (dData.Year < 2017)
                        {
                            object[] myArray = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + w, 1 };
                            delegat.Method.Invoke(delegat.Target, myArray);
                            continue;
                        }

                        // Purchase rows use the same header-id lookup as sales, and an empty id
                        // again aborts the whole method with false.
                        sIdArkusza = ZnajdzArkusz(sMiesiac, dData, Naglowek.Nadawca, sRok, true, false, "DaneZObiektow");
                        if (sIdArkusza == "") { return false; }

                        newRow["IdNaglowka"] = Convert.ToInt32(sIdArkusza);

                        iLpSprzedazy++;
                        // Purchase rows are numbered from 1 independently through iLpZakup. The
                        // value stored in LpZakupu comes only from that counter.
                        iLpZakup++;
                        newRow["LpZakupu"] = iLpZakup;

                        if (xArr_JPK_ZAKUP.GetValue(w, 1) == null)
                        {
                            object[] myArray = { "W pliku stwierdzono brak danych NIP dostawcy, wiersz: " + w, 1 };
                            delegat.Method.Invoke(delegat.Target, myArray);
                        }

                        // A first cell holding only spaces passes the IsNullOrEmpty skip above. It
                        // is reported here as a missing supplier number, and the row is still
                        // imported with that text.
                        if (xArr_JPK_ZAKUP.GetValue(w, 1) != null && xArr_JPK_ZAKUP.GetValue(w, 1).ToString().Trim() == "")
                        {
                            object[] myArray = { "W pliku stwierdzono brak danych NIP dostawcy, wiersz: " + w, 1 };
                            delegat.Method.Invoke(delegat.Target, myArray);
                        }


                        // Supplier number and name come from columns 1 and 2. Column 3 is not
                        // read, and the document number comes from column 4.
                        newRow["NrDostawcy"] = xArr_JPK_ZAKUP.GetValue(w, 1) == null ? "" : xArr_JPK_ZAKUP.GetValue(w, 1).ToString();
                        newRow["NazwaDostawcy"] = xArr_JPK_ZAKUP.GetValue(w, 2) == null ? "" : xArr_JPK_ZAKUP.GetValue(w, 2).ToString();

                        newRow["DowodZakupu"] = xArr_JPK_ZAKUP.GetValue(w, 4) == null ? "" : xArr_JPK_ZAKUP.GetValue(w, 4).ToString();
                        // Purchase and receipt dates, document type and country code are stored as
                        // raw cell values, or as DBNull when empty.
                        newRow["DataZakupu"] = xArr_JPK_ZAKUP.GetValue(w, 5) == null ? DBNull.Value : xArr_JPK_ZAKUP.GetValue(w, 5);
                        newRow["DataWplywu"] = xArr_JPK_ZAKUP.GetValue(w, 6) == null ? DBNull.Value : xArr_JPK_ZAKUP.GetValue(w, 6);

                        newRow["DokumentZakupu"] = xArr_JPK_ZAKUP.GetValue(w, 7) == null ? DBNull.Value : xArr_JPK_ZAKUP.GetValue(w, 7);
                        newRow["KodKrajuNadaniaTin"] = xArr_JPK_ZAKUP.GetValue(w, 8) == null ? DBNull.Value : xArr_JPK_ZAKUP.GetValue(w, 8);

                        // Unlike the sales sheet, where MPP becomes a boolean, here MPP and IMP
                        // are stored as the raw cell value or DBNull.
                        newRow["MPP"] = (xArr_JPK_ZAKUP.GetValue(w, 9) == null ? DBNull.Value : xArr_JPK_ZAKUP.GetValue(w, 9));
                        newRow["IMP"] = (xArr_JPK_ZAKUP.GetValue(w, 10) == null ? DBNull.Value : xArr_JPK_ZAKUP.GetValue(w, 10));


                        // Zeroes K_40 through K_47, eight columns, as the bound 48 is exclusive.
                        for (int y = 40; y < 48; y++)
                            newRow["K_" + y] = 0;

                        // K_40 to K_47 map to columns 11 to 18, an offset of 29. They use the same
                        // dot-to-comma conversion as the sales amounts, and non-numeric text
                        // throws and ends the purchase section.
                        newRow["K_40"] = Convert.ToDouble((xArr_JPK_ZAKUP.GetValue(w, 11) ?? "0").ToString().Replace(".", ","));
                        newRow["K_41"] = Convert.ToDouble((xArr_JPK_ZAKUP.GetValue(w, 12) ?? "0").ToString().Replace(".", ","));
                        newRow["K_42"] = Convert.ToDouble((xArr_JPK_ZAKUP.GetValue(w, 13) ?? "0").ToString().Replace(".", ","));
                        newRow["K_43"] = Convert.ToDouble((xArr_JPK_ZAKUP.GetValue(w, 14) ?? "0").ToString().Replace(".", ","));
                        newRow["K_44"] = Convert.ToDouble((xArr_JPK_ZAKUP.GetValue(w, 15) ?? "0").ToString().Replace(".", ","));
                        newRow["K_45"] = Convert.ToDouble((xArr_JPK_ZAKUP.GetValue(w, 16) ?? "0").ToString().Replace(".", ","));
                        newRow["K_46"] = Convert.ToDouble((xArr_JPK_ZAKUP.GetValue(w, 17) ?? "0").ToString().Replace(".", ","));
                        newRow["K_47"] = Convert.ToDouble((xArr_JPK_ZAKUP.GetValue(w, 18) ?? "0").ToString().Replace(".", ","));


                        
                        // As with sales, a purchase row is added only after all of its columns
                        // were set successfully.
                        _Ds.Tables["Zakup"].Rows.Add(newRow);
                    }
                }
                catch (Exception ex)
                {
                    // A purchase failure leaves the sales rows already imported, and the method
                    // goes on to the declaration sheet.
                    bRes = false;
                    MessageBox.Show("Podczas importu arkusza zakupowego napotkano błąd(linia:" + i_counter.ToString() + "): " + ex.Message);
                }


                // --- ARKUSZ DEKLARACJA ------------------
                try
                {
                    // The declaration loop also starts at array row 2, with its bound taken from
                    // the declaration sheet's row count.
                    q = xArr_JPK_DEKLARACJA.GetLength(0) + 1;
                    for (int w = 2; w < q; w++)
                    {
                        DataRow newRow;
                        newRow = _Ds.Tables["Deklaracja"].NewRow();
                        string sMiesiac = xArr_JPK[3, 9] == null ? "" : xArr_JPK[3, 9].ToString();
                        string sRok = xArr_JPK[3, 10] == null ? "" : xArr_JPK[3, 10].ToString();
                        DateTime dData = Convert.ToDateTime(sMiesiac + "-" + sRok);
                        double result;

                        // The declaration loop has no blank-row skip, so every row from 2 to the
                        // end of the used range is added once the year and header-id checks pass.
                        if (dData.Year < 2017)
                        {
                            object[] myArray = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + w, 1 };
                            delegat.Method.Invoke(delegat.Target, myArray);
                            continue;
                        }

                        // The declaration uses the same header lookup, so all three tables share
                        // the id derived from the header month and year.
                        sIdArkusza = ZnajdzArkusz(sMiesiac, dData, Naglowek.Nadawca, sRok, true, false, "DaneZObiektow");
                        if (sIdArkusza == "") { return false; }

                        newRow["IdNaglowka"] = Convert.ToInt32(sIdArkusza);

                        // The first declaration cell is checked for emptiness and reported, but
                        // the row is still imported. That same cell also supplies P_10 below.
                        if (string.IsNullOrEmpty(xArr_JPK_DEKLARACJA.GetValue(w, 1)?.ToString()))
                        {
                            object[] myArray = { "W pliku stwierdzono brak danych NIP dostawcy, wiersz: " + w, 1 };
                            delegat.Method.Invoke(delegat.Target, myArray);
                        }
                        // Zeroes P_10 through P_59. The assignments below cover P_10 to P_69 from
                        // columns 1 to 60, an offset of 9.
                        for (int y = 10; y < 60; y++)
                            newRow["P_" + y] = 0;

                        // Unlike the sales and purchase amounts, a declaration cell that does not
                        // parse never throws. Null gives "0" because TryParse on null returns
                        // false, "abc" gives "0", and "1.5" becomes "1,5", which is then
                        // converted.
                        newRow["P_10"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 1)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 1).ToString().Replace(".", ",") : "0");
                        newRow["P_11"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 2)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 2).ToString().Replace(".", ",") : "0");
                        newRow["P_12"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 3)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 3).ToString().Replace(".", ",") : "0");
                        newRow["P_13"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 4)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 4).ToString().Replace(".", ",") : "0");
                        newRow["P_14"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 5)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 5).ToString().Replace(".", ",") : "0");
                        newRow["P_15"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 6)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 6).ToString().Replace(".", ",") : "0");
                        newRow["P_16"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 7)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 7).ToString().Replace(".", ",") : "0");
                        newRow["P_17"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 8)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 8).ToString().Replace(".", ",") : "0");
                        newRow["P_18"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 9)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 9).ToString().Replace(".", ",") : "0");
                        newRow["P_19"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 10)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 10).ToString().Replace(".", ",") : "0");
                        newRow["P_20"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 11)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 11).ToString().Replace(".", ",") : "0");
                        newRow["P_21"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 12)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 12).ToString().Replace(".", ",") : "0");
                        newRow["P_22"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 13)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 13).ToString().Replace(".", ",") : "0");
                        newRow["P_23"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 14)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 14).ToString().Replace(".", ",") : "0");
                        newRow["P_24"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 15)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 15).ToString().Replace(".", ",") : "0");
                        newRow["P_25"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 16)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 16).ToString().Replace(".", ",") : "0");
                        newRow["P_26"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 17)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 17).ToString().Replace(".", ",") : "0");
                        newRow["P_27"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 18)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 18).ToString().Replace(".", ",") : "0");
                        newRow["P_28"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 19)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 19).ToString().Replace(".", ",") : "0");
                        newRow["P_29"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 20)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 20).ToString().Replace(".", ",") : "0");
                        newRow["P_30"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 21)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 21).ToString().Replace(".", ",") : "0");
                        newRow["P_31"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 22)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 22).ToString().Replace(".", ",") : "0");
                        newRow["P_32"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 23)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 23).ToString().Replace(".", ",") : "0");
                        newRow["P_33"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 24)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 24).ToString().Replace(".", ",") : "0");
                        newRow["P_34"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 25)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 25).ToString().Replace(".", ",") : "0");
                        newRow["P_35"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 26)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 26).ToString().Replace(".", ",") : "0");
                        newRow["P_36"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 27)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 27).ToString().Replace(".", ",") : "0");
                        newRow["P_37"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 28)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 28).ToString().Replace(".", ",") : "0");
                        newRow["P_38"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 29)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 29).ToString().Replace(".", ",") : "0");
                        newRow["P_39"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 30)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 30).ToString().Replace(".", ",") : "0");
                        newRow["P_40"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 31)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 31).ToString().Replace(".", ",") : "0");
                        newRow["P_41"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 32)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 32).ToString().Replace(".", ",") : "0");
                        newRow["P_42"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 33)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 33).ToString().Replace(".", ",") : "0");
                        newRow["P_43"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 34)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 34).ToString().Replace(".", ",") : "0");
                        newRow["P_44"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 35)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 35).ToString().Replace(".", ",") : "0");
                        newRow["P_45"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 36)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 36).ToString().Replace(".", ",") : "0");
                        newRow["P_46"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 37)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 37).ToString().Replace(".", ",") : "0");
                        newRow["P_47"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 38)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 38).ToString().Replace(".", ",") : "0");
                        newRow["P_48"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 39)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 39).ToString().Replace(".", ",") : "0");
                        newRow["P_49"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 40)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 40).ToString().Replace(".", ",") : "0");
                        newRow["P_50"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 41)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 41).ToString().Replace(".", ",") : "0");
                        newRow["P_51"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 42)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 42).ToString().Replace(".", ",") : "0");
                        newRow["P_52"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 43)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 43).ToString().Replace(".", ",") : "0");
                        newRow["P_53"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 44)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 44).ToString().Replace(".", ",") : "0");
                        newRow["P_54"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 45)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 45).ToString().Replace(".", ",") : "0");
                        newRow["P_55"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 46)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 46).ToString().Replace(".", ",") : "0");
                        newRow["P_56"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 47)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 47).ToString().Replace(".", ",") : "0");
                        newRow["P_57"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 48)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 48).ToString().Replace(".", ",") : "0");
                        newRow["P_58"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 49)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 49).ToString().Replace(".", ",") : "0");
                        newRow["P_59"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 50)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 50).ToString().Replace(".", ",") : "0");
                        newRow["P_60"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 51)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 51).ToString().Replace(".", ",") : "0");
                        newRow["P_61"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 52)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 52).ToString().Replace(".", ",") : "0");
                        newRow["P_62"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 53)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 53).ToString().Replace(".", ",") : "0");
                        newRow["P_63"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 54)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 54).ToString().Replace(".", ",") : "0");
                        newRow["P_64"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 55)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 55).ToString().Replace(".", ",") : "0");
                        newRow["P_65"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 56)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 56).ToString().Replace(".", ",") : "0");
                        newRow["P_66"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 57)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 57).ToString().Replace(".", ",") : "0");
                        newRow["P_67"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 58)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 58).ToString().Replace(".", ",") : "0");
                        newRow["P_68"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 59)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 59).ToString().Replace(".", ",") : "0");
                        newRow["P_69"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 60)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 60).ToString().Replace(".", ",") : "0");

                        // The P_ORDZU cell in column 61 is stored raw, or as DBNull when empty.
                        newRow["P_ORDZU"] = xArr_JPK_DEKLARACJA.GetValue(w, 61) == null ? DBNull.Value : xArr_JPK_DEKLARACJA.GetValue(w, 61);

                        // These three fields are read only for variant 2 of the form. They are not
                        // wrapped in an inner catch, so a declaration sheet narrower than 64
                        // columns throws here and ends the declaration section.
                        if (Naglowek.WariantFormularza == "2")
                        {
                            newRow["P_540"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 62)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 62).ToString().Replace(".", ",") : "0");
                            newRow["P_560"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 63)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 63).ToString().Replace(".", ",") : "0");
                            newRow["P_660"] = Convert.ToDouble(double.TryParse(xArr_JPK_DEKLARACJA.GetValue(w, 64)?.ToString()?.Replace(".", ","), out result) ? xArr_JPK_DEKLARACJA.GetValue(w, 64).ToString().Replace(".", ",") : "0");
                        }
                        
                        // Declaration rows are added in sheet order with no running number of
                        // their own.
                        _Ds.Tables["Deklaracja"].Rows.Add(newRow);
                    }
                }
                catch (Exception ex)
                {
                    // The declaration message gives no row counter, unlike the sales and purchase
                    // messages.
                    bRes = false;
                    MessageBox.Show("Podczas importu arkusza deklaracji napotkano błąd: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers opening Excel, reading the ranges, preparing the schemas
                // and the header rows. A failure here also makes the method return false.
                bRes = false;
                MessageBox.Show("Wystąpił błąd" + ex.Message + "Linia:" + i.ToString());
            }

            // The DataSet tables hold whatever rows were added, whether the result is true or
            // false.
            return bRes;
        }
    }
}
