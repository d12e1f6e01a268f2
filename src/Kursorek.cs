using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Ustawia kursor aplikacji na czas operacji; ZerujKursor przywraca domyślny i można go wołać wielokrotnie.
    /// </summary>
    public class Kursorek
    {
        public enum E_Kursorki { IDC_ARROW, IDC_WAIT }

        public Kursorek(E_Kursorki kursor)
        {
            Cursor.Current = kursor == E_Kursorki.IDC_WAIT ? Cursors.WaitCursor : Cursors.Default;
            Application.UseWaitCursor = kursor == E_Kursorki.IDC_WAIT;
        }

        public void ZerujKursor()
        {
            Application.UseWaitCursor = false;
            Cursor.Current = Cursors.Default;
        }
    }
}
