/*
 * Drives the JPK_V7 list window end to end against a local gateway server. The Bramka class
 * fixture runs the root setup script and loads the signing certificate. It starts the gateway
 * process only when nothing answers on port 443. Each test then imports the sample XML, signs the
 * InitUpload file, sends it and fetches UPO receipts through the window's handlers. Dialog answers
 * are queued in Dialogi.Odpowiedzi before the click that opens those dialogs, and the messages
 * shown are read back from Dialogi.Komunikaty. Results are checked in the grid cells and in
 * tbl_Naglowek through BaseData queries.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using Janus.Windows.GridEX;
using Xunit;

namespace JPK.Tests
{
    /// <summary>
    /// The gateway stand-in for the sending tests: tests/certyfikat.sh (root: stubs/Bramka/setup.sh makes
    /// and installs this checkout's CA, certificates and host names, then the signing certificate goes to
    /// Mono's CurrentUser My store), and the server on 127.0.0.1:443 unless one already listens there.
    /// Anything missing fails the tests.
    /// </summary>
    public class Bramka : IDisposable
    {
        /// <summary>
        /// Static so the test class constructor can point the program at klucz_mf.pem in the same
        /// directory; it is also the gateway's first argument.
        /// </summary>
        public static string Certyfikaty = Path.Combine(Srodowisko.Repo, "stubs", "Bramka", "certs");
        /// <summary>
        /// Loaded from podpis.pfx with an empty password; tests hand it to the certificate picker
        /// and compare thumbprints against it.
        /// </summary>
        public X509Certificate2 Podpis;
        /// <summary>
        /// Stays null when a server was already listening, and Dispose then leaves that server and
        /// its data alone.
        /// </summary>
        Process serwer;
        /// <summary>
        /// A fresh temporary directory per fixture instance, passed to the server as its data
        /// directory and removed in Dispose.
        /// </summary>
        string dane = Path.Combine(Path.GetTempPath(), "bramka_" + Guid.NewGuid().ToString("N"));

        public Bramka()
        {
            // The script path is quoted so a repository path with spaces reaches bash as one
            // argument; stderr is collected only to go into the exception message.
            var skrypt = Process.Start(new ProcessStartInfo("bash", "\"" + Path.Combine(Srodowisko.Repo, "tests", "certyfikat.sh") + "\"") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            string bledy = skrypt.StandardError.ReadToEnd();
            skrypt.WaitForExit();
            if (skrypt.ExitCode != 0) throw new Exception("tests/certyfikat.sh (root) nie powiódł się: " + bledy);
            // Read only after the script succeeds, because the script is what creates and installs
            // the certificates.
            Podpis = new X509Certificate2(Path.Combine(Certyfikaty, "podpis.pfx"), "");
            // An already listening server is reused as is; serwer stays null.
            if (Nasluchuje()) return;
            string dll = Path.Combine(Srodowisko.Repo, "stubs", "Bramka", "bin", "Debug", "net10.0", "Bramka.dll");
            // Arguments are the certificate directory and the data directory, each quoted.
            serwer = new Process { StartInfo = new ProcessStartInfo("dotnet", "\"" + dll + "\" \"" + Certyfikaty + "\" \"" + dane + "\"") { UseShellExecute = false, RedirectStandardOutput = true } };
            // Pierwszy wiersz (albo koniec) to start serwera; dalsze wiersze dziennika są odbierane, żeby nie zapełniły potoku.
            var start = new System.Threading.ManualResetEvent(false);
            // Any output line, or the null that marks the end of output, sets the event. Setting
            // an already set event is harmless, so later lines are simply drained.
            serwer.OutputDataReceived += (o, e) => start.Set();
            serwer.Start();
            // Asynchronous reading may only begin after Start; without it the handler never fires.
            serwer.BeginOutputReadLine();
            // Waits at most 60 seconds, and a timeout is not an error here; the port check below
            // decides whether startup worked.
            start.WaitOne(60000);
            if (!Nasluchuje()) throw new Exception("Bramka (" + dll + ") nie nasłuchuje na 127.0.0.1:443.");
        }

        static bool Nasluchuje()
        {
            try { using (new TcpClient("127.0.0.1", 443)) return true; }
            catch (SocketException) { return false; }
        }

        public void Dispose()
        {
            if (serwer == null) return;
            // Kill, a wait of up to five seconds and deleting the data directory run in order; any
            // exception ends the sequence silently so teardown cannot fail a test.
            try { serwer.Kill(); serwer.WaitForExit(5000); Directory.Delete(dane, true); } catch { }
        }
    }

    /// <summary>
    /// Srodowisko comes from the "Program" collection, while one Bramka instance is shared by all
    /// tests of this class.
    /// </summary>
    [Collection("Program")]
    public class WysylkaTests : IClassFixture<Bramka>
    {
        readonly Srodowisko s;
        readonly Bramka b;
        public WysylkaTests(Srodowisko s, Bramka b)
        {
            this.s = s;
            this.b = b;
            // Runs before every test, because xUnit builds a new class instance per test. The
            // program uses the stub's key file and the "Produkcyjna" gateway setting, whose host
            // names the setup script points at the local server.
            BaseData.SciezkaKluczaMF = Path.Combine(Bramka.Certyfikaty, "klucz_mf.pem");
            BaseData.BramkaMF = "Produkcyjna";
        }

        /// <summary>
        /// Expected from the menu send paths; the tests show the send itself succeeds when Wyslij
        /// is called directly.
        /// </summary>
        const string Licencja = "Aby wysłać plik należy posiadać aktywną licencję";

        frm_Lista Lista()
        {
            // Clears Dialogi state left by an earlier test before the window opens.
            Dialogi.Zeruj();
            BaseData.WywolajOkno(BaseData.E_Okna.Lista);
            var lista = (frm_Lista)BaseData.DajOkno(BaseData.E_Okna.Lista);
            // Shows the JPK_V7 list; IkonaPodpisu clicks it again to refresh the grid.
            Pomoc.Klik(lista, "cmd_JPK_V7_Click");
            return lista;
        }

        static GridEX Grid(frm_Lista lista) => Pomoc.Pole<GridEX>(lista, "gridEXLista");

        /// <summary>
        /// Single throws when the id is missing from the grid or appears twice.
        /// </summary>
        static GridEXRow Wiersz(frm_Lista lista, string id) => Grid(lista).GetRows().Single(r => r.Cells["Id"].Text == id);

        // Import z XML jak z menu (ścieżka w oknie pliku, okres w oknie frm_DaneDoImportuZXML); zostaje
        // zaznaczony tylko nowy nagłówek.
        static string Importuj(frm_Lista lista)
        {
            // The first answer is the file dialog's path; the second runs on frm_DaneDoImportuZXML
            // and sets year 2024, period III, then OK.
            Dialogi.Odpowiedzi.Enqueue(Path.Combine(Srodowisko.Dane, "xml", "JPK_V7M_2.xml"));
            Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f =>
            {
                Pomoc.Pole<Control>(f, "cmb_Rok").Text = "2024";
                Pomoc.Pole<Control>(f, "cmb_Okres").Text = "III";
                Pomoc.Klik(f, "cmd_OK_Click");
            }));
            Pomoc.Klik(lista, "mnu_WczytajDaneZXML");
            // Takes the highest Id as the header just imported.
            string id = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");
            Zaznacz(lista, id);
            return id;
        }

        static void Zaznacz(frm_Lista lista, params string[] id)
        {
            // Sets every row, so rows not listed become unchecked; with no ids, all rows are
            // cleared.
            foreach (var r in Grid(lista).GetRows()) r.IsChecked = id.Contains(r.Cells["Id"].Text);
        }

        // Okno frm_ListaCertyfikatow: wiersz z tym certyfikatem i "Wybierz".
        static Action<Form> Wybierz(X509Certificate2 cert) => f =>
        {
            var g = Pomoc.Pole<GridEX>(f, "gridEXCertyfikaty");
            // The row is found by the certificate kept in its UserData cell, matched by
            // thumbprint; Single throws unless exactly one row holds it.
            var r = g.GetRows().Single(w => ((X509Certificate2)w.Cells["UserData"].Value).Thumbprint == cert.Thumbprint);
            // Moves the current cell to the first visible cell of that row, which selects the row
            // before OK is clicked.
            g.CurrentCell = g.Rows[r.Position].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            Pomoc.Klik(f, "cmd_OK_Click");
        };

        string Podpisz(frm_Lista lista)
        {
            string id = Importuj(lista);
            Dialogi.Odpowiedzi.Enqueue(Wybierz(b.Podpis));
            Pomoc.Klik(lista, "mnu_podpisz_Click");
            Assert.Contains("Plik został podpisany i zapisany do bazy", Dialogi.Komunikaty);
            return id;
        }

        /// <summary>
        /// Reads the stored file of the given type for this JPK_V7 header from the database.
        /// </summary>
        static byte[] Plik(frm_Lista.TypyPlikow typ, string id) => BaseData.PobierzPlikZBazy(typ, frm_Lista.TypyJPK.JPK_V7, id);

        /// <summary>
        /// Calls the list's Wyslij method by name, not through the menu, and returns its boolean
        /// result.
        /// </summary>
        static bool Wyslij(frm_Lista lista, string id) => (bool)Pomoc.Wywolaj(lista, "Wyslij", frm_Lista.TypyJPK.JPK_V7, id);

        // Podpis sprawdzony przez SignedXml (System.Security, przez refleksję: projekt testów go nie
        // referuje) kluczem z certyfikatu w KeyInfo, który jest zwracany.
        static X509Certificate2 SprawdzPodpis(byte[] xml)
        {
            // Whitespace is kept because the digest covers the exact signed content; normalised
            // whitespace would break the check.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(new MemoryStream(xml));
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            var podpis = (XmlElement)doc.SelectSingleNode("/*/ds:Signature", ns);
            Assert.NotNull(podpis);
            // The certificate comes from the signature's own KeyInfo, so callers compare its
            // thumbprint to tell which certificate signed.
            var cert = new X509Certificate2(Convert.FromBase64String(podpis.SelectSingleNode("ds:KeyInfo/ds:X509Data/ds:X509Certificate", ns).InnerText));
            Type t = Type.GetType("System.Security.Cryptography.Xml.SignedXml, System.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true);
            object sx = Activator.CreateInstance(t, doc);
            t.GetMethod("LoadXml").Invoke(sx, new object[] { podpis });
            ((Collection<string>)t.GetProperty("SafeCanonicalizationMethods").GetValue(sx)).Add("http://www.w3.org/TR/1999/REC-xpath-19991116");
            // Passing true verifies only the signature value, without validating the certificate
            // chain.
            Assert.True((bool)t.GetMethod("CheckSignature", new[] { typeof(X509Certificate2), typeof(bool) }).Invoke(sx, new object[] { cert, true }));
            return cert;
        }

        // Ikona podpisu tak, jak pokazuje ją lista po odświeżeniu (kolumna podpis: jest plik InitUpload).
        static int IkonaPodpisu(frm_Lista lista, string id)
        {
            Pomoc.Klik(lista, "cmd_JPK_V7_Click");
            var r = Wiersz(lista, id);
            // Scrolling the row into view and pumping messages lets the grid fill the image of
            // that cell; 40 means signed and -1 means no icon.
            Grid(lista).FirstDisplayedScrollingRowIndex = r.Position;
            Application.DoEvents();
            return r.Cells["Podpis"].ImageIndex;
        }

        [Fact]
        public void PodpisInitUploadCertyfikatem()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                // Two separate imports are checked together, so the picker is answered once per
                // file.
                string[] id = { Importuj(lista), Importuj(lista) };
                Zaznacz(lista, id);
                Dialogi.Odpowiedzi.Enqueue(Wybierz(b.Podpis));
                Dialogi.Odpowiedzi.Enqueue(Wybierz(b.Podpis));
                Pomoc.Klik(lista, "mnu_podpisz_Click");
                Assert.Equal(2, Dialogi.Komunikaty.Count(k => k == "Plik został podpisany i zapisany do bazy"));
                foreach (string i in id)
                    Assert.Equal(b.Podpis.Thumbprint, SprawdzPodpis(Plik(frm_Lista.TypyPlikow.InitUpload, i)).Thumbprint);

                // Podpisany już plik: pytanie o nadpisanie, "Nie" zostawia go bez zmian.
                byte[] init = Plik(frm_Lista.TypyPlikow.InitUpload, id[1]);
                Zaznacz(lista, id[1]);
                Dialogi.Komunikaty.Clear();
                // Only the overwrite question appears, and the No answer must leave the stored
                // bytes identical.
                Dialogi.Odpowiedzi.Enqueue(DialogResult.No);
                Pomoc.Klik(lista, "mnu_podpisz_Click");
                Assert.Equal(new[] { "Istnieje już podpisany plik w bazie. \nCzy nadpisać plik?" }, Dialogi.Komunikaty);
                Assert.Equal(init, Plik(frm_Lista.TypyPlikow.InitUpload, id[1]));
                foreach (string i in id) Assert.Equal(40, IkonaPodpisu(lista, i));
            });
        }

        [Fact]
        public void WyslijZaSprawdzeniemLicencji()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                string id = Podpisz(lista);
                Dialogi.Komunikaty.Clear();
                Pomoc.Klik(lista, "mnu_WyslijClick");
                // The menu send stops at the licence message and stores no reference number.
                Assert.Equal(new[] { Licencja }, Dialogi.Komunikaty);
                Assert.Equal("", BaseData.DajWartosc("select ReferenceNumber from tbl_Naglowek where id = " + id));

                // The shown messages become the failure text, so a failed send reports what the
                // program displayed.
                Assert.True(Wyslij(lista, id), string.Join("\n", Dialogi.Komunikaty));
                Assert.Contains("Wybrane pliki zostały wysłane.", Dialogi.Komunikaty);
                Assert.Equal("Wysłany", Wiersz(lista, id).Cells["Status"].Text);
                Assert.Equal("Wysłany", BaseData.DajWartosc("select Status from tbl_Naglowek where id = " + id));
                Assert.NotEqual("", BaseData.DajWartosc("select ReferenceNumber from tbl_Naglowek where id = " + id));
            });
        }

        // Anulowany wybór certyfikatu: własne sprawdzenie programu ("Plik nie został podpisany"), w bazie
        // zostaje niepodpisany InitUpload, a bramka odrzuca go przy wysyłce.
        [Fact]
        public void NiepodpisanyNieZostajeWyslany()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                string id = Importuj(lista);
                // Cancelling the certificate window leads to the program's own "not signed"
                // message.
                Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f => f.DialogResult = DialogResult.Cancel));
                Pomoc.Klik(lista, "mnu_podpisz_Click");
                Assert.Equal(new[] { "Plik nie został podpisany" }, Dialogi.Komunikaty);
                // No xmldsig namespace in the stored file means no signature was added.
                Assert.DoesNotContain("xmldsig", System.Text.Encoding.UTF8.GetString(Plik(frm_Lista.TypyPlikow.InitUpload, id)));
                Assert.Equal(-1, Wiersz(lista, id).Cells["Podpis"].ImageIndex);

                Dialogi.Komunikaty.Clear();
                Assert.False(Wyslij(lista, id));
                // Assert.Single requires exactly one message, and that message must say the file
                // is not signed.
                Assert.Contains("nie jest podpisany", Assert.Single(Dialogi.Komunikaty));
                Assert.Equal("Niewysłany", BaseData.DajWartosc("select Status from tbl_Naglowek where id = " + id));
                Assert.Equal("", BaseData.DajWartosc("select ReferenceNumber from tbl_Naglowek where id = " + id));
            });
        }

        [Fact]
        public void PodpisWZewnetrznejAplikacji()
        {
            string doPodpisu = Path.Combine(s.Katalog, "InitUpload_zewn.xml"), podpisany = Path.Combine(s.Katalog, "InitUpload_zewn_podpisany.xml");
            s.WUI(() =>
            {
                var lista = Lista();
                string inny = Importuj(lista), id = Importuj(lista);
                Zaznacz(lista, inny, id);
                Pomoc.Klik(lista, "mnu_PodpiszWZewnetrznejAplikacji_Click");
                // With two rows checked the handler refuses and asks for a single row.
                Assert.Equal(new[] { "Żeby podpisać, proszę zaznaczyć jedną pozycję." }, Dialogi.Komunikaty);

                Zaznacz(lista, id);
                // Kroki w oknie idą po powrocie z obsługi zegara Dialogi: Mono nie wywołuje zegara, dopóki trwa
                // jego obsługa, a to on odpowiada na okna plików tych kroków.
                Exception blad = null;
                // The steps are posted with BeginInvoke, so they run after the Dialogi timer
                // handler returns. Any exception is kept in blad for the test thread, and finally
                // closes the window so the click below returns.
                Dialogi.Odpowiedzi.Enqueue((Action<Form>)(f => f.BeginInvoke((MethodInvoker)(() =>
                {
                    try
                    {
                        Dialogi.Odpowiedzi.Enqueue(doPodpisu);
                        Pomoc.Klik(f, "cmd_ZapiszDoPodpisu_Click");
                        // Aplikacja zewnętrzna: podpis XAdES tym samym certyfikatem, poza oknem programu.
                        Type t = typeof(frm_Lista).Assembly.GetType("JPK.c_JPK_Sign");
                        object podpis = Activator.CreateInstance(t);
                        t.GetProperty("Certificate").SetValue(podpis, b.Podpis);
                        var doc = new XmlDocument { PreserveWhitespace = true };
                        doc.Load(doPodpisu);
                        t.GetMethod("SignXades", new[] { typeof(XmlDocument), typeof(string) }).Invoke(podpis, new object[] { doc, podpisany });
                        Dialogi.Odpowiedzi.Enqueue(podpisany);
                        Pomoc.Klik(f, "cmd_WczytajPodpisany_Click");
                    }
                    catch (Exception ex) { blad = ex; }
                    finally { f.Close(); }
                }))));
                Pomoc.Klik(lista, "mnu_PodpiszWZewnetrznejAplikacji_Click");
                // Checked after the click returns, so a failure inside the posted steps still
                // fails the test.
                Assert.Null(blad);
                Assert.Contains("Podpisany plik został zapisany do bazy", Dialogi.Komunikaty);
                // The database must now hold exactly the externally signed bytes.
                Assert.Equal(File.ReadAllBytes(podpisany), Plik(frm_Lista.TypyPlikow.InitUpload, id));
                Assert.Equal(b.Podpis.Thumbprint, SprawdzPodpis(File.ReadAllBytes(podpisany)).Thumbprint);
                Assert.Equal(40, IkonaPodpisu(lista, id));
                // The other header, never signed, still shows no icon.
                Assert.Equal(-1, IkonaPodpisu(lista, inny));
            });
        }

        [Fact]
        public void PodpiszIWyslijZaSprawdzeniemLicencji()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                string id = Podpisz(lista);
                byte[] init = Plik(frm_Lista.TypyPlikow.InitUpload, id);
                // UPO is set to 2 beforehand so the assertions show that the blocked sign-and-send
                // changed neither it nor InitUpload.
                BaseData.WstawWartosc("update tbl_Naglowek set UPO = 2 where id = " + id);
                Dialogi.Komunikaty.Clear();
                Pomoc.Klik(lista, "mnu_PodpiszIWyslij_Click");
                Assert.Equal(new[] { Licencja }, Dialogi.Komunikaty);
                Assert.Equal(init, Plik(frm_Lista.TypyPlikow.InitUpload, id));
                Assert.Equal("2", BaseData.DajWartosc("select UPO from tbl_Naglowek where id = " + id));
                Assert.Equal("", BaseData.DajWartosc("select ReferenceNumber from tbl_Naglowek where id = " + id));
            });
        }

        [Fact]
        public void PobierzIPokazUPO()
        {
            s.WUI(() =>
            {
                var lista = Lista();
                string[] id = new string[3];
                // Three headers, each imported and signed on its own.
                for (int i = 0; i < 3; i++) id[i] = Podpisz(lista);
                // Trzeci nagłówek z plikiem AES pierwszego: skrót MD5 nie zgadza się z InitUpload.
                string aes = Path.Combine(s.Katalog, "inny.aes");
                // The third header gets the first header's AES file, so its MD5 no longer matches
                // its InitUpload and the send fails.
                File.WriteAllBytes(aes, Plik(frm_Lista.TypyPlikow.ZaszyfrowanyAES, id[0]));
                BaseData.ZapiszXMLDoBazy(aes, frm_Lista.TypyPlikow.ZaszyfrowanyAES, frm_Lista.TypyJPK.JPK_V7, id[2]);
                Dialogi.Komunikaty.Clear();
                // Return values are ignored; the messages are counted instead: two successes and
                // one MD5 error.
                foreach (string i in id) Wyslij(lista, i);
                Assert.Equal(2, Dialogi.Komunikaty.Count(k => k == "Wybrane pliki zostały wysłane."));
                Assert.Contains(Dialogi.Komunikaty, k => k.StartsWith("Wystąpił błąd :") && k.Contains("MD5"));

                Zaznacz(lista, id[0]);
                Pomoc.Klik(lista, "mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem_Click");
                // Downloading for the checked row sets only id[0] to 3; id[1] stays 0 until the
                // general download below.
                Assert.Equal("3", BaseData.DajWartosc("select UPO from tbl_Naglowek where id = " + id[0]));
                Assert.Equal("0", BaseData.DajWartosc("select UPO from tbl_Naglowek where id = " + id[1]));
                Pomoc.Klik(lista, "mnu_pobierzUPO");
                Assert.Contains("Dostepne UPO zostały zapisane.", Dialogi.Komunikaty);
                foreach (string i in id.Take(2))
                {
                    Assert.Equal("3", BaseData.DajWartosc("select UPO from tbl_Naglowek where id = " + i));
                    Assert.Equal("Wysłany", BaseData.DajWartosc("select Status from tbl_Naglowek where id = " + i));
                    // 42 is the icon for a received UPO, which is stored as a PDF.
                    Assert.Equal(42, Wiersz(lista, i).Cells["UPO"].ImageIndex);
                    Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(Plik(frm_Lista.TypyPlikow.UPO, i), 0, 4));
                    // UPO bramki podaje skrót, który InitUpload przypisał dokumentowi: SHA-256 zapisanego XML.
                    var upo = new XmlDocument();
                    // The UPO XML is written to the temp directory under the header id.
                    upo.Load(Path.Combine(Path.GetTempPath(), i + "Upo.xml"));
                    Assert.Equal(BaseData.DajWartosc("select ReferenceNumber from tbl_Naglowek where id = " + i), upo.SelectSingleNode("//NumerReferencyjny").InnerText);
                    Assert.Equal(Convert.ToBase64String(SHA256.Create().ComputeHash(Plik(frm_Lista.TypyPlikow.XML, i))), upo.SelectSingleNode("//SkrotDokumentu").InnerText);
                }
                Assert.Equal("1", BaseData.DajWartosc("select UPO from tbl_Naglowek where id = " + id[2]));
                Assert.Equal("Niewysłany", BaseData.DajWartosc("select Status from tbl_Naglowek where id = " + id[2]));
                // The third header keeps UPO 1, status Niewysłany and icon 44, and its stored UPO
                // is the gateway's JSON reply with code 408.
                Assert.Equal(44, Wiersz(lista, id[2]).Cells["UPO"].ImageIndex);
                Assert.Contains("\"Code\":408", System.Text.Encoding.UTF8.GetString(Plik(frm_Lista.TypyPlikow.UPO, id[2])));

                Zaznacz(lista, id[0]);
                Pomoc.Klik(lista, "mnu_WyświetlUPO_Click");
                // Viewing writes the stored UPO to the temp directory: .pdf for a received
                // receipt, .json for the error reply.
                Assert.Equal(Plik(frm_Lista.TypyPlikow.UPO, id[0]), File.ReadAllBytes(Path.Combine(Path.GetTempPath(), id[0] + "Upo.pdf")));
                Zaznacz(lista, id[2]);
                Pomoc.Klik(lista, "mnu_WyświetlUPO_Click");
                Assert.Equal(Plik(frm_Lista.TypyPlikow.UPO, id[2]), File.ReadAllBytes(Path.Combine(Path.GetTempPath(), id[2] + "Upo.json")));
            });
        }
    }
}
