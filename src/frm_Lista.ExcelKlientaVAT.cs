/*
 * Imports one VAT register worksheet from Excel into the in-memory `_Ds` tables "Sprzedaz" and
 * "Zakup", whose columns are rebuilt from the database schema. The first sheet's used range is
 * copied into a 1-based object array and Excel is closed before any row is read. Cell (2,1)
 * decides the layout: "Business Unit" rows become sales rows, and "Supplier" rows become purchase
 * rows. Supplier rows with reverse-charge codes also produce a matching sales row. Each imported
 * row is tied to a header id from `ZnajdzArkusz`, or to -1 when it has no usable date, and gets a
 * period from `BaseData.ZamienDateNaPeriod`. Problems are reported as messages through the
 * `BaseData.DelegatWalidacja` delegate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Returns false when the file type is not recognised, when `ZnajdzArkusz` yields an empty
        /// id, when any exception stops the import, or when a supplier row has no name, address or
        /// NIP. Rows added before an early return or an exception stay in `_Ds`.
        /// </summary>
        public bool PrzepiszDaneZExcelaJPK_VAT(string sExcelFileName)
        {
            bool result;
            result = true;
            // Every warning below is raised through this delegate with a two-element array: the
            // message text and the number 1 or 2.
            Delegate d = BaseData.DelegatWalidacja;
            // Excel runs hidden and the workbook opens read-only. Only the first worksheet's
            // UsedRange is read.
            Excel.Application xlApp = new Excel.Application();
            xlApp.Visible = false;
            Excel.Workbook xlWorkBook = xlApp.Workbooks.Open(sExcelFileName, ReadOnly: true);
            Excel.Worksheet xlWorkSheet = (Excel.Worksheet)xlWorkBook.Worksheets[1];
            Excel.Range xlRange = xlWorkSheet.UsedRange;
            // Range.Value gives a 1-based object[rows, columns] array. All later reads, and the
            // supplier write-backs, use this copy, so the workbook can be closed right away.
            var xlData = (object[,])xlRange.Value;
            xlWorkBook.Close(false);
            xlApp.Quit();
            i = 0;
            // iL numbers the sales rows and iKs numbers the purchase rows. Both start at 1 for
            // each import, and skipped rows do not advance them.
            int iL = 0;
            int iKs = 0;
            string sIdNaglowka = "0";
            // Cleared at the start of every import.
            SlownikOkresow.Clear();
            // The SqlDataAdapter here is used only to read table schemas, not data.
            SqlDataAdapter daSchema = new SqlDataAdapter("", BaseData.CurrCnnStr);
            if (_Ds.Tables["Sprzedaz"] != null)
            {
                // The old table is dropped so FillSchema builds an empty "Sprzedaz" with the
                // current tbl_Sprzedaz columns. Rows from a previous import do not carry over.
                _Ds.Tables.Remove("Sprzedaz");
            }

            daSchema.SelectCommand.CommandText = "select * from dbo.tbl_Sprzedaz";
            // FillSchema adds columns and keys but no rows. The Zakup branch also writes into this
            // table when it adds reverse-charge sales rows.
            daSchema.FillSchema(_Ds, SchemaType.Source, "Sprzedaz");
            if (_Ds.Tables["Zakup"] != null)
            {
                _Ds.Tables.Remove("Zakup");
            }

            daSchema.SelectCommand.CommandText = "select * from dbo.tbl_Zakup";
            daSchema.FillSchema(_Ds, SchemaType.Source, "Zakup");
            string sSelect = "";
            // The file type is read from row 2, column 1. The null and length checks return null
            // for a missing or one-row range instead of indexing out of bounds.
            string sRodzaj = (xlData != null && xlData.GetLength(0) >= 2) ? xlData[2, 1]?.ToString() : null;
            if (sRodzaj == "Business Unit")
            {
                sSelect = "Sprzedaz";
            }

            if (sRodzaj == "Supplier")
            {
                sSelect = "Zakup";
            }

            // Anything other than the two known markers, including an empty cell, stops the import
            // before any table row is built.
            if (sSelect == "")
            {
                MessageBox.Show("Identyfikacja rodzaju pliku nie powiodła sie.. \nSprawdź poprawność struktury pliku i spróbuj ponownie...", "Uwaga...",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            MAPRegon.MAP_Regon re = new MAPRegon.MAP_Regon();
            // Because the array is 1-based, GetLength(0) + 1 lets the `j < iRow` loops reach the
            // last row. For example, 10 used rows give iRow = 11, and rows 3..10 are imported.
            int iRow = xlData.GetLength(0) + 1;
            if (sSelect == "Sprzedaz")
            {
                try
                {
                    DateTime dt;
                    string sP, sPD;
                    // Data starts at row 3, so rows 1 and 2 are never imported as records.
                    for (int j = 3; j < iRow; j++)
                    {
                        DataRow drNew = _Ds.Tables["Sprzedaz"].NewRow();
                        // A row with no date in column 12, or with "CR" in column 34, gets header
                        // id -1 instead of a header lookup. It still becomes a sales row with
                        // amounts.
                        if (xlData.GetValue(j, 12) == null || (xlData.GetValue(j, 34) != null && xlData.GetValue(j, 34).ToString() == "CR"))
                        {
                            drNew["IdNaglowka"] = -1;
                            var arkusz2 = new Arkusz(tp_TypJPK);
                            // The new Arkusz is built from tp_TypJPK, and PrzeliczLP runs on it
                            // with the string "-1".
                            arkusz2.PrzeliczLP(drNew["IdNaglowka"].ToString());
                            arkusz2 = null;
                        }
                        else
                        {
                            // Only reached when column 12 is non-null, so dt always comes from
                            // parsing that cell's text. Text that does not parse as a date throws,
                            // and the catch below ends the whole sales import.
                            dt = Convert.ToDateTime(xlData.GetValue(j, 12) == null ? Convert.ToDateTime(null) : 
                                                    Convert.ToDateTime(xlData.GetValue(j, 12).ToString()));
                            sP = (xlData.GetValue(j, 24) == null ? "" : xlData.GetValue(j, 24).ToString());
                            sPD = (xlData.GetValue(j, 23) == null ? "" : xlData.GetValue(j, 23).ToString());
                            // Rows dated before 2017 are reported and skipped before they touch
                            // any counter or table. For example, 2016-12-31 is skipped and
                            // 2017-01-01 is kept.
                            if (dt.Year < 2017)
                            {
                                object[] _p = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + j.ToString(), 1 };
                                d.Method.Invoke(d.Target, _p);

                                continue;
                            }

                            // The header is chosen from column 24 (sP), the column 12 date, the
                            // sender, and column 23 (sPD). An empty result aborts the whole import
                            // and returns false at once.
                            sIdNaglowka = ZnajdzArkusz(sP, dt, Naglowek.Nadawca, sPD, true, false, "okres zgodny z Vat Declaration Date");
                            if (sIdNaglowka == "")
                            {
                                return false;
                            }

                            drNew["IdNaglowka"] = Convert.ToInt32(sIdNaglowka);
                        }

                        iL++;
                        drNew["LpSprzedazy"] = iL;
                        // A missing NIP cell and a blank or whitespace-only NIP cell each raise
                        // the same warning. Neither one stops the row from being added.
                        if (xlData.GetValue(j, 28) == null)
                        {
                            object[] _p = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + j.ToString(), 1 };

                            d.Method.Invoke(d.Target, _p);
                        }

                        if (xlData.GetValue(j, 28) != null && xlData.GetValue(j, 28).ToString().Trim() == "")
                        {
                            object[] _p = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + j.ToString(), 1 };
                            d.Method.Invoke(d.Target, _p);
                        }

                        drNew["NrKontrahenta"] = (xlData.GetValue(j, 28) == null ? "" : xlData.GetValue(j, 28).ToString());
                        // The name is columns 5 and 6 joined with no separator between them.
                        drNew["NazwaKontrahenta"] = (xlData.GetValue(j, 5) == null ? "" : xlData.GetValue(j, 5).ToString()) +
                                                   (xlData.GetValue(j, 6) == null ? "" : xlData.GetValue(j, 6).ToString());
                        drNew["AdresKontrahenta"] = (xlData.GetValue(j, 7) == null ? "" : xlData.GetValue(j, 7).ToString());
                        drNew["DowodSprzedazy"] = (xlData.GetValue(j, 2) == null ? "" : xlData.GetValue(j, 2).ToString());
                        // Dates are stored as the raw cell objects, with DBNull for empty cells.
                        drNew["DataWystawienia"] = xlData.GetValue(j, 11) == null ? DBNull.Value : xlData.GetValue(j, 11);
                        drNew["DataSprzedazy"] = xlData.GetValue(j, 12) == null ? DBNull.Value : xlData.GetValue(j, 12);
                        // dt is computed again because rows on the -1 path never set it in this
                        // pass.
                        dt = Convert.ToDateTime(xlData.GetValue(j, 12) == null ? Convert.ToDateTime(null) :
                                          Convert.ToDateTime(xlData.GetValue(j, 12).ToString()));
                        sP = (xlData.GetValue(j, 24) == null ? "" : xlData.GetValue(j, 24).ToString());
                        sPD = (xlData.GetValue(j, 23) == null ? "" : xlData.GetValue(j, 23).ToString());
                        // The period stored on the row comes from column 12 together with columns
                        // 23 and 24.
                        string sPOK = BaseData.ZamienDateNaPeriod(dt, sPD, sP, false, "okres zgodny z Period");
                        drNew["Okres"] = sPOK;
                        drNew["Sciezka"] = sExcelFileName;


                        // Every K_10..K_39 column starts at 0. The Q/R checks below then fill only
                        // the matching columns, so an unknown pair leaves the row at all zeros.
                        for (int i = 10; i < 40; i++) drNew["K_" + i.ToString()] = 0;
                        string sQ = (xlData.GetValue(j, 17) == null ? "" : xlData.GetValue(j, 17).ToString());
                        string sR = (xlData.GetValue(j, 18) == null ? "" : xlData.GetValue(j, 18).ToString());
                        bKwotaIstnieje = false;
                        if (sQ == "" && sR == "OOS")
                        {
                            drNew["K_10"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        // PLREVCHR/EUSS writes column 14 into both K_11 and K_12, because this
                        // condition and the one at K_12 are the same.
                        if (sQ == "PLREVCHR" && sR == "EUSS")
                        {
                            drNew["K_11"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLREVCHR" && sR == "ZRSE")
                        {
                            drNew["K_11"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLREVCHR" && sR == "EUSS")
                        {
                            drNew["K_12"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLZERO" && sR == "DGS")
                        {
                            drNew["K_13"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLZERO" && sR == "DSS")
                        {
                            drNew["K_13"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        drNew["K_14"] = 0;
                        if (sQ == "PLRED2" && sR == "DGS")
                        {
                            drNew["K_15"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLRED2" && sR == "DSS")
                        {
                            drNew["K_15"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        // For PLRED2, column 14 goes to K_15 and column 15 goes to K_16. The
                        // PLRED1 and PLSTD pairs below follow the same pattern into K_17/K_18 and
                        // K_19/K_20.
                        if (sQ == "PLRED2" && sR == "DGS")
                        {
                            drNew["K_16"] = Convert.ToDouble(xlData.GetValue(j, 15));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLRED2" && sR == "DSS")
                        {
                            drNew["K_16"] = Convert.ToDouble(xlData.GetValue(j, 15));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLRED1" && sR == "DGS")
                        {
                            drNew["K_17"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLRED1" && sR == "DSS")
                        {
                            drNew["K_17"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLRED1" && sR == "DGS")
                        {
                            drNew["K_18"] = Convert.ToDouble(xlData.GetValue(j, 15));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLRED1" && sR == "DSS")
                        {
                            drNew["K_18"] = Convert.ToDouble(xlData.GetValue(j, 15));
                            bKwotaIstnieje = true;
                        }

                        // For example, Q=PLSTD and R=DGS with 1000 in column 14 and 230 in column
                        // 15 give K_19=1000 and K_20=230, and every other K column stays 0.
                        if (sQ == "PLSTD" && sR == "DGS")
                        {
                            drNew["K_19"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLSTD" && sR == "DSS")
                        {
                            drNew["K_19"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLSTD" && sR == "DGS")
                        {
                            drNew["K_20"] = Convert.ToDouble(xlData.GetValue(j, 15));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLSTD" && sR == "DSS")
                        {
                            drNew["K_20"] = Convert.ToDouble(xlData.GetValue(j, 15));
                            bKwotaIstnieje = true;
                        }

                        if (sQ == "PLZERO" && sR == "EUGS")
                        {
                            drNew["K_21"] = Convert.ToDouble(xlData.GetValue(j, 14));
                            bKwotaIstnieje = true;
                        }

                        drNew["K_22"] = 0;
                        drNew["K_23"] = 0;
                        drNew["K_24"] = 0;
                        drNew["K_25"] = 0;
                        drNew["K_26"] = 0;
                        drNew["K_27"] = 0;
                        drNew["K_28"] = 0;
                        drNew["K_29"] = 0;
                        drNew["K_30"] = 0;
                        drNew["K_31"] = 0;
                        drNew["K_32"] = 0;
                        drNew["K_33"] = 0;
                        drNew["K_34"] = 0;
                        drNew["K_35"] = 0;
                        drNew["K_36"] = 0;
                        drNew["K_37"] = 0;
                        drNew["K_38"] = 0;
                        drNew["K_39"] = 0;
                        // An unrecognised Q/R pair only raises a warning. The row is still added
                        // with zero amounts.
                        if (!bKwotaIstnieje)
                        {
                            object[] _p = { "Nie rozpoznano kombinacji Q/R:  " + sQ + "/" + sR + " , wiersz: " + j.ToString(), 1 };
                            d.Method.Invoke(d.Target, _p);
                        }

                        _Ds.Tables["Sprzedaz"].Rows.Add(drNew);
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    MessageBox.Show("Podczas importu arkusza sprzedażowego napotkano błąd: " + ex.Message);
                }
            }

            if (sSelect == "Zakup")
            {
                bool bOdwrotne = false;
                try
                {
                    DateTime dt, VatDeclerationDate;
                    string sP, sPD;
                    for (int j = 3; j < iRow; j++)
                    {
                        bOdwrotne = false;
                        // Column 18 values EUGP, SASI, EUSP and DRCP mark a row as reverse charge.
                        // Such a row is added to Zakup and then mirrored as a sales row below.
                        if (xlData.GetValue(j, 18) != null && (xlData.GetValue(j, 18).ToString() == "EUGP" || xlData.GetValue(j, 18).ToString() == "SASI" ||
                                                              xlData.GetValue(j, 18).ToString() == "EUSP" || xlData.GetValue(j, 18).ToString() == "DRCP"))
                        {
                            bOdwrotne = true;
                        }

                        DataRow drNew = _Ds.Tables["Zakup"].NewRow();
                        // The purchase date is taken from column 8, or from column 7 when column 8
                        // is empty. If both are empty, the row gets header id -1 and skips the
                        // date check and header lookup.
                        var sVN = "";
                        if (xlData.GetValue(j, 8) != null)
                        {
                            sVN = xlData.GetValue(j, 8).ToString();
                        }

                        if (sVN == "" || sVN == null)
                        {
                            if (xlData.GetValue(j, 7) != null)
                            {
                                sVN = xlData.GetValue(j, 7).ToString();
                            }
                        }

                        if (sVN == "" || sVN == null)
                        {
                            drNew["IdNaglowka"] = -1;
                        }
                        else
                        {
                            // dt falls back to 2016-12-31 when column 7 is empty. If column 16 is
                            // also empty, the declaration date becomes that fallback, and the row
                            // is then skipped by the year check below.
                            dt =
                                Convert.ToDateTime(xlData.GetValue(j, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(xlData.GetValue(j, 7).ToString()));
                            VatDeclerationDate = Convert.ToDateTime(xlData.GetValue(j, 16) == null ? dt : Convert.ToDateTime(xlData.GetValue(j, 16).ToString()));
                            sP = (xlData.GetValue(j, 21) == null ? "" : xlData.GetValue(j, 21).ToString());
                            sPD = (xlData.GetValue(j, 20) == null ? "" : xlData.GetValue(j, 20).ToString());
                            string sdp = xlData.GetValue(j, 18) == null ? "" : xlData.GetValue(j, 18).ToString();

                            // Worked through, this condition skips exactly the declaration dates
                            // before 2017. The second clause only covers cases the first one
                            // already skips. For example, 2016-11-20 is skipped and 2017-03-01 is
                            // kept.
                            if (!((VatDeclerationDate.Year >= 2017 || VatDeclerationDate.Month >= 11) && VatDeclerationDate.Year >= 2017) ||
                                VatDeclerationDate.Year < 2017 && bOdwrotne)
                            {
                                object[] _p = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + j.ToString(), 1 };
                                d.Method.Invoke(d.Target, _p);

                                continue;
                            }

                            // DGP and DSP rows pass the label "okres zgodny z Vat Declaration
                            // Date" to ZnajdzArkusz. Other codes pass an empty label. The
                            // reverse-charge flag is passed in both cases.
                            if (sdp == "DGP" || sdp == "DSP")
                            {
                                sIdNaglowka = ZnajdzArkusz(sP, VatDeclerationDate, Naglowek.Nadawca, sPD, true, bOdwrotne, "okres zgodny z Vat Declaration Date");
                            }
                            else
                            {
                                sIdNaglowka = ZnajdzArkusz(sP, VatDeclerationDate, Naglowek.Nadawca, sPD, true, bOdwrotne, "");
                            }

                            if (sIdNaglowka == "")
                            {
                                return false;
                            }

                            // The SQL is built by string concatenation. Apostrophes in the path
                            // are doubled, and the header id is inserted as returned by
                            // ZnajdzArkusz.
                            BaseData.WstawWartosc("Update tbl_Naglowek set Sciezka ='" + (Naglowek.Sciezka ?? "").Replace("'", "''") + "' where id =" + sIdNaglowka);
                            drNew["IdNaglowka"] = Convert.ToInt32(sIdNaglowka);
                        }

                        string sNrKontrah = "";
                        if (xlData.GetValue(j, 4) != null)
                        {
                            sNrKontrah = xlData.GetValue(j, 4).ToString();
                        }

                        if (sNrKontrah == "")
                        {
                            object[] _p = { "W pliku stwierdzono brak danych NIP sprzedawcy ,wiersz: " + j.ToString(), 1 };
                            d.Method.Invoke(d.Target, _p);
                        }

                        string sNazwa = "";
                        if (xlData.GetValue(j, 1) != null)
                        {
                            sNazwa = xlData.GetValue(j, 1).ToString();
                        }

                        string sAdres = "";
                        if (xlData.GetValue(j, 2) != null)
                        {
                            sAdres = xlData.GetValue(j, 2).ToString();
                        }

                        // A supplier with no name, no address and no NIP is reported and not
                        // imported. It is left out of both Zakup and the mirrored sales row, the
                        // Lp counter does not advance, and the final result becomes false while
                        // the loop goes on.
                        if (sNazwa == "" && sAdres == "" && sNrKontrah == "")
                        {
                            object[] _p = { "W pliku stwierdzono brak danych danych sprzedawcy ,wiersz: " + j.ToString(), 2 };
                            d.Method.Invoke(d.Target, _p);

                            result = false;
                        }
                        else
                        {
                            // When the file has a name or an address, GUS data is fetched for the
                            // NIP with dashes and spaces removed. If that fetch fails,
                            // Wypelnij_Tbl_GUS_z_Pliku is called with the NIP and the file's own
                            // name and address.
                            if (sNazwa != "" || sAdres != "")
                            {
                                bool f = PobierzDaneGus(re, sNrKontrah.Replace("-", "").Replace(" ", ""));
                                if (!f)
                                {
                                    Wypelnij_Tbl_GUS_z_Pliku(sNrKontrah.Replace("-", "").Replace(" ", ""), xlData?[j, 1]?.ToString(), xlData?[j, 2]?.ToString());
                                }
                            }

                            // When the name or the address is missing, it is taken from the "GUS"
                            // table in `_Ds`, which must already exist. A row with only one of the
                            // two runs both this block and the previous one.
                            if (sNazwa == "" || sAdres == "")
                            {
                                var sNIP = "";
                                if (xlData[j, 4] != null)
                                {
                                    sNIP = sNrKontrah.Replace("-", "").Replace(" ", "");
                                }

                                DataRow[] drsPomocnicze = _Ds.Tables["GUS"].Select("NIP = '" + sNIP.Replace("'", "''") + "'");
                                if (drsPomocnicze.Length > 0)
                                {
                                    // The array cells are overwritten, so the column 1 and column
                                    // 2 reads below pick up the GUS values. The address is Ulica,
                                    // Miejscowosc and KodPocztowy joined by single spaces.
                                    xlData[j, 1] = drsPomocnicze[0]["NazwaFirmy"].ToString();

                                    xlData[j, 2] = drsPomocnicze[0]["Ulica"].ToString() + " " + drsPomocnicze[0]["Miejscowosc"] + " " +
                                                   drsPomocnicze[0]["KodPocztowy"].ToString();
                                }
                                else
                                {
                                    // On a miss, GUS data is fetched and the local table is
                                    // searched again. A second miss only raises a warning, and the
                                    // row keeps its blank name or address.
                                    bool f = PobierzDaneGus(re, sNIP);
                                    drsPomocnicze = _Ds.Tables["GUS"].Select("NIP = '" + sNIP.Replace("'", "''") + "'");
                                    if (drsPomocnicze.Length > 0)
                                    {
                                        xlData[j, 1] = drsPomocnicze[0]["NazwaFirmy"].ToString();

                                        xlData[j, 2] = drsPomocnicze[0]["Ulica"].ToString() + " " + drsPomocnicze[0]["Miejscowosc"] + " " +
                                                       drsPomocnicze[0]["KodPocztowy"].ToString();
                                    }
                                    else
                                    {
                                        object[] _p = { "Weryfikacja numeru NIP '" + sNIP + "' w bazie GUS nieudana,  ,wiersz: " + j.ToString(), 1 };
                                        d.Method.Invoke(d.Target, _p);
                                    }
                                }
                            }

                            iKs++;
                            drNew["LpZakupu"] = iKs;
                            drNew["NrDostawcy"] = (xlData.GetValue(j, 4) == null ? "" : xlData.GetValue(j, 4).ToString());
                            drNew["NazwaDostawcy"] = (xlData.GetValue(j, 1) == null ? "" : xlData.GetValue(j, 1).ToString());
                            drNew["AdresDostawcy"] = (xlData.GetValue(j, 2) == null ? "" : xlData.GetValue(j, 2).ToString());
                            drNew["DowodZakupu"] = (xlData.GetValue(j, 6) == null ? "" : xlData.GetValue(j, 6).ToString());
                            // If column 8 is empty, the purchase date falls back to sVN, which is
                            // then the column 7 text or "".
                            drNew["DataZakupu"] = xlData.GetValue(j, 8) == null ? sVN : xlData.GetValue(j, 8);
                            // The receipt date is column 7, then column 16, then DBNull.
                            drNew["DataWplywu"] = (xlData.GetValue(j, 7) != null) ? xlData.GetValue(j, 7) : xlData.GetValue(j, 16) != null ? xlData.GetValue(j, 16) : DBNull.Value;
                            // These values are computed again for every row that reaches this
                            // point, including -1 rows that skipped the earlier block. For such a
                            // row, the period comes from column 16, or column 7, or the 2016-12-31
                            // fallback.
                            dt =
                                Convert.ToDateTime(xlData.GetValue(j, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(xlData.GetValue(j, 7).ToString()));
                            VatDeclerationDate = Convert.ToDateTime(xlData.GetValue(j, 16) == null ? dt : Convert.ToDateTime(xlData.GetValue(j, 16).ToString()));
                            sP = (xlData.GetValue(j, 21) == null ? "" : xlData.GetValue(j, 21).ToString());
                            sPD = (xlData.GetValue(j, 20) == null ? "" : xlData.GetValue(j, 20).ToString());
                            var sPOK = BaseData.ZamienDateNaPeriod(VatDeclerationDate, sPD, sP, false, "okres zgodny z Period");
                            drNew["Okres"] = sPOK;
                            drNew["Sciezka"] = sExcelFileName;
                            // K_43..K_50 start at 0. Only K_45 (column 9) and K_46 (column 11) get
                            // amounts from the file.
                            for (int i = 43; i < 51; i++) drNew["K_" + i.ToString()] = 0;
                            drNew["K_43"] = 0;
                            drNew["K_44"] = 0;
                            drNew["K_45"] = Convert.ToDouble(xlData.GetValue(j, 9));
                            drNew["K_46"] = Convert.ToDouble(xlData.GetValue(j, 11));
                            drNew["K_47"] = 0;
                            drNew["K_48"] = 0;
                            drNew["K_49"] = 0;
                            drNew["K_50"] = 0;
                            // The purchase row is added before the reverse-charge handling. A skip
                            // or an early return below therefore never removes it.
                            _Ds.Tables["Zakup"].Rows.Add(drNew);
                            if (bOdwrotne)
                            {
                                drNew = _Ds.Tables["Sprzedaz"].NewRow();
                                // The mirrored sales row gets header id -1 when column 16 is
                                // empty. In that case it keeps the declaration date computed above
                                // for its period.
                                if (xlData.GetValue(j, 16) == null)
                                {
                                    drNew["IdNaglowka"] = -1;
                                }
                                else
                                {
                                    dt =
                                        Convert.ToDateTime(xlData.GetValue(j, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(xlData.GetValue(j, 7).ToString()));
                                    // Column 16 is known to be non-null here, so the date always
                                    // comes from that cell.
                                    VatDeclerationDate = Convert.ToDateTime(xlData.GetValue(j, 16) == null ? Convert.ToDateTime(xlData.GetValue(j, 7).ToString()) : Convert.ToDateTime(xlData.GetValue(j, 16).ToString()));
                                    sP = (xlData.GetValue(j, 21) == null ? "" : xlData.GetValue(j, 21).ToString());
                                    sPD = (xlData.GetValue(j, 20) == null ? "" : xlData.GetValue(j, 20).ToString());
                                    // This can catch rows whose empty column 8/7 date skipped the
                                    // earlier year check. The continue drops only the sales row,
                                    // while the purchase row is already in the table.
                                    if (VatDeclerationDate.Year < 2017)
                                    {
                                        object[] _p = { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + j.ToString(), 2 };
                                        d.Method.Invoke(d.Target, _p);

                                        continue;
                                    }

                                    // The header is looked up with the reverse-charge flag set and
                                    // the label "Sprzedaz odwrotne". An empty id returns false at
                                    // once.
                                    sIdNaglowka = ZnajdzArkusz(sP, VatDeclerationDate, Naglowek.Nadawca, sPD, true, true, "Sprzedaz odwrotne");
                                    if (sIdNaglowka == "")
                                    {
                                        return false;
                                    }

                                    drNew["IdNaglowka"] = Convert.ToInt32(sIdNaglowka);
                                }

                                // iL keeps counting across the mirrored sales rows, so they are
                                // numbered 1, 2, 3... within this import.
                                iL++;
                                drNew["LpSprzedazy"] = iL;
                                if (xlData.GetValue(j, 4) == null)
                                {
                                    object[] _p = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + j.ToString(), 1 };
                                    d.Method.Invoke(d.Target, _p);
                                }

                                if (xlData.GetValue(j, 4) != null && xlData.GetValue(j, 4).ToString().Trim() == "")
                                {
                                    object[] _p = { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + j.ToString(), 1 };
                                    d.Method.Invoke(d.Target, _p);
                                }

                                // In the mirrored row, the supplier's NIP, name and address
                                // (columns 4, 1 and 2, possibly filled from GUS) become the
                                // counterparty fields.
                                drNew["NrKontrahenta"] = (xlData.GetValue(j, 4) == null ? "" : xlData.GetValue(j, 4).ToString());
                                drNew["NazwaKontrahenta"] = (xlData.GetValue(j, 1) == null ? "" : xlData.GetValue(j, 1).ToString());
                                drNew["AdresKontrahenta"] = (xlData.GetValue(j, 2) == null ? "" : xlData.GetValue(j, 2).ToString());
                                drNew["DowodSprzedazy"] = (xlData.GetValue(j, 6) == null ? "" : xlData.GetValue(j, 6).ToString());
                                drNew["DataWystawienia"] = xlData.GetValue(j, 7) == null ? DBNull.Value : xlData.GetValue(j, 7);
                                drNew["DataSprzedazy"] = xlData.GetValue(j, 16) == null ? DBNull.Value : xlData.GetValue(j, 16);
                                sPOK = BaseData.ZamienDateNaPeriod(VatDeclerationDate, sPD, sP, false, "okres zgodny z Period");
                                drNew["Okres"] = sPOK;
                                drNew["Sciezka"] = sExcelFileName;
                                for (int i = 10; i < 40; i++) drNew["K_" + i.ToString()] = 0;
                                // Only R (column 18) chooses the amount pair here: column 9 goes
                                // to the first column and column 11 to the second. For example,
                                // EUGP with 500 and 115 gives K_23=500 and K_24=115. SASI, EUSP
                                // and DRCP fill K_27/K_28, K_29/K_30 and K_34/K_35 in the same
                                // way.
                                string sQ = (xlData.GetValue(j, 17) == null ? "" : xlData.GetValue(j, 17).ToString());
                                string sR = (xlData.GetValue(j, 18) == null ? "" : xlData.GetValue(j, 18).ToString());
                                drNew["K_10"] = 0;
                                drNew["K_11"] = 0;
                                drNew["K_12"] = 0;
                                drNew["K_13"] = 0;
                                drNew["K_14"] = 0;
                                drNew["K_15"] = 0;
                                drNew["K_16"] = 0;
                                drNew["K_17"] = 0;
                                drNew["K_18"] = 0;
                                drNew["K_19"] = 0;
                                drNew["K_20"] = 0;
                                if (sQ == "ZERO" && sR == "EUGS")
                                {
                                    drNew["K_21"] = Convert.ToDouble(xlData.GetValue(j, 11));
                                }

                                drNew["K_22"] = 0;
                                if (sR == "EUGP")
                                {
                                    drNew["K_23"] = Convert.ToDouble(xlData.GetValue(j, 9));
                                }

                                if (sR == "EUGP")
                                {
                                    drNew["K_24"] = Convert.ToDouble(xlData.GetValue(j, 11));
                                }

                                drNew["K_25"] = 0;
                                drNew["K_26"] = 0;
                                if (sR == "SASI")
                                {
                                    drNew["K_27"] = Convert.ToDouble(xlData.GetValue(j, 9));
                                }

                                if (sR == "SASI")
                                {
                                    drNew["K_28"] = Convert.ToDouble(xlData.GetValue(j, 11));
                                }

                                if (sR == "EUSP")
                                {
                                    drNew["K_29"] = Convert.ToDouble(xlData.GetValue(j, 9));
                                }

                                if (sR == "EUSP")
                                {
                                    drNew["K_30"] = Convert.ToDouble(xlData.GetValue(j, 11));
                                }

                                drNew["K_31"] = 0;
                                drNew["K_32"] = 0;
                                drNew["K_33"] = 0;
                                if (sR == "DRCP")
                                {
                                    drNew["K_34"] = Convert.ToDouble(xlData.GetValue(j, 9));
                                }

                                if (sR == "DRCP")
                                {
                                    drNew["K_35"] = Convert.ToDouble(xlData.GetValue(j, 11));
                                }

                                drNew["K_36"] = 0;
                                drNew["K_37"] = 0;
                                drNew["K_38"] = 0;
                                drNew["K_39"] = 0;
                                var arkusz2 = new Arkusz(tp_TypJPK);
                                // PrzeliczLP runs with iIdNaglowkaGlobal, not with this row's
                                // header id, and it runs before the row is added.
                                arkusz2.PrzeliczLP(iIdNaglowkaGlobal.ToString());
                                arkusz2 = null;
                                _Ds.Tables["Sprzedaz"].Rows.Add(drNew);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    MessageBox.Show("Podczas importu arkusza zakupowego napotkano błąd: " + ex.Message);
                }
            }

            // True only if no exception occurred and no supplier row lacked all of its identifying
            // data.
            return result;
        }
    }
}
