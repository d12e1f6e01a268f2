/*
 * Exports the JPK data held in the form's GridEX grids when the export button is clicked, and
 * tp_TypJPK chooses the layout. The VAT branch without Shift and the FA, MAG and KR branches start
 * Excel through COM interop and fill a new visible workbook. Each data grid goes in as one 2-D
 * object array written to a range that starts at row 4, and the gridEXNaglowek rows are then
 * written from row 1 down. The V7 branch, and the VAT branch with Shift held, save grids to .xls
 * files through GridEXExporter instead. The VAT sheets also get per-period sums queried from
 * tbl_Sprzedaz and tbl_Zakup.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using System.IO;
using System.Xml;
using Janus.Windows.GridEX.Export;
using Microsoft.Office.Interop.Excel;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Handles the export button. Once the Kursorek exists, every way out passes through
        /// ZerujKursor: on a normal run after the try, and on an exception in the outer catch. The
        /// interop branches have no try of their own, so their exceptions reach the outer catch,
        /// and Excel stays open with whatever was already written. The file-export branches catch
        /// their own exceptions and show only the message. tp_TypJPK is tested by separate if
        /// statements, and nothing here changes it, so only one branch runs.
        /// </summary>
        private void cmb_EksportExcel_Click(object sender, EventArgs e)
        {
            // Any answer other than Yes leaves the handler before the Kursorek is created, so no
            // ZerujKursor call is needed on this path.
            if (MessageBox.Show("Program dokona eksportu danych do arkusza Ms Excel. W zależności od ilości danych może to być proces długotrwały. Czy kontynuować?", "Pytanie.", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            // Created with the Win32 IDC_WAIT cursor identifier. ZerujKursor is called inside the
            // VAT interop, FA and MAG branches, again after the try, and in the outer catch. Those
            // three branches therefore reach it twice on a normal run, while KR and V7 rely on the
            // call after the try alone.
            Kursorek kursorek = new Kursorek(Kursorek.E_Kursorki.IDC_WAIT);
            try
            {
                #region JPK_VAT

                // The VAT export has two modes, chosen by the keyboard state at this point. Shift
                // alone writes the purchase and sales grids to two separate .xls files. Anything
                // else builds one Excel workbook with a sales sheet and a purchase sheet, each
                // carrying per-period sums when every position has an Okres.
                if (tp_TypJPK == TypyJPK.JPK_VAT)
                {

                    // ModifierKeys reports the keys held at the moment this line runs, which is
                    // after the confirmation box has closed, so Shift must still be down here. The
                    // comparison is exact: Shift together with Ctrl or Alt does not equal
                    // Keys.Shift and takes the workbook path.
                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        // One stream variable serves both file writes. It holds the file opened
                        // last so the finally block can flush and close it. It stays null when
                        // both dialogs are cancelled, and the finally block then does nothing.
                        Stream wyjscie = null;

                        try
                        {
                            // Purchases are asked for first, with a default name made of "Zakup"
                            // and the current header id. Cancelling this dialog skips only this
                            // file; the sales dialog still opens afterwards.
                            SaveFileDialog saveFileDialog = new SaveFileDialog();
                            saveFileDialog.Filter = "Excel File (*.xls)|*.xls";
                            saveFileDialog.Title = "PLIK ZAKUPU";
                            saveFileDialog.FileName = "Zakup" + iIdNaglowkaGlobal;

                            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                            {

                                // FileMode.Create replaces any existing file of the chosen name,
                                // so exporting again to the same name overwrites the earlier
                                // export instead of failing.
                                wyjscie = new FileStream(saveFileDialog.FileName, FileMode.Create);
                                // A fresh exporter is made for each file. The three Include flags
                                // choose what it writes besides cell values: column headers, the
                                // grid's format styles and the Excel processing instruction.
                                // GridEX names the grid whose rows are exported.
                                GridEXExporter gridEXExporter = new GridEXExporter();

                                gridEXExporter.IncludeExcelProcessingInstruction = true;

                                gridEXExporter.IncludeFormatStyle = true;

                                gridEXExporter.IncludeHeaders = true;

                                gridEXExporter.GridEX = gridEXZakup;

                                // Export writes into the open stream but does not close it. The
                                // stream stays referenced by wyjscie until the sales branch or the
                                // finally block closes it.
                                gridEXExporter.Export(wyjscie);
                            }

                            // The sales dialog opens whether the purchase file was written or
                            // cancelled. Its default name joins "Sprzedaz" with the same header
                            // id.
                            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                            saveFileDialog1.Filter = "Excel File (*.xls)|*.xls";
                            saveFileDialog1.Title = "PLIK SPRZEDAŻY";
                            saveFileDialog1.FileName = "Sprzedaz" + iIdNaglowkaGlobal;

                            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                            {
                                // The purchase stream is closed before wyjscie is reassigned.
                                // Without this its only reference would be lost, and the finally
                                // block would close just the sales stream, leaving the purchase
                                // file open.
                                if (wyjscie != null)
                                {
                                    wyjscie.Close();
                                }

                                wyjscie = new FileStream(saveFileDialog1.FileName, FileMode.Create);
                                GridEXExporter gridEXExporter = new GridEXExporter();

                                gridEXExporter.IncludeExcelProcessingInstruction = true;

                                gridEXExporter.IncludeFormatStyle = true;

                                gridEXExporter.IncludeHeaders = true;

                                gridEXExporter.GridEX = gridEXSprzedaz;

                                gridEXExporter.Export(wyjscie);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors from the dialogs, file creation or export stop here and show
                            // only their message. They do not reach the outer catch, so no stack
                            // trace is offered, and the handler goes on to the ZerujKursor call
                            // after the try.
                            MessageBox.Show(ex.Message);
                        }
                        finally
                        {
                            // Flush pushes any buffered bytes into the file before Close. If only
                            // the purchase file was opened, this closes it. If the sales file was
                            // opened, the purchase file was already closed above and this closes
                            // the sales file.
                            if (wyjscie != null)
                            {
                                wyjscie.Flush();
                                wyjscie.Close();
                                wyjscie.Dispose();
                            }
                        }
                    }
                    else
                    {
                        //pierwsza wersja eksportu
                        Microsoft.Office.Interop.Excel.Application _Excel = new Microsoft.Office.Interop.Excel.Application();

                        // DisplayAlerts off keeps Excel from halting the export with its own
                        // prompts. The Excel instance is left running and this code never saves or
                        // closes the workbook, so the user takes over the filled workbook in
                        // Excel.
                        _Excel.DisplayAlerts = false;

                        // Excel is shown before any data is written, so the user sees the sheets
                        // fill. If an exception happens later, the window stays open with the
                        // partial content.
                        _Excel.Visible = true;

                        Microsoft.Office.Interop.Excel.Workbooks workbooks = _Excel.Workbooks;

                        // Workbooks.Add with Type.Missing creates a workbook from Excel's default
                        // template. How many worksheets it starts with depends on the Excel setup,
                        // so the count is checked before sheets are taken by position.
                        Microsoft.Office.Interop.Excel.Workbook _workbook = workbooks.Add(System.Type.Missing);

                        _workbook.Activate();

                        Sheets sheets = _workbook.Sheets;

                        // Each check adds at most one sheet, so afterwards at least two worksheets
                        // exist whether the workbook started with one, two or more. Extra default
                        // sheets keep their default names and stay empty.
                        if (_workbook.Worksheets.Count < 1)
                        {
                            _workbook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                        }
                        if (_workbook.Worksheets.Count < 2)
                        {
                            _workbook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                        }

                        // get_Item counts from 1: the first sheet receives sales and the second
                        // purchases. Setting ColumnWidth on Columns sets every column of the sheet
                        // to width 20.
                        Microsoft.Office.Interop.Excel.Worksheet sheet1 = (Worksheet)sheets.get_Item(1);
                        Microsoft.Office.Interop.Excel.Worksheet sheet2 = (Worksheet)sheets.get_Item(2);
                        sheet1.Columns.ColumnWidth = 20;
                        sheet2.Columns.ColumnWidth = 20;


                        sheet1.Name = "Sprzedaż";
                        sheet2.Name = "Zakup";

                        // pomin becomes true when any row of the table lacks an Okres. The
                        // per-period block is then left out, and a message is shown after the
                        // header rows are written. It is reset before the purchase part, so each
                        // sheet reports on its own table.
                        bool pomin = false;


                        #region SPRZEDAZ VAT

                        // The sales grid supplies both the captions and the cell text. columnCount
                        // comes from the root table, and every cell index up to columnCount-1 is
                        // read from each row, so the rows must expose at least that many cells.
                        GridEXTable table = gridEXSprzedaz.RootTable;
                        GridEXRow[] rows = gridEXSprzedaz.GetRows();
                        int rowCount = rows.Length;
                        int columnCount = table.Columns.Count;

                        // Sums K_10 to K_39 per distinct Okres for the current header, giving one
                        // DataTable row per period with 31 columns, Okres first. The header id is
                        // an int turned into text and joined into the SQL. Rows with a NULL or
                        // empty Okres would form groups of their own; the Okres check inside the
                        // loop below switches the period block off in that case.
                        var dt = BaseData.DajTabele("select Okres, sum(K_10) as K_10, sum(K_11) as K_11,sum(K_12) as K_12,sum(K_13) as K_13,sum(K_14) as K_14,sum(K_15) as K_15,sum(K_16) as K_16,sum(K_17) as K_17,sum(K_18) as K_18,sum(K_19) as K_19,sum(K_20) as K_20,sum(K_21) as K_21,sum(K_22) as K_22,sum(K_23) as K_23,sum(K_24) as K_24,sum(K_25) as K_25,sum(K_26) as K_26,sum(K_27) as K_27,sum(K_28) as K_28,sum(K_29) as K_29,sum(K_30) as K_30,sum(K_31) as K_31,sum(K_32) as K_32,sum(K_33) as K_33,sum(K_34) as K_34,sum(K_35) as K_35,sum(K_36) as K_36, sum(K_37) as K_37,sum(K_38) as K_38,sum(K_39) as K_39 from(select * from tbl_Sprzedaz where IdNaglowka = " + iIdNaglowkaGlobal.ToString() + ") z group by Okres ", "Zgrupowane Okresy");
                        // Select() with no filter returns every row of dt as an array, so temprow
                        // can index the periods directly. Its length is the number of periods.
                        var rows7 = dt.Select();

                        // Array height is one caption row, the grid rows, the total row, one blank
                        // row, the period caption row, the period rows and one spare row, together
                        // rows + periods + 5. Example: 3 grid rows and 2 periods give 10 rows,
                        // indexes 0 to 9. The last period lands at index 8 and index 9 stays
                        // empty.
                        int rows10 = dt.Rows.Count + rowCount + 5;

                        // The array has the grid's width, and the Excel range written from it has
                        // the same width, so every column index used below must stay under
                        // columnCount.
                        object[,] array = new object[rows10, columnCount];
                        int temprow = 0;//iterator do przesuwania się po wierszach zgrupowanych okresów

                        // With an empty sales grid the whole block is skipped, because the caption
                        // step reads rows[0]. No captions, totals or periods reach sheet 1, and
                        // the range below is never assigned.
                        if (rowCount > 0)
                        {
                            // The outer loop runs past the grid rows: passes up to rows.Length
                            // copy grid data, and later passes place only the period block. j
                            // starts at 3, so array columns 0 and 1, sheet columns A and B, stay
                            // empty in this block.
                            for (int i = 1; i <= rows10; i++)
                            {
                                for (int j = 3; j <= columnCount; j++)
                                {

                                    if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                    {
                                        // Captions are read from the first row's cells. The
                                        // contractor number caption and the K_10 to K_39 codes are
                                        // replaced by labels that pair a net or VAT amount with a
                                        // kind of sale. A caption not listed keeps its grid text,
                                        // and each caption matches at most one of the following
                                        // ifs.
                                        array[i - 1, j - 1] = rows[i - 1].Cells[j - 1].Column.Caption;

                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "Nr kontrahenta")
                                        {
                                            array[i - 1, j - 1] = "NIP kontrahenta";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_10")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - Sprzedaż ZW";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_11")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - Sprzedaż poza terytorium kraju";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_12")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - Sprzedaż usług do UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_13")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - Sprzedaż krajowa 0%";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_14")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - w tym towary z art. 129a";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_15")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - Sprzedaż krajowa 5%";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_16")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - Sprzedaż krajowa 5%";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_17")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - Sprzedaż krajowa 7% lub 8%";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_18")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - Sprzedaż krajowa 7% lub 8%";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_19")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - Sprzedaż krajowa 22% lub 23%";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_20")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - Sprzedaż krajowa 22% lub 23%";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_21")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - dostawa towarów UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_22")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - eksport towarów poza UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_23")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - nabycie towarów UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_24")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - nabycie towarów UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_25")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - import towarów poza UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_26")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - import towarów poza UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_27")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - import usług poza UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_28")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - import usług poza UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_29")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - import usług UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_30")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - import usług UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_31")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - dostawa towarów  odwr. obc.";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_32")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - nabycie towarów  odwr. obc. Pkt 5";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_33")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - nabycie towarów  odwr. obc. Pkt 5";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_34")
                                        {
                                            array[i - 1, j - 1] = "kwota netto - nabycie towarów  odwr. obc. Pkt 7 i 8";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_35")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - nabycie towarów  odwr. obc. Pkt 7 i 8";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_36")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - Spis z natury";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_37")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - Kasy fiskalne";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_38")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - nabycie środków transporu UE";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_39")
                                        {
                                            array[i - 1, j - 1] = "kwota VAT - nabycie paliw silnikowych UE";
                                        }
                                    }
                                    // Grid row i lands at array index i, one below the caption row
                                    // at index 0, so array rows 1 to rows.Length mirror the grid
                                    // in order.
                                    if (i <= rows.Length) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                    {
                                        array[i, j - 1] = rows[i - 1].Cells[j - 1].Text;
                                    }

                                    // Each pass writes the grid's total row just below the data
                                    // written so far, and the next pass overwrites that row with
                                    // data. Example with 3 rows: totals go to index 2, 3 and then
                                    // 4. Indexes 2 and 3 are replaced by data, leaving the totals
                                    // at index 4, which is rows.Length + 1. GetTotalRow is called
                                    // once for each cell written this way.
                                    if (i <= rows.Length) //je nie jest to ostatni wiersz innowiersze z sumami wartości
                                    {
                                        array[i + 1, j - 1] = gridEXSprzedaz.GetTotalRow().Cells[j - 1].Text;
                                    }
                                    // This query runs once for every (i, j) pass of the two loops.
                                    // It keeps the sales rows of this header whose Okres is NULL
                                    // or empty, and a single such row sends the pass to the else
                                    // branch, which sets pomin instead of writing period data.
                                    var b = BaseData.DajTabele("Select Okres from tbl_Sprzedaz where idNaglowka = " + iIdNaglowkaGlobal, "S").Select("Okres IS NULL or Okres = ''");

                                    #region ROWS6  temp //zabezpieczenie przed błędem na brakujących okresach

                                    //to zapobiegało błędowi zduplikowania wpisu z zgrupowanych okresów gdy nie każda pozycja posiada okres

                                    if (b.Length == 0)
                                    {

                                        // Caption window: passes i from rows.Length+2 to
                                        // rows.Length+1+periods write the labels into row i+1.
                                        // Only the first of these rows keeps them, because from
                                        // the next pass on the data step below writes the same row
                                        // afterwards. With 3 grid rows and 2 periods, the labels
                                        // end at index 6, the periods at 7 and 8, and index 5
                                        // stays blank.
                                        if (i > rows.Length + 1)
                                        {

                                            // With no periods this upper bound equals the lower
                                            // one, so no pass enters and rows7[0] below is never
                                            // read on an empty result.
                                            if (i <= rows.Length + 1 + rows7.Length)
                                            {

                                                // j-3 is the DataTable column index. Limiting it to
                                                // the length of a period row stops the copy after
                                                // the 31 grouped columns, however many columns the
                                                // grid has.
                                                if (j - 3 < rows7[0].ItemArray.Length)
                                                {
                                                    // The period block is shifted right: DataTable
                                                    // column k goes to array column k+7 (j+4 with j =
                                                    // k+3), so Okres sits in sheet column H and K_39 in
                                                    // column AL. The array is only as wide as the grid,
                                                    // so all 31 columns fit only when the grid has at
                                                    // least 38 columns.
                                                    if (dt.Columns[j - 3].Caption.ToString() == "Okres")
                                                    {
                                                        array[i + 1, j + 4] = "Okres";
                                                    }
                                                    // These labels are the same texts given to the grid
                                                    // captions above, so a K_ code reads alike in the
                                                    // row block and in the period block.
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_10")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - Sprzedaż ZW";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_11")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - Sprzedaż poza terytorium kraju";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_12")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - Sprzedaż usług do UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_13")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - Sprzedaż krajowa 0%";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_14")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - w tym towary z art. 129a";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_15")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - Sprzedaż krajowa 5%";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_16")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - Sprzedaż krajowa 5%";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_17")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - Sprzedaż krajowa 7% lub 8%";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_18")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - Sprzedaż krajowa 7% lub 8%";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_19")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - Sprzedaż krajowa 22% lub 23%";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_20")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - Sprzedaż krajowa 22% lub 23%";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_21")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - dostawa towarów UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_22")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - eksport towarów poza UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_23")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - nabycie towarów UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_24")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - nabycie towarów UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_25")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - import towarów poza UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_26")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - import towarów poza UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_27")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - import usług poza UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_28")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - import usług poza UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_29")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - import usług UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_30")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - import usług UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_31")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - dostawa towarów  odwr. obc.";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_32")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - nabycie towarów  odwr. obc. Pkt 5";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_33")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - nabycie towarów  odwr. obc. Pkt 5";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_34")
                                                    {
                                                        array[i + 1, j + 4] = "kwota netto - nabycie towarów  odwr. obc. Pkt 7 i 8";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_35")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - nabycie towarów  odwr. obc. Pkt 7 i 8";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_36")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - Spis z natury";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_37")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - Kasy fiskalne";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_38")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - nabycie środków transporu UE";
                                                    }
                                                    if (dt.Columns[j - 3].Caption.ToString() == "K_39")
                                                    {
                                                        array[i + 1, j + 4] = "kwota VAT - nabycie paliw silnikowych UE";
                                                    }
                                                }
                                            }
                                        }

                                        // Data window: passes i from rows.Length+3 to
                                        // rows.Length+2+periods copy rows7[temprow] into row i+1,
                                        // that is indexes rows.Length+4 onward, one period per
                                        // pass. The caption step has already written the same row
                                        // in the same pass, so the data replaces it.
                                        if (i > rows.Length + 2)
                                        {

                                            if (i <= rows.Length + 2 + rows7.Length)
                                            {

                                                // The same width limit as the caption step applies:
                                                // only the DataTable's columns are copied, and j-3
                                                // picks the column from the current period row.
                                                if (j - 3 < rows7[0].ItemArray.Length)
                                                {


                                                    // Period values are copied as the DataTable holds
                                                    // them, unlike the grid block above, which copies
                                                    // the cells' display text.
                                                    array[i + 1, j + 4] = rows7[temprow][j - 3];
                                                    // j-2 equals the period-row length only on the last
                                                    // grouped column, j = 33 for 31 columns, so temprow
                                                    // moves to the next period once per pass, after the
                                                    // whole period row is copied. On the first data pass
                                                    // temprow is still 0, so the first period comes
                                                    // right below the caption row.
                                                    if (j - 2 == rows7[0].ItemArray.Length)
                                                    {
                                                        temprow += 1;
                                                    }


                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Set on every pass while rows without an Okres exist. The
                                        // grid rows and totals are still written; only the period
                                        // captions and data are left out.
                                        pomin = true;

                                    }
                                    #endregion


                                }
                            }


                            Range start3;

                            Range end3;
                            Range xlRange3;

                            // Array index 0 lands on sheet row 4, leaving rows 1 to 3 for the
                            // header block written next. The end row rows10+3 makes the range
                            // exactly rows10 rows tall, matching the array. Example: rows10 = 10
                            // fills sheet rows 4 to 13, columns 1 to columnCount.
                            start3 = sheet1.get_Range(sheet1.Cells[4, 1], sheet1.Cells[4, 1]);

                            end3 = sheet1.get_Range(sheet1.Cells[rows10 + 3, columnCount], sheet1.Cells[rows10 + 3, columnCount]);

                            // get_Range with two single-cell ranges yields the rectangle between
                            // them, here the full block size.
                            xlRange3 = sheet1.get_Range(start3, end3);



                            // Assigning the 2-D array to Value2 writes the whole block in one
                            // interop call instead of one call per cell. Array entry [r, c] goes
                            // to the cell r rows below and c columns right of the start cell.
                            xlRange3.Value2 = array;


                        }
                        #endregion

                        #region NAGLOWEK VAT

                        // The header grid is written after the sales block, from sheet row 1. With
                        // one header row it fills rows 1 and 2 with captions and values, and row 3
                        // stays empty. Each further header row moves the end down one; from three
                        // rows on it reaches row 4 and overwrites the top of the sales block.
                        GridEXTable tableNag = gridEXNaglowek.RootTable;
                        rows = gridEXNaglowek.GetRows();
                        rowCount = rows.Length;
                        columnCount = tableNag.Columns.Count;

                        // Height is header rows plus one caption row. j starts at 2 below, so only
                        // array column 0, sheet column A, stays empty, and the captions are copied
                        // unchanged.
                        array = new object[rowCount + 1, columnCount];

                        if (rowCount > 0)
                        {
                            for (int i = 1; i <= rowCount; i++)
                            {
                                for (int j = 2; j <= columnCount; j++) //2
                                {
                                    if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                    {
                                        array[i - 1, j - 1] = rows[i - 1].Cells[j - 1].Column.Caption;

                                    }
                                    array[i, j - 1] = rows[i - 1].Cells[j - 1].Text;

                                }
                            }
                            // The range spans cell (1,1) to (rowCount+1, columnCount), the same
                            // shape as the array, so Value2 fills it cell for cell.
                            Range e1 = sheet1.Cells[1, 1];
                            Range e2 = sheet1.Cells[rowCount + 1, columnCount];
                            Range cells = sheet1.Range[e1, e2];
                            cells.Value2 = array;

                            // Shown only when the sales grid had rows, at least one sales row had
                            // no Okres, and the header grid has rows. The sheet already holds the
                            // ungrouped data when the box appears.
                            if (pomin)
                            {
                                MessageBox.Show("Pominięto grupowanie pozycji sprzedaży po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                            }

                        }
                        #endregion

                        #region ZAKUP VAT

                        // The purchase sheet follows the sales layout, built from gridEXZakup and
                        // tbl_Zakup. The places where it differs are noted below.
                        GridEXTable table2 = gridEXZakup.RootTable;
                        rows = gridEXZakup.GetRows();
                        rowCount = rows.Length;
                        columnCount = table2.Columns.Count;

                        // Sums K_43 to K_50 per distinct Okres for the current header, so each
                        // period row has 9 columns, Okres first. NULL or empty Okres values again
                        // form groups of their own.
                        var dt2 = BaseData.DajTabele("select Okres, sum(K_43) as K_43, sum(K_44) as K_44, sum(K_45) as K_45, sum(K_46) as K_46, sum(K_47) as K_47, sum(K_48) as K_48, sum(K_49) as K_49, sum(K_50) as K_50 from(select * from tbl_Zakup where IdNaglowka = " + iIdNaglowkaGlobal.ToString() + " ) z group by Okres ", "Zgrupowane Okresy");

                        var rows2 = dt2.Select();

                        // The height rule is the same as for sales: rows + periods + 5. Example: 4
                        // purchase rows and 1 period give 10 rows, indexes 0 to 9. Data fills 1 to
                        // 4, totals 5, blank 6, period captions 7 and the period 8.
                        int rows101 = dt2.Rows.Count + rowCount + 5;

                        array = new object[rows101, columnCount];
                        // Both are reset because the sales pass may have set pomin and advanced
                        // temprow. Without the reset the purchase periods would start at a later
                        // index, and the purchase message could appear because of sales data.
                        pomin = false;
                        temprow = 0;

                        if (rowCount > 0)
                        {
                            for (int i = 1; i <= rows101; i++)
                            {
                                for (int j = 3; j <= columnCount; j++)
                                {

                                    if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                    {
                                        array[i - 1, j - 1] = rows[i - 1].Cells[j - 1].Column.Caption;

                                        // The supplier number caption and the K_43 to K_50 codes
                                        // get labels for fixed-asset, other and corrected purchase
                                        // amounts. Other captions keep their grid text.
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "Nr dostawcy")
                                        {
                                            array[i - 1, j - 1] = "NIP dostawcy";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_43")
                                        {
                                            array[i - 1, j - 1] = "Kwota netto - nabycie środków trwałych";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_44")
                                        {
                                            array[i - 1, j - 1] = "Kwota VAT - nabycie środków trwałych";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_45")
                                        {
                                            array[i - 1, j - 1] = "Kwota netto - nabycie pozostałe";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_46")
                                        {
                                            array[i - 1, j - 1] = "Kwota VAT - nabycie pozostałe";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_47")
                                        {
                                            array[i - 1, j - 1] = "Kwota VAT - korekta od nabycia Środków Trwałych";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_48")
                                        {
                                            array[i - 1, j - 1] = "Kwota VAT - korekta od pozostałych nabyć";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_49")
                                        {
                                            array[i - 1, j - 1] = "Kwota VAT - korekta ust 1";
                                        }
                                        if (rows[i - 1].Cells[j - 1].Column.Caption == "K_50")
                                        {
                                            array[i - 1, j - 1] = "Kwota VAT - korekta ust 4";
                                        }
                                    }
                                    if (i <= rows.Length) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                    {
                                        array[i, j - 1] = rows[i - 1].Cells[j - 1].Text;
                                    }

                                    // Unlike the sales pass, the totals are written once, on the
                                    // last grid row, straight to index rows.Length+1. The final
                                    // position is the same as for sales.
                                    if (i == rows.Length) //jesli ostatni wiersz to pobierz wiersz sumujący pola num
                                    {
                                        array[i + 1, j - 1] = gridEXZakup.GetTotalRow().Cells[j - 1].Text;
                                    }
                                    // The same per-cell query as for sales, run against tbl_Zakup.
                                    // Any purchase row without an Okres turns the period block off
                                    // through pomin.
                                    var b = BaseData.DajTabele("Select Okres from tbl_Zakup where idNaglowka = " + iIdNaglowkaGlobal, "Z").Select("Okres IS NULL or Okres = ''");
                                    if (b.Length == 0)
                                    {
                                        // The windows are the same as for sales: labels survive
                                        // only at index rows.Length+3, periods follow from
                                        // rows.Length+4, and an empty period result keeps rows2[0]
                                        // from being read.
                                        if (i > rows.Length + 1)
                                        {

                                            if (i <= rows.Length + 1 + rows2.Length)
                                            {

                                                if (j - 3 < rows2[0].ItemArray.Length)
                                                {
                                                    if (dt2.Columns[j - 3].Caption.ToString() == "Okres")
                                                    {
                                                        array[i + 1, j + 5] = "Okres";
                                                    }
                                                    if (dt2.Columns[j - 3].Caption.ToString() == "K_43")
                                                    {
                                                        array[i + 1, j + 5] = "Kwota netto - nabycie środków trwałych";
                                                    }
                                                    if (dt2.Columns[j - 3].Caption.ToString() == "K_44")
                                                    {
                                                        array[i + 1, j + 5] = "Kwota VAT - nabycie środków trwałych";
                                                    }
                                                    if (dt2.Columns[j - 3].Caption.ToString() == "K_45")
                                                    {
                                                        array[i + 1, j + 5] = "Kwota netto - nabycie pozostałe";
                                                    }
                                                    if (dt2.Columns[j - 3].Caption.ToString() == "K_46")
                                                    {
                                                        array[i + 1, j + 5] = "Kwota VAT - nabycie pozostałe";
                                                    }
                                                    if (dt2.Columns[j - 3].Caption.ToString() == "K_47")
                                                    {
                                                        array[i + 1, j + 5] = "Kwota VAT - korekta od nabycia Środków Trwałych";
                                                    }
                                                    if (dt2.Columns[j - 3].Caption.ToString() == "K_48")
                                                    {
                                                        array[i + 1, j + 5] = "Kwota VAT - korekta od pozostałych nabyć";
                                                    }
                                                    if (dt2.Columns[j - 3].Caption.ToString() == "K_49")
                                                    {
                                                        array[i + 1, j + 5] = "Kwota VAT - korekta ust 1";
                                                    }
                                                    if (dt2.Columns[j - 3].Caption.ToString() == "K_50")
                                                    {
                                                        array[i + 1, j + 5] = "Kwota VAT - korekta ust 4";
                                                    }


                                                }

                                            }

                                        }

                                        if (i > rows.Length + 2)
                                        {

                                            if (i <= rows.Length + 2 + rows2.Length)
                                            {

                                                if (j - 3 < rows2[0].ItemArray.Length)
                                                {


                                                    // Copies one value of the current period row.
                                                    // temprow moves on at j = 11, where j-2 equals the 9
                                                    // period columns.
                                                    array[i + 1, j + 5] = rows2[temprow][j - 3];
                                                    if (j - 2 == rows2[0].ItemArray.Length)
                                                    {
                                                        temprow += 1;
                                                    }


                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        pomin = true;

                                    }



                                }
                            }


                            Range start2;

                            Range end2;
                            Range xlRange2;

                            // Placement is the same as for sales: array index 0 at sheet row 4,
                            // with the range rows101 rows tall and columnCount wide, matching the
                            // array.
                            start2 = sheet2.get_Range(sheet2.Cells[4, 1], sheet2.Cells[4, 1]);

                            end2 = sheet2.get_Range(sheet2.Cells[rows101 + 3, columnCount], sheet2.Cells[rows101 + 3, columnCount]);

                            xlRange2 = sheet2.get_Range(start2, end2);



                            xlRange2.Value2 = array;


                        }
                        #endregion
                        #region NAGLOWEK2 VAT
                        // The header grid is written again onto the purchase sheet, from row 1
                        // down, with the same layout and the same overlap rule as on the sales
                        // sheet.
                        GridEXTable tableNag2 = gridEXNaglowek.RootTable;
                        rows = gridEXNaglowek.GetRows();
                        rowCount = rows.Length;
                        columnCount = tableNag2.Columns.Count;

                        array = new object[rowCount + 1, columnCount];


                        if (rowCount > 0)
                        {

                            for (int i = 1; i <= rowCount; i++)
                            {
                                for (int j = 2; j <= columnCount; j++) //2
                                {
                                    if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                    {
                                        array[i - 1, j - 1] = rows[i - 1].Cells[j - 1].Column.Caption;

                                    }
                                    array[i, j - 1] = rows[i - 1].Cells[j - 1].Text;
                                }
                            }
                            Range e12 = sheet2.Cells[1, 1];
                            Range e22 = sheet2.Cells[rowCount + 1, columnCount];
                            Range cells = sheet2.Range[e12, e22];
                            cells.Value2 = array;

                            // Shown only when the purchase grid had rows, at least one purchase
                            // row had no Okres, and the header grid has rows.
                            if (pomin)
                            {
                                MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                            }


                        }
                        #endregion
                        // Called here on the workbook path only; after the Shift path the call
                        // after the try does this.
                        kursorek.ZerujKursor();
                    }
                }
                #endregion

                #region JPK FA

                // The invoice export has no file mode and no period grouping. It fills three
                // sheets, for invoice headers, invoice lines and tax rates, each with its grid
                // from row 4 and the header grid above it.
                if (tp_TypJPK == TypyJPK.JPK_FA)
                {
                    //pierwsza wersja eksportu
                    Microsoft.Office.Interop.Excel.Application _Excel = new Microsoft.Office.Interop.Excel.Application();

                    _Excel.DisplayAlerts = false;

                    _Excel.Visible = true;

                    Microsoft.Office.Interop.Excel.Workbooks workbooks = _Excel.Workbooks;

                    Microsoft.Office.Interop.Excel.Workbook _workbook = workbooks.Add(System.Type.Missing);

                    _workbook.Activate();

                    Sheets sheets = _workbook.Sheets;

                    // The three checks add up to three sheets, so sheets 1 to 3 exist whatever the
                    // default sheet count.
                    if (_workbook.Worksheets.Count < 1)
                    {
                        _workbook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                    }
                    if (_workbook.Worksheets.Count < 2)
                    {
                        _workbook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                    }
                    if (_workbook.Worksheets.Count < 3)
                    {
                        _workbook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                    }

                    // Sheet 1 takes invoices, sheet 2 invoice lines and sheet 3 tax rates; the
                    // names set below follow that order.
                    Worksheet sheetF = ((Worksheet)sheets.get_Item(1));
                    Worksheet sheetFW = ((Worksheet)sheets.get_Item(2));
                    Worksheet sheetSP = ((Worksheet)sheets.get_Item(3));

                    sheetF.Columns.ColumnWidth = 20;
                    sheetFW.Columns.ColumnWidth = 20;
                    sheetSP.Columns.ColumnWidth = 20;


                    sheetF.Name = "Faktura";
                    sheetFW.Name = "FakturaWiersz";
                    sheetSP.Name = "StawkiPodatku";



                    bool pomin = false;


                    #region FA
                    // Typed as Array so the same variable can hold this grid's object[,] and later
                    // the header array. Values go in through SetValue with two indexes, the same
                    // as array[i, j].
                    Array array;
                    GridEXTable table = gridEX_fa_faktura.RootTable;
                    GridEXRow[] rows = gridEX_fa_faktura.GetRows();
                    // rowCount here is the grid rows plus one caption row, with no room for
                    // totals. It is at least 1, so the check below always passes, and the caption
                    // step reads rows[0], which needs at least one invoice row.
                    int rowCount = rows.Length + 1;
                    int columnCount = table.Columns.Count;

                    int rows10 = rowCount;

                    array = new object[rows10, columnCount];

                    if (rowCount > 0)
                    {
                        // The last pass, i = rows.Length+1, writes nothing when the grid has rows,
                        // since captions are written only on pass 1 and the data step skips this
                        // pass. j starts at 3, leaving sheet columns A and B empty.
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {

                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    // Captions come from the first row's cells. The field codes
                                    // tested below are set to the same text, so the caption row
                                    // matches the grid captions.
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_1")
                                    {
                                        array.SetValue("P_1", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_2A")
                                    {
                                        array.SetValue("P_2A", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_3A")
                                    {
                                        array.SetValue("P_3A", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_3B")
                                    {
                                        array.SetValue("P_3B", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_3C")
                                    {
                                        array.SetValue("P_3C", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_3D")
                                    {
                                        array.SetValue("P_3D", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_4A")
                                    {
                                        array.SetValue("P_4A", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_4B")
                                    {
                                        array.SetValue("P_4B", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_5A")
                                    {
                                        array.SetValue("P_5A", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_5B")
                                    {
                                        array.SetValue("P_5B", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_6")
                                    {
                                        array.SetValue("P_6", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_13_1")
                                    {
                                        array.SetValue("P_13_1", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_14_1")
                                    {
                                        array.SetValue("P_14_1", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_13_2")
                                    {
                                        array.SetValue("P_13_2", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_14_2")
                                    {
                                        array.SetValue("P_14_2", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_13_3")
                                    {
                                        array.SetValue("P_13_3", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_14_3")
                                    {
                                        array.SetValue("P_14_3", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_13_4")
                                    {
                                        array.SetValue("P_13_4", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_14_4")
                                    {
                                        array.SetValue("P_14_4", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_13_5")
                                    {
                                        array.SetValue("P_13_5", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_14_5")
                                    {
                                        array.SetValue("P_14_5", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_13_6")
                                    {
                                        array.SetValue("P_13_6", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_13_7")
                                    {
                                        array.SetValue("P_13_7", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_15")
                                    {
                                        array.SetValue("P_15", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_16")
                                    {
                                        array.SetValue("P_16", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_17")
                                    {
                                        array.SetValue("P_17", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_18")
                                    {
                                        array.SetValue("P_18", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_19")
                                    {
                                        array.SetValue("P_19", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_19A")
                                    {
                                        array.SetValue("P_19A", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_19B")
                                    {
                                        array.SetValue("P_19B", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_19C")
                                    {
                                        array.SetValue("P_19C", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_20")
                                    {
                                        array.SetValue("P_20", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_20A")
                                    {
                                        array.SetValue("P_20A", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_20B")
                                    {
                                        array.SetValue("P_20B", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_21")
                                    {
                                        array.SetValue("P_21", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_21A")
                                    {
                                        array.SetValue("P_21A", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_21B")
                                    {
                                        array.SetValue("P_21B", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_21C")
                                    {
                                        array.SetValue("P_21C", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_22A")
                                    {
                                        array.SetValue("P_22A", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_22B")
                                    {
                                        array.SetValue("P_22B", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_22C")
                                    {
                                        array.SetValue("P_22C", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_23")
                                    {
                                        array.SetValue("P_23", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_106E_2")
                                    {
                                        array.SetValue("P_106E_2", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_106E_3")
                                    {
                                        array.SetValue("P_106E_3", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_106E_3A")
                                    {
                                        array.SetValue("P_106E_3A", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "RodzajFaktury")
                                    {
                                        array.SetValue("RodzajFaktury", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "PrzyczynaKorekty")
                                    {
                                        array.SetValue("PrzyczynaKorekty", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NrFaKorygowanej")
                                    {
                                        array.SetValue("NrFaKorygowanej", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "OkresFaKorygowanej")
                                    {
                                        array.SetValue("OkresFaKorygowanej", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "ZALZaplata")
                                    {
                                        array.SetValue("ZALZaplata", 0, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "ZALPodatek")
                                    {
                                        array.SetValue("ZALPodatek", 0, j - 1);
                                    }



                                }
                                // The guard stops the extra pass, which would read
                                // rows[rows.Length] and write array index rows.Length+1, both out
                                // of range. Example: 3 rows give rows10 = 4, passes 1 to 4, and
                                // data at indexes 1 to 3.
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    // Value passes the cell's underlying object rather than its
                                    // display text, so Excel gets the stored values instead of the
                                    // grid's formatted strings. The VAT, Magazyn and KR blocks use
                                    // Text instead.
                                    array.SetValue(rows[i - 1].Cells[j - 1].Value, i, j - 1);
                                }

                            }
                        }

                        Range start;

                        Range end;
                        Range xlRange2;

                        // The invoice block starts at sheet row 4 and is rows10 rows tall. Rows 1
                        // to 3 are left for the header grid written next.
                        start = sheetF.get_Range(sheetF.Cells[4, 1], sheetF.Cells[4, 1]);

                        end = sheetF.get_Range(sheetF.Cells[rows10 + 3, columnCount], sheetF.Cells[rows10 + 3, columnCount]);

                        xlRange2 = sheetF.get_Range(start, end);



                        xlRange2.Value2 = array;


                    }
                    // The header grid is written over the invoice sheet from row 1. This part sits
                    // outside the invoice block's if, and with one header row it leaves row 3
                    // empty above the block.
                    table = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = table.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            // j starts at 2, so only sheet column A stays empty. Captions are
                            // copied as they are and values as display text.
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);
                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);


                            }
                        }
                        Range e1 = sheetF.Cells[1, 1];
                        Range e2 = sheetF.Cells[rowCount + 1, columnCount];
                        Range cells = sheetF.Range[e1, e2];
                        cells.Value2 = array;
                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }

                    }
                    #endregion
                    #region FAW

                    // Invoice lines go to the second sheet with the same steps as the invoice
                    // block. Array.CreateInstance builds the same object[rows, columns] shape as
                    // new object[,] does.
                    Array array2;

                    GridEXTable tableF = gridEX_fa_FakturaWiersz.RootTable;
                    rows = gridEX_fa_FakturaWiersz.GetRows();
                    // As for invoices: grid rows plus one caption row, at least 1, and the caption
                    // step needs a first row to read.
                    rowCount = rows.Length + 1;
                    columnCount = tableF.Columns.Count;

                    rows10 = rowCount;

                    array2 = Array.CreateInstance(typeof(object), new int[] { rows10, columnCount });
                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    // The same caption rule applies: the first row's captions,
                                    // with the tested line field codes set to the same text.
                                    array2.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_2B")
                                    {
                                        array2.SetValue("P_2B", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_7")
                                    {
                                        array2.SetValue("P_7", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_8A")
                                    {
                                        array2.SetValue("P_8A", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_8B")
                                    {
                                        array2.SetValue("P_8B", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_9A")
                                    {
                                        array2.SetValue("P_9A", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_9B")
                                    {
                                        array2.SetValue("P_9B", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_10")
                                    {
                                        array2.SetValue("P_10", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_11")
                                    {
                                        array2.SetValue("P_11", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_11A")
                                    {
                                        array2.SetValue("P_11A", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "P_11B")
                                    {
                                        array2.SetValue("P_11B", 0, j - 1);
                                    }
                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    // Line values are passed as the cells' Value objects, the same
                                    // as for invoices.
                                    array2.SetValue(rows[i - 1].Cells[j - 1].Value, i, j - 1);
                                }

                            }
                        }
                        Range start2;

                        Range end2;
                        Range xlRange3;

                        // The line block goes to FakturaWiersz from row 4 and is rows10 rows tall,
                        // leaving rows 1 to 3 for the header grid.
                        start2 = sheetFW.get_Range(sheetFW.Cells[4, 1], sheetFW.Cells[4, 1]);

                        end2 = sheetFW.get_Range(sheetFW.Cells[rows10 + 3, columnCount], sheetFW.Cells[rows10 + 3, columnCount]);

                        xlRange3 = sheetFW.get_Range(start2, end2);



                        xlRange3.Value2 = array2;

                    }
                    // The header grid goes onto FakturaWiersz from row 1, after the line block,
                    // with the same layout as on the invoice sheet.
                    GridEXTable tableNag = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = tableNag.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {

                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetFW.Cells[1, 1];
                        Range e2 = sheetFW.Cells[rowCount + 1, columnCount];
                        Range cells = sheetFW.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }
                    }
                    #endregion
                    #region STAWKI
                    // The tax-rate block goes to the third sheet with the same layout: a caption
                    // row, one row per grid row, and no totals.
                    Array array3;
                    GridEXTable tableST = gridEX_fa_StawkiPodatku.RootTable;
                    rows = gridEX_fa_StawkiPodatku.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = tableST.Columns.Count;

                    rows10 = rowCount;

                    array3 = Array.CreateInstance(typeof(object), new int[] { rows10, columnCount });
                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {

                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    // Captions from the first row, with the tested rate codes set
                                    // to the same text.
                                    array3.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Stawka1")
                                    {
                                        array3.SetValue("Stawka1", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Stawka2")
                                    {
                                        array3.SetValue("Stawka2", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Stawka3")
                                    {
                                        array3.SetValue("Stawka3", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Stawka4")
                                    {
                                        array3.SetValue("Stawka4", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Stawka5")
                                    {
                                        array3.SetValue("Stawka5", 0, j - 1);
                                    }


                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    // Rates are copied as display text with every comma turned
                                    // into a dot, so a cell shown as 8,5 reaches Excel as the
                                    // string 8.5. The other invoice blocks pass Value without this
                                    // change.
                                    array3.SetValue(rows[i - 1].Cells[j - 1].Text.Replace(",", "."), i, j - 1);
                                }

                            }
                        }

                        Range start2;

                        Range end2;
                        Range xlRange2;

                        // The rate block goes to StawkiPodatku from row 4, matching the array's
                        // rows10 rows.
                        start2 = sheetSP.get_Range(sheetSP.Cells[4, 1], sheetSP.Cells[4, 1]);

                        end2 = sheetSP.get_Range(sheetSP.Cells[rows10 + 3, columnCount], sheetSP.Cells[rows10 + 3, columnCount]);

                        xlRange2 = sheetSP.get_Range(start2, end2);


                        xlRange2.Value2 = array3;

                    }
                    // The header grid goes onto StawkiPodatku from row 1, after the rate block, as
                    // on the other two invoice sheets.
                    tableNag = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = tableNag.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetSP.Cells[1, 1];
                        Range e2 = sheetSP.Cells[rowCount + 1, columnCount];
                        Range cells = sheetSP.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }
                    }
                    #endregion


                    // Called at the end of the invoice path; the call after the try runs as well.
                    kursorek.ZerujKursor();
                }
                #endregion

                #region JPK MAG

                // The warehouse export fills nine sheets: Magazyn, then a value sheet and a line
                // sheet for each of the MM, PZ, RW and WZ documents. Each grid goes from row 4 and
                // the header grid above it.
                if (tp_TypJPK == TypyJPK.JPK_MAG)
                {
                    //pierwsza wersja eksportu
                    Microsoft.Office.Interop.Excel.Application _Excel = new Microsoft.Office.Interop.Excel.Application();

                    _Excel.DisplayAlerts = false;

                    _Excel.Visible = true;

                    Microsoft.Office.Interop.Excel.Workbooks workbooks = _Excel.Workbooks;

                    Microsoft.Office.Interop.Excel.Workbook _workbook = workbooks.Add(System.Type.Missing);

                    _workbook.Activate();

                    Sheets sheets = _workbook.Sheets;

                    // Adds one sheet per pass until there are at least nine, whatever the default
                    // workbook count.
                    while (_workbook.Worksheets.Count < 9)
                    {
                        _workbook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                    }

                    // Sheets are taken by position 1 to 9. The Name assignments below give the
                    // content of each: Magazyn, then MM, PZ, RW and WZ, each as a value sheet
                    // followed by a line sheet.
                    Worksheet sheetF = ((Worksheet)sheets.get_Item(1));
                    Worksheet sheetFW = ((Worksheet)sheets.get_Item(2));
                    Worksheet sheetSP = ((Worksheet)sheets.get_Item(3));
                    Worksheet sheetSP1 = ((Worksheet)sheets.get_Item(4));
                    Worksheet sheetSP2 = ((Worksheet)sheets.get_Item(5));
                    Worksheet sheetSP3 = ((Worksheet)sheets.get_Item(6));
                    Worksheet sheetSP4 = ((Worksheet)sheets.get_Item(7));
                    Worksheet sheetSP5 = ((Worksheet)sheets.get_Item(8));
                    Worksheet sheetSP6 = ((Worksheet)sheets.get_Item(9));

                    sheetF.Columns.ColumnWidth = 20;
                    sheetFW.Columns.ColumnWidth = 20;
                    sheetSP.Columns.ColumnWidth = 20;
                    sheetSP1.Columns.ColumnWidth = 20;
                    sheetSP2.Columns.ColumnWidth = 20;
                    sheetSP3.Columns.ColumnWidth = 20;
                    sheetSP4.Columns.ColumnWidth = 20;
                    sheetSP5.Columns.ColumnWidth = 20;
                    sheetSP6.Columns.ColumnWidth = 20;


                    sheetF.Name = "Magazyn";
                    sheetFW.Name = "MM_Wartosc";
                    sheetSP.Name = "MM_Wiersz";
                    sheetSP1.Name = "PZ_Wartosc";
                    sheetSP2.Name = "PZ_Wiersz";
                    sheetSP3.Name = "RW_Wartosc";
                    sheetSP4.Name = "RW_Wiersz";
                    sheetSP5.Name = "WZ_Wartosc";
                    sheetSP6.Name = "WZ_Wiersz";



                    bool pomin = false;



                    // start, end and xlRange are shared: the Magazyn block uses start, and the MM
                    // value block uses all three. The other blocks declare their own range
                    // variables.
                    Range start;
                    Range end;
                    Range xlRange;

                    #region MAGAZYN
                    // The Magazyn block follows the invoice pattern: grid rows plus one caption
                    // row, no totals, and columns A and B empty.
                    Array array;
                    GridEXTable table = gridEX_mag_Magazyn.RootTable;
                    GridEXRow[] rows = gridEX_mag_Magazyn.GetRows();
                    int rowCount = rows.Length + 1;
                    int columnCount = table.Columns.Count;

                    int rows10 = rowCount;

                    array = new object[rows10, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {

                                // There is no rows.Length check here, unlike the later warehouse
                                // blocks. The caption step reads rows[0], so the Magazyn grid
                                // needs at least one row.
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Magazyn")
                                    {
                                        array.SetValue("Magazyn", 0, j - 1);
                                    }


                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    // Magazyn values go as display text; the document blocks below
                                    // pass Value.
                                    array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);
                                }

                            }
                        }


                        Range end6;
                        Range xlRange6;

                        // start now points at row 4 of the Magazyn sheet; the block ends rows10
                        // rows lower.
                        start = sheetF.get_Range(sheetF.Cells[4, 1], sheetF.Cells[4, 1]);

                        end6 = sheetF.get_Range(sheetF.Cells[rows10 + 3, columnCount], sheetF.Cells[rows10 + 3, columnCount]);

                        xlRange6 = sheetF.get_Range(start, end6);

                        xlRange6.Value2 = array;

                    }
                    // The header grid goes onto the Magazyn sheet from row 1, after the data
                    // block; with one header row, row 3 stays empty.
                    table = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = table.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);
                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetF.Cells[1, 1];
                        Range e2 = sheetF.Cells[rowCount + 1, columnCount];
                        Range cells = sheetF.Range[e1, e2];
                        cells.Value2 = array;
                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }

                    }
                    #endregion
                    #region MMWartosc
                    // MM values go to sheet 2, MM_Wartosc, with array2 sized to this grid plus one
                    // caption row.
                    Array array2;
                    GridEXTable table2 = gridEX_mag_MMWartosc.RootTable;
                    rows = gridEX_mag_MMWartosc.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = table2.Columns.Count;

                    rows10 = rowCount;

                    array2 = Array.CreateInstance(typeof(object), new int[] { rows10, columnCount });
                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {
                                // With an empty grid, this guard and the data guard both skip the
                                // single pass. A one-row array of nulls is then written at sheet
                                // row 4, and the header block above still appears.
                                if (i == 1 && rows.Length != 0) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {

                                    // Only the captions listed here reach the caption row; any
                                    // other column's caption cell stays empty. The VAT, FA and KR
                                    // blocks copy every caption first.
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NumerMM")
                                    {
                                        array2.SetValue("NumerMM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataMM")
                                    {
                                        array2.SetValue("DataMM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "WartoscMM")
                                    {
                                        array2.SetValue("WartoscMM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataWydaniaMM")
                                    {
                                        array2.SetValue("DataWydaniaMM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "SkadMM")
                                    {
                                        array2.SetValue("SkadMM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DokadMM")
                                    {
                                        array2.SetValue("DokadMM", i - 1, j - 1);
                                    }

                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    // Values pass as Value objects; the guard above skips the
                                    // last, extra pass.
                                    array2.SetValue(rows[i - 1].Cells[j - 1].Value, i, j - 1);
                                }

                            }
                        }


                        // Reuses the variables declared before the Magazyn block; start now points
                        // at row 4 of MM_Wartosc.
                        start = sheetFW.get_Range(sheetFW.Cells[4, 1], sheetFW.Cells[4, 1]);

                        end = sheetFW.get_Range(sheetFW.Cells[rows10 + 3, columnCount], sheetFW.Cells[rows10 + 3, columnCount]);

                        xlRange = sheetFW.get_Range(start, end);



                        xlRange.Value2 = array2;

                    }
                    // The header grid goes onto MM_Wartosc from row 1, written after the MM value
                    // block.
                    table = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = table.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetFW.Cells[1, 1];
                        Range e2 = sheetFW.Cells[rowCount + 1, columnCount];
                        Range cells = sheetFW.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }


                    }
                    #endregion




                    #region MMWiersz

                    // MM lines go to sheet 3, MM_Wiersz, with the same steps; array2 is rebuilt at
                    // the size of this grid.
                    GridEXTable tableSTX2 = gridEX_mag_MMWiersz.RootTable;
                    rows = gridEX_mag_MMWiersz.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = tableSTX2.Columns.Count;

                    rows10 = rowCount;

                    array2 = Array.CreateInstance(typeof(object), new int[] { rows10, columnCount });
                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {
                                // As for MM values: an empty grid writes one null row, and only
                                // the listed line captions appear in the caption row.
                                if (i == 1 && rows.Length != 0) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Numer2MM")
                                    {
                                        array2.SetValue("Numer2MM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodTowaruMM")
                                    {
                                        array2.SetValue("KodTowaruMM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NazwaTowaruMM")
                                    {
                                        array2.SetValue("NazwaTowaruMM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "IloscWydanaMM")
                                    {
                                        array2.SetValue("IloscWydanaMM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "JednostkaMiaryMM")
                                    {
                                        array2.SetValue("JednostkaMiaryMM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "CenaJednMM")
                                    {
                                        array2.SetValue("CenaJednMM", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "WartoscPozycjiMM")
                                    {
                                        array2.SetValue("WartoscPozycjiMM", i - 1, j - 1);
                                    }



                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    array2.SetValue(rows[i - 1].Cells[j - 1].Value, i, j - 1);
                                }

                            }
                        }


                        Range start5;

                        Range end5;
                        Range xlRange5;

                        // The MM line block starts at row 4 of MM_Wiersz, rows10 rows tall.
                        start5 = sheetSP.get_Range(sheetSP.Cells[4, 1], sheetSP.Cells[4, 1]);

                        end5 = sheetSP.get_Range(sheetSP.Cells[rows10 + 3, columnCount], sheetSP.Cells[rows10 + 3, columnCount]);

                        xlRange5 = sheetSP.get_Range(start5, end5);



                        xlRange5.Value2 = array2;

                    }
                    // The header grid goes onto MM_Wiersz from row 1.
                    table = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = table.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetSP.Cells[1, 1];
                        Range e2 = sheetSP.Cells[rowCount + 1, columnCount];
                        Range cells = sheetSP.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }


                    }

                    #endregion

                    #region PZWartosc
                    // PZ values go to sheet 4, PZ_Wartosc, in a new array3 sized to this grid plus
                    // one caption row.
                    Array array3;
                    GridEXTable table3 = gridEX_mag_PZWartosc.RootTable;
                    rows = gridEX_mag_PZWartosc.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = table3.Columns.Count;

                    rows10 = rowCount;

                    array3 = Array.CreateInstance(typeof(object), new int[] { rows10, columnCount });
                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {
                                // An empty PZ grid leaves a single null row; only the listed PZ
                                // captions fill the caption row.
                                if (i == 1 && rows.Length != 0) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NumerPZ")
                                    {
                                        array3.SetValue("NumerPZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataPZ")
                                    {
                                        array3.SetValue("DataPZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "WartoscPZ")
                                    {
                                        array3.SetValue("WartoscPZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataOtrzymaniaPZ")
                                    {
                                        array3.SetValue("DataOtrzymaniaPZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Dostawca")
                                    {
                                        array3.SetValue("Dostawca", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NumerFaPZ")
                                    {
                                        array3.SetValue("NumerFaPZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataFaPZ")
                                    {
                                        array3.SetValue("DataFaPZ", i - 1, j - 1);
                                    }


                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    array3.SetValue(rows[i - 1].Cells[j - 1].Value, i, j - 1);
                                }

                            }
                        }



                        Range start6;

                        Range end6;
                        Range xlRange6;

                        // The PZ value block starts at row 4 of PZ_Wartosc.
                        start6 = sheetSP1.get_Range(sheetSP1.Cells[4, 1], sheetSP1.Cells[4, 1]);

                        end6 = sheetSP1.get_Range(sheetSP1.Cells[rows10 + 3, columnCount], sheetSP1.Cells[rows10 + 3, columnCount]);

                        xlRange6 = sheetSP1.get_Range(start6, end6);

                        xlRange6.Value2 = array3;

                    }
                    // The header grid goes onto PZ_Wartosc from row 1.
                    table = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = table.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetSP1.Cells[1, 1];
                        Range e2 = sheetSP1.Cells[rowCount + 1, columnCount];
                        Range cells = sheetSP1.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }


                    }
                    #endregion
                    #region PZWiersz

                    // PZ lines go to sheet 5, PZ_Wiersz; array3 is rebuilt for this grid.
                    GridEXTable table4 = gridEX_mag_PZWiersz.RootTable;
                    rows = gridEX_mag_PZWiersz.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = table4.Columns.Count;

                    rows10 = rowCount;

                    array3 = Array.CreateInstance(typeof(object), new int[] { rows10, columnCount });
                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {
                                // The same empty-grid guard and listed-caption rule as the other
                                // document blocks apply here.
                                if (i == 1 && rows.Length != 0) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Numer2PZ")
                                    {
                                        array3.SetValue("Numer2PZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodTowaruPZ")
                                    {
                                        array3.SetValue("KodTowaruPZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NazwaTowaruPZ")
                                    {
                                        array3.SetValue("NazwaTowaruPZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "IloscPrzyjetaPZ")
                                    {
                                        array3.SetValue("IloscPrzyjetaPZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "JednostkaMiaryPZ")
                                    {
                                        array3.SetValue("JednostkaMiaryPZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "CenaJednPZ")
                                    {
                                        array3.SetValue("CenaJednPZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "WartoscPozycjiPZ")
                                    {
                                        array3.SetValue("WartoscPozycjiPZ", i - 1, j - 1);
                                    }



                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    array3.SetValue(rows[i - 1].Cells[j - 1].Value, i, j - 1);
                                }

                            }
                        }



                        Range start6;

                        Range end6;
                        Range xlRange6;

                        // The PZ line block starts at row 4 of PZ_Wiersz, rows10 rows tall.
                        start6 = sheetSP2.get_Range(sheetSP2.Cells[4, 1], sheetSP2.Cells[4, 1]);

                        end6 = sheetSP2.get_Range(sheetSP2.Cells[rows10 + 3, columnCount], sheetSP2.Cells[rows10 + 3, columnCount]);

                        xlRange6 = sheetSP2.get_Range(start6, end6);

                        xlRange6.Value2 = array3;

                    }
                    // The header grid goes onto PZ_Wiersz from row 1.
                    table = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = table.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetSP2.Cells[1, 1];
                        Range e2 = sheetSP2.Cells[rowCount + 1, columnCount];
                        Range cells = sheetSP2.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }


                    }

                    #endregion

                    #region RWWartosc
                    // RW values go to sheet 6, RW_Wartosc, in a new array4.
                    Array array4;
                    GridEXTable table5 = gridEX_mag_RWWartosc.RootTable;
                    rows = gridEX_mag_RWWartosc.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = table5.Columns.Count;

                    rows10 = rowCount;

                    array4 = Array.CreateInstance(typeof(object), new int[] { rows10, columnCount });
                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {
                                // An empty RW grid leaves a single null row; only the listed RW
                                // captions fill the caption row.
                                if (i == 1 && rows.Length != 0) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NumerRW")
                                    {
                                        array4.SetValue("NumerRW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataRW")
                                    {
                                        array4.SetValue("DataRW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "WartoscRW")
                                    {
                                        array4.SetValue("WartoscRW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataWydaniaRW")
                                    {
                                        array4.SetValue("DataWydaniaRW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "SkadRW")
                                    {
                                        array4.SetValue("SkadRW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DokadRW")
                                    {
                                        array4.SetValue("DokadRW", i - 1, j - 1);
                                    }


                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    array4.SetValue(rows[i - 1].Cells[j - 1].Value, i, j - 1);
                                }

                            }
                        }



                        Range start7;
                        Range end7;
                        Range xlRange7;

                        // The RW value block starts at row 4 of RW_Wartosc.
                        start7 = sheetSP3.get_Range(sheetSP3.Cells[4, 1], sheetSP3.Cells[4, 1]);

                        end7 = sheetSP3.get_Range(sheetSP3.Cells[rows10 + 3, columnCount], sheetSP3.Cells[rows10 + 3, columnCount]);

                        xlRange7 = sheetSP3.get_Range(start7, end7);

                        xlRange7.Value2 = array4;

                    }
                    // The header grid goes onto RW_Wartosc from row 1.
                    table = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = table.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetSP3.Cells[1, 1];
                        Range e2 = sheetSP3.Cells[rowCount + 1, columnCount];
                        Range cells = sheetSP3.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }


                    }
                    #endregion
                    #region RWWiersz

                    // RW lines go to sheet 7, RW_Wiersz; array4 is rebuilt for this grid.
                    GridEXTable table6 = gridEX_mag_RWWiersz.RootTable;
                    rows = gridEX_mag_RWWiersz.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = table6.Columns.Count;

                    rows10 = rowCount;

                    array4 = Array.CreateInstance(typeof(object), new int[] { rows10, columnCount });
                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {
                                // The same empty-grid guard and listed-caption rule apply.
                                if (i == 1 && rows.Length != 0) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Numer2RW")
                                    {
                                        array4.SetValue("Numer2RW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodTowaruRW")
                                    {
                                        array4.SetValue("KodTowaruRW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NazwaTowaruRW")
                                    {
                                        array4.SetValue("NazwaTowaruRW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "IloscWydanaRW")
                                    {
                                        array4.SetValue("IloscWydanaRW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "JednostkaMiaryRW")
                                    {
                                        array4.SetValue("JednostkaMiaryRW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "CenaJednRW")
                                    {
                                        array4.SetValue("CenaJednRW", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "WartoscPozycjiRW")
                                    {
                                        array4.SetValue("WartoscPozycjiRW", i - 1, j - 1);
                                    }



                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    array4.SetValue(rows[i - 1].Cells[j - 1].Value, i, j - 1);
                                }

                            }
                        }


                        Range start8;
                        Range end8;
                        Range xlRange8;

                        // The RW line block starts at row 4 of RW_Wiersz.
                        start8 = sheetSP4.get_Range(sheetSP4.Cells[4, 1], sheetSP4.Cells[4, 1]);

                        end8 = sheetSP4.get_Range(sheetSP4.Cells[rows10 + 3, columnCount], sheetSP4.Cells[rows10 + 3, columnCount]);

                        xlRange8 = sheetSP4.get_Range(start8, end8);

                        xlRange8.Value2 = array4;

                    }
                    // The header grid goes onto RW_Wiersz from row 1.
                    table = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = table.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetSP4.Cells[1, 1];
                        Range e2 = sheetSP4.Cells[rowCount + 1, columnCount];
                        Range cells = sheetSP4.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }


                    }

                    #endregion
                    #region WZWartosc
                    // WZ values go to sheet 8, WZ_Wartosc, in a new array5.
                    Array array5;
                    GridEXTable table7 = gridEX_mag_WZWartosc.RootTable;
                    rows = gridEX_mag_WZWartosc.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = table7.Columns.Count;

                    rows10 = rowCount;

                    array5 = Array.CreateInstance(typeof(object), new int[] { rows10, columnCount });
                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {
                                // An empty WZ grid leaves a single null row; only the listed WZ
                                // captions fill the caption row.
                                if (i == 1 && rows.Length != 0) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NumerWZ")
                                    {
                                        array5.SetValue("NumerWZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataWZ")
                                    {
                                        array5.SetValue("DataWZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "WartoscWZ")
                                    {
                                        array5.SetValue("WartoscWZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataWydaniaWZ")
                                    {
                                        array5.SetValue("DataWydaniaWZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "OdbiorcaWZ")
                                    {
                                        array5.SetValue("OdbiorcaWZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NumerFaWZ")
                                    {
                                        array5.SetValue("NumerFaWZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataFaWZ")
                                    {
                                        array5.SetValue("DataFaWZ", i - 1, j - 1);
                                    }


                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    array5.SetValue(rows[i - 1].Cells[j - 1].Value, i, j - 1);
                                }

                            }
                        }



                        Range start9;

                        Range end9;
                        Range xlRange9;

                        // The WZ value block starts at row 4 of WZ_Wartosc.
                        start9 = sheetSP5.get_Range(sheetSP5.Cells[4, 1], sheetSP5.Cells[4, 1]);

                        end9 = sheetSP5.get_Range(sheetSP5.Cells[rows10 + 3, columnCount], sheetSP5.Cells[rows10 + 3, columnCount]);

                        xlRange9 = sheetSP5.get_Range(start9, end9);

                        xlRange9.Value2 = array5;

                    }
                    // The header grid goes onto WZ_Wartosc from row 1.
                    table = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = table.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetSP5.Cells[1, 1];
                        Range e2 = sheetSP5.Cells[rowCount + 1, columnCount];
                        Range cells = sheetSP5.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }


                    }
                    #endregion
                    #region WZWiersz

                    // WZ lines go to sheet 9, WZ_Wiersz; array5 is rebuilt for this grid.
                    GridEXTable table8 = gridEX_mag_WZWiersz.RootTable;
                    rows = gridEX_mag_WZWiersz.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = table8.Columns.Count;

                    rows10 = rowCount;

                    array5 = Array.CreateInstance(typeof(object), new int[] { rows10, columnCount });
                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {
                                // The same empty-grid guard and listed-caption rule apply; only
                                // the six captions tested below can appear.
                                if (i == 1 && rows.Length != 0) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "Numer2WZ")
                                    {
                                        array5.SetValue("Numer2WZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodTowaruWZ")
                                    {
                                        array5.SetValue("KodTowaruWZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NazwaTowaruWZ")
                                    {
                                        array5.SetValue("NazwaTowaruWZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "JednostkaMiaryWZ")
                                    {
                                        array5.SetValue("JednostkaMiaryWZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "CenaJednWZ")
                                    {
                                        array5.SetValue("CenaJednWZ", i - 1, j - 1);
                                    }

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "WartoscPozycjiWZ")
                                    {
                                        array5.SetValue("WartoscPozycjiWZ", i - 1, j - 1);
                                    }

                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    array5.SetValue(rows[i - 1].Cells[j - 1].Value, i, j - 1);
                                }

                            }
                        }


                        Range start10;

                        Range end10;
                        Range xlRange10;

                        // The WZ line block starts at row 4 of WZ_Wiersz.
                        start10 = sheetSP6.get_Range(sheetSP6.Cells[4, 1], sheetSP6.Cells[4, 1]);

                        end10 = sheetSP6.get_Range(sheetSP6.Cells[rows10 + 3, columnCount], sheetSP6.Cells[rows10 + 3, columnCount]);

                        xlRange10 = sheetSP6.get_Range(start10, end10);

                        xlRange10.Value2 = array5;

                    }
                    // The header grid goes onto the last sheet, WZ_Wiersz, from row 1.
                    table = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = table.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheetSP6.Cells[1, 1];
                        Range e2 = sheetSP6.Cells[rowCount + 1, columnCount];
                        Range cells = sheetSP6.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }


                    }

                    #endregion
                    // Called at the end of the warehouse path; the call after the try runs as
                    // well.
                    kursorek.ZerujKursor();
                }
                #endregion

                #region JPK KR

                // The ledger export fills three sheets: the journal, the account entries and the
                // account balances, each with the header grid above it. This branch has no
                // ZerujKursor call of its own and relies on the one after the try.
                if (tp_TypJPK == TypyJPK.JPK_KR)
                {
                    Microsoft.Office.Interop.Excel.Application _Excel = new Microsoft.Office.Interop.Excel.Application();

                    _Excel.DisplayAlerts = false;

                    _Excel.Visible = true;

                    Microsoft.Office.Interop.Excel.Workbooks workbooks = _Excel.Workbooks;

                    Microsoft.Office.Interop.Excel.Workbook _workbook = workbooks.Add(System.Type.Missing);

                    _workbook.Activate();

                    Sheets sheets = _workbook.Sheets;

                    // The three checks guarantee sheets 1 to 3 exist before they are taken by
                    // position.
                    if (_workbook.Worksheets.Count < 1)
                    {
                        _workbook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                    }
                    if (_workbook.Worksheets.Count < 2)
                    {
                        _workbook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                    }
                    if (_workbook.Worksheets.Count < 3)
                    {
                        _workbook.Worksheets.Add(System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                    }

                    Worksheet sheet1 = (Worksheet)sheets.get_Item(1);
                    Worksheet sheet2 = (Worksheet)sheets.get_Item(2);
                    Worksheet sheet3 = (Worksheet)sheets.get_Item(3);
                    sheet1.Columns.ColumnWidth = 20;
                    sheet2.Columns.ColumnWidth = 20;
                    sheet3.Columns.ColumnWidth = 20;


                    // Sheet 1 takes the journal, sheet 2 the account entries and sheet 3 the
                    // balances.
                    sheet1.Name = "Dziennik";
                    sheet2.Name = "KontoZapis";
                    sheet3.Name = "ZOiS";

                    bool pomin = false;


                    #region DZIENNIK

                    // The journal block follows the invoice pattern: grid rows plus one caption
                    // row, no totals, columns A and B empty, and at least one journal row needed
                    // for the caption step.
                    GridEXTable table = gridEX_kr_Dziennik.RootTable;
                    GridEXRow[] rows = gridEX_kr_Dziennik.GetRows();
                    int rowCount = rows.Length + 1;
                    int columnCount = table.Columns.Count;

                    int rows10 = rowCount;

                    // Declared as Array but created as object[,]; SetValue with two indexes fills
                    // it like array[i, j].
                    Array array = new object[rows10, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {

                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    // Captions from the first row, with the tested journal field
                                    // codes set to the same text.
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "LpZapisuDziennika")
                                    {
                                        array.SetValue("LpZapisuDziennika", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NrZapisuDziennika")
                                    {
                                        array.SetValue("NrZapisuDziennika", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "OpisDziennika")
                                    {
                                        array.SetValue("OpisDziennika", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NrDowoduKsiegowego")
                                    {
                                        array.SetValue("NrDowoduKsiegowego", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "RodzajDowodu")
                                    {
                                        array.SetValue("RodzajDowodu", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataOperacji")
                                    {
                                        array.SetValue("DataOperacji", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataDowodu")
                                    {
                                        array.SetValue("DataDowodu", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DataKsiegowania")
                                    {
                                        array.SetValue("DataKsiegowania", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodOperatora")
                                    {
                                        array.SetValue("KodOperatora", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "OpisOperacji")
                                    {
                                        array.SetValue("OpisOperacji", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "DziennikKwotaOperacji")
                                    {
                                        array.SetValue("DziennikKwotaOperacji", 0, j - 1);
                                    }



                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    // Journal values go as display text, like the VAT blocks.
                                    array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);
                                }

                            }
                        }


                        Range start3;

                        Range end3;
                        Range xlRange3;

                        // The journal block starts at row 4 of Dziennik, rows10 rows tall, leaving
                        // rows 1 to 3 for the header grid.
                        start3 = sheet1.get_Range(sheet1.Cells[4, 1], sheet1.Cells[4, 1]);

                        end3 = sheet1.get_Range(sheet1.Cells[rows10 + 3, columnCount], sheet1.Cells[rows10 + 3, columnCount]);

                        xlRange3 = sheet1.get_Range(start3, end3);



                        xlRange3.Value2 = array;


                    }
                    #endregion

                    #region NAGLOWEK VAT

                    // The header grid goes onto Dziennik from row 1, after the journal block.
                    GridEXTable tableNag = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = tableNag.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e1 = sheet1.Cells[1, 1];
                        Range e2 = sheet1.Cells[rowCount + 1, columnCount];
                        Range cells = sheet1.Range[e1, e2];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }
                    }
                    #endregion

                    #region KONTOZAPIS
                    // Account entries go to sheet 2. array gets a fresh object[,] sized for this
                    // grid, so the journal array is no longer held here.
                    GridEXTable table2 = gridEX_kr_KontoZapis.RootTable;
                    rows = gridEX_kr_KontoZapis.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = table2.Columns.Count;

                    rows10 = rowCount;

                    array = new object[rows10, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {

                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    // Captions from the first row; the tested debit and credit
                                    // field codes keep the same text. At least one entry row is
                                    // needed.
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "LpZapisu")
                                    {
                                        array.SetValue("LpZapisu", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "NrZapisu")
                                    {
                                        array.SetValue("NrZapisu", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodKontaWinien")
                                    {
                                        array.SetValue("KodKontaWinien", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KwotaWinien")
                                    {
                                        array.SetValue("KwotaWinien", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KwotaWinienWaluta")
                                    {
                                        array.SetValue("KwotaWinienWaluta", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodWalutyWinien")
                                    {
                                        array.SetValue("KodWalutyWinien", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "OpisZapisuWinien")
                                    {
                                        array.SetValue("OpisZapisuWinien", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodKontaMa")
                                    {
                                        array.SetValue("KodKontaMa", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KwotaMa")
                                    {
                                        array.SetValue("KwotaMa", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KwotaMaWaluta")
                                    {
                                        array.SetValue("KwotaMaWaluta", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodWalutyMa")
                                    {
                                        array.SetValue("KodWalutyMa", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "OpisZapisuMA")
                                    {
                                        array.SetValue("OpisZapisuMA", 0, j - 1);
                                    }
                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    // The data step skips the extra last pass, so entry rows fill
                                    // indexes 1 to rows.Length.
                                    array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);
                                }

                            }
                        }


                        Range start2;

                        Range end2;
                        Range xlRange2;

                        // The entry block starts at row 4 of KontoZapis.
                        start2 = sheet2.get_Range(sheet2.Cells[4, 1], sheet2.Cells[4, 1]);

                        end2 = sheet2.get_Range(sheet2.Cells[rows10 + 3, columnCount], sheet2.Cells[rows10 + 3, columnCount]);

                        xlRange2 = sheet2.get_Range(start2, end2);

                        xlRange2.Value2 = array;


                    }
                    #endregion

                    #region NAGLOWEK VAT

                    // The header grid goes onto KontoZapis from row 1.
                    GridEXTable tableNag2 = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = tableNag2.Columns.Count;

                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e12 = sheet2.Cells[1, 1];
                        Range e22 = sheet2.Cells[rowCount + 1, columnCount];
                        Range cells = sheet2.Range[e12, e22];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }


                    }
                    #endregion

                    #region ZOiS
                    // Account balances go to sheet 3, again in a fresh object[,] with grid rows
                    // plus one caption row.
                    GridEXTable table3 = gridEX_kr_ZOiS.RootTable;
                    rows = gridEX_kr_ZOiS.GetRows();
                    rowCount = rows.Length + 1;
                    columnCount = table3.Columns.Count;

                    rows10 = rowCount;

                    array = new object[rows10, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rows10; i++)
                        {
                            for (int j = 3; j <= columnCount; j++)
                            {

                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    // Captions from the first row; the tested account, category
                                    // and balance codes keep the same text.
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodKonta")
                                    {
                                        array.SetValue("KodKonta", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "OpisKonta")
                                    {
                                        array.SetValue("OpisKonta", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "TypKonta")
                                    {
                                        array.SetValue("TypKonta", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodZespolu")
                                    {
                                        array.SetValue("KodZespolu", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "OpisZespolu")
                                    {
                                        array.SetValue("OpisZespolu", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodKategorii")
                                    {
                                        array.SetValue("KodKategorii", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "OpisKategorii")
                                    {
                                        array.SetValue("OpisKategorii", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "KodPodkategorii")
                                    {
                                        array.SetValue("KodPodkategorii", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "OpisPodkategorii")
                                    {
                                        array.SetValue("OpisPodkategorii", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "BilansOtwarciaWinien")
                                    {
                                        array.SetValue("BilansOtwarciaWinien", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "BilansOtwarciaMa")
                                    {
                                        array.SetValue("BilansOtwarciaMa", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "ObrotyWinien")
                                    {
                                        array.SetValue("ObrotyWinien", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "ObrotyMa")
                                    {
                                        array.SetValue("ObrotyMa", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "ObrotyWinienNarast")
                                    {
                                        array.SetValue("ObrotyWinienNarast", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "ObrotyMaNarast")
                                    {
                                        array.SetValue("ObrotyMaNarast", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "SaldoWinien")
                                    {
                                        array.SetValue("SaldoWinien", 0, j - 1);
                                    }
                                    if (rows[i - 1].Cells[j - 1].Column.Caption == "SaldoMa")
                                    {
                                        array.SetValue("SaldoMa", 0, j - 1);
                                    }


                                }
                                if (i != rows.Length + 1) //je nie jest to ostatni wiersz to wpisuj do tablicy i
                                {
                                    // Balance values go as display text; the extra last pass is
                                    // skipped.
                                    array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                                }

                            }
                        }


                        Range start3;

                        Range end3;
                        Range xlRange3;

                        // The balance block starts at row 4 of ZOiS.
                        start3 = sheet3.get_Range(sheet3.Cells[4, 1], sheet3.Cells[4, 1]);

                        end3 = sheet3.get_Range(sheet3.Cells[rows10 + 3, columnCount], sheet3.Cells[rows10 + 3, columnCount]);

                        xlRange3 = sheet3.get_Range(start3, end3);

                        xlRange3.Value2 = array;


                    }
                    #endregion

                    #region NAGLOWEK2 VAT

                    // The header grid goes onto ZOiS from row 1, the last write of this branch.
                    GridEXTable tableNag3 = gridEXNaglowek.RootTable;
                    rows = gridEXNaglowek.GetRows();
                    rowCount = rows.Length;
                    columnCount = tableNag3.Columns.Count;


                    array = new object[rowCount + 1, columnCount];

                    if (rowCount > 0)
                    {
                        for (int i = 1; i <= rowCount; i++)
                        {
                            for (int j = 2; j <= columnCount; j++) //2
                            {
                                if (i == 1) //jesli wiersz to pierwszy to pobierz nazwy kolumn
                                {
                                    array.SetValue(rows[i - 1].Cells[j - 1].Column.Caption, i - 1, j - 1);

                                }
                                array.SetValue(rows[i - 1].Cells[j - 1].Text, i, j - 1);

                            }
                        }
                        Range e13 = sheet3.Cells[1, 1];
                        Range e23 = sheet3.Cells[rowCount + 1, columnCount];
                        Range cells = sheet3.Range[e13, e23];
                        cells.Value2 = array;

                        if (pomin)
                        {
                            MessageBox.Show("Pominięto grupowanie pozycji zakupu po okresie, ponieważ nie każda pozycja posiada wypełniony okres.");
                        }


                    }
                    #endregion

                }
                #endregion

                #region JPK V7
                // The V7 export ignores Shift and always uses file export: three dialogs in turn
                // for the declaration, sales and purchases. Each dialog opens whatever happened
                // with the ones before it.
                if (tp_TypJPK == TypyJPK.JPK_V7)
                {
                    // One stream variable serves all three files; it ends up holding the file
                    // opened last, or null when every dialog is cancelled.
                    Stream wyjscie = null;

                    try
                    {
                        SaveFileDialog saveFileDialog = new SaveFileDialog();
                        saveFileDialog.Filter = "Excel File (*.xls)|*.xls";
                        saveFileDialog.Title = "PLIK";
                        // The default name joins the declaration prefix with the current header
                        // id; cancelling skips only this file.
                        saveFileDialog.FileName = "JPK_V7_Deklaracja" + iIdNaglowkaGlobal;

                        if (saveFileDialog.ShowDialog() == DialogResult.OK)
                        {

                            // FileMode.Create replaces any existing file of the chosen name.
                            wyjscie = new FileStream(saveFileDialog.FileName, FileMode.Create);
                            // A fresh exporter per file, set up as in the VAT file mode, with
                            // headers and format styles included.
                            GridEXExporter gridEXExporter = new GridEXExporter();

                            gridEXExporter.IncludeExcelProcessingInstruction = true;

                            gridEXExporter.IncludeFormatStyle = true;

                            gridEXExporter.IncludeHeaders = true;

                            gridEXExporter.GridEX = gridEX_V7_Deklaracja;

                            gridEXExporter.Export(wyjscie);
                        }

                        // The sales dialog opens whether the declaration was saved or not.
                        SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                        saveFileDialog1.Filter = "Excel File (*.xls)|*.xls";
                        saveFileDialog1.Title = "PLIK SPRZEDAŻY";
                        saveFileDialog1.FileName = "JPK_V7_Sprzedaż" + iIdNaglowkaGlobal;

                        if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                        {
                            // The previous stream is closed before wyjscie is reassigned, so the
                            // finally block only has to close the last one.
                            if (wyjscie != null)
                            {
                                wyjscie.Close();
                            }

                            wyjscie = new FileStream(saveFileDialog1.FileName, FileMode.Create);
                            GridEXExporter gridEXExporter = new GridEXExporter();

                            gridEXExporter.IncludeExcelProcessingInstruction = true;

                            gridEXExporter.IncludeFormatStyle = true;

                            gridEXExporter.IncludeHeaders = true;

                            gridEXExporter.GridEX = gridEX_V7_Sprzedaz;

                            gridEXExporter.Export(wyjscie);
                        }

                        // The purchase dialog opens whether or not the two earlier files were
                        // saved.
                        SaveFileDialog saveFileDialog2 = new SaveFileDialog();
                        saveFileDialog2.Filter = "Excel File (*.xls)|*.xls";
                        saveFileDialog2.Title = "PLIK Zakupu";
                        saveFileDialog2.FileName = "JPK_V7_Zakup" + iIdNaglowkaGlobal;

                        if (saveFileDialog2.ShowDialog() == DialogResult.OK)
                        {
                            // Whichever earlier file is still open is closed here before the
                            // purchase file is created.
                            if (wyjscie != null)
                            {
                                wyjscie.Close();
                            }

                            wyjscie = new FileStream(saveFileDialog2.FileName, FileMode.Create);
                            GridEXExporter gridEXExporter = new GridEXExporter();

                            gridEXExporter.IncludeExcelProcessingInstruction = true;

                            gridEXExporter.IncludeFormatStyle = true;

                            gridEXExporter.IncludeHeaders = true;

                            gridEXExporter.GridEX = gridEX_V7_Zakup;

                            gridEXExporter.Export(wyjscie);
                        }

                    }
                    catch (Exception ex)
                    {
                        // Errors from any of the three exports stop here with their message only;
                        // they do not reach the outer catch, and the handler continues to the
                        // ZerujKursor call after the try.
                        MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                        // Flush and Close apply to the last stream opened; earlier ones were
                        // already closed before each reassignment.
                        if (wyjscie != null)
                        {
                            wyjscie.Flush();
                            wyjscie.Close();
                            wyjscie.Dispose();
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Called first because the return below skips the ZerujKursor call after the try.
                kursorek.ZerujKursor();
                // Answering No does nothing more; any other answer shows the stack trace in a
                // second box.
                if (MessageBox.Show("Podczas Zapisu do Excela wystąpił błąd \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie pliku Xml", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No) { }
                else
                {
                    MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas pobierania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Leaves without reaching the ZerujKursor call after the try, which has already
                // run at the top of this catch.
                return;
            }
            // Reached after every branch that did not throw, including KR and V7, which have no
            // call of their own. For the VAT workbook, FA and MAG paths this is the second call.
            kursorek.ZerujKursor();
        }

    }
}
