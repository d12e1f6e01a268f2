/*
 * Handles input on the document list grid and three other grids, a folder tree backed by
 * tbl_Foldery, and a spreadsheet import for the current JPK type. Rows in gridEXLista are checked
 * by clicks and keys, opened by double-click, and dragged onto tree nodes. A drop writes the
 * node's Tag into each row's IdFolderu in tbl_Naglowek. WybranyWezel is the shared state: the tree
 * click handlers set it, and the folder menu handlers and reload queries read it to filter the
 * grid by idFolderu. The import asks for sender and recipient data, then a file, runs the reader
 * for tp_TypJPK, saves, and refills the grid.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using System.Net.NetworkInformation;
using System.CodeDom;

namespace JPK
{
    public partial class frm_Lista : Form
    {

        /// <summary>
        /// Left clicks update row checks. With Shift held, the check state is made to match the
        /// selection: every selected row becomes checked and every other row unchecked. Without
        /// Shift, each selected item flips its own check. Any exception is swallowed by the empty
        /// catch.
        /// </summary>
        private void gridEXLista_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if ((Control.ModifierKeys & Keys.Shift) != 0)
                {
                    // With no current row this line throws, and the empty catch ends the handler
                    // without changing any checks.
                    string d = gridEXLista.CurrentRow.Cells["id"].Value.ToString();
                    foreach (GridEXRow dr in gridEXLista.GetRows())
                    {
                        if (dr.Selected)
                        {
                            dr.Cells.Row.IsChecked = true;
                        }
                        else
                        {
                            dr.Cells.Row.IsChecked = false;
                        }                   
                    }
                }
                else
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        foreach (GridEXSelectedItem item in gridEXLista.SelectedItems)
                        {
                            // The hit test is repeated for every selected item, so a click on the
                            // filter row leaves all checks unchanged.
                            if (gridEXLista.HitTest(e.X, e.Y) != GridArea.FilterRow)
                            {
                                // Each row flips on its own and is not set to a shared state: if
                                // selected row A was checked and B was not, after the click A is
                                // unchecked and B is checked.
                                if (item.GetRow().IsChecked)
                                {
                                    item.GetRow().IsChecked = false;
                                }
                                else
                                {
                                    item.GetRow().IsChecked = true;
                                }                               
                            }
                        }

                    }
                }

                if (e.Button == MouseButtons.Right)
                {
                }
            }
            catch { }
        }

        private void gridEXLista_KeyUp(object sender, KeyEventArgs e)
        {
         
        }

        private void gridEXLista_KeyDown(object sender, KeyEventArgs e)
        {

            // Ctrl with any key toggles the current row's check; an empty grid has no current
            // row, so nothing is toggled.
            if ((Control.ModifierKeys & Keys.Control) != 0 && gridEXLista.CurrentRow != null)
            {
                if (gridEXLista.CurrentRow.IsChecked)
                {
                    gridEXLista.CurrentRow.IsChecked = false;
                }
                else
                {
                    gridEXLista.CurrentRow.IsChecked = true;
                }
            }
            // The Delete key is handled whether or not Ctrl is held and runs mnu_Usun's click
            // handler, so keyboard and menu deletion go through the same code.
            if (e.KeyCode == Keys.Delete)
            {
                   mnu_Usun.PerformClick();
            }
        
        }

        private void gridEXZakup_KeyDown(object sender, KeyEventArgs e)
        {

            // Same Ctrl toggle as gridEXLista_KeyDown, but without the Delete shortcut.
            if ((Control.ModifierKeys & Keys.Control) != 0 && gridEXZakup.CurrentRow != null)
            {
                if (gridEXZakup.CurrentRow.IsChecked)
                {
                    gridEXZakup.CurrentRow.IsChecked = false;
                }
                else
                {
                    gridEXZakup.CurrentRow.IsChecked = true;
                }
            }
        }

        private void gridEXSprzedaz_KeyDown(object sender, KeyEventArgs e)
        {
            if ((Control.ModifierKeys & Keys.Control) != 0 && gridEXSprzedaz.CurrentRow != null)
            {
                if (gridEXSprzedaz.CurrentRow.IsChecked)
                {
                    gridEXSprzedaz.CurrentRow.IsChecked = false;
                }
                else
                {
                    // Only the checking direction is guarded; if setting IsChecked throws, the row
                    // simply stays unchecked.
                    try { gridEXSprzedaz.CurrentRow.IsChecked = true; } catch { }
                }
            }
        }

        private void cmd_Lista_uzytkownicy_Click(object sender, EventArgs e)
        {

            // Only resizes the columns of all five grids to fit their contents; no data is
            // reloaded.
            gridEXNaglowek.AutoSizeColumns();
            gridEXPodmiot.AutoSizeColumns();
            gridEXSprzedaz.AutoSizeColumns();
            gridEXZakup.AutoSizeColumns();
            gridEXLista.AutoSizeColumns();

        }

        private void gridEXLista_RowDrag(object sender, RowDragEventArgs e)
        {
            GridEXRow gx = gridEXLista.CurrentRow;
        }

        private void treeViewFoldery_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag over the tree is offered the Copy effect, whatever it carries, so the
            // drop always reaches treeViewFoldery_DragDrop.
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Steps run in this order: a click on a cell in the "Sciezka" column opens that path and
        /// leaves the handler. Then a double-click loads details. Then a left press starts a drag
        /// of the checked rows and updates checks. Finally a right press on a cell opens the header
        /// context menu.
        /// </summary>
        private void gridEXLista_MouseDown(object sender, MouseEventArgs e)
        {

            GridEXSelectedItemCollection selectedItems = gridEXLista.SelectedItems;

            foreach (GridEXSelectedItem item in selectedItems)
            {
                var test = Convert.ToString(item.GetRow().Cells["Id"].Value);

                if (gridEXLista.HitTest(e.X, e.Y) == GridArea.Cell)
                {
                    try
                    {
                        // Process.Start on the cell text hands it to the shell, which opens it
                        // with its default handler. The return means a click in this column never
                        // starts a drag or changes checks. If the start fails, the exception is
                        // swallowed and the rest of the handler runs.
                        if (gridEXLista.CurrentColumn?.Caption == "Sciezka")
                        {
                            Process.Start(item.GetRow().Cells["Sciezka"].Text);
                            return;
                        }
                    }
                    catch { }
                }

            }

            // On a double press the Id of the last item in the selection wins. With nothing
            // selected "0" is passed. gridEXLista_DoubleClick follows the same rule.
            if (e.Clicks >= 2)
            {
                GridEXSelectedItemCollection selectedItems3 = gridEXLista.SelectedItems;
                string idItemu = "0";

                foreach (GridEXSelectedItem item in selectedItems3)
                {
                    idItemu = Convert.ToString(item.GetRow().Cells["Id"].Value);
                }

                ZaladujSzczegoły(idItemu);
            }

            if (e.Button == MouseButtons.Left)
            {

                if (gridEXLista.SelectedItems.Count > 0)
                {
                    if (gridEXLista.HitTest(e.X, e.Y) != GridArea.FilterRow)
                    {

                        // The payload is the checked rows, not the selected ones;
                        // treeViewFoldery_DragDrop reads it back as GridEXRow[]. DoDragDrop does
                        // not return until the drag ends, so the check updates below run only
                        // after the drop or cancel.
                        DoDragDrop(gridEXLista.GetCheckedRows(), DragDropEffects.Copy);
                    }
                }

                try
                {
                    // Same Shift/toggle logic as gridEXLista_MouseClick; a missing current row
                    // throws here and is caught below.
                    if ((Control.ModifierKeys & Keys.Shift) != 0)
                    {
                        string d = gridEXLista.CurrentRow.Cells["id"].Value.ToString();
                        foreach (GridEXRow dr in gridEXLista.GetRows())
                        {
                            if (dr.Selected)
                            {
                                dr.Cells.Row.IsChecked = true;
                            }
                            else
                            {
                                dr.Cells.Row.IsChecked = false;
                            }

                         
                        }
                    }
                    else
                    {
                        foreach (GridEXSelectedItem item in gridEXLista.SelectedItems)
                        {
                            if (gridEXLista.HitTest(e.X, e.Y) != GridArea.FilterRow)
                            {
                                if (item.GetRow().IsChecked)
                                {
                                    item.GetRow().IsChecked = false;
                                  
                                }
                                else
                                {
                                    item.GetRow().IsChecked = true;
                                }
                            }
                        }
                    }
                }
                catch { }
              
            }
            if (e.Button == MouseButtons.Right)
            {
                // The header context menu opens only over data cells, at the pointer position.
                if (gridEXLista.HitTest(e.X, e.Y) == GridArea.Cell)
                {
                    mnu_Naglowek.Show(gridEXLista, e.Location);
                }
            }
        }

        /// <summary>
        /// Moves the dropped rows into the folder under the pointer, then reloads the grid for
        /// WybranyWezel, which is the folder being viewed and not the drop target. Example: while
        /// viewing folder 5, dropping rows on folder 7 sets their IdFolderu to 7, and the reload
        /// for idFolderu = '5' no longer lists them.
        /// </summary>
        private void treeViewFoldery_DragDrop(object sender, DragEventArgs e)
        {
            GridEXRow[] myDropNode =
                (GridEXRow[])(e.Data.GetData
                (typeof(GridEXRow[])));

            string test = "";
            Point targetPoint = treeViewFoldery.PointToClient(new Point(e.X, e.Y));
            // GetNodeAt returns null when the drop lands on empty space below the nodes; such a
            // drop changes nothing.
            TreeNode targetNode = treeViewFoldery.GetNodeAt(targetPoint.X, targetPoint.Y);
            if (targetNode == null)
            {
                return;
            }

            foreach (GridEXRow item in myDropNode)
            {
                // Tag holds the folder id stored by WypelnijDrzewko; a null Tag becomes an empty
                // value between the quotes.
                BaseData.WstawWartosc("Update tbl_Naglowek set IdFolderu = '" + targetNode.Tag?.ToString() + "' where id= " + item.Cells["id"].Value.ToString());
            }

            DataTable DtTemp = BaseData.DajTabele("Select * from tbl_Naglowek where idFolderu ='" + WybranyWezel.Tag?.ToString() + "'", "Foldery");

            // An empty result unbinds the grid instead of binding an empty table; the same pattern
            // is used in treeViewFoldery_MouseClick and menuitem_UsunZKatalogu_Click.
            if (DtTemp.Rows.Count == 0)
            {
                gridEXLista.DataMember = null;
                gridEXLista.DataSource = null;
                gridEXLista.Refresh();
            }
            else
            {
                gridEXLista.DataMember = "Foldery";
                gridEXLista.DataSource = DtTemp;
                gridEXLista.Refresh();
            }
        }

        private void treeViewFoldery_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Dragging a tree node starts a Move drag whose data is the TreeNode itself.
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void gridEXLista_DragDrop(object sender, DragEventArgs e)
        {
        }


        /// <summary>
        /// Every click, with any button, reloads gridEXLista with the headers of the selected
        /// folder; a right click also opens the folder menu. A click on empty space keeps the
        /// previous WybranyWezel. If no folder was ever chosen, WybranyWezel is null and reading
        /// its Tag throws.
        /// </summary>
        private void treeViewFoldery_MouseClick(object sender, MouseEventArgs e)
        {
            WybranyWezel = treeViewFoldery.GetNodeAt(e.X, e.Y) ?? WybranyWezel; // pod Mono MouseClick przychodzi przed NodeMouseClick

            if (e.Button == MouseButtons.Right)
            {
                mnu_katalogi.Show(treeViewFoldery, e.Location);
                mnu_katalogi.Visible = true;

            }

            string idNodu = WybranyWezel.Tag.ToString();
            DataTable DtTemp = BaseData.DajTabele("Select * from tbl_Naglowek where idFolderu ='" + idNodu + "'", "Foldery");

            if (DtTemp.Rows.Count == 0)
            {
                gridEXLista.DataMember = null;
                gridEXLista.DataSource = null;
                gridEXLista.Refresh();
            }
            else
            {
                gridEXLista.DataMember = "Foldery";
                gridEXLista.DataSource = DtTemp;
                gridEXLista.Refresh();
            }

        }

       

        private void dodajToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // WybranyWezel must be set; its Tag becomes the parent id of the new folder, written
            // into the statement without quotes.
            string idNodu = WybranyWezel.Tag.ToString();
            frm_DodawanieKatalogu dodawanieKatalogu = new frm_DodawanieKatalogu();
            DialogResult dr = dodawanieKatalogu.ShowDialog();

            // Only Cancel aborts; any other dialog result inserts the folder.
            if (dr == DialogResult.Cancel)
            {
                return;
            }

            // The name comes from the static frm_DodawanieKatalogu.Katalog, with single quotes
            // doubled so that a name like a'b is stored as typed. The tree is then rebuilt to show
            // the new node.
            BaseData.WstawWartosc("Insert into tbl_Foldery (Nazwa, IdNadrzednego) values('" + frm_DodawanieKatalogu.Katalog?.Replace("'", "''") + "'," + idNodu + ")");
            WypelnijDrzewko();

        }

        private void usuńToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
            string idNodu = WybranyWezel.Tag.ToString();
            // The query counts the direct children of the folder; the result comes back as text
            // and is compared with "0".
            string dodatkowePytanie = BaseData.DajWartosc("Select count(id) from tbl_Foldery where IdNadrzednego = '" + idNodu + "'");
            if (dodatkowePytanie != "0")
            {

                if (MessageBox.Show("Pozycja zawiera podfoldery, zostaną one usunięte. Czy kontynuować?", "Usuwanie...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {

                    BaseData.WstawWartosc("Delete from tbl_Foldery where id =" + idNodu + "and nazwa <> 'Katalogi'");
                    // The recursion walks the nodes loaded in the TreeView, not the table, so only
                    // descendants that WypelnijDrzewko put into the tree are deleted.
                    UsunWszystkieWezlyPodrzedne(WybranyWezel);
                }
                else { return; }
            }
            // Runs for folders without children and again after a confirmed deletion. The WHERE
            // clause never deletes a folder named 'Katalogi'. The tree is rebuilt afterwards, so
            // removed nodes disappear from the view.
            BaseData.WstawWartosc("Delete from tbl_Foldery where id =" + idNodu + "and nazwa <> 'Katalogi'");

            WypelnijDrzewko();
        }

        /// <summary>
        /// Rebuilds the folder tree from scratch. The recursive query returns every folder with its
        /// depth HLevel, roots (IdNadrzednego NULL) at level 0. Each level-0 row becomes a root
        /// node, and nested loops over all rows attach children up to four levels below a root, so
        /// deeper folders are not shown. Each node's Tag holds its id, which the handlers above
        /// read as the folder key.
        /// </summary>
        public void WypelnijDrzewko()
        {
            // OrderByField is the root's id followed by each descendant's parent id, each padded
            // with five leading underscores; for example root 7 gives "_____7" and its child gives
            // "_____7_____7". The returned Nazwa carries one "----" per level, and the tree uses
            // it only for roots.
            const string SQL = @" ;WITH Katalogi AS ( SELECT id, IdNadrzednego, Nazwa, 0 AS HLevel, CAST(RIGHT(REPLICATE('_', 5) + CONVERT(VARCHAR(20), Id), 20) AS VARCHAR(MAX)) AS OrderByField FROM tbl_Foldery WHERE IdNadrzednego IS NULL UNION ALL SELECT C.Id, C.IdNadrzednego, C.Nazwa, (K.HLevel + 1) AS HLevel, K.OrderByField + CAST(RIGHT(REPLICATE('_', 5) + CONVERT(VARCHAR(20), C.IdNadrzednego), 20) AS VARCHAR(MAX)) AS OrderByField FROM tbl_Foldery C INNER JOIN Katalogi K ON K.Id = C.IdNadrzednego WHERE C.IdNadrzednego Is NOT NULL ) SELECT id , IdNadrzednego , HLevel , (REPLICATE('----', HLevel) + Nazwa) AS Nazwa FROM Katalogi ORDER BY OrderByField; ";
            var id = "";
            var IdNadrzednego = "";
            var Nazwa = "";
            var HLevel = "";
            treeViewFoldery.Nodes.Clear();

            DataTable dtliczby = BaseData.DajTabele(SQL, "FolderyPoziomy");

            foreach (DataRow drFolderyPoziomy0 in dtliczby.Rows)
            {
                id = drFolderyPoziomy0["id"].ToString();
                IdNadrzednego = drFolderyPoziomy0["idNadrzednego"].ToString();
                Nazwa = drFolderyPoziomy0["Nazwa"].ToString();
                HLevel = drFolderyPoziomy0["HLevel"].ToString();

                if (HLevel == "0")
                {
                    TreeNode ParentNode_Level_0 = treeViewFoldery.Nodes.Add(drFolderyPoziomy0["Nazwa"].ToString());
                    // Tag keeps the raw id object from the DataRow; consumers call ToString on it.
                    ParentNode_Level_0.Tag = drFolderyPoziomy0["id"];

                    foreach (DataRow drFolderyPoziomy1 in dtliczby.Rows)
                    {
                        // Ids are compared as strings. A root's IdNadrzednego is DBNull and
                        // becomes "", so it never matches any real id.
                        if (drFolderyPoziomy0["Id"].ToString() == drFolderyPoziomy1["IdNadrzednego"].ToString())
                        {
                            // The child node's text is read again from tbl_Foldery, which returns
                            // the bare name without the "----" prefix that the query's Nazwa
                            // column has at this level.
                            TreeNode ParentNode_Level_1 = ParentNode_Level_0.Nodes.Add(BaseData.DajWartosc("Select nazwa from tbl_Foldery where idNadrzednego = " + drFolderyPoziomy0["Id"].ToString() + "and id = " + drFolderyPoziomy1["id"].ToString()));
                            ParentNode_Level_1.Tag = drFolderyPoziomy1["id"];
                            foreach (DataRow drFolderyPoziomy2 in dtliczby.Rows)
                            {
                                if (drFolderyPoziomy1["Id"].ToString() == drFolderyPoziomy2["IdNadrzednego"].ToString())
                                {
                                    TreeNode ParentNode_Level_2 = ParentNode_Level_1.Nodes.Add(BaseData.DajWartosc("Select nazwa from tbl_Foldery where idNadrzednego = " + drFolderyPoziomy1["Id"].ToString() + "and id = " + drFolderyPoziomy2["id"].ToString()));
                                    ParentNode_Level_2.Tag = drFolderyPoziomy2["id"];
                                    foreach (DataRow drFolderyPoziomy3 in dtliczby.Rows)
                                    {
                                        if (drFolderyPoziomy2["Id"].ToString() == drFolderyPoziomy3["IdNadrzednego"].ToString())
                                        {
                                            TreeNode ParentNode_Level_3 = ParentNode_Level_2.Nodes.Add(BaseData.DajWartosc("Select nazwa from tbl_Foldery where idNadrzednego = " + drFolderyPoziomy2["Id"].ToString() + "and id = " + drFolderyPoziomy3["id"].ToString()));
                                            ParentNode_Level_3.Tag = drFolderyPoziomy3["id"];
                                            foreach (DataRow drFolderyPoziomy4 in dtliczby.Rows)
                                            {
                                                if (drFolderyPoziomy3["Id"].ToString() == drFolderyPoziomy4["IdNadrzednego"].ToString())
                                                {
                                                    TreeNode ParentNode_Level_4 = ParentNode_Level_3.Nodes.Add(BaseData.DajWartosc("Select nazwa from tbl_Foldery where idNadrzednego = " + drFolderyPoziomy3["Id"].ToString() + "and id = " + drFolderyPoziomy4["id"].ToString()));
                                                    ParentNode_Level_4.Tag = drFolderyPoziomy4["id"];

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // Drops are enabled after each rebuild so grid rows can be dragged onto nodes, and
            // every level is expanded.
            treeViewFoldery.AllowDrop = true;
            treeViewFoldery.ExpandAll();

         }

        private void treeViewFoldery_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        private void treeViewFoldery_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Keeps WybranyWezel on the clicked node; treeViewFoldery_MouseClick also looks the
            // node up itself, because the event order can differ, as its comment notes.
            WybranyWezel = e.Node;

        }

        private void gridEXLista_MouseMove(object sender, MouseEventArgs e)
        {

           
               
           
        }

        /// <summary>
        /// Removes the checked rows from their folder by setting idFolderu to NULL, then reloads
        /// the grid for the current folder, where those rows no longer appear. Nothing happens when
        /// no folder is selected.
        /// </summary>
        private void menuitem_UsunZKatalogu_Click(object sender, EventArgs e)
        {
            if (WybranyWezel != null)
            {
                foreach (GridEXRow dodawanaGrupa in gridEXLista.GetCheckedRows())
                {
                    // Only record rows are updated; rows of any other RowType are skipped.
                    if (dodawanaGrupa.RowType == RowType.Record)
                    {
                        BaseData.WstawWartosc("Update tbl_Naglowek set idFolderu = NULL where id =" + dodawanaGrupa.Cells["Id"].Value?.ToString());
                    }
                }

                DataTable DtTemp = BaseData.DajTabele("Select * from tbl_Naglowek where idFolderu ='" + WybranyWezel.Tag?.ToString() + "'", "Foldery");

                if (DtTemp.Rows.Count == 0)
                {
                    gridEXLista.DataMember = null;
                    gridEXLista.DataSource = null;
                    gridEXLista.Refresh();
                }
                else
                {
                    gridEXLista.DataMember = "Foldery";
                    gridEXLista.DataSource = DtTemp;
                    gridEXLista.Refresh();
                }

            }
        }

        /// <summary>
        /// Deletes every descendant of the given node from tbl_Foldery, children before their
        /// parent, and leaves the node itself alone. Folders named 'Katalogi' are excluded by the
        /// condition. The TreeView nodes are not removed here; the caller rebuilds the tree.
        /// </summary>
        public void UsunWszystkieWezlyPodrzedne(TreeNode oParentNode)
        {
            foreach (TreeNode oSubNode in oParentNode.Nodes)
            {

                UsunWszystkieWezlyPodrzedne(oSubNode);
                BaseData.UsunWiersz("tbl_Foldery", "id= '" + oSubNode.Tag?.ToString() + "'and nazwa <> 'Katalogi'");
            }
            
        }

        private void gridEXLista_DoubleClick(object sender, EventArgs e)
        {
            // Loads details for the last selected row's Id, or "0" if no row is selected.
            GridEXSelectedItemCollection selectedItems3 = gridEXLista.SelectedItems;
            string idItemu = "0";

            foreach (GridEXSelectedItem item in selectedItems3)
            {
                idItemu = Convert.ToString(item.GetRow().Cells["Id"].Value);
            }

            ZaladujSzczegoły(idItemu);
        }

        /// <summary>
        /// Runs the spreadsheet import. First the data dialog is shown, seeded with the sender and
        /// recipient from the ini file and given PobierzDaneDoImportuXML as a callback. Then a file
        /// is picked and Naglowek.Sciezka is set, and the validation window is opened and reset.
        /// The reader for tp_TypJPK is run; if it returns true the sheet is saved by the matching
        /// routine and the grid is refilled. For a type with no reader listed here the flag stays
        /// false and the error message is shown.
        /// </summary>
        private void mnu_wczytajExcelStandard(object sender, EventArgs e)
        {
            string nadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
            string odbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

            DelegatImportZXml funkcja = PobierzDaneDoImportuXML;
            frm_DaneDoImportuZXML ff = new frm_DaneDoImportuZXML(funkcja, nadawca, odbiorca);
            ff.ShowDialog();

   

            // Only Cancel stops the import; any other result continues to the file choice.
            if (ff.DialogResult == DialogResult.Cancel)
            {
                return;

            }

            OpenFileDialog fd = new OpenFileDialog();

            fd.Title = "Wskaż plik do importu";
            fd.Filter = "Pliki MS Excel (*.xls)|*.xls|Pliki MS Excel (*.xlsx)|*.xlsx|Wszystkie pliki (*.*)|*.*";
            // FilterIndex is 1-based, so 2 preselects the *.xlsx filter.
            fd.FilterIndex = 2;
            fd.ShowDialog();
            // The dialog's return value is not checked; a cancelled dialog leaves FileName empty,
            // which ends the import here.
            if (fd.FileName == "")
            {
                fd.Dispose();
                fd = null;
                return;
            }

            Naglowek.Sciezka = fd.FileName;

            BaseData.WywolajOkno(BaseData.E_Okna.WalidacjaXML);
            frm_Walidacja fw = (frm_Walidacja)BaseData.DajOkno(BaseData.E_Okna.WalidacjaXML);
            fw.Zeruj();

            try
            {

                fw.LabelWczytywanieVisible(true);
                ZaladujGUS();

                // Each reader returns true when loading should go on to saving; for any other type
                // the flag stays false.
                bool wynikKtorkoNieKontynuujWczytania = false;

                if (tp_TypJPK == TypyJPK.JPK_VAT)
                {
                    wynikKtorkoNieKontynuujWczytania = PrzepiszDaneZExcelaStandard_JPK_VAT(fd.FileName);
                }

                if (tp_TypJPK == TypyJPK.JPK_FA)
                {
                    wynikKtorkoNieKontynuujWczytania = PrzepiszDaneZExcelaStandard_JPK_FA(fd.FileName);
                }

                if (tp_TypJPK == TypyJPK.JPK_V7)
                {
                    wynikKtorkoNieKontynuujWczytania = PrzepiszDaneZExcelaStandard_JPK_V7(fd.FileName);
                }

                if (tp_TypJPK == TypyJPK.JPK_KR)
                {
                    wynikKtorkoNieKontynuujWczytania = PrzepiszDaneZExcelaStandard_JPK_KR(fd.FileName);
                }

                fw.LabelWczytywanieVisible(false);

                if (wynikKtorkoNieKontynuujWczytania == true)
                {

                    // For JPK_VAT the filter lists the distinct header ids found in the Sprzedaz
                    // and Zakup tables. Example: Sprzedaz ids 3,5 and Zakup ids 5,9 give
                    // ",3,5,5,9", then " and n.Id in (3,5,5,9) "; an id found in both tables
                    // appears twice. With no ids the text becomes " and 1=1". For other types
                    // testFiltr stays empty.
                    string testFiltr = "";
                    if (tp_TypJPK==TypyJPK.JPK_VAT)

                    {

                        DataView dv = new DataView(_Ds.Tables["Sprzedaz"]);
                        // ToTable with distinct = true keeps one row per IdNaglowka within each
                        // table.
                        DataTable dtDistinct = dv.ToTable(true, "IdNaglowka");
                        DataRow[] rows = dtDistinct.Select();
                        foreach (DataRow row in rows)
                        {
                            testFiltr = testFiltr + "," + row[0].ToString();

                        }



                        dv = new DataView(_Ds.Tables["Zakup"]);
                        dtDistinct.Rows.Clear();
                        dtDistinct = dv.ToTable(true, "IdNaglowka");
                        rows = dtDistinct.Select();
                        foreach (DataRow row in rows)
                        {
                            testFiltr = testFiltr + "," + row[0].ToString();

                        }

                      
                        if (testFiltr.Length>1) testFiltr = testFiltr.Substring(1);

                        testFiltr = " and n.Id in (" + testFiltr;
                        testFiltr += ") ";
                        if (testFiltr.Contains("and n.Id in ()"))
                        {
                            testFiltr = " and 1=1";
                        }

                    }

                    if (tp_TypJPK==TypyJPK.JPK_FA)
                    {
                        // The success message and the refill happen only when the save routine
                        // returns true; a false result ends silently.
                        if (ZapiszArkuszBezGrupowaniaFA()==true)
                        {

                            // FiltrSql is assigned before WypelnijGridex runs, so the refill sees
                            // the new filter text.
                            FiltrSql = testFiltr;
                            WypelnijGridex(false, false);
                            MessageBox.Show("Opereacja zakończona prawidłowo.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }

                    if (tp_TypJPK == TypyJPK.JPK_KR)
                    {
                        if (ZapiszArkuszJPK_KR_EXCEL_STANDARD() == true)
                        {

                            FiltrSql = testFiltr;
                            WypelnijGridex(false, false);
                            MessageBox.Show("Opereacja zakończona prawidłowo.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }

                    // JPK_MAG, JPK_V7 and JPK_VAT share one save routine; JPK_FA and JPK_KR each
                    // have their own above.
                    if (tp_TypJPK == TypyJPK.JPK_MAG || tp_TypJPK == TypyJPK.JPK_V7 || tp_TypJPK==TypyJPK.JPK_VAT)
                    {
                        if (ZapiszArkusz() == true)
                        {

                            FiltrSql = testFiltr;
                            WypelnijGridex(false, false);
                            MessageBox.Show("Opereacja zakończona prawidłowo.", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Opereacja zakończona z błędem....", "Informacja...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                fd.Dispose();
                fd = null;

            }
            catch (Exception e2)
            {
                // Any exception from reading, saving or refilling ends the import with its message
                // shown here.
                MessageBox.Show("Podczas wykonywania operacji importu napotkano błąd: " + e2.Message);
            }
            finally
            {
               
            }

        }
    }
}
