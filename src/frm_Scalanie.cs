/*
 * Merge dialog that reads the list's selection from BaseData.ParametrArray and shows the chosen
 * headers with per-table row counts. On confirm it creates a new header by copying the first
 * selected one with its status columns reset. It then copies that file's subject and single-row
 * tables, plus the detail rows of every selected file, under the new header, and records each
 * source in tbl_Scalone. Afterwards it renumbers positions through Arkusz, recomputes the
 * declaration for JPK_V7, asks the list to refresh the new row, and closes. Every copy goes
 * through Kopiuj, which builds an INSERT ... SELECT from the table's current columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Janus.Windows.EditControls;

namespace JPK
{
    /// <summary>
    /// Okno scalania: pokazuje pozycje zaznaczone na liście (BaseData.ParametrArray z mnu_Scal_Click)
    /// i po potwierdzeniu tworzy z nich jeden nowy, niewysłany plik tego samego rodzaju JPK.
    /// Powiązania zapisuje w tbl_Scalone (IdGlowne = nowy plik, IdPodrzedne = scalony plik).
    /// </summary>
    public partial class frm_Scalanie : Form
    {
        private Label lab_Opis;
        private GridEX gridEXScalane;
        private UIButton cmd_Scal;
        private UIButton cmd_Anuluj;

        /// <summary>
        /// Header ids follow the selection keys "0", "1", and so on; index 0 is the source of the
        /// new header and the single-row tables.
        /// </summary>
        private List<int> IdNaglowkow = new List<int>();
        private frm_Lista.MyDelegat delegat;
        private frm_Lista.TypyJPK TypJPK;

        // Tabele, z których przepisywane są wiersze wszystkich scalanych plików.
        private static Dictionary<frm_Lista.TypyJPK, string[]> TabeleWszystkich = new Dictionary<frm_Lista.TypyJPK, string[]>
        {
            { frm_Lista.TypyJPK.JPK_V7, new[] { "tbl_v7_Zakup", "tbl_v7_Sprzedaz" } },
            { frm_Lista.TypyJPK.JPK_VAT, new[] { "tbl_Zakup", "tbl_Sprzedaz" } },
            { frm_Lista.TypyJPK.JPK_FA, new[] { "tbl_fa_Faktura", "tbl_fa_FakturaWiersz", "tbl_fa_ZamowienieWiersz" } },
            { frm_Lista.TypyJPK.JPK_KR, new[] { "tbl_kr_Dziennik", "tbl_kr_KontoZapis", "tbl_kr_ZOiS" } },
            { frm_Lista.TypyJPK.JPK_MAG, new[] { "tbl_mag_PZWartosc", "tbl_mag_PZWiersz", "tbl_mag_MMWartosc", "tbl_mag_MMWiersz", "tbl_mag_RWWartosc", "tbl_mag_RWWiersz", "tbl_mag_WZWartosc", "tbl_mag_WZWiersz" } },
            { frm_Lista.TypyJPK.VAT_UE, new[] { "tbl_VATUE_Grupa1", "tbl_VATUE_Grupa2", "tbl_VATUE_Grupa3" } },
        };

        // Tabele z jednym wierszem na plik: przepisywany jest tylko wiersz pierwszego pliku
        // (deklarację V7 przelicza potem Oblicz_V7M_Deklaracja).
        private static Dictionary<frm_Lista.TypyJPK, string[]> TabelePierwszego = new Dictionary<frm_Lista.TypyJPK, string[]>
        {
            { frm_Lista.TypyJPK.JPK_V7, new[] { "tbl_v7_Deklaracja" } },
            { frm_Lista.TypyJPK.JPK_FA, new[] { "tbl_fa_StawkiPodatku" } },
            { frm_Lista.TypyJPK.JPK_MAG, new[] { "tbl_mag_Magazyn" } },
        };

        // Kolumny nagłówka, których nowy plik nie przejmuje z pierwszego pliku.
        private static Dictionary<string, string> ZmianyNaglowka = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Status", "@Status" }, { "DataWytworzeniaJPK", "getdate()" }, { "UPO", "0" }, { "Podpisany", "0" }, { "ReferenceNumber", "NULL" }, { "Akt", "1" },
        };

        public frm_Scalanie()
        {
            InitializeComponent();

            // Sloty: [0], [1], [4..] tabele wierszy, [2] pozycja -> id nagłówka, [3] odświeżenie listy.
            object[] parametry = BaseData.ParametrArray;
            // The keys of slot 2 must run from "0" to Count-1; a missing key throws
            // KeyNotFoundException.
            Dictionary<string, string> przemapowane = (Dictionary<string, string>)parametry[2];
            delegat = (frm_Lista.MyDelegat)parametry[3];
            for (int i = 0; i < przemapowane.Count; i++)
            {
                IdNaglowkow.Add(Convert.ToInt32(przemapowane[i.ToString()]));
            }

            DataTable naglowki = new DataTable("Scalane");
            // One adapter runs the query once per id with only the parameter value changed. Fill
            // appends each result to the same table, so the row order follows IdNaglowkow.
            using (SqlDataAdapter da = new SqlDataAdapter("select Id, KodFormularza, RodzajJPK, Okres, Nadawca, Oddzial, Status, DataWytworzeniaJPK from tbl_Naglowek where Id = @Id", BaseData.CurrCnnStr))
            {
                da.SelectCommand.Parameters.Add("@Id", SqlDbType.Int);
                foreach (int id in IdNaglowkow)
                {
                    da.SelectCommand.Parameters["@Id"].Value = id;
                    da.Fill(naglowki);
                }
            }
            // Liczba wierszy każdej przekazanej tabeli, osobno dla każdego pliku.
            foreach (DataTable tabela in parametry.OfType<DataTable>())
            {
                // The count column takes the table name without "Temp"; for example, a table named
                // ZakupTemp gives the column Zakup.
                string nazwa = tabela.TableName.Replace("Temp", "");
                naglowki.Columns.Add(nazwa, typeof(int));
                foreach (DataRow row in naglowki.Rows)
                {
                    // Counts the rows whose IdNaglowka matches this header, comparing the id as a
                    // quoted string in the Select filter.
                    row[nazwa] = tabela.Select("IdNaglowka = '" + row["Id"] + "'").Length;
                }
            }
            // The JPK type comes from the first header only, and it chooses which tables are
            // copied.
            TypJPK = (frm_Lista.TypyJPK)Convert.ToInt32(naglowki.Rows[0]["RodzajJPK"]);

            lab_Opis.Text = "Pliki " + TypJPK.ToString() + " (" + naglowki.Rows.Count + ") zostaną scalone w nowy plik. Okres: " + naglowki.Rows[0]["Okres"] + ", nadawca: " + naglowki.Rows[0]["Nadawca"];
            gridEXScalane.DataSource = naglowki;
        }

        private void cmd_Scal_Click(object sender, EventArgs e)
        {
            // No transaction is used, so rows copied before an error stay in the database. The
            // error message is shown and the form stays open.
            try
            {
                int idNowy;
                using (SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr))
                {
                    cnn.Open();
                    // Nowy nagłówek i podmiot to kopia pierwszego scalanego pliku.
                    idNowy = Convert.ToInt32(Kopiuj(cnn, "tbl_Naglowek", "Id", IdNaglowkow[0], 0));
                    Kopiuj(cnn, "tbl_Podmiot", "IdNaglowka", IdNaglowkow[0], idNowy);
                    // Only types listed in TabelePierwszego have single-row tables, and the first
                    // file's row is copied once rather than once per file.
                    if (TabelePierwszego.ContainsKey(TypJPK))
                    {
                        foreach (string tabela in TabelePierwszego[TypJPK]) Kopiuj(cnn, tabela, "IdNaglowka", IdNaglowkow[0], idNowy);
                    }
                    foreach (int id in IdNaglowkow)
                    {
                        // TabeleWszystkich is indexed without a check, so a type missing from it
                        // throws here and the catch below reports it.
                        foreach (string tabela in TabeleWszystkich[TypJPK]) Kopiuj(cnn, tabela, "IdNaglowka", id, idNowy);

                        using (SqlCommand cmd = new SqlCommand("insert into tbl_Scalone (IdGlowne, IdPodrzedne) values (@IdNowy, @IdZr)", cnn))
                        {
                            cmd.Parameters.Add("@IdNowy", SqlDbType.Int).Value = idNowy;
                            cmd.Parameters.Add("@IdZr", SqlDbType.Int).Value = id;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                // Renumbering and, for JPK_V7, the declaration recomputation run after the
                // connection is closed and only on the new id.
                new Arkusz(TypJPK).PrzeliczLP(idNowy.ToString());
                if (TypJPK == frm_Lista.TypyJPK.JPK_V7)
                {
                    BaseData.Oblicz_V7M_Deklaracja(new List<string> { idNowy.ToString() }, 2);
                }
                // The list is asked to refresh the new id. This code leaves the source files' rows
                // unchanged.
                delegat(idNowy, "odswiez", "");
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message, "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Przepisuje wiersze tabeli, w których kolumnaZr = idZr, pod nagłówek idNowy (kolumny jak w bazie,
        /// bez Id, w kolejności Id). Zwraca SCOPE_IDENTITY() ostatniego dodanego wiersza.
        /// </summary>
        private object Kopiuj(SqlConnection cnn, string tabela, string kolumnaZr, int idZr, int idNowy)
        {
            // The always-false filter fetches only the column list, so the copy follows the
            // table's current schema.
            DataTable schemat = new DataTable();
            using (SqlDataAdapter da = new SqlDataAdapter("select * from " + tabela + " where 1 = 0", cnn))
            {
                da.Fill(schemat);
            }
            List<string> kolumny = new List<string>();
            List<string> wartosci = new List<string>();
            foreach (DataColumn kolumna in schemat.Columns)
            {
                string nazwa = kolumna.ColumnName;
                // Id is left out of both lists, so the inserted rows get new Ids from the
                // database, which SCOPE_IDENTITY() then reads.
                if (nazwa.Equals("Id", StringComparison.OrdinalIgnoreCase)) continue;
                kolumny.Add(nazwa);
                // IdNaglowka is pointed at the new header. On tbl_Naglowek, the columns in
                // ZmianyNaglowka take a fixed SQL expression instead: for example, Status becomes
                // @Status ("Niewysłany") and DataWytworzeniaJPK becomes getdate(). Every other
                // column copies itself by name.
                if (nazwa.Equals("IdNaglowka", StringComparison.OrdinalIgnoreCase)) wartosci.Add("@IdNowy");
                else if (tabela == "tbl_Naglowek" && ZmianyNaglowka.ContainsKey(nazwa)) wartosci.Add(ZmianyNaglowka[nazwa]);
                else wartosci.Add(nazwa);
            }
            // A single batch inserts the matching rows ordered by Id, so new Ids follow the source
            // order, then selects SCOPE_IDENTITY(). If no source row matches, nothing is inserted
            // and SCOPE_IDENTITY() gives NULL.
            string sql = "set nocount on insert into " + tabela + " (" + string.Join(", ", kolumny) + ") select " + string.Join(", ", wartosci) +
                " from " + tabela + " where " + kolumnaZr + " = @IdZr order by Id select SCOPE_IDENTITY() as Id";
            using (SqlCommand cmd = new SqlCommand(sql, cnn))
            {
                cmd.Parameters.Add("@IdZr", SqlDbType.Int).Value = idZr;
                cmd.Parameters.Add("@IdNowy", SqlDbType.Int).Value = idNowy;
                // @Status is added for every table but is referenced only when tbl_Naglowek's
                // Status is replaced.
                cmd.Parameters.Add("@Status", SqlDbType.VarChar, 1000).Value = "Niewysłany";
                // Because of set nocount on, the first result set ExecuteScalar reads is the
                // SCOPE_IDENTITY() row.
                return cmd.ExecuteScalar();
            }
        }

        private void cmd_Anuluj_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.lab_Opis = new System.Windows.Forms.Label();
            this.gridEXScalane = new Janus.Windows.GridEX.GridEX();
            this.cmd_Scal = new Janus.Windows.EditControls.UIButton();
            this.cmd_Anuluj = new Janus.Windows.EditControls.UIButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXScalane)).BeginInit();
            this.SuspendLayout();
            // 
            // lab_Opis
            // 
            this.lab_Opis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lab_Opis.Location = new System.Drawing.Point(8, 8);
            this.lab_Opis.Name = "lab_Opis";
            this.lab_Opis.Size = new System.Drawing.Size(686, 20);
            // 
            // gridEXScalane
            // 
            this.gridEXScalane.AllowColumnDrag = false;
            this.gridEXScalane.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridEXScalane.ColumnAutoResize = true;
            this.gridEXScalane.GroupByBoxVisible = false;
            this.gridEXScalane.Location = new System.Drawing.Point(8, 32);
            this.gridEXScalane.Name = "gridEXScalane";
            this.gridEXScalane.Size = new System.Drawing.Size(686, 246);
            this.gridEXScalane.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
            // 
            // cmd_Scal
            // 
            this.cmd_Scal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmd_Scal.Location = new System.Drawing.Point(504, 286);
            this.cmd_Scal.Name = "cmd_Scal";
            this.cmd_Scal.Size = new System.Drawing.Size(90, 26);
            this.cmd_Scal.Text = "Scal";
            this.cmd_Scal.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.cmd_Scal.Click += new System.EventHandler(this.cmd_Scal_Click);
            // 
            // cmd_Anuluj
            // 
            this.cmd_Anuluj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmd_Anuluj.Location = new System.Drawing.Point(604, 286);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(90, 26);
            this.cmd_Anuluj.Text = "Anuluj";
            this.cmd_Anuluj.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.cmd_Anuluj.Click += new System.EventHandler(this.cmd_Anuluj_Click);
            // 
            // frm_Scalanie
            // 
            this.ClientSize = new System.Drawing.Size(702, 320);
            this.Controls.Add(this.cmd_Anuluj);
            this.Controls.Add(this.cmd_Scal);
            this.Controls.Add(this.gridEXScalane);
            this.Controls.Add(this.lab_Opis);
            this.MinimizeBox = false;
            this.Name = "frm_Scalanie";
            this.ShowInTaskbar = false;
            this.Text = "Scalanie plików JPK";
            ((System.ComponentModel.ISupportInitialize)(this.gridEXScalane)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
