using System;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Niemodalne okienko "Wczytywanie..." z paskiem postępu, pokazywane na czas długich operacji
    /// w wątku okna. Metody paska można wołać także po zamknięciu okna - wtedy nic nie robią.
    /// </summary>
    public partial class frm_Wczytywanie : Form
    {
        private Label lab_Wczytywanie;
        private ProgressBar progressBar;

        public frm_Wczytywanie()
        {
            InitializeComponent();
        }

        public void UstawProgessBarMax(int max)
        {
            if (IsDisposed) return;
            progressBar.Maximum = Math.Max(max, 1);
        }

        public void UstawProgessBarValue(int wartosc)
        {
            if (IsDisposed) return;
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(wartosc, progressBar.Maximum));
            progressBar.Refresh();
            lab_Wczytywanie.Refresh();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lab_Wczytywanie = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // lab_Wczytywanie
            // 
            this.lab_Wczytywanie.AutoSize = true;
            this.lab_Wczytywanie.Location = new System.Drawing.Point(12, 12);
            this.lab_Wczytywanie.Name = "lab_Wczytywanie";
            this.lab_Wczytywanie.Text = "Wczytywanie danych, proszę czekać...";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 36);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(296, 20);
            // 
            // frm_Wczytywanie
            // 
            this.ClientSize = new System.Drawing.Size(320, 68);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lab_Wczytywanie);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frm_Wczytywanie";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Wczytywanie";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
