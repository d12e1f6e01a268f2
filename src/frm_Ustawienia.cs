/*
 * A settings window. Its constructor sets a wait cursor and reports each startup stage in the
 * status panel of the window registered under PanelSterownia. It builds the controls, registers
 * itself under Ustawienia, calls ZaladujFirma and ZaladujListeUzytkownikow(false), and switches to
 * the Uzytkownicy panel. Then it applies colours and sets whether the password-policy button is
 * visible. BaseData's window registry is the state it shares with the rest of the program: the
 * constructor adds this form to it and Dispose removes it, so the entry exists only while the form
 * is alive.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows;
using System.Net.Mail;
using Janus.Windows.GridEX;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;
using Janus.Windows.UI.Tab;
using LicenseServerConnector;
using LicenseServerModels;


namespace JPK
{
    public partial class frm_Ustawienia : System.Windows.Forms.Form
    {
        private System.Drawing.Rectangle Rect;
        private System.Windows.Forms.ImageList Obrazki;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel P_Czysty;
        private Janus.Windows.ExplorerBar.ExplorerBar ExBar;
        private Janus.Windows.ExplorerBar.ExplorerBarContainerControl containerControl1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private Janus.Windows.EditControls.UIButton cmd_zapisz_uzytkownik;
        private Janus.Windows.GridEX.EditControls.EditBox txt_login;
        private Janus.Windows.GridEX.EditControls.EditBox txt_imie;
        private Janus.Windows.GridEX.EditControls.EditBox txt_nazwisko;
        private System.Windows.Forms.Label Lab_UserInfo;
        private System.Windows.Forms.Panel P_UzytkownicySzczegol;
        private Janus.Windows.EditControls.UIButton cmd_haslo;
        private System.Windows.Forms.Label Lab_IdUsera;
        private System.Windows.Forms.Label label4;
        private Janus.Windows.GridEX.EditControls.EditBox txt_stanowisko;
        private System.Windows.Forms.Panel P_Uzytkownicy;
        private Janus.Windows.GridEX.GridEX gridEX1;
        private Janus.Windows.EditControls.UIButton cmd_szczegolUzytkownik;
        private Janus.Windows.EditControls.UIButton cmd_usun;
        private Janus.Windows.EditControls.UIButton cmd_dodaj;
        private Janus.Windows.EditControls.UIButton cmd_Lista_uzytkownicy;
        private Janus.Windows.EditControls.UIButton cmd_uprawnienia;
        private System.Windows.Forms.Panel P_UzytkownicyUprawnienia;
        private System.Windows.Forms.TreeView Drzewko_UzytkownicyUprawnienia;
        private System.Windows.Forms.Label Lab_UserInfoUprawnienia;
        private System.Windows.Forms.Label Lab_IdUseraUprawnienia;
        private Janus.Windows.EditControls.UIButton cmd_ZapiszUzytkownikUprawnienia;
        private Janus.Windows.EditControls.UIButton cmd_uzytkownicy_powrot;
        private System.Windows.Forms.FolderBrowserDialog FolderBrowserDialog;
        private System.Windows.Forms.OpenFileDialog OpenFileDialog;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Panel P_Firma;
        private Janus.Windows.GridEX.EditControls.EditBox txt_NipFirma;
        private Janus.Windows.GridEX.EditControls.EditBox txt_UlicaFirma;
        private Janus.Windows.GridEX.EditControls.EditBox txt_MiastoFirma;
        private Janus.Windows.EditControls.UIButton cmd_ZapiszFirma;
        private Janus.Windows.GridEX.EditControls.EditBox txt_NazwaFirma;
        private System.Windows.Forms.Label Lab_IdFirma;
        private System.Windows.Forms.PictureBox pictureBox4;
        private Janus.Windows.EditControls.UIButton cmd_EdytujUzytkownik;
        private Janus.Windows.EditControls.UIButton cmd_EdytujFirma;
        private System.Windows.Forms.ToolTip Pomoc;
        private System.Windows.Forms.Panel P_Intro;
        private System.Windows.Forms.PictureBox pictureBox6;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private Janus.Windows.EditControls.UIButton cmd_DomyslneKontoBankowe;
        private Janus.Windows.EditControls.UIButton cmd_PolitykaHasel;
        private Janus.Windows.GridEX.EditControls.EditBox txt_SMTPFirma;
        private System.Windows.Forms.Label label64;
        private Janus.Windows.GridEX.EditControls.EditBox txt_EmailNazwaFirma;
        private System.Windows.Forms.Label label68;
        private Janus.Windows.GridEX.EditControls.EditBox txt_EmailFirma;
        private System.Windows.Forms.Label label67;
        private Janus.Windows.GridEX.EditControls.EditBox txt_HasloFirma;
        private System.Windows.Forms.Label label66;
        private Janus.Windows.GridEX.EditControls.EditBox txt_LoginFirma;
        private System.Windows.Forms.Label label65;
        private System.Windows.Forms.ImageList Obrazki2;
        private Janus.Windows.GridEX.EditControls.EditBox txt_IntegracjaPliki;
        private Janus.Windows.EditControls.UIButton cmd_CertyfikatMF;
        private Janus.Windows.GridEX.EditControls.EditBox txt_CertyfikatMF;
        private System.Windows.Forms.Label lab_CertyfikatMF;
        private System.Windows.Forms.Label lab_Bramka;
        private Janus.Windows.EditControls.UIComboBox cmb_BramkaMF;
        private System.Windows.Forms.Label label7;
        private Janus.Windows.GridEX.EditControls.EditBox txt_DomyslnyOddzial;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private Janus.Windows.GridEX.EditControls.EditBox txt_DomyslnyNadawca;
        private System.Windows.Forms.CheckBox cb_ZezwolNaZmiany;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbZakupDodatnie;
        private System.Windows.Forms.CheckBox cbZakupUjemne;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbSprzedazDodatnie;
        private System.Windows.Forms.CheckBox cbSprzedazUjemne;
        private System.Windows.Forms.Panel P_UstawieniaUzytkownika;
        private System.Windows.Forms.Label label15;
        private Janus.Windows.GridEX.EditControls.EditBox txt_KodKraju;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private Janus.Windows.EditControls.UIButton cmd_EdytujUU;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private Janus.Windows.EditControls.UIButton cmd_ZapiszUU;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Regon;
        private Janus.Windows.GridEX.EditControls.EditBox txt_PelnaNazwa;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Nip;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Email;
        private System.Windows.Forms.Label label25;
        private Janus.Windows.GridEX.EditControls.EditBox txt_KodUrzedu;
        private System.Windows.Forms.Label label24;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Poczta;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private Janus.Windows.GridEX.EditControls.EditBox txt_KodPocztowy;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Miejscowosc;
        private Janus.Windows.GridEX.EditControls.EditBox txt_NumerDomu;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Ulica;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Gmina;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Powiat;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Wojewodztwo;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label27;
        private Janus.Windows.GridEX.EditControls.EditBox txt_telefon;
        private System.Windows.Forms.CheckBox chk_fizyczna;
        private System.Windows.Forms.Panel panel1;
        private Janus.Windows.GridEX.EditControls.EditBox txt_DataUrodzenia;
        private System.Windows.Forms.Label lblb;
        private Janus.Windows.GridEX.EditControls.EditBox txt_Nazwisko_;
        private System.Windows.Forms.Label label6;
        private Janus.Windows.GridEX.EditControls.EditBox txt_PierwszeImie;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label30;

        /// <summary>
        /// Win32 conversion of a point, passed by reference and changed in place, from the client
        /// coordinates of the window hWnd to screen coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern long ClientToScreen(IntPtr hWnd, ref System.Drawing.Point lpPoint);
        /// <summary>
        /// Win32 inverse of ClientToScreen: the point, changed in place, goes from screen
        /// coordinates to the client coordinates of hWnd.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern long ScreenToClient(IntPtr hWnd, ref System.Drawing.Point lpPoint);
        /// <summary>
        /// Win32 call that writes the current mouse position, in screen coordinates, into lpPoint
        /// and returns false on failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern bool GetCursorPos(ref System.Drawing.Point lpPoint);
        /// <summary>
        /// Win32 call that stops drawing in the given window until it is called again with
        /// IntPtr.Zero; only one window can be locked at a time.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool LockWindowUpdate(IntPtr hWndLock);

        /// <summary>
        /// Flag that starts as true for every new instance of the form.
        /// </summary>
        private bool bUaktualnijDrzewko = true;


        /// <summary>
        /// Created empty with the form; the constructor leaves it unchanged.
        /// </summary>
        private System.Data.DataSet Ds = new DataSet();
        /// <summary>
        /// The DataSet comes in by reference, but the constructor body does not read or assign the
        /// parameter. The order of steps matters: controls must exist before any code touches them,
        /// and the status updates bracket each stage so the main window shows progress during a
        /// slow open.
        /// </summary>
        public frm_Ustawienia(ref System.Data.DataSet _ds)
        {
            // The wait cursor is created first so it covers all the loading below, and it is reset
            // at the end of the constructor by ZerujKursor.
            Kursorek KP = new Kursorek(Kursorek.E_Kursorki.IDC_WAIT);
            // The constructor needs the main window to be registered under PanelSterownia before
            // this form is created. If the stored window is of another type, the cast throws
            // InvalidCastException. If nothing is stored, the status update on the next line fails
            // on the null reference.
            frm_MainWindow MW = (frm_MainWindow)BaseData.DajOkno(BaseData.E_Okna.PanelSterownia);
            MW.UstawPanelStatusu = "Ustalanie parametrów inicjalizacyjnych okna";
            // Must run before the registration, the load calls and any access to label49, the link
            // labels or cmd_PolitykaHasel, because those controls exist only once it has run.
            InitializeComponent();
            // Registering at this point lets other code find this form through BaseData.DajOkno
            // while the loads run and afterwards. Dispose undoes this with UsunOkno.
            BaseData.ZapiszUchwytOkna(BaseData.E_Okna.Ustawienia, this);
            ZaladujFirma();
            MW.UstawPanelStatusu = "Pobieranie listy użytkowników";
            // The list is loaded before the panel switch so the users panel has data when it is
            // first shown.
            ZaladujListeUzytkownikow(false);
            MW.UstawPanelStatusu = "Pobieranie listy systemów bankowych";
            UstawWidocznyPanel(frm_Ustawienia.E_Panel.Uzytkownicy);
            // Puts the status panel back to its idle text once loading has finished.
            MW.UstawPanelStatusu = "Status";
            // One dark blue, RGB (0, 37, 108), is used for this label and for both link labels so
            // they share a single colour.
            label49.ForeColor = System.Drawing.Color.FromArgb(0, 37, 108);
            linkLabel1.LinkColor = System.Drawing.Color.FromArgb(0, 37, 108);
            linkLabel2.LinkColor = System.Drawing.Color.FromArgb(0, 37, 108);
            // The button is shown only for the user with Id 1 or for a user whose permission mask
            // has bit 0 set. For example, Uprawnienia = 5 (binary 101) gives 5 & 1 = 1, so the
            // button is visible. Uprawnienia = 4 gives 0, so it is hidden unless Id is 1. The |
            // operator evaluates both sides every time.
            cmd_PolitykaHasel.Visible = (((DaneUsera.Id == 1)) | ((DaneUsera.Uprawnienia & 1) == 1) ? true : false);
            // Restores the normal cursor and drops the reference, since the wait cursor is no
            // longer needed.
            KP.ZerujKursor(); KP = null;

        }




        /// <summary>
        /// Disposes the designer-created components only on an explicit dispose. The registry entry
        /// is removed in both cases because UsunOkno is called outside the disposing check. After
        /// that, BaseData no longer returns this form for Ustawienia.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Runs before base.Dispose, so the window is unregistered before its handle and
            // controls are released.
            BaseData.UsunOkno(BaseData.E_Okna.Ustawienia);
            base.Dispose(disposing);
        }


    }
}
