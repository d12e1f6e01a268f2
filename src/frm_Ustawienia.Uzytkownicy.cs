/*
 * Manages the user accounts page of the settings form. Rows from tbl_Uzytkownicy are loaded into
 * the shared DataSet table "Uzytkownicy", which feeds both the grid and the explorer bar list. A
 * detail panel edits one user and a permissions panel shows a checkbox tree in which each node's
 * Tag holds a bit value. Edits are written to the DataRow first and then pushed by
 * ZapisUzytkownika(ref int), which sends every pending change and reloads the table. Button
 * captions ("Anuluj" versus "Lista"/"Powrót") hold the unsaved-changes state, and the
 * bUaktualnijDrzewko flag stops tree cascades while checks are set from code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data;
using Janus.Windows.GridEX;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using Janus.Windows.UI;
using Janus.Windows.EditControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace JPK
{
    public partial class frm_Ustawienia : Form
    {
        /// <summary>
        /// Users with permission bit 1 or bit 4 see every active user sorted by login, and anyone
        /// else sees only their own row. For example, Uprawnienia = 5 gives 1 + 4 = 5 &gt; 0 and
        /// lists everyone, while Uprawnienia = 2 gives 0 and lists one row.
        /// </summary>
        private void ZaladujListeUzytkownikow(bool b_SelCurrent)
        {
            string sSql = "";
            if ((DaneUsera.Uprawnienia & 1L) + (DaneUsera.Uprawnienia & 4L) > 0)
            {
                sSql = "Select * from tbl_Uzytkownicy where akt = 1 order by login";
            }
            else
            {
                sSql = "Select * from tbl_Uzytkownicy where id = " + DaneUsera.Id.ToString();
            }
            SqlDataAdapter Adapter = new SqlDataAdapter(sSql, BaseData.CurrCnnStr);
            try
            {
                // Fill adds rows to an existing table, so clearing first leaves only the freshly
                // fetched rows.
                if (Ds.Tables["Uzytkownicy"] != null) { Ds.Tables["Uzytkownicy"].Rows.Clear(); };
                Adapter.Fill(Ds, "Uzytkownicy");
                // The explorer bar is rebuilt from the same rows before the grid is rebound, so
                // both views show the same list.
                ListaUzytkownikowBarEx();
                gridEX1.DataSource = Ds.Tables["Uzytkownicy"].DefaultView;
                gridEX1.Refresh();
                Adapter.Dispose();
            }
            catch
            {
                MessageBox.Show("Podczas pobierania listy użytkowników wystąpiły błędy!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Adapter.Dispose();
            }
        }

      

        /// <summary>
        /// Only unlocks the four text fields. The save button stays off until a field change marks
        /// the data as edited.
        /// </summary>
        private void cmd_EdytujUzytkownik_Click(object sender, EventArgs e)
        {
            EnableUser(true);
        }

        /// <summary>
        /// The buttons are reset only when validation and saving both succeed. On failure the form
        /// stays in its edited state, and "Anuluj" is still offered.
        /// </summary>
        private void cmd_zapisz_uzytkownik_Click(object sender, EventArgs e)
        {
            if (!ValidacjaUzytkownika(Lab_IdUsera.Text)) return;
            if (!ZapisUzytkownika(Lab_IdUsera.Text)) return;
            cmd_zapisz_uzytkownik.Enabled = false;
            cmd_Lista_uzytkownicy.Text = "Lista";
            cmd_haslo.Enabled = true;
            cmd_uprawnienia.Enabled = true;
        }

        /// <summary>
        /// Marks the detail panel as edited, and the caption "Anuluj" is what
        /// cmd_Lista_uzytkownicy_Click later tests. Password and permission buttons need a saved
        /// user, and an empty Lab_IdUsera means a new user that is not yet stored.
        /// </summary>
        private void ZmianaDanychUzytkownika(object sender, EventArgs e)
        {
            cmd_zapisz_uzytkownik.Enabled = true;
            cmd_Lista_uzytkownicy.Text = "Anuluj";
            if (Lab_IdUsera.Text == "")
            {
                cmd_haslo.Enabled = false;
                cmd_uprawnienia.Enabled = false;
            }
            else
            {
                cmd_haslo.Enabled = true;
                cmd_uprawnienia.Enabled = true;
            }
        }

        /// <summary>
        /// An empty id becomes "0" so the Select filter stays well formed. If no row matches, the
        /// panel switches to add mode and Lab_IdUsera is cleared, which later tells
        /// ZapisUzytkownika(string) to insert.
        /// </summary>
        private void WpiszDaneUsera(string s_IdUser)
        {
            if (s_IdUser == "") s_IdUser = "0";
            DataRow[] rows = Ds.Tables["Uzytkownicy"].Select("Id = " + s_IdUser);
            if (rows.Length > 0)
            {
                Lab_UserInfo.Text = rows[0]["Nazwisko"].ToString() + "  " + rows[0]["Imie"].ToString() + " (" + rows[0]["Login"].ToString() + ")";
                txt_nazwisko.Text = rows[0]["Nazwisko"].ToString();
                txt_imie.Text = rows[0]["Imie"].ToString();
                txt_login.Text = rows[0]["Login"].ToString();
                txt_stanowisko.Text = rows[0]["Stanowisko"].ToString();
                Lab_IdUsera.Text = s_IdUser;
                cmd_haslo.Enabled = true;
                cmd_uprawnienia.Enabled = true;
            }
            else
            {
                Lab_UserInfo.Text = "Dodawanie nowego użytkownika";
                Lab_IdUsera.Text = "";
                txt_nazwisko.Text = "";
                txt_imie.Text = "";
                txt_login.Text = "";
                txt_stanowisko.Text = "";
                Lab_IdUsera.Text = "";
                cmd_haslo.Enabled = false;
                cmd_uprawnienia.Enabled = false;
            }
            rows = null;
            // The save and list buttons are reset after the fields are filled, so freshly loaded
            // data counts as unchanged.
            txt_nazwisko.Select();
            cmd_zapisz_uzytkownik.Enabled = false;
            cmd_Lista_uzytkownicy.Text = "Lista";
        }

        /// <summary>
        /// Shows the stored mask of one user as checks in the tree. If no row has that id, the
        /// panel keeps whatever it showed before.
        /// </summary>
        private void WpiszUprawnieniaUsera(string s_IdUser)
        {
            if (s_IdUser == "") s_IdUser = "0";
            DataRow[] rows = Ds.Tables["Uzytkownicy"].Select("Id = " + s_IdUser);
            if (rows.Length > 0)
            {
                Lab_UserInfoUprawnienia.Text = rows[0]["Nazwisko"].ToString() + "  " + rows[0]["Imie"].ToString() + " (" + rows[0]["Login"].ToString() + ")";
                Lab_IdUseraUprawnienia.Text = s_IdUser;
                long l_Uprawnienie = Convert.ToInt64(rows[0]["Uprawnienia"]);

                // The tree is checked from code here, so the save button is disabled afterwards to
                // mark the state as unchanged.
                UaktualnijZaznaczenieWezlowUzytkownika(l_Uprawnienie);
                Drzewko_UzytkownicyUprawnienia.ExpandAll();
                cmd_ZapiszUzytkownikUprawnienia.Enabled = false;
                cmd_uzytkownicy_powrot.Text = "Powrót";
            }
        }

        /// <summary>
        /// The flag is cleared while checks are set from the mask. Without that,
        /// Drzewko_UzytkownicyUprawnienia_AfterCheck would cascade each change and mark the panel
        /// as edited.
        /// </summary>
        private void UaktualnijZaznaczenieWezlowUzytkownika(long l_Uprawnienia)
        {
            bUaktualnijDrzewko = false;
            foreach (TreeNode TN in Drzewko_UzytkownicyUprawnienia.Nodes)
            {
                UaktualnijZaznaczenieWezlowUzytkownika(TN, l_Uprawnienia);
            }
            bUaktualnijDrzewko = true;
        }

        /// <summary>
        /// Runs the cascade after a user checks or unchecks a node. Unchecking clears every
        /// ancestor, and checking sets every descendant. Unchecking leaves descendants as they are.
        /// In a tree A &gt; B &gt; C, unchecking C clears B and A, and checking A checks B and C.
        /// </summary>
        private void UaktualnijZaznaczenieWezlowUzytkownika(TreeNode TN, bool b_State)
        {
            TreeNode TNParent = TN.Parent;
            if (TNParent != null)
            {
                if (!b_State)
                {
                    TNParent.Checked = false;
                    UaktualnijZaznaczenieWezlowUzytkownikaUp(TNParent, b_State);
                }
            }

            foreach (TreeNode TNC in TN.Nodes)
            {
                if (b_State) TNC.Checked = b_State;
                UaktualnijZaznaczenieWezlowUzytkownikaDown(TNC, b_State);
            }
        }

        /// <summary>
        /// A node is checked when its Tag shares a bit with the mask. With mask 5, Tag 4 gives 5
        /// &amp; 4 = 4 and is checked, and Tag 2 gives 0 and is unchecked. A node whose Tag
        /// converts to 0 always ends unchecked.
        /// </summary>
        private void UaktualnijZaznaczenieWezlowUzytkownika(TreeNode TN, long lUpr)
        {
            long l_Uprawnienie = Convert.ToInt64(TN.Tag);
            TN.Checked = (lUpr & l_Uprawnienie) > 0;
            foreach (TreeNode TNC in TN.Nodes)
            {
                UaktualnijZaznaczenieWezlowUzytkownika(TNC, lUpr);
            }
        }


        /// <summary>
        /// Walks up the parent chain and clears each ancestor. It acts only when the new state is
        /// unchecked.
        /// </summary>
        private void UaktualnijZaznaczenieWezlowUzytkownikaUp(TreeNode TN, bool b_State)
        {
            TreeNode TNParent = TN.Parent;
            if (TNParent != null)
            {
                if (!b_State)
                {
                    TNParent.Checked = false;
                    UaktualnijZaznaczenieWezlowUzytkownikaUp(TNParent, b_State);
                }
            }
        }

        /// <summary>
        /// Walks all descendants and checks them when the state is checked. An unchecked state only
        /// recurses and changes nothing.
        /// </summary>
        private void UaktualnijZaznaczenieWezlowUzytkownikaDown(TreeNode TN, bool b_State)
        {
            foreach (TreeNode TNC in TN.Nodes)
            {
                if (b_State) TNC.Checked = b_State;
                UaktualnijZaznaczenieWezlowUzytkownikaDown(TNC, b_State);
            }
        }

        private void EnableUser(bool enable)
        {
            txt_imie.Enabled = enable;
            txt_login.Enabled = enable;
            txt_nazwisko.Enabled = enable;
            txt_stanowisko.Enabled = enable;
        }

        /// <summary>
        /// Opens the read-only detail view for the grid's current row. The fields stay locked until
        /// the edit button is used.
        /// </summary>
        private void cmd_SzczegolUzytkownik_Click(object sender, EventArgs e)
        {
            string sIDUsera = "0";
            sIDUsera = Convert.ToString(gridEX1.GetValue("Id"));
            UstawWidocznyPanel(E_Panel.UzytkownicySzczegol);
            WpiszDaneUsera(sIDUsera);
            EnableUser(false);
        }

        /// <summary>
        /// Adding needs permission bit 1 or bit 4. Passing an empty id puts the detail panel into
        /// add mode.
        /// </summary>
        private void cmd_dodaj_Click(object sender, EventArgs e)
        {
            if ((DaneUsera.Uprawnienia & 1L) + (DaneUsera.Uprawnienia & 4L) == 0)
            {
                MessageBox.Show("Brak wymaganych uprawnień!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else
            {
                UstawWidocznyPanel(E_Panel.UzytkownicySzczegol);
                WpiszDaneUsera("");
            }
        }

        /// <summary>
        /// With the caption "Anuluj", edits are discarded by reloading the fields from the DataRow,
        /// which saving alone changes. With the caption "Lista", the grid is moved to the shown
        /// user and the list panel returns.
        /// </summary>
        private void cmd_Lista_uzytkownicy_Click(object sender, EventArgs e)
        {
            if (cmd_Lista_uzytkownicy.Text == "Anuluj")
            {
                cmd_Lista_uzytkownicy.Text = "Lista";
                cmd_zapisz_uzytkownik.Enabled = false;
                String sIDUsera = "0";
                sIDUsera = Convert.ToString(gridEX1.GetValue("Id"));
                WpiszDaneUsera(sIDUsera);
            }
            else
            {
                if (Lab_IdUsera.Text != "") ZaznaczUzytkownika(Convert.ToInt32(Lab_IdUsera.Text));
                UstawWidocznyPanel(E_Panel.Uzytkownicy);
            }
        }

        /// <summary>
        /// The cursor's screen position is converted to grid client coordinates so HitTest can tell
        /// a data row from a header or empty area. Only data rows open the detail panel.
        /// </summary>
        private void gridEX1_DoubleClick(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            string sIDUsera = "0";

            Point p = new Point();
            GetCursorPos(ref p);
            ScreenToClient(gridEX1.Handle, ref p);
            GridArea GA = gridEX1.HitTest(p.X, p.Y);
            if (GA == GridArea.Data)
            {
                sIDUsera = Convert.ToString(gridEX1.GetValue("Id"));
                UstawWidocznyPanel(E_Panel.UzytkownicySzczegol);
                WpiszDaneUsera(sIDUsera);
            }

            EnableUser(false);

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Needs permission bit 1 or bit 4, refuses the logged-in account, and asks for
        /// confirmation. The row is marked Deleted, and the save sends DeleteCommand, which only
        /// sets akt = 0. The reload filters on akt = 1, so the user then drops out of the list.
        /// </summary>
        private void cmd_usun_Click(object sender, EventArgs e)
        {
            if ((DaneUsera.Uprawnienia & 1L) + (DaneUsera.Uprawnienia & 4L) == 0)
            {
                MessageBox.Show("Brak wymaganych uprawnień!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else
            {
                if (Ds.Tables["Uzytkownicy"].Rows.Count < 1) return;
                String sIDUsera = "0";
                sIDUsera = Convert.ToString(gridEX1.GetValue("Id"));
                if (DaneUsera.Id == Convert.ToInt32(sIDUsera))
                {
                    MessageBox.Show("Usunięcie zalogowanego użytkownika nie jest możliwe!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (MessageBox.Show("Wykonanie operacji spowoduje usunięcie użytkownika, jest to operacja nieodwracalna, czy kontynuować?", "Uwaga...", MessageBoxButtons.YesNo) == DialogResult.No) return;
                Cursor.Current = Cursors.WaitCursor;
                DataRow[] rows = Ds.Tables["Uzytkownicy"].Select("Id = " + sIDUsera);
                if (rows != null)
                {
                    DataRow dr = rows[0];
                    dr.Delete();
                }
                int id;
                id = 0;
                ZapisUzytkownika(ref id);

                ListaUzytkownikowBarEx();
            }
        }

        /// <summary>
        /// Adds one explorer bar item per row, using the login as its text, image index 4 and the
        /// id string as its Tag. An exception stops filling without any message.
        /// </summary>
        private void ListaUzytkownikowBarEx()
        {
            try
            {
                ExBar.Groups["Użytkownicy"].Items.Clear();
                DataRow[] rows = Ds.Tables["Uzytkownicy"].Select();
                foreach (DataRow row in rows)
                {
                    Janus.Windows.ExplorerBar.ExplorerBarItem item = new Janus.Windows.ExplorerBar.ExplorerBarItem(Convert.ToString(row["login"]), 4);
                    item.Key = "Użytkownicy";
                    item.Tag = Convert.ToString(row["Id"]);
                    ExBar.Groups["Użytkownicy"].Items.Add(item);
                }
                ExBar.Groups["Użytkownicy"].Expanded = true;
            }
            catch { }

        }

        /// <summary>
        /// Moves the grid's current row to the row whose Id column equals the given id.
        /// </summary>
        private void ZaznaczUzytkownika(int i_ID)
        {
            GridEXColumn c = gridEX1.RootTable.Columns["Id"];
            gridEX1.Find(c, ConditionOperator.Equal, i_ID, -1, 1);
        }

        /// <summary>
        /// Permissions are opened for the user in the detail panel, taken from Lab_IdUsera, not
        /// from the grid selection.
        /// </summary>
        private void cmd_uprawnienia_Click(object sender, EventArgs e)
        {
            if ((DaneUsera.Uprawnienia & 1L) + (DaneUsera.Uprawnienia & 4L) == 0)
            {
                MessageBox.Show("Brak wymaganych uprawnień!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else
            {
                string sIDUsera = "0";
                sIDUsera = Lab_IdUsera.Text;
                UstawWidocznyPanel(E_Panel.UzytkownicyUprawnienia);
                WpiszUprawnieniaUsera(sIDUsera);
            }
        }

        /// <summary>
        /// "Anuluj" only resets the buttons and does not reload the tree checks. The stored mask is
        /// unchanged until ZapiszUprawnienia runs.
        /// </summary>
        private void cmd_uzytkownicy_powrot_Click(object sender, EventArgs e)
        {
            if (cmd_uzytkownicy_powrot.Text == "Anuluj")
            {
                cmd_uzytkownicy_powrot.Text = "Powrót";
                cmd_ZapiszUzytkownikUprawnienia.Enabled = false;
            }
            else
            {
                UstawWidocznyPanel(E_Panel.UzytkownicySzczegol);
            }
        }

        /// <summary>
        /// The id must parse and be at least 1, which means a saved user. It is handed over through
        /// BaseData.ParametrWywolania before the password window opens, so it has to be set first.
        /// </summary>
        private void cmd_haslo_Click(object sender, EventArgs e)
        {
            int i_IdUsera = 0;
            try
            {
                i_IdUsera = Convert.ToInt32(Lab_IdUsera.Text);
            }
            catch
            {
                MessageBox.Show("Zdefiniowanie hasła nie jest możliwe!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (i_IdUsera < 1)
            {
                MessageBox.Show("Hasło można definiować tylko dla zapisanych użytkowników!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            BaseData.ParametrWywolania = i_IdUsera;
            BaseData.WywolajOkno(BaseData.E_Okna.Haslo);
        }

        /// <summary>
        /// Surname, first name and login are required, checked in that order, and the first empty
        /// one gets focus. Position may be left empty.
        /// </summary>
        private bool ValidacjaUzytkownika(string s_IdUsera)
        {
            if (txt_nazwisko.Text == "")
            {
                MessageBox.Show("Nie wypełnione pole Nazwisko!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txt_nazwisko.Select();
                return false;
            }
            if (txt_imie.Text == "")
            {
                MessageBox.Show("Nie wypełnione pole Imię!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txt_imie.Select();
                return false;
            }
            if (txt_login.Text == "")
            {
                MessageBox.Show("Nie wypełnione pole Login!", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txt_login.Select();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends every pending change in the "Uzytkownicy" table through one adapter. Added rows
        /// use InsertCommand, Modified rows use UpdateCommand by Id, and Deleted rows use
        /// DeleteCommand. The select uses the same permission rule as ZaladujListeUzytkownikow, so
        /// the reload matches the list. It returns true on success and puts max(id) into i_MaxId.
        /// </summary>
        private bool ZapisUzytkownika(ref int i_MaxId)
        {
            bool ret = false;
            try
            {
                string sSql = "";
                if ((DaneUsera.Uprawnienia & 1L) + (DaneUsera.Uprawnienia & 4L) > 0)
                {
                    sSql = "Select * from tbl_Uzytkownicy where akt = 1 order by login";
                }
                else
                {
                    sSql = "Select * from tbl_Uzytkownicy where id = " + DaneUsera.Id.ToString();
                }
                SqlDataAdapter Adapter = new SqlDataAdapter(sSql, BaseData.CurrCnnStr);
                SqlConnection MyConnection = new SqlConnection(BaseData.CurrCnnStr);
                MyConnection.Open();
                // A new user gets the server's current date and a Haslo value built with
                // pwdencrypt from an empty string. The real password is set later through the
                // password window.
                SqlCommand InsertCommand = new SqlCommand("INSERT INTO tbl_Uzytkownicy(Nazwisko, Imie, Stanowisko, Login, Uprawnienia,Dataw,Haslo) VALUES (@Nazwisko, @Imie, @Stanowisko, @Login, @Uprawnienia, getdate(),convert(varbinary(256), pwdencrypt('')))", MyConnection);
                InsertCommand.Parameters.Add(new SqlParameter("@Nazwisko", SqlDbType.VarChar, 100, "Nazwisko"));
                InsertCommand.Parameters.Add(new SqlParameter("@Imie", SqlDbType.VarChar, 100, "Imie"));
                InsertCommand.Parameters.Add(new SqlParameter("@Stanowisko", SqlDbType.VarChar, 100, "Stanowisko"));
                InsertCommand.Parameters.Add(new SqlParameter("@Login", SqlDbType.VarChar, 20, "Login"));
                InsertCommand.Parameters.Add(new SqlParameter("@Uprawnienia", SqlDbType.BigInt, 8, "Uprawnienia"));
                InsertCommand.Parameters.Add(new SqlParameter("@DataW", SqlDbType.DateTime, 8, "DataW"));
                Adapter.InsertCommand = InsertCommand;
                SqlCommand UpdateCommand = new SqlCommand("UPDATE tbl_Uzytkownicy SET Nazwisko = @Nazwisko, Imie = @Imie, Stanowisko = @Stanowisko, Login = @Login, Uprawnienia = @Uprawnienia  WHERE Id = @Id;", MyConnection);
                UpdateCommand.Parameters.Add(new SqlParameter("@Nazwisko", SqlDbType.VarChar, 100, "Nazwisko"));
                UpdateCommand.Parameters.Add(new SqlParameter("@Imie", SqlDbType.VarChar, 100, "Imie"));
                UpdateCommand.Parameters.Add(new SqlParameter("@Stanowisko", SqlDbType.VarChar, 100, "Stanowisko"));
                UpdateCommand.Parameters.Add(new SqlParameter("@Login", SqlDbType.VarChar, 20, "Login"));
                UpdateCommand.Parameters.Add(new SqlParameter("@Uprawnienia", SqlDbType.BigInt, 8, "Uprawnienia"));
                UpdateCommand.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int, 4, "Id"));
                Adapter.UpdateCommand = UpdateCommand;
                SqlCommand DeleteCommand = new SqlCommand("update tbl_Uzytkownicy set akt = 0 WHERE Id = @Original_Id;", MyConnection);
                // Reads the Original row version because a Deleted row has no current values to
                // bind @Original_Id from.
                DeleteCommand.Parameters.Add(new SqlParameter("@Original_Id", SqlDbType.Int, 4, ParameterDirection.Input, false, (Byte)0, (Byte)0, "Id", DataRowVersion.Original, null));
                Adapter.DeleteCommand = DeleteCommand;
                Adapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] { new System.Data.Common.DataTableMapping("Table", "tbl_Uzytkownicy", new System.Data.Common.DataColumnMapping[] { new System.Data.Common.DataColumnMapping("Id", "Id"), new System.Data.Common.DataColumnMapping("Nazwisko", "Nazwisko"), new System.Data.Common.DataColumnMapping("Imie", "Imie"), new System.Data.Common.DataColumnMapping("Stanowisko", "Stanowisko"), new System.Data.Common.DataColumnMapping("Login", "Login"), new System.Data.Common.DataColumnMapping("Uprawnienia", "Uprawnienia"), new System.Data.Common.DataColumnMapping("UserW", "UserW"), new System.Data.Common.DataColumnMapping("DataW", "DataW"), new System.Data.Common.DataColumnMapping("Haslo", "Haslo") }) });
                // Update runs before the reload. Clearing and refilling afterwards makes the table
                // mirror the database, including ids the server gave to inserted rows.
                Adapter.Update(Ds, "Uzytkownicy");
                if (Ds.Tables["Uzytkownicy"] != null) { Ds.Tables["Uzytkownicy"].Rows.Clear(); };
                Adapter.Fill(Ds, "Uzytkownicy");
                // The highest id is returned to callers, which treat it as the id of the user just
                // inserted.
                SqlCommand ScalarCommand = new SqlCommand("select max(id) from tbl_uzytkownicy", MyConnection);
                object result = ScalarCommand.ExecuteScalar();
                i_MaxId = Convert.ToInt32(result);
                ScalarCommand.Dispose();
                InsertCommand.Dispose();
                UpdateCommand.Dispose();
                DeleteCommand.Dispose();
                MyConnection.Close();
                MyConnection.Dispose();
                Adapter.Dispose();
                ret = true;
                ListaUzytkownikowBarEx();
            }
            catch (Exception e1)
            {
                // A failure shows the message and returns false, so callers keep their edited
                // state.
                MessageBox.Show(e1.Message);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return ret;
        }

        /// <summary>
        /// Writes the summed mask and an empty TypyDokumentow into the user's row, then saves
        /// through the shared adapter path.
        /// </summary>
        private void ZapiszUprawnienia()
        {
            Cursor.Current = Cursors.WaitCursor;
            
            DataRow[] rows = Ds.Tables["Uzytkownicy"].Select("Id = " + Lab_IdUseraUprawnienia.Text);
            if (rows.Length > 0)
            {
                DataRow dr = rows[0];
                long l_Uprawnienia = WyliczUprawnienie();
                dr["Uprawnienia"] = l_Uprawnienia;
                dr["TypyDokumentow"] = "";
                dr = null;
            }
            rows = null;
            int id;
            id = 0;
            if (!ZapisUzytkownika(ref id))
            {
                Cursor.Current = Cursors.Default;
                return;
            }

            // When the logged-in user changes their own permissions, the in-memory mask is updated
            // too. Checks such as cmd_dodaj_Click then use the new value at once.
            if (DaneUsera.Id == Convert.ToInt32(Lab_IdUseraUprawnienia.Text))
            {
                DaneUsera.Uprawnienia = WyliczUprawnienie();
            }

            cmd_ZapiszUzytkownikUprawnienia.Enabled = false;
            cmd_uzytkownicy_powrot.Text = "Powrót";
        }

        private void cmd_ZapiszUzytkownikUprawnienia_Click(object sender, EventArgs e)
        {
            ZapiszUprawnienia();
        }

        /// <summary>
        /// Adds together the Tag values of all checked nodes at any depth. With checked nodes
        /// tagged 1 and 4 the result is 5, which WpiszUprawnieniaUsera later turns back into the
        /// same checks.
        /// </summary>
        private long WyliczUprawnienie()
        {
            long ret = 0;

            foreach (TreeNode TN in Drzewko_UzytkownicyUprawnienia.Nodes)
            {
                ret = WyliczUprawnienie(TN, ret);
            }

            return ret;
        }

        /// <summary>
        /// Only positive tags count, so nodes tagged 0, such as group headers, add nothing even
        /// when checked.
        /// </summary>
        private long WyliczUprawnienie(TreeNode TN, long ret)
        {
            if (Convert.ToInt64(TN.Tag) > 0)
                if (TN.Checked) ret = ret + Convert.ToInt64(TN.Tag);

            foreach (TreeNode TNC in TN.Nodes)
            {
                ret = WyliczUprawnienie(TNC, ret);
            }
            return ret;
        }

        /// <summary>
        /// Ignored while the tree is being filled from a mask. Otherwise it cascades the change and
        /// marks the permissions as unsaved.
        /// </summary>
        private void Drzewko_UzytkownicyUprawnienia_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (!bUaktualnijDrzewko) return;
            UaktualnijZaznaczenieWezlowUzytkownika(e.Node, e.Node.Checked);
            cmd_ZapiszUzytkownikUprawnienia.Enabled = true;
            cmd_uzytkownicy_powrot.Text = "Anuluj";
        }

        /// <summary>
        /// An empty id inserts a new row with mask 0 and then takes the returned max id as its id.
        /// Any other id copies the fields into the existing row. Both paths save through
        /// ZapisUzytkownika(ref int).
        /// </summary>
        private bool ZapisUzytkownika(string s_IdUsera)
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                if (s_IdUsera == "")
                {
                    DataRow drw = Ds.Tables["Uzytkownicy"].NewRow();
                    drw["Nazwisko"] = txt_nazwisko.Text;
                    drw["Imie"] = txt_imie.Text;
                    drw["Login"] = txt_login.Text;
                    drw["Stanowisko"] = txt_stanowisko.Text;
                    drw["TypyDokumentow"] = "";
                    drw["Uprawnienia"] = 0;
                    Ds.Tables["Uzytkownicy"].Rows.Add(drw);
                    drw = null;
                    int i_MaxId;
                    i_MaxId = 0;
                    if (ZapisUzytkownika(ref i_MaxId))
                    {
                        Lab_UserInfo.Text = txt_nazwisko.Text + "  " + txt_imie.Text + " (" + txt_login.Text + ")";
                        // The new id is stored so the password and permission buttons, and later
                        // saves, work on the inserted user.
                        Lab_IdUsera.Text = i_MaxId.ToString();
                        ZaznaczUzytkownika(i_MaxId);
                    }
                    else
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }
                }
                else
                {
                    DataRow[] rows = Ds.Tables["Uzytkownicy"].Select("Id = " + s_IdUsera);
                    if (rows.Length > 0)
                    {
                        DataRow dr = rows[0];
                        dr["Nazwisko"] = txt_nazwisko.Text;
                        dr["Imie"] = txt_imie.Text;
                        dr["Login"] = txt_login.Text;
                        dr["Stanowisko"] = txt_stanowisko.Text;
                        dr = null;
                    }
                    rows = null;
                    int id;
                    id = 0;
                    if (!ZapisUzytkownika(ref id))
                    {
                        Cursor.Current = Cursors.Default;
                        return false;
                    }

                    Lab_UserInfo.Text = txt_nazwisko.Text + "  " + txt_imie.Text + " (" + txt_login.Text + ")";
                    // Editing one's own account also refreshes the logged-in user's cached name,
                    // position and login.
                    if (DaneUsera.Id == Convert.ToInt32(s_IdUsera))
                    {
                        DaneUsera.Imie = txt_imie.Text;
                        DaneUsera.Nazwisko = txt_nazwisko.Text;
                        DaneUsera.Stanowisko = txt_stanowisko.Text;
                        DaneUsera.Login = txt_login.Text;
                    }
                }
                ListaUzytkownikowBarEx();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            return true;
        }



        /// <summary>
        /// Opens the default mail client with the link text as the recipient.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkLabel UILL = (LinkLabel)sender;
            ProcessStartInfo sInfo = new ProcessStartInfo("mailto:" + UILL.Text);
            sInfo.UseShellExecute = true;
            sInfo.Verb = "open";

            Process.Start(sInfo);
        }

        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LinkLabel UILL = (LinkLabel)sender;
            ProcessStartInfo sInfo = new ProcessStartInfo("http://" + UILL.Text);
            sInfo.UseShellExecute = true;
            sInfo.Verb = "open";
            Process.Start(sInfo);
        }

        /// <summary>
        /// Keeps the splitter from moving left of 210 pixels; any smaller position is raised to
        /// 210.
        /// </summary>
        private void splitter1_SplitterMoving(object sender, SplitterEventArgs e)
        {
            int i_pos = e.SplitX;
            if (i_pos < 210) e.SplitX = 210;
        }

        /// <summary>
        /// Setting Handled to true drops the key, so the text box accepts only what TylkoLiczba
        /// allows.
        /// </summary>
        private void txt_TylkoLiczby_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = TylkoLiczba(e.KeyChar);
        }

        /// <summary>
        /// Returns true (block) for anything other than the digits 0 to 9 (codes 48 to 57) and
        /// backspace (code 8). For example, 'a' (97) is blocked and '5' (53) passes.
        /// </summary>
        private bool TylkoLiczba(char cZnak)
        {
            int i_Znak = Convert.ToInt16(cZnak);

            if (i_Znak < 48 || i_Znak > 57)
                if (i_Znak != 8)
                    return true;
                else
                    return false;
            else
                return false;

        }

        private void cmd_PolitykaHasel_Click(object sender, EventArgs e)
        {
            BaseData.WywolajOkno(BaseData.E_Okna.PolitykaHasel);
        }

        /// <summary>
        /// Lets the user pick a .pem certificate file and puts its full path into the certificate
        /// field.
        /// </summary>
        private void cmd_CertyfikatMF_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Pliki pem|*.pem";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                txt_CertyfikatMF.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// The company data is reloaded after the licence window, so changes made there show on
        /// this form.
        /// </summary>
        private void cmd_ZmienDaneLicencji_Click(object sender, EventArgs e)
        {
            BaseData.WywolajOkno(BaseData.E_Okna.ZmianaLicencji,true);
            WpiszDaneFirmy();
        }
        /// <summary>
        /// Shows a balloon tip on the gateway combo warning that the production gateway is always
        /// chosen at program start.
        /// </summary>
        private void cmb_BramkaMF_MouseHover(object sender, EventArgs e)
        {

            ToolTip t = new ToolTip();
            t.ToolTipTitle = "Uwaga";
            t.UseFading = true;
            t.UseAnimation = true;
            t.IsBalloon = true;
            t.ShowAlways = true;
            t.AutoPopDelay = 5000;
            t.InitialDelay = 100;
            t.ReshowDelay = 0;
            t.SetToolTip(this.cmb_BramkaMF, "Przy uruchamianiu programu, zawsze jest ustawiana bramka produkcyjna");

        }

        /// <summary>
        /// Choosing a gateway points the certificate field at the matching .pem file in the program
        /// directory. Any other text leaves the field unchanged.
        /// </summary>
        private void cmb_BramkaMF_SelectedItemChanged(object sender, EventArgs e)
        {
            if (cmb_BramkaMF.Text == "Produkcyjna")
            {
                txt_CertyfikatMF.Text = AppDomain.CurrentDomain.BaseDirectory + "produkcyjny.pem";
            }
            if (cmb_BramkaMF.Text == "Testowa")
            {
                txt_CertyfikatMF.Text = AppDomain.CurrentDomain.BaseDirectory + "testowy.pem";
            }

        }

       
        private void uiButton5_Click(object sender, EventArgs e)
        {
           


        }
    }
}
