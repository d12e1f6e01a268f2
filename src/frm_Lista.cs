/*
 * Declares the controls and state of a Windows Forms window: four context menus, panels, two tree
 * views, many Janus GridEX grids with matching tab pages, and buttons, checkboxes and labels. It
 * also holds a few plain value fields. The only behaviour is the Dispose override, which disposes
 * the component container, calls BaseData.UsunOkno with the Lista entry, then hands off to the
 * base Form. Fields hold nothing until assigned, so reference-typed ones start as null and
 * value-typed ones start at their defaults.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Container whose contents are released in Dispose; it may stay null, and Dispose checks
        /// for that before using it.
        /// </summary>
        private IContainer components;
        private ContextMenuStrip mnu_Operacje;
        private ToolStripMenuItem mnu_Usun;
        private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem mnu_Scal;
        private ToolStripSeparator toolStripMenuItem12;
        private ToolStripMenuItem mnu_PlikJPK;
        private ToolStripMenuItem mnu_Podglad;
        private Panel panelSzczegoly;
        private ToolStripMenuItem mnu_Szczegóły;
        private ToolStripSeparator toolStripSeparator2;
        private Panel panelLista;
        private GridEX gridEXPodmiot;
        private GridEX gridEXNaglowek;
        private TabControl TAB_CONTROL;
        private TabPage tab_Zakup;
        private GridEX gridEXZakup;
        private TabPage tab_Sprzedaz;
        private GridEX gridEXSprzedaz;
        private Label label2;
        private Label label1;
        private Janus.Windows.EditControls.UIButton cmd_lista;
        private Janus.Windows.EditControls.UIButton cmd_OperacjePozycje;
        private CheckBox chk_scalone;
        private ToolStripMenuItem mnu_ZapiszNaDyskDoPodpisuToolStripMenuItem;
        private ToolStripMenuItem mnu_wyślijToolStripMenuItem;
        private ToolStripMenuItem mnu_podpiszWZewnętrznejAplikacji;
        private ToolStripMenuItem mnu_podpiszToolStripMenuItem;
        private ToolStripMenuItem wyslijToolStripMenuItem;
        private GridEX gridEXLista;
        private ToolStripMenuItem mnu_UPO;
        private ToolStripMenuItem mnu_pobierzUPOToolStripMenuItem_Click;
        private ToolStripMenuItem mnu_WyświetlUPOToolStripMenuItem_Click;
        /// <summary>
        /// Holds an instance of the nested MyDelegat type; it is null until assigned, so it must be
        /// assigned before it is invoked.
        /// </summary>
        private frm_Lista.MyDelegat delegat;
        private CheckBox chk_Wyslane;
        private ToolStripMenuItem wczytajDaneZPlikuXMLToolStripMenuItem;
        private ToolStripMenuItem mnu_importDanychZMSExcelToolStripMenuItem;
        private ToolStripMenuItem mnu_Bufor;
        private Label lab_Bufor;

        private ContextMenuStrip mnu_PPM;
        private ToolStripMenuItem mnu_ST;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem mnu_PrzypiszDoOKresu;
        private ToolStripMenuItem mnu_Usuń;
        private ToolStripMenuItem mnu_Waliduj;
        private CheckBox cb_PokazSciezke;
        private ToolStripMenuItem mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem;
        private Janus.Windows.EditControls.UIButton cmb_EksportExcel;
        /// <summary>
        /// Starts at 0 and stays there until code assigns it, so 0 is what any read sees before
        /// assignment.
        /// </summary>
        private int iIdNaglowkaGlobal;
        private Janus.Windows.EditControls.UIButton cmd_Lista_uzytkownicy;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Typed as object, so it can hold any reference or a boxed value; it starts as null.
        /// </summary>
        private object valueFromMouseDown;
        private System.Windows.Forms.TreeView treeViewFoldery;
        private System.Windows.Forms.ContextMenuStrip mnu_katalogi;
        private System.Windows.Forms.ToolStripMenuItem dodajToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usuńToolStripMenuItem;
        /// <summary>
        /// Also typed as object and null until assigned; readers must cast it back to whatever type
        /// was stored.
        /// </summary>
        private object oDaneAes;
        private ContextMenuStrip mnu_Naglowek;
        private ToolStripMenuItem menuitem_UsunZKatalogu;
        private System.Windows.Forms.TreeView Drzewko;
        private ToolStripMenuItem wczytajExcelStadnard;
        private System.Windows.Forms.ImageList Obrazki;
        private ToolStripMenuItem mnu_przenieśDoBuforaToolStripMenuItem;
        private ToolStripMenuItem mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem;
        private ToolStripMenuItem mnu_wypełnijOkres;
        private ToolStripMenuItem mnu_UsunUpload;
        private Janus.Windows.EditControls.UIButton cmd_JPK;
        private Janus.Windows.EditControls.UIButton cmd_JPK_MAG;
        private Janus.Windows.EditControls.UIButton cmd_JPK_FA;
        private Janus.Windows.EditControls.UIButton cmd_JPK_KR;
        /// <summary>
        /// Tab pages for the invoice, warehouse and ledger groups; each name pairs with a GridEX
        /// declared below that has the same suffix, for example tab_mag_PZWiersz with
        /// gridEX_mag_PZWiersz.
        /// </summary>
        private TabPage tab_Faktura;
        private TabPage tab_StawkiPodatku;
        private TabPage tab_FakturaWiersz;
        private TabPage tab_mag_Magazyn;
        private TabPage tab_mag_MMWartosc;
        private TabPage tab_mag_MMWiersz;
        private TabPage tab_mag_PZWartosc;
        private TabPage tab_mag_PZWiersz;
        private TabPage tab_mag_RWWartosc;
        private TabPage tab_mag_RWWiersz;
        private TabPage tab_mag_WZWartosc;
        private TabPage tab_mag_WZWiersz;
        private TabPage tab_kr_Dziennik;
        private TabPage tab_kr_KontoZapis;
        private TabPage tab_kr_ZOiS;
        private GridEX gridEX_fa_faktura;
        private GridEX gridEX_fa_FakturaWiersz;
        private GridEX gridEX_fa_StawkiPodatku;
        private GridEX gridEX_mag_Magazyn;
        private GridEX gridEX_mag_MMWartosc;
        private GridEX gridEX_mag_MMWiersz;
        private GridEX gridEX_mag_PZWartosc;
        private GridEX gridEX_mag_PZWiersz;
        private GridEX gridEX_mag_RWWartosc;
        private GridEX gridEX_mag_RWWiersz;
        private GridEX gridEX_mag_WZWartosc;
        private GridEX gridEX_mag_WZWiersz;
        private GridEX gridEX_kr_Dziennik;
        private GridEX gridEX_kr_KontoZapis;
        private GridEX gridEX_kr_ZOiS;
        private ToolStripMenuItem mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem;
        private ToolStripMenuItem mnu_KonwertujNaVAT3;
        private ToolStripMenuItem EdytujToolStripMenuItem;
        private TabPage tab_fa_ZamowienieWiersz;
        private GridEX gridex_fa_ZamowienieWiersz;
        /// <summary>
        /// Public, so any code holding a reference to the form can read or overwrite it; it starts
        /// at 0.
        /// </summary>
        public int i;
        /// <summary>
        /// No access modifier, so both dates are private; each starts at DateTime.MinValue until
        /// assigned.
        /// </summary>
        DateTime DataOd;
        DateTime DataDo;

        /// <summary>
        /// Starts at the e_TypImportu value whose underlying number is zero, because enum fields
        /// default to zero.
        /// </summary>
        private frm_Lista.e_TypImportu TypImportu;
        /// <summary>
        /// Null until assigned, so calling string members on it needs a prior assignment or a null
        /// check.
        /// </summary>
        private string sTekst;
        private Janus.Windows.EditControls.UIButton cmd_JPK_V7;
        /// <summary>
        /// Tab pages for the V7 purchase, sale and declaration data, each paired by name with a
        /// gridEX_V7_ grid declared just below.
        /// </summary>
        private TabPage tab_v7_sprzedaz;
        private TabPage tab_v7_zakup;
        private TabPage tab_V7_deklaracja;
        private GridEX gridEX_V7_Zakup;
        private GridEX gridEX_V7_Sprzedaz;
        private GridEX gridEX_V7_Deklaracja;
        private ToolStripMenuItem mnu_WypelnijOkresFAKorygowanej;
        private ToolStripMenuItem otwórzPlikWejściowyToolStripMenuItem;
        private ToolStripMenuItem Przelicz_V7_Deklaracja;
        private ToolStripMenuItem edytujZaznaczonyWiersz;
        private Janus.Windows.EditControls.UIButton cmd_JPK_VAT_UE;
        /// <summary>
        /// Tab pages for the three VAT-UE groups and their Kor counterparts, each paired by name
        /// with a Gridex_vatue_ grid.
        /// </summary>
        private TabPage tab_vatue_Grupa1;
        private TabPage tab_vatue_Grupa2;
        private TabPage tab_vatue_Grupa3;
        private GridEX Gridex_vatue_Grupa1;
        private GridEX Gridex_vatue_Grupa2;
        private GridEX Gridex_vatue_Grupa3;
        private TabPage tab_vatue_Grupa1Kor;
        private GridEX Gridex_vatue_Grupa1Kor;
        private TabPage tab_vatue_Grupa2Kor;
        private TabPage tab_vatue_Grupa3Kor;
        private GridEX Gridex_vatue_Grupa3Kor;
        private GridEX Gridex_vatue_Grupa2Kor;
        /// <summary>
        /// Null until a node is assigned; it holds a reference to a TreeNode, so later changes to
        /// that node are visible through it.
        /// </summary>
        private System.Windows.Forms.TreeNode WybranyWezel;

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on the explicit path, when disposing is true, and
            // only when it exists; on the finalizer path other managed objects may already have
            // been finalized.
            if (disposing && components != null)
                components.Dispose();
            // Runs whether disposing is true or false, and before base.Dispose, so the call
            // happens before the base Form releases its own resources.
            BaseData.UsunOkno(BaseData.E_Okna.Lista);
            base.Dispose(disposing);
        }
    }
}
