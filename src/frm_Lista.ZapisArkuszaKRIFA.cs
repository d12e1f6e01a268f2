/*
 * Copies rows from the form's shared DataSet _Ds into SQL Server tables, one DataTable per target
 * table, each through its own parameterized INSERT. ZapiszArkuszJPK_KR_EXCEL_STANDARD saves
 * Dziennik, ZOiS and KontoZapis and reports progress. It does so through ProgressWyswietl, which
 * hooks the static RowUpdated handlers UpdateDziennik and PrintEventArgs.
 * ZapiszArkuszBezGrupowaniaFA saves Faktura, FakturaWiersz and StawkiPodatku with no progress
 * display. Every block follows the same order: open a connection, build the command with its
 * source-column mappings, run DataAdapter.Update, clear the table's rows, close. The progress
 * counter, its maximum and the table name are static BaseData fields, so every caller shares them.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        #region ZapiszArkusz
        /// <summary>
        /// Saves the three tables in a fixed order (Dziennik, ZOiS, KontoZapis) and skips any table
        /// that _Ds does not contain. It then resets the status text and hides the progress bar. It
        /// returns true when it finishes; a database error leaves the method as an exception
        /// instead.
        /// </summary>
        private bool ZapiszArkuszJPK_KR_EXCEL_STANDARD()
        {
            string SQLTxt = "";
            // A missing table skips the whole block, so no connection is opened for it. A table
            // that exists but has no rows still runs the block, and Update then sends nothing.
            if (_Ds.Tables["Dziennik"] != null)
            {
                // This adapter only carries the commands set below. Fill is never called on it in
                // this method, so the SELECT never runs here.
                SQLTxt = "Select * from dbo.tbl_kr_Dziennik where id = 0";
                SqlDataAdapter adapter = new SqlDataAdapter(SQLTxt, BaseData.CurrCnnStr);
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                // Opening the connection first keeps one connection for the whole batch, because
                // Update leaves an already open connection open and sends every row over it.
                cnn.Open();

                // Column and parameter lists must stay in the same order, and each parameter needs
                // a matching entry in cmd.Parameters below. Otherwise SQL Server rejects the
                // statement for an undeclared variable.
                SQLTxt = "INSERT INTO tbl_kr_Dziennik " +
                                      "( LpZapisuDziennika, NrZapisuDziennika, OpisDziennika, NrDowoduKsiegowego, RodzajDowodu, DataOperacji, DataDowodu, DataKsiegowania, KodOperatora, OpisOperacji, DziennikKwotaOperacji,IdNaglowka )" +
                "VALUES( @LpZapisuDziennika, @NrZapisuDziennika, @OpisDziennika, @NrDowoduKsiegowego, @RodzajDowodu, @DataOperacji, @DataDowodu, @DataKsiegowania, @KodOperatora, @OpisOperacji, @DziennikKwotaOperacji,@IdNaglowka ) ";

                SqlCommand cmd = new SqlCommand(SQLTxt, cnn);
                // The fourth argument is the SourceColumn, so for each row Update copies the value
                // of that DataTable column into the parameter. A DBNull cell is inserted as NULL.
                cmd.Parameters.Add(new SqlParameter("@LpZapisuDziennika", SqlDbType.VarChar, 256, "LpZapisuDziennika"));
                cmd.Parameters.Add(new SqlParameter("@NrZapisuDziennika", SqlDbType.VarChar, 256, "NrZapisuDziennika"));
                cmd.Parameters.Add(new SqlParameter("@OpisDziennika", SqlDbType.VarChar, 256, "OpisDziennika"));
                cmd.Parameters.Add(new SqlParameter("@NrDowoduKsiegowego", SqlDbType.VarChar, 256, "NrDowoduKsiegowego"));
                cmd.Parameters.Add(new SqlParameter("@RodzajDowodu", SqlDbType.VarChar, 256, "RodzajDowodu"));
                // For fixed-length types such as DateTime and Money the size argument does not
                // limit the value, so the mix of 256 and 8 here has no effect.
                cmd.Parameters.Add(new SqlParameter("@DataOperacji", SqlDbType.DateTime, 256, "DataOperacji"));
                cmd.Parameters.Add(new SqlParameter("@DataDowodu", SqlDbType.DateTime, 8, "DataDowodu"));
                cmd.Parameters.Add(new SqlParameter("@DataKsiegowania", SqlDbType.DateTime, 8, "DataKsiegowania"));
                cmd.Parameters.Add(new SqlParameter("@KodOperatora", SqlDbType.VarChar, 256, "KodOperatora"));
                cmd.Parameters.Add(new SqlParameter("@OpisOperacji", SqlDbType.VarChar, 256, "OpisOperacji"));
                cmd.Parameters.Add(new SqlParameter("@DziennikKwotaOperacji", SqlDbType.Money, 256, "DziennikKwotaOperacji"));
                cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
                // Both commands are the same INSERT, so rows in the Modified state are also
                // inserted as new records rather than updating existing ones.
                adapter.InsertCommand = cmd;
                adapter.UpdateCommand = cmd;
                // Must run before Update, because RowUpdated fires during Update and the handler
                // has to be attached and the counters reset by then.
                ProgressWyswietl(adapter, "Dziennik");
                // Update walks the table's rows and runs the matching command for each pending
                // one. After each success it accepts the row's changes, so the row becomes
                // Unchanged.
                adapter.Update(_Ds, "Dziennik");
                // Clearing empties the table but keeps it in _Ds. A later call therefore passes
                // the null check again with zero rows, instead of meeting rows that were already
                // saved.
                _Ds.Tables["Dziennik"].Rows.Clear();
                cnn.Close();
            }
            // Only InsertCommand is set for this table, so only rows in the Added state have a
            // command to run.
            if (_Ds.Tables["ZOiS"] != null)
            {
                SQLTxt = "Select * from dbo.tbl_kr_ZOiS where id = 0";
                SqlDataAdapter adapter = new SqlDataAdapter(SQLTxt, BaseData.CurrCnnStr);
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                cnn.Open();

                // Each amount is rounded up to two decimals before it is stored. For example,
                // 12.341 gives CEILING(1234.1) = 1235, which is 12.35. For a negative amount,
                // -12.341 gives CEILING(-1234.1) = -1234, which is -12.34, because CEILING rounds
                // toward positive infinity. A NULL amount stays NULL. Text columns pass through
                // unchanged.
                SQLTxt = "INSERT INTO tbl_kr_ZOiS " +
"( KodKonta, OpisKonta, TypKonta, KodZespolu, OpisZespolu, KodKategorii, OpisKategorii, KodPodkategorii, OpisPodkategorii, " +
        "BilansOtwarciaWinien, BilansOtwarciaMa, ObrotyWinien, ObrotyMa, ObrotyWinienNarast, ObrotyMaNarast, SaldoWinien, SaldoMa,IdNaglowka )" +
"VALUES( @KodKonta, @OpisKonta, @TypKonta, @KodZespolu, @OpisZespolu, @KodKategorii, @OpisKategorii, @KodPodkategorii, @OpisPodkategorii, " +
       "CEILING( @BilansOtwarciaWinien *100) /100, CEILING( @BilansOtwarciaMa *100) /100 ,CEILING( @ObrotyWinien *100) /100 ,CEILING( @ObrotyMa *100) /100" +
       ",CEILING( @ObrotyWinienNarast *100) /100 ,CEILING( @ObrotyMaNarast *100) /100, CEILING(  @SaldoWinien *100) /100,CEILING(  @SaldoMa *100) /100 " +
       ",@IdNaglowka ) ";

                // The parameters are bound by name. Each @ name added below supplies the value for
                // the placeholder of the same name in the SQL text.
                SqlCommand cmd = new SqlCommand(SQLTxt, cnn);
                cmd.Parameters.Add(new SqlParameter("@KodKonta", SqlDbType.VarChar, 256, "KodKonta"));
                cmd.Parameters.Add(new SqlParameter("@OpisKonta", SqlDbType.VarChar, 256, "OpisKonta"));
                cmd.Parameters.Add(new SqlParameter("@TypKonta", SqlDbType.VarChar, 256, "TypKonta"));
                cmd.Parameters.Add(new SqlParameter("@KodZespolu", SqlDbType.VarChar, 256, "KodZespolu"));
                cmd.Parameters.Add(new SqlParameter("@OpisZespolu", SqlDbType.VarChar, 256, "OpisZespolu"));
                cmd.Parameters.Add(new SqlParameter("@KodKategorii", SqlDbType.VarChar, 256, "KodKategorii"));
                cmd.Parameters.Add(new SqlParameter("@OpisKategorii", SqlDbType.VarChar, 256, "OpisKategorii"));
                cmd.Parameters.Add(new SqlParameter("@KodPodKategorii", SqlDbType.VarChar, 256, "KodPodKategorii"));
                cmd.Parameters.Add(new SqlParameter("@OpisPodKategorii", SqlDbType.VarChar, 256, "OpisPodKategorii"));
                // Amounts go as Money, which carries four decimal places. The CEILING step in the
                // SQL text is what cuts them to two.
                cmd.Parameters.Add(new SqlParameter("@BilansOtwarciaWinien", SqlDbType.Money, 256, "BilansOtwarciaWinien"));
                cmd.Parameters.Add(new SqlParameter("@BilansOtwarciaMa", SqlDbType.Money, 256, "BilansOtwarciaMa"));
                cmd.Parameters.Add(new SqlParameter("@ObrotyWinien", SqlDbType.Money, 256, "ObrotyWinien"));
                cmd.Parameters.Add(new SqlParameter("@ObrotyMa", SqlDbType.Money, 256, "ObrotyMa"));
                cmd.Parameters.Add(new SqlParameter("@ObrotyWinienNarast", SqlDbType.Money, 256, "ObrotyWinienNarast"));
                cmd.Parameters.Add(new SqlParameter("@ObrotyMaNarast", SqlDbType.Money, 256, "ObrotyMaNarast"));
                cmd.Parameters.Add(new SqlParameter("@SaldoWinien", SqlDbType.Money, 256, "SaldoWinien"));
                cmd.Parameters.Add(new SqlParameter("@SaldoMa", SqlDbType.Money, 256, "SaldoMa"));
                cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
                adapter.InsertCommand = cmd;
                ProgressWyswietl(adapter, "ZOiS");
                adapter.Update(_Ds, "ZOiS");
                _Ds.Tables["ZOiS"].Rows.Clear();
                cnn.Close();
            }
            // Same pattern as ZOiS, with only InsertCommand set and progress shown for this table.
            if (_Ds.Tables["KontoZapis"] != null)
            {
                SQLTxt = "Select * from dbo.tbl_kr_KontoZapis where id = 0";
                SqlDataAdapter adapter = new SqlDataAdapter(SQLTxt, BaseData.CurrCnnStr);
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                cnn.Open();

                // Only the four amount columns are rounded up to two decimals with CEILING, as in
                // ZOiS. Account codes, currency codes and descriptions are stored as sent.
                SQLTxt = "INSERT INTO tbl_kr_KontoZapis " +
 "( LpZapisu, NrZapisu, KodKontaWinien, KwotaWinien, KwotaWinienWaluta, KodWalutyWinien, OpisZapisuWinien, KodKontaMa, KwotaMa, KwotaMaWaluta, KodWalutyMa, OpisZapisuMA, IdNaglowka )" +
 "VALUES( @LpZapisu, @NrZapisu, @KodKontaWinien,CEILING( @KwotaWinien *100) /100 ,CEILING( @KwotaWinienWaluta *100) /100, @KodWalutyWinien, @OpisZapisuWinien, @KodKontaMa, CEILING(@KwotaMa *100) /100, CEILING(@KwotaMaWaluta *100) /100, @KodWalutyMa, @OpisZapisuMA, @IdNaglowka ) ";

                SqlCommand cmd = new SqlCommand(SQLTxt, cnn);
                // Entry numbers go as VarChar, so whatever the DataTable holds in these columns is
                // stored as text.
                cmd.Parameters.Add(new SqlParameter("@LpZapisu", SqlDbType.VarChar, 256, "LpZapisu"));
                cmd.Parameters.Add(new SqlParameter("@NrZapisu", SqlDbType.VarChar, 256, "NrZapisu"));
                cmd.Parameters.Add(new SqlParameter("@KodKontaWinien", SqlDbType.VarChar, 256, "KodKontaWinien"));
                cmd.Parameters.Add(new SqlParameter("@KwotaWinien", SqlDbType.Money, 256, "KwotaWinien"));
                cmd.Parameters.Add(new SqlParameter("@KwotaWinienWaluta", SqlDbType.Money, 256, "KwotaWinienWaluta"));
                cmd.Parameters.Add(new SqlParameter("@KodWalutyWinien", SqlDbType.VarChar, 256, "KodWalutyWinien"));
                cmd.Parameters.Add(new SqlParameter("@OpisZapisuWinien", SqlDbType.VarChar, 256, "OpisZapisuWinien"));
                // KodKontaMa is sent as VarChar with size 256, the same as KodKontaWinien.
                cmd.Parameters.Add(new SqlParameter("@KodKontaMa", SqlDbType.VarChar, 256, "KodKontaMa"));
                cmd.Parameters.Add(new SqlParameter("@KwotaMa", SqlDbType.Money, 8, "KwotaMa"));
                cmd.Parameters.Add(new SqlParameter("@KwotaMaWaluta", SqlDbType.Money, 256, "KwotaMaWaluta"));
                cmd.Parameters.Add(new SqlParameter("@KodWalutyMa", SqlDbType.VarChar, 256, "KodWalutyMa"));
                cmd.Parameters.Add(new SqlParameter("@OpisZapisuMA", SqlDbType.VarChar, 256, "OpisZapisuMA"));
                cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
                adapter.InsertCommand = cmd;
                // Resets the counter to zero for this table, so the label restarts at 0 of this
                // table's row count.
                ProgressWyswietl(adapter, "KontoZapis");
                adapter.Update(_Ds, "KontoZapis");
                _Ds.Tables["KontoZapis"].Rows.Clear();
                cnn.Close();
            }
            // Runs once after all three tables. It replaces the per-row status text with the plain
            // BramkaMF value, which drops the "... Wczytuję" suffix.
            BaseData.frm_main_static.UstawBramka(BaseData.BramkaMF );
            BaseData.frm_main_static.ProgresBarVisible(false);
            return true;
        }

        /// <summary>
        /// Prepares progress reporting for one adapter and one table. It sets the shared counters,
        /// attaches the row handler and shows the bar labelled with the table name.
        /// </summary>
        public void ProgressWyswietl(SqlDataAdapter Da, string TableName)
        {
            BaseData.StanWczytywania = 0;
            // The maximum counts every row in the table, but RowUpdated fires only for rows that
            // Update sends. The counter therefore reaches the maximum only when every row is
            // pending. With 120 new rows, the status ends at "Dziennik:120/120".
            BaseData.StanWczytywaniaMAX = _Ds.Tables[TableName].Rows.Count;
            BaseData.Tabela = TableName;
            // Each save block builds a new adapter, so the handler is attached once per adapter.
            // Calling this twice on the same adapter would attach it twice and count every row
            // twice.
            Da.RowUpdated += new SqlRowUpdatedEventHandler(UpdateDziennik);
            BaseData.frm_main_static.ProgresBarVisible(true);
            BaseData.frm_main_static.UstawProgressBarMAX(_Ds.Tables[TableName].Rows.Count);
            BaseData.frm_main_static.UstawProgressLabelText(TableName);
        }
        /// <summary>
        /// Static handler used for every table despite its name; it only forwards to
        /// PrintEventArgs.
        /// </summary>
        public static void UpdateDziennik(object sender, SqlRowUpdatedEventArgs e)
        {
            frm_Lista.PrintEventArgs(e);
        }

        /// <summary>
        /// The event arguments are not read. The text comes from the static BaseData fields, for
        /// example BramkaMF followed by "    ... Wczytuję ZOiS:3/50".
        /// </summary>
        public static void PrintEventArgs(System.Data.SqlClient.SqlRowUpdatedEventArgs args)
        {
            // Incremented before display, so the first saved row shows 1 rather than 0.
            BaseData.StanWczytywania++;
            BaseData.frm_main_static.UstawBramka( BaseData.BramkaMF + "    ... Wczytuję " + BaseData.Tabela + ":" + BaseData.StanWczytywania.ToString() + "/" + BaseData.StanWczytywaniaMAX.ToString());
            BaseData.frm_main_static.UstawProgressBar(BaseData.StanWczytywania);

        }

        /// <summary>
        /// Saves the three invoice tables in order with the same open–Update–clear–close pattern.
        /// It does not touch the progress bar or status text, and it returns true when it finishes.
        /// </summary>
        private bool ZapiszArkuszBezGrupowaniaFA()
        {
            string SQLTxt = "";
            if (_Ds.Tables["Faktura"] != null)
            {
                // As in the other method, this SELECT is not executed for this table because Fill
                // is not called here.
                SQLTxt = "Select * from dbo.tbl_fa_Faktura where id = 0";
                SqlDataAdapter adapter = new SqlDataAdapter(SQLTxt, BaseData.CurrCnnStr);
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                cnn.Open();

                // Amounts in this INSERT are sent as Decimal and stored without the CEILING
                // rounding used for the accounting tables.
                SQLTxt = "INSERT INTO tbl_fa_faktura " +
                                      "( P_1, P_2A, P_3A, P_3B, P_3C, P_3D, P_4A, P_4B, P_5A, P_5B, P_6, P_13_1, P_14_1, P_13_2, P_14_2, P_13_3, P_14_3, P_13_4, P_14_4, P_13_5, P_14_5, P_13_6, P_13_7, P_15, P_16, P_17, P_18, P_18A, P_19, P_19A, P_19B, P_19C, P_20, P_20A, P_20B, P_21, P_21A, P_21B, P_21C,P_22, P_22A, P_22B, P_22C, P_23, P_106E_2, P_106E_3, P_106E_3A, RodzajFaktury, PrzyczynaKorekty, NrFaKorygowanej, OkresFaKorygowanej, ZALZaplata, ZALPodatek, KodWaluty, IdNaglowka )" +
                "VALUES( @P_1, @P_2A, @P_3A, @P_3B, @P_3C, @P_3D, @P_4A, @P_4B, @P_5A, @P_5B, @P_6, @P_13_1, @P_14_1, @P_13_2, @P_14_2, @P_13_3, @P_14_3, @P_13_4, @P_14_4, @P_13_5, @P_14_5, @P_13_6, @P_13_7, @P_15, @P_16, @P_17, @P_18,@P_18A, @P_19, @P_19A, @P_19B, @P_19C, @P_20, @P_20A, @P_20B, @P_21, @P_21A, @P_21B, @P_21C,@P_22, @P_22A, @P_22B, @P_22C, @P_23, @P_106E_2, @P_106E_3, @P_106E_3A, @RodzajFaktury, @PrzyczynaKorekty, @NrFaKorygowanej, @OkresFaKorygowanej, @ZALZaplata, @ZALPodatek, @KodWaluty, @IdNaglowka ) ";

                SqlCommand cmd = new SqlCommand(SQLTxt, cnn);
                // P_1 and P_6 go as DateTime, so a time part in the cell is kept.
                cmd.Parameters.Add(new SqlParameter("@P_1", SqlDbType.DateTime, 14, "P_1"));
                cmd.Parameters.Add(new SqlParameter("@P_2A", SqlDbType.VarChar, 256, "P_2A"));
                cmd.Parameters.Add(new SqlParameter("@P_3A", SqlDbType.VarChar, 256, "P_3A"));
                cmd.Parameters.Add(new SqlParameter("@P_3B", SqlDbType.VarChar, 256, "P_3B"));
                cmd.Parameters.Add(new SqlParameter("@P_3C", SqlDbType.VarChar, 256, "P_3C"));
                cmd.Parameters.Add(new SqlParameter("@P_3D", SqlDbType.VarChar, 256, "P_3D"));
                cmd.Parameters.Add(new SqlParameter("@P_4A", SqlDbType.VarChar, 256, "P_4A"));
                cmd.Parameters.Add(new SqlParameter("@P_4B", SqlDbType.VarChar, 256, "P_4B"));
                cmd.Parameters.Add(new SqlParameter("@P_5A", SqlDbType.VarChar, 256, "P_5A"));
                cmd.Parameters.Add(new SqlParameter("@P_5B", SqlDbType.VarChar, 256, "P_5B"));
                cmd.Parameters.Add(new SqlParameter("@P_6", SqlDbType.DateTime, 14, "P_6"));
                cmd.Parameters.Add(new SqlParameter("@P_13_1", SqlDbType.Decimal, 256, "P_13_1"));
                cmd.Parameters.Add(new SqlParameter("@P_14_1", SqlDbType.Decimal, 256, "P_14_1"));
                cmd.Parameters.Add(new SqlParameter("@P_13_2", SqlDbType.Decimal, 256, "P_13_2"));
                cmd.Parameters.Add(new SqlParameter("@P_14_2", SqlDbType.Decimal, 256, "P_14_2"));
                cmd.Parameters.Add(new SqlParameter("@P_13_3", SqlDbType.Decimal, 256, "P_13_3"));
                cmd.Parameters.Add(new SqlParameter("@P_14_3", SqlDbType.Decimal, 256, "P_14_3"));
                cmd.Parameters.Add(new SqlParameter("@P_13_4", SqlDbType.Decimal, 256, "P_13_4"));
                cmd.Parameters.Add(new SqlParameter("@P_14_4", SqlDbType.Decimal, 256, "P_14_4"));
                cmd.Parameters.Add(new SqlParameter("@P_13_5", SqlDbType.Decimal, 256, "P_13_5"));
                cmd.Parameters.Add(new SqlParameter("@P_14_5", SqlDbType.Decimal, 256, "P_14_5"));
                cmd.Parameters.Add(new SqlParameter("@P_13_6", SqlDbType.Decimal, 256, "P_13_6"));
                cmd.Parameters.Add(new SqlParameter("@P_13_7", SqlDbType.Decimal, 256, "P_13_7"));
                cmd.Parameters.Add(new SqlParameter("@P_15", SqlDbType.Decimal, 256, "P_15"));
                cmd.Parameters.Add(new SqlParameter("@P_16", SqlDbType.VarChar, 256, "P_16"));
                cmd.Parameters.Add(new SqlParameter("@P_17", SqlDbType.VarChar, 256, "P_17"));
                cmd.Parameters.Add(new SqlParameter("@P_18", SqlDbType.VarChar, 256, "P_18"));
                cmd.Parameters.Add(new SqlParameter("@P_18A", SqlDbType.VarChar, 256, "P_18A"));
                cmd.Parameters.Add(new SqlParameter("@P_19", SqlDbType.VarChar, 256, "P_19"));
                cmd.Parameters.Add(new SqlParameter("@P_19A", SqlDbType.VarChar, 256, "P_19A"));
                cmd.Parameters.Add(new SqlParameter("@P_19B", SqlDbType.VarChar, 256, "P_19B"));
                cmd.Parameters.Add(new SqlParameter("@P_19C", SqlDbType.VarChar, 256, "P_19C"));
                cmd.Parameters.Add(new SqlParameter("@P_20", SqlDbType.VarChar, 256, "P_20"));
                cmd.Parameters.Add(new SqlParameter("@P_20A", SqlDbType.VarChar, 256, "P_20A"));
                cmd.Parameters.Add(new SqlParameter("@P_20B", SqlDbType.VarChar, 256, "P_20B"));
                cmd.Parameters.Add(new SqlParameter("@P_21", SqlDbType.VarChar, 256, "P_21"));
                cmd.Parameters.Add(new SqlParameter("@P_21A", SqlDbType.VarChar, 256, "P_21A"));
                cmd.Parameters.Add(new SqlParameter("@P_21B", SqlDbType.VarChar, 256, "P_21B"));
                cmd.Parameters.Add(new SqlParameter("@P_21C", SqlDbType.VarChar, 256, "P_21C"));
                // P_22 goes as text with size 14, while P_22A below goes as Date.
                cmd.Parameters.Add(new SqlParameter("@P_22", SqlDbType.VarChar, 14, "P_22"));
                // SqlDbType.Date sends only the date, so any time of day in the cell is dropped.
                cmd.Parameters.Add(new SqlParameter("@P_22A", SqlDbType.Date, 14, "P_22A"));
                cmd.Parameters.Add(new SqlParameter("@P_22B", SqlDbType.VarChar, 256, "P_22B"));
                cmd.Parameters.Add(new SqlParameter("@P_22C", SqlDbType.VarChar, 256, "P_22C"));
                cmd.Parameters.Add(new SqlParameter("@P_23", SqlDbType.VarChar, 256, "P_23"));
                cmd.Parameters.Add(new SqlParameter("@P_106E_2", SqlDbType.VarChar, 256, "P_106E_2"));
                cmd.Parameters.Add(new SqlParameter("@P_106E_3", SqlDbType.VarChar, 256, "P_106E_3"));
                cmd.Parameters.Add(new SqlParameter("@P_106E_3A", SqlDbType.VarChar, 256, "P_106E_3A"));
                cmd.Parameters.Add(new SqlParameter("@RodzajFaktury", SqlDbType.VarChar, 256, "RodzajFaktury"));
                cmd.Parameters.Add(new SqlParameter("@PrzyczynaKorekty", SqlDbType.VarChar, 256, "PrzyczynaKorekty"));
                cmd.Parameters.Add(new SqlParameter("@NrFaKorygowanej", SqlDbType.VarChar, 256, "NrFaKorygowanej"));
                cmd.Parameters.Add(new SqlParameter("@OkresFaKorygowanej", SqlDbType.VarChar, 256, "OkresFaKorygowanej"));
                cmd.Parameters.Add(new SqlParameter("@ZALZaplata", SqlDbType.Decimal, 256, "ZALZaplata"));
                cmd.Parameters.Add(new SqlParameter("@ZALPodatek", SqlDbType.Decimal, 256, "ZALPodatek"));
                cmd.Parameters.Add(new SqlParameter("@KodWaluty", SqlDbType.VarChar, 256, "KodWaluty"));
                cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
                // Only InsertCommand is set, so only rows in the Added state have a command here.
                adapter.InsertCommand = cmd;


                // No progress handler is attached, so the status bar is not updated while invoices
                // are saved.
                adapter.Update(_Ds, "Faktura");
                _Ds.Tables["Faktura"].Rows.Clear();
                cnn.Close();
            }
            if (_Ds.Tables["FakturaWiersz"] != null)
            {
                SQLTxt = "Select * from dbo.tbl_fa_FakturaWiersz where id = 0";
                SqlDataAdapter adapter = new SqlDataAdapter(SQLTxt, BaseData.CurrCnnStr);
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                cnn.Open();
                SQLTxt = "INSERT INTO dbo.tbl_fa_FakturaWiersz " +
                "( P_2B, P_7, P_8A, P_8B, P_9A, P_9B, P_10, P_11, P_11A, P_12, IdNaglowka )" +
                "VALUES(" +
                " @P_2B, @P_7, @P_8A, @P_8B, @P_9A, @P_9B, @P_10, @P_11, @P_11A, @P_12, @IdNaglowka) ";

                SqlCommand cmd = new SqlCommand(SQLTxt, cnn);
                // P_2B and P_7 go as text and P_9A through P_11A as Decimal, matching the column
                // list in the INSERT above.
                cmd.Parameters.Add(new SqlParameter("@P_2B", SqlDbType.VarChar, 256, "P_2B"));
                cmd.Parameters.Add(new SqlParameter("@P_7", SqlDbType.VarChar, 256, "P_7"));
                cmd.Parameters.Add(new SqlParameter("@P_8A", SqlDbType.VarChar, 256, "P_8A"));
                cmd.Parameters.Add(new SqlParameter("@P_8B", SqlDbType.VarChar, 256, "P_8B"));
                cmd.Parameters.Add(new SqlParameter("@P_9A", SqlDbType.Decimal, 256, "P_9A"));
                cmd.Parameters.Add(new SqlParameter("@P_9B", SqlDbType.Decimal, 256, "P_9B"));
                cmd.Parameters.Add(new SqlParameter("@P_10", SqlDbType.Decimal, 256, "P_10"));
                cmd.Parameters.Add(new SqlParameter("@P_11", SqlDbType.Decimal, 256, "P_11"));
                cmd.Parameters.Add(new SqlParameter("@P_11A", SqlDbType.Decimal, 256, "P_11A"));
                cmd.Parameters.Add(new SqlParameter("@P_12", SqlDbType.VarChar, 256, "P_12"));
                cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
                // As with Dziennik, Modified rows go through the same INSERT and become new
                // records.
                adapter.UpdateCommand = cmd;
                adapter.InsertCommand = cmd;


                adapter.Update(_Ds, "FakturaWiersz");
                _Ds.Tables["FakturaWiersz"].Rows.Clear();
                cnn.Close();
            }
            if (_Ds.Tables["StawkiPodatku"] != null)
            {
                SQLTxt = "Select * from dbo.tbl_fa_StawkiPodatku where id = 0";
                SqlDataAdapter adapter = new SqlDataAdapter(SQLTxt, BaseData.CurrCnnStr);
                SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr);

                cnn.Open();


                // Rate values Stawka1 to Stawka5 are bound as VarChar, so they are stored as the
                // text held in the cells.
                SQLTxt = "INSERT INTO dbo.tbl_fa_StawkiPodatku " +
                "(  Stawka1, Stawka2, Stawka3, Stawka4, Stawka5, IdNaglowka )" +
                "VALUES(" +
                "  @Stawka1, @Stawka2, @Stawka3, @Stawka4, @Stawka5, @IdNaglowka) ";

                SqlCommand cmd = new SqlCommand(SQLTxt, cnn);
                cmd.Parameters.Add(new SqlParameter("@Stawka1", SqlDbType.VarChar, 256, "Stawka1"));
                cmd.Parameters.Add(new SqlParameter("@Stawka2", SqlDbType.VarChar, 256, "Stawka2"));
                cmd.Parameters.Add(new SqlParameter("@Stawka3", SqlDbType.VarChar, 256, "Stawka3"));
                cmd.Parameters.Add(new SqlParameter("@Stawka4", SqlDbType.VarChar, 256, "Stawka4"));
                cmd.Parameters.Add(new SqlParameter("@Stawka5", SqlDbType.VarChar, 256, "Stawka5"));
                cmd.Parameters.Add(new SqlParameter("@IdNaglowka", SqlDbType.VarChar, 256, "IdNaglowka"));
                adapter.UpdateCommand = cmd;
                adapter.InsertCommand = cmd;


                // Fill runs the id = 0 SELECT on the adapter's own connection and loads any
                // matching rows into the table. It also adds columns the table lacks from the
                // result schema. Rows loaded by Fill are accepted as Unchanged, so Update does not
                // send them, and the Clear below removes them with the saved rows.
                adapter.Fill(_Ds, "StawkiPodatku");
                adapter.Update(_Ds, "StawkiPodatku");
                _Ds.Tables["StawkiPodatku"].Rows.Clear();
                cnn.Close();
            }

            // Returns true when all present tables have been written; a failure surfaces as an
            // exception instead.
            return true;
        }
        #endregion ZapiszArkusz

    }
}
