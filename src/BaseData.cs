/*
 * Holds the static state of the whole process, together with thin ADO.NET helpers that each open
 * their own short-lived connection from CurrCnnStr. Inicjalizuj has to run before any database
 * helper. It reads the connection string and settings from JPK.ini, creates the schema when the
 * database has no tables, and then picks the current user into DaneUsera. A dictionary keyed by
 * E_Okna lets WywolajOkno bring a registered form forward instead of creating it again. The
 * tbl_Pliki helpers store and fetch generated files through SQL4Files, keyed by file type, JPK
 * type and header id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Stan całego procesu: połączenie z bazą, ustawienia z pliku ini, rejestr otwartych okien
    /// oraz pomocnicze metody dostępu do bazy i do plików zapisanych w tbl_Pliki.
    /// </summary>
    public static partial class BaseData
    {
        /// <summary>
        /// PanelSterownia has no case in WywolajOkno, so asking it to open that value does nothing.
        /// </summary>
        public enum E_Okna { Lista, WalidacjaXML, Scalanie, PanelSterownia, Haslo, PolitykaHasel, ZmianaLicencji, Ustawienia }
        public enum eWersjaLicencji { Lite, Pelna }

        /// <summary>
        /// Null until Inicjalizuj runs, and every DB helper below builds its connection from it.
        /// </summary>
        public static string CurrCnnStr;
        public static string GlbalIni = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JPK.ini");
        /// <summary>
        /// Holds the InitialCatalog taken from the connection string.
        /// </summary>
        public static string BazaNB = "";
        // Przy uruchamianiu programu zawsze jest ustawiana bramka produkcyjna.
        public static string BramkaMF = "Produkcyjna";
        /// <summary>
        /// Certificate path that GenerujInitUpload uses to encrypt the AES key.
        /// </summary>
        public static string SciezkaKluczaMF = "";
        /// <summary>
        /// Starts as the Windows account name and is replaced by the database login when
        /// ZalogujUzytkownika finds a user.
        /// </summary>
        public static string ZalogowanyUzytkownik = Environment.UserName;
        public static eWersjaLicencji Licencja = eWersjaLicencji.Pelna;
        public static frm_MainWindow frm_main_static;
        public static string DomyslnyNadawca = "", DomyslnyOddzial = "";
        /// <summary>
        /// Flags are kept as lower-case text. An ini value replaces the default whenever it is
        /// non-empty, even if it is not "true" or "false".
        /// </summary>
        public static string ZezwolNaZmiany = "true", ZezwolZakupDoBuforaDodatnie = "false", ZezwolZakupDoBuforaUjemne = "false",
                             ZezwolSprzedazDoBuforaDodatnie = "false", ZezwolSprzedazDoBuforaUjemne = "false";
        public static object[] ParametrArray;
        public static object ParametrWywolania;
        public static Delegate DelegatWalidacja;
        public static int StanWczytywania, StanWczytywaniaMAX;
        public static string Tabela = "";

        /// <summary>
        /// Holds one form per window kind; registering the same kind again replaces the previous
        /// form.
        /// </summary>
        private static Dictionary<E_Okna, Form> Okna = new Dictionary<E_Okna, Form>();

        #region Ustawienia
        /// <summary>
        /// Czyta ustawienia z pliku ini i zakłada schemat bazy, gdy baza nie ma jeszcze tabel.
        /// </summary>
        public static void Inicjalizuj()
        {
            CurrCnnStr = IniOperator.CzytajIni(GlbalIni, "Baza", "Polaczenie");
            // SqlConnectionStringBuilder throws here if the ini value is not a valid connection
            // string.
            BazaNB = new SqlConnectionStringBuilder(CurrCnnStr).InitialCatalog;
            string sKlucz = IniOperator.CzytajIni(GlbalIni, "Ustawienia", "CertyfikatMF");
            // An empty ini entry falls back to produkcyjny.pem in the program directory.
            SciezkaKluczaMF = sKlucz != "" ? sKlucz : AppDomain.CurrentDomain.BaseDirectory + "produkcyjny.pem";
            DomyslnyNadawca = IniOperator.CzytajIni(GlbalIni, "Ustawienia", "DomyslnyNadawca");
            DomyslnyOddzial = IniOperator.CzytajIni(GlbalIni, "Ustawienia", "DomyslnyOddzial");
            // The field's current value is passed as the default, so a missing key keeps its
            // initializer.
            ZezwolNaZmiany = CzytajFlage("ZezwolNaZmiany", ZezwolNaZmiany);
            ZezwolZakupDoBuforaDodatnie = CzytajFlage("ZezwolZakupDoBuforaDodatnie", ZezwolZakupDoBuforaDodatnie);
            ZezwolZakupDoBuforaUjemne = CzytajFlage("ZezwolZakupDoBuforaUjemne", ZezwolZakupDoBuforaUjemne);
            ZezwolSprzedazDoBuforaDodatnie = CzytajFlage("ZezwolSprzedazDoBuforaDodatnie", ZezwolSprzedazDoBuforaDodatnie);
            ZezwolSprzedazDoBuforaUjemne = CzytajFlage("ZezwolSprzedazDoBuforaUjemne", ZezwolSprzedazDoBuforaUjemne);
            // The schema is created before the user lookup because ZalogujUzytkownika reads
            // tbl_Uzytkownicy. The count arrives as text, so only the exact string "0" triggers
            // creation.
            if (DajWartosc("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES") == "0")
            {
                UtworzBaze();
            }
            ZalogujUzytkownika();
        }

        /// <summary>
        /// Zastępuje logowanie: użytkownik o loginie konta systemowego, a gdy takiego nie ma, pierwszy
        /// aktywny użytkownik bazy.
        /// </summary>
        private static void ZalogujUzytkownika()
        {
            // The CASE puts an active row whose Login equals the account name first, and the other
            // rows follow by Id. TOP 1 therefore returns the matching user with the lowest Id, or
            // else the active user with the lowest Id.
            using (SqlDataAdapter da = new SqlDataAdapter("select top 1 Id, Imie, Nazwisko, Stanowisko, Login, Uprawnienia from tbl_Uzytkownicy where Akt = 1 order by case when Login = @Login then 0 else 1 end, Id", CurrCnnStr))
            {
                da.SelectCommand.Parameters.Add("@Login", SqlDbType.VarChar, 100).Value = Environment.UserName;
                DataTable dt = new DataTable();
                da.Fill(dt);
                // With no active users, DaneUsera is left untouched and ZalogowanyUzytkownik keeps
                // the account name.
                if (dt.Rows.Count == 0) return;
                DataRow r = dt.Rows[0];
                DaneUsera.Id = Convert.ToInt64(r["Id"]);
                DaneUsera.Imie = r["Imie"].ToString();
                DaneUsera.Nazwisko = r["Nazwisko"].ToString();
                DaneUsera.Stanowisko = r["Stanowisko"].ToString();
                DaneUsera.Login = r["Login"].ToString();
                // A NULL permission value becomes 0.
                DaneUsera.Uprawnienia = r["Uprawnienia"] == DBNull.Value ? 0 : Convert.ToInt64(r["Uprawnienia"]);
                ZalogowanyUzytkownik = DaneUsera.Login;
            }
        }

        private static string CzytajFlage(string klucz, string domyslna)
        {
            // The value is lower-cased so that "True" and "TRUE" store as "true".
            string s = IniOperator.CzytajIni(GlbalIni, "Ustawienia", klucz).ToLower();
            return s == "" ? domyslna : s;
        }

        /// <summary>
        /// Wykonuje skrypt ProceduraSQL partiami rozdzielonymi liniami "GO".
        /// </summary>
        public static void UtworzBaze()
        {
            // Line endings are normalized to \n before the script is split.
            string sSkrypt = ProceduraTworzeniaBazy.ProceduraSQL.Replace("\r\n", "\n");
            using (SqlConnection cnn = new SqlConnection(CurrCnnStr))
            {
                cnn.Open();
                // A line holding only GO, with optional whitespace, separates batches. The match
                // is case-sensitive, so a lower-case "go" is not treated as a separator.
                foreach (string sPartia in System.Text.RegularExpressions.Regex.Split(sSkrypt, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline))
                {
                    // Blank batches, such as the text after a final GO, are skipped.
                    if (sPartia.Trim() == "") continue;
                    using (SqlCommand cmd = new SqlCommand(sPartia, cnn))
                    {
                        // Batches run in order on one connection. A failing batch throws and stops
                        // the rest, and the batches before it stay applied.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }
        #endregion

        #region Baza danych
        /// <summary>
        /// Pierwsza kolumna pierwszego wiersza jako tekst: brak wiersza daje "NULL", wartość NULL daje "".
        /// </summary>
        public static string DajWartosc(string sql)
        {
            object o = DajObiekt(sql);
            // ExecuteScalar returns null when there is no row and DBNull when the value is NULL.
            // That is how "NULL" and "" come out differently.
            return o == null ? "NULL" : o == DBNull.Value ? "" : o.ToString();
        }

        public static object DajObiekt(string sql)
        {
            using (SqlConnection cnn = new SqlConnection(CurrCnnStr))
            using (SqlCommand cmd = new SqlCommand(sql, cnn))
            {
                cnn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// SqlDataAdapter.Fill opens and closes the connection itself, so no connection is kept
        /// open here.
        /// </summary>
        public static DataTable DajTabele(string sql, string nazwaTabeli)
        {
            DataTable dt = new DataTable(nazwaTabeli);
            using (SqlDataAdapter da = new SqlDataAdapter(sql, CurrCnnStr))
            {
                da.Fill(dt);
            }
            return dt;
        }

        public static DataSet DajDataSet(string sql, string nazwaTabeli)
        {
            DataSet ds = new DataSet();
            using (SqlDataAdapter da = new SqlDataAdapter(sql, CurrCnnStr))
            {
                da.Fill(ds, nazwaTabeli);
            }
            return ds;
        }

        /// <summary>
        /// Used for any non-query statement, not only inserts.
        /// </summary>
        public static void WstawWartosc(string sql)
        {
            using (SqlConnection cnn = new SqlConnection(CurrCnnStr))
            using (SqlCommand cmd = new SqlCommand(sql, cnn))
            {
                cnn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public static void UsunWiersz(string tabela, string warunekWhere)
        {
            // The WHERE text is joined into the statement exactly as given.
            WstawWartosc("delete from " + tabela + " where " + warunekWhere);
        }

        /// <summary>
        /// Tekst polecenia z wpisanymi wartościami parametrów, do logów.
        /// </summary>
        public static string DajZapytanieZCMD(SqlCommand cmd)
        {
            string sql = cmd.CommandText;
            foreach (SqlParameter p in cmd.Parameters)
            {
                // NULL is written unquoted, and other values get single quotes with inner quotes
                // doubled, so it's becomes 'it''s'.
                string wartosc = (p.Value == null || p.Value == DBNull.Value) ? "NULL" : "'" + p.Value.ToString().Replace("'", "''") + "'";
                // The \b keeps @Id from replacing the start of @IdNaglowka, since the letters that
                // follow leave no word boundary. $ is doubled because Regex.Replace treats it
                // specially in the replacement text.
                sql = System.Text.RegularExpressions.Regex.Replace(sql, System.Text.RegularExpressions.Regex.Escape(p.ParameterName) + @"\b", wartosc.Replace("$", "$$"));
            }
            return sql;
        }
        #endregion

        #region Pliki w bazie
        public static byte[] PobierzPlikZBazy(frm_Lista.TypyPlikow typPliku, frm_Lista.TypyJPK typJPK, string idNaglowka)
        {
            // ZapiszXMLDoBazy treats a null result from this query as "no file stored".
            return new SQL4Files().downloadFileFromDatabase("Select plikXml from tbl_Pliki where TypPliku = " + (int)typPliku + " and TypJPK = " + (int)typJPK + " and IdNaglowka = " + Convert.ToInt32(idNaglowka));
        }

        public static bool ZapiszXMLDoBazy(string sciezkaPliku, frm_Lista.TypyPlikow typPliku, frm_Lista.TypyJPK typJPK, string idNaglowka)
        {
            try
            {
                // SQL4Files takes the JPK type before the file type, which is the opposite order
                // to this method's own parameters.
                new SQL4Files().uploadFileToDatabase(File.ReadAllBytes(sciezkaPliku), (int)typJPK, (int)typPliku, idNaglowka);
                // Success is confirmed by reading the file back. Any exception, including an
                // unreadable path, returns false.
                return PobierzPlikZBazy(typPliku, typJPK, idNaglowka) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void UsunXMLZBazy(frm_Lista.TypyPlikow typPliku, frm_Lista.TypyJPK typJPK, string idNaglowka)
        {
            WstawWartosc("delete from tbl_Pliki where TypPliku = " + (int)typPliku + " and TypJPK = " + (int)typJPK + " and IdNaglowka = " + Convert.ToInt32(idNaglowka));
        }

        public static void ZapiszXMLNaDysk(string sciezka, string nazwaPliku, byte[] dane)
        {
            // An empty nazwaPliku means sciezka is already the full file path. Null data writes an
            // empty file.
            File.WriteAllBytes(nazwaPliku == "" ? sciezka : Path.Combine(sciezka, nazwaPliku), dane ?? new byte[0]);
        }
        #endregion

        #region Okna
        public static void ZapiszUchwytOkna(E_Okna okno, Form forma)
        {
            Okna[okno] = forma;
        }

        public static void UsunOkno(E_Okna okno)
        {
            Okna.Remove(okno);
        }

        public static Form DajOkno(E_Okna okno)
        {
            Form f;
            // Returns null when the kind has no registered form.
            return Okna.TryGetValue(okno, out f) ? f : null;
        }

        /// <summary>
        /// Przywraca zarejestrowane okno albo tworzy nowe; okna potomne otwierają się w oknie głównym.
        /// </summary>
        public static void WywolajOkno(E_Okna okno, bool bModalnie = false)
        {
            Form f = DajOkno(okno);
            // A registered form that is still alive is restored and focused, and bModalnie is
            // ignored in that case.
            if (f != null && !f.IsDisposed)
            {
                if (f.WindowState == FormWindowState.Minimized) f.WindowState = FormWindowState.Normal;
                f.BringToFront();
                f.Activate();
                return;
            }
            switch (okno)
            {
                case E_Okna.Lista: f = new frm_Lista(); break;
                case E_Okna.WalidacjaXML: f = new frm_Walidacja(); break;
                // The settings form gets a new empty DataSet passed by ref.
                case E_Okna.Ustawienia: DataSet ds = new DataSet(); f = new frm_Ustawienia(ref ds); break;
                case E_Okna.Scalanie: f = new frm_Scalanie(); break;
                case E_Okna.Haslo: f = new frm_Haslo(); break;
                case E_Okna.PolitykaHasel: f = new frm_PolitykaHasel(); break;
                case E_Okna.ZmianaLicencji: f = new frm_ZmianaLicencji(); break;
                // Kinds without a case, such as PanelSterownia, open nothing.
                default: return;
            }
            if (bModalnie)
            {
                // Shown modally with the main window as owner. The call returns only after the
                // form closes, and the form is not made an MDI child.
                f.ShowDialog(frm_main_static);
                return;
            }
            // A form becomes an MDI child only when the main window is known and the form is
            // top-level.
            if (frm_main_static != null && f.TopLevel) f.MdiParent = frm_main_static;
            // WywolajOkno does not register the new form itself. Reuse on a later call depends on
            // ZapiszUchwytOkna having been called for it.
            f.Show();
        }
        #endregion
    }
}
