/*
 * Two-step dialog for signing with an outside application. The first button runs
 * frm_Lista.PodstawowaObrobkaPliku for each file type from the one given at construction up to
 * InitUpload, and stops at the first failure. It then offers to save the InitUpload file, read
 * back from the database, to disk. The second button loads a signed file from disk into the
 * database as InitUpload. On success it calls the list back through the delegate to mark the
 * header row as signed, then closes.
 */
using System;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Podpis zewnętrzną aplikacją: przygotowuje pliki wysyłki (XML, AES, InitUpload), zapisuje
    /// InitUpload na dysk do podpisu, a podpisany plik wczytuje do bazy i oznacza wiersz listy.
    /// </summary>
    public partial class frm_PodpisZewnetrznaAplikacja : Form
    {
        private frm_Lista.TypyPlikow tp_TypPliku;
        private frm_Lista.TypyJPK tp_TypJPK;
        private string sIdNaglowka;
        private frm_Lista.MyDelegat odswiezWiersz;

        private Label label1;
        private Label label2;
        private Janus.Windows.EditControls.UIButton cmd_ZapiszDoPodpisu;
        private Janus.Windows.EditControls.UIButton cmd_WczytajPodpisany;
        private Janus.Windows.EditControls.UIButton cmd_Anuluj;

        public frm_PodpisZewnetrznaAplikacja(frm_Lista.TypyPlikow typPliku, frm_Lista.TypyJPK typJPK, string idNaglowka, frm_Lista.MyDelegat odswiezWiersz)
        {
            InitializeComponent();
            tp_TypPliku = typPliku;
            tp_TypJPK = typJPK;
            sIdNaglowka = idNaglowka;
            this.odswiezWiersz = odswiezWiersz;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.cmd_ZapiszDoPodpisu = new Janus.Windows.EditControls.UIButton();
            this.cmd_WczytajPodpisany = new Janus.Windows.EditControls.UIButton();
            this.cmd_Anuluj = new Janus.Windows.EditControls.UIButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Size = new System.Drawing.Size(300, 32);
            this.label1.Text = "1. Zapisz plik InitUpload na dysk i podpisz go w zewnętrznej aplikacji.";
            // 
            // cmd_ZapiszDoPodpisu
            // 
            this.cmd_ZapiszDoPodpisu.Location = new System.Drawing.Point(318, 12);
            this.cmd_ZapiszDoPodpisu.Name = "cmd_ZapiszDoPodpisu";
            this.cmd_ZapiszDoPodpisu.Size = new System.Drawing.Size(120, 26);
            this.cmd_ZapiszDoPodpisu.Text = "Zapisz do podpisu";
            this.cmd_ZapiszDoPodpisu.Click += new EventHandler(this.cmd_ZapiszDoPodpisu_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 56);
            this.label2.Size = new System.Drawing.Size(300, 32);
            this.label2.Text = "2. Wczytaj podpisany plik do bazy.";
            // 
            // cmd_WczytajPodpisany
            // 
            this.cmd_WczytajPodpisany.Location = new System.Drawing.Point(318, 56);
            this.cmd_WczytajPodpisany.Name = "cmd_WczytajPodpisany";
            this.cmd_WczytajPodpisany.Size = new System.Drawing.Size(120, 26);
            this.cmd_WczytajPodpisany.Text = "Wczytaj podpisany";
            this.cmd_WczytajPodpisany.Click += new EventHandler(this.cmd_WczytajPodpisany_Click);
            // 
            // cmd_Anuluj
            // 
            this.cmd_Anuluj.DialogResult = DialogResult.Cancel;
            this.cmd_Anuluj.Location = new System.Drawing.Point(348, 100);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(90, 26);
            this.cmd_Anuluj.Text = "Zamknij";
            // 
            // frm_PodpisZewnetrznaAplikacja
            // 
            this.CancelButton = this.cmd_Anuluj;
            this.ClientSize = new System.Drawing.Size(450, 138);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmd_ZapiszDoPodpisu);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmd_WczytajPodpisany);
            this.Controls.Add(this.cmd_Anuluj);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_PodpisZewnetrznaAplikacja";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Podpis zewnętrzną aplikacją";
            this.ResumeLayout(false);
        }

        private void cmd_ZapiszDoPodpisu_Click(object sender, EventArgs e)
        {
            // The delegate's target is cast to frm_Lista to reach its processing method, so the
            // delegate must be an instance method of an frm_Lista; any other target fails here.
            frm_Lista lista = (frm_Lista)odswiezWiersz.Target;
            // Pliki są przygotowywane od typu wskazanego przy otwarciu aż do InitUpload, tak jak przy podpisie certyfikatem.
            for (frm_Lista.TypyPlikow typ = tp_TypPliku; typ <= frm_Lista.TypyPlikow.InitUpload; typ++)
            {
                // Steps run in enum order; a starting type past InitUpload runs no step. A failed
                // step ends the click before the save dialog, and earlier steps stay done.
                if (!lista.PodstawowaObrobkaPliku(typ, tp_TypJPK, sIdNaglowka)) return;
            }
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Pliki xml|*.xml";
            dialog.FileName = "InitUpload_" + sIdNaglowka + ".xml";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The content written is what the steps above stored in the database for
                // InitUpload.
                BaseData.ZapiszXMLNaDysk(dialog.FileName, "", BaseData.PobierzPlikZBazy(frm_Lista.TypyPlikow.InitUpload, tp_TypJPK, sIdNaglowka));
            }
        }

        private void cmd_WczytajPodpisany_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Pliki xml|*.xml|Wszystkie pliki|*.*";
            // Cancelling the open dialog changes nothing.
            if (dialog.ShowDialog() != DialogResult.OK) return;
            // If saving to the database reports failure, the window stays open and the row is not
            // marked.
            if (BaseData.ZapiszXMLDoBazy(dialog.FileName, frm_Lista.TypyPlikow.InitUpload, tp_TypJPK, sIdNaglowka))
            {
                // The header id string is parsed to int for the callback, and this runs after the
                // file is already in the database.
                odswiezWiersz(Convert.ToInt32(sIdNaglowka), "Ustaw podpisany", "TAK");
                MessageBox.Show("Podpisany plik został zapisany do bazy", "Podpisywanie...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
        }
    }
}
