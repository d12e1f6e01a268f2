/*
 * Builds and stores JPK headers in tbl_Naglowek with their Podmiot rows, creates correction copies
 * of stored headers, loads a stored header back into the in-memory objects, and refreshes the
 * cached GUS table. DodajWiersz fills the Naglowek fields from the period text, the selected
 * report type in tp_TypJPK and tp_TypJPK_V7, and the Podmiot section of the ini file.
 * DodajWierszZObiektu instead keeps most values already held in Naglowek. Both then call
 * dodajNaglowek and pass its number on to dodajPodmiot. The UtworzKorekte_ methods run SQL batches
 * that clone a header under a new id and return that id; the VAT and V7 versions can also copy the
 * entry rows. Each header id received as text goes through IdDoSql before it is joined into SQL.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Janus.Windows.UI.Dock;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;

namespace JPK
{
	public partial class frm_Lista : Form
	{

		/// <summary>
		/// Turns a header id given as text into the text that is concatenated into SQL: either the
		/// parsed integer or the literal NULL. For example "42" gives "42", " 7 " gives "7" because
		/// int.TryParse accepts surrounding whitespace, and "abc" or an empty string gives "NULL".
		/// </summary>
		private static string IdDoSql(string id)
		{
			int wartosc;
			return int.TryParse(id, out wartosc) ? wartosc.ToString() : "NULL";
		}

		/// <summary>
		/// Builds a new header from scratch for the period text Okres and saves it through
		/// dodajNaglowek and dodajPodmiot. It returns the number from dodajNaglowek as a string,
		/// and that same number is the one given to dodajPodmiot.
		/// </summary>
		public string DodajWiersz(string Okres, DateTime VatDeclarationDate)
		{
			// The declaration and V7 fields are blanked first so that values left in Naglowek by
			// an earlier V7 header do not carry over into a non-V7 one; only the JPK_V7 branch
			// below fills them again.
			Naglowek.KodSystemowy = "";
			Naglowek.WersjaSchemy = "";
			Naglowek.KodFormularzaDekl = "";
			Naglowek.V7_KodSystemowy = "";
			Naglowek.V7_RodzajZobowiazania = "";
			Naglowek.V7_KodPodatku = "";
			Naglowek.V7_WersjaSchemy = "";
			Naglowek.WariantFormularzaDekl = "";


			Naglowek.DataWytworzeniaJPK = DateTime.Now.ToString();
			// Converts the Roman month in the period into "MM-01". The order matters because
			// Replace matches substrings: VIII must go before VII and VI, IV and IX before V and
			// X, XII and XI before X, and III before II before I. Once a numeral is replaced only
			// digits remain, so later replacements cannot touch it. For example, a period of
			// 2021-VIII becomes 2021-08-01.
			string m = Okres;
			m = m.Replace("VIII", "08-01");
			m = m.Replace("VII", "07-01");
			m = m.Replace("VI", "06-01");
			m = m.Replace("IV", "04-01");
			m = m.Replace("V", "05-01");
			m = m.Replace("XII", "12-01");
			m = m.Replace("XI", "11-01");
			m = m.Replace("IX", "09-01");
			m = m.Replace("X", "10-01");
			m = m.Replace("III", "03-01");
			m = m.Replace("II", "02-01");
			m = m.Replace("I", "01-01");
			Naglowek.DataOd = m;


			if (tp_TypJPK == TypyJPK.JPK_VAT)
			{

				Naglowek.KodFormularza = "JPK_VAT";
				// The 2017 test looks at the converted text while the 2016 test looks at the
				// original period. Either year selects variant 2; every other period selects 3.
				if ((m.Contains("2017")) || Okres.Contains("2016"))
				{
					Naglowek.WariantFormularza = "2";
				}
				else
				{
					Naglowek.WariantFormularza = "3";
				}



			}

			if (tp_TypJPK == TypyJPK.JPK_FA)
			{
				Naglowek.KodFormularza = "JPK_FA";
				Naglowek.WariantFormularza = "3";
			}

			if (tp_TypJPK == TypyJPK.JPK_KR)
			{
				Naglowek.KodFormularza = "JPK_KR";
				Naglowek.WariantFormularza = "1";
			}

			Naglowek.CelZlozenia = "1";


			// The period end is the last day of the start month: one month is added and one day is
			// taken away. For example, 2021-08-01 becomes 2021-08-31, and 2024-02-01 becomes
			// 2024-02-29. Convert.ToDateTime throws if the converted period text does not parse as
			// a date.
			DateTime date = new DateTime();
			date = Convert.ToDateTime(m);
			date = date.AddMonths(1);
			date = date.AddDays(-1);

			Naglowek.DataDo = date.ToString("yyyy-MM-dd");



			Naglowek.DomyslnyKodWaluty = "PLN";
			Naglowek.KodUrzedu = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "KodUrzedu");
			Naglowek.Okres = Okres;

			// For JPK_V7 the year, month or quarter come from VatDeclarationDate rather than from
			// Okres. Each variant (M, M2, K) sets its own set of declaration and schema codes and
			// overrides KodFormularza with JPK_VAT. If the V7 variant matches none of these, the
			// fields cleared at the top stay empty.
			if (tp_TypJPK == TypyJPK.JPK_V7)
			{
				if (tp_TypJPK_V7 == Typ_JPK_V7.M)
				{
					Naglowek.Rok = VatDeclarationDate.Year.ToString();
					Naglowek.Miesiac = VatDeclarationDate.Month.ToString();

					Naglowek.KodFormularzaDekl = "VAT-7";
					Naglowek.V7_KodSystemowy = "VAT-7 (21)";
					Naglowek.V7_RodzajZobowiazania = "Z";
					Naglowek.V7_KodPodatku = "VAT";
					Naglowek.V7_WersjaSchemy = "1-2E";
					Naglowek.WariantFormularzaDekl = "21";
					Naglowek.KodSystemowy = "JPK_V7M (1)";
					Naglowek.WersjaSchemy = "1-2E";
					Naglowek.WariantFormularza = "1";
					Naglowek.KodFormularza = "JPK_VAT";
				}

				if (tp_TypJPK_V7 == Typ_JPK_V7.M2)
				{
					Naglowek.Rok = VatDeclarationDate.Year.ToString();
					Naglowek.Miesiac = VatDeclarationDate.Month.ToString();


					Naglowek.KodFormularzaDekl = "VAT-7";
					Naglowek.V7_KodSystemowy = "VAT-7 (22)";
					Naglowek.V7_RodzajZobowiazania = "Z";
					Naglowek.V7_KodPodatku = "VAT";
					Naglowek.V7_WersjaSchemy = "1-0E";
					Naglowek.WariantFormularzaDekl = "22";

					Naglowek.KodSystemowy = "JPK_V7M (2)";
					Naglowek.WersjaSchemy = "1-0E";
					Naglowek.WariantFormularza = "2";
					Naglowek.KodFormularza = "JPK_VAT";
				}

				if (tp_TypJPK_V7 == Typ_JPK_V7.K)
				{
					Naglowek.Rok = VatDeclarationDate.Year.ToString();
					// The quarterly variant stores Kwartal instead of Miesiac; for example, a
					// declaration date in May gives quarter 2.
					Naglowek.Kwartal = DajKwartal(VatDeclarationDate).ToString();


					Naglowek.KodFormularzaDekl = "VAT-7K";
					Naglowek.V7_KodSystemowy = "VAT-7K (15)";
					Naglowek.V7_RodzajZobowiazania = "Z";
					Naglowek.V7_KodPodatku = "VAT";
					Naglowek.V7_WersjaSchemy = "1-2E";
					Naglowek.WariantFormularzaDekl = "15";

					Naglowek.KodSystemowy = "JPK_V7K (1)";
					Naglowek.WersjaSchemy = "1-2E";
					Naglowek.WariantFormularza = "1";
					Naglowek.KodFormularza = "JPK_VAT";
				}
			}

			// Naglowek is filled completely before this call. The Podmiot fields are filled after
			// it, from the ini file, and are saved under the returned number.
			int n = dodajNaglowek((int)tp_TypJPK);

			Podmiot.NIP = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "NIP");
			Podmiot.PelnaNazwa = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "PelnaNazwa");
			Podmiot.REGON = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "REGON");
			Podmiot.KodKraju = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "KodKraju");
			Podmiot.Wojewodztwo = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "Wojewodztwo");
			Podmiot.Powiat = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "Powiat");
			Podmiot.Gmina = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "Gmina");
			Podmiot.Ulica = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "Ulica");
			Podmiot.NrDomu = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "NrDomu");
			Podmiot.Miejscowosc = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "Miejscowosc");
			Podmiot.KodPocztowy = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "KodPocztowy");
			Podmiot.Poczta = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "Poczta");
			Podmiot.Email = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "Email");

			dodajPodmiot(n.ToString());

			return n.ToString();
		}

		/// <summary>
		/// Saves the header that is already held in Naglowek and Podmiot, for example one filled
		/// from another object. Unlike DodajWiersz, it does not set the dates, the office code, the
		/// V7 fields or the Podmiot data. It only fills in defaults and the form code before
		/// saving.
		/// </summary>
		public string DodajWierszZObiektu(string Okres, DateTime VatDeclarationDate)
		{
			// An empty CelZlozenia defaults to "0", while a value that is already set is kept.
			if (string.IsNullOrEmpty(Naglowek.CelZlozenia))
			{
				Naglowek.CelZlozenia = "0";
			}

			Naglowek.DataWytworzeniaJPK = DateTime.Now.ToString();
			// The converted period here only feeds the JPK_VAT year test; DataOd and DataDo keep
			// whatever Naglowek already holds.
			string m = Okres;
			m = m.Replace("VIII", "08-01");
			m = m.Replace("VII", "07-01");
			m = m.Replace("VI", "06-01");
			m = m.Replace("IV", "04-01");
			m = m.Replace("V", "05-01");
			m = m.Replace("XII", "12-01");
			m = m.Replace("XI", "11-01");
			m = m.Replace("IX", "09-01");
			m = m.Replace("X", "10-01");
			m = m.Replace("III", "03-01");
			m = m.Replace("II", "02-01");
			m = m.Replace("I", "01-01");



			if (tp_TypJPK == TypyJPK.JPK_VAT)
			{

				Naglowek.KodFormularza = "JPK_VAT";
				if ((m.Contains("2017")) || Okres.Contains("2016"))
				{
					Naglowek.WariantFormularza = "2";
				}
				else
				{
					Naglowek.WariantFormularza = "3";
				}

			}

			// For JPK_FA only the form code is set, so WariantFormularza keeps its current value
			// instead of being forced to 3 as in DodajWiersz.
			if (tp_TypJPK == TypyJPK.JPK_FA)
			{
				Naglowek.KodFormularza = "JPK_FA";
			}

			if (tp_TypJPK == TypyJPK.JPK_KR)
			{
				Naglowek.KodFormularza = "JPK_KR";
				Naglowek.WariantFormularza = "1";
			}

			Naglowek.DomyslnyKodWaluty = "PLN";
			Naglowek.Okres = Okres;

			int n = dodajNaglowek((int)tp_TypJPK);

			dodajPodmiot(n.ToString());

			return n.ToString();
		}

		/// <summary>
		/// Maps months 1–3 to 1, 4–6 to 2 and 7–9 to 3. Months 10–12 fall through to 4.
		/// </summary>
		public int DajKwartal(DateTime date)
		{

			if (date.Month >= 1 && date.Month <= 3) return 1;
			else if (date.Month >= 4 && date.Month <= 6) return 2;
			else if (date.Month >= 7 && date.Month <= 9) return 3;
			else return 4;
		}

		/// <summary>
		/// Creates a JPK_FA correction by cloning the source header with WariantFormularza 2,
		/// CelZlozenia 2, the current date and status Niewysłany. The Podmiot rows are copied to
		/// the new header id, and the source and copy are linked in tbl_PowiazaniaNaglowkow. Entry
		/// rows are not copied. The return value is the new id that the batch selects at the end.
		/// </summary>
		private string UtworzKorekte_JPK_FA(string sIdNaglowka)
		{
			sIdNaglowka = IdDoSql(sIdNaglowka);
			int korekto = 2;


			// set nocount on suppresses the row-count messages from the inserts, so the final
			// select of @Id is what DajWartosc reads. SCOPE_IDENTITY picks up the id generated by
			// the header insert in this batch, and the Podmiot copy and the link row use that id.
			string sql = @"set nocount on
  declare @IdZr int = " + sIdNaglowka + @" 
  declare @Id int = 0 
  insert into dbo.tbl_Naglowek(KodFormularza, WariantFormularza, CelZlozenia, DataWytworzeniaJPK, DataOd, DataDo, DomyslnyKodWaluty, KodUrzedu, Nadawca, Oddzial, Status, RodzajJPK, Podpisany, Akt, ReferenceNumber, Okres) 
  select KodFormularza, 2, " + korekto.ToString() + @", getdate(), DataOd, DataDo, DomyslnyKodWaluty, KodUrzedu, Nadawca, Oddzial,'Niewysłany' as Status, RodzajJPK, Podpisany, Akt, ReferenceNumber, Okres from dbo.tbl_Naglowek where id = @IdZr 
  select @Id = SCOPE_IDENTITY() 
  insert into tbl_Podmiot(NIP, PelnaNazwa, Regon, KodKraju, Wojewodztwo, Powiat, Gmina, Ulica, NrDomu, NrLokalu, Miejscowosc, KodPocztowy, Poczta, IdNaglowka) 
  select NIP, PelnaNazwa, Regon, KodKraju, Wojewodztwo, Powiat, Gmina, Ulica, NrDomu, NrLokalu, Miejscowosc, KodPocztowy, Poczta, @Id from tbl_Podmiot where idNaglowka = @IdZr 
  insert into[dbo].[tbl_PowiazaniaNaglowkow] (IdZrodlowego, IdDodanego) values(@IdZr, @Id) 
  select @Id as Id ";

			string wynik = BaseData.DajWartosc(sql);

			return wynik;
		}


		/// <summary>
		/// Creates a JPK_VAT correction. Unlike the FA version, the CelZlozenia written to the copy
		/// is a count of headers already sent for the same period and type. After a Yes/No prompt,
		/// the purchase and sales rows can also be copied onto the new header.
		/// </summary>
		private string UtworzKorekte_JPK_VAT(string sIdNaglowka)
		{
			sIdNaglowka = IdDoSql(sIdNaglowka);
			string sOkres = BaseData.DajWartosc(@"Select okres from tbl_Naglowek where id = " + sIdNaglowka);
			// Counts headers for the source period with status Wysłany, UPO 3, akt 1 and the
			// current RodzajJPK. For example, with two such headers the count is 2. Quotes in the
			// period are doubled for the SQL literal, and a null period is treated as empty.
			int iCelZlozenia = Convert.ToInt32(BaseData.DajWartosc(@"select count(celZlozenia) from tbl_naglowek where okres = '" + (sOkres ?? "").Replace("'", "''") + "' and Status = 'Wysłany' and UPO =3 and akt = 1 and RodzajJPK = " + ((int)tp_TypJPK).ToString()));

			// The count is stored on the source header first and then read back, so the copy below
			// takes CelZlozenia from the source row's updated value.
			BaseData.DajWartosc(@"Update tbl_Naglowek set CelZlozenia = " + iCelZlozenia.ToString() + @" where id = " + sIdNaglowka);


			int korekto = Convert.ToInt32(BaseData.DajWartosc(@"select celZlozenia from tbl_naglowek where id = " + sIdNaglowka));

			string sql = @"set nocount on
  declare @IdZr int = " + sIdNaglowka + @" 
  declare @Id int = 0 
  insert into dbo.tbl_Naglowek(KodFormularza, WariantFormularza, CelZlozenia, DataWytworzeniaJPK, DataOd, DataDo, DomyslnyKodWaluty, KodUrzedu, Nadawca, Oddzial, Status, RodzajJPK, Podpisany, Akt, ReferenceNumber, Okres) 
  select KodFormularza, 2, " + korekto.ToString() + @", getdate(), DataOd, DataDo, DomyslnyKodWaluty, KodUrzedu, Nadawca, Oddzial,'Niewysłany' as Status, RodzajJPK, Podpisany, Akt, ReferenceNumber, Okres from dbo.tbl_Naglowek where id = @IdZr 
  select @Id = SCOPE_IDENTITY() 
  insert into tbl_Podmiot(NIP, PelnaNazwa, Regon, KodKraju, Wojewodztwo, Powiat, Gmina, Ulica, NrDomu, NrLokalu, Miejscowosc, KodPocztowy, Poczta, IdNaglowka) 
  select NIP, PelnaNazwa, Regon, KodKraju, Wojewodztwo, Powiat, Gmina, Ulica, NrDomu, NrLokalu, Miejscowosc, KodPocztowy, Poczta, @Id from tbl_Podmiot where idNaglowka = @IdZr 
  insert into[dbo].[tbl_PowiazaniaNaglowkow] (IdZrodlowego, IdDodanego) values(@IdZr, @Id) 
  select @Id as Id ";

			string wynik = BaseData.DajWartosc(sql);

			// DialogResult.Yes formats as "Yes", so the string comparison picks the Yes button.
			// The copied rows keep their Sciezka and okres values but get IdNaglowka set to the
			// new header id returned above.
			DialogResult dr = MessageBox.Show("Czy przepisać wcześniejsze pozycje z tego okresu do tego pliku?", "Wczytywanie", MessageBoxButtons.YesNo);
			if (dr.ToString() == "Yes")
			{
				sql = @"set nocount on
  declare @IdZr int = " + sIdNaglowka + @" 
Insert into tbl_Zakup (LpZakupu, NrDostawcy, NazwaDostawcy, AdresDostawcy, DowodZakupu, DataZakupu, DataWplywu, K_43, K_44, K_45, K_46, K_47, K_48, K_49, K_50, IdNaglowka,sciezka,okres ) 
select LpZakupu, NrDostawcy, NazwaDostawcy, AdresDostawcy, DowodZakupu, DataZakupu, DataWplywu, K_43, K_44, K_45, K_46, K_47, K_48, K_49, K_50,'" + wynik + @"' as IdNaglowka ,Sciezka,okres from tbl_zakup where idNaglowka = @IdZr 
 ";

				_ = BaseData.DajWartosc(sql);


				sql = @"set nocount on
  declare @IdZr int = " + sIdNaglowka + @" 
Insert into tbl_Sprzedaz ( LpSprzedazy, NrKontrahenta, NazwaKontrahenta, AdresKontrahenta, DowodSprzedazy, DataWystawienia, DataSprzedazy, K_10, K_11, K_12, K_13, K_14, K_15, K_16, K_17, K_18, K_19, K_20, K_21, K_22, K_23, K_24, K_25, K_26, K_27, K_28, K_29, K_30, K_31, K_32, K_33, K_34, K_35, K_36, K_37, K_38, K_39, IdNaglowka ,Sciezka,okres) 
select  LpSprzedazy, NrKontrahenta, NazwaKontrahenta, AdresKontrahenta, DowodSprzedazy, DataWystawienia, DataSprzedazy, K_10, K_11, K_12, K_13, K_14, K_15, K_16, K_17, K_18, K_19, K_20, K_21, K_22, K_23, K_24, K_25, K_26, K_27, K_28, K_29, K_30, K_31, K_32, K_33, K_34, K_35, K_36, K_37, K_38, K_39,'" + wynik + @"' as IdNaglowka, Sciezka,okres from tbl_Sprzedaz where idNaglowka = @IdZr 
 ";

				_ = BaseData.DajWartosc(sql);


			}
			return wynik;
		}

		/// <summary>
		/// Creates a JPK_V7 correction. It clones the full V7 header with WariantFormularza 1,
		/// CelZlozenia 2 and UPO reset to '0', and copies the Podmiot rows including email. If the
		/// user agrees, it also copies the purchase, sales and declaration rows and then runs the
		/// declaration calculation.
		/// </summary>
		private string UtworzKorekte_JPK_V7(string sIdNaglowka)
		{
			sIdNaglowka = IdDoSql(sIdNaglowka);
			int korekto = 2;


			// Same batch shape as the other corrections: an identity-based new id, a Podmiot copy,
			// a link row, and a final select of the new id. It also carries over the V7 schema
			// columns, Rok, Miesiac, Kwartal and IdFolderu.
			string sql = @"set nocount on
  declare @IdZr int = " + sIdNaglowka + @" 
  declare @Id int = 0 
  insert into dbo.tbl_Naglowek(KodFormularza, WariantFormularza, CelZlozenia, DataWytworzeniaJPK, DataOd, DataDo, DomyslnyKodWaluty, KodUrzedu, Nadawca, Oddzial, Status, RodzajJPK, Podpisany, Akt, ReferenceNumber, Okres, Sciezka, UPO, IdFolderu, Rok, Miesiac, Kwartal, KodFormularzaDekl, V7_KodSystemowy, V7_RodzajZobowiazania, V7_KodPodatku, V7_WersjaSchemy, WariantFormularzaDekl, KodSystemowy, WersjaSchemy) 
  select KodFormularza, 1, " + korekto.ToString() + @", getdate(), DataOd, DataDo, DomyslnyKodWaluty, KodUrzedu, Nadawca, Oddzial,'Niewysłany' as Status, RodzajJPK, Podpisany, Akt, ReferenceNumber, Okres, Sciezka, '0', IdFolderu, Rok, Miesiac, Kwartal, KodFormularzaDekl, V7_KodSystemowy, V7_RodzajZobowiazania, V7_KodPodatku, V7_WersjaSchemy, WariantFormularzaDekl, KodSystemowy, WersjaSchemy from dbo.tbl_Naglowek where id = @IdZr 
  select @Id = SCOPE_IDENTITY() 
  insert into tbl_Podmiot(NIP, PelnaNazwa, Regon, KodKraju, Wojewodztwo, Powiat, Gmina, Ulica, NrDomu, NrLokalu, Miejscowosc, KodPocztowy, Poczta,email, IdNaglowka) 
  select NIP, PelnaNazwa, Regon, KodKraju, Wojewodztwo, Powiat, Gmina, Ulica, NrDomu, NrLokalu, Miejscowosc, KodPocztowy, Poczta, email, @Id from tbl_Podmiot where idNaglowka = @IdZr 
  insert into[dbo].[tbl_PowiazaniaNaglowkow] (IdZrodlowego, IdDodanego) values(@IdZr, @Id) 
  select @Id as Id ";

			string wynik = BaseData.DajWartosc(sql);




			DialogResult dr = MessageBox.Show("Czy przepisać wcześniejsze pozycje z tego okresu do tego pliku?", "Wczytywanie", MessageBoxButtons.YesNo);
			if (dr.ToString() == "Yes")
			{
				// ZR

				sql = @"set nocount on
  declare @IdZr int = " + sIdNaglowka + @" 
Insert into tbl_v7_Zakup (LpZakupu, KodKrajuNadaniaTIN, NrDostawcy, NazwaDostawcy, DowodZakupu, DataZakupu, DataWplywu, DokumentZakupu, MPP, IMP, K_40, K_41, K_42, K_43, K_44, K_45, K_46, K_47, ZakupVAT_Marza, IdNaglowka,sciezka,okres ) 
select LpZakupu, KodKrajuNadaniaTIN, NrDostawcy, NazwaDostawcy, DowodZakupu, DataZakupu, DataWplywu, DokumentZakupu, MPP, IMP, K_40, K_41, K_42, K_43, K_44, K_45, K_46, K_47, ZakupVAT_Marza,'" + wynik + @"' as IdNaglowka ,Sciezka,okres from tbl_v7_zakup where idNaglowka = @IdZr 
 ";

				_ = BaseData.DajWartosc(sql);

				// SM


				sql = @"set nocount on
  declare @IdZr int = " + sIdNaglowka + @" 
Insert into tbl_v7_Sprzedaz ( LpSprzedazy, KodKrajuNadaniaTin, NrKontrahenta, NazwaKontrahenta, DowodSprzedazy, DataWystawienia, DataSprzedazy, TypDokumentu, GTU_01, GTU_02, GTU_03, GTU_04, GTU_05, GTU_06, GTU_07, GTU_08, GTU_09, GTU_10, GTU_11, GTU_12, GTU_13, SW, EE, TP, TT_WNT, TT_D, MR_T, MR_UZ, I_42, I_63, B_SPV, B_SPV_DOSTAWA, B_MPV_PROWIZJA, MPP, KorektaPodstawyOpodt, K_10, K_11, K_12, K_13, K_14, K_15, K_16, K_17, K_18, K_19, K_20, K_21, K_22, K_23, K_24, K_25, K_26, K_27, K_28, K_29, K_30, K_31, K_32, K_33, K_34, K_35, K_36, SprzedazVAT_Marza, IdNaglowka ,Sciezka,okres) 
select  LpSprzedazy, KodKrajuNadaniaTin, NrKontrahenta, NazwaKontrahenta, DowodSprzedazy, DataWystawienia, DataSprzedazy, TypDokumentu, GTU_01, GTU_02, GTU_03, GTU_04, GTU_05, GTU_06, GTU_07, GTU_08, GTU_09, GTU_10, GTU_11, GTU_12, GTU_13, SW, EE, TP, TT_WNT, TT_D, MR_T, MR_UZ, I_42, I_63, B_SPV, B_SPV_DOSTAWA, B_MPV_PROWIZJA, MPP, KorektaPodstawyOpodt, K_10, K_11, K_12, K_13, K_14, K_15, K_16, K_17, K_18, K_19, K_20, K_21, K_22, K_23, K_24, K_25, K_26, K_27, K_28, K_29, K_30, K_31, K_32, K_33, K_34, K_35, K_36, SprzedazVAT_Marza,'" + wynik + @"' as IdNaglowka, Sciezka,okres from tbl_v7_Sprzedaz where idNaglowka = @IdZr 
 ";

				_ = BaseData.DajWartosc(sql);

				// POZ2


				sql = @"set nocount on
  declare @IdZr int = " + sIdNaglowka + @" 
Insert into tbl_v7_Deklaracja (  P_10, P_11, P_12, P_13, P_14, P_15, P_16, P_17, P_18, P_19, P_20, P_21, P_22, P_23, P_24, P_25, P_26, P_27, P_28, P_29, P_30, P_31, P_32, P_33, P_34, P_35, P_36, P_37, P_38, P_39, P_40, P_41, P_42, P_43, P_44, P_45, P_46, P_47, P_48, P_49, P_50, P_51, P_52, P_53, P_54, P_55, P_56, P_57, P_58, P_59, P_60, P_61, P_62, P_63, P_64, P_65, P_66, P_67, P_68, P_69, P_ORDZU, IdNaglowka ,Sciezka,okres) 
select   P_10, P_11, P_12, P_13, P_14, P_15, P_16, P_17, P_18, P_19, P_20, P_21, P_22, P_23, P_24, P_25, P_26, P_27, P_28, P_29, P_30, P_31, P_32, P_33, P_34, P_35, P_36, P_37, P_38, P_39, P_40, P_41, P_42, P_43, P_44, P_45, P_46, P_47, P_48, P_49, P_50, P_51, P_52, P_53, P_54, P_55, P_56, P_57, P_58, P_59, P_60, P_61, P_62, P_63, P_64, P_65, P_66, P_67, P_68, P_69, P_ORDZU,'" + wynik + @"' as IdNaglowka, Sciezka,okres from tbl_v7_Deklaracja where idNaglowka = @IdZr 
 ";

				_ = BaseData.DajWartosc(sql);


				// Takes the IdNaglowka of the tbl_v7_Deklaracja row with the highest id and passes
				// it to Oblicz_V7M_Deklaracja as a one-element list together with 2.
				string sZapytania = "select top 1 idNaglowka from tbl_v7_Deklaracja order by id desc";
				string iLastId = BaseData.DajWartosc(sZapytania);
				List<string> intArrayList = new List<string>();
				intArrayList.Add(iLastId);
				BaseData.Oblicz_V7M_Deklaracja(intArrayList, 2);

			}


			return wynik;
		}
		/// <summary>
		/// Loads a stored header by id into Naglowek, Podmiot and the Sprzedaz arrays, and saves
		/// the header and Podmiot again. If the header or its Podmiot row is missing, Rows[0]
		/// throws IndexOutOfRangeException.
		/// </summary>
		public void KopiujWiersz(string IdNaglowka)
		{
			IdNaglowka = IdDoSql(IdNaglowka);
			DataTable NagTab = BaseData.DajTabele(@"Select * from tbl_Naglowek where Id =" + IdNaglowka, "Naglowek");
			DataTable PodTab = BaseData.DajTabele(@"Select * from tbl_Podmiot where IdNaglowka =" + IdNaglowka, "Podmiot");
			DataTable SprzTab = BaseData.DajTabele(@"Select * from tbl_sprzedaz where IdNaglowka =" + IdNaglowka, "Sprzedaz");
			DataTable ZakTab = BaseData.DajTabele(@"Select * from tbl_zakup where IdNaglowka =" + IdNaglowka, "Zakup");

			// The shared objects are cleared before they are filled, so no values from an earlier
			// header remain in fields that are not set here.
			WyczyscNPZS();

			Naglowek.KodFormularza = NagTab.Rows[0]["KodFormularza"].ToString();
			Naglowek.WariantFormularza = NagTab.Rows[0]["WariantFormularza"].ToString();
			Naglowek.CelZlozenia = NagTab.Rows[0]["CelZlozenia"].ToString();
			Naglowek.DataWytworzeniaJPK = NagTab.Rows[0]["DataWytworzeniaJPK"].ToString();
			Naglowek.DataOd = NagTab.Rows[0]["DataOd"].ToString();
			Naglowek.DataDo = NagTab.Rows[0]["DataDo"].ToString();
			Naglowek.DomyslnyKodWaluty = NagTab.Rows[0]["DomyslnyKodWaluty"].ToString();
			Naglowek.KodUrzedu = NagTab.Rows[0]["KodUrzedu"].ToString();
			Naglowek.Okres = NagTab.Rows[0]["Okres"].ToString();

			int n = dodajNaglowek((int)tp_TypJPK);


			Podmiot.NIP = PodTab.Rows[0]["NIP"].ToString();
			Podmiot.PelnaNazwa = PodTab.Rows[0]["PelnaNazwa"].ToString();
			Podmiot.REGON = PodTab.Rows[0]["REGON"].ToString();
			Podmiot.KodKraju = PodTab.Rows[0]["KodKraju"].ToString();
			Podmiot.Wojewodztwo = PodTab.Rows[0]["Wojewodztwo"].ToString();
			Podmiot.Powiat = PodTab.Rows[0]["Powiat"].ToString();
			Podmiot.Gmina = PodTab.Rows[0]["Gmina"].ToString();
			Podmiot.Ulica = PodTab.Rows[0]["Ulica"].ToString();
			Podmiot.NrDomu = PodTab.Rows[0]["NrDomu"].ToString();
			Podmiot.Miejscowosc = PodTab.Rows[0]["Miejscowosc"].ToString();
			Podmiot.KodPocztowy = PodTab.Rows[0]["KodPocztowy"].ToString();
			Podmiot.Poczta = PodTab.Rows[0]["Poczta"].ToString();

			// The id given to dodajPodmiot is looked up again instead of using n from
			// dodajNaglowek: it is "1" when tbl_Naglowek is empty, otherwise the highest id in the
			// table.
			string id;
			if (BaseData.DajTabele(@"Select * from tbl_Naglowek", "Naglowek").Rows.Count == 0)
			{
				id = ("1");
			}
			else
			{
				id = Convert.ToInt32(BaseData.DajWartosc(@"select top 1 id from tbl_Naglowek order by Id desc")).ToString();
			}

			dodajPodmiot(id);


			// Sprzedaz is sized to the number of sales rows. i is a form member that is reset here
			// and used as the array index. Only LpSprzedazy is filled per row; the other Sprzedaz
			// members are set to null on each pass.
			Sprzedaz SM = new Sprzedaz(SprzTab.Rows.Count);



			i = 0;
			foreach (DataRow row in SprzTab.Rows)
			{
				Sprzedaz.LpSprzedazy[i] = row["LpSprzedazy"].ToString();
				Sprzedaz.NrKontrahenta = null;
				Sprzedaz.NazwaKontrahenta = null;
				Sprzedaz.AdresKontrahenta = null;
				Sprzedaz.DowodSprzedazy = null;
				Sprzedaz.DataWystawienia = null;
				Sprzedaz.DataWystawienia = null;
				Sprzedaz.DataSprzedazy = null;
				Sprzedaz.K_10 = null;
				Sprzedaz.K_11 = null;
				Sprzedaz.K_12 = null;
				Sprzedaz.K_13 = null;
				Sprzedaz.K_14 = null;
				Sprzedaz.K_15 = null;
				Sprzedaz.K_16 = null;
				Sprzedaz.K_17 = null;
				Sprzedaz.K_18 = null;
				Sprzedaz.K_19 = null;
				Sprzedaz.K_20 = null;
				Sprzedaz.K_21 = null;
				Sprzedaz.K_22 = null;
				Sprzedaz.K_23 = null;
				Sprzedaz.K_24 = null;
				Sprzedaz.K_25 = null;
				Sprzedaz.K_26 = null;
				Sprzedaz.K_27 = null;
				Sprzedaz.K_28 = null;
				Sprzedaz.K_29 = null;
				Sprzedaz.K_30 = null;
				Sprzedaz.K_31 = null;
				Sprzedaz.K_32 = null;
				Sprzedaz.K_33 = null;
				Sprzedaz.K_34 = null;
				Sprzedaz.K_35 = null;
				Sprzedaz.K_36 = null;
				Sprzedaz.K_37 = null;
				Sprzedaz.K_38 = null;
				Sprzedaz.K_39 = null;
				i++;

			}

		}
		/// <summary>
		/// Refreshes the GUS table in _Ds. Rows whose DataAktualizacji is more than 365 days old
		/// are deleted in the database first, and the remaining rows are then loaded in the same
		/// batch.
		/// </summary>
		private void ZaladujGUS()
		{
			string sqlcommand = "";

			sqlcommand = "set nocount on delete from dbo.tbl_GUS where DateAdd(d, 365, DataAktualizacji) < getdate() select * from dbo.tbl_GUS";


			SqlDataAdapter da_pom = new SqlDataAdapter(sqlcommand, BaseData.CurrCnnStr);

			try
			{
				// Existing rows are cleared before Fill, because Fill adds rows to a table that
				// already exists in the DataSet instead of replacing it.
				if (_Ds.Tables["GUS"] != null)
				{
					_Ds.Tables["GUS"].Rows.Clear();
				}
				da_pom.Fill(_Ds, "GUS");
				da_pom.Dispose();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Podczas pobierania danych GUS napotkano błąd: " + ex.Message, "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				da_pom.Dispose();
			}
		}
	}
}
