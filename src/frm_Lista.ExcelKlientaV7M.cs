/*
 * Imports one JPK_V7M Excel workbook into the form's dataset. The used range of the first
 * worksheet is read into a 1-based object array, Excel is closed, and the text in row 2, column 1
 * decides whether the file holds sales or purchases. Sales rows go to the Sprzedaz table, where
 * rate/transaction code pairs decide which K_ amount columns are filled. Purchase rows go to
 * Zakup; seller data is looked up or stored through the GUS helpers, and each reverse-charge
 * purchase also adds a matching Sprzedaz row. Each row gets a header id from ZnajdzArkusz, or -1
 * when it has no usable date, and problems are reported through the BaseData validation delegate
 * while a progress window follows the current row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using MAPRegon;
using Excel = Microsoft.Office.Interop.Excel;

namespace JPK
{
	public partial class frm_Lista : Form
	{
		/// <summary>
		/// Returns false when the file kind is not recognised, when ZnajdzArkusz yields no header,
		/// when a purchase row lacks all seller data, or when an exception stops a loop; otherwise
		/// returns true. Rows added before a failure stay in the dataset tables.
		/// </summary>
		public bool PrzepiszDaneZExcelaJPK_V7M(string sExcelFileName)
		{
			bool result = true;
			// The validation delegate is called through reflection, always with two arguments: a
			// message text and a numeric level (1 or 2 in this method).
			Delegate @delegate = BaseData.DelegatWalidacja;
			Excel.Application excel = new Excel.Application();
			excel.Visible = false;
			// Only the file name is given; every other Open parameter is passed as Type.Missing so
			// Excel uses its defaults.
			Excel.Workbook workbook = excel.Workbooks.Open(sExcelFileName, Type.Missing, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
			Excel.Worksheet worksheet = (Excel.Worksheet)workbook.Worksheets[1];
			Excel.Range range = worksheet.UsedRange;
			// get_Value returns the whole used range as a 2-D array indexed from 1, so rows and
			// columns below match sheet coordinates. Example: array[2, 1] is cell A2.
			object[,] array = range.get_Value(Type.Missing);
			((Excel._Workbook)workbook).Close(false, Type.Missing, Type.Missing);
			excel.Quit();
			// num numbers sales rows and num2 numbers purchase rows. Reverse-charge sales rows
			// created in the purchase branch also draw on num.
			int num = 0;
			int num2 = 0;
			// Holds the header id returned by ZnajdzArkusz as text; an empty string there signals
			// failure.
			string text = "0";
			this.SlownikOkresow.Clear();
			// The adapter is created with empty command text; CommandText is set before each
			// FillSchema call.
			SqlDataAdapter sqlDataAdapter = new SqlDataAdapter("", BaseData.CurrCnnStr);
			// Sprzedaz is emptied and then dropped, so FillSchema below rebuilds it from the
			// database schema with no rows.
			if (this._Ds.Tables["Sprzedaz"] != null)
			{
				this._Ds.Tables["Sprzedaz"].Clear();
			}
			if (this._Ds.Tables["Sprzedaz"] != null)
			{
				this._Ds.Tables.Remove("Sprzedaz");
			}
			sqlDataAdapter.SelectCommand.CommandText = "select * from dbo.tbl_v7_Sprzedaz";
			// FillSchema copies only the column definitions of dbo.tbl_v7_Sprzedaz into a new
			// table named Sprzedaz; no data is loaded.
			sqlDataAdapter.FillSchema(this._Ds, SchemaType.Source, "Sprzedaz");
			// Zakup is dropped and rebuilt the same way, so the import always starts from an empty
			// purchase table.
			if (this._Ds.Tables["Zakup"] != null)
			{
				this._Ds.Tables.Remove("Zakup");
			}
			sqlDataAdapter.SelectCommand.CommandText = "select * from dbo.tbl_v7_Zakup";
			sqlDataAdapter.FillSchema(this._Ds, SchemaType.Source, "Zakup");
			DataTable dataTable;
			// The Deklaracja schema is loaded only when the table is not yet in the dataset; an
			// existing table is kept as it is.
			if (this._Ds.Tables["Deklaracja"] == null)
			{
				sqlDataAdapter.SelectCommand.CommandText = "select * from dbo.tbl_v7_Deklaracja";
				sqlDataAdapter.FillSchema(this._Ds, SchemaType.Source, "Deklaracja");
			}
			else
			{
				// In this branch Zakup was just rebuilt by FillSchema, so clearing its rows leaves
				// it empty as before.
				dataTable = this._Ds.Tables["Zakup"];
				dataTable.Rows.Clear();
			}
			string text2 = "";
			// Cell A2 marks the file kind. A sheet with fewer than two rows yields null here, and
			// the check below then rejects the file.
			string sRodzaj = (array != null && array.GetLength(0) >= 2) ? array[2, 1]?.ToString() : null;
			if (sRodzaj == "Business Unit")
			{
				text2 = "Sprzedaz";
			}
			if (sRodzaj == "Supplier")
			{
				text2 = "Zakup";
			}
			// Any value other than the two known markers leaves text2 empty; the user is warned
			// and nothing is imported.
			if (text2 == "")
			{
				MessageBox.Show("Identyfikacja rodzaju pliku nie powiodła sie.. \nSprawdź poprawność struktury pliku i spróbuj ponownie...", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			// The registry client is created once and reused for every NIP lookup in the purchase
			// branch.
			MAP_Regon regon = new MAP_Regon();
			// The loops run while the row is below rowCount, so adding 1 to the row count makes
			// the last sheet row inclusive. Example: 10 used rows gives rowCount 11, and rows 3
			// through 10 are read.
			int rowCount = array.GetLength(0) + 1;
			if (text2 == "Sprzedaz")
			{
				frm_Wczytywanie wczytywanie = new frm_Wczytywanie();
				wczytywanie.Show();
				// The progress bar's maximum is set from rowCount, and each loop pass sets the
				// current row number as the bar's value.
				wczytywanie.UstawProgessBarMax(rowCount);
				try
				{
					// The outer try/finally closes the progress window on every exit, including
					// the early return false statements inside the loop.
					try
					{
						DateTime dataSprzedazy;
						string period;
						string vatDeclarationDate;
						// Rows 1 and 2 are header rows, so data starts at row 3.
						for (int wiersz = 3; wiersz < rowCount; wiersz++)
						{
							wczytywanie.UstawProgessBarValue(wiersz);
							DataRow sprzedaz = this._Ds.Tables["Sprzedaz"].NewRow();
							// A row whose first four cells are all empty is treated as blank and
							// skipped without adding anything.
							if (array.GetValue(wiersz, 1) == null && array.GetValue(wiersz, 2) == null && array.GetValue(wiersz, 3) == null && array.GetValue(wiersz, 4) == null)
							{
								continue;
							}
							// A row with no date in column 12, or marked CR in column 34, is not
							// matched to a header; it is stored with IdNaglowka -1 and still
							// imported.
							if (array.GetValue(wiersz, 12) == null || (array.GetValue(wiersz, 34) != null && array.GetValue(wiersz, 34).ToString() == "CR"))
							{
								sprzedaz["IdNaglowka"] = -1;
								Arkusz arkusz = new Arkusz(tp_TypJPK);
								arkusz.PrzeliczLP(sprzedaz["IdNaglowka"].ToString());
							}
							else
							{
								// The null test repeats the branch condition, so in this branch
								// the date always comes from column 12.
								dataSprzedazy = array.GetValue(wiersz, 12) == null ? Convert.ToDateTime((string)null) : Convert.ToDateTime(array.GetValue(wiersz, 12).ToString());
								period = array.GetValue(wiersz, 24) == null ? "" : array.GetValue(wiersz, 24).ToString();
								vatDeclarationDate = array.GetValue(wiersz, 23) == null ? "" : array.GetValue(wiersz, 23).ToString();
								// Rows dated before 2017 are reported and skipped, and they do not
								// advance the LpSprzedazy counter.
								if (dataSprzedazy.Year < 2017)
								{
									@delegate.Method.Invoke(@delegate.Target, new object[] { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + wiersz.ToString(), 1 });
									continue;
								}
								// The header is chosen from the Period value (column 24), the sale
								// date and the VAT declaration date (column 23); an empty result
								// aborts the whole import.
								text = this.ZnajdzArkusz(period, dataSprzedazy, Naglowek.Nadawca, vatDeclarationDate, true, false, "okres zgodny z Vat Declaration Date");
								if (text == "")
								{
									return false;
								}
								sprzedaz["IdNaglowka"] = Convert.ToInt32(text);
							}
							// A missing or blank buyer NIP is only reported; the row is still
							// imported with "BRAK" as the contractor number.
							if (array.GetValue(wiersz, 28) == null)
							{
								@delegate.Method.Invoke(@delegate.Target, new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + wiersz.ToString(), 1 });
							}
							if (array.GetValue(wiersz, 28) != null && array.GetValue(wiersz, 28).ToString().Trim() == "")
							{
								@delegate.Method.Invoke(@delegate.Target, new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + wiersz.ToString(), 1 });
							}
							num++;
							sprzedaz["LpSprzedazy"] = num;
							// Column 29 holds the buyer's country and is mapped to a code by
							// BaseData.MapujKodKraju; column 28 holds the buyer's NIP.
							sprzedaz["KodKrajuNadaniaTIN"] = BaseData.MapujKodKraju(array.GetValue(wiersz, 29) == null ? "" : array.GetValue(wiersz, 29).ToString());
							sprzedaz["NrKontrahenta"] = array.GetValue(wiersz, 28) == null ? "BRAK" : array.GetValue(wiersz, 28).ToString();
							// A NIP cell made only of spaces also becomes "BRAK", the same as a
							// missing one.
							if (sprzedaz["NrKontrahenta"]?.ToString()?.Trim() == "")
							{
								sprzedaz["NrKontrahenta"] = "BRAK";
							}
							// The contractor name joins columns 5 and 6 with no separator between
							// them.
							sprzedaz["NazwaKontrahenta"] = string.Concat(array.GetValue(wiersz, 5) == null ? "" : array.GetValue(wiersz, 5).ToString(), array.GetValue(wiersz, 6) == null ? "" : array.GetValue(wiersz, 6).ToString());
							sprzedaz["DowodSprzedazy"] = array.GetValue(wiersz, 2) == null ? "" : array.GetValue(wiersz, 2).ToString();
							// Issue and sale dates are stored as the raw cell values, or DBNull
							// when a cell is empty.
							sprzedaz["DataWystawienia"] = array.GetValue(wiersz, 11) == null ? DBNull.Value : array.GetValue(wiersz, 11);
							sprzedaz["DataSprzedazy"] = array.GetValue(wiersz, 12) == null ? DBNull.Value : array.GetValue(wiersz, 12);
							string powiazania = array.GetValue(wiersz, 40) == null ? "" : array.GetValue(wiersz, 40).ToString();
							// TP is set to true only for "InterCo"; for any other value the column
							// keeps whatever default NewRow gave it. MPP (column 42) follows the
							// same pattern.
							if (powiazania == "InterCo")
							{
								sprzedaz["TP"] = true;
							}
							string mpp = array.GetValue(wiersz, 42) == null ? "" : array.GetValue(wiersz, 42).ToString();
							if (mpp == "V_MPP_POL")
							{
								sprzedaz["MPP"] = true;
							}
							string typDokumentu = "";
							// Column 43 may lie outside the used range. GetValue then throws, the
							// catch swallows it, and the document type stays empty.
							try
							{
								typDokumentu = array.GetValue(wiersz, 43) == null ? "" : array.GetValue(wiersz, 43).ToString();
							}
							catch
							{
							}
							sprzedaz["TypDokumentu"] = typDokumentu;
							string gtu = array.GetValue(wiersz, 41) == null ? "" : array.GetValue(wiersz, 41).ToString();
							// The codes in column 41 are not in the same order as the GTU numbers.
							// Each code switches on exactly one GTU flag. Example: "28" sets
							// GTU_01, not GTU_08. Any other value leaves every flag unset.
							if (gtu == "20") sprzedaz["GTU_12"] = true;
							if (gtu == "21") sprzedaz["GTU_10"] = true;
							if (gtu == "22") sprzedaz["GTU_13"] = true;
							if (gtu == "23") sprzedaz["GTU_06"] = true;
							if (gtu == "24") sprzedaz["GTU_03"] = true;
							if (gtu == "25") sprzedaz["GTU_07"] = true;
							if (gtu == "26") sprzedaz["GTU_02"] = true;
							if (gtu == "27") sprzedaz["GTU_05"] = true;
							if (gtu == "28") sprzedaz["GTU_01"] = true;
							if (gtu == "29") sprzedaz["GTU_04"] = true;
							if (gtu == "30") sprzedaz["GTU_11"] = true;
							if (gtu == "31") sprzedaz["GTU_09"] = true;
							if (gtu == "32") sprzedaz["GTU_08"] = true;
							string korekta = "";
							// Column 44 is read under the same guard; only the value "ZD" marks a
							// tax base correction.
							try
							{
								korekta = array.GetValue(wiersz, 44) == null ? "" : array.GetValue(wiersz, 44).ToString();
							}
							catch
							{
							}
							if (korekta == "ZD")
							{
								sprzedaz["KorektaPodstawyOpodt"] = true;
							}
							// The period is derived again here because CR rows skip the branch
							// above. When column 12 is empty, Convert.ToDateTime of a null string
							// gives DateTime.MinValue.
							dataSprzedazy = array.GetValue(wiersz, 12) == null ? Convert.ToDateTime((string)null) : Convert.ToDateTime(array.GetValue(wiersz, 12).ToString());
							period = array.GetValue(wiersz, 24) == null ? "" : array.GetValue(wiersz, 24).ToString();
							vatDeclarationDate = array.GetValue(wiersz, 23) == null ? "" : array.GetValue(wiersz, 23).ToString();
							string okres = BaseData.ZamienDateNaPeriod(dataSprzedazy, vatDeclarationDate, period, false, "okres zgodny z Period");
							sprzedaz["Okres"] = okres;
							sprzedaz["Sciezka"] = sExcelFileName;
							// Every K_10 to K_36 field starts at 0, so only the columns matched
							// below carry amounts.
							for (int k = 10; k < 37; k++)
							{
								sprzedaz["K_" + k.ToString()] = 0;
							}
							// Column 17 holds the rate code and column 18 the transaction code.
							// Together they pick the target K_ columns, reading from column 14,
							// and for the paired second column from column 15.
							string kodStawki = array.GetValue(wiersz, 17) == null ? "" : array.GetValue(wiersz, 17).ToString();
							string kodTransakcji = array.GetValue(wiersz, 18) == null ? "" : array.GetValue(wiersz, 18).ToString();
							this.bKwotaIstnieje = false;
							if (kodStawki == "" && kodTransakcji == "OOS")
							{
								sprzedaz["K_10"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							// "PLREVCHR" with "EUSS" puts the column 14 amount into both K_11 and
							// K_12, because the condition appears again below.
							if (kodStawki == "PLREVCHR" && kodTransakcji == "EUSS")
							{
								sprzedaz["K_11"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLREVCHR" && kodTransakcji == "ZRSE")
							{
								sprzedaz["K_11"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLREVCHR" && kodTransakcji == "EUSS")
							{
								sprzedaz["K_12"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLZERO" && kodTransakcji == "DGS")
							{
								sprzedaz["K_13"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLZERO" && kodTransakcji == "DSS")
							{
								sprzedaz["K_13"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							sprzedaz["K_14"] = 0;
							if (kodStawki == "PLRED2" && kodTransakcji == "DGS")
							{
								sprzedaz["K_15"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLRED2" && kodTransakcji == "DSS")
							{
								sprzedaz["K_15"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLRED2" && kodTransakcji == "DGS")
							{
								sprzedaz["K_16"] = Convert.ToDouble(array.GetValue(wiersz, 15));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLRED2" && kodTransakcji == "DSS")
							{
								sprzedaz["K_16"] = Convert.ToDouble(array.GetValue(wiersz, 15));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLRED1" && kodTransakcji == "DGS")
							{
								sprzedaz["K_17"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLRED1" && kodTransakcji == "DSS")
							{
								sprzedaz["K_17"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLRED1" && kodTransakcji == "DGS")
							{
								sprzedaz["K_18"] = Convert.ToDouble(array.GetValue(wiersz, 15));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLRED1" && kodTransakcji == "DSS")
							{
								sprzedaz["K_18"] = Convert.ToDouble(array.GetValue(wiersz, 15));
								this.bKwotaIstnieje = true;
							}
							// Example: rate "PLSTD" with transaction "DGS" sets K_19 from column
							// 14 and K_20 from column 15; "PLRED1" and "PLRED2" do the same for
							// K_17/K_18 and K_15/K_16.
							if (kodStawki == "PLSTD" && kodTransakcji == "DGS")
							{
								sprzedaz["K_19"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLSTD" && kodTransakcji == "DSS")
							{
								sprzedaz["K_19"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLSTD" && kodTransakcji == "DGS")
							{
								sprzedaz["K_20"] = Convert.ToDouble(array.GetValue(wiersz, 15));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLSTD" && kodTransakcji == "DSS")
							{
								sprzedaz["K_20"] = Convert.ToDouble(array.GetValue(wiersz, 15));
								this.bKwotaIstnieje = true;
							}
							if (kodStawki == "PLZERO" && kodTransakcji == "EUGS")
							{
								sprzedaz["K_21"] = Convert.ToDouble(array.GetValue(wiersz, 14));
								this.bKwotaIstnieje = true;
							}
							sprzedaz["K_22"] = 0;
							sprzedaz["K_23"] = 0;
							sprzedaz["K_24"] = 0;
							sprzedaz["K_25"] = 0;
							sprzedaz["K_26"] = 0;
							sprzedaz["K_27"] = 0;
							sprzedaz["K_28"] = 0;
							sprzedaz["K_29"] = 0;
							sprzedaz["K_30"] = 0;
							sprzedaz["K_31"] = 0;
							sprzedaz["K_32"] = 0;
							sprzedaz["K_33"] = 0;
							sprzedaz["K_34"] = 0;
							sprzedaz["K_35"] = 0;
							sprzedaz["K_36"] = 0;
							// An unmatched pair is only reported. The row is still added with
							// every amount at 0.
							if (!this.bKwotaIstnieje)
							{
								@delegate.Method.Invoke(@delegate.Target, new object[] { "Nie rozpoznano kombinacji Q/R:  " + kodStawki + "/" + kodTransakcji + " , wiersz: " + wiersz.ToString(), 1 });
							}
							sprzedaz["SprzedazVAT_Marza"] = "0";
							this._Ds.Tables["Sprzedaz"].Rows.Add(sprzedaz);
						}
					}
					catch (Exception ex)
					{
						result = false;
						MessageBox.Show("Podczas importu arkusza sprzedażowego napotkano błąd: " + ex.Message);
					}
				}
				finally
				{
					wczytywanie.Close();
				}
			}
			// Purchase branch: each valid row adds one Zakup row. Rows with transaction code EUGP,
			// SASI, EUSP or DRCP also add a Sprzedaz row.
			if (text2 == "Zakup")
			{
				bool odwrotneObciazenie = false;
				DateTime dataWystawienia;
				DateTime dataWplywu;
				string period;
				string vatDeclarationDate;
				frm_Wczytywanie wczytywanie = new frm_Wczytywanie();
				wczytywanie.Show();
				wczytywanie.UstawProgessBarMax(rowCount);
				try
				{
					try
					{
						for (int wiersz = 3; wiersz < rowCount; wiersz++)
						{
							// Unlike the sales loop, blank rows are skipped before the progress
							// bar is updated.
							if (array.GetValue(wiersz, 1) == null && array.GetValue(wiersz, 2) == null && array.GetValue(wiersz, 3) == null && array.GetValue(wiersz, 4) == null)
							{
								continue;
							}
							wczytywanie.UstawProgessBarValue(wiersz);
							odwrotneObciazenie = false;
							if (array.GetValue(wiersz, 18) != null && (array.GetValue(wiersz, 18).ToString() == "EUGP" || array.GetValue(wiersz, 18).ToString() == "SASI" || array.GetValue(wiersz, 18).ToString() == "EUSP" || array.GetValue(wiersz, 18).ToString() == "DRCP"))
							{
								odwrotneObciazenie = true;
							}
							DataRow zakup = this._Ds.Tables["Zakup"].NewRow();
							string dataZakupu = "";
							// The purchase date comes from column 8, or from column 7 when column
							// 8 is empty. When both are empty, the row gets IdNaglowka -1.
							if (array.GetValue(wiersz, 8) != null)
							{
								dataZakupu = array.GetValue(wiersz, 8).ToString();
							}
							if (dataZakupu == "" || dataZakupu == null)
							{
								if (array.GetValue(wiersz, 7) != null)
								{
									dataZakupu = array.GetValue(wiersz, 7).ToString();
								}
							}
							if (dataZakupu == "" || dataZakupu == null)
							{
								zakup["IdNaglowka"] = -1;
							}
							else
							{
								// A missing issue date falls back to 2016-12-31, and a missing
								// receipt date (column 16) falls back to the issue date. With both
								// empty the year is 2016, so the row is skipped by the check
								// below.
								dataWystawienia = array.GetValue(wiersz, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(array.GetValue(wiersz, 7).ToString());
								dataWplywu = array.GetValue(wiersz, 16) == null ? dataWystawienia : Convert.ToDateTime(array.GetValue(wiersz, 16).ToString());
								period = array.GetValue(wiersz, 21) == null ? "" : array.GetValue(wiersz, 21).ToString();
								vatDeclarationDate = array.GetValue(wiersz, 20) == null ? "" : array.GetValue(wiersz, 20).ToString();
								string kodTransakcji = array.GetValue(wiersz, 18) == null ? "" : array.GetValue(wiersz, 18).ToString();
								// The condition comes down to the receipt date's year being before
								// 2017. Such rows are reported and skipped before any Zakup row is
								// added.
								if (!((dataWplywu.Year >= 2017 || dataWplywu.Month >= 11) && dataWplywu.Year >= 2017) || (dataWplywu.Year < 2017 && odwrotneObciazenie))
								{
									@delegate.Method.Invoke(@delegate.Target, new object[] { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + wiersz.ToString(), 1 });
									continue;
								}
								// For transaction codes DGP and DSP, ZnajdzArkusz is told to use
								// the period matching the VAT declaration date; other codes pass
								// an empty label.
								if (kodTransakcji == "DGP" || kodTransakcji == "DSP")
								{
									text = this.ZnajdzArkusz(period, dataWplywu, Naglowek.Nadawca, vatDeclarationDate, true, odwrotneObciazenie, "okres zgodny z Vat Declaration Date");
								}
								else
								{
									text = this.ZnajdzArkusz(period, dataWplywu, Naglowek.Nadawca, vatDeclarationDate, true, odwrotneObciazenie, "");
								}
								if (text == "")
								{
									return false;
								}
								// The file path of the chosen header is written back to
								// tbl_Naglowek, with single quotes doubled inside the SQL literal.
								BaseData.WstawWartosc("Update tbl_Naglowek set Sciezka ='" + (Naglowek.Sciezka ?? "").Replace("'", "''") + "' where id =" + text);
								zakup["IdNaglowka"] = Convert.ToInt32(text);
							}
							// Column 4 holds the seller's NIP, column 1 the name and column 2 the
							// address. An empty NIP becomes "BRAK".
							string nip = "";
							if (array.GetValue(wiersz, 4) != null)
							{
								nip = array.GetValue(wiersz, 4).ToString();
							}
							if (nip == "")
							{
								nip = "BRAK";
							}
							string nazwa = "";
							if (array.GetValue(wiersz, 1) != null)
							{
								nazwa = array.GetValue(wiersz, 1).ToString();
							}
							string adres = "";
							if (array.GetValue(wiersz, 2) != null)
							{
								adres = array.GetValue(wiersz, 2).ToString();
							}
							// The NIP is checked in the cell itself, since an empty one was already
							// replaced with "BRAK". Name and address both being empty with a NIP
							// given leads to the registry lookup below instead.
							if (nazwa == "" && adres == "" && (array.GetValue(wiersz, 4) == null || array.GetValue(wiersz, 4).ToString() == ""))
							{
								@delegate.Method.Invoke(@delegate.Target, new object[] { "W pliku stwierdzono brak danych danych sprzedawcy ,wiersz: " + wiersz.ToString(), 2 });
								result = false;
								continue;
							}
							// When the file gives a name or an address, the NIP (with dashes and
							// spaces removed) is looked up in the registry. If the lookup fails,
							// the name and address from the file are stored instead.
							if (nazwa != "" || adres != "")
							{
								bool znaleziono = this.PobierzDaneGus(regon, nip.Replace("-", "").Replace(" ", ""));
								if (!znaleziono)
								{
									this.Wypelnij_Tbl_GUS_z_Pliku(nip.Replace("-", "").Replace(" ", ""), array?[wiersz, 1]?.ToString(), array?[wiersz, 2]?.ToString());
								}
							}
							// When the name or the address is missing, the GUS table is searched
							// by NIP. A hit overwrites array cells 1 and 2, so the supplier and
							// contractor names read later use the registry data.
							if (nazwa == "" || adres == "")
							{
								string nipGus = "";
								if (array[wiersz, 4] != null)
								{
									nipGus = nip.Replace("-", "").Replace(" ", "");
								}
								// The NIP is put into the filter with quotes doubled. When column
								// 4 is empty, the filter looks for an empty NIP.
								DataRow[] daneGus = this._Ds.Tables["GUS"].Select("NIP = '" + nipGus.Replace("'", "''") + "'");
								if (daneGus.Length != 0)
								{
									array[wiersz, 1] = daneGus[0]["NazwaFirmy"].ToString();
									array[wiersz, 2] = daneGus[0]["Ulica"].ToString() + " " + daneGus[0]["Miejscowosc"].ToString() + " " + daneGus[0]["KodPocztowy"].ToString();
								}
								else
								{
									// A miss in the local table triggers one registry fetch and
									// one more search. Only if both fail is the row reported, and
									// it is still imported.
									this.PobierzDaneGus(regon, nipGus);
									DataRow[] pobraneGus = this._Ds.Tables["GUS"].Select("NIP = '" + nipGus.Replace("'", "''") + "'");
									if (pobraneGus.Length != 0)
									{
										array[wiersz, 1] = pobraneGus[0]["NazwaFirmy"].ToString();
										array[wiersz, 2] = pobraneGus[0]["Ulica"].ToString() + " " + pobraneGus[0]["Miejscowosc"].ToString() + " " + pobraneGus[0]["KodPocztowy"].ToString();
									}
									else
									{
										@delegate.Method.Invoke(@delegate.Target, new object[] { "Weryfikacja numeru NIP '" + nipGus + "' w bazie GUS nieudana,  ,wiersz: " + wiersz.ToString(), 1 });
									}
								}
							}
							num2++;
							zakup["LpZakupu"] = num2;
							zakup["KodKrajuNadaniaTIN"] = BaseData.MapujKodKraju(array.GetValue(wiersz, 3) == null ? "" : array.GetValue(wiersz, 3).ToString());
							// The supplier number follows the same "BRAK" rule as the sales
							// contractor number.
							zakup["NrDostawcy"] = array.GetValue(wiersz, 4) == null ? "BRAK" : array.GetValue(wiersz, 4).ToString();
							if (zakup["NrDostawcy"]?.ToString()?.Trim() == "")
							{
								zakup["NrDostawcy"] = "BRAK";
							}
							zakup["NazwaDostawcy"] = array.GetValue(wiersz, 1) == null ? "" : array.GetValue(wiersz, 1).ToString();
							zakup["DowodZakupu"] = array.GetValue(wiersz, 6) == null ? "" : array.GetValue(wiersz, 6).ToString();
							// When column 8 is empty, the purchase date falls back to the text
							// taken from column 7, or to "".
							zakup["DataZakupu"] = array.GetValue(wiersz, 8) == null ? dataZakupu : array.GetValue(wiersz, 8);
							// DataWplywu takes column 7 first and column 16 only when column 7 is
							// empty; with both empty it is DBNull.
							zakup["DataWplywu"] = array.GetValue(wiersz, 7) == null ? (array.GetValue(wiersz, 16) == null ? DBNull.Value : array.GetValue(wiersz, 16)) : array.GetValue(wiersz, 7);
							string mpp = array.GetValue(wiersz, 26) == null ? "" : array.GetValue(wiersz, 26).ToString();
							if (mpp == "Y")
							{
								zakup["MPP"] = true;
							}
							string dokument = array.GetValue(wiersz, 27) == null ? "" : array.GetValue(wiersz, 27).ToString();
							if (dokument == "MK")
							{
								zakup["DokumentZakupu"] = "MK";
							}
							if (dokument == "VAT_RR")
							{
								zakup["DokumentZakupu"] = "VAT_RR";
							}
							// Dates and period are derived again from the row cells to build
							// Okres, in the same way as for the header lookup above.
							dataWystawienia = array.GetValue(wiersz, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(array.GetValue(wiersz, 7).ToString());
							dataWplywu = array.GetValue(wiersz, 16) == null ? dataWystawienia : Convert.ToDateTime(array.GetValue(wiersz, 16).ToString());
							period = array.GetValue(wiersz, 21) == null ? "" : array.GetValue(wiersz, 21).ToString();
							vatDeclarationDate = array.GetValue(wiersz, 20) == null ? "" : array.GetValue(wiersz, 20).ToString();
							string okres = BaseData.ZamienDateNaPeriod(dataWplywu, vatDeclarationDate, period, false, "okres zgodny z Period");
							zakup["Okres"] = okres;
							zakup["Sciezka"] = sExcelFileName;
							// All purchase K_ fields are zero except K_42 and K_43, which take
							// columns 9 and 11.
							for (int k = 43; k < 48; k++)
							{
								zakup["K_" + k.ToString()] = 0;
							}
							zakup["K_40"] = 0;
							zakup["K_41"] = 0;
							zakup["K_42"] = Convert.ToDouble(array.GetValue(wiersz, 9));
							zakup["K_43"] = Convert.ToDouble(array.GetValue(wiersz, 11));
							zakup["K_44"] = 0;
							zakup["K_45"] = 0;
							zakup["K_46"] = 0;
							zakup["K_47"] = 0;
							// The Zakup row is added before the reverse-charge sale row is built,
							// so a skip or failure below does not remove it.
							this._Ds.Tables["Zakup"].Rows.Add(zakup);
							if (odwrotneObciazenie)
							{
								DataRow sprzedaz = this._Ds.Tables["Sprzedaz"].NewRow();
								// A reverse-charge row without a receipt date (column 16) gets
								// IdNaglowka -1.
								if (array.GetValue(wiersz, 16) == null)
								{
									sprzedaz["IdNaglowka"] = -1;
								}
								else
								{
									dataWystawienia = array.GetValue(wiersz, 7) == null ? Convert.ToDateTime("2016-12-31") : Convert.ToDateTime(array.GetValue(wiersz, 7).ToString());
									dataWplywu = array.GetValue(wiersz, 16) == null ? Convert.ToDateTime(array.GetValue(wiersz, 7).ToString()) : Convert.ToDateTime(array.GetValue(wiersz, 16).ToString());
									period = array.GetValue(wiersz, 21) == null ? "" : array.GetValue(wiersz, 21).ToString();
									vatDeclarationDate = array.GetValue(wiersz, 20) == null ? "" : array.GetValue(wiersz, 20).ToString();
									// This skip, reported at level 2, drops only the sale row; the
									// purchase row added above stays.
									if (dataWplywu.Year < 2017)
									{
										@delegate.Method.Invoke(@delegate.Target, new object[] { "W pliku stwierdzono dane dotyczące roku wcześniejszego niż 2017, zostały one pominięte, wiersz: " + wiersz.ToString(), 2 });
										continue;
									}
									// The header lookup for the sale row always passes the
									// reverse-charge flag as true.
									text = this.ZnajdzArkusz(period, dataWplywu, Naglowek.Nadawca, vatDeclarationDate, true, true, "Sprzedaz odwrotne");
									if (text == "")
									{
										return false;
									}
									sprzedaz["IdNaglowka"] = Convert.ToInt32(text);
								}
								num++;
								sprzedaz["LpSprzedazy"] = num;
								if (array.GetValue(wiersz, 4) == null)
								{
									@delegate.Method.Invoke(@delegate.Target, new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + wiersz.ToString(), 1 });
								}
								if (array.GetValue(wiersz, 4) != null && array.GetValue(wiersz, 4).ToString().Trim() == "")
								{
									@delegate.Method.Invoke(@delegate.Target, new object[] { "W pliku stwierdzono brak danych NIP nabywcy, wiersz: " + wiersz.ToString(), 1 });
								}
								sprzedaz["KodKrajuNadaniaTIN"] = BaseData.MapujKodKraju(array.GetValue(wiersz, 3) == null ? "" : array.GetValue(wiersz, 3).ToString());
								sprzedaz["NrKontrahenta"] = array.GetValue(wiersz, 4) == null ? "BRAK" : array.GetValue(wiersz, 4).ToString();
								if (sprzedaz["NrKontrahenta"]?.ToString()?.Trim() == "")
								{
									sprzedaz["NrKontrahenta"] = "BRAK";
								}
								sprzedaz["NazwaKontrahenta"] = array.GetValue(wiersz, 1) == null ? "" : array.GetValue(wiersz, 1).ToString();
								sprzedaz["DowodSprzedazy"] = array.GetValue(wiersz, 6) == null ? "" : array.GetValue(wiersz, 6).ToString();
								sprzedaz["DataWystawienia"] = array.GetValue(wiersz, 7) == null ? DBNull.Value : array.GetValue(wiersz, 7);
								sprzedaz["DataSprzedazy"] = array.GetValue(wiersz, 16) == null ? DBNull.Value : array.GetValue(wiersz, 16);
								mpp = array.GetValue(wiersz, 26) == null ? "" : array.GetValue(wiersz, 26).ToString();
								if (mpp == "Y")
								{
									sprzedaz["MPP"] = true;
								}
								dokument = array.GetValue(wiersz, 27) == null ? "" : array.GetValue(wiersz, 27).ToString();
								// The sale row stores "MK" when column 27 holds "MKS", while the
								// purchase row above stores "MK" only when the cell holds "MK".
								if (dokument == "MKS")
								{
									sprzedaz["TypDokumentu"] = "MK";
								}
								if (dokument == "VAT_RR")
								{
									sprzedaz["TypDokumentu"] = "VAT_RR";
								}
								string powiazania = array.GetValue(wiersz, 28) == null ? "" : array.GetValue(wiersz, 28).ToString();
								if (powiazania == "InterCo")
								{
									sprzedaz["TP"] = true;
								}
								// The GTU mapping from column 29 uses the same code-to-flag table
								// as the sales branch. Example: "28" sets GTU_01.
								string gtu = array.GetValue(wiersz, 29) == null ? "" : array.GetValue(wiersz, 29).ToString();
								if (gtu == "20") sprzedaz["GTU_12"] = true;
								if (gtu == "21") sprzedaz["GTU_10"] = true;
								if (gtu == "22") sprzedaz["GTU_13"] = true;
								if (gtu == "23") sprzedaz["GTU_06"] = true;
								if (gtu == "24") sprzedaz["GTU_03"] = true;
								if (gtu == "25") sprzedaz["GTU_07"] = true;
								if (gtu == "26") sprzedaz["GTU_02"] = true;
								if (gtu == "27") sprzedaz["GTU_05"] = true;
								if (gtu == "28") sprzedaz["GTU_01"] = true;
								if (gtu == "29") sprzedaz["GTU_04"] = true;
								if (gtu == "30") sprzedaz["GTU_11"] = true;
								if (gtu == "31") sprzedaz["GTU_09"] = true;
								if (gtu == "32") sprzedaz["GTU_08"] = true;
								string korekta = "";
								try
								{
									korekta = array.GetValue(wiersz, 44) == null ? "" : array.GetValue(wiersz, 44).ToString();
								}
								catch
								{
								}
								if (korekta == "ZD")
								{
									sprzedaz["KorektaPodstawyOpodt"] = true;
								}
								okres = BaseData.ZamienDateNaPeriod(dataWplywu, vatDeclarationDate, period, false, "okres zgodny z Period");
								sprzedaz["Okres"] = okres;
								sprzedaz["Sciezka"] = sExcelFileName;
								// All K_10 to K_36 fields start at 0; only columns 9 and 11 of the
								// purchase feed the reverse-charge fields below.
								for (int k = 10; k < 37; k++)
								{
									sprzedaz["K_" + k.ToString()] = 0;
								}
								string kodStawki = array.GetValue(wiersz, 17) == null ? "" : array.GetValue(wiersz, 17).ToString();
								string kodTransakcji = array.GetValue(wiersz, 18) == null ? "" : array.GetValue(wiersz, 18).ToString();
								sprzedaz["K_10"] = 0;
								sprzedaz["K_11"] = 0;
								sprzedaz["K_12"] = 0;
								sprzedaz["K_13"] = 0;
								sprzedaz["K_14"] = 0;
								sprzedaz["K_15"] = 0;
								sprzedaz["K_16"] = 0;
								sprzedaz["K_17"] = 0;
								sprzedaz["K_18"] = 0;
								sprzedaz["K_19"] = 0;
								sprzedaz["K_20"] = 0;
								if (kodStawki == "ZERO" && kodTransakcji == "EUGS")
								{
									sprzedaz["K_21"] = Convert.ToDouble(array.GetValue(wiersz, 11));
								}
								sprzedaz["K_22"] = 0;
								// Each reverse-charge code fills a pair of fields from column 9
								// and then column 11. EUGP fills K_23/K_24, SASI fills K_27/K_28,
								// EUSP fills K_29/K_30 and DRCP fills K_34/K_35.
								if (kodTransakcji == "EUGP")
								{
									sprzedaz["K_23"] = Convert.ToDouble(array.GetValue(wiersz, 9));
								}
								if (kodTransakcji == "EUGP")
								{
									sprzedaz["K_24"] = Convert.ToDouble(array.GetValue(wiersz, 11));
								}
								sprzedaz["K_25"] = 0;
								sprzedaz["K_26"] = 0;
								if (kodTransakcji == "SASI")
								{
									sprzedaz["K_27"] = Convert.ToDouble(array.GetValue(wiersz, 9));
								}
								if (kodTransakcji == "SASI")
								{
									sprzedaz["K_28"] = Convert.ToDouble(array.GetValue(wiersz, 11));
								}
								if (kodTransakcji == "EUSP")
								{
									sprzedaz["K_29"] = Convert.ToDouble(array.GetValue(wiersz, 9));
								}
								if (kodTransakcji == "EUSP")
								{
									sprzedaz["K_30"] = Convert.ToDouble(array.GetValue(wiersz, 11));
								}
								sprzedaz["K_31"] = 0;
								sprzedaz["K_32"] = 0;
								sprzedaz["K_33"] = 0;
								if (kodTransakcji == "DRCP")
								{
									sprzedaz["K_34"] = Convert.ToDouble(array.GetValue(wiersz, 9));
								}
								if (kodTransakcji == "DRCP")
								{
									sprzedaz["K_35"] = Convert.ToDouble(array.GetValue(wiersz, 11));
								}
								sprzedaz["K_36"] = 0;
								// PrzeliczLP is called with the form's iIdNaglowkaGlobal value,
								// not with the header id of this row.
								Arkusz arkusz = new Arkusz(tp_TypJPK);
								arkusz.PrzeliczLP(this.iIdNaglowkaGlobal.ToString());
								this._Ds.Tables["Sprzedaz"].Rows.Add(sprzedaz);
							}
						}
					}
					catch (Exception ex)
					{
						// The purchase branch shows the full exception text, while the sales
						// branch shows only the message. In both, the rest of the file is not
						// read.
						result = false;
						MessageBox.Show("Podczas importu arkusza zakupowego napotkano błąd: " + ex.ToString());
					}
				}
				finally
				{
					wczytywanie.Close();
				}
			}
			// Also false when any purchase row lacked all seller data, even though the later rows
			// were still imported.
			return result;
		}
	}
}
