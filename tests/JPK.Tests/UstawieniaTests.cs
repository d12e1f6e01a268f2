/*
 * Tests the settings window end to end through the shared "Program" fixture, with one program
 * instance, one database and one JPK.ini for every test. Each test runs its UI steps on the
 * window's thread through s.WUI. It opens the window with Otworz and drives its private controls
 * and handlers through Pomoc. It then checks the messages recorded in Dialogi.Komunikaty and reads
 * the database directly with Wartosc. Because that state is shared, each test saves the ini text,
 * BaseData statics or database rows it changes and restores them in a finally block, so later
 * tests start from the same point.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.EditControls;
using Janus.Windows.ExplorerBar;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using Xunit;

namespace JPK.Tests
{
    /// <summary>
    /// The settings window as the main menu opens it: users, taxpayer data and settings,
    /// the licence server, the licence data and the list window's licence check, the log.
    /// </summary>
    [Collection("Program")]
    public class UstawieniaTests
    {
        /// <summary>
        /// The collection fixture that xUnit injects, so every test here works on the same running
        /// main window and database.
        /// </summary>
        readonly Srodowisko s;
        public UstawieniaTests(Srodowisko s) { this.s = s; }

        [Fact]
        public void UzytkownikDodanyZUprawnieniamiEdytowanyZHaslemIUsuniety()
        {
            // The password policy saved below is written into the shared JPK.ini, so the text is
            // captured here and written back in the outer finally.
            string ini = File.ReadAllText(BaseData.GlbalIni);
            try
            {
                s.WUI(() =>
                {
                    // Later assertions use Komunikaty.Last() or exact arrays, so only dialogs
                    // raised by this test may be present.
                    Dialogi.Zeruj();
                    var o = Otworz();
                    // Closing in finally keeps a failed assertion from leaving the settings window
                    // open in the shared main window.
                    try
                    {
                        Assert.True(Pomoc.Pole<Panel>(o, "P_Uzytkownicy").Visible);
                        // Polityka haseł (admin, Id 1): hasło co najmniej 8 znaków.
                        Assert.True(Pomoc.Pole<UIButton>(o, "cmd_PolitykaHasel").Visible);
                        Pomoc.Klik(o, "cmd_PolitykaHasel_Click");
                        // The policy window is an MDI child of the main window, and Single also
                        // asserts that exactly one is open.
                        var p = s.Okno.MdiChildren.OfType<frm_PolitykaHasel>().Single();
                        Pomoc.Pole<NumericUpDown>(p, "num_MinimalnaDlugosc").Text = "8";
                        Pomoc.Klik(p, "cmd_Zapisz_Click");
                        Assert.Equal("8", IniOperator.CzytajIni(BaseData.GlbalIni, "PolitykaHasel", "MinimalnaDlugosc"));

                        Pomoc.Klik(o, "cmd_dodaj_Click");
                        Assert.True(Pomoc.Pole<Panel>(o, "P_UzytkownicySzczegol").Visible);
                        Pole(o, "txt_nazwisko").Text = "Nowak";
                        Pole(o, "txt_login").Text = "anowak";
                        Pole(o, "txt_stanowisko").Text = "Księgowa";
                        Pomoc.Klik(o, "cmd_zapisz_uzytkownik_Click");
                        // Saving without a first name shows the message, and the next assertion
                        // shows that no row was inserted.
                        Assert.Equal("Nie wypełnione pole Imię!", Dialogi.Komunikaty.Last());
                        Assert.Null(Wartosc("select Id from tbl_Uzytkownicy where Login = @p", "anowak"));
                        Pole(o, "txt_imie").Text = "Anna";
                        Pomoc.Klik(o, "cmd_zapisz_uzytkownik_Click");
                        // After a successful save the label holds the new user's Id. The database
                        // value is converted to a string so both sides compare as text.
                        string id = Pomoc.Pole<Label>(o, "Lab_IdUsera").Text;
                        Assert.Equal(id, Convert.ToString(Wartosc("select Id from tbl_Uzytkownicy where Login = @p and Akt = 1", "anowak")));
                        Assert.Contains("anowak", PozycjePaska(o).Select(i => i.Text));

                        // Dwa uprawnienia: węzły z bitami 1 i 4 → maska 5.
                        Pomoc.Klik(o, "cmd_uprawnienia_Click");
                        Assert.True(Pomoc.Pole<Panel>(o, "P_UzytkownicyUprawnienia").Visible);
                        // Checks every child of the first tree node. The expected mask of 5
                        // assumes those children carry bits 1 and 4.
                        foreach (TreeNode n in Pomoc.Pole<TreeView>(o, "Drzewko_UzytkownicyUprawnienia").Nodes[0].Nodes) n.Checked = true;
                        Pomoc.Klik(o, "cmd_ZapiszUzytkownikUprawnienia_Click");
                        Assert.Equal(5L, Convert.ToInt64(Wartosc("select Uprawnienia from tbl_Uzytkownicy where Id = @p", id)));

                        Pomoc.Klik(o, "cmd_uzytkownicy_powrot_Click");
                        Pomoc.Klik(o, "cmd_EdytujUzytkownik_Click");
                        Pole(o, "txt_stanowisko").Text = "Kierownik";
                        Pomoc.Klik(o, "cmd_zapisz_uzytkownik_Click");
                        Assert.Equal("Kierownik", Wartosc("select Stanowisko from tbl_Uzytkownicy where Id = @p", id));
                        // Editing the user's details must leave the separately saved permission
                        // mask intact.
                        Assert.Equal(5L, Convert.ToInt64(Wartosc("select Uprawnienia from tbl_Uzytkownicy where Id = @p", id)));

                        // The stored hash bytes are kept so the rejected attempts can be shown to
                        // leave the column unchanged. xUnit compares byte arrays element by
                        // element.
                        byte[] hasloPrzed = (byte[])Wartosc("select Haslo from tbl_Uzytkownicy where Id = @p", id);
                        Pomoc.Klik(o, "cmd_haslo_Click");
                        var h = s.Okno.MdiChildren.OfType<frm_Haslo>().Single();
                        // "tajne12" has 7 characters, one below the minimum of 8 set above, so the
                        // length rule is reported before any mismatch check.
                        Haslo(h, "tajne12", "tajne12");
                        Assert.Equal("Hasło musi mieć co najmniej 8 znaków!", Dialogi.Komunikaty.Last());
                        // Both entries have 8 characters and differ only in the last one, so only
                        // the mismatch rule can fail here.
                        Haslo(h, "tajne123", "tajne124");
                        Assert.Equal("Podane hasła różnią się!", Dialogi.Komunikaty.Last());
                        Assert.Equal(hasloPrzed, (byte[])Wartosc("select Haslo from tbl_Uzytkownicy where Id = @p", id));
                        Haslo(h, "tajne123", "tajne123");
                        Assert.Equal("Hasło zostało zapisane.", Dialogi.Komunikaty.Last());
                        // A successful save closes and disposes the password form.
                        Assert.True(h.IsDisposed);
                        Assert.NotEqual(hasloPrzed, (byte[])Wartosc("select Haslo from tbl_Uzytkownicy where Id = @p", id));

                        // Powrót do listy zaznacza użytkownika; usunięcie ustawia Akt = 0.
                        Pomoc.Klik(o, "cmd_Lista_uzytkownicy_Click");
                        Assert.True(Pomoc.Pole<Panel>(o, "P_Uzytkownicy").Visible);
                        // The confirmation text is recorded and the deletion goes ahead. The row
                        // stays, but Akt becomes false, and the login disappears from both the
                        // explorer bar and the grid.
                        Pomoc.Klik(o, "cmd_usun_Click");
                        Assert.StartsWith("Wykonanie operacji spowoduje usunięcie", Dialogi.Komunikaty.Last());
                        Assert.False(Convert.ToBoolean(Wartosc("select Akt from tbl_Uzytkownicy where Id = @p", id)));
                        Assert.DoesNotContain("anowak", PozycjePaska(o).Select(i => i.Text));
                        Assert.DoesNotContain(Pomoc.Pole<GridEX>(o, "gridEX1").GetRows(), r => Convert.ToString(r.Cells["Login"].Value) == "anowak");
                    }
                    finally { o.Close(); }
                });
            }
            finally { File.WriteAllText(BaseData.GlbalIni, ini); }
        }

        [Fact]
        public void BezUprawnienWidacTylkoSiebieISiebieNieMoznaUsunac()
        {
            // The test impersonates a new user, so the logged-in identity is saved here and
            // restored in finally.
            long idPrzed = DaneUsera.Id, uprPrzed = DaneUsera.Uprawnienia;
            // The same @p value fills all three text columns. SCOPE_IDENTITY returns a decimal,
            // which is turned into the string used for the explorer bar tag and later queries.
            string id = Convert.ToString(Wartosc("insert into tbl_Uzytkownicy (Nazwisko, Imie, Login, Uprawnienia, Akt) values (@p, @p, @p, 0, 1); select SCOPE_IDENTITY()", "gosc"));
            try
            {
                s.WUI(() =>
                {
                    Dialogi.Zeruj();
                    DaneUsera.Id = Convert.ToInt64(id);
                    DaneUsera.Uprawnienia = 0;
                    var o = Otworz();
                    try
                    {
                        // With mask 0 the grid lists only the user's own login.
                        Assert.Equal(new[] { "gosc" }, Pomoc.Pole<GridEX>(o, "gridEX1").GetRows().Select(r => Convert.ToString(r.Cells["Login"].Value)));
                        Assert.False(Pomoc.Pole<UIButton>(o, "cmd_PolitykaHasel").Visible);
                        Pomoc.Klik(o, "cmd_dodaj_Click");
                        Pomoc.Klik(o, "cmd_usun_Click");
                        // Exact equality shows that both the add and the delete were refused with
                        // the same message, and that no other dialog appeared.
                        Assert.Equal(new[] { "Brak wymaganych uprawnień!", "Brak wymaganych uprawnień!" }, Dialogi.Komunikaty);
                        Assert.True(Pomoc.Pole<Panel>(o, "P_Uzytkownicy").Visible);
                    }
                    finally { o.Close(); }

                    // Bit 4 (zarządzanie użytkownikami) pokazuje wszystkich, bez polityki haseł.
                    DaneUsera.Uprawnienia = 4;
                    // Bit 4 lets the user see every account, including admin.
                    o = Otworz();
                    try
                    {
                        Assert.Contains("admin", Pomoc.Pole<GridEX>(o, "gridEX1").GetRows().Select(r => Convert.ToString(r.Cells["Login"].Value)));
                        Assert.False(Pomoc.Pole<UIButton>(o, "cmd_PolitykaHasel").Visible);
                        // The tag carries the user Id, so this picks the guest's own entry rather
                        // than any other user item.
                        Pasek(o, "Użytkownicy", id);
                        Assert.True(Pomoc.Pole<Panel>(o, "P_UzytkownicySzczegol").Visible);
                        Assert.Equal("gosc", Pole(o, "txt_login").Text);
                        Pomoc.Klik(o, "cmd_Lista_uzytkownicy_Click");
                        Pomoc.Klik(o, "cmd_usun_Click");
                        // Even with bit 4, the user cannot delete their own account, and the row's
                        // Akt stays true.
                        Assert.Equal("Usunięcie zalogowanego użytkownika nie jest możliwe!", Dialogi.Komunikaty.Last());
                        Assert.True(Convert.ToBoolean(Wartosc("select Akt from tbl_Uzytkownicy where Id = @p", id)));
                    }
                    finally { o.Close(); }
                });
            }
            finally
            {
                DaneUsera.Id = idPrzed;
                DaneUsera.Uprawnienia = uprPrzed;
                // Deactivates the guest so it does not show up in later tests' user lists.
                Wartosc("update tbl_Uzytkownicy set Akt = 0 where Id = @p", id);
            }
        }

        [Fact]
        public void DanePodatnikaUstawieniaIFirmaPoPonownymUruchomieniu()
        {
            string ini = File.ReadAllText(BaseData.GlbalIni);
            // Public static BaseData fields that this test changes directly or through
            // Inicjalizuj. They are read by reflection now and written back in finally.
            string[] pola = { "DomyslnyNadawca", "DomyslnyOddzial", "ZezwolNaZmiany", "ZezwolZakupDoBuforaDodatnie", "ZezwolZakupDoBuforaUjemne", "ZezwolSprzedazDoBuforaDodatnie", "ZezwolSprzedazDoBuforaUjemne", "BramkaMF", "SciezkaKluczaMF" };
            var statyczne = pola.ToDictionary(n => n, n => typeof(BaseData).GetField(n).GetValue(null));
            string klucz = Path.Combine(s.Katalog, "klucz_mf.pem");
            try
            {
                s.WUI(() =>
                {
                    Dialogi.Zeruj();
                    var o = Otworz();
                    try
                    {
                    Pasek(o, "UstawieniaUzytkownika");
                    Assert.True(Pomoc.Pole<Panel>(o, "P_UstawieniaUzytkownika").Visible);
                    // The NIP box stays disabled until edit mode is entered.
                    Assert.False(Pole(o, "txt_Nip").Enabled);
                    // Anuluj porzuca zmiany.
                    Pomoc.Klik(o, "cmd_EdytujUU_Click");
                    Pole(o, "txt_PelnaNazwa").Text = "Porzucona";
                    // A second click on the same button cancels editing, and the name returns to
                    // its value before the edit.
                    Pomoc.Klik(o, "cmd_EdytujUU_Click");
                    Assert.Equal("", Pole(o, "txt_PelnaNazwa").Text);

                    Pomoc.Klik(o, "cmd_EdytujUU_Click");
                    Pole(o, "txt_Nip").Text = "5260250274";
                    Pole(o, "txt_PelnaNazwa").Text = "Firma Testowa Sp. z o.o.";
                    Pole(o, "txt_KodUrzedu").Text = "1471";
                    Pole(o, "txt_Miejscowosc").Text = "Warszawa";
                    Pole(o, "txt_DomyslnyNadawca").Text = "Centrala";
                    Pole(o, "txt_DomyslnyOddzial").Text = "Oddział 2";
                    Pomoc.Pole<CheckBox>(o, "cb_ZezwolNaZmiany").Checked = false;
                    Pomoc.Pole<CheckBox>(o, "cbZakupDodatnie").Checked = true;
                    Pomoc.Pole<CheckBox>(o, "cbSprzedazUjemne").Checked = true;
                    // Creates a real file at the chosen path, holding only PEM header and footer
                    // lines.
                    File.WriteAllText(klucz, "-----BEGIN CERTIFICATE-----\n-----END CERTIFICATE-----\n");
                    // The queued path is what the file dialog returns, as the next assertion shows
                    // by finding it in the certificate box.
                    Dialogi.Odpowiedzi.Enqueue(klucz);
                    Pomoc.Klik(o, "cmd_CertyfikatMF_Click");
                    Assert.Equal(klucz, Pole(o, "txt_CertyfikatMF").Text);
                    Pomoc.Klik(o, "cmd_ZapiszUU_Click");
                    // Bramka testowa podstawia swój klucz, który nie przetrwa restartu (bramka wraca na produkcyjną).
                    Pomoc.Pole<UIComboBox>(o, "cmb_BramkaMF").SelectedIndex = 1;
                    Assert.Equal(AppDomain.CurrentDomain.BaseDirectory + "testowy.pem", Pole(o, "txt_CertyfikatMF").Text);
                    Pomoc.Klik(o, "cmd_ZapiszUU_Click");
                    Assert.Equal("Testowa", BaseData.BramkaMF);
                    // Saving also updates the gate label in the main window's status bar.
                    Assert.Equal("Testowa", Pomoc.Pole<ToolStripStatusLabel>(s.Okno, "pnl_Bramka").Text);

                    Pasek(o, "Firma");
                    Assert.True(Pomoc.Pole<Panel>(o, "P_Firma").Visible);
                    Pomoc.Klik(o, "cmd_EdytujFirma_Click");
                    Pole(o, "txt_NazwaFirma").Text = "Firma Testowa";
                    Pole(o, "txt_UlicaFirma").Text = "Prosta 1";
                    Pomoc.Klik(o, "cmd_ZapiszFirma_Click");
                    }
                    finally { o.Close(); }
                });
                // Checked after the window is closed. Flags are stored as lowercase "true" or
                // "false" text.
                string tekst = File.ReadAllText(BaseData.GlbalIni);
                Assert.Contains("ZezwolZakupDoBuforaDodatnie=true", tekst);
                Assert.Contains("ZezwolNaZmiany=false", tekst);
                Assert.Equal("1471", IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "KodUrzedu"));

                // Ponowne uruchomienie: statyczne jak przy starcie procesu, potem Inicjalizuj czyta plik ini.
                BaseData.DomyslnyNadawca = BaseData.DomyslnyOddzial = "";
                BaseData.ZezwolNaZmiany = "true";
                BaseData.ZezwolZakupDoBuforaDodatnie = BaseData.ZezwolSprzedazDoBuforaUjemne = "false";
                BaseData.BramkaMF = "Produkcyjna";
                // Each value set above differs from what was saved, so matching values after
                // Inicjalizuj prove that they came from the ini.
                BaseData.Inicjalizuj();
                Assert.Equal("Centrala", BaseData.DomyslnyNadawca);
                Assert.Equal("true", BaseData.ZezwolZakupDoBuforaDodatnie);
                Assert.Equal("false", BaseData.ZezwolNaZmiany);
                Assert.Equal(klucz, BaseData.SciezkaKluczaMF);
                s.WUI(() =>
                {
                    var o = Otworz();
                    try
                    {
                        // The reopened window starts on the users panel, yet the other panels'
                        // controls are already filled from storage.
                        Assert.True(Pomoc.Pole<Panel>(o, "P_Uzytkownicy").Visible);
                        Assert.Equal("5260250274", Pole(o, "txt_Nip").Text);
                        Assert.Equal("Firma Testowa Sp. z o.o.", Pole(o, "txt_PelnaNazwa").Text);
                        Assert.Equal("Oddział 2", Pole(o, "txt_DomyslnyOddzial").Text);
                        Assert.False(Pomoc.Pole<CheckBox>(o, "cb_ZezwolNaZmiany").Checked);
                        Assert.True(Pomoc.Pole<CheckBox>(o, "cbZakupDodatnie").Checked);
                        Assert.False(Pomoc.Pole<CheckBox>(o, "cbZakupUjemne").Checked);
                        Assert.True(Pomoc.Pole<CheckBox>(o, "cbSprzedazUjemne").Checked);
                        // The gate comes back as Produkcyjna, while the key path saved before
                        // switching to the test gate is kept.
                        Assert.Equal("Produkcyjna", Pomoc.Pole<UIComboBox>(o, "cmb_BramkaMF").Text);
                        Assert.Equal(klucz, Pole(o, "txt_CertyfikatMF").Text);
                        Assert.Equal("Firma Testowa", Pole(o, "txt_NazwaFirma").Text);
                        Assert.Equal("Prosta 1", Pole(o, "txt_UlicaFirma").Text);
                    }
                    finally { o.Close(); }
                });
            }
            finally
            {
                File.WriteAllText(BaseData.GlbalIni, ini);
                foreach (var kv in statyczne) typeof(BaseData).GetField(kv.Key).SetValue(null, kv.Value);
                // Resets the status bar gate label to the restored BramkaMF value.
                s.WUI(() => s.Okno.UstawBramka(BaseData.BramkaMF));
            }
        }

        [Fact]
        public void SerwerLicencjiOdmawiaIZerujeDaty()
        {
            // A far-future date makes the reset to DateTime.MinValue observable.
            CrmLicencja.DataWygasniecia = new DateTime(2099, 12, 31);
            Exception err = null;
            // The stub server refuses a random key with a dashed NIP. The call returns false, sets
            // err and clears the expiry date.
            Assert.False(CrmLicencja.PobierzDaneLicencji(Guid.NewGuid().ToString(), "526-025-02-74", "", ref err, true));
            Assert.NotNull(err);
            Assert.Equal(DateTime.MinValue, CrmLicencja.DataWygasniecia);
            err = null;
            // A second refusal with an undashed NIP and the last flag false; only err is checked.
            Assert.False(CrmLicencja.PobierzDaneLicencji("00000000-0000-0000-0000-000000000000", "5260250274", "", ref err, false));
            Assert.NotNull(err);
        }

        [Fact]
        public void OknoLicencjiZapisujeDaneALicencjaNadalNiewazna()
        {
            string ini = File.ReadAllText(BaseData.GlbalIni);
            // A random key makes the stored value identify this run.
            string klucz = Guid.NewGuid().ToString();
            try
            {
                s.WUI(() =>
                {
                    Dialogi.Zeruj();
                    var o = Otworz();
                    try
                    {
                        Pasek(o, "Firma");
                        // The queued action receives the licence form. BeginInvoke posts the steps
                        // to the UI thread, so they run once the form is showing rather than
                        // inside the call that hands it over.
                        Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f => f.BeginInvoke((MethodInvoker)(() =>
                        {
                            Pomoc.Pole<TextBox>(f, "txt_Klucz").Text = "klucz-bez-formatu";
                            // A malformed key is rejected with the first message, and the form
                            // stays open for the second attempt.
                            Pomoc.Klik(f, "cmd_Zapisz_Click");
                            Pomoc.Pole<TextBox>(f, "txt_Nip").Text = "526-025-02-74";
                            Pomoc.Pole<TextBox>(f, "txt_Klucz").Text = klucz;
                            // Data jawnym tekstem (bez szyfrowania) nie daje licencji.
                            Pomoc.Pole<TextBox>(f, "txt_Licencja").Text = "2099-12-31";
                            Pomoc.Klik(f, "cmd_Zapisz_Click");
                        }))));
                        Pomoc.Klik(o, "cmd_ZmienDaneLicencji_Click");
                        Assert.Equal("Klucz licencji ma niepoprawny format!", Dialogi.Komunikaty[0]);
                        // The second message combines the server's refusal with the failure to
                        // read the licence text.
                        Assert.Contains("Serwer licencji nie potwierdził licencji", Dialogi.Komunikaty[1]);
                        Assert.Contains("Licencji z pliku nie udało się odczytać.", Dialogi.Komunikaty[1]);
                        Assert.Equal("Klucz licencji: " + klucz, Pomoc.Pole<Label>(o, "Lab_IdFirma").Text);
                    }
                    finally { o.Close(); }
                    // tbl_licencje keeps the key in Data and the raw licence text in
                    // Data_Lic_Z_Pliku, even though neither one is valid.
                    Assert.Equal(klucz, BaseData.DajWartosc("select Data from tbl_licencje"));
                    Assert.Equal("2099-12-31", BaseData.DajWartosc("select Data_Lic_Z_Pliku from tbl_licencje"));
                    Assert.Equal("526-025-02-74", IniOperator.CzytajIni(BaseData.GlbalIni, "Firma", "NIP"));

                    // Even with a future DataWaznosciLicencji row present, the list window's check
                    // returns 0 and warns.
                    Wartosc("insert into tbl_Wersja (DataWaznosciLicencji) values (@p)", "2099-12-31");
                    BaseData.WywolajOkno(BaseData.E_Okna.Lista);
                    var lista = (frm_Lista)BaseData.DajOkno(BaseData.E_Okna.Lista);
                    // Cleared just before the check so the exact array holds only the check's own
                    // message.
                    Dialogi.Zeruj();
                    Assert.Equal(0, lista.SprawdzWaznoscLicencji());
                    Assert.Equal(new[] { "Aby wysłać plik należy posiadać aktywną licencję" }, Dialogi.Komunikaty);
                });
            }
            finally
            {
                File.WriteAllText(BaseData.GlbalIni, ini);
                // Removes both tables' rows so later tests start with no licence data.
                BaseData.WstawWartosc("delete from tbl_Wersja; delete from tbl_licencje");
            }
        }

        [Fact]
        public void LogZapisujeTblLogIPasekStanu()
        {
            s.WUI(() =>
            {
                // Writes the text, detail, calling-method chain and current user to tbl_Log.
                log.Log("Wpis testowy", "szczegóły");
                var w = OstatniLog();
                Assert.Equal("Wpis testowy", w[0]);
                Assert.Equal("szczegóły", w[1]);
                // Metoda ends with the test method, in the "caller()->callee()" form.
                Assert.EndsWith("()->LogZapisujeTblLogIPasekStanu()", w[2]);
                Assert.Equal(BaseData.ZalogowanyUzytkownik, w[3]);

                log.StatusBar("Import zakończony");
                // The status label text ends with the message.
                Assert.EndsWith("Import zakończony", Pomoc.Pole<ToolStripStatusLabel>(s.Okno, "pnl_Status").Text);
                w = OstatniLog();
                Assert.Equal("Import zakończony", w[0]);
                // StatusBar also writes a log row, with StatusBar recorded as the method.
                Assert.EndsWith("->StatusBar()", w[2]);

                log.Log(new string('x', 6000));
                // A 6000-character entry is stored as 4999 characters.
                Assert.Equal(4999, OstatniLog()[0].Length);
            });
        }

        /// <summary>
        /// Opens the window through the same BaseData path the main menu uses and returns that
        /// instance.
        /// </summary>
        frm_Ustawienia Otworz()
        {
            BaseData.WywolajOkno(BaseData.E_Okna.Ustawienia);
            return (frm_Ustawienia)BaseData.DajOkno(BaseData.E_Okna.Ustawienia);
        }

        /// <summary>
        /// Shorthand for the window's Janus EditBox fields.
        /// </summary>
        static EditBox Pole(frm_Ustawienia o, string nazwa) => Pomoc.Pole<EditBox>(o, nazwa);

        static void Haslo(frm_Haslo h, string haslo, string powtorz)
        {
            Pomoc.Pole<TextBox>(h, "txt_Haslo").Text = haslo;
            Pomoc.Pole<TextBox>(h, "txt_Powtorz").Text = powtorz;
            Pomoc.Klik(h, "cmd_Zapisz_Click");
        }

        /// <summary>
        /// The bar has two levels: groups at the top and items as their children. Each item's
        /// ExplorerBarItem sits in the node's Tag.
        /// </summary>
        static IEnumerable<ExplorerBarItem> PozycjePaska(frm_Ustawienia o) =>
            Pomoc.Pole<ExplorerBar>(o, "ExBar").Nodes.Cast<TreeNode>().SelectMany(g => g.Nodes.Cast<TreeNode>()).Select(n => (ExplorerBarItem)n.Tag);

        /// <summary>Kliknięcie pozycji paska (klucz, dla użytkownika także Id w Tag).</summary>
        static void Pasek(frm_Ustawienia o, string klucz, string tag = null)
        {
            // First throws if no item matches the key (and the tag, when one is given).
            var item = PozycjePaska(o).First(i => i.Key == klucz && (tag == null || Convert.ToString(i.Tag) == tag));
            // Calls the handler with ExBar as the sender, just as the bar itself would.
            Pomoc.Wywolaj(o, "ExBar_ItemClick", Pomoc.Pole<ExplorerBar>(o, "ExBar"), new ItemEventArgs(item));
        }

        /// <summary>
        /// Runs one scalar query on its own connection, for reads as well as inserts and updates.
        /// ExecuteScalar gives null when there are no rows, and DBNull is also mapped to null, so
        /// Assert.Null covers both cases.
        /// </summary>
        static object Wartosc(string sql, object p)
        {
            using (var cnn = new SqlConnection(BaseData.CurrCnnStr))
            using (var cmd = new SqlCommand(sql, cnn))
            {
                cmd.Parameters.AddWithValue("@p", p);
                cnn.Open();
                object o = cmd.ExecuteScalar();
                return o == DBNull.Value ? null : o;
            }
        }

        static string[] OstatniLog()
        {
            // Takes the newest row by Id, with columns in a fixed order: Text, Text2, Metoda,
            // User. Rows[0] throws if tbl_Log is empty.
            var r = BaseData.DajTabele("select top 1 [Text], [Text2], Metoda, [User] from tbl_Log order by Id desc", "Log").Rows[0];
            return new[] { r[0].ToString(), r[1].ToString(), r[2].ToString(), r[3].ToString() };
        }
    }
}
