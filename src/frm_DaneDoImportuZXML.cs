/*
 * A modal dialog that collects a month, year, company and branch, then passes them to a
 * caller-supplied delegate. Each constructor stores the delegate, presets the fields from its
 * arguments, and fills the two text boxes' autocomplete lists with values read from tbl_naglowek
 * through BaseData.DajTabele. Settings in BaseData decide whether those two boxes can be edited
 * and can replace the passed-in names with defaults. When the user confirms, cmd_OK_Click packs
 * the four values into an array and invokes the stored delegate by reflection. Only after that
 * call returns does the dialog close with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Window size is locked because the minimum and maximum sizes are equal. The form stays on top
    /// and opens centred on the screen.
    /// </summary>
    public class frm_DaneDoImportuZXML : System.Windows.Forms.Form
    {
        private Janus.Windows.EditControls.UIButton cmd_OK;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Nadawca;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Oddzial;
        private Janus.Windows.EditControls.UIComboBox cmb_Okres;
        private System.Windows.Forms.Label Okres;
        private System.Windows.Forms.Label label1;
        private Janus.Windows.EditControls.UIButton cmd_Anuluj;
        private System.Windows.Forms.Label label3;
        private Janus.Windows.EditControls.UIComboBox cmb_Rok;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Holds the callback passed to whichever constructor ran. cmd_OK_Click casts it back to
        /// Delegate before invoking it.
        /// </summary>
        private object ooo = null;
        /// <summary>
        /// Set to true only by the three-argument and six-argument constructors, and only when the
        /// sender query returns exactly one row.
        /// </summary>
        private bool JedenNadawca = false;

        /// <summary>
        /// Variant with a month but no year. The month text goes straight into cmb_Okres with no
        /// conversion, and both combo boxes keep the enabled state set by the designer.
        /// </summary>
        public frm_DaneDoImportuZXML(Delegate del, string nadawca, string oddzial, string okres)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            ooo = del;
            txt_Nadawca.Text = nadawca;
            txt_Oddzial.Text = oddzial;
            cmb_Okres.Text = okres;

            // One query per column fills each autocomplete list, one entry per table row, so
            // repeated names in the table appear repeatedly. A null database value becomes an
            // empty entry, because DBNull converts to an empty string.
            System.Windows.Forms.AutoCompleteStringCollection coll = new System.Windows.Forms.AutoCompleteStringCollection();
            foreach (DataRow row in BaseData.DajTabele("select Nadawca from tbl_naglowek", "Naglowek").Rows)
            {
                coll.Add(row[0].ToString());
            }
            this.txt_Nadawca.AutoCompleteCustomSource = coll;
            this.txt_Nadawca.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txt_Nadawca.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;

            System.Windows.Forms.AutoCompleteStringCollection coll1 = new System.Windows.Forms.AutoCompleteStringCollection();
            foreach (DataRow row in BaseData.DajTabele("select Oddzial from tbl_naglowek", "Naglowek").Rows)
            {
                coll1.Add(row[0].ToString());
            }
            this.txt_Oddzial.AutoCompleteCustomSource = coll1;
            this.txt_Oddzial.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txt_Oddzial.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;

            // Only the exact, case-sensitive string "true" enables editing. Any other value,
            // including "True", locks both boxes.
            if (BaseData.ZezwolNaZmiany == "true")
            {
                txt_Nadawca.Enabled = true;
                txt_Oddzial.Enabled = true;
            }
            else
            {
                txt_Nadawca.Enabled = false;
                txt_Oddzial.Enabled = false;
            }

            // These defaults are applied after the constructor arguments, so a non-empty default
            // always replaces the name the caller passed in.
            if (BaseData.DomyslnyNadawca != "")
            {
                txt_Nadawca.Text = BaseData.DomyslnyNadawca;
            }
            if (BaseData.DomyslnyOddzial != "")
            {
                txt_Oddzial.Text = BaseData.DomyslnyOddzial;
            }
        }

        /// <summary>
        /// Variant without month or year: both combo boxes are disabled and the month label is
        /// hidden. The values later sent to the callback are whatever those combo boxes hold.
        /// </summary>
        public frm_DaneDoImportuZXML(Delegate del, string nadawca, string oddzial)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            ooo = del;
            txt_Nadawca.Text = nadawca;
            txt_Oddzial.Text = oddzial;

            cmb_Okres.Enabled = false;
            cmb_Rok.Enabled = false;
            Okres.Visible = false;

            System.Windows.Forms.AutoCompleteStringCollection coll = new System.Windows.Forms.AutoCompleteStringCollection();
            foreach (DataRow row in BaseData.DajTabele("select Nadawca from tbl_naglowek", "Naglowek").Rows)
            {
                coll.Add(row[0].ToString());
            }
            // For example, a table with one header row gives Count 1 and sets the flag, while two
            // rows leave it false. Equal names in different rows still count separately.
            if (coll.Count == 1)
            {
                JedenNadawca = true;
            }

            this.txt_Nadawca.AutoCompleteCustomSource = coll;
            this.txt_Nadawca.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txt_Nadawca.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;

            System.Windows.Forms.AutoCompleteStringCollection coll1 = new System.Windows.Forms.AutoCompleteStringCollection();
            foreach (DataRow row in BaseData.DajTabele("select Oddzial from tbl_naglowek", "Naglowek").Rows)
            {
                coll1.Add(row[0].ToString());
            }
            this.txt_Oddzial.AutoCompleteCustomSource = coll1;
            this.txt_Oddzial.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txt_Oddzial.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;

            if (BaseData.ZezwolNaZmiany == "true")
            {
                txt_Nadawca.Enabled = true;
                txt_Oddzial.Enabled = true;
            }
            else
            {
                txt_Nadawca.Enabled = false;
                txt_Oddzial.Enabled = false;
            }

            if (BaseData.DomyslnyNadawca != "")
            {
                txt_Nadawca.Text = BaseData.DomyslnyNadawca;
            }
            if (BaseData.DomyslnyOddzial != "")
            {
                txt_Oddzial.Text = BaseData.DomyslnyOddzial;
            }
        }

        /// <summary>
        /// Variant that takes the month as a number and shows it in the combo box's Roman-numeral
        /// form.
        /// </summary>
        public frm_DaneDoImportuZXML(Delegate del, string nadawca, string oddzial, string rok, string okres)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            ooo = del;
            txt_Nadawca.Text = nadawca;
            txt_Oddzial.Text = oddzial;
            cmb_Okres.Enabled = true;
            cmb_Rok.Enabled = true;
            Okres.Visible = true;

            // Converts "1"…"12" into the "I"…"XII" items listed in cmb_Okres. The checks are
            // separate ifs, but only one can match: for example, "4" becomes "IV", and "IV" fails
            // every later test. Values that are not exactly one of these strings, such as "04" or
            // "13", pass through unchanged.
            if (okres == "1")
            {
                okres = "I";
            }
            if (okres == "2")
            {
                okres = "II";
            }
            if (okres == "3")
            {
                okres = "III";
            }
            if (okres == "4")
            {
                okres = "IV";
            }
            if (okres == "5")
            {
                okres = "V";
            }
            if (okres == "6")
            {
                okres = "VI";
            }
            if (okres == "7")
            {
                okres = "VII";
            }
            if (okres == "8")
            {
                okres = "VIII";
            }
            if (okres == "9")
            {
                okres = "IX";
            }
            if (okres == "10")
            {
                okres = "X";
            }
            if (okres == "11")
            {
                okres = "XI";
            }
            if (okres == "12")
            {
                okres = "XII";
            }

            // The year is passed through as given and should match one of the cmb_Rok items, for
            // example "2015".
            cmb_Okres.Text = okres;
            cmb_Rok.Text = rok;

            System.Windows.Forms.AutoCompleteStringCollection coll = new System.Windows.Forms.AutoCompleteStringCollection();
            foreach (DataRow row in BaseData.DajTabele("select Nadawca from tbl_naglowek", "Naglowek").Rows)
            {
                coll.Add(row[0].ToString());
            }
            this.txt_Nadawca.AutoCompleteCustomSource = coll;
            this.txt_Nadawca.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txt_Nadawca.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;

            System.Windows.Forms.AutoCompleteStringCollection coll1 = new System.Windows.Forms.AutoCompleteStringCollection();
            foreach (DataRow row in BaseData.DajTabele("select Oddzial from tbl_naglowek", "Naglowek").Rows)
            {
                coll1.Add(row[0].ToString());
            }
            this.txt_Oddzial.AutoCompleteCustomSource = coll1;
            this.txt_Oddzial.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txt_Oddzial.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;

            if (BaseData.ZezwolNaZmiany == "true")
            {
                txt_Nadawca.Enabled = true;
                txt_Oddzial.Enabled = true;
            }
            else
            {
                txt_Nadawca.Enabled = false;
                txt_Oddzial.Enabled = false;
            }

            if (BaseData.DomyslnyNadawca != "")
            {
                txt_Nadawca.Text = BaseData.DomyslnyNadawca;
            }
            if (BaseData.DomyslnyOddzial != "")
            {
                txt_Oddzial.Text = BaseData.DomyslnyOddzial;
            }
        }


        /// <summary>
        /// Variant that passes the month text through without numeric conversion. The last argument
        /// only affects the window title.
        /// </summary>
        public frm_DaneDoImportuZXML(Delegate del, string nadawca, string oddzial, string rok, string okres, string przypisywanie)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            ooo = del;
            txt_Nadawca.Text = nadawca;
            txt_Oddzial.Text = oddzial;
            cmb_Okres.Enabled = true;
            cmb_Rok.Enabled = true;
            Okres.Visible = true;
            // Unlike the five-argument constructor, no number-to-numeral mapping happens here. The
            // caller must already supply "I"…"XII".
            cmb_Okres.Text = okres;
            cmb_Rok.Text = rok;
            // Exact string comparison: any other text keeps the designer title "Import...".
            if (przypisywanie == "Wypełnianie okresu")
            {
                this.Text = "Wypełenianie okresu";
            }

            System.Windows.Forms.AutoCompleteStringCollection coll = new System.Windows.Forms.AutoCompleteStringCollection();
            foreach (DataRow row in BaseData.DajTabele("select Nadawca from tbl_naglowek", "Naglowek").Rows)
            {
                coll.Add(row[0].ToString());
            }
            if (coll.Count == 1)
            {
                JedenNadawca = true;
            }

            this.txt_Nadawca.AutoCompleteCustomSource = coll;
            this.txt_Nadawca.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txt_Nadawca.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;

            System.Windows.Forms.AutoCompleteStringCollection coll1 = new System.Windows.Forms.AutoCompleteStringCollection();
            foreach (DataRow row in BaseData.DajTabele("select Oddzial from tbl_naglowek", "Naglowek").Rows)
            {
                coll1.Add(row[0].ToString());
            }
            this.txt_Oddzial.AutoCompleteCustomSource = coll1;
            this.txt_Oddzial.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txt_Oddzial.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;

            if (BaseData.ZezwolNaZmiany == "true")
            {
                txt_Nadawca.Enabled = true;
                txt_Oddzial.Enabled = true;
            }
            else
            {
                txt_Nadawca.Enabled = false;
                txt_Oddzial.Enabled = false;
            }

            if (BaseData.DomyslnyNadawca != "")
            {
                txt_Nadawca.Text = BaseData.DomyslnyNadawca;
            }
            if (BaseData.DomyslnyOddzial != "")
            {
                txt_Oddzial.Text = BaseData.DomyslnyOddzial;
            }

        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on explicit disposal, not when the method
            // runs from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem1 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem2 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem3 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem4 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem5 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem6 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem7 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem8 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem9 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem10 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem11 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem12 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem13 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem14 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem15 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem16 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem17 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem18 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem19 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem20 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem21 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem22 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem23 = new Janus.Windows.EditControls.UIComboBoxItem();
            Janus.Windows.EditControls.UIComboBoxItem uiComboBoxItem24 = new Janus.Windows.EditControls.UIComboBoxItem();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_DaneDoImportuZXML));
            this.cmd_OK = new Janus.Windows.EditControls.UIButton();
            this.txt_Nadawca = new Janus.Windows.GridEX.EditControls.EditBox();
            this.txt_Oddzial = new Janus.Windows.GridEX.EditControls.EditBox();
            this.cmb_Okres = new Janus.Windows.EditControls.UIComboBox();
            this.Okres = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cmd_Anuluj = new Janus.Windows.EditControls.UIButton();
            this.label3 = new System.Windows.Forms.Label();
            this.cmb_Rok = new Janus.Windows.EditControls.UIComboBox();
            this.SuspendLayout();
            // 
            // cmd_OK
            // 
            this.cmd_OK.Location = new System.Drawing.Point(12, 192);
            this.cmd_OK.Name = "cmd_OK";
            this.cmd_OK.Size = new System.Drawing.Size(215, 32);
            this.cmd_OK.TabIndex = 3;
            this.cmd_OK.Text = "ZATWIERDŹ";
            this.cmd_OK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_OK.Click += new System.EventHandler(this.cmd_OK_Click);
            // 
            // txt_Nadawca
            // 
            this.txt_Nadawca.Location = new System.Drawing.Point(12, 118);
            this.txt_Nadawca.MaxLength = 61;
            this.txt_Nadawca.Name = "txt_Nadawca";
            this.txt_Nadawca.Size = new System.Drawing.Size(215, 20);
            this.txt_Nadawca.TabIndex = 4;
            this.txt_Nadawca.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
            this.txt_Nadawca.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
            this.txt_Nadawca.TextChanged += new System.EventHandler(this.txt_Nadawca_TextChanged);
            // 
            // txt_Oddzial
            // 
            this.txt_Oddzial.Location = new System.Drawing.Point(12, 160);
            this.txt_Oddzial.MaxLength = 61;
            this.txt_Oddzial.Name = "txt_Oddzial";
            this.txt_Oddzial.Size = new System.Drawing.Size(215, 20);
            this.txt_Oddzial.TabIndex = 5;
            this.txt_Oddzial.TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
            this.txt_Oddzial.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2003;
            // 
            // cmb_Okres
            // 
            this.cmb_Okres.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            uiComboBoxItem1.FormatStyle.Alpha = 0;
            uiComboBoxItem1.IsSeparator = false;
            uiComboBoxItem1.Text = "I";
            uiComboBoxItem2.FormatStyle.Alpha = 0;
            uiComboBoxItem2.IsSeparator = false;
            uiComboBoxItem2.Text = "II";
            uiComboBoxItem3.FormatStyle.Alpha = 0;
            uiComboBoxItem3.IsSeparator = false;
            uiComboBoxItem3.Text = "III";
            uiComboBoxItem4.FormatStyle.Alpha = 0;
            uiComboBoxItem4.IsSeparator = false;
            uiComboBoxItem4.Text = "IV";
            uiComboBoxItem5.FormatStyle.Alpha = 0;
            uiComboBoxItem5.IsSeparator = false;
            uiComboBoxItem5.Text = "V";
            uiComboBoxItem6.FormatStyle.Alpha = 0;
            uiComboBoxItem6.IsSeparator = false;
            uiComboBoxItem6.Text = "VI";
            uiComboBoxItem7.FormatStyle.Alpha = 0;
            uiComboBoxItem7.IsSeparator = false;
            uiComboBoxItem7.Text = "VII";
            uiComboBoxItem8.FormatStyle.Alpha = 0;
            uiComboBoxItem8.IsSeparator = false;
            uiComboBoxItem8.Text = "VIII";
            uiComboBoxItem9.FormatStyle.Alpha = 0;
            uiComboBoxItem9.IsSeparator = false;
            uiComboBoxItem9.Text = "IX";
            uiComboBoxItem10.FormatStyle.Alpha = 0;
            uiComboBoxItem10.IsSeparator = false;
            uiComboBoxItem10.Text = "X";
            uiComboBoxItem11.FormatStyle.Alpha = 0;
            uiComboBoxItem11.IsSeparator = false;
            uiComboBoxItem11.Text = "XI";
            uiComboBoxItem12.FormatStyle.Alpha = 0;
            uiComboBoxItem12.IsSeparator = false;
            uiComboBoxItem12.Text = "XII";
            this.cmb_Okres.Items.AddRange(new Janus.Windows.EditControls.UIComboBoxItem[] {
            uiComboBoxItem1,
            uiComboBoxItem2,
            uiComboBoxItem3,
            uiComboBoxItem4,
            uiComboBoxItem5,
            uiComboBoxItem6,
            uiComboBoxItem7,
            uiComboBoxItem8,
            uiComboBoxItem9,
            uiComboBoxItem10,
            uiComboBoxItem11,
            uiComboBoxItem12});
            this.cmb_Okres.Location = new System.Drawing.Point(12, 71);
            this.cmb_Okres.Name = "cmb_Okres";
            this.cmb_Okres.Size = new System.Drawing.Size(215, 20);
            this.cmb_Okres.TabIndex = 65;
            this.cmb_Okres.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // Okres
            // 
            this.Okres.AutoSize = true;
            this.Okres.Location = new System.Drawing.Point(9, 53);
            this.Okres.Name = "Okres";
            this.Okres.Size = new System.Drawing.Size(43, 13);
            this.Okres.TabIndex = 66;
            this.Okres.Text = "Miesiąc";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 99);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 67;
            this.label1.Text = "Firma";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 143);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(44, 13);
            this.label2.TabIndex = 68;
            this.label2.Text = "Oddział";
            // 
            // cmd_Anuluj
            // 
            this.cmd_Anuluj.Location = new System.Drawing.Point(12, 229);
            this.cmd_Anuluj.Name = "cmd_Anuluj";
            this.cmd_Anuluj.Size = new System.Drawing.Size(215, 32);
            this.cmd_Anuluj.TabIndex = 69;
            this.cmd_Anuluj.Text = "ANULUJ";
            this.cmd_Anuluj.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            this.cmd_Anuluj.Click += new System.EventHandler(this.cmd_Anuluj_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(27, 13);
            this.label3.TabIndex = 71;
            this.label3.Text = "Rok";
            // 
            // cmb_Rok
            // 
            this.cmb_Rok.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            uiComboBoxItem13.FormatStyle.Alpha = 0;
            uiComboBoxItem13.IsSeparator = false;
            uiComboBoxItem13.Text = "2012";
            uiComboBoxItem14.FormatStyle.Alpha = 0;
            uiComboBoxItem14.IsSeparator = false;
            uiComboBoxItem14.Text = "2013";
            uiComboBoxItem15.FormatStyle.Alpha = 0;
            uiComboBoxItem15.IsSeparator = false;
            uiComboBoxItem15.Text = "2014";
            uiComboBoxItem16.FormatStyle.Alpha = 0;
            uiComboBoxItem16.IsSeparator = false;
            uiComboBoxItem16.Text = "2015";
            uiComboBoxItem17.FormatStyle.Alpha = 0;
            uiComboBoxItem17.IsSeparator = false;
            uiComboBoxItem17.Text = "2016";
            uiComboBoxItem18.FormatStyle.Alpha = 0;
            uiComboBoxItem18.IsSeparator = false;
            uiComboBoxItem18.Text = "2017";
            uiComboBoxItem19.FormatStyle.Alpha = 0;
            uiComboBoxItem19.IsSeparator = false;
            uiComboBoxItem19.Text = "2018";
            uiComboBoxItem20.FormatStyle.Alpha = 0;
            uiComboBoxItem20.IsSeparator = false;
            uiComboBoxItem20.Text = "2019";
            uiComboBoxItem21.FormatStyle.Alpha = 0;
            uiComboBoxItem21.IsSeparator = false;
            uiComboBoxItem21.Text = "2020";
            uiComboBoxItem22.FormatStyle.Alpha = 0;
            uiComboBoxItem22.IsSeparator = false;
            uiComboBoxItem22.Text = "2021";
            uiComboBoxItem23.FormatStyle.Alpha = 0;
            uiComboBoxItem23.IsSeparator = false;
            uiComboBoxItem23.Text = "2022";
            uiComboBoxItem24.FormatStyle.Alpha = 0;
            uiComboBoxItem24.IsSeparator = false;
            uiComboBoxItem24.Text = "2023";
            this.cmb_Rok.Items.AddRange(new Janus.Windows.EditControls.UIComboBoxItem[] {
            uiComboBoxItem13,
            uiComboBoxItem14,
            uiComboBoxItem15,
            uiComboBoxItem16,
            uiComboBoxItem17,
            uiComboBoxItem18,
            uiComboBoxItem19,
            uiComboBoxItem20,
            uiComboBoxItem21,
            uiComboBoxItem22,
            uiComboBoxItem23,
            uiComboBoxItem24});
            // The list above ends at 2023; the years since then up to the current one are added here.
            for (int r = 2024; r <= DateTime.Now.Year; r++) this.cmb_Rok.Items.Add(new Janus.Windows.EditControls.UIComboBoxItem { Text = r.ToString() });
            this.cmb_Rok.Location = new System.Drawing.Point(12, 27);
            this.cmb_Rok.Name = "cmb_Rok";
            this.cmb_Rok.Size = new System.Drawing.Size(215, 20);
            this.cmb_Rok.TabIndex = 70;
            this.cmb_Rok.VisualStyle = Janus.Windows.UI.VisualStyle.Office2010;
            // 
            // frm_DaneDoImportuZXML
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(239, 268);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmb_Rok);
            this.Controls.Add(this.cmd_Anuluj);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Okres);
            this.Controls.Add(this.cmb_Okres);
            this.Controls.Add(this.txt_Oddzial);
            this.Controls.Add(this.txt_Nadawca);
            this.Controls.Add(this.cmd_OK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(255, 306);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(255, 306);
            this.Name = "frm_DaneDoImportuZXML";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Import...";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Confirms the dialog. The form closes only if the callback completes without throwing.
        /// </summary>
        private void cmd_OK_Click(object sender, System.EventArgs e)
        {
            try
            {
                // An empty company box falls back to the default. If that default is also empty,
                // the callback receives an empty string.
                if (txt_Nadawca.Text == "")
                {
                    txt_Nadawca.Text = BaseData.DomyslnyNadawca;
                }
                // For example, choosing month "III", company "A", branch "B" and year "2016"
                // produces the array {"III", "A", "B", "2016"}.
                object[] args = new object[4];
                args[0] = cmb_Okres.Text;
                args[1] = txt_Nadawca.Text;
                args[2] = txt_Oddzial.Text;
                args[3] = cmb_Rok.Text;
                // If the constructor received a null delegate, reading Method throws. The catch
                // block then handles it like any other failure.
                Delegate sampleDelegate = (Delegate)ooo;
                // The four values go to the callback by position, so its parameters must be month,
                // company, branch, year in that order. A callback with a different parameter count
                // or types throws; the catch below then shows the error and leaves the dialog open
                // with no result set.
                sampleDelegate.Method.Invoke(sampleDelegate.Target, args);

                // Setting DialogResult before Close lets the code that opened the form with
                // ShowDialog distinguish confirm from cancel.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // Method.Invoke wraps an exception thrown inside the callback in a
                // TargetInvocationException, so the inner exception's message is shown when there
                // is one. Errors raised before the call, such as a null delegate, have no inner
                // exception and show their own message.
                MessageBox.Show(this, (ex.InnerException ?? ex).Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void txt_Nadawca_TextChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Closes with DialogResult.Cancel without invoking the callback, so the caller receives
        /// none of the entered values.
        /// </summary>
        private void cmd_Anuluj_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }


    }
}
