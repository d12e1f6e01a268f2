// Stand-in for the Microsoft.Office.Interop.Excel assembly (Excel automation): Worksheet and Range, built on NPOI
// sheets and cells. Rows and columns are 1-based as in Excel.
using System;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public class _Worksheet
    {
        internal readonly _Workbook wb;
        internal readonly ISheet sheet;

        internal _Worksheet(_Workbook wb, ISheet sheet)
        {
            this.wb = wb;
            this.sheet = sheet;
        }

        public string Name
        {
            get => sheet.SheetName;
            set
            {
                sheet.Workbook.SetSheetName(sheet.Workbook.GetSheetIndex(sheet), value);
                wb.Change();
            }
        }

        /// <summary>From A1 to the last row and column holding a cell (A1 alone on an empty sheet).</summary>
        public Range UsedRange
        {
            get
            {
                int lastRow = 0, lastCol = 0;
                foreach (IRow row in sheet)
                    if (row.LastCellNum > 0)
                    {
                        lastRow = Math.Max(lastRow, row.RowNum);
                        lastCol = Math.Max(lastCol, row.LastCellNum - 1);
                    }
                return new Range(this, 0, 0, lastRow, lastCol);
            }
        }

        /// <summary>The whole sheet; Cells[row, column] is one cell.</summary>
        public Range Cells
        {
            get
            {
                var v = sheet.Workbook.SpreadsheetVersion;
                return new Range(this, 0, 0, v.MaxRows - 1, v.MaxColumns - 1);
            }
        }

        public Range Columns => Cells;

        /// <summary>The rectangle spanning both ranges (cells).</summary>
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            Range a = (Range)Cell1, b = Cell2 == null || Cell2 == Type.Missing ? a : (Range)Cell2;
            return new Range(this, Math.Min(a.r1, b.r1), Math.Min(a.c1, b.c1), Math.Max(a.r2, b.r2), Math.Max(a.c2, b.c2));
        }

        /// <summary>ws.Range[cell1, cell2], the same as get_Range.</summary>
        public RangeIndexer Range => new RangeIndexer(this);

        public class RangeIndexer
        {
            readonly _Worksheet ws;
            internal RangeIndexer(_Worksheet ws) { this.ws = ws; }
            public Range this[object Cell1, object Cell2 = null] => ws.get_Range(Cell1, Cell2);
        }
    }

    public class Worksheet : _Worksheet
    {
        internal Worksheet(_Workbook wb, ISheet sheet) : base(wb, sheet) { }
    }

    /// <summary>A rectangle of cells (0-based, inclusive bounds inside).</summary>
    public class Range
    {
        readonly _Worksheet ws;
        internal readonly int r1, c1, r2, c2;

        internal Range(_Worksheet ws, int r1, int c1, int r2, int c2)
        {
            this.ws = ws;
            this.r1 = r1; this.c1 = c1; this.r2 = r2; this.c2 = c2;
        }

        /// <summary>The cell at (row, column) counted from this range's top-left cell, both 1-based.</summary>
        public Range this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int r = r1 + Convert.ToInt32(RowIndex) - 1, c = c1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(ws, r, c, r, c);
            }
        }

        /// <summary>The values as a 1-based object[,]: double, DateTime for date-formatted cells, string, bool, null for empty
        /// cells; null for a single empty cell. Read as r.Value, (object[,])r.Value or r.Value[Type.Missing].</summary>
        public RangeValue Value => new RangeValue(Read(true));

        public object[,] get_Value(object RangeValueDataType = null) => Read(true);

        /// <summary>Read: as Value but dates as serial numbers. Write: a 2-D array (any lower bounds) filling the range
        /// from its top-left cell, or one value for every cell; null and DBNull empty a cell.</summary>
        public object Value2
        {
            get => Read(false);
            set { Write(value); ws.wb.Change(); }
        }

        /// <summary>Width in characters, for every column of the range.</summary>
        public object ColumnWidth
        {
            get => ws.sheet.GetColumnWidth(c1) / 256.0;
            set
            {
                double w = Convert.ToDouble(value);
                if (c2 >= ws.sheet.Workbook.SpreadsheetVersion.LastColumnIndex) ws.sheet.DefaultColumnWidth = w;
                else for (int c = c1; c <= c2; c++) ws.sheet.SetColumnWidth(c, (int)(w * 256));
                ws.wb.Change();
            }
        }

        object[,] Read(bool dates)
        {
            var a = (object[,])Array.CreateInstance(typeof(object), new[] { r2 - r1 + 1, c2 - c1 + 1 }, new[] { 1, 1 });
            for (int r = r1; r <= r2; r++)
            {
                var row = ws.sheet.GetRow(r);
                if (row == null) continue;
                for (int c = c1; c <= c2; c++)
                    a[r - r1 + 1, c - c1 + 1] = CellValue(row.GetCell(c), dates);
            }
            return a.Length == 1 && a[1, 1] == null ? null : a;
        }

        static object CellValue(ICell cell, bool dates)
        {
            if (cell == null) return null;
            var type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    return dates && DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
                case CellType.String: return cell.StringCellValue;
                case CellType.Boolean: return cell.BooleanCellValue;
                case CellType.Error: return unchecked((int)0x800A0000) + 2000 + cell.ErrorCellValue; // as Excel's CVErr codes
                default: return null;
            }
        }

        void Write(object value)
        {
            var a = value as Array;
            int rows = r2 - r1 + 1, cols = c2 - c1 + 1;
            if (a != null)
            {
                rows = Math.Min(rows, a.GetLength(0));
                cols = Math.Min(cols, a.GetLength(1));
            }
            for (int i = 0; i < rows; i++)
            {
                var row = ws.sheet.GetRow(r1 + i) ?? ws.sheet.CreateRow(r1 + i);
                for (int j = 0; j < cols; j++)
                {
                    object v = a == null ? value : a.GetValue(a.GetLowerBound(0) + i, a.GetLowerBound(1) + j);
                    var cell = row.GetCell(c1 + j);
                    if (v == null || v is DBNull)
                    {
                        if (cell != null) row.RemoveCell(cell);
                        continue;
                    }
                    cell = cell ?? row.CreateCell(c1 + j);
                    switch (v)
                    {
                        case string s: cell.SetCellValue(s); break;
                        case bool b: cell.SetCellValue(b); break;
                        case DateTime d:
                            cell.SetCellValue(d);
                            cell.CellStyle = ws.wb.DateStyle(d.TimeOfDay != TimeSpan.Zero);
                            break;
                        case IConvertible n when n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.Decimal:
                            cell.SetCellValue(Convert.ToDouble(n)); break;
                        default: cell.SetCellValue(v.ToString()); break;
                    }
                }
            }
        }

        /// <summary>Range.Value: converts to the 1-based object[,]; Value[RangeValueDataType] gives the same array.</summary>
        public class RangeValue
        {
            readonly object[,] values;
            internal RangeValue(object[,] values) { this.values = values; }
            public static implicit operator object[,](RangeValue v) => v.values;
            public object[,] this[object RangeValueDataType] => values;
        }
    }
}
