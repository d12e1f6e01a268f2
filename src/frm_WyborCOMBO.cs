using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Okno wyboru jednej pozycji z listy. Po OK tekst wybranej pozycji jest w polu ret; Anuluj
    /// zwraca DialogResult.Cancel.
    /// </summary>
    public partial class frm_WyborCOMBO : Form
    {
        private Label lab_Tytul;
        private Janus.Windows.EditControls.UIComboBox cmb_Pozycje;
        private Janus.Windows.EditControls.UIButton cmd_OK;
        private Janus.Windows.EditControls.UIButton cmd_Anuluj;
        /// <summary>
        /// Keeps its initial value when the window is closed with Anuluj or in any other way than
        /// OK.
        /// </summary>
        public string ret = "";

        public frm_WyborCOMBO(string tytul, List<string> pozycje)
        {
            InitializeComponent();
            Text = tytul;
            lab_Tytul.Text = tytul + ":";
            foreach (string s in pozycje)
            {
                cmb_Pozycje.Items.Add(new Janus.Windows.EditControls.UIComboBoxItem() { Text = s });
            }
            // With an empty list no item is selected, so after OK ret holds only whatever the
            // combo's Text gives with no item chosen.
            if (cmb_Pozycje.Items.Count > 0) cmb_Pozycje.SelectedIndex = 0;
        }

        private void cmd_OK_Click(object sender, EventArgs e)
        {
            // ret takes the displayed text, not an index, so duplicate entries in pozycje cannot
            // be told apart after OK.
            ret = cmb_Pozycje.Text;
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
            this.lab_Tytul = new System.Windows.Forms.Label();
            this.cmb_Pozycje = new Janus.Windows.EditControls.UIComboBox();
            this.cmd_OK = new Janus.Windows.EditControls.UIButton();
            this.cmd_Anuluj = new Janus.Windows.EditControls.UIButton();
            this.SuspendLayout();
            // 
            // lab_Tytul
            // 
            this.lab_Tytul.AutoSize = true;
            this.lab_Tytul.Location = new System.Drawing.Point(12, 12);
            this.lab_Tytul.Name = "lab_Tytul";
            // 
            // cmb_Pozycje
            // 
            this.cmb_Pozycje.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            this.cmb_Pozycje.Location = new System.Drawing.Point(12, 32);
            this.cmb_Pozycje.Name = "cmb_Pozycje";
            this.cmb_Pozycje.Size = new System.Drawing.Size(236, 21);
            this.cmb_Pozycje.TabIndex = 0;
            this.cmb_Pozycje.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // cmd_OK
            // 
            this.cmd_OK.Location = new System.Drawing.Point(82, 66);
            this.cmd_OK.Name = "cmd_OK";
            this.cmd_OK.Size = new System.Drawing.Size(80, 26);
            this.cmd_OK.TabIndex = 1;
            this.cmd_OK.Text = "OK";
            this.cmd_OK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_OK.Click += new System.EventHandler(this.cmd_OK_Click);
            // 
            // cmd_Anuluj
            // 
            this.cmd_Anuluj.Location = new System.Drawing.Point(168, 66);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(80, 26);
            this.cmd_Anuluj.TabIndex = 2;
            this.cmd_Anuluj.Text = "Anuluj";
            this.cmd_Anuluj.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_Anuluj.Click += new System.EventHandler(this.cmd_Anuluj_Click);
            // 
            // frm_WyborCOMBO
            // 
            this.AcceptButton = this.cmd_OK;
            this.CancelButton = this.cmd_Anuluj;
            this.ClientSize = new System.Drawing.Size(260, 104);
            this.Controls.Add(this.cmd_Anuluj);
            this.Controls.Add(this.cmd_OK);
            this.Controls.Add(this.cmb_Pozycje);
            this.Controls.Add(this.lab_Tytul);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_WyborCOMBO";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
