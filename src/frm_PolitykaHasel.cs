/*
 * Dialog for the minimum password length kept in the global ini file under section PolitykaHasel,
 * key MinimalnaDlugosc. The static reader works without the form. The form shows that value and
 * writes back a validated number on save.
 */
using System;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Polityka haseł: minimalna długość hasła, zapisywana w pliku ini ([PolitykaHasel] MinimalnaDlugosc)
    /// i sprawdzana przez okno zmiany hasła (frm_Haslo).
    /// </summary>
    public partial class frm_PolitykaHasel : Form
    {
        private Label lab_MinimalnaDlugosc;
        private NumericUpDown num_MinimalnaDlugosc;
        private Button cmd_Zapisz;
        private Button cmd_Anuluj;

        public frm_PolitykaHasel()
        {
            InitializeComponent();
            num_MinimalnaDlugosc.Value = MinimalnaDlugosc();
        }

        /// <summary>
        /// Minimalna długość hasła z ustawień; brak wpisu daje 0 (bez ograniczenia).
        /// </summary>
        public static int MinimalnaDlugosc()
        {
            int i;
            // A missing or non-numeric entry gives 0, and a negative entry is raised to 0. For
            // example, "8" gives 8, "-3" gives 0 and "abc" gives 0. Values above 64 are returned
            // unchanged.
            return int.TryParse(IniOperator.CzytajIni(BaseData.GlbalIni, "PolitykaHasel", "MinimalnaDlugosc"), out i) ? Math.Max(0, i) : 0;
        }

        private void cmd_Zapisz_Click(object sender, EventArgs e)
        {
            // Wpisany tekst czytany wprost (pod Mono Value nie nadąża za wpisem).
            int iMin;
            // The accepted range is 0 to 64, matching the control's Maximum. Input such as "abc"
            // or "70" keeps the dialog open with an error.
            if (!int.TryParse(num_MinimalnaDlugosc.Text, out iMin) || iMin < 0 || iMin > 64)
            {
                MessageBox.Show("Podaj liczbę od 0 do 64!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The value is written only after validation. Anuluj closes without writing.
            IniOperator.PiszIni(BaseData.GlbalIni, "PolitykaHasel", "MinimalnaDlugosc", iMin.ToString());
            Close();
        }

        private void InitializeComponent()
        {
            this.lab_MinimalnaDlugosc = new Label();
            this.num_MinimalnaDlugosc = new NumericUpDown();
            this.cmd_Zapisz = new Button();
            this.cmd_Anuluj = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.num_MinimalnaDlugosc)).BeginInit();
            this.SuspendLayout();
            this.lab_MinimalnaDlugosc.AutoSize = true;
            this.lab_MinimalnaDlugosc.Location = new System.Drawing.Point(12, 18);
            this.lab_MinimalnaDlugosc.Text = "Minimalna długość hasła:";
            this.num_MinimalnaDlugosc.Location = new System.Drawing.Point(190, 15);
            this.num_MinimalnaDlugosc.Maximum = 64;
            this.num_MinimalnaDlugosc.Name = "num_MinimalnaDlugosc";
            this.num_MinimalnaDlugosc.Size = new System.Drawing.Size(60, 22);
            this.cmd_Zapisz.Location = new System.Drawing.Point(94, 56);
            this.cmd_Zapisz.Name = "cmd_Zapisz";
            this.cmd_Zapisz.Size = new System.Drawing.Size(75, 26);
            this.cmd_Zapisz.Text = "Zapisz";
            this.cmd_Zapisz.Click += new EventHandler(this.cmd_Zapisz_Click);
            this.cmd_Anuluj.Location = new System.Drawing.Point(175, 56);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(75, 26);
            this.cmd_Anuluj.Text = "Anuluj";
            this.cmd_Anuluj.Click += (s, e) => Close();
            this.AcceptButton = this.cmd_Zapisz;
            this.CancelButton = this.cmd_Anuluj;
            this.ClientSize = new System.Drawing.Size(264, 94);
            this.Controls.AddRange(new Control[] { this.lab_MinimalnaDlugosc, this.num_MinimalnaDlugosc, this.cmd_Zapisz, this.cmd_Anuluj });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_PolitykaHasel";
            this.Text = "Polityka haseł";
            ((System.ComponentModel.ISupportInitialize)(this.num_MinimalnaDlugosc)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
