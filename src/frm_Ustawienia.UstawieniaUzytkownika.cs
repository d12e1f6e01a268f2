/*
 * Runs the user-settings part of the settings form. The edit button switches the fields between
 * editable and locked, and saving stores them through ZapisUU, then locks them again. A separate
 * checkbox shows or hides panel1.
 */
using Janus.Windows.EditControls;
using Janus.Windows.GridEX;
using JPKdll;
using System;
using System.Windows.Forms;

namespace JPK
{
    public partial class frm_Ustawienia : Form
    {
        public delegate void OnlineDelegate(object ds, string s_Uzytkownik);
        public delegate void FindPrzedzialDatDelegate(DateTime DOd, DateTime DDo);

        /// <summary>
        /// Members without a value count on from the one before, so UzytkownicySzczegol is 90001
        /// and UzytkownicyUprawnienia is 90002.
        /// </summary>
        private enum E_Panel
        {
            Uzytkownicy=90000,
             UzytkownicySzczegol,
             UzytkownicyUprawnienia,
             PFirma=90010,
             MAP=90015,
             UstawieniaUzytkownika=90016
        }

        private void cmd_EdytujUU_Click(object sender, EventArgs e)
        {
            // The button's caption is the only record of the mode, so changing the text "Edytuj"
            // here or below breaks the toggle.
            if (cmd_EdytujUU.Text == "Edytuj")
            {
                EnableUU(true);                
                cmd_EdytujUU.Text = "Anuluj";
            }
            else
            {
                EnableUU(false);
                cmd_EdytujUU.Text = "Edytuj";
            }
        }

        #region  formularz danych uzytkownika
        private void ZmianaDanychUU(object sender, EventArgs e)
        {
            cmd_ZapiszUU.Enabled = Enabled;
        }

        private void cmd_ZapiszUU_Click(object sender, EventArgs e)
        {
            // The data is saved before the fields are locked, and the save button stays off until
            // the data changes again.
            ZapisUU();
            EnableUU(false);
            cmd_EdytujUU.Text = "Edytuj";
            cmd_ZapiszUU.Enabled = false;
        }

        #endregion

        private void chk_fizyczna_CheckedChanged(object sender, EventArgs e)
        {
            // panel1 is hidden first and shown again only when the box is checked.
            panel1.Visible = false;
            if (chk_fizyczna.Checked)
            {
                panel1.Visible = true;
            }
        }
    }
}
