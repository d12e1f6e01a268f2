/*
 * Shows the chosen tbl_fa_Faktura rows in a grid where only the corrected-invoice number and
 * period can be edited. One button copies a single period into every row. Saving writes those two
 * columns for each modified row and closes the form with DialogResult.OK. The constructor turns
 * the Id list into SQL parameters, and the row states of the Faktury table link grid edits to the
 * rows the save handler updates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Edycja numeru i okresu faktury korygowanej dla faktur JPK_FA o podanych Id (lista po
    /// przecinku zaczynająca się od "0", np. "0,5,9"). Zapis aktualizuje tbl_fa_Faktura.
    /// </summary>
    public partial class frm_EdycjaFaktura : Form
    {
        private Label label1;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Okres;
        private Janus.Windows.EditControls.UIButton cmd_Wypelnij;
        private Janus.Windows.GridEX.GridEX gridEXFaktury;
        private Janus.Windows.EditControls.UIButton cmd_Zapisz;
        private Janus.Windows.EditControls.UIButton cmd_Anuluj;
        private DataSet dsFaktury = new DataSet();

        public frm_EdycjaFaktura(string idFaktur)
        {
            InitializeComponent();
            try
            {
                List<string> parametry = new List<string>();
                SqlDataAdapter da = new SqlDataAdapter("", BaseData.CurrCnnStr);
                // Each numeric, nonzero entry gets its own parameter. For "0,5,9" the "0" is
                // skipped, giving @Id0 = 5, @Id1 = 9 and the clause "in (@Id0,@Id1)". Non-numeric
                // pieces are skipped the same way.
                foreach (string s in idFaktur.Split(','))
                {
                    int id;
                    if (!int.TryParse(s.Trim(), out id) || id == 0) continue;
                    parametry.Add("@Id" + parametry.Count);
                    da.SelectCommand.Parameters.Add(parametry[parametry.Count - 1], SqlDbType.Int).Value = id;
                }
                // With no usable Id the clause becomes "in (0)", which yields an empty grid
                // instead of the invalid "in ()".
                if (parametry.Count == 0) parametry.Add("0");
                da.SelectCommand.CommandText = "select Id, P_2A, P_1, RodzajFaktury, NrFaKorygowanej, OkresFaKorygowanej from tbl_fa_Faktura where Id in (" + string.Join(",", parametry) + ") order by Id";
                da.Fill(dsFaktury, "Faktury");
                gridEXFaktury.DataSource = dsFaktury;
                gridEXFaktury.DataMember = "Faktury";
                // Locks the identifying columns, so only NrFaKorygowanej and OkresFaKorygowanej
                // stay editable.
                foreach (string kolumna in new[] { "Id", "P_2A", "P_1", "RodzajFaktury" })
                {
                    gridEXFaktury.RootTable.Columns[kolumna].Selectable = false;
                }
            }
            catch (Exception ex)
            {
                // A load failure only shows the message, and the form still opens with whatever
                // was bound.
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }

        private void cmd_Wypelnij_Click(object sender, EventArgs e)
        {
            // Commits any cell still being edited before the loop writes the period into every
            // row.
            gridEXFaktury.UpdateData();
            foreach (DataRow row in dsFaktury.Tables["Faktury"].Rows)
            {
                // Copies the box text as typed. Blank text is saved as NULL later, through
                // Wartosc.
                row["OkresFaKorygowanej"] = txt_Okres.Text;
            }
            gridEXFaktury.Refresh();
        }

        private void cmd_Zapisz_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits the cell being edited so its row counts as Modified below.
                gridEXFaktury.UpdateData();
                using (SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr))
                {
                    cnn.Open();
                    foreach (DataRow row in dsFaktury.Tables["Faktury"].Rows)
                    {
                        if (row.RowState != DataRowState.Modified) continue;
                        using (SqlCommand cmd = new SqlCommand("update tbl_fa_Faktura set NrFaKorygowanej = @NrFaKorygowanej, OkresFaKorygowanej = @OkresFaKorygowanej where Id = @Id", cnn))
                        {
                            cmd.Parameters.Add("@NrFaKorygowanej", SqlDbType.VarChar, 1000).Value = Wartosc(row["NrFaKorygowanej"]);
                            cmd.Parameters.Add("@OkresFaKorygowanej", SqlDbType.VarChar, 1000).Value = Wartosc(row["OkresFaKorygowanej"]);
                            // The Id comes from the loaded row, which always matches a row that
                            // the constructor's query returned.
                            cmd.Parameters.Add("@Id", SqlDbType.Int).Value = row["Id"];
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                // Reached only after every update has run. Any exception leaves the form open with
                // no DialogResult set.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }

        /// <summary>
        /// Pusty tekst zapisuje się jako NULL.
        /// </summary>
        private static object Wartosc(object o)
        {
            // DBNull and whitespace-only text both give DBNull. Any other value is trimmed, so "
            // FK/12 " is saved as "FK/12".
            return o == DBNull.Value || Convert.ToString(o).Trim() == "" ? (object)DBNull.Value : Convert.ToString(o).Trim();
        }

        private void cmd_Anuluj_Click(object sender, EventArgs e)
        {
            // Setting DialogResult lets the caller tell Cancel from a completed save.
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
            this.txt_Okres = new Janus.Windows.GridEX.EditControls.EditBox();
            this.cmd_Wypelnij = new Janus.Windows.EditControls.UIButton();
            this.gridEXFaktury = new Janus.Windows.GridEX.GridEX();
            this.cmd_Zapisz = new Janus.Windows.EditControls.UIButton();
            this.cmd_Anuluj = new Janus.Windows.EditControls.UIButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXFaktury)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Okres faktury korygowanej:";
            // 
            // txt_Okres
            // 
            this.txt_Okres.Location = new System.Drawing.Point(190, 12);
            this.txt_Okres.Name = "txt_Okres";
            this.txt_Okres.Size = new System.Drawing.Size(110, 20);
            this.txt_Okres.TabIndex = 0;
            this.txt_Okres.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
            // 
            // cmd_Wypelnij
            // 
            this.cmd_Wypelnij.Location = new System.Drawing.Point(306, 9);
            this.cmd_Wypelnij.Name = "cmd_Wypelnij";
            this.cmd_Wypelnij.Size = new System.Drawing.Size(120, 26);
            this.cmd_Wypelnij.TabIndex = 1;
            this.cmd_Wypelnij.Text = "Wypełnij wszystkie";
            this.cmd_Wypelnij.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_Wypelnij.Click += new System.EventHandler(this.cmd_Wypelnij_Click);
            // 
            // gridEXFaktury
            // 
            this.gridEXFaktury.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridEXFaktury.ColumnAutoResize = true;
            this.gridEXFaktury.GroupByBoxVisible = false;
            this.gridEXFaktury.Location = new System.Drawing.Point(12, 44);
            this.gridEXFaktury.Name = "gridEXFaktury";
            this.gridEXFaktury.Size = new System.Drawing.Size(616, 236);
            this.gridEXFaktury.TabIndex = 2;
            // 
            // cmd_Zapisz
            // 
            this.cmd_Zapisz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmd_Zapisz.Location = new System.Drawing.Point(462, 288);
            this.cmd_Zapisz.Name = "cmd_Zapisz";
            this.cmd_Zapisz.Size = new System.Drawing.Size(80, 26);
            this.cmd_Zapisz.TabIndex = 3;
            this.cmd_Zapisz.Text = "Zapisz";
            this.cmd_Zapisz.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_Zapisz.Click += new System.EventHandler(this.cmd_Zapisz_Click);
            // 
            // cmd_Anuluj
            // 
            this.cmd_Anuluj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmd_Anuluj.Location = new System.Drawing.Point(548, 288);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(80, 26);
            this.cmd_Anuluj.TabIndex = 4;
            this.cmd_Anuluj.Text = "Anuluj";
            this.cmd_Anuluj.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_Anuluj.Click += new System.EventHandler(this.cmd_Anuluj_Click);
            // 
            // frm_EdycjaFaktura
            // 
            this.CancelButton = this.cmd_Anuluj;
            this.ClientSize = new System.Drawing.Size(640, 326);
            this.Controls.Add(this.cmd_Anuluj);
            this.Controls.Add(this.cmd_Zapisz);
            this.Controls.Add(this.gridEXFaktury);
            this.Controls.Add(this.cmd_Wypelnij);
            this.Controls.Add(this.txt_Okres);
            this.Controls.Add(this.label1);
            this.MinimizeBox = false;
            this.Name = "frm_EdycjaFaktura";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Faktury korygowane - numer i okres";
            ((System.ComponentModel.ISupportInitialize)(this.gridEXFaktury)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
