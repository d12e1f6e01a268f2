/*
 * Rebuilds VAT-UE amounts across corrections, collects the reporting period, and saves declaration
 * header and subject rows. ObliczKwoteZPoprzednichPlikow takes one NIP's amount from a chosen
 * header in one of three VAT-UE groups, then adds the signed change from every active VAT-UEK
 * correction for the same period. ObliczRozniceAktualnejKorekty gives the signed change for a
 * single pair of values. OknoWyboruOkresu opens a dialog that reports the chosen period back
 * through PobierzDaneDoImportuXML, which fills the shared Naglowek object. dodajNaglowek stores
 * Naglowek and returns the new header id, which dodajPodmiot then needs to link its Podmiot row,
 * so the header must be saved first. Database errors are shown in message boxes and end as 0 or a
 * plain return.
 */
using Janus.Windows.UI.Dock;
using JPK;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.Schema;




namespace JPK
{
    public partial class frm_Lista : Form
    {

        /// <summary>
        /// Returns the "was" amount for one NIP: the group's base value from header IDNaglOst plus
        /// the change from each active correction. For example, a base of 1000 and corrections of
        /// +200 and -300 give 900. Only the exact table names "tbl_vatue_grupa1",
        /// "tbl_vatue_grupa2" and "tbl_vatue_grupa3" are handled; any other Tabela skips every
        /// branch and returns 0. Any exception also ends in 0, so callers cannot tell a failure
        /// from a real zero amount.
        /// </summary>
        public decimal ObliczKwoteZPoprzednichPlikow(string NIP, string IDNaglOst, string Tabela, string Okres)
        {
            decimal RozniceOdKorekt = 0.00m;
            decimal RozniceOdJednejKorekty = 0.00m;
            decimal KwotaBylo = 0.00m;
            string cmdText = "";
            try
            {

                //Ustaw na pierwotną kwotę 
                //P_DC
                if (string.IsNullOrEmpty(NIP))
                {

                    // With no NIP there is nothing to match against, so the method returns 0
                    // without querying.
                    log.Log("NIE MA NIPU - nie obliczamy.", "", "", "ObliczKwoteZPoprzednichPlikow", 7241);
                    return 0.00m;
                }

                // NIP and Okres are concatenated into SQL string literals, so doubling single
                // quotes keeps a quote inside the value from closing the literal; a null Okres
                // becomes an empty string.
                string NIPSql = NIP.Replace("'", "''");
                string OkresSql = (Okres ?? "").Replace("'", "''");

                if (Tabela == "tbl_vatue_grupa1")
                {
                    // The inner isnull turns a NULL P_DC into 0, and the outer isnull turns "no
                    // matching row" into 0. Convert.ToInt64 throws on a non-numeric IDNaglOst, and
                    // the catch block then returns 0.
                    cmdText = "select isnull((select isnull(P_DC,0) from  tbl_vatue_grupa1 where  P_DB = '" + NIPSql + "' and idNaglowka = " + Convert.ToInt64(IDNaglOst) + "),0)";
                    KwotaBylo = Convert.ToDecimal(BaseData.DajWartosc(cmdText));

                    log.Log("----- NIP:" + NIP + " KWOTA BYŁO ORG:" + KwotaBylo.ToString() + " GRUPA1-----", "", "", "ObliczKwoteZPoprzednichPlikow", 7250);
                    //Pobierz Id  akturalnych deklaracji w danym okresie 
                    cmdText = "select Id from tbl_Naglowek  where akt = 1 and KodFormularza = 'VAT-UEK' and okres = '" + OkresSql + "' order by id ";

                    DataTable ListaDeklaracji = BaseData.DajTabele(cmdText, "tabela");
                    log.Log("Znalezione korekty:" + ListaDeklaracji.Rows.Count.ToString(), "", "", "ObliczKwoteZPoprzednichPlikow", 7254);
                    foreach (DataRow wiersz in ListaDeklaracji.Rows)
                    {
                        string NoweIDNaglowka = wiersz["id"].ToString();
                        // Both case branches produce P_DJc - P_DBc. For example, 1200 and 1000
                        // give +200, and 900 and 1200 give -300. If either column is NULL, the
                        // result is NULL, which the outer isnull turns into 0.
                        cmdText = "select isnull((select case when p_DJc > P_DBc then P_DJc - P_DBc else (P_DBc - P_DJc) * -1 end from tbl_vatuek_grupa1 where P_DBb = '" + NIPSql + "' and  idNaglowka = " + NoweIDNaglowka + "),0)" ;
                        RozniceOdJednejKorekty = Convert.ToDecimal(BaseData.DajWartosc(cmdText));
                        KwotaBylo = KwotaBylo + RozniceOdJednejKorekty;
                        log.Log("Korekta (" + NoweIDNaglowka + ") zmienia wartość pozycji grupy1 o kwotę: " + RozniceOdJednejKorekty.ToString() + "  KWOTA BYŁO=" + KwotaBylo.ToString(), "", "", "ObliczKwoteZPoprzednichPlikow", 7261);
                        RozniceOdKorekt = RozniceOdKorekt + RozniceOdJednejKorekty;
                    }
                }

                // Same steps as group 1, reading the base from P_NC/P_NB and the corrections from
                // P_NJc, P_NBc and P_NBb.
                if (Tabela == "tbl_vatue_grupa2")
                {
                    cmdText = "select isnull((select isnull(P_NC,0) from tbl_vatue_grupa2 where  P_NB = '" + NIPSql + "' and idNaglowka = " + Convert.ToInt64(IDNaglOst) + "),0)";
                    KwotaBylo = Convert.ToDecimal(BaseData.DajWartosc(cmdText));

                    log.Log("----- NIP:" + NIP + " KWOTA BYŁO ORG:" + KwotaBylo.ToString() + " GRUPA2-----", "", "", "ObliczKwoteZPoprzednichPlikow", 7270);
                    //Pobierz Id  akturalnych deklaracji w danym okresie 
                    cmdText = "select Id from tbl_Naglowek  where akt = 1 and KodFormularza = 'VAT-UEK' and okres = '" + OkresSql + "' order by id ";

                    DataTable ListaDeklaracji = BaseData.DajTabele(cmdText, "tabela");
                    log.Log("Znalezione korekty:" + ListaDeklaracji.Rows.Count.ToString(), "", "", "ObliczKwoteZPoprzednichPlikow", 7274);
                    foreach (DataRow wiersz in ListaDeklaracji.Rows)
                    {
                        string NoweIDNaglowka = wiersz["id"].ToString();
                        cmdText = "select isnull((select case when p_NJc > P_NBc then P_NJc - P_NBc else (P_NBc - P_NJc) * -1 end from tbl_vatuek_grupa2 where P_NBb = '" + NIPSql + "' and  idNaglowka = " + NoweIDNaglowka + "),0)";
                        RozniceOdJednejKorekty = Convert.ToDecimal(BaseData.DajWartosc(cmdText));
                        KwotaBylo = KwotaBylo + RozniceOdJednejKorekty;
                        log.Log("Korekta (" + NoweIDNaglowka + ") zmienia wartość pozycji grupy2 o kwotę: " + RozniceOdJednejKorekty.ToString() + "  KWOTA BYŁO=" + KwotaBylo.ToString(), "", "", "ObliczKwoteZPoprzednichPlikow", 7281);
                        RozniceOdKorekt = RozniceOdKorekt + RozniceOdJednejKorekty;
                    }
                }

                // Same steps as group 1, reading the base from P_UC/P_UB and the corrections from
                // P_UJc, P_UBc and P_UBb.
                if (Tabela == "tbl_vatue_grupa3")
                {
                    cmdText = "select isnull((select isnull(P_UC,0) from tbl_vatue_grupa3 where  P_UB = '" + NIPSql + "' and idNaglowka = " + Convert.ToInt64(IDNaglOst) + "),0)";
                    KwotaBylo = Convert.ToDecimal(BaseData.DajWartosc(cmdText));

                    log.Log("----- NIP:" + NIP + " KWOTA BYŁO ORG:" + KwotaBylo.ToString() + " GRUPA3-----", "", "", "ObliczKwoteZPoprzednichPlikow", 7290);
                    //Pobierz Id  akturalnych deklaracji w danym okresie 
                    cmdText = "select Id from tbl_Naglowek  where akt = 1 and KodFormularza = 'VAT-UEK' and okres = '" + OkresSql + "' order by id ";

                    DataTable ListaDeklaracji = BaseData.DajTabele(cmdText, "tabela");
                    log.Log("Znalezione korekty:" + ListaDeklaracji.Rows.Count.ToString(), "", "", "ObliczKwoteZPoprzednichPlikow", 7294);
                    foreach (DataRow wiersz in ListaDeklaracji.Rows)
                    {
                        string NoweIDNaglowka = wiersz["id"].ToString();
                        cmdText = "select isnull((select case when p_UJc > P_UBc then P_UJc - P_UBc else (P_UBc - P_UJc) * -1 end from tbl_vatuek_grupa3 where P_UBb = '" + NIPSql + "' and  idNaglowka = " + NoweIDNaglowka + "),0)";
                        RozniceOdJednejKorekty = Convert.ToDecimal(BaseData.DajWartosc(cmdText));
                        KwotaBylo = KwotaBylo + RozniceOdJednejKorekty;
                        log.Log("Korekta (" + NoweIDNaglowka + ") zmienia wartość pozycji grupy3 o kwotę: " + RozniceOdJednejKorekty.ToString() + "  KWOTA BYŁO=" + KwotaBylo.ToString(), "", "", "ObliczKwoteZPoprzednichPlikow", 7301);
                        RozniceOdKorekt = RozniceOdKorekt + RozniceOdJednejKorekty;
                    }
                }
                log.Log("KWOTA BYŁO NOWA OBLICZONA:" + KwotaBylo.ToString(), "", "", "ObliczKwoteZPoprzednichPlikow", 7305);
            }
            catch (Exception wyjatek)
            {
                // Whichever button is pressed, the result is 0. Choosing Yes also shows the stack
                // trace and the last SQL text held in cmdText, which identifies which of the
                // queries failed.
                DialogResult result = MessageBox.Show("W metodzie ObliczKwoteZPoprzednichPlikow do bazy wystąpiły błędy \n\n" + wyjatek.Message + "\n\nWyświetlić szczegóły?", "ObliczKwoteZPoprzednichPlikow...", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (result == DialogResult.No) return 0.00m;

                MessageBox.Show(wyjatek.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                MessageBox.Show("Ostatnie zapytanie:     " + cmdText, "", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return 0.00m;
            }
            return KwotaBylo; 
        }
        /// <summary>
        /// Returns Jest minus Bylo as a signed amount. For example, "100" and "150" give 50, "150"
        /// and "100" give -50, and equal values give 0. A null or empty input counts as 0. Parsing
        /// uses the current culture's decimal format, and non-numeric text throws, because there is
        /// no catch here.
        /// </summary>
        public decimal ObliczRozniceAktualnejKorekty (string Bylo, string Jest)
        {
            decimal Roznica = 0.00m; 

            if (string.IsNullOrEmpty(Bylo)) Bylo = "0";
            if (string.IsNullOrEmpty(Jest)) Jest = "0";

            decimal bylo = Convert.ToDecimal(Bylo);
            decimal jest = Convert.ToDecimal(Jest);

            if (bylo < jest) Roznica = jest - bylo;
            if (bylo > jest) Roznica = (bylo - jest) * -1;

            return Roznica ; 

        }
        /// <summary>
        /// Opens the period dialog preset to the current year and month as a Roman numeral; the
        /// chosen values come back through the PobierzDaneDoImportuXML delegate. False when cancelled.
        /// </summary>
        public bool OknoWyboruOkresu()
        {
            // The dialog calls this delegate with the user's choices, so the results land in
            // Naglowek through PobierzDaneDoImportuXML rather than through properties on the form.
            DelegatImportZXml setInformation = PobierzDaneDoImportuXML;
            // The current month is turned into a Roman numeral to preset the dialog.
            // PobierzDaneDoImportuXML maps the same numerals back to month numbers, so both tables
            // must stay in step.
            int MiesiacLista = DateTime.Now.Month;
            string MiesiacString = "";
            if (MiesiacLista == 1) MiesiacString = "I";
            if (MiesiacLista == 2) MiesiacString = "II";
            if (MiesiacLista == 3) MiesiacString = "III";
            if (MiesiacLista == 4) MiesiacString = "IV";
            if (MiesiacLista == 5) MiesiacString = "V";
            if (MiesiacLista == 6) MiesiacString = "VI";
            if (MiesiacLista == 7) MiesiacString = "VII";
            if (MiesiacLista == 8) MiesiacString = "VIII";
            if (MiesiacLista == 9) MiesiacString = "IX";
            if (MiesiacLista == 10) MiesiacString = "X";
            if (MiesiacLista == 11) MiesiacString = "XI";
            if (MiesiacLista == 12) MiesiacString = "XII";

            // The sender and branch defaults come from the ini file keys "Nadawca" and "Odbiorca".
            // PobierzDaneDoImportuXML writes the chosen values back to those keys, so the dialog
            // opens with the last choice next time.
            string Nadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
            string Oddzial = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

            frm_DaneDoImportuZXML frm = new frm_DaneDoImportuZXML(setInformation, Nadawca, Oddzial, DateTime.Now.Year.ToString(), MiesiacString);
            DialogResult res = frm.ShowDialog();
            // Any dialog result other than Cancel counts as accepted.
            return res != DialogResult.Cancel;
        }
        /// <summary>
        /// Receives the dialog's choices. It stores the period as Rok, a hyphen and the Roman
        /// numeral, and converts the numeral to a month number. A numeral outside I–XII leaves
        /// Miesiac empty while Okres is still set. It also persists the sender and branch to the
        /// ini file.
        /// </summary>
        public void PobierzDaneDoImportuXML(string Okres, string Nadawca, string Oddzial, string Rok)
        {
            string miesc = "";
            if (Okres == "I") miesc = "1";
            if (Okres == "II") miesc = "2";
            if (Okres == "III") miesc = "3";
            if (Okres == "IV") miesc = "4";
            if (Okres == "V") miesc = "5";
            if (Okres == "VI") miesc = "6";
            if (Okres == "VII") miesc = "7";
            if (Okres == "VIII") miesc = "8";
            if (Okres == "IX") miesc = "9";
            if (Okres == "X") miesc = "10";
            if (Okres == "XI") miesc = "11";
            if (Okres == "XII") miesc = "12";
            Naglowek.Okres = Rok + "-" + Okres;
            Naglowek.Miesiac = miesc;
            Naglowek.Oddzial = Oddzial;
            Naglowek.Nadawca = Nadawca;
            Naglowek.Rok = Rok;
            IniOperator.PiszIni(BaseData.GlbalIni, "Ustawienia", "Nadawca", Nadawca);
            IniOperator.PiszIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca", Oddzial);
        }



        /// <summary>
        /// Inserts the current Naglowek as a new header, always with Status "Niewysłany" and Akt
        /// set to 1, and returns its id. "set nocount on" suppresses the insert's row-count
        /// message, so ExecuteScalar reads the SCOPE_IDENTITY() value from the trailing select.
        /// Null string fields are stored as empty strings, and the method returns 0 on failure.
        /// ObliczKwoteZPoprzednichPlikow later selects headers by Akt = 1, KodFormularza and Okres,
        /// so those values decide which saved headers it counts.
        /// </summary>
        public int dodajNaglowek(int RodzajJPK)
        {
            object result = 0;

            try
            {
                SqlConnection myConnection = new SqlConnection(BaseData.CurrCnnStr);

                string cmdText = "set nocount on INSERT INTO tbl_Naglowek ( KodFormularza,  WariantFormularza,  CelZlozenia, DataWytworzeniaJPK,  DataOd,  DataDo,  DomyslnyKodWaluty,  KodUrzedu,  Nadawca,  Oddzial,Status, RodzajJPK, Akt,Okres,Sciezka,Rok,Miesiac,Kwartal,KodFormularzaDekl,V7_KodSystemowy,V7_RodzajZobowiazania,V7_KodPodatku,V7_WersjaSchemy,WariantFormularzaDekl,KodSystemowy,WersjaSchemy ) VALUES (@KodFormularza, @WariantFormularza, @CelZlozenia, @DataWytworzeniaJPK, @DataOd, @DataDo, @DomyslnyKodWaluty, @KodUrzedu,  @Nadawca, @Oddzial,@Status, @RodzajJPK, @Akt, @Okres,@Sciezka,@Rok,@Miesiac,@Kwartal,@KodFormularzaDekl,@V7_KodSystemowy,@V7_RodzajZobowiazania,@V7_KodPodatku,@V7_WersjaSchemy,@WariantFormularzaDekl,@KodSystemowy,@WersjaSchemy ) select SCOPE_IDENTITY() as Id ";
                using (SqlCommand myCommand = new SqlCommand(cmdText, myConnection))
                {
                    myCommand.Parameters.Add("@KodFormularza", SqlDbType.VarChar, 1000).Value = Naglowek.KodFormularza ?? "";
                    myCommand.Parameters.Add("@WariantFormularza", SqlDbType.VarChar, 1000).Value = Naglowek.WariantFormularza ?? "";
                    myCommand.Parameters.Add("@CelZlozenia", SqlDbType.VarChar, 1000).Value = Naglowek.CelZlozenia ?? "";
                    // DataWytworzeniaJPK is converted from its stored form into a DateTime. DataOd
                    // and DataDo are passed as they are, without a null fallback.
                    myCommand.Parameters.Add("@DataWytworzeniaJPK", SqlDbType.DateTime, 1000).Value = Convert.ToDateTime(Naglowek.DataWytworzeniaJPK);
                    myCommand.Parameters.Add("@DataOd", SqlDbType.DateTime, 1000).Value = Naglowek.DataOd;
                    myCommand.Parameters.Add("@DataDo", SqlDbType.DateTime, 1000).Value = Naglowek.DataDo;
                    myCommand.Parameters.Add("@DomyslnyKodWaluty", SqlDbType.VarChar, 1000).Value = Naglowek.DomyslnyKodWaluty ?? "";
                    myCommand.Parameters.Add("@KodUrzedu", SqlDbType.VarChar, 1000).Value = Naglowek.KodUrzedu ?? "";
                    myCommand.Parameters.Add("@Nadawca", SqlDbType.VarChar, 1000).Value = Naglowek.Nadawca ?? "";
                    myCommand.Parameters.Add("@Oddzial", SqlDbType.VarChar, 1000).Value = Naglowek.Oddzial ?? "";
                    myCommand.Parameters.Add("@Status", SqlDbType.VarChar, 1000).Value = "Niewysłany";
                    // The integer RodzajJPK is sent as a VarChar parameter, leaving SQL Server to
                    // convert it to the column type.
                    myCommand.Parameters.Add("@RodzajJPK", SqlDbType.VarChar, 1000).Value = RodzajJPK;
                    myCommand.Parameters.Add("@Akt", SqlDbType.Bit, 1000).Value = 1;
                    myCommand.Parameters.Add("@Okres", SqlDbType.VarChar, 1000).Value = Naglowek.Okres ?? "";
                    myCommand.Parameters.Add("@Sciezka", SqlDbType.VarChar, 1000).Value = Naglowek.Sciezka == null ? "" : Naglowek.Sciezka;
                    myCommand.Parameters.Add("@Rok", SqlDbType.VarChar, 1000).Value = Naglowek.Rok ?? "";
                    myCommand.Parameters.Add("@Miesiac", SqlDbType.VarChar, 1000).Value = Naglowek.Miesiac ?? "";
                    myCommand.Parameters.Add("@Kwartal", SqlDbType.VarChar, 1000).Value = Naglowek.Kwartal ?? "";

                    myCommand.Parameters.Add("@KodFormularzaDekl", SqlDbType.VarChar, 1000).Value = Naglowek.KodFormularzaDekl ?? "";
                    myCommand.Parameters.Add("@V7_KodSystemowy", SqlDbType.VarChar, 1000).Value = Naglowek.V7_KodSystemowy ?? "";
                    myCommand.Parameters.Add("@V7_RodzajZobowiazania", SqlDbType.VarChar, 1000).Value = Naglowek.V7_RodzajZobowiazania ?? "";
                    myCommand.Parameters.Add("@V7_KodPodatku", SqlDbType.VarChar, 1000).Value = Naglowek.V7_KodPodatku ?? "";
                    myCommand.Parameters.Add("@V7_WersjaSchemy", SqlDbType.VarChar, 1000).Value = Naglowek.V7_WersjaSchemy ?? "";
                    myCommand.Parameters.Add("@WariantFormularzaDekl", SqlDbType.VarChar, 1000).Value = Naglowek.WariantFormularzaDekl ?? "";
                    myCommand.Parameters.Add("@KodSystemowy", SqlDbType.VarChar, 1000).Value = Naglowek.KodSystemowy ?? "";
                    myCommand.Parameters.Add("@WersjaSchemy", SqlDbType.VarChar, 1000).Value = Naglowek.WersjaSchemy ?? "";

                    myConnection.Open();
                    result = myCommand.ExecuteScalar();
                    // A null scalar is replaced with 0 so the Convert.ToInt32 at the end has a
                    // number to work with. SCOPE_IDENTITY() comes back as a decimal, which
                    // Convert.ToInt32 also accepts.
                    if (result == null) result = 0;
                    myConnection.Close();
                }
            }
            catch (Exception wyjatek)
            {
                // Both answers return 0, the same value used for "no id", so callers must treat 0
                // as a failed insert. Yes additionally shows the stack trace.
                DialogResult result2 = MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + wyjatek.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (result2 == DialogResult.No) return 0;

                MessageBox.Show(wyjatek.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 0;
            }

            return Convert.ToInt32(result);
        }

        /// <summary>
        /// Inserts the current Podmiot as one row linked to header sNoweIdNaglowka, normally the id
        /// returned by dodajNaglowek. It returns nothing, so a failed insert is visible only
        /// through the message boxes.
        /// </summary>
        public void dodajPodmiot(string sNoweIdNaglowka)
        {
            try
            {
                SqlConnection myConnection = new SqlConnection(BaseData.CurrCnnStr);

                string cmdText = "INSERT INTO tbl_Podmiot ( NIP,PelnaNazwa, Regon,  KodKraju,  Wojewodztwo, Powiat, Gmina,  Ulica,  NrDomu,  Miejscowosc,  KodPocztowy,  Poczta, Email, IMIE, NAZWISKO, DATAURODZENIA, OSOBA_FIZYCZNA, IdNaglowka ) VALUES (@NIP, @PelnaNazwa, @Regon, @KodKraju, @Wojewodztwo,@Powiat, @Gmina, @Ulica, @NrDomu,  @Miejscowosc, @KodPocztowy, @Poczta, @Email, @IMIE, @NAZWISKO, @DATAURODZENIA, @OSOBA_FIZYCZNA, @IdNaglowka ) ";

                using (SqlCommand myCommand = new SqlCommand(cmdText, myConnection))
                {
                    myCommand.Parameters.Add("@NIP", SqlDbType.VarChar, 1000).Value = Podmiot.NIP ?? "";
                    myCommand.Parameters.Add("@PelnaNazwa", SqlDbType.VarChar, 1000).Value = Podmiot.PelnaNazwa ?? "";
                    myCommand.Parameters.Add("@Regon", SqlDbType.VarChar, 1000).Value = Podmiot.REGON ?? "";
                    myCommand.Parameters.Add("@KodKraju", SqlDbType.VarChar, 1000).Value = Podmiot.KodKraju ?? "";
                    myCommand.Parameters.Add("@Wojewodztwo", SqlDbType.VarChar, 1000).Value = Podmiot.Wojewodztwo ?? "";
                    myCommand.Parameters.Add("@Powiat", SqlDbType.VarChar, 1000).Value = Podmiot.Powiat ?? "";
                    myCommand.Parameters.Add("@Gmina", SqlDbType.VarChar, 1000).Value = Podmiot.Gmina ?? "";
                    myCommand.Parameters.Add("@Ulica", SqlDbType.VarChar, 1000).Value = Podmiot.Ulica ?? "";
                    myCommand.Parameters.Add("@NrDomu", SqlDbType.VarChar, 1000).Value = Podmiot.NrDomu ?? "";
                    myCommand.Parameters.Add("@Miejscowosc", SqlDbType.VarChar, 1000).Value = Podmiot.Miejscowosc ?? "";
                    myCommand.Parameters.Add("@KodPocztowy", SqlDbType.VarChar, 1000).Value = Podmiot.KodPocztowy ?? "";
                    myCommand.Parameters.Add("@Poczta", SqlDbType.VarChar, 1000).Value = Podmiot.Poczta ?? "";
                    myCommand.Parameters.Add("@Email", SqlDbType.VarChar, 1000).Value = Podmiot.Email ?? "";
                    // The header id is passed as a string parameter, and SQL Server converts it to
                    // the IdNaglowka column type.
                    myCommand.Parameters.Add("@IdNaglowka", SqlDbType.VarChar, 1000).Value = sNoweIdNaglowka ?? "";

                    // Unlike the address fields above, these four values are assigned without the
                    // empty-string fallback.
                    myCommand.Parameters.Add("@OSOBA_FIZYCZNA", SqlDbType.VarChar, 1000).Value = Podmiot.OsobaFizyczna;
                    myCommand.Parameters.Add("@IMIE", SqlDbType.VarChar, 1000).Value = Podmiot.ImiePierwsze;
                    myCommand.Parameters.Add("@NAZWISKO", SqlDbType.VarChar, 1000).Value = Podmiot.Nazwisko;
                    myCommand.Parameters.Add("@DATAURODZENIA", SqlDbType.VarChar, 1000).Value = Podmiot.DataUrodzenia;

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                }
            }
            catch (Exception wyjatek)
            {
                // After the error report the method simply returns; choosing Yes only adds the
                // stack trace.
                DialogResult result = MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + wyjatek.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (result == DialogResult.No) return;

                MessageBox.Show(wyjatek.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
