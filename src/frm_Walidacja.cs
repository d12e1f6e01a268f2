/*
 * Runs a window that checks an XML file the user picks against an XSD chosen by the JPK type from
 * frm_Lista.PobierzTYPJPK, and lists each validation message as a row in a Janus grid. Every
 * message goes through DodajLog, which adds a row to the "Logi" table that gridEXLog is bound to.
 * The constructor puts a delegate to DodajLog in BaseData.DelegatWalidacja, so frm_Walidacja_0 can
 * write into the same log. It also registers the window under E_Okna.WalidacjaXML, and Dispose
 * removes that entry. The export button writes the grid to a temporary file and opens it in Excel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Janus.Windows.UI.Dock;
using Janus.Windows.GridEX;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX.Export;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace JPK
{
    public class frm_Walidacja : System.Windows.Forms.Form
    {
        private Janus.Windows.EditControls.UIButton cmd_waliduj;
        private Janus.Windows.EditControls.UIButton cmd_anuluj;
        /// <summary>
        /// Status codes are 0 for information, 1 for warning and 2 for error. Any other value
        /// leaves the Status cell as DBNull, so the row gets no icon.
        /// </summary>
        public delegate void DodajDoLogu(string info, int status);
        private DodajDoLogu del;
        private System.Windows.Forms.OpenFileDialog OpenFileDialog;
        private Janus.Windows.GridEX.GridEX gridEXLog;
        private System.Windows.Forms.ImageList Obrazki;
        private Janus.Windows.EditControls.UIButton cmd_Export;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.Label lab_wczytywanie;

        public DodajDoLogu Delegat
        {
            get { return del; }
            private set { value = del; }
        }

        /// <summary>
        /// Clears the log and points BaseData.DelegatWalidacja back at this form's DodajLog. The
        /// constructor of any other frm_Walidacja instance would have replaced it.
        /// </summary>
        public void Zeruj()
        {
            Ds.Tables["Logi"].Rows.Clear();
            gridEXLog.Refresh();

            BaseData.DelegatWalidacja = del;
        }

        public void LabelWczytywanieVisible(bool widocznosc)
        {
            if (widocznosc)
                lab_wczytywanie.Visible = true;
            else
                lab_wczytywanie.Visible = false;
        }

        /// <summary>
        /// Holds the single "Logi" table made in the constructor. DodajLog, Zeruj and
        /// cmd_waliduj_Click all look it up by that name.
        /// </summary>
        private System.Data.DataSet Ds = new System.Data.DataSet();

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public frm_Walidacja()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Centres the label on the form's outer size. For example, a 400x300 form with a
            // 100x20 label puts the label at (150, 140).
            lab_wczytywanie.Location = new System.Drawing.Point((this.Size.Width / 2 - lab_wczytywanie.Width / 2), (this.Size.Height / 2 - lab_wczytywanie.Height / 2));
            lab_wczytywanie.Visible = false;

            //wskaznik do funcji dodajacej log
            this.del = new DodajDoLogu(DodajLog);

            // Whichever instance was constructed last receives the messages sent by
            // frm_Walidacja_0.
            BaseData.DelegatWalidacja = del;

            //
            //Inicjalizacja danych
            //
            System.Data.DataTable tmp = new System.Data.DataTable("Logi");
            // Status holds display text, not the numeric code, so the grid shows the word and
            // gridLogi_FormattingRow compares strings.
            tmp.Columns.Add("Komunikat", System.Type.GetType("System.String"));
            tmp.Columns.Add("Status", System.Type.GetType("System.String"));
            Ds.Tables.Add(tmp);
            // The grid reads the table through DataSource plus DataMember. Rows added later appear
            // after Refresh.
            gridEXLog.DataSource = Ds;
            gridEXLog.DataMember = "Logi";
            //
            //Koniec inicjalizacji danych
            //
            BaseData.ZapiszUchwytOkna(BaseData.E_Okna.WalidacjaXML, this);
        }

        private void cmd_anuluj_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void gridLogi_FormattingRow(object sender, RowLoadEventArgs e)
        {
            // A null status comes from DodajLog receiving a code outside 0 to 2. Skipping it
            // avoids calling ToString on DBNull.
            if (e.Row.Cells["Status"].Value == DBNull.Value) return;

            // Indexes 0, 1 and 2 are the Obrazki images keyed INFO, UWAGA and STOP in
            // InitializeComponent. The strings must match the ones DodajLog writes.
            if (e.Row.Cells["Status"].Value.ToString() == "Informacja") e.Row.Cells["Status"].ImageIndex = 0;
            if (e.Row.Cells["Status"].Value.ToString() == "Ostrzeżenie") e.Row.Cells["Status"].ImageIndex = 1;
            if (e.Row.Cells["Status"].Value.ToString() == "Błąd") e.Row.Cells["Status"].ImageIndex = 2;
        }

        /// <summary>
        /// Example: DodajLog("x", 1) adds a row with Komunikat "x" and Status "Ostrzeżenie", which
        /// then gets icon 1.
        /// </summary>
        public void DodajLog(string sInfo, int iStatus)
        {
            //wciskamy dane do tabelki
            System.Data.DataRow drow = Ds.Tables["Logi"].NewRow();
            drow["Komunikat"] = sInfo;
            if (iStatus == 0) drow["Status"] = "Informacja";
            if (iStatus == 1) drow["Status"] = "Ostrzeżenie";
            if (iStatus == 2) drow["Status"] = "Błąd";
            Ds.Tables["Logi"].Rows.Add(drow);
            // The grid is refreshed after every row, so messages show up while the reader is still
            // running.
            this.gridEXLog.Refresh();
        }
        /// <summary>
        /// Receives each schema message from the XmlReader. Warnings become status 1 and everything
        /// else status 2. The catch stops a logging failure from propagating into the reader's Read
        /// loop.
        /// </summary>
        public void ValidationCallBack(object sender, System.Xml.Schema.ValidationEventArgs args)
        {
            try
            {

                if (args.Severity == System.Xml.Schema.XmlSeverityType.Warning)
                {
                    this.DodajLog(args.Message, 1);
                }
                else
                {
                    this.DodajLog(args.Message, 2);
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }

        private void cmd_waliduj_Click(object sender, System.EventArgs e)
        {
            // The log must be empty before reading, because the verdict below is decided only by
            // whether any row was added.
            Ds.Tables["Logi"].Rows.Clear();
            gridEXLog.Refresh();
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Stays empty if the JPK type matches none of the branches. The verdict messages
                // then show no schema name.
                String Schemat = "";

                try
                {
                    System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                    settings.ValidationType = System.Xml.ValidationType.Schema;
                    // Schemas declared inline or through schemaLocation in the file are used as
                    // well. ReportValidationWarnings makes warnings reach the callback, so a
                    // warning alone also marks the file as not conforming.
                    settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessInlineSchema;
                    settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessSchemaLocation;
                    settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;

                    settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(ValidationCallBack);

                    // Each branch calls PobierzTYPJPK again. The branches compare against
                    // different strings, so for a steady type value at most one schema is added.
                    if (frm_Lista.PobierzTYPJPK().ToString() == "JPK_V7")
                    {
                        Schemat = "schemat_JPK_V7M(2).xsd";
                        // The schema is given as a bare relative file name, so the XSD must be
                        // found where a relative path resolves.
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2021/12/27/11148/", Schemat);
                    }

                    if (frm_Lista.PobierzTYPJPK().ToString() == "JPK_VAT")
                    {
                        Schemat = "Schemat_JPK_VAT(3)_v1-1.xsd";
                        settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2017/11/13/1113/", "Schemat_JPK_VAT(3)_v1-1.xsd");
                    }
                    if (frm_Lista.PobierzTYPJPK().ToString() == "JPK_FA")
                    {
                        Schemat = "Schemat_JPK_FA(2)_v1-0.xsd";
                        settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2019/03/21/03211/", "Schemat_JPK_FA(2)_v1-0.xsd");
                    }
                    if (frm_Lista.PobierzTYPJPK().ToString() == "JPK_MAG")
                    {
                        Schemat = "Schemat_JPK_MAG(1)_v1-0.xsd";
                        settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2016/03/09/03093/", "Schemat_JPK_MAG(1)_v1-0.xsd");
                    }
                    if (frm_Lista.PobierzTYPJPK().ToString() == "JPK_KR")
                    {
                        Schemat = "Schemat_JPK_KR(1)_v1-0.xsd";
                        settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2016/03/09/03091/", "Schemat_JPK_KR(1)_v1-0.xsd");
                    }
                    // Reading to the end is what drives validation; the content itself is not
                    // used. Schema problems go to ValidationCallBack, while malformed XML throws
                    // into the catch.
                    System.Xml.XmlReader reader = System.Xml.XmlReader.Create(@dialog.FileName, settings);
                    while (reader.Read()) ;
                }
                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
                    // Returning here skips the verdict, so a file that fails to load is never
                    // reported as conforming just because the log is empty.
                    return;
                }
                // Zero rows means no error or warning was raised during the read.
                if (Ds.Tables["Logi"].Rows.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show("Plik xml JEST zgodny ze schematem: " + Schemat, "Walidacja xml", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Plik xml NIE JEST zgodny ze schematem: " + Schemat, "Walidacja xml", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }

                gridEXLog.Refresh();
            }


        }
        private void cmd_Export_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A GUID file name in the temp folder keeps repeated exports from overwriting each
                // other.
                string path = System.IO.Path.GetTempPath() + System.Guid.NewGuid().ToString() + ".xml";
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                // Export to any stream, e.g. a filestream.

                GridEXExporter gridEXExporter;

                gridEXExporter = new GridEXExporter();
                gridEXExporter.IncludeHeaders = true;
                gridEXExporter.IncludeFormatStyle = true;
                // All rows, including collapsed ones, are exported together with headers and
                // format styles.
                gridEXExporter.ExportMode = Janus.Windows.GridEX.ExportMode.AllRows;
                gridEXExporter.SheetName = "Eksport danych";
                gridEXExporter.IncludeCollapsedRows = true;

                FileStream stream = new FileStream(path, FileMode.OpenOrCreate);
                gridEXExporter.GridEX = this.gridEXLog;
                gridEXExporter.Export(stream);
                // The stream is closed before Excel opens the path, so the file is complete when
                // it is read.
                stream.Close();

                stream.Dispose();
                gridEXExporter.Dispose();
                gridEXExporter = null;
                Microsoft.Office.Interop.Excel.Application excel = new Microsoft.Office.Interop.Excel.Application();
                excel.Visible = false;
                Microsoft.Office.Interop.Excel.Workbook wbFull = excel.Workbooks.Open(path, Type.Missing, Type.Missing, true);
                // Excel stays hidden while the workbook opens and is then shown, and it is left
                // running for the user.
                excel.Visible = true;

                System.Windows.Forms.Cursor.Current = Cursors.Default;

            }
            catch (System.Exception ex)
            {
                // The wait cursor set above is restored on the failure path too.
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is null if InitializeComponent never ran.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            //odrejstrowanie uchwytu okna
            BaseData.UsunOkno(BaseData.E_Okna.WalidacjaXML);
            
            // The window entry in BaseData is removed before this point whether disposing is true
            // or false. This pairs with the registration in the constructor.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Walidacja));
            Janus.Windows.GridEX.GridEXLayout gridEXLog_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this.cmd_waliduj = new Janus.Windows.EditControls.UIButton();
            this.cmd_anuluj = new Janus.Windows.EditControls.UIButton();
            this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.gridEXLog = new Janus.Windows.GridEX.GridEX();
            this.Obrazki = new System.Windows.Forms.ImageList(this.components);
            this.cmd_Export = new Janus.Windows.EditControls.UIButton();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.lab_wczytywanie = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXLog)).BeginInit();
            this.SuspendLayout();
            // 
            // cmd_waliduj
            // 
            resources.ApplyResources(this.cmd_waliduj, "cmd_waliduj");
            this.cmd_waliduj.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cmd_waliduj.Name = "cmd_waliduj";
            this.cmd_waliduj.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.cmd_waliduj.Click += new System.EventHandler(this.cmd_waliduj_Click);
            // 
            // cmd_anuluj
            // 
            resources.ApplyResources(this.cmd_anuluj, "cmd_anuluj");
            this.cmd_anuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmd_anuluj.Icon = ((System.Drawing.Icon)(resources.GetObject("cmd_anuluj.Icon")));
            this.cmd_anuluj.Name = "cmd_anuluj";
            this.cmd_anuluj.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.cmd_anuluj.Click += new System.EventHandler(this.cmd_anuluj_Click);
            // 
            // OpenFileDialog
            // 
            resources.ApplyResources(this.OpenFileDialog, "OpenFileDialog");
            // 
            // gridEXLog
            // 
            this.gridEXLog.AllowCardSizing = false;
            this.gridEXLog.AllowColumnDrag = false;
            this.gridEXLog.AllowDrop = true;
            resources.ApplyResources(this.gridEXLog, "gridEXLog");
            this.gridEXLog.ColumnAutoResize = true;
            this.gridEXLog.ColumnSetNavigation = Janus.Windows.GridEX.ColumnSetNavigation.Table;
            resources.ApplyResources(gridEXLog_DesignTimeLayout, "gridEXLog_DesignTimeLayout");
            this.gridEXLog.DesignTimeLayout = gridEXLog_DesignTimeLayout;
            this.gridEXLog.GroupByBoxVisible = false;
            this.gridEXLog.GroupRowVisualStyle = Janus.Windows.GridEX.GroupRowVisualStyle.Outlook2003;
            this.gridEXLog.HideSelection = Janus.Windows.GridEX.HideSelection.Highlight;
            this.gridEXLog.ImageList = this.Obrazki;
            this.gridEXLog.Name = "gridEXLog";
            this.gridEXLog.PreviewRowFormatStyle.BackColor = System.Drawing.SystemColors.Window;
            this.gridEXLog.ScrollBars = Janus.Windows.GridEX.ScrollBars.Vertical;
            this.gridEXLog.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            this.gridEXLog.Tag = "Down";
            this.gridEXLog.UpdateMode = Janus.Windows.GridEX.UpdateMode.DynamicCurrentRecord;
            this.gridEXLog.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
            this.gridEXLog.FormattingRow += new Janus.Windows.GridEX.RowLoadEventHandler(this.gridLogi_FormattingRow);
            // 
            // Obrazki
            // 
            this.Obrazki.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("Obrazki.ImageStream")));
            this.Obrazki.TransparentColor = System.Drawing.Color.Transparent;
            this.Obrazki.Images.SetKeyName(0, "INFO");
            this.Obrazki.Images.SetKeyName(1, "UWAGA");
            this.Obrazki.Images.SetKeyName(2, "STOP");
            // 
            // cmd_Export
            // 
            this.cmd_Export.Icon = ((System.Drawing.Icon)(resources.GetObject("cmd_Export.Icon")));
            resources.ApplyResources(this.cmd_Export, "cmd_Export");
            this.cmd_Export.Name = "cmd_Export";
            this.cmd_Export.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.cmd_Export.Click += new System.EventHandler(this.cmd_Export_Click);
            // 
            // lab_wczytywanie
            // 
            resources.ApplyResources(this.lab_wczytywanie, "lab_wczytywanie");
            this.lab_wczytywanie.Name = "lab_wczytywanie";
            // 
            // frm_Walidacja
            // 
            this.AcceptButton = this.cmd_waliduj;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.lab_wczytywanie);
            this.Controls.Add(this.cmd_Export);
            this.Controls.Add(this.gridEXLog);
            this.Controls.Add(this.cmd_anuluj);
            this.Controls.Add(this.cmd_waliduj);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimizeBox = false;
            this.Name = "frm_Walidacja";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.gridEXLog)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
