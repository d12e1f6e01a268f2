/*
 * Collects a search phrase and an exact-match flag and hands them to a frm_Lista callback, which
 * does the searching.
 */
using System;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Okno wpisania szukanego tekstu. OK przekazuje tekst do delegata wywołującego i zamyka okno;
    /// Anuluj zamyka okno bez wywołania delegata.
    /// </summary>
    public partial class frm_WyszukiwanieText : Form
    {
        private Label label1;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Tekst;
        private CheckBox chk_Dokladne;
        private Janus.Windows.EditControls.UIButton cmd_OK;
        private Janus.Windows.EditControls.UIButton cmd_Anuluj;
        /// <summary>
        /// Given by the constructor and may be null, in which case OK only closes the form.
        /// </summary>
        private frm_Lista.FindTextDelegate zwrot;

        public frm_WyszukiwanieText(frm_Lista.FindTextDelegate zwrot)
        {
            InitializeComponent();
            this.zwrot = zwrot;
        }

        private void cmd_OK_Click(object sender, EventArgs e)
        {
            // The callback runs before Close, so the search finishes while the dialog is still
            // open; Enter also lands here because cmd_OK is the AcceptButton, and the middle
            // argument is always empty.
            zwrot?.Invoke(txt_Tekst.Text, "", chk_Dokladne.Checked);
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
            this.txt_Tekst = new Janus.Windows.GridEX.EditControls.EditBox();
            this.chk_Dokladne = new System.Windows.Forms.CheckBox();
            this.cmd_OK = new Janus.Windows.EditControls.UIButton();
            this.cmd_Anuluj = new Janus.Windows.EditControls.UIButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Text = "Szukany tekst:";
            // 
            // txt_Tekst
            // 
            this.txt_Tekst.Location = new System.Drawing.Point(12, 32);
            this.txt_Tekst.Name = "txt_Tekst";
            this.txt_Tekst.Size = new System.Drawing.Size(276, 20);
            this.txt_Tekst.TabIndex = 0;
            this.txt_Tekst.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
            // 
            // chk_Dokladne
            // 
            this.chk_Dokladne.AutoSize = true;
            this.chk_Dokladne.Location = new System.Drawing.Point(12, 60);
            this.chk_Dokladne.Name = "chk_Dokladne";
            this.chk_Dokladne.TabIndex = 1;
            this.chk_Dokladne.Text = "Dokładne dopasowanie";
            // 
            // cmd_OK
            // 
            this.cmd_OK.Location = new System.Drawing.Point(122, 88);
            this.cmd_OK.Name = "cmd_OK";
            this.cmd_OK.Size = new System.Drawing.Size(80, 26);
            this.cmd_OK.TabIndex = 2;
            this.cmd_OK.Text = "OK";
            this.cmd_OK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_OK.Click += new System.EventHandler(this.cmd_OK_Click);
            // 
            // cmd_Anuluj
            // 
            this.cmd_Anuluj.Location = new System.Drawing.Point(208, 88);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(80, 26);
            this.cmd_Anuluj.TabIndex = 3;
            this.cmd_Anuluj.Text = "Anuluj";
            this.cmd_Anuluj.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_Anuluj.Click += new System.EventHandler(this.cmd_Anuluj_Click);
            // 
            // frm_WyszukiwanieText
            // 
            this.AcceptButton = this.cmd_OK;
            this.CancelButton = this.cmd_Anuluj;
            this.ClientSize = new System.Drawing.Size(300, 126);
            this.Controls.Add(this.cmd_Anuluj);
            this.Controls.Add(this.cmd_OK);
            this.Controls.Add(this.chk_Dokladne);
            this.Controls.Add(this.txt_Tekst);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_WyszukiwanieText";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Wyszukiwanie...";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
