// Stand-in for the IronPdf HTML-to-PDF renderer: the members the program calls. A plain renderer: it takes the
// page's visible text (tags, scripts and styles dropped, entities decoded, block elements as line breaks) and
// writes it as a valid PDF 1.4 file (A4, Helvetica 10 pt, WinAnsi encoding with the Polish letters added
// through /Differences, wrapped lines, as many pages as needed). Layout, images and colours are not rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace IronPdf
{
    public class PdfPrintOptions
    {
        /// <summary>Stored only.</summary>
        public string LicenseKey { get; set; }
        /// <summary>
        /// Nothing here reads this setting. IronPdf uses it to choose whether the page's background
        /// colours and images are printed.
        /// </summary>
        public bool PrintHtmlBackgrounds { get; set; }
    }

    public class HtmlToPdf
    {
        public HtmlToPdf(PdfPrintOptions options) { PrintOptions = options ?? new PdfPrintOptions(); }

        public PdfPrintOptions PrintOptions { get; set; }

        /// <summary>
        /// baseUrlOrPath is ignored and nothing is fetched, whereas IronPdf resolves the page's
        /// relative links to images and style sheets against it. Null or empty html gives one blank
        /// page.
        /// </summary>
        public PdfResource RenderHtmlAsPdf(string html, string baseUrlOrPath) =>
            new PdfResource(PdfWriter.Write(PdfWriter.VisibleLines(html ?? "")));
    }

    public class PdfResource
    {
        readonly byte[] data;
        internal PdfResource(byte[] data) { this.data = data; }

        public PdfResource SaveAs(string fileName) { File.WriteAllBytes(fileName, data); return this; }
    }

    static class PdfWriter
    {
        const double PageW = 595, PageH = 842, Margin = 50, Size = 10, Leading = 12.5;
        // Polish letters outside WinAnsi take codes 128-143 (their WinAnsi glyphs are not used).
        const string Polish = "ĄąĆćĘęŁłŃńŚśŹźŻż";
        const string Glyphs = "/Aogonek/aogonek/Cacute/cacute/Eogonek/eogonek/Lslash/lslash/Nacute/nacute/Sacute/sacute/Zacute/zacute/Zdotaccent/zdotaccent";

        internal static List<string> VisibleLines(string html)
        {
            string s = Regex.Replace(html, @"<!--.*?-->|<(script|style|head|title)\b.*?</\1\s*>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\s+", " ");
            s = Regex.Replace(s, @"<(br|/?(p|div|tr|li|ul|ol|table|h[1-6]|pre|blockquote|dt|dd|hr))\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"</t[dh]\s*>", "  ", RegexOptions.IgnoreCase);
            s = WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]*>", ""));
            var lines = new List<string>();
            foreach (string raw in s.Replace('\u00A0', ' ').Split('\n'))
            {
                string line = Regex.Replace(raw, "[ \t]+", " ").Trim();
                if (line.Length > 0 || (lines.Count > 0 && lines[lines.Count - 1].Length > 0)) lines.Add(line);
            }
            return lines;
        }

        static string N(double d) => d.ToString(CultureInfo.InvariantCulture);

        static double Width(char c) => "iljtf.,;:'|!() ".IndexOf(c) >= 0 ? 0.3 : char.IsUpper(c) || c == 'm' || c == 'w' ? 0.85 : 0.58;

        static IEnumerable<string> Wrap(string line)
        {
            double max = (PageW - 2 * Margin) / Size;
            while (true)
            {
                double w = 0; int i = 0, cut = -1;
                for (; i < line.Length && (w += Width(line[i])) <= max; i++) if (line[i] == ' ') cut = i;
                if (i >= line.Length) { yield return line; yield break; }
                if (cut <= 0) cut = i;
                yield return line.Substring(0, cut);
                line = line.Substring(cut).TrimStart();
            }
        }

        static string PdfString(string text)
        {
            var sb = new StringBuilder("(");
            foreach (char ch in text)
            {
                int p = Polish.IndexOf(ch);
                char c = p >= 0 ? (char)(128 + p) : ch;
                if (p < 0 && c > 126 && (c < 160 || c > 255))
                    c = "„”“\"".IndexOf(c) >= 0 ? '"' : "‘’".IndexOf(c) >= 0 ? '\'' : "–—−".IndexOf(c) >= 0 ? '-' : '?';
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\').Append(c);
                else if (c < 32 || c > 126) sb.Append('\\').Append(Convert.ToString(c, 8).PadLeft(3, '0'));
                else sb.Append(c);
            }
            return sb.Append(')').ToString();
        }

        internal static byte[] Write(List<string> text)
        {
            var lines = new List<string>();
            foreach (string l in text) lines.AddRange(Wrap(l));
            int perPage = (int)((PageH - 2 * Margin) / Leading);
            int pages = Math.Max(1, (lines.Count + perPage - 1) / perPage);

            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                null,
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding << /Type /Encoding /BaseEncoding /WinAnsiEncoding /Differences [128 " + Glyphs + "] >> >>"
            };
            var kids = new StringBuilder();
            for (int p = 0; p < pages; p++)
            {
                var content = new StringBuilder();
                content.Append("BT /F1 " + N(Size) + " Tf " + N(Leading) + " TL " + N(Margin) + " " + N(PageH - Margin) + " Td\n");
                for (int i = p * perPage; i < Math.Min(lines.Count, (p + 1) * perPage); i++)
                    content.Append(PdfString(lines[i])).Append(" '\n");
                content.Append("ET");
                int pageObj = objects.Count + 1;
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + N(PageW) + " " + N(PageH) + "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (pageObj + 1) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
                kids.Append(pageObj).Append(" 0 R ");
            }
            objects[1] = "<< /Type /Pages /Kids [" + kids.ToString().Trim() + "] /Count " + pages + " >>";

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
