/*
 * Caches company registry data and handles grid actions for a JPK list form. PobierzDaneGus and
 * Wypelnij_Tbl_GUS_z_Pliku each write a company record to the SQL table tbl_Gus only if its NIP is
 * not already there, then add a matching row to the in-memory table _Ds.Tables["GUS"]. The grid
 * handlers share the private helper WykonajAktualizacje for single-row UPDATE statements. After
 * each UPDATE they patch the bound DataSet rows by hand, so the database and the grids stay in
 * step without a reload. The mouse handlers pick which context menu items are shown, using whether
 * lab_Bufor is visible.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Janus.Windows.GridEX;
using JPK;
using LicenseServerConnector;
using LicenseServerModels;
using MAPRegon;


namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Looks up a NIP through MR and stores the returned company data. It returns true once the
        /// record is written to the database or already present, and also adds a local row. It
        /// returns false when the lookup returns an empty string or when any step throws.
        /// </summary>
        public bool PobierzDaneGus(MAPRegon.MAP_Regon MR, string NIP)
        {
            try
            {
                // Company fields are read afterwards from MR._cFirmaInfo rather than from the
                // returned text, so that object must hold the data for this NIP once GetDataByNIP
                // has run.
                string Xml = MR.GetDataByNIP(NIP);
                if (MR.GetDataByNIP(NIP) != "")
                {
                    SqlConnection sqlCon = new SqlConnection(BaseData.CurrCnnStr);
                    // The whole statement runs as one batch. The existence check and the insert
                    // happen in a single ExecuteNonQuery, so a NIP that is already in tbl_gus
                    // causes no error and no second row.
                    string zapytanie = "if not exists (select nip from tbl_gus where NIP = @NIPSzukany) " +
                        "INSERT INTO tbl_Gus" +
                        " ( NIP, Regon,  NazwaFirmy,  Wojewodztwo, Powiat, Gmina,  Ulica, Miejscowosc,  KodPocztowy, DataAktualizacji  ) " +
                        "VALUES" +
                        " (@NIP, @Regon, @NazwaFirmy, @Wojewodztwo, @Powiat, @Gmina, @Ulica,  @Miejscowosc, @KodPocztowy, @DataAktualizacji ) ";

                    using (SqlCommand sqlCOM = new SqlCommand(zapytanie, sqlCon))
                    {
                        // The existence check uses the NIP as passed in, with null becoming an
                        // empty string. The inserted @NIP is the registry's NIP with dashes
                        // removed. For example, "123-456-78-90" is stored as "1234567890".
                        sqlCOM.Parameters.Add("@NIPSzukany", System.Data.SqlDbType.VarChar, 1000).Value = NIP ?? "";
                        sqlCOM.Parameters.Add("@NIP", System.Data.SqlDbType.VarChar, 1000).Value = MR._cFirmaInfo.NIP.Replace("-", "");
                        sqlCOM.Parameters.Add("@Regon", System.Data.SqlDbType.VarChar, 1000).Value = MR._cFirmaInfo.Regon;
                        sqlCOM.Parameters.Add("@NazwaFirmy", System.Data.SqlDbType.VarChar, 1000).Value = MR._cFirmaInfo.Nazwa;
                        sqlCOM.Parameters.Add("@Wojewodztwo", System.Data.SqlDbType.VarChar, 1000).Value = MR._cFirmaInfo.Wojewodztwo;
                        sqlCOM.Parameters.Add("@Powiat", System.Data.SqlDbType.VarChar, 1000).Value = MR._cFirmaInfo.Powiat;
                        sqlCOM.Parameters.Add("@Gmina", System.Data.SqlDbType.VarChar, 1000).Value = MR._cFirmaInfo.Gmina;
                        sqlCOM.Parameters.Add("@Ulica", System.Data.SqlDbType.VarChar, 1000).Value = MR._cFirmaInfo.Ulica;
                        sqlCOM.Parameters.Add("@Miejscowosc", System.Data.SqlDbType.VarChar, 1000).Value = MR._cFirmaInfo.Miasto;
                        sqlCOM.Parameters.Add("@KodPocztowy", System.Data.SqlDbType.VarChar, 1000).Value = MR._cFirmaInfo.KodPocztowy;
                        // The timestamp goes to the database as text in the current culture's
                        // format, while the local row at 67 receives a DateTime value.
                        sqlCOM.Parameters.Add("@DataAktualizacji", System.Data.SqlDbType.VarChar, 1000).Value = DateTime.Now.ToString();
                        // The connection is opened only after every parameter is set. The using
                        // block disposes the command, not the connection.
                        sqlCon.Open();
                        sqlCOM.ExecuteNonQuery();
                        sqlCon.Close();
                    }

                    // This row is added to the local GUS table even when the insert above was
                    // skipped because the NIP already existed. The NIP is stored without dashes,
                    // as in the database.
                    DataRow dr = _Ds.Tables["GUS"].NewRow();
                    dr["NIP"] = MR._cFirmaInfo.NIP.Replace("-", "");
                    dr["REGON"] = MR._cFirmaInfo.Regon;
                    dr["NazwaFirmy"] = MR._cFirmaInfo.Nazwa;
                    dr["Wojewodztwo"] = MR._cFirmaInfo.Wojewodztwo;
                    dr["Powiat"] = MR._cFirmaInfo.Powiat;
                    dr["Gmina"] = MR._cFirmaInfo.Gmina;
                    dr["Ulica"] = MR._cFirmaInfo.Ulica;
                    dr["Miejscowosc"] = MR._cFirmaInfo.Miasto;
                    dr["KodPocztowy"] = MR._cFirmaInfo.KodPocztowy;
                    dr["DataAktualizacji"] = DateTime.Now;
                    _Ds.Tables["GUS"].Rows.Add(dr);

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // In both branches of the error dialog the method returns false. Choosing Yes only
                // adds a second box with the stack trace.
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return false;
                }
                else
                {
                    MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
        }

        /// <summary>
        /// Stores a company record built from three strings. Only NIP, company name and address are
        /// filled. The address goes into the Miejscowosc column, and every other column gets an
        /// empty string. Like PobierzDaneGus, it adds the local GUS row whether or not the insert
        /// ran, and it returns false after showing the error dialogs when anything throws.
        /// </summary>
        public bool Wypelnij_Tbl_GUS_z_Pliku(string NIP, string Firma, string Adres)
        {
            try
            {
                SqlConnection sqlCon = new SqlConnection(BaseData.CurrCnnStr);
                // The same conditional batch as in PobierzDaneGus, except that the existence check
                // and the insert share one @NIP parameter. The NIP is stored exactly as passed,
                // with no dashes removed.
                string zapytanie = "if not exists (select nip from tbl_gus where NIP = @NIP) " +
                    "INSERT INTO tbl_Gus" +
                    " ( NIP, Regon,  NazwaFirmy,  Wojewodztwo, Powiat, Gmina,  Ulica, Miejscowosc,  KodPocztowy, DataAktualizacji  ) " +
                    "VALUES" +
                    " (@NIP, @Regon, @NazwaFirmy, @Wojewodztwo, @Powiat, @Gmina, @Ulica,  @Miejscowosc, @KodPocztowy, @DataAktualizacji ) ";

                using (SqlCommand sqlCOM = new SqlCommand(zapytanie, sqlCon))
                {
                    sqlCOM.Parameters.Add("@NIP", System.Data.SqlDbType.VarChar, 1000).Value = NIP;
                    sqlCOM.Parameters.Add("@Regon", System.Data.SqlDbType.VarChar, 1000).Value = "";
                    sqlCOM.Parameters.Add("@NazwaFirmy", System.Data.SqlDbType.VarChar, 1000).Value = Firma;
                    sqlCOM.Parameters.Add("@Wojewodztwo", System.Data.SqlDbType.VarChar, 1000).Value = "";
                    sqlCOM.Parameters.Add("@Powiat", System.Data.SqlDbType.VarChar, 1000).Value = "";
                    sqlCOM.Parameters.Add("@Gmina", System.Data.SqlDbType.VarChar, 1000).Value = "";
                    sqlCOM.Parameters.Add("@Ulica", System.Data.SqlDbType.VarChar, 1000).Value = "";
                    sqlCOM.Parameters.Add("@Miejscowosc", System.Data.SqlDbType.VarChar, 1000).Value = Adres;
                    sqlCOM.Parameters.Add("@KodPocztowy", System.Data.SqlDbType.VarChar, 1000).Value = "";
                    sqlCOM.Parameters.Add("@DataAktualizacji", System.Data.SqlDbType.VarChar, 1000).Value = DateTime.Now.ToString();
                    sqlCon.Open();
                    sqlCOM.ExecuteNonQuery();
                    sqlCon.Close();
                }

                // The local row mirrors the database values. DataAktualizacji is a DateTime here
                // but text in the database.
                DataRow dr = _Ds.Tables["GUS"].NewRow();
                dr["NIP"] = NIP;
                dr["REGON"] = "";
                dr["NazwaFirmy"] = Firma;
                dr["Wojewodztwo"] = "";
                dr["Powiat"] = "";
                dr["Gmina"] = "";
                dr["Ulica"] = "";
                dr["Miejscowosc"] = Adres;
                dr["KodPocztowy"] = "";
                dr["DataAktualizacji"] = DateTime.Now;
                _Ds.Tables["GUS"].Rows.Add(dr);

                return true;
            }
            catch (Exception ex)
            {
                if (MessageBox.Show("Podczas zapisywania danych do bazy wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie danych do bazy",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return false;
                }
                else
                {
                    MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas zapisywania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
        }

        /// <summary>
        /// Resets the header (Naglowek), entity (Podmiot), sales (Sprzedaz) and purchase (Zakup)
        /// objects by setting the listed fields to null. Fields not named here keep their values.
        /// </summary>
        public void WyczyscNPZS()
        {
            //Stare dane naglowka
            Naglowek.KodFormularza = null;
            Naglowek.WariantFormularza = null;
            Naglowek.CelZlozenia = null;
            Naglowek.DataWytworzeniaJPK = null;
            Naglowek.DataOd = null;
            Naglowek.DataDo = null;
            Naglowek.DomyslnyKodWaluty = null;
            Naglowek.KodUrzedu = null;
            //Stare dane adresu
            Podmiot.NIP = null;
            Podmiot.PelnaNazwa = null;
            Podmiot.REGON = null;
            Podmiot.KodKraju = null;
            Podmiot.Wojewodztwo = null;
            Podmiot.Powiat = null;
            Podmiot.Gmina = null;
            Podmiot.Ulica = null;
            Podmiot.NrDomu = null;
            Podmiot.Miejscowosc = null;
            Podmiot.KodPocztowy = null;
            Podmiot.Poczta = null;


            //Stare dane SPRZEDAZ
            Sprzedaz.LpSprzedazy = null;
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

            //Stare dane ZAKUP
            Zakup.LpZakupu = null;
            Zakup.NrDostawcy = null;
            Zakup.NazwaDostawcy = null;
            Zakup.AdresDostawcy = null;
            Zakup.DowodZakupu = null;
            Zakup.DataZakupu = null;
            Zakup.DataWplywu = null;
            Zakup.K_43 = null;
            Zakup.K_44 = null;
            Zakup.K_45 = null;
            Zakup.K_46 = null;
            Zakup.K_47 = null;
            Zakup.K_48 = null;
            Zakup.K_49 = null;
            Zakup.K_50 = null;
        }

        /// <summary>
        /// Runs one non-query against the current connection string. The connection and command are
        /// disposed even when the query throws, and the exception still reaches the caller.
        /// </summary>
        private void WykonajAktualizacje(string zapytanie, object id, string idNaglowka)
        {
            using (SqlConnection sqlCon = new SqlConnection(BaseData.CurrCnnStr))
            using (SqlCommand sqlCOM = new SqlCommand(zapytanie, sqlCon))
            {
                // A null id is sent as DBNull.Value. In SQL a comparison such as "id = NULL"
                // matches no rows, so the update then changes nothing.
                sqlCOM.Parameters.AddWithValue("@Id", id ?? DBNull.Value);
                // @IdNaglowka is added only when idNaglowka is not null. Callers that pass null
                // must use a query that does not reference that parameter.
                if (idNaglowka != null) sqlCOM.Parameters.AddWithValue("@IdNaglowka", idNaglowka);
                sqlCon.Open();
                sqlCOM.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Shows the "Uzyj" checkbox columns on both grids, renumbers the rows of header "-1"
        /// through Arkusz.PrzeliczLP and loads that header's details. Renumbering runs first, so
        /// the loaded grid shows the new numbers. Any exception is reported in a message box.
        /// </summary>
        private void mnu_bufor_Click(object sender, EventArgs e)
        {
            try
            {
                gridEXZakup.RootTable.Columns["Uzyj"].Visible = true;
                gridEXSprzedaz.RootTable.Columns["Uzyj"].Visible = true;
                string idNaglowka = "-1";
                Arkusz A = new Arkusz(tp_TypJPK);
                A.PrzeliczLP(idNaglowka);
                A = null;
                ZaladujSzczegoły(idNaglowka);
            }
            catch (Exception B)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + B.Message);
            }
        }
        /// <summary>
        /// Moves the checked rows of the current tab to a period the user picks. For each row it
        /// finds the target sheet with ZnajdzArkusz, sets that row's IdNaglowka in the matching
        /// table, removes the row from the bound grid and renumbers the target sheet.
        /// </summary>
        private void mnu_PrzypiszDoOKresu_Click(object sender, EventArgs e)
        {
            DelegatImportZXml _delegat = new DelegatImportZXml(PobierzDaneDoImportuXML);

            String nadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
            String odbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

            // The current month is used only to preselect the period in the dialog. iOkres is
            // overwritten in the loop from the value the user picks.
            iOkres = DateTime.Now.Month;

            // Converts the month number to a Roman numeral for the dialog. For example, month 4
            // gives "IV". A value outside 1 to 12 would leave the string empty.
            String miesiac = "";
            if (iOkres == 1) miesiac = "I";
            if (iOkres == 2) miesiac = "II";
            if (iOkres == 3) miesiac = "III";
            if (iOkres == 4) miesiac = "IV";
            if (iOkres == 5) miesiac = "V";
            if (iOkres == 6) miesiac = "VI";
            if (iOkres == 7) miesiac = "VII";
            if (iOkres == 8) miesiac = "VIII";
            if (iOkres == 9) miesiac = "IX";
            if (iOkres == 10) miesiac = "X";
            if (iOkres == 11) miesiac = "XI";
            if (iOkres == 12) miesiac = "XII";

            GridEXRow[] Rows = null;
            // The source grid is chosen by the selected tab's caption. The captions must match
            // these strings exactly, including "Sprzedaż" with its diacritic and the lower-case
            // "V7_sprzedaz".
            if (TAB_CONTROL.SelectedTab.Text == "Zakup")
            {
                Rows = gridEXZakup.GetCheckedRows();
            }
            if (TAB_CONTROL.SelectedTab.Text == "Sprzedaż")
            {
                Rows = gridEXSprzedaz.GetCheckedRows();
            }
            if (TAB_CONTROL.SelectedTab.Text == "V7_Deklaracja")
            {
                Rows = gridEX_V7_Deklaracja.GetCheckedRows();
            }
            if (TAB_CONTROL.SelectedTab.Text == "V7_Zakup")
            {
                Rows = gridEX_V7_Zakup.GetCheckedRows();
            }
            if (TAB_CONTROL.SelectedTab.Text == "V7_sprzedaz")
            {
                Rows = gridEX_V7_Sprzedaz.GetCheckedRows();
            }

            frm_DaneDoImportuZXML _Import = new frm_DaneDoImportuZXML(_delegat, nadawca, odbiorca, DateTime.Now.Year.ToString(), miesiac, "Przypisywanie do okresu");
            // The period is read from Naglowek after the dialog closes. Closing the dialog without
            // OK or answering No in the question cancels the move before any row changes.
            if (_Import.ShowDialog() != DialogResult.OK) return;
            if (MessageBox.Show("Program dokona przeniesienia zapisu do wybrnego okresu\nCzy kontynuować?", "Pytanie....", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            foreach (GridEXRow Row in Rows)
            {
                // Naglowek.Okres is read as a four-character year, one separator character, then a
                // Roman numeral from index 5 on. For example, an Okres ending in "-IX" gives
                // Substring(5) = "IX" and iOkres = 9. The year used at 329 comes from Substring(0,
                // 4).
                if (Naglowek.Okres.Substring(5) == "I") iOkres = 1;
                if (Naglowek.Okres.Substring(5) == "II") iOkres = 2;
                if (Naglowek.Okres.Substring(5) == "III") iOkres = 3;
                if (Naglowek.Okres.Substring(5) == "IV") iOkres = 4;
                if (Naglowek.Okres.Substring(5) == "V") iOkres = 5;
                if (Naglowek.Okres.Substring(5) == "VI") iOkres = 6;
                if (Naglowek.Okres.Substring(5) == "VII") iOkres = 7;
                if (Naglowek.Okres.Substring(5) == "VIII") iOkres = 8;
                if (Naglowek.Okres.Substring(5) == "IX") iOkres = 9;
                if (Naglowek.Okres.Substring(5) == "X") iOkres = 10;
                if (Naglowek.Okres.Substring(5) == "XI") iOkres = 11;
                if (Naglowek.Okres.Substring(5) == "XII") iOkres = 12;

                // The period dictionary is cleared before every lookup.
                SlownikOkresow.Clear();
                // The date passed is the first day of the chosen month, built as Rok + "-" + month
                // + "-1". For example, month 9 gives "<Rok>-9-1". The returned string is the
                // header id written into the moved row.
                String IdNaglowka = ZnajdzArkusz(iOkres.ToString(), Convert.ToDateTime(Naglowek.Rok + "-" + iOkres.ToString() + "-" + 1.ToString()), Naglowek.Nadawca, Naglowek.Okres.Substring(0, 4), false, false, "");

                if (TAB_CONTROL.SelectedTab.Text == "Zakup")
                {
                    DataSet _dsGridEX = (DataSet)gridEXZakup.DataSource;
                    // The Select filter puts the Id cell straight into the expression, so Id must
                    // be numeric. Rows2[0] assumes the bound table holds exactly that row.
                    DataRow[] Rows2 = _dsGridEX.Tables["Zakup"].Select("Id=" + Row.Cells["Id"].Value);
                    // The database row is updated first. Then the local row is deleted, and
                    // AcceptChanges drops it from the DataSet entirely, so no pending delete is
                    // left to write back later.
                    WykonajAktualizacje("Update tbl_Zakup set IdNaglowka = @IdNaglowka where id = @Id", Row.Cells["Id"].Value, IdNaglowka);
                    Rows2[0].Delete();
                    Rows2[0].AcceptChanges();
                    // Renumbering targets the destination header, so the moved row gets a position
                    // in its new sheet.
                    Arkusz A = new Arkusz(tp_TypJPK);
                    A.PrzeliczLP(IdNaglowka);
                    A = null;
                    gridEXZakup.UpdateData();
                    gridEXZakup.Refresh();
                }

                if (TAB_CONTROL.SelectedTab.Text == "Sprzedaż")
                {
                    DataSet _dsGridEX = (DataSet)gridEXSprzedaz.DataSource;
                    DataRow[] Rows2 = _dsGridEX.Tables["Sprzedaz"].Select("Id=" + Row.Cells["Id"].Value);
                    WykonajAktualizacje("Update tbl_Sprzedaz set IdNaglowka = @IdNaglowka where id = @Id", Row.Cells["Id"].Value, IdNaglowka);
                    Rows2[0].Delete();
                    Rows2[0].AcceptChanges();
                    Arkusz A = new Arkusz(tp_TypJPK);
                    A.PrzeliczLP(IdNaglowka);
                    A = null;
                    gridEXSprzedaz.UpdateData();
                    gridEXSprzedaz.Refresh();
                }

                if (TAB_CONTROL.SelectedTab.Text == "V7_Deklaracja")
                {
                    DataSet _dsGridEX = (DataSet)gridEX_V7_Deklaracja.DataSource;
                    // The V7 declaration grid binds a table named "Deklaracja", while its SQL
                    // table is tbl_V7_Deklaracja.
                    DataRow[] Rows2 = _dsGridEX.Tables["Deklaracja"].Select("Id=" + Row.Cells["Id"].Value);
                    WykonajAktualizacje("Update tbl_V7_Deklaracja set IdNaglowka = @IdNaglowka where id = @Id", Row.Cells["Id"].Value, IdNaglowka);
                    Rows2[0].Delete();
                    Rows2[0].AcceptChanges();
                    Arkusz A = new Arkusz(tp_TypJPK);
                    A.PrzeliczLP(IdNaglowka);
                    A = null;
                    gridEX_V7_Deklaracja.UpdateData();
                    gridEX_V7_Deklaracja.Refresh();
                }

                if (TAB_CONTROL.SelectedTab.Text == "V7_Zakup")
                {
                    DataSet _dsGridEX = (DataSet)gridEX_V7_Zakup.DataSource;
                    // The V7 purchase grid also names its bound table "Zakup", like the older
                    // purchase grid at 334, but it updates tbl_v7_zakup.
                    DataRow[] Rows2 = _dsGridEX.Tables["Zakup"].Select("Id=" + Row.Cells["Id"].Value);
                    WykonajAktualizacje("Update tbl_v7_zakup set IdNaglowka = @IdNaglowka where id = @Id", Row.Cells["Id"].Value, IdNaglowka);
                    Rows2[0].Delete();
                    Rows2[0].AcceptChanges();
                    Arkusz A = new Arkusz(tp_TypJPK);
                    A.PrzeliczLP(IdNaglowka);
                    A = null;
                    gridEX_V7_Zakup.UpdateData();
                    gridEX_V7_Zakup.Refresh();
                }

                if (TAB_CONTROL.SelectedTab.Text == "V7_sprzedaz")
                {
                    DataSet _dsGridEX = (DataSet)gridEX_V7_Sprzedaz.DataSource;
                    DataRow[] Rows2 = _dsGridEX.Tables["Sprzedaz"].Select("Id=" + Row.Cells["Id"].Value);
                    WykonajAktualizacje("Update tbl_v7_Sprzedaz set IdNaglowka = @IdNaglowka where id = @Id", Row.Cells["Id"].Value, IdNaglowka);
                    Rows2[0].Delete();
                    Rows2[0].AcceptChanges();
                    Arkusz A = new Arkusz(tp_TypJPK);
                    A.PrzeliczLP(IdNaglowka);
                    A = null;
                    gridEX_V7_Sprzedaz.UpdateData();
                    gridEX_V7_Sprzedaz.Refresh();
                }


            }
        }
        /// <summary>
        /// Marks purchases as fixed-asset buys by moving net and VAT amounts between columns. For
        /// JPK_VAT, K_45 and K_46 go to K_43 and K_44. For JPK_V7, K_42 and K_43 go to K_40 and
        /// K_41. Each branch runs only when its grid has a selection and the JPK type matches. It
        /// then processes that grid's checked rows, not only the selected one.
        /// </summary>
        private void mnu_ST_Click(object sender, EventArgs e)
        {
            if (gridEXZakup.SelectedItems.Count > 0)
            {
                if (tp_TypJPK == TypyJPK.JPK_VAT)
                {
                    if (MessageBox.Show("Program dokona przeniesienia kwot netto i VAT z komórek 45 oraz 46 do komórek 43 i 44\nCzy kontynuować?", "Pytanie....", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
                    GridEXRow[] Rows = gridEXZakup.GetCheckedRows();
                    foreach (GridEXRow GR in Rows)
                    {
                        // The zero test compares the formatted text with "0,00". For example, 0
                        // becomes "0,00" where the culture uses a decimal comma. If either amount
                        // counts as zero, the whole loop stops. Rows handled before that row keep
                        // their change, and the grid refresh at 429 is skipped.
                        if (Convert.ToDouble(GR.Cells["K_45"].Value.ToString()).ToString("######0.00") == "0,00" || Convert.ToDouble(GR.Cells["K_46"].Value.ToString()).ToString("######0.00") == "0,00")
                        {
                            MessageBox.Show("Operacji nie udało się wykonać, wartości w kolumnach 45 i 46 muszą być różne od zera."); return;
                        }
                        else
                        {
                            // Within one SQL Server UPDATE, every right-hand column reads its
                            // value from before the update. So K_44 = K_46 and then K_46 = 0 still
                            // copy the original K_46.
                            WykonajAktualizacje("Update tbl_Zakup set K_44 = K_46, K_43 = K_45, K_45 = 0, K_46 = 0 where id = @Id", GR.Cells["Id"].Value, null);
                            DataSet _dsGridEX = (DataSet)gridEXZakup.DataSource;
                            DataRow[] Rows2 = _dsGridEX.Tables["Zakup"].Select("Id=" + GR.Cells["Id"].Value);
                            // The grid cells still hold the values from before the update. For
                            // example, K_45 = 100 and K_46 = 23 give a local row with K_43 = 100,
                            // K_44 = 23, K_45 = 0 and K_46 = 0, matching the database.
                            Rows2[0]["K_43"] = GR.Cells["K_45"].Value;
                            Rows2[0]["K_44"] = GR.Cells["K_46"].Value;
                            Rows2[0]["K_45"] = 0;
                            Rows2[0]["K_46"] = 0;
                        }
                    }
                    gridEXZakup.UpdateData();
                    gridEXZakup.Refresh();
                }
            }
            if (gridEX_V7_Zakup.SelectedItems.Count > 0)
            {
                if (tp_TypJPK == TypyJPK.JPK_V7)
                {
                    if (MessageBox.Show("Program dokona przeniesienia kwot netto i VAT z komórek 42 oraz 43 do komórek 40 i 41\nCzy kontynuować?", "Pytanie....", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
                    GridEXRow[] Rows = gridEX_V7_Zakup.GetCheckedRows();
                    foreach (GridEXRow GR in Rows)
                    {
                        // Same rule as the JPK_VAT branch, applied to the V7 source columns K_42
                        // and K_43.
                        if (Convert.ToDouble(GR.Cells["K_42"].Value.ToString()).ToString("######0.00") == "0,00" || Convert.ToDouble(GR.Cells["K_43"].Value.ToString()).ToString("######0.00") == "0,00")
                        {
                            MessageBox.Show("Operacji nie udało się wykonać, wartości w kolumnach 42 i 43 muszą być różne od zera."); return;
                        }
                        else
                        {
                            WykonajAktualizacje("Update tbl_v7_Zakup set K_40 = K_42, K_41 = K_43, K_42 = 0, K_43 = 0 where id = @Id", GR.Cells["Id"].Value, null);
                            DataSet _dsGridEX = (DataSet)gridEX_V7_Zakup.DataSource;
                            DataRow[] Rows2 = _dsGridEX.Tables["Zakup"].Select("Id=" + GR.Cells["Id"].Value);
                            Rows2[0]["K_40"] = GR.Cells["K_42"].Value;
                            Rows2[0]["K_41"] = GR.Cells["K_43"].Value;
                            Rows2[0]["K_42"] = 0;
                            Rows2[0]["K_43"] = 0;
                        }
                    }
                    gridEX_V7_Zakup.UpdateData();
                    gridEX_V7_Zakup.Refresh();
                }
            }
        }
        /// <summary>
        /// Reverses mnu_ST_Click for one row. The amounts go back from K_43/K_44 to K_45/K_46 for
        /// JPK_VAT, or from K_40/K_41 to K_42/K_43 for JPK_V7. It acts only on the first selected
        /// item, not on checked rows. It refuses when either source amount formats as "0,00".
        /// </summary>
        private void cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (gridEXZakup.SelectedItems.Count > 0)
            {
                if (tp_TypJPK == TypyJPK.JPK_VAT)
                {
                    if (MessageBox.Show("Program dokona przeniesienia kwot netto i VAT z komórek 43 oraz 44 do komórek 45 i 46\nCzy kontynuować?", "Pytanie....", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
                    GridEXRow GR = gridEXZakup.SelectedItems[0].GetRow();
                    if (Convert.ToDouble(GR.Cells["K_43"].Value.ToString()).ToString("######0.00") == "0,00" || Convert.ToDouble(GR.Cells["K_44"].Value.ToString()).ToString("######0.00") == "0,00")
                    {
                        MessageBox.Show("Operacji nie udało się wykonać, wartości w kolumnach 43 i 44 muszą być różne od zera."); return;
                    }
                    else
                    {
                        // The same one-statement swap as at 420, in the reverse direction. The
                        // local row is then patched from the unchanged grid cells.
                        WykonajAktualizacje("Update tbl_Zakup set K_46 = K_44, K_45 = K_43, K_43 = 0, K_44 = 0 where id = @Id", GR.Cells["Id"].Value, null);
                        DataSet _dsGridEX = (DataSet)gridEXZakup.DataSource;
                        DataRow[] Rows2 = _dsGridEX.Tables["Zakup"].Select("Id=" + GR.Cells["Id"].Value);
                        Rows2[0]["K_45"] = GR.Cells["K_43"].Value;
                        Rows2[0]["K_46"] = GR.Cells["K_44"].Value;
                        Rows2[0]["K_43"] = 0;
                        Rows2[0]["K_44"] = 0;
                        gridEXZakup.UpdateData();
                        gridEXZakup.Refresh();
                    }
                }
            }
            // This block is checked after the JPK_VAT block, so it runs independently of whether
            // that block ran.
            if (gridEX_V7_Zakup.SelectedItems.Count > 0)
            {
                if (tp_TypJPK == TypyJPK.JPK_V7)
                {
                    if (MessageBox.Show("Program dokona przeniesienia kwot netto i VAT z komórek 40 oraz 41 do komórek 42 i 43\nCzy kontynuować?", "Pytanie....", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
                    GridEXRow GR = gridEX_V7_Zakup.SelectedItems[0].GetRow();
                    if (Convert.ToDouble(GR.Cells["K_40"].Value.ToString()).ToString("######0.00") == "0,00" || Convert.ToDouble(GR.Cells["K_41"].Value.ToString()).ToString("######0.00") == "0,00")
                    {
                        MessageBox.Show("Operacji nie udało się wykonać, wartości w kolumnach 40 i 41 muszą być różne od zera."); return;
                    }
                    else
                    {
                        WykonajAktualizacje("Update tbl_v7_Zakup set K_42 = K_40, K_43 = K_41, K_40 = 0, K_41 = 0 where id = @Id", GR.Cells["Id"].Value, null);
                        DataSet _dsGridEX = (DataSet)gridEX_V7_Zakup.DataSource;
                        DataRow[] Rows2 = _dsGridEX.Tables["Zakup"].Select("Id=" + GR.Cells["Id"].Value);
                        Rows2[0]["K_42"] = GR.Cells["K_40"].Value;
                        Rows2[0]["K_43"] = GR.Cells["K_41"].Value;
                        Rows2[0]["K_40"] = 0;
                        Rows2[0]["K_41"] = 0;
                        gridEX_V7_Zakup.UpdateData();
                        gridEX_V7_Zakup.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// A right-click on a cell opens the context menu. The fixed-asset items are shown only
        /// when lab_Bufor is hidden, and "assign to period" only when it is visible. Holding Shift
        /// while clicking sets every row's checkbox to its selection state, after clearing the
        /// sales grid's selection.
        /// </summary>
        private void gridEXZakup_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if(gridEXZakup.HitTest() == Janus.Windows.GridEX.GridArea.Cell)
                {
                    mnu_ST.Visible = !lab_Bufor.Visible;
                    mnu_PrzypiszDoOKresu.Visible = lab_Bufor.Visible;
                    mnu_ST.Enabled = true;
                    mnu_PPM.Show(gridEXZakup, new System.Drawing.Point(e.X, e.Y));
                    // This item's visibility is set after the menu is already shown.
                    mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Visible = !lab_Bufor.Visible;
                }        
            }
            if ((Control.ModifierKeys & Keys.Shift) != 0)
            {
                gridEXSprzedaz.SelectedItems.Clear();
                string ID = gridEXZakup.CurrentRow.Cells["id"].Value.ToString();

                // Selected rows become checked and all others unchecked, so the checked set that
                // mnu_ST_Click and mnu_PrzypiszDoOKresu_Click read always equals the selection
                // after a Shift-click.
                foreach (GridEXRow Row in gridEXZakup.GetRows())
                {
                    if (Row.Selected)
                    {
                        Row.Cells.Row.IsChecked = true;
                    }
                    else
                    {
                        Row.Cells.Row.IsChecked = false;
                    }
                }
            }
        }
        /// <summary>
        /// Sales rows never show the fixed-asset items. Apart from that, the right-click and
        /// Shift-click handling matches gridEXZakup_MouseClick, but the purchase grid's selection
        /// is left as it is.
        /// </summary>
        private void gridEXSprzedaz_MouseClick(object sender, MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (gridEXSprzedaz.HitTest() == Janus.Windows.GridEX.GridArea.Cell)
                {
                    mnu_ST.Visible = false;
                    mnu_PrzypiszDoOKresu.Visible = lab_Bufor.Visible;    
                    mnu_PPM.Show(gridEXSprzedaz, new System.Drawing.Point(e.X, e.Y));
                    mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Visible = false;
                }
            }
            if ((Control.ModifierKeys & Keys.Shift) != 0)
            {
                string ID = gridEXSprzedaz.CurrentRow.Cells["id"].Value.ToString();

                foreach (GridEXRow Row in gridEXSprzedaz.GetRows())
                {
                    if (Row.Selected)
                    {
                        Row.Cells.Row.IsChecked = true;
                    }
                    else
                    {
                        Row.Cells.Row.IsChecked = false;
                    }
                }
            }
        }
    }
}
