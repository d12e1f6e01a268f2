/*
 * Lists the current user's personal-store certificates that have a private key in a grid and
 * returns the row the user confirms through RetRow. That row carries the certificate object in the
 * hidden UserData column. The user can confirm with the button, with Enter through AcceptButton,
 * or by double-clicking a row. The store is read once in the constructor, so certificates added
 * while the dialog is open do not appear.
 */
using System;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Lista certyfikatów z kluczem prywatnym z magazynu osobistego użytkownika; wybrany wiersz
    /// (z certyfikatem w kolumnie "UserData") wraca w RetRow.
    /// </summary>
    public partial class frm_ListaCertyfikatow : Form
    {
        public DataRowView RetRow;
        private DataTable dtCertyfikaty = new DataTable("Certyfikaty");

        private Janus.Windows.GridEX.GridEX gridEXCertyfikaty;
        private Janus.Windows.EditControls.UIButton cmd_OK;
        private Janus.Windows.EditControls.UIButton cmd_Anuluj;

        public frm_ListaCertyfikatow()
        {
            InitializeComponent();
            dtCertyfikaty.Columns.Add("Wystawiony dla", typeof(string));
            dtCertyfikaty.Columns.Add("Wystawca", typeof(string));
            dtCertyfikaty.Columns.Add("Ważny od", typeof(DateTime));
            dtCertyfikaty.Columns.Add("Ważny do", typeof(DateTime));
            dtCertyfikaty.Columns.Add("UserData", typeof(object));
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            foreach (X509Certificate2 cert in store.Certificates)
            {
                if (cert.HasPrivateKey)
                {
                    // Both name columns use the simple name, and the second argument true selects
                    // the issuer instead of the subject. Only certificates without a private key
                    // are skipped; expired ones are still listed.
                    dtCertyfikaty.Rows.Add(cert.GetNameInfo(X509NameType.SimpleName, false), cert.GetNameInfo(X509NameType.SimpleName, true), cert.NotBefore, cert.NotAfter, cert);
                }
            }
            store.Close();
            gridEXCertyfikaty.DataSource = dtCertyfikaty;
            // UserData stays in the table so RetRow can carry the certificate object, but the grid
            // hides it.
            gridEXCertyfikaty.RootTable.Columns["UserData"].Visible = false;
        }

        private void InitializeComponent()
        {
            this.gridEXCertyfikaty = new Janus.Windows.GridEX.GridEX();
            this.cmd_OK = new Janus.Windows.EditControls.UIButton();
            this.cmd_Anuluj = new Janus.Windows.EditControls.UIButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXCertyfikaty)).BeginInit();
            this.SuspendLayout();
            // 
            // gridEXCertyfikaty
            // 
            this.gridEXCertyfikaty.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gridEXCertyfikaty.Location = new System.Drawing.Point(8, 8);
            this.gridEXCertyfikaty.Name = "gridEXCertyfikaty";
            this.gridEXCertyfikaty.Size = new System.Drawing.Size(584, 290);
            this.gridEXCertyfikaty.RowDoubleClick += (s, e) => cmd_OK_Click(s, e);
            // 
            // cmd_OK
            // 
            this.cmd_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cmd_OK.Location = new System.Drawing.Point(406, 306);
            this.cmd_OK.Name = "cmd_OK";
            this.cmd_OK.Size = new System.Drawing.Size(90, 26);
            this.cmd_OK.Text = "Wybierz";
            this.cmd_OK.Click += new EventHandler(this.cmd_OK_Click);
            // 
            // cmd_Anuluj
            // 
            this.cmd_Anuluj.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cmd_Anuluj.DialogResult = DialogResult.Cancel;
            this.cmd_Anuluj.Location = new System.Drawing.Point(502, 306);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(90, 26);
            this.cmd_Anuluj.Text = "Anuluj";
            // 
            // frm_ListaCertyfikatow
            // 
            this.AcceptButton = this.cmd_OK;
            this.CancelButton = this.cmd_Anuluj;
            this.ClientSize = new System.Drawing.Size(600, 340);
            this.Controls.Add(this.gridEXCertyfikaty);
            this.Controls.Add(this.cmd_OK);
            this.Controls.Add(this.cmd_Anuluj);
            this.MinimizeBox = false;
            this.Name = "frm_ListaCertyfikatow";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Wybór certyfikatu do podpisu";
            ((System.ComponentModel.ISupportInitialize)(this.gridEXCertyfikaty)).EndInit();
            this.ResumeLayout(false);
        }

        private void cmd_OK_Click(object sender, EventArgs e)
        {
            // With no current row, for example when no certificate qualified, a warning is shown
            // and the dialog stays open.
            if (gridEXCertyfikaty.CurrentRow == null)
            {
                MessageBox.Show("Wybierz certyfikat.", "Podpisywanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The grid's row position is used as an index into DefaultView. RetRow stays null when
            // the dialog is cancelled.
            RetRow = dtCertyfikaty.DefaultView[gridEXCertyfikaty.CurrentRow.Position];
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
