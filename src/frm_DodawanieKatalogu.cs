/*
 * Asks for a new catalog name in a small dialog. The OK handler rejects blank or whitespace-only
 * input; otherwise it passes the trimmed name back through the static Katalog field, which the
 * caller reads once DialogResult is OK.
 */
using System;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Okno nazwy nowego katalogu. OK zapisuje nazwę w statycznym polu Katalog, Anuluj zwraca
    /// DialogResult.Cancel.
    /// </summary>
    public partial class frm_DodawanieKatalogu : Form
    {
        private Label label1;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Katalog;
        private Janus.Windows.EditControls.UIButton cmd_OK;
        private Janus.Windows.EditControls.UIButton cmd_Anuluj;
        /// <summary>
        /// Static, so it outlives the form instance. It is written only on OK, so after Cancel it
        /// still holds whatever name was accepted earlier.
        /// </summary>
        public static string Katalog;

        public frm_DodawanieKatalogu()
        {
            InitializeComponent();
        }

        private void cmd_OK_Click(object sender, EventArgs e)
        {
            // Whitespace-only input such as "   " counts as empty. Valid input is trimmed again on
            // assignment, so " Faktury " is stored as "Faktury".
            if (txt_Katalog.Text.Trim() == "")
            {
                MessageBox.Show("Proszę podać nazwę katalogu.", "Dodawanie katalogu", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            Katalog = txt_Katalog.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cmd_Anuluj_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txt_Katalog = new Janus.Windows.GridEX.EditControls.EditBox();
            this.cmd_OK = new Janus.Windows.EditControls.UIButton();
            this.cmd_Anuluj = new Janus.Windows.EditControls.UIButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Text = "Nazwa katalogu:";
            // 
            // txt_Katalog
            // 
            this.txt_Katalog.Location = new System.Drawing.Point(12, 32);
            this.txt_Katalog.MaxLength = 100;
            this.txt_Katalog.Name = "txt_Katalog";
            this.txt_Katalog.Size = new System.Drawing.Size(256, 20);
            this.txt_Katalog.TabIndex = 0;
            this.txt_Katalog.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
            // 
            // cmd_OK
            // 
            this.cmd_OK.Location = new System.Drawing.Point(102, 64);
            this.cmd_OK.Name = "cmd_OK";
            this.cmd_OK.Size = new System.Drawing.Size(80, 26);
            this.cmd_OK.TabIndex = 1;
            this.cmd_OK.Text = "OK";
            this.cmd_OK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_OK.Click += new System.EventHandler(this.cmd_OK_Click);
            // 
            // cmd_Anuluj
            // 
            this.cmd_Anuluj.Location = new System.Drawing.Point(188, 64);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(80, 26);
            this.cmd_Anuluj.TabIndex = 2;
            this.cmd_Anuluj.Text = "Anuluj";
            this.cmd_Anuluj.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_Anuluj.Click += new System.EventHandler(this.cmd_Anuluj_Click);
            // 
            // frm_DodawanieKatalogu
            // 
            this.AcceptButton = this.cmd_OK;
            this.CancelButton = this.cmd_Anuluj;
            this.ClientSize = new System.Drawing.Size(280, 102);
            this.Controls.Add(this.cmd_Anuluj);
            this.Controls.Add(this.cmd_OK);
            this.Controls.Add(this.txt_Katalog);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_DodawanieKatalogu";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Dodawanie katalogu";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
