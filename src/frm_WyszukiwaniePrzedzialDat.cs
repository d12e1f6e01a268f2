using System;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Okno wyboru przedziału dat (od - do, oba dni włącznie). OK przekazuje do delegata początek
    /// dnia "od" i początek dnia po dniu "do", bo wywołujący porównuje daty ostro (&gt; i &lt;).
    /// </summary>
    public partial class frm_WyszukiwaniePrzedzialDat : Form
    {
        private Label label1;
        private Label label2;
        private DateTimePicker dtp_Od;
        private DateTimePicker dtp_Do;
        private Janus.Windows.EditControls.UIButton cmd_OK;
        private Janus.Windows.EditControls.UIButton cmd_Anuluj;
        private frm_Lista.FindPrzedzialDatDelegate zwrot;

        public frm_WyszukiwaniePrzedzialDat(frm_Lista.FindPrzedzialDatDelegate zwrot)
        {
            InitializeComponent();
            this.zwrot = zwrot;
            dtp_Od.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            dtp_Do.Value = DateTime.Today;
        }

        private void cmd_OK_Click(object sender, EventArgs e)
        {
            // Compared by Date only, so the same day in both pickers passes even if their time
            // parts differ.
            if (dtp_Od.Value.Date > dtp_Do.Value.Date)
            {
                MessageBox.Show("Data początkowa jest późniejsza niż data końcowa.", "Wyszukiwanie...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Returns without closing and without calling the delegate, so the user can
                // correct the dates.
                return;
            }
            // The end is exclusive: a "do" day D is passed as D+1 at 00:00, so any time on day D
            // is still inside the range.
            zwrot?.Invoke(dtp_Od.Value.Date, dtp_Do.Value.Date.AddDays(1));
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
            this.label2 = new System.Windows.Forms.Label();
            this.dtp_Od = new System.Windows.Forms.DateTimePicker();
            this.dtp_Do = new System.Windows.Forms.DateTimePicker();
            this.cmd_OK = new Janus.Windows.EditControls.UIButton();
            this.cmd_Anuluj = new Janus.Windows.EditControls.UIButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.Text = "Od:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 46);
            this.label2.Name = "label2";
            this.label2.Text = "Do:";
            // 
            // dtp_Od
            // 
            this.dtp_Od.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtp_Od.Location = new System.Drawing.Point(52, 12);
            this.dtp_Od.Name = "dtp_Od";
            this.dtp_Od.Size = new System.Drawing.Size(150, 20);
            this.dtp_Od.TabIndex = 0;
            // 
            // dtp_Do
            // 
            this.dtp_Do.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtp_Do.Location = new System.Drawing.Point(52, 42);
            this.dtp_Do.Name = "dtp_Do";
            this.dtp_Do.Size = new System.Drawing.Size(150, 20);
            this.dtp_Do.TabIndex = 1;
            // 
            // cmd_OK
            // 
            this.cmd_OK.Location = new System.Drawing.Point(36, 76);
            this.cmd_OK.Name = "cmd_OK";
            this.cmd_OK.Size = new System.Drawing.Size(80, 26);
            this.cmd_OK.TabIndex = 2;
            this.cmd_OK.Text = "OK";
            this.cmd_OK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_OK.Click += new System.EventHandler(this.cmd_OK_Click);
            // 
            // cmd_Anuluj
            // 
            this.cmd_Anuluj.Location = new System.Drawing.Point(122, 76);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(80, 26);
            this.cmd_Anuluj.TabIndex = 3;
            this.cmd_Anuluj.Text = "Anuluj";
            this.cmd_Anuluj.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_Anuluj.Click += new System.EventHandler(this.cmd_Anuluj_Click);
            // 
            // frm_WyszukiwaniePrzedzialDat
            // 
            this.AcceptButton = this.cmd_OK;
            this.CancelButton = this.cmd_Anuluj;
            this.ClientSize = new System.Drawing.Size(216, 114);
            this.Controls.Add(this.cmd_Anuluj);
            this.Controls.Add(this.cmd_OK);
            this.Controls.Add(this.dtp_Do);
            this.Controls.Add(this.dtp_Od);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_WyszukiwaniePrzedzialDat";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Data wytworzenia JPK";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
