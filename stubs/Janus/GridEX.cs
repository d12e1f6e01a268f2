// Stand-in for the Janus.Windows.GridEX grid control: a WinForms DataGridView bound to a DataSet table,
// DataTable or DataView, with Janus-style rows, cells, columns, row check boxes, format conditions,
// cell images and the FormattingRow event.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
    public enum VisualStyle { Office2003, Office2007 }
    /// <summary>Data and Cell are the same area: a data cell of a record row.</summary>
    public enum GridArea { Nothing, Cell, Data = Cell, FilterRow, NewRecord, TableHeader }
    public enum ConditionOperator { Equal, NotEqual }
    public enum RowType { Record }
    public enum SelectableCells { AllCells }
    public enum TextAlignment { Near }
    public enum UpdateMode { DynamicCurrentRecord }
    public enum SelectionMode { MultipleSelection }
    public enum ScrollBars { Vertical }
    public enum HideSelection { Highlight }
    public enum GroupRowVisualStyle { Outlook2003 }
    public enum ExportMode { AllRows }
    public enum ColumnSetNavigation { Table }
    public enum TriState { Empty, True }

    public delegate void RowLoadEventHandler(object sender, RowLoadEventArgs e);
    public delegate void RowActionEventHandler(object sender, RowActionEventArgs e);
    public delegate void RowDragEventHandler(object sender, RowDragEventArgs e);
    public delegate void ColumnActionEventHandler(object sender, ColumnActionEventArgs e);

    public class RowLoadEventArgs : EventArgs
    {
        public RowLoadEventArgs(GridEXRow row) { Row = row; }
        public GridEXRow Row { get; }
    }
    public class RowActionEventArgs : EventArgs { }
    public class RowDragEventArgs : EventArgs { }
    public class ColumnActionEventArgs : EventArgs { }

    /// <summary>Layout loaded by designer code; columns come from the bound table instead.</summary>
    public class GridEXLayout { }

    public class GridEXFormatStyle
    {
        public Color BackColor { get; set; }
        public TriState FontBold { get; set; }
    }

    public class GridEX : DataGridView
    {
        object source;
        string member;
        DataView view;
        string checkKey;
        Dictionary<DataRow, GridEXRow> rows = new Dictionary<DataRow, GridEXRow>();
        Point dragFrom = Point.Empty;
        int lastPress;
        bool doublePress;
        Font bold;

        public GridEX()
        {
            RootTable = new GridEXTable(this);
            SelectedItems = new GridEXSelectedItemCollection(this);
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            base.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            RowHeadersWidth = 24;
        }

        public GridEXTable RootTable { get; }
        public GridEXSelectedItemCollection SelectedItems { get; }
        public ImageList ImageList { get; set; }
        // Designer settings for features this grid does not have (preview rows, card view, group-by box,
        // grouping); HideSelection.Highlight and UpdateMode.DynamicCurrentRecord are how it always works.
        public GridEXFormatStyle PreviewRowFormatStyle { get; } = new GridEXFormatStyle();
        public GridEXLayout DesignTimeLayout { get; set; }
        public bool AllowCardSizing { get; set; }
        public bool GroupByBoxVisible { get; set; }
        public GroupRowVisualStyle GroupRowVisualStyle { get; set; }
        public HideSelection HideSelection { get; set; }
        public UpdateMode UpdateMode { get; set; }
        public ColumnSetNavigation ColumnSetNavigation { get; set; }
        public bool AllowColumnDrag { get => AllowUserToOrderColumns; set => AllowUserToOrderColumns = value; }
        /// <summary>True: the columns share the grid's width.</summary>
        public bool ColumnAutoResize
        {
            get => AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill;
            set => AutoSizeColumnsMode = value ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
        }
        public new ScrollBars ScrollBars { set => base.ScrollBars = System.Windows.Forms.ScrollBars.Vertical; }
        public new SelectionMode SelectionMode { set => MultiSelect = value == SelectionMode.MultipleSelection; }
        public VisualStyle VisualStyle
        {
            set
            {
                EnableHeadersVisualStyles = false;
                ColumnHeadersDefaultCellStyle.BackColor = value == VisualStyle.Office2007 ? Color.FromArgb(221, 236, 254) : Color.FromArgb(234, 240, 248);
            }
        }

        /// <summary>
        /// Key of the row check box column (e.g. "Uzyj"); null for none. The column is put first in
        /// RootTable.Columns, shows each row's IsChecked and flips it on a click. A data column with the
        /// same name is left out.
        /// </summary>
        public string CheckBoxColumnKey
        {
            get => checkKey;
            set { checkKey = value; Bind(); }
        }

        public new object DataSource
        {
            get => source;
            set { source = value; Bind(); }
        }

        /// <summary>Table of a DataSet source; equal to the table's own name for a DataTable source.</summary>
        public new string DataMember
        {
            get => member;
            set { member = value; Bind(); }
        }

        internal DataView View => view;

        void Bind()
        {
            DataTable t = null;
            DataView v = source as DataView;
            if (source is DataSet ds && !string.IsNullOrEmpty(member) && ds.Tables.Contains(member)) t = ds.Tables[member];
            if (source is DataTable dt) t = dt;
            if (t != null) v = t.DefaultView;
            if (IsCurrentCellInEditMode) CancelEdit();
            base.DataSource = null;
            if (view?.Table != null) view.Table.RowDeleting -= RowLeaving;
            view = v;
            if (v?.Table != null) v.Table.RowDeleting += RowLeaving;
            rows.Clear();
            var cols = new List<GridEXColumn>();
            if (checkKey != null)
            {
                var k = RootTable.Columns[checkKey] ?? new GridEXColumn(checkKey, null);
                k.DataColumn = null;
                cols.Add(k);
            }
            if (v != null)
                foreach (DataColumn dc in v.Table.Columns)
                    if (!string.Equals(dc.ColumnName, checkKey, StringComparison.OrdinalIgnoreCase))
                    {
                        var c = RootTable.Columns[dc.ColumnName] ?? new GridEXColumn(dc.ColumnName, dc);
                        c.DataColumn = dc;
                        cols.Add(c);
                    }
            RootTable.Columns.Set(cols);
            base.Columns.Clear();
            foreach (var c in cols)
            {
                DataGridViewColumn g = c.DataColumn == null || c.DataColumn.DataType != typeof(bool)
                    ? new DataGridViewTextBoxColumn() : (DataGridViewColumn)new DataGridViewCheckBoxColumn();
                g.Name = c.Key;
                g.SortMode = DataGridViewColumnSortMode.Automatic;
                if (c.DataColumn != null) g.DataPropertyName = c.Key;
                else { g.ReadOnly = true; g.SortMode = DataGridViewColumnSortMode.NotSortable; g.AutoSizeMode = DataGridViewAutoSizeColumnMode.None; g.Width = 40; }
                g.Tag = c;
                c.Attach(g);
                base.Columns.Add(g);
            }
            base.DataSource = v;
        }

        // An edit in progress ends, uncommitted, when its row is deleted: Mono's grid would keep the
        // editor of the removed row current, and the next binding would reach for that row.
        void RowLeaving(object sender, DataRowChangeEventArgs e)
        {
            if (IsCurrentCellInEditMode && CurrentRow?.DataRow == e.Row) CancelEdit();
        }

        internal GridEXRow RowAt(int i)
        {
            DataRow dr = view[i].Row;
            if (!rows.TryGetValue(dr, out var r)) rows[dr] = r = new GridEXRow(this, dr);
            r.Pos = i;
            return r;
        }

        internal int IndexOf(GridEXRow r)
        {
            if (view == null || r.DataRow == null) return -1;
            if (r.Pos >= 0 && r.Pos < view.Count && view[r.Pos].Row == r.DataRow) return r.Pos;
            for (int i = 0; i < view.Count; i++) if (view[i].Row == r.DataRow) return r.Pos = i;
            return -1;
        }

        internal void InvalidateRowOf(GridEXRow r)
        {
            int i = IndexOf(r);
            if (i >= 0 && i < Rows.Count) InvalidateRow(i);
        }

        /// <summary>All record rows in display order; empty when nothing is bound.</summary>
        public GridEXRow[] GetRows()
        {
            var a = new GridEXRow[view?.Count ?? 0];
            for (int i = 0; i < a.Length; i++) a[i] = RowAt(i);
            return a;
        }

        /// <summary>Rows whose check box is ticked, in display order.</summary>
        public GridEXRow[] GetCheckedRows()
        {
            var l = new List<GridEXRow>();
            for (int i = 0; view != null && i < view.Count; i++)
                if (rows.TryGetValue(view[i].Row, out var r) && r.IsChecked) l.Add(RowAt(i));
            return l.ToArray();
        }

        public new GridEXRow CurrentRow
        {
            get
            {
                int i = CurrentCellAddress.Y;
                return view != null && i >= 0 && i < view.Count ? RowAt(i) : null;
            }
        }

        public GridEXRow GetRow() => CurrentRow;

        public GridEXColumn CurrentColumn => CurrentCell?.OwningColumn?.Tag as GridEXColumn;

        public object GetValue(string columnKey) => CurrentRow?.Cells[columnKey]?.Value;

        /// <summary>The totals row: sums of the decimal and floating-point columns, empty elsewhere.</summary>
        public GridEXRow GetTotalRow() => new GridEXRow(this, null);

        /// <summary>Area at the mouse cursor.</summary>
        public GridArea HitTest()
        {
            Point p = PointToClient(MousePosition);
            return HitTest(p.X, p.Y);
        }

        public new GridArea HitTest(int x, int y)
        {
            var h = base.HitTest(x, y);
            if (h.Type == DataGridViewHitTestType.Cell) return GridArea.Cell;
            if (h.Type == DataGridViewHitTestType.ColumnHeader || h.Type == DataGridViewHitTestType.TopLeftHeader) return GridArea.TableHeader;
            // Only Cell, TableHeader and Nothing come back. Row headers and empty space give
            // Nothing, and FilterRow and NewRecord never occur because this grid has neither row.
            return GridArea.Nothing;
        }

        public GridEXColumn ColumnFromPoint(int x, int y)
        {
            int c = base.HitTest(x, y).ColumnIndex;
            return c >= 0 ? base.Columns[c].Tag as GridEXColumn : null;
        }

        /// <summary>Makes current the first row after startRow (in direction +1/-1) whose column value matches.</summary>
        public bool Find(GridEXColumn column, ConditionOperator conditionOperator, object value1, int startingRow, int searchDirection)
        {
            int step = searchDirection < 0 ? -1 : 1;
            for (int i = startingRow + step; view != null && i >= 0 && i < view.Count; i += step)
            {
                if (!GridEXFormatCondition.Matches(RowAt(i).Cells[column.Key].Value, conditionOperator, value1)) continue;
                var col = CurrentCell?.OwningColumn ?? base.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).FirstOrDefault();
                if (col != null) CurrentCell = Rows[i].Cells[col.Index];
                ClearSelection();
                Rows[i].Selected = true;
                return true;
            }
            return false;
        }

        /// <summary>Commits the cell and row being edited into the bound DataRow.</summary>
        public bool UpdateData()
        {
            bool ok = !IsCurrentCellInEditMode || EndEdit();
            if (view != null && BindingContext != null) BindingContext[view].EndCurrentEdit();
            Invalidate();
            return ok;
        }

        public void AutoSizeColumns()
        {
            foreach (DataGridViewColumn c in base.Columns)
                if (c.Visible && c.InheritedAutoSizeMode != DataGridViewAutoSizeColumnMode.Fill)
                    AutoResizeColumn(c.Index, DataGridViewAutoSizeColumnMode.AllCells);
        }

        public event RowLoadEventHandler FormattingRow;
        public event RowActionEventHandler RowDoubleClick;
        public event RowDragEventHandler RowDrag;
