/*
 * Main MDI window that registers itself in BaseData as the static main form and under
 * PanelSterownia, and removes the PanelSterownia entry when disposed. Menu items open other
 * windows only through BaseData.WywolajOkno. Other code drives the status strip through the public
 * setters: gateway text, JPK type, a status line, and a progress bar with its label, which both
 * start hidden.
 */
using System;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Okno główne (MDI): menu otwierające listę i ustawienia oraz pasek stanu z bramką, typem JPK
    /// i paskiem postępu.
    /// </summary>
    public partial class frm_MainWindow : Form
    {
        private MenuStrip mnu_Glowne;
        private ToolStripMenuItem mnu_Lista;
        private ToolStripMenuItem mnu_Ustawienia;
        private StatusStrip statusBar;
        private ToolStripStatusLabel pnl_Status;
        private ToolStripStatusLabel pnl_Bramka;
        private ToolStripStatusLabel pnl_TypJPK;
        private ToolStripStatusLabel pnl_Postep;
        private ToolStripProgressBar progressBar;

        public frm_MainWindow()
        {
            InitializeComponent();
            BaseData.frm_main_static = this;
            BaseData.ZapiszUchwytOkna(BaseData.E_Okna.PanelSterownia, this);
            UstawBramka(BaseData.BramkaMF);
        }

        private void InitializeComponent()
        {
            this.mnu_Glowne = new MenuStrip();
            this.mnu_Lista = new ToolStripMenuItem();
            this.mnu_Ustawienia = new ToolStripMenuItem();
            this.statusBar = new StatusStrip();
            this.pnl_Status = new ToolStripStatusLabel();
            this.pnl_Bramka = new ToolStripStatusLabel();
            this.pnl_TypJPK = new ToolStripStatusLabel();
            this.pnl_Postep = new ToolStripStatusLabel();
            this.progressBar = new ToolStripProgressBar();
            this.mnu_Glowne.SuspendLayout();
            this.statusBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnu_Glowne
            // 
            this.mnu_Glowne.Items.AddRange(new ToolStripItem[] { this.mnu_Lista, this.mnu_Ustawienia });
            this.mnu_Glowne.Name = "mnu_Glowne";
            this.mnu_Lista.Name = "mnu_Lista";
            this.mnu_Lista.Text = "Lista JPK";
            this.mnu_Lista.Click += (s, e) => BaseData.WywolajOkno(BaseData.E_Okna.Lista);
            this.mnu_Ustawienia.Name = "mnu_Ustawienia";
            this.mnu_Ustawienia.Text = "Ustawienia";
            this.mnu_Ustawienia.Click += (s, e) => BaseData.WywolajOkno(BaseData.E_Okna.Ustawienia);
            // 
            // statusBar
            // 
            this.statusBar.Items.AddRange(new ToolStripItem[] { this.pnl_Status, this.pnl_Bramka, this.pnl_TypJPK, this.pnl_Postep, this.progressBar });
            this.statusBar.Name = "statusBar";
            this.pnl_Status.Name = "pnl_Status";
            this.pnl_Status.Spring = true;
            this.pnl_Status.Text = "Status";
            this.pnl_Status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pnl_Bramka.Name = "pnl_Bramka";
            this.pnl_TypJPK.Name = "pnl_TypJPK";
            this.pnl_Postep.Name = "pnl_Postep";
            this.pnl_Postep.Visible = false;
            this.progressBar.Name = "progressBar";
            this.progressBar.Visible = false;
            // 
            // frm_MainWindow
            // 
            this.ClientSize = new System.Drawing.Size(1200, 750);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.mnu_Glowne);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.mnu_Glowne;
            this.Name = "frm_MainWindow";
            this.Text = "JPK";
            this.WindowState = FormWindowState.Maximized;
            this.mnu_Glowne.ResumeLayout(false);
            this.mnu_Glowne.PerformLayout();
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public void UstawBramka(string tekst)
        {
            pnl_Bramka.Text = tekst;
            // Refresh repaints at once, so the new text shows even while the UI thread is busy.
            statusBar.Refresh();
        }

        public void UstawPanelTYPJPK(string typJPK)
        {
            pnl_TypJPK.Text = typJPK;
        }

        /// <summary>
        /// Tekst paska stanu; w pasku pokazywana jest tylko pierwsza linia.
        /// </summary>
        public string UstawPanelStatusu
        {
            set
            {
                // Only the first line is shown in the panel and the full text goes to the tooltip;
                // null becomes empty. For example, "Błąd\nszczegóły" shows "Błąd".
                pnl_Status.Text = (value ?? "").Split('\n')[0];
                pnl_Status.ToolTipText = value;
                statusBar.Refresh();
            }
        }

        public void ProgresBarVisible(bool widoczny)
        {
            progressBar.Visible = widoczny;
            pnl_Postep.Visible = widoczny;
        }

        public void UstawProgressBarMAX(int max)
        {
            // A maximum below 1 is raised to 1, so a total of zero or less still gives a usable
            // bar.
            progressBar.Maximum = Math.Max(max, 1);
        }

        public void UstawProgressBar(int wartosc)
        {
            // The value is clamped into Minimum..Maximum, because an out-of-range value would
            // throw. For example, with a maximum of 10, passing 15 shows 10 and passing -2 shows
            // the minimum.
            progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(wartosc, progressBar.Maximum));
            statusBar.Refresh();
            // DoEvents lets the window repaint during long work on the UI thread, but it also
            // processes other pending input, such as menu clicks, at this point.
            Application.DoEvents();
        }

        public void UstawProgressLabelText(string tekst)
        {
            pnl_Postep.Text = tekst;
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the PanelSterownia registration made in the constructor before the base
            // disposal runs.
            BaseData.UsunOkno(BaseData.E_Okna.PanelSterownia);
            base.Dispose(disposing);
        }
    }
}
