using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace JPK
{
    static class Program
    {
        /// <summary>
        /// Punkt wejścia: kultura polska (kwoty z przecinkiem), ustawienia i baza, potem okno główne.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("pl-PL");
            // Schematy XSD i arkusz UpoSchemat.xsl są wczytywane po nazwie względnej, z katalogu programu.
            System.IO.Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Nieobsłużony wyjątek w oknie pokazuje komunikat i nie zamyka programu.
            Application.ThreadException += (s, e) => MessageBox.Show(e.Exception.Message, "JPK", MessageBoxButtons.OK, MessageBoxIcon.Error);
            try
            {
                BaseData.Inicjalizuj();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Nie można połączyć się z bazą danych: " + ex.Message, "JPK", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Application.Run(new frm_MainWindow());
        }
    }
}
