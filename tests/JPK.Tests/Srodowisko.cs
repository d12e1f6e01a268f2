using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JPK.Tests
{
    /// <summary>
    /// The program as it starts: the SQL Server stand-in on a free loopback port with a fresh
    /// database, JPK.ini pointing at it, BaseData.Inicjalizuj, and the main window running on its
    /// own UI thread. Tests run their steps on that thread through WUI.
    /// </summary>
    public class Srodowisko : IDisposable
    {
        public static string Repo = ZnajdzRepo();
        public static string Dane = Path.Combine(Repo, "tests", "data");
        public string Katalog = Path.Combine(Path.GetTempPath(), "jpktest_" + Guid.NewGuid().ToString("N"));
        Process serwer;
        Thread watekUI;
        public frm_MainWindow Okno;

        public Srodowisko()
        {
            Directory.CreateDirectory(Katalog);
            // Mono's file dialog reopens the folder it last showed (kept in ~/.mono/mwf_config) and spins when
            // that folder is gone, so each run starts without it.
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono", "mwf_config"));
            int port = WolnyPort();
            string dll = Path.Combine(Repo, "stubs", "SqlServer", "bin", "Debug", "net10.0", "SqlServer.dll");
            serwer = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + port + " \"" + Path.Combine(Katalog, "jpk.db") + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            serwer.StandardOutput.ReadLine();
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            BaseData.GlbalIni = Path.Combine(Katalog, "JPK.ini");
            File.WriteAllText(BaseData.GlbalIni, "[Baza]\nPolaczenie=Data Source=127.0.0.1," + port + ";Initial Catalog=JPK;User ID=sa;Password=x\n[GUS]\nPlikRejestru=RejestrGUS.xml\n");
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("pl-PL");
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            BaseData.Inicjalizuj();
            var gotowe = new ManualResetEvent(false);
            watekUI = new Thread(() =>
            {
                Okno = new frm_MainWindow();
                Okno.Shown += (s, e) => { Dialogi.Start(); gotowe.Set(); };
                Application.Run(Okno);
            });
            watekUI.SetApartmentState(ApartmentState.STA);
            watekUI.IsBackground = true;
            watekUI.Start();
            gotowe.WaitOne(60000);
        }

        /// <summary>Runs the action on the UI thread and rethrows what it throws.</summary>
        public void WUI(Action a)
        {
            Exception blad = null;
            Okno.Invoke((MethodInvoker)(() => { try { a(); } catch (Exception ex) { blad = ex; } }));
            if (blad != null) throw new Exception(blad.Message, blad);
        }

        public T WUI<T>(Func<T> f)
        {
            T wynik = default(T);
            WUI(() => { wynik = f(); });
            return wynik;
        }

        static int WolnyPort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        static string ZnajdzRepo()
        {
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(d, "JPK.sln"))) d = Path.GetDirectoryName(d.TrimEnd(Path.DirectorySeparatorChar));
            return d;
        }

        public void Dispose()
        {
            try { Okno.Invoke((MethodInvoker)(() => Application.ExitThread())); } catch { }
            try { serwer.Kill(); serwer.WaitForExit(); Directory.Delete(Katalog, true); } catch { }
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramKolekcja : ICollectionFixture<Srodowisko> { }
}
