// Stand-in for Janus.Windows.GridEX.Export.GridEXExporter: writes a GridEX's visible columns and all its
// rows to a stream as an XML spreadsheet (SpreadsheetML 2003), which spreadsheet programs open.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Janus.Windows.GridEX.Export
{
    public class GridEXExporter : Component
    {
        const string Ss = "urn:schemas-microsoft-com:office:spreadsheet";

        public Janus.Windows.GridEX.GridEX GridEX { get; set; }
        public bool IncludeHeaders { get; set; }
        /// <summary>Bold header, and the colours and bold of the grid's format conditions.</summary>
        public bool IncludeFormatStyle { get; set; }
        /// <summary>Writes the mso-application instruction that ties the file to a spreadsheet program.</summary>
        public bool IncludeExcelProcessingInstruction { get; set; }
        /// <summary>The grid has no grouping, so every row is always written.</summary>
        public bool IncludeCollapsedRows { get; set; }
        /// <summary>
        /// Export never reads ExportMode, so this stub writes every row whatever it is set to,
        /// whereas Janus uses it to choose between exporting all rows and only the selected ones.
        /// </summary>
        public ExportMode ExportMode { get; set; }
        public string SheetName { get; set; }

        /// <summary>Writes the sheet to the stream and leaves the stream open.</summary>
        public void Export(Stream stream)
        {
            var g = GridEX;
            var cols = g.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible && ((GridEXColumn)c.Tag).DataColumn != null)
                .OrderBy(c => c.DisplayIndex).Select(c => (GridEXColumn)c.Tag).ToList();
            var rows = g.GetRows();
            var styles = new List<Tuple<Color, bool>>();
            var cellStyle = new string[rows.Length, cols.Count];
            for (int i = 0; i < rows.Length && IncludeFormatStyle; i++)
                for (int j = 0; j < cols.Count; j++)
                {
                    g.RootTable.FormatConditions.StyleOf(rows[i], cols[j], out Color c, out bool b);
                    if (c.IsEmpty && !b) continue;
                    var st = Tuple.Create(c, b);
                    if (!styles.Contains(st)) styles.Add(st);
                    cellStyle[i, j] = "c" + styles.IndexOf(st);
                }

            var w = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false });
            w.WriteStartDocument();
            if (IncludeExcelProcessingInstruction) w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
            w.WriteStartElement("Workbook", Ss);
            w.WriteAttributeString("xmlns", "ss", null, Ss);
            w.WriteStartElement("Styles", Ss);
            Style(w, "d", null, null, false);
            if (IncludeFormatStyle) Style(w, "h", null, null, true);
            for (int i = 0; i < styles.Count; i++)
            {
                Style(w, "c" + i, null, styles[i].Item1, styles[i].Item2);
                Style(w, "c" + i + "d", "c" + i, null, false);
            }
            w.WriteEndElement();

            string name = new string((SheetName ?? g.Name ?? "").Where(ch => "[]:*?/\\".IndexOf(ch) < 0).Take(31).ToArray());
            w.WriteStartElement("Worksheet", Ss);
            w.WriteAttributeString("Name", Ss, name.Length > 0 ? name : "Arkusz1");
            w.WriteStartElement("Table", Ss);
            if (IncludeHeaders)
            {
                w.WriteStartElement("Row", Ss);
                foreach (var c in cols) Cell(w, "String", c.Caption, IncludeFormatStyle ? "h" : null);
                w.WriteEndElement();
            }
            for (int i = 0; i < rows.Length; i++)
            {
                w.WriteStartElement("Row", Ss);
                for (int j = 0; j < cols.Count; j++)
                {
                    var cell = rows[i].Cells[cols[j].Index];
                    object v = cell.Value;
                    string s = cellStyle[i, j];
                    if (v is DBNull || v == null) Cell(w, null, null, s);
                    else if (v is DateTime d) Cell(w, "DateTime", d.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture), s == null ? "d" : s + "d");
                    else if (v is bool b) Cell(w, "Boolean", b ? "1" : "0", s);
                    else if (v is int || v is long || v is short || v is byte || v is decimal || v is double || v is float)
                        Cell(w, "Number", Convert.ToString(v, CultureInfo.InvariantCulture), s);
                    else Cell(w, "String", cell.Text, s);
                }
                w.WriteEndElement();
            }
            w.WriteEndDocument();
            w.Flush();
            stream.Flush();
        }

        static void Style(XmlWriter w, string id, string parent, Color? back, bool bold)
        {
            w.WriteStartElement("Style", Ss);
            w.WriteAttributeString("ID", Ss, id);
            if (parent != null) w.WriteAttributeString("Parent", Ss, parent);
            if (bold) { w.WriteStartElement("Font", Ss); w.WriteAttributeString("Bold", Ss, "1"); w.WriteEndElement(); }
            if (back != null && !back.Value.IsEmpty)
            {
                w.WriteStartElement("Interior", Ss);
                w.WriteAttributeString("Color", Ss, "#" + (back.Value.ToArgb() & 0xFFFFFF).ToString("X6"));
                w.WriteAttributeString("Pattern", Ss, "Solid");
                w.WriteEndElement();
            }
            if (id.EndsWith("d")) { w.WriteStartElement("NumberFormat", Ss); w.WriteAttributeString("Format", Ss, "General Date"); w.WriteEndElement(); }
            w.WriteEndElement();
        }

        static void Cell(XmlWriter w, string type, string text, string style)
        {
            w.WriteStartElement("Cell", Ss);
            if (style != null) w.WriteAttributeString("StyleID", Ss, style);
            if (type != null)
            {
                w.WriteStartElement("Data", Ss);
                w.WriteAttributeString("Type", Ss, type);
                w.WriteString(text);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }
}
