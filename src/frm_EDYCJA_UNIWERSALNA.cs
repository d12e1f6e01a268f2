/*
 * Loads the tbl_Naglowek row with the given Id and the tbl_Podmiot rows with that IdNaglowka. It
 * flattens their columns into one three-column table of source table, column name and text value,
 * binds that table to the grid, and writes back only the values the user changed. Zrodla keeps the
 * loaded tables so saving can recover each field's table and column type. The row states of the
 * Pola table decide which fields are saved. A header with status "Wysłany" or "Przetwarzany" opens
 * with the value column locked and saving disabled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Niemodalna edycja danych jednego pliku: pola nagłówka (tbl_Naglowek) i podmiotu
    /// (tbl_Podmiot) pokazane jako lista "pole - wartość". Zapis aktualizuje tylko zmienione pola;
    /// plik wysłany lub przetwarzany jest tylko do odczytu.
    /// </summary>
    public partial class frm_EDYCJA_UNIWERSALNA : Form
    {
        private Label lab_Info;
        private Janus.Windows.GridEX.GridEX gridEXPola;
        private Janus.Windows.EditControls.UIButton cmd_Zapisz;
        private Janus.Windows.EditControls.UIButton cmd_Zamknij;
        private int IdNaglowka;
        private DataSet dsPola = new DataSet();
        /// <summary>
        /// Keyed by table name. The key is copied into the Tabela column and later placed into the
        /// update statement, and on save it selects Id or IdNaglowka as the filter column.
        /// </summary>
        private Dictionary<string, DataTable> Zrodla = new Dictionary<string, DataTable>();

        public frm_EDYCJA_UNIWERSALNA(string idNaglowka, frm_Lista.TypyJPK typJPK, string parametr)
        {
            InitializeComponent();
            // A non-numeric idNaglowka throws here, before the try block, so the form is never
            // constructed.
            IdNaglowka = Convert.ToInt32(idNaglowka);
            Text = "Edycja pliku " + typJPK + " (Id " + IdNaglowka + ")";
            try
            {
                Zrodla["tbl_Naglowek"] = Pobierz("select * from tbl_Naglowek where Id = @Id");
                Zrodla["tbl_Podmiot"] = Pobierz("select * from tbl_Podmiot where IdNaglowka = @Id");
                DataTable pola = dsPola.Tables.Add("Pola");
                pola.Columns.Add("Tabela");
                pola.Columns.Add("Pole");
                pola.Columns.Add("Wartosc");
                foreach (KeyValuePair<string, DataTable> kv in Zrodla)
                {
                    // A table with no rows adds no fields, so a header without a tbl_Podmiot row
                    // shows only header fields.
                    if (kv.Value.Rows.Count == 0) continue;
                    foreach (DataColumn c in kv.Value.Columns)
                    {
                        // Key columns and binary columns are left out. For each table, only the
                        // values of its first row are listed.
                        if (c.ColumnName.Equals("Id", StringComparison.OrdinalIgnoreCase) || c.ColumnName.Equals("IdNaglowka", StringComparison.OrdinalIgnoreCase) || c.DataType == typeof(byte[])) continue;
                        // Values are rendered with the current culture so the save handler's parse
                        // with the same culture reads them back. For example, under a Polish
                        // culture decimal 12.50 shows as "12,50" and parses back to 12.50. A
                        // DBNull value shows as empty text.
                        pola.Rows.Add(kv.Key, c.ColumnName, Convert.ToString(kv.Value.Rows[0][c], CultureInfo.CurrentCulture));
                    }
                }
                // Marks every row Unchanged, so the save handler later sees only the cells the
                // user edited as Modified.
                pola.AcceptChanges();
                gridEXPola.DataSource = dsPola;
                gridEXPola.DataMember = "Pola";
                gridEXPola.RootTable.Columns["Tabela"].Selectable = false;
                gridEXPola.RootTable.Columns["Pole"].Selectable = false;
                gridEXPola.RootTable.Columns["Wartosc"].Caption = "Wartość";

                // With no header row the status is empty, which leaves editing enabled.
                string status = Zrodla["tbl_Naglowek"].Rows.Count > 0 ? Convert.ToString(Zrodla["tbl_Naglowek"].Rows[0]["Status"]) : "";
                if (status == "Wysłany" || status == "Przetwarzany")
                {
                    lab_Info.Text = "Plik ma status \"" + status + "\" - edycja niedostępna.";
                    gridEXPola.RootTable.Columns["Wartosc"].Selectable = false;
                    cmd_Zapisz.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
                // A load error disables saving, so a partly built field list cannot be written
                // back.
                cmd_Zapisz.Enabled = false;
            }
        }

        private DataTable Pobierz(string sql)
        {
            DataTable dt = new DataTable();
            using (SqlDataAdapter da = new SqlDataAdapter(sql, BaseData.CurrCnnStr))
            {
                da.SelectCommand.Parameters.Add("@Id", SqlDbType.Int).Value = IdNaglowka;
                da.Fill(dt);
            }
            return dt;
        }

        private void cmd_Zapisz_Click(object sender, EventArgs e)
        {
            // Commits the cell still being edited into dsPola. Otherwise that last edit would not
            // yet show as Modified and would be skipped.
            gridEXPola.UpdateData();
            // Najpierw wszystkie wartości są zamieniane na typy kolumn, żeby błędny wpis nie
            // zapisał tylko części zmian.
            List<object[]> zmiany = new List<object[]>();
            foreach (DataRow row in dsPola.Tables["Pola"].Rows)
            {
                if (row.RowState != DataRowState.Modified) continue;
                // The stored table and column names lead back to the loaded DataColumn, whose
                // DataType drives the conversion below.
                DataColumn kolumna = Zrodla[row["Tabela"].ToString()].Columns[row["Pole"].ToString()];
                string tekst = Convert.ToString(row["Wartosc"]).Trim();
                try
                {
                    // Blank text becomes NULL. Otherwise the text is converted to the column's
                    // type, so "abc" in an int column throws here and the whole save stops before
                    // any update runs.
                    object wartosc = tekst == "" ? (object)DBNull.Value : Convert.ChangeType(tekst, kolumna.DataType, CultureInfo.CurrentCulture);
                    zmiany.Add(new object[] { row["Tabela"].ToString(), kolumna.ColumnName, wartosc });
                }
                catch (Exception)
                {
                    MessageBox.Show("Nieprawidłowa wartość pola " + kolumna.ColumnName + ": \"" + tekst + "\".", "Edycja", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            try
            {
                using (SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr))
                {
                    cnn.Open();
                    foreach (object[] z in zmiany)
                    {
                        // Header fields are matched by Id and subject fields by IdNaglowka. An
                        // edit to a tbl_Podmiot field is therefore written to every tbl_Podmiot
                        // row with this IdNaglowka.
                        string warunek = (string)z[0] == "tbl_Naglowek" ? "Id" : "IdNaglowka";
                        using (SqlCommand cmd = new SqlCommand("update " + z[0] + " set [" + z[1] + "] = @Wartosc where " + warunek + " = @Id", cnn))
                        {
                            // AddWithValue takes the SQL type from the converted value, and DBNull
                            // is sent as NULL.
                            cmd.Parameters.AddWithValue("@Wartosc", z[2]);
                            cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdNaglowka;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                // Runs only after every update has succeeded, so later saves send only newer
                // edits. If an update throws, the rows stay Modified and the next save sends them
                // again.
                dsPola.AcceptChanges();
                lab_Info.Text = "Zapisano zmiany: " + zmiany.Count + ".";
            }
            catch (Exception ex)
            {
                MessageBox.Show("Nie udało się zapisać zmian: " + ex.Message);
            }
        }

        private void cmd_Zamknij_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lab_Info = new System.Windows.Forms.Label();
            this.gridEXPola = new Janus.Windows.GridEX.GridEX();
            this.cmd_Zapisz = new Janus.Windows.EditControls.UIButton();
            this.cmd_Zamknij = new Janus.Windows.EditControls.UIButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXPola)).BeginInit();
            this.SuspendLayout();
            // 
            // lab_Info
            // 
            this.lab_Info.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lab_Info.Location = new System.Drawing.Point(12, 462);
            this.lab_Info.Name = "lab_Info";
            this.lab_Info.Size = new System.Drawing.Size(340, 20);
            // 
            // gridEXPola
            // 
            this.gridEXPola.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridEXPola.ColumnAutoResize = true;
            this.gridEXPola.GroupByBoxVisible = false;
            this.gridEXPola.Location = new System.Drawing.Point(12, 12);
            this.gridEXPola.Name = "gridEXPola";
            this.gridEXPola.Size = new System.Drawing.Size(516, 440);
            this.gridEXPola.TabIndex = 0;
            // 
            // cmd_Zapisz
            // 
            this.cmd_Zapisz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmd_Zapisz.Location = new System.Drawing.Point(362, 458);
            this.cmd_Zapisz.Name = "cmd_Zapisz";
            this.cmd_Zapisz.Size = new System.Drawing.Size(80, 26);
            this.cmd_Zapisz.TabIndex = 1;
            this.cmd_Zapisz.Text = "Zapisz";
            this.cmd_Zapisz.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_Zapisz.Click += new System.EventHandler(this.cmd_Zapisz_Click);
            // 
            // cmd_Zamknij
            // 
            this.cmd_Zamknij.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmd_Zamknij.Location = new System.Drawing.Point(448, 458);
            this.cmd_Zamknij.Name = "cmd_Zamknij";
            this.cmd_Zamknij.Size = new System.Drawing.Size(80, 26);
            this.cmd_Zamknij.TabIndex = 2;
            this.cmd_Zamknij.Text = "Zamknij";
            this.cmd_Zamknij.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_Zamknij.Click += new System.EventHandler(this.cmd_Zamknij_Click);
            // 
            // frm_EDYCJA_UNIWERSALNA
            // 
            this.ClientSize = new System.Drawing.Size(540, 496);
            this.Controls.Add(this.cmd_Zamknij);
            this.Controls.Add(this.cmd_Zapisz);
            this.Controls.Add(this.gridEXPola);
            this.Controls.Add(this.lab_Info);
            this.MinimizeBox = false;
            this.Name = "frm_EDYCJA_UNIWERSALNA";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.gridEXPola)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
