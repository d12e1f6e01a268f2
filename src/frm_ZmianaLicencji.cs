/*
 * Loads, edits and saves the licence settings: the constructor reads the NIP from the global INI
 * file and both licence values from tbl_licencje, and saving checks the input, writes the
 * database, then the INI file, and only after both asks the licence server about the key and
 * test-decrypts the file licence, reporting every outcome in one message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Dane licencji (okno modalne): klucz licencji i NIP firmy, dla których pytany jest serwer licencji
    /// (CrmLicencja.PobierzDaneLicencji), oraz licencja z pliku – tekst zaszyfrowany przez wydawcę, zapisany
    /// bez zmian w tbl_licencje.Data_Lic_Z_Pliku. Ważność sprawdza frm_Lista.SprawdzWaznoscLicencji.
    /// </summary>
    public partial class frm_ZmianaLicencji : Form
    {
        private Label lab_Nip;
        private Label lab_Klucz;
        private Label lab_Plik;
        private TextBox txt_Nip;
        private TextBox txt_Klucz;
        private TextBox txt_Licencja;
        private Button cmd_Wczytaj;
        private Button cmd_Zapisz;
        private Button cmd_Anuluj;

        public frm_ZmianaLicencji()
        {
            InitializeComponent();
            txt_Nip.Text = IniOperator.CzytajIni(BaseData.GlbalIni, "Firma", "NIP");
            // Saving always writes the Firma entry, so the Podmiot entry is only a fallback while
            // Firma's NIP reads as empty.
            if (txt_Nip.Text == "") txt_Nip.Text = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "NIP");
            DataTable dt = BaseData.DajTabele("select Data, Data_Lic_Z_Pliku from tbl_licencje", "Licencje");
            // Only the first row is shown while saving updates every row, so the table holds one
            // licence record; null columns show as empty text because DBNull converts to an empty
            // string.
            if (dt.Rows.Count > 0)
            {
                txt_Klucz.Text = dt.Rows[0]["Data"].ToString();
                txt_Licencja.Text = dt.Rows[0]["Data_Lic_Z_Pliku"].ToString();
            }
        }

        private void cmd_Wczytaj_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Pliki licencji|*.lic;*.txt|Wszystkie pliki|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Trim strips surrounding whitespace and line breaks from the file's text; nothing
                // is checked here, only after saving by the decryption test.
                txt_Licencja.Text = File.ReadAllText(dialog.FileName).Trim();
            }
        }

        private void cmd_Zapisz_Click(object sender, EventArgs e)
        {
            Guid g;
            string sKlucz = txt_Klucz.Text.Trim();
            // An empty key is allowed, is stored as NULL and skips both checks; a non-empty key
            // must parse as a GUID, so 0f8fad5b-d9cb-469f-a165-70867728950e passes while ABC-123
            // stops here with the field focused.
            if (sKlucz != "" && !Guid.TryParse(sKlucz, out g))
            {
                MessageBox.Show("Klucz licencji ma niepoprawny format!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txt_Klucz.Select();
                return;
            }
            if (sKlucz != "" && txt_Nip.Text.Trim() == "")
            {
                MessageBox.Show("Nie wypełnione pole NIP!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txt_Nip.Select();
                return;
            }
            try
            {
                using (SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr))
                using (SqlCommand cmd = new SqlCommand("update tbl_licencje set Data = @Data, Data_Lic_Z_Pliku = @Plik", cnn))
                {
                    cmd.Parameters.Add("@Data", SqlDbType.VarChar, 8000).Value = sKlucz == "" ? (object)DBNull.Value : sKlucz;
                    cmd.Parameters.Add("@Plik", SqlDbType.VarChar, 8000).Value = txt_Licencja.Text.Trim() == "" ? (object)DBNull.Value : txt_Licencja.Text.Trim();
                    cnn.Open();
                    // The UPDATE has no WHERE clause and touches every row; zero affected rows
                    // means the table is empty, so the same parameters are reused to insert its
                    // first row.
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        cmd.CommandText = "insert into tbl_licencje (Data, Data_Lic_Z_Pliku) values (@Data, @Plik)";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Danych licencji nie udało się zapisać: " + ex.Message, "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Returning here skips the INI write and the server check and leaves the dialog
                // open with the entries intact.
                return;
            }
            IniOperator.PiszIni(BaseData.GlbalIni, "Firma", "NIP", txt_Nip.Text.Trim());

            string sWynik = "Dane licencji zostały zapisane.";
            if (sKlucz != "")
            {
                Exception err = null;
                // On success the dates come from CrmLicencja.DataRozpoczecia and DataWygasniecia;
                // on failure err may stay null, and then no reason follows the message.
                if (CrmLicencja.PobierzDaneLicencji(sKlucz, txt_Nip.Text, "", ref err, true))
                    sWynik += "\nSerwer licencji: licencja od " + CrmLicencja.DataRozpoczecia.ToShortDateString() + " do " + CrmLicencja.DataWygasniecia.ToShortDateString() + ".";
                else
                    sWynik += "\nSerwer licencji nie potwierdził licencji: " + (err == null ? "" : err.Message);
            }
            if (txt_Licencja.Text.Trim() != "" && KodowanieRSA.RSADecrypt(txt_Licencja.Text) == "")
                sWynik += "\nLicencji z pliku nie udało się odczytać.";
            MessageBox.Show(sWynik, "Licencja", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Setting DialogResult closes the modal dialog with OK even when the server or file
            // check failed, since the save itself succeeded.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lab_Nip = new Label();
            this.lab_Klucz = new Label();
            this.lab_Plik = new Label();
            this.txt_Nip = new TextBox();
            this.txt_Klucz = new TextBox();
            this.txt_Licencja = new TextBox();
            this.cmd_Wczytaj = new Button();
            this.cmd_Zapisz = new Button();
            this.cmd_Anuluj = new Button();
            this.SuspendLayout();
            this.lab_Nip.AutoSize = true;
            this.lab_Nip.Location = new System.Drawing.Point(12, 15);
            this.lab_Nip.Text = "NIP firmy:";
            this.lab_Klucz.AutoSize = true;
            this.lab_Klucz.Location = new System.Drawing.Point(12, 45);
            this.lab_Klucz.Text = "Klucz licencji:";
            this.lab_Plik.AutoSize = true;
            this.lab_Plik.Location = new System.Drawing.Point(12, 75);
            this.lab_Plik.Text = "Licencja z pliku:";
            this.txt_Nip.Location = new System.Drawing.Point(130, 12);
            this.txt_Nip.Name = "txt_Nip";
            this.txt_Nip.Size = new System.Drawing.Size(150, 22);
            this.txt_Klucz.Location = new System.Drawing.Point(130, 42);
            this.txt_Klucz.Name = "txt_Klucz";
            this.txt_Klucz.Size = new System.Drawing.Size(300, 22);
            this.txt_Licencja.Location = new System.Drawing.Point(130, 72);
            this.txt_Licencja.Multiline = true;
            this.txt_Licencja.Name = "txt_Licencja";
            this.txt_Licencja.ScrollBars = ScrollBars.Vertical;
            this.txt_Licencja.Size = new System.Drawing.Size(300, 80);
            this.cmd_Wczytaj.Location = new System.Drawing.Point(12, 126);
            this.cmd_Wczytaj.Name = "cmd_Wczytaj";
            this.cmd_Wczytaj.Size = new System.Drawing.Size(110, 26);
            this.cmd_Wczytaj.Text = "Wczytaj z pliku";
            this.cmd_Wczytaj.Click += new EventHandler(this.cmd_Wczytaj_Click);
            this.cmd_Zapisz.Location = new System.Drawing.Point(274, 164);
            this.cmd_Zapisz.Name = "cmd_Zapisz";
            this.cmd_Zapisz.Size = new System.Drawing.Size(75, 26);
            this.cmd_Zapisz.Text = "Zapisz";
            this.cmd_Zapisz.Click += new EventHandler(this.cmd_Zapisz_Click);
            this.cmd_Anuluj.DialogResult = DialogResult.Cancel;
            this.cmd_Anuluj.Location = new System.Drawing.Point(355, 164);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(75, 26);
            this.cmd_Anuluj.Text = "Anuluj";
            this.CancelButton = this.cmd_Anuluj;
            this.ClientSize = new System.Drawing.Size(444, 202);
            this.Controls.AddRange(new Control[] { this.lab_Nip, this.lab_Klucz, this.lab_Plik, this.txt_Nip, this.txt_Klucz, this.txt_Licencja, this.cmd_Wczytaj, this.cmd_Zapisz, this.cmd_Anuluj });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_ZmianaLicencji";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Dane licencji";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
