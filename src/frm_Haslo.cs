/*
 * Sets a new password for the user whose Id is read from BaseData.ParametrWywolania. The
 * constructor looks up the login for the label and shows the minimum length from
 * frm_PolitykaHasel. The save handler checks that both entries match and meet the length, then
 * stores the server-side pwdencrypt hash in tbl_Uzytkownicy.Haslo. Success closes the form after a
 * message, while any failed check or update leaves it open.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Ustawienie hasła użytkownika o Id z BaseData.ParametrWywolania: tbl_Uzytkownicy.Haslo zapisywane
    /// przez pwdencrypt, po sprawdzeniu powtórzenia i minimalnej długości z polityki haseł.
    /// </summary>
    public partial class frm_Haslo : Form
    {
        private Label lab_Uzytkownik;
        private Label lab_Haslo;
        private Label lab_Powtorz;
        private TextBox txt_Haslo;
        private TextBox txt_Powtorz;
        private Button cmd_Zapisz;
        private Button cmd_Anuluj;
        private int IdUsera;

        public frm_Haslo()
        {
            InitializeComponent();
            // Id przekazuje frm_Ustawienia.cmd_haslo_Click przed wywołaniem okna.
            IdUsera = Convert.ToInt32(BaseData.ParametrWywolania);
            using (SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr))
            using (SqlCommand cmd = new SqlCommand("select Login from tbl_Uzytkownicy where Id = @Id", cnn))
            {
                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdUsera;
                cnn.Open();
                // When no user matches, ExecuteScalar returns null, and Convert.ToString turns
                // that into an empty login.
                lab_Uzytkownik.Text = "Użytkownik: " + Convert.ToString(cmd.ExecuteScalar());
            }
            int iMin = frm_PolitykaHasel.MinimalnaDlugosc();
            // A minimum of zero or less adds no hint to the label.
            if (iMin > 0) lab_Uzytkownik.Text += "   (minimalna długość hasła: " + iMin + ")";
        }

        private void cmd_Zapisz_Click(object sender, EventArgs e)
        {
            // The exact, case-sensitive match is checked before the length, so a mismatch is
            // reported first.
            if (txt_Haslo.Text != txt_Powtorz.Text)
            {
                MessageBox.Show("Podane hasła różnią się!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txt_Powtorz.Select();
                return;
            }
            // Fetched again at click time, so the minimum in force when saving applies rather than
            // the one shown in the label.
            int iMin = frm_PolitykaHasel.MinimalnaDlugosc();
            // Counts characters, so with a minimum of 8 the 7-character "abc1234" is rejected.
            if (txt_Haslo.Text.Length < iMin)
            {
                MessageBox.Show("Hasło musi mieć co najmniej " + iMin + " znaków!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txt_Haslo.Select();
                return;
            }
            try
            {
                using (SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr))
                using (SqlCommand cmd = new SqlCommand("update tbl_Uzytkownicy set Haslo = convert(varbinary(256), pwdencrypt(@Haslo)) where Id = @Id", cnn))
                {
                    // The plain text is sent as an NVarChar(128) parameter. The server hashes it
                    // and stores the result as varbinary.
                    cmd.Parameters.Add("@Haslo", SqlDbType.NVarChar, 128).Value = txt_Haslo.Text;
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdUsera;
                    cnn.Open();
                    // Zero affected rows means the Id matched no user. The form then stays open.
                    if (cmd.ExecuteNonQuery() != 1)
                    {
                        MessageBox.Show("Nie znaleziono użytkownika!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Hasła nie udało się zapisać: " + ex.Message, "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            MessageBox.Show("Hasło zostało zapisane.", "Hasło", MessageBoxButtons.OK, MessageBoxIcon.Information);
            Close();
        }

        /// <summary>
        /// Anuluj is wired to a lambda that only closes the form and is also the CancelButton, so
        /// Esc does the same. Zapisz is the AcceptButton, so Enter runs the save checks.
        /// </summary>
        private void InitializeComponent()
        {
            this.lab_Uzytkownik = new Label();
            this.lab_Haslo = new Label();
            this.lab_Powtorz = new Label();
            this.txt_Haslo = new TextBox();
            this.txt_Powtorz = new TextBox();
            this.cmd_Zapisz = new Button();
            this.cmd_Anuluj = new Button();
            this.SuspendLayout();
            this.lab_Uzytkownik.AutoSize = true;
            this.lab_Uzytkownik.Location = new System.Drawing.Point(12, 12);
            this.lab_Uzytkownik.Name = "lab_Uzytkownik";
            this.lab_Haslo.AutoSize = true;
            this.lab_Haslo.Location = new System.Drawing.Point(12, 45);
            this.lab_Haslo.Text = "Nowe hasło:";
            this.lab_Powtorz.AutoSize = true;
            this.lab_Powtorz.Location = new System.Drawing.Point(12, 75);
            this.lab_Powtorz.Text = "Powtórz hasło:";
            this.txt_Haslo.Location = new System.Drawing.Point(130, 42);
            this.txt_Haslo.Name = "txt_Haslo";
            this.txt_Haslo.PasswordChar = '*';
            this.txt_Haslo.Size = new System.Drawing.Size(200, 22);
            this.txt_Powtorz.Location = new System.Drawing.Point(130, 72);
            this.txt_Powtorz.Name = "txt_Powtorz";
            this.txt_Powtorz.PasswordChar = '*';
            this.txt_Powtorz.Size = new System.Drawing.Size(200, 22);
            this.cmd_Zapisz.Location = new System.Drawing.Point(174, 108);
            this.cmd_Zapisz.Name = "cmd_Zapisz";
            this.cmd_Zapisz.Size = new System.Drawing.Size(75, 26);
            this.cmd_Zapisz.Text = "Zapisz";
            this.cmd_Zapisz.Click += new EventHandler(this.cmd_Zapisz_Click);
            this.cmd_Anuluj.Location = new System.Drawing.Point(255, 108);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(75, 26);
            this.cmd_Anuluj.Text = "Anuluj";
            this.cmd_Anuluj.Click += (s, e) => Close();
            this.AcceptButton = this.cmd_Zapisz;
            this.CancelButton = this.cmd_Anuluj;
            this.ClientSize = new System.Drawing.Size(344, 146);
            this.Controls.AddRange(new Control[] { this.lab_Uzytkownik, this.lab_Haslo, this.lab_Powtorz, this.txt_Haslo, this.txt_Powtorz, this.cmd_Zapisz, this.cmd_Anuluj });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_Haslo";
            this.Text = "Hasło użytkownika";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