#pragma warning disable 67 // the stand-in has no button or link columns, so nothing raises these
        public event ColumnActionEventHandler ColumnButtonClick;
        public event ColumnActionEventHandler LinkClicked;
#pragma warning restore 67

        protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
            if (view != null && e.RowIndex < view.Count)
            {
                var r = RowAt(e.RowIndex);
                // FormattingRow is raised only the first time a row is painted after each binding,
                // because Bind starts new row objects. Later changes to the row's values do not
                // raise it again, unlike Janus, which formats a row anew when it is refreshed.
                if (!r.Formatted)
                {
                    r.Formatted = true;
                    FormattingRow?.Invoke(this, new RowLoadEventArgs(r));
                }
            }
            base.OnRowPrePaint(e);
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (view != null && e.RowIndex >= 0 && e.RowIndex < view.Count && e.ColumnIndex >= 0)
            {
                RootTable.FormatConditions.StyleOf(RowAt(e.RowIndex), (GridEXColumn)base.Columns[e.ColumnIndex].Tag, out Color c, out bool b);
                if (!c.IsEmpty) e.CellStyle.BackColor = c;
                Font f = e.CellStyle.Font;
                if (b && f != null)
                {
                    if (bold == null || bold.Name != f.Name || bold.Size != f.Size) bold = new Font(f, FontStyle.Bold);
                    e.CellStyle.Font = bold;
                }
            }
            base.OnCellFormatting(e);
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            if (e.Handled || view == null || e.RowIndex < 0 || e.RowIndex >= view.Count || e.ColumnIndex < 0) return;
            var col = (GridEXColumn)base.Columns[e.ColumnIndex].Tag;
            var r = RowAt(e.RowIndex);
            bool sel = (e.State & DataGridViewElementStates.Selected) != 0;
            Rectangle b = e.CellBounds;
            if (col.DataColumn == null)
            {
                PaintBack(e, sel);
                ControlPaint.DrawCheckBox(e.Graphics, b.X + (b.Width - 13) / 2, b.Y + (b.Height - 13) / 2, 13, 13,
                    r.IsChecked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Normal | ButtonState.Flat);
                e.Handled = true;
                return;
            }
            int img = r.ImageOf(col);
            if (img < 0 || ImageList == null || img >= ImageList.Images.Count) return;
            PaintBack(e, sel);
            Image im = ImageList.Images[img];
            int h = Math.Min(im.Height, b.Height - 2);
            e.Graphics.DrawImage(im, b.X + 2, b.Y + (b.Height - h) / 2, h * im.Width / im.Height, h);
            var tb = new Rectangle(b.X + h + 4, b.Y, Math.Max(0, b.Width - h - 4), b.Height);
            TextRenderer.DrawText(e.Graphics, Convert.ToString(e.FormattedValue), e.CellStyle.Font, tb,
                sel ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            e.Handled = true;
        }

        static void PaintBack(DataGridViewCellPaintingEventArgs e, bool sel)
        {
            using (var br = new SolidBrush(sel ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor)) e.Graphics.FillRectangle(br, e.CellBounds);
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Border);
        }

        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.RowIndex >= 0 && e.ColumnIndex >= 0 && view != null && e.RowIndex < view.Count
                && ((GridEXColumn)base.Columns[e.ColumnIndex].Tag).DataColumn == null)
            {
                var r = RowAt(e.RowIndex);
                r.IsChecked = !r.IsChecked;
            }
            base.OnCellMouseClick(e);
        }

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            // The arguments carry no row, unlike Janus's RowActionEventArgs, which names the row
            // that was double-clicked.
            if (e.RowIndex >= 0) RowDoubleClick?.Invoke(this, new RowActionEventArgs());
        }

        /// <summary>Raised after the grid has moved the current row and selection to the pressed row.</summary>
        public new event MouseEventHandler MouseDown;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Mono counts every press as a second click until the grid sees a release, which it does not
            // when a double click hides it (the list opens details): a press counts as the second one only
            // within the double-click time of the one before.
            int now = Environment.TickCount;
            doublePress = e.Clicks > 1 && unchecked(now - lastPress) <= SystemInformation.DoubleClickTime;
            if (e.Clicks > 1 && !doublePress) e = new MouseEventArgs(e.Button, 1, e.X, e.Y, e.Delta);
            lastPress = now;
            var h = base.HitTest(e.X, e.Y);
            dragFrom = e.Button == MouseButtons.Left && h.RowIndex >= 0 ? e.Location : Point.Empty;
            // As in the grid it stands in for, a right press on the current cell selects its row for the
            // menu and starts no cell edit (Mono's grid would begin one).
            if (e.Button == MouseButtons.Right && h.RowIndex >= 0 && h.RowIndex == CurrentCellAddress.Y && h.ColumnIndex == CurrentCellAddress.X) Rows[h.RowIndex].Selected = true;
            else base.OnMouseDown(e);
            MouseDown?.Invoke(this, e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            if (doublePress) base.OnDoubleClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (doublePress) base.OnMouseDoubleClick(e);
        }

        /// <summary>Enter while a cell is being edited commits the cell and raises KeyDown.</summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData != Keys.Return || !IsCurrentCellInEditMode) return base.ProcessDialogKey(keyData);
            EndEdit();
            OnKeyDown(new KeyEventArgs(keyData));
            return true;
        }

        protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
        {
            base.OnEditingControlShowing(e);
            e.Control.KeyDown -= EditorKeyDown;
            e.Control.KeyDown += EditorKeyDown;
        }

        // Mono hands Enter to the editing control rather than to ProcessDialogKey.
        void EditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return && ProcessDialogKey(Keys.Return)) e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragFrom != Point.Empty && e.Button == MouseButtons.Left
                && (Math.Abs(e.X - dragFrom.X) > SystemInformation.DragSize.Width || Math.Abs(e.Y - dragFrom.Y) > SystemInformation.DragSize.Height))
            {
                dragFrom = Point.Empty;
                RowDrag?.Invoke(this, new RowDragEventArgs());
            }
            base.OnMouseMove(e);
        }
    }

    public class GridEXTable
    {
        internal GridEXTable(GridEX grid) { FormatConditions = new GridEXFormatConditionCollection(grid); }
        public GridEXColumnCollection Columns { get; } = new GridEXColumnCollection();
        public GridEXFormatConditionCollection FormatConditions { get; }
    }

    public class GridEXColumnCollection : IEnumerable
    {
        List<GridEXColumn> list = new List<GridEXColumn>();

        internal void Set(List<GridEXColumn> cols)
        {
            list = cols;
            for (int i = 0; i < cols.Count; i++) cols[i].Index = i;
        }

        /// <summary>Column by key, case-insensitive; null when there is none.</summary>
        public GridEXColumn this[string key] => list.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
        internal GridEXColumn this[int index] => list[index];
        public int Count => list.Count;
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class GridEXColumn
    {
        DataGridViewColumn g;
        string caption, tip, format;
        bool visible = true, selectable = true;
        int width = 100;

        internal GridEXColumn(string key, DataColumn dc) { Key = key; DataColumn = dc; caption = key; }
        /// <summary>The column's key: the data column's name.</summary>
        public string Key { get; }
        /// <summary>Type of the column's values.</summary>
        public Type Type => DataColumn?.DataType ?? typeof(bool);
        internal DataColumn DataColumn { get; set; }
        internal int Index { get; set; }

        internal void Attach(DataGridViewColumn col)
        {
            g = col;
            g.HeaderText = caption;
            g.Visible = visible;
            g.ToolTipText = tip ?? "";
            g.DefaultCellStyle.Format = format ?? "";
            // Selectable only switches ReadOnly here, so a column set not selectable can still
            // take the focus and be selected, unlike Janus, where such a column cannot be entered.
            if (DataColumn != null) { g.ReadOnly = !selectable; g.Width = width; }
        }

        public string Caption { get => caption; set { caption = value; if (g != null) g.HeaderText = value; } }
        public bool Visible { get => visible; set { visible = value; if (g != null) g.Visible = value; } }
        public int Width { get => g?.Width ?? width; set { width = value; if (g != null) g.Width = value; } }
        /// <summary>.NET format string for the column's values (grid display, Cell.Text).</summary>
        public string FormatString { get => format; set { format = value; if (g != null) g.DefaultCellStyle.Format = value ?? ""; } }
        public string HeaderToolTip { get => tip; set { tip = value; if (g != null) g.ToolTipText = value ?? ""; } }
        /// <summary>False makes the column's cells read-only (a read-only grid stays read-only).</summary>
        public bool Selectable { get => selectable; set { selectable = value; if (g != null && DataColumn != null) g.ReadOnly = !value; } }
        /// <summary>AllCells: every cell of the column can be entered.</summary>
        public SelectableCells SelectableCells { set => Selectable = true; }
    }

    public class GridEXRow
    {
        readonly GridEX grid;
        readonly Dictionary<GridEXColumn, GridEXCell> cells = new Dictionary<GridEXColumn, GridEXCell>();
        bool isChecked;
        internal int Pos = -1;
        internal bool Formatted;

        /// <summary>dr null: the totals row.</summary>
        internal GridEXRow(GridEX g, DataRow dr)
        {
            grid = g;
            DataRow = dr;
            Cells = new GridEXCellCollection(this);
        }

        internal GridEX Grid => grid;
        internal DataRow DataRow { get; }
        public GridEXCellCollection Cells { get; }
        public RowType RowType => RowType.Record;
        public int Position => grid.IndexOf(this);

        public bool IsChecked
        {
            get => isChecked;
            set { isChecked = value; grid.InvalidateRowOf(this); }
        }

        public bool Selected
        {
            get { int i = Position; return i >= 0 && i < grid.Rows.Count && grid.Rows[i].Selected; }
        }

        public void BeginEdit() => DataRow?.BeginEdit();

        public bool EndEdit()
        {
            DataRow?.EndEdit();
            grid.InvalidateRowOf(this);
            return true;
        }

        internal GridEXCell Cell(GridEXColumn c)
        {
            if (c == null) return null;
            if (!cells.TryGetValue(c, out var cell)) cells[c] = cell = new GridEXCell(this, c);
            return cell;
        }

        internal int ImageOf(GridEXColumn c) => cells.TryGetValue(c, out var cell) ? cell.ImageIndex : -1;
    }

    public class GridEXCellCollection
    {
        internal GridEXCellCollection(GridEXRow row) { Row = row; }
        public GridEXRow Row { get; }
        /// <summary>Cell of the column with this key (case-insensitive); null when there is none.</summary>
        public GridEXCell this[string columnKey] => Row.Cell(Row.Grid.RootTable.Columns[columnKey]);
        /// <summary>Cell by column position in RootTable.Columns.</summary>
        public GridEXCell this[int index] => Row.Cell(Row.Grid.RootTable.Columns[index]);
    }

    public class GridEXCell
    {
        int image = -1;

        internal GridEXCell(GridEXRow row, GridEXColumn col) { Row = row; Column = col; }
        public GridEXRow Row { get; }
        public GridEXColumn Column { get; }

        /// <summary>The bound DataRow's value (DBNull for NULL); the check column gives IsChecked.</summary>
        public object Value
        {
            get
            {
                DataColumn dc = Column.DataColumn;
                DataRow dr = Row.DataRow;
                if (dc == null) return Row.IsChecked;
                if (dr == null) return Total(dc);
                if (dr.RowState == DataRowState.Deleted || dr.RowState == DataRowState.Detached) return DBNull.Value;
                return dr[dc];
            }
            set
            {
                if (Column.DataColumn == null) { Row.IsChecked = Convert.ToBoolean(value); return; }
                Row.DataRow[Column.DataColumn] = value ?? DBNull.Value;
                Row.Grid.InvalidateRowOf(Row);
            }
        }

        object Total(DataColumn dc)
        {
            Type t = dc.DataType;
            // Only decimal, double and float columns are summed, over every row in the view, and
            // any other type gives DBNull. Janus totals only the columns given an aggregate
            // function, which need not be a sum.
            if (t != typeof(decimal) && t != typeof(double) && t != typeof(float)) return DBNull.Value;
            decimal s = 0;
            DataView v = Row.Grid.View;
            for (int i = 0; v != null && i < v.Count; i++)
                if (!(v[i][dc.Ordinal] is DBNull)) s += Convert.ToDecimal(v[i][dc.Ordinal]);
            return Convert.ChangeType(s, t);
        }

        /// <summary>The value as the grid shows it ("" for NULL). Setting converts the text to the column's type.</summary>
        public string Text
        {
            get
            {
                object v = Value;
                if (v == null || v is DBNull) return "";
                if (!string.IsNullOrEmpty(Column.FormatString) && v is IFormattable f) return f.ToString(Column.FormatString, CultureInfo.CurrentCulture);
                return Convert.ToString(v, CultureInfo.CurrentCulture);
            }
            set
            {
                Type t = Column.DataColumn?.DataType ?? typeof(bool);
                Value = string.IsNullOrEmpty(value) && t != typeof(string) ? DBNull.Value : Convert.ChangeType(value, t, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>Index into GridEX.ImageList drawn in the cell; -1 for none.</summary>
        public int ImageIndex
        {
            get => image;
            set { image = value; Row.Grid.InvalidateRowOf(Row); }
        }
    }

    public class GridEXSelectedItem
    {
        readonly GridEXRow row;
        internal GridEXSelectedItem(GridEXRow r) { row = r; }
        public GridEXRow GetRow() => row;
    }

    /// <summary>The highlighted rows, in display order.</summary>
    public class GridEXSelectedItemCollection : IEnumerable
    {
        readonly GridEX grid;
        internal GridEXSelectedItemCollection(GridEX g) { grid = g; }

        List<GridEXSelectedItem> Items()
        {
            int n = grid.View?.Count ?? 0;
            return grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).Where(i => i >= 0 && i < n).OrderBy(i => i)
                .Select(i => new GridEXSelectedItem(grid.RowAt(i))).ToList();
        }

        public int Count => Items().Count;
        public GridEXSelectedItem this[int index] => Items()[index];
        public IEnumerator GetEnumerator() => Items().GetEnumerator();
        public void Clear() => grid.ClearSelection();
        /// <summary>Selects the row at this GridEXRow.Position.</summary>
        public void Add(int position) => grid.Rows[position].Selected = true;
    }

    public class GridEXFormatCondition
    {
        readonly GridEXColumn column;
        readonly ConditionOperator op;
        readonly object value;

        public GridEXFormatCondition(GridEXColumn column, ConditionOperator conditionOperator, object value1)
        {
            this.column = column;
            op = conditionOperator;
            value = value1;
        }

        public GridEXFormatStyle FormatStyle { get; } = new GridEXFormatStyle();
        /// <summary>When set, the style goes to this column's cells only; otherwise to the whole row.</summary>
        public GridEXColumn TargetColumn { get; set; }

        internal bool AppliesTo(GridEXRow r, GridEXColumn c) =>
            column != null && (TargetColumn == null || TargetColumn == c) && Matches(r.Cells[column.Key].Value, op, value);

        /// <summary>Numbers compare by value (int 0 equals decimal 0), everything else by text.</summary>
        internal static bool Matches(object a, ConditionOperator op, object b)
        {
            bool eq;
            if (a == null || a is DBNull || b == null || b is DBNull) eq = (a == null || a is DBNull) == (b == null || b is DBNull);
            else if (IsNumber(a) && IsNumber(b)) eq = Convert.ToDecimal(a) == Convert.ToDecimal(b);
            else eq = string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
            return op == ConditionOperator.Equal ? eq : !eq;
        }

        static bool IsNumber(object o) => o is int || o is long || o is short || o is byte || o is decimal || o is double || o is float;
    }

    /// <summary>Row formatting rules; a later matching condition overrides an earlier one.</summary>
    public class GridEXFormatConditionCollection
    {
        readonly GridEX grid;
        readonly List<GridEXFormatCondition> list = new List<GridEXFormatCondition>();
        internal GridEXFormatConditionCollection(GridEX g) { grid = g; }

        public int Add(GridEXFormatCondition condition)
        {
            list.Add(condition);
            grid.Invalidate();
            return list.Count - 1;
        }

        public void Clear()
        {
            list.Clear();
            grid.Invalidate();
        }

        internal void StyleOf(GridEXRow r, GridEXColumn c, out Color back, out bool bold)
        {
            back = Color.Empty;
            bool boldSet = false;
            bold = false;
            for (int i = list.Count - 1; i >= 0 && (back.IsEmpty || !boldSet); i--)
            {
                var st = list[i].FormatStyle;
                if ((back.IsEmpty && !st.BackColor.IsEmpty || !boldSet && st.FontBold != TriState.Empty) && list[i].AppliesTo(r, c))
                {
                    if (back.IsEmpty) back = st.BackColor;
                    if (!boldSet && st.FontBold != TriState.Empty) { boldSet = true; bold = true; }
                }
            }
        }
    }
}
