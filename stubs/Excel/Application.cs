// Stand-in for the Microsoft.Office.Interop.Excel assembly (Excel automation): Application and its Workbooks,
// built on NPOI. A visible workbook is shown by writing it to a temporary file and opening that file
// with the desktop's spreadsheet handler.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Forms = System.Windows.Forms;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        internal readonly List<Workbook> books = new List<Workbook>();
        static readonly List<Application> unsaved = new List<Application>();
        static string shownFile;
        bool visible, idleHooked;
        int dialogs;

        public Application() { Workbooks = new Workbooks(this); }

        /// <summary>The file that a visible workbook was last written to (or, unchanged, opened from);
        /// reading it first writes changes not yet written.</summary>
        public static string ShownFile
        {
            get
            {
                foreach (var app in unsaved.ToArray()) app.Show(false);
                return shownFile;
            }
        }

        public bool DisplayAlerts { get; set; } = true;
        public Workbooks Workbooks { get; }

        public bool Visible
        {
            get => visible;
            set { visible = value; Changed(); }
        }

        public void Quit()
        {
            books.Clear();
            Visible = false;
        }

        // Changes while visible are written, and the file opened in the desktop's spreadsheet program, when the UI
        // thread is next idle, that is after the calling code has finished; a message box shown by that code
        // meanwhile is waited out. With no form open nothing is opened (ShownFile still writes the file).
        internal void Changed()
        {
            if (!visible)
            {
                unsaved.Remove(this);
                if (idleHooked) { Forms.Application.Idle -= OnIdle; idleHooked = false; }
                return;
            }
            if (!unsaved.Contains(this)) unsaved.Add(this);
            dialogs = OpenDialogs();
            if (!idleHooked && Forms.Application.OpenForms.Count > 0) { Forms.Application.Idle += OnIdle; idleHooked = true; }
        }

        static int OpenDialogs() => Forms.Application.OpenForms.Cast<Forms.Form>().Count(f => f.Modal);

        void OnIdle(object sender, EventArgs e)
        {
            if (OpenDialogs() > dialogs) return;
            Forms.Application.Idle -= OnIdle;
            idleHooked = false;
            Show(true);
        }

        void Show(bool open)
        {
            unsaved.Remove(this);
            foreach (var wb in books.ToArray())
            {
                shownFile = wb.Save();
                if (!open || wb.shown) continue;
                wb.shown = true;
                try
                {
                    if (Environment.OSVersion.Platform == PlatformID.Unix) Process.Start("xdg-open", "\"" + shownFile + "\"");
                    else Process.Start(new ProcessStartInfo(shownFile) { UseShellExecute = true });
                }
                catch (Exception) { } // no program for spreadsheets on this desktop
            }
        }
    }

    public class Workbooks
    {
        readonly Application app;
        internal Workbooks(Application app) { this.app = app; }

        /// <summary>A new workbook with one empty sheet.</summary>
        public Workbook Add(object Template = null)
        {
            var book = new XSSFWorkbook();
            book.CreateSheet("Arkusz1");
            var wb = new Workbook(app, null) { book = book, changed = true };
            app.books.Add(wb);
            app.Changed();
            return wb;
        }

        /// <summary>Opens an .xls or .xlsx file; the file itself is never written.</summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null,
            object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null,
            object Editable = null, object Notify = null, object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            var path = Path.GetFullPath(Filename);
            if (!File.Exists(path)) throw new FileNotFoundException("Nie można odnaleźć pliku " + path, path);
            var wb = new Workbook(app, path);
            app.books.Add(wb);
            app.Changed();
            return wb;
        }
    }

    public class _Workbook
    {
        readonly Application app;
        readonly string file;
        internal IWorkbook book;
        internal bool changed, shown;
        string saved;
        ICellStyle dateStyle, dateTimeStyle;

        internal _Workbook(Application app, string file)
        {
            this.app = app;
            this.file = file;
            Worksheets = new Sheets(this);
        }

        public Sheets Worksheets { get; }
        public Sheets Sheets => Worksheets;

        public void Activate() => app.Changed();

        /// <summary>Closes without saving (the program always passes SaveChanges = false).</summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            app.books.Remove((Workbook)this);
        }

        // The workbook is read when a sheet is first asked for, so a file only to be shown needn't be one NPOI reads.
        internal IWorkbook Book
        {
            get
            {
                if (book == null)
                    using (var s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        book = WorkbookFactory.Create(s);
                return book;
            }
        }

        internal void Change()
        {
            changed = true;
            app.Changed();
        }

        internal ICellStyle DateStyle(bool withTime)
        {
            ref ICellStyle st = ref withTime ? ref dateTimeStyle : ref dateStyle;
            if (st == null)
            {
                st = Book.CreateCellStyle();
                st.DataFormat = (short)(withTime ? 22 : 14); // built-in m/d/yy h:mm and m/d/yy (shown in the reader's locale)
            }
            return st;
        }

        // Writes a changed workbook to its temporary file; returns the file that holds it.
        internal string Save()
        {
            if (changed)
            {
                saved = saved ?? Path.Combine(Path.GetTempPath(), "Zeszyt-" + Guid.NewGuid().ToString("N").Substring(0, 8) + (book is XSSFWorkbook ? ".xlsx" : ".xls"));
                using (var s = new FileStream(saved, FileMode.Create, FileAccess.Write))
                    book.Write(s, true);
                changed = false;
            }
            return saved ?? file;
        }
    }

    public class Workbook : _Workbook
    {
        internal Workbook(Application app, string file) : base(app, file) { }
    }

    /// <summary>The workbook's sheets, 1-based; a live view, so sheets added later are seen.</summary>
    public class Sheets
    {
        readonly _Workbook wb;
        internal Sheets(_Workbook wb) { this.wb = wb; }

        public int Count => wb.Book.NumberOfSheets;

        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Worksheet this[object Index] => (Worksheet)get_Item(Index);

        public object get_Item(object Index)
        {
            return new Worksheet(wb, wb.Book.GetSheetAt(Convert.ToInt32(Index) - 1));
        }

        /// <summary>Adds an empty sheet at the end.</summary>
        public object Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            var book = wb.Book;
            int n = book.NumberOfSheets + 1;
            while (book.GetSheet("Arkusz" + n) != null) n++;
            var sheet = book.CreateSheet("Arkusz" + n);
            wb.Change();
            return new Worksheet(wb, sheet);
        }
    }
}
