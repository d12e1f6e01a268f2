using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX.EditControls;

namespace JPK
{
    public partial class frm_Ustawienia
    {
        private Janus.Windows.EditControls.UIButton cmd_ZmienDaneLicencji;
        private Janus.Windows.EditControls.UIButton uiButton5;

        #region Windows Form Designer generated code
        /// <summary>
        /// Lewa strona: pasek ExBar (grupy Użytkownicy, Firma, Ustawienia) i splitter1; prawa: P_Czysty,
        /// w którym leżą panele treści, z których UstawWidocznyPanel pokazuje jeden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Ustawienia));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Administrator programu");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Zarządzanie użytkownikami");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Uprawnienia", new System.Windows.Forms.TreeNode[] { treeNode1, treeNode2 });
            Janus.Windows.ExplorerBar.ExplorerBarGroup explorerBarGroup1 = new Janus.Windows.ExplorerBar.ExplorerBarGroup();
            Janus.Windows.ExplorerBar.ExplorerBarGroup explorerBarGroup2 = new Janus.Windows.ExplorerBar.ExplorerBarGroup();
            Janus.Windows.ExplorerBar.ExplorerBarGroup explorerBarGroup3 = new Janus.Windows.ExplorerBar.ExplorerBarGroup();
            this.Obrazki = new System.Windows.Forms.ImageList(this.components);
            this.Obrazki2 = new System.Windows.Forms.ImageList(this.components);
            this.Pomoc = new System.Windows.Forms.ToolTip(this.components);
            this.FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.ExBar = new Janus.Windows.ExplorerBar.ExplorerBar();
            this.containerControl1 = new Janus.Windows.ExplorerBar.ExplorerBarContainerControl();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.P_Czysty = new System.Windows.Forms.Panel();
            this.P_Intro = new System.Windows.Forms.Panel();
            this.P_Uzytkownicy = new System.Windows.Forms.Panel();
            this.P_UzytkownicySzczegol = new System.Windows.Forms.Panel();
            this.P_UzytkownicyUprawnienia = new System.Windows.Forms.Panel();
            this.P_Firma = new System.Windows.Forms.Panel();
            this.P_UstawieniaUzytkownika = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.label47 = new System.Windows.Forms.Label();
            this.label48 = new System.Windows.Forms.Label();
            this.label49 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.gridEX1 = new Janus.Windows.GridEX.GridEX();
            this.cmd_dodaj = new UIButton();
            this.cmd_szczegolUzytkownik = new UIButton();
            this.cmd_usun = new UIButton();
            this.cmd_PolitykaHasel = new UIButton();
            this.Lab_UserInfo = new System.Windows.Forms.Label();
            this.Lab_IdUsera = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txt_nazwisko = new EditBox();
            this.txt_imie = new EditBox();
            this.txt_login = new EditBox();
            this.txt_stanowisko = new EditBox();
            this.cmd_EdytujUzytkownik = new UIButton();
            this.cmd_zapisz_uzytkownik = new UIButton();
            this.cmd_haslo = new UIButton();
            this.cmd_uprawnienia = new UIButton();
            this.cmd_Lista_uzytkownicy = new UIButton();
            this.Lab_UserInfoUprawnienia = new System.Windows.Forms.Label();
            this.Lab_IdUseraUprawnienia = new System.Windows.Forms.Label();
            this.Drzewko_UzytkownicyUprawnienia = new System.Windows.Forms.TreeView();
            this.cmd_ZapiszUzytkownikUprawnienia = new UIButton();
            this.cmd_uzytkownicy_powrot = new UIButton();
            this.Lab_IdFirma = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.label34 = new System.Windows.Forms.Label();
            this.label64 = new System.Windows.Forms.Label();
            this.label65 = new System.Windows.Forms.Label();
            this.label66 = new System.Windows.Forms.Label();
            this.label67 = new System.Windows.Forms.Label();
            this.label68 = new System.Windows.Forms.Label();
            this.txt_NazwaFirma = new EditBox();
            this.txt_NipFirma = new EditBox();
            this.txt_UlicaFirma = new EditBox();
            this.txt_MiastoFirma = new EditBox();
            this.txt_EmailNazwaFirma = new EditBox();
            this.txt_EmailFirma = new EditBox();
            this.txt_SMTPFirma = new EditBox();
            this.txt_LoginFirma = new EditBox();
            this.txt_HasloFirma = new EditBox();
            this.cmd_EdytujFirma = new UIButton();
            this.cmd_ZapiszFirma = new UIButton();
            this.cmd_ZmienDaneLicencji = new UIButton();
            this.cmd_DomyslneKontoBankowe = new UIButton();
            this.uiButton5 = new UIButton();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.lblb = new System.Windows.Forms.Label();
            this.lab_Bramka = new System.Windows.Forms.Label();
            this.lab_CertyfikatMF = new System.Windows.Forms.Label();
            this.txt_Nip = new EditBox();
            this.txt_PelnaNazwa = new EditBox();
            this.txt_Regon = new EditBox();
            this.txt_KodKraju = new EditBox();
            this.txt_Wojewodztwo = new EditBox();
            this.txt_Powiat = new EditBox();
            this.txt_Gmina = new EditBox();
            this.txt_Ulica = new EditBox();
            this.txt_NumerDomu = new EditBox();
            this.txt_Miejscowosc = new EditBox();
            this.txt_KodPocztowy = new EditBox();
            this.txt_Poczta = new EditBox();
            this.txt_Email = new EditBox();
            this.txt_KodUrzedu = new EditBox();
            this.txt_telefon = new EditBox();
            this.txt_PierwszeImie = new EditBox();
            this.txt_Nazwisko_ = new EditBox();
            this.txt_DataUrodzenia = new EditBox();
            this.txt_DomyslnyNadawca = new EditBox();
            this.txt_DomyslnyOddzial = new EditBox();
            this.txt_CertyfikatMF = new EditBox();
            this.txt_IntegracjaPliki = new EditBox();
            this.chk_fizyczna = new System.Windows.Forms.CheckBox();
            this.cb_ZezwolNaZmiany = new System.Windows.Forms.CheckBox();
            this.cbZakupDodatnie = new System.Windows.Forms.CheckBox();
            this.cbZakupUjemne = new System.Windows.Forms.CheckBox();
            this.cbSprzedazDodatnie = new System.Windows.Forms.CheckBox();
            this.cbSprzedazUjemne = new System.Windows.Forms.CheckBox();
            this.cmb_BramkaMF = new UIComboBox();
            this.cmd_CertyfikatMF = new UIButton();
            this.cmd_EdytujUU = new UIButton();
            this.cmd_ZapiszUU = new UIButton();
            this.SuspendLayout();
            // Nazwy kontrolek = nazwy pól.
            foreach (FieldInfo f in typeof(frm_Ustawienia).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (f.GetValue(this) is Control c) c.Name = f.Name;
            }
            Font fNaglowek = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            // 
            // Obrazki (ikony grup i użytkowników paska ExBar; użytkownik ma obrazek 4)
            // 
            this.Obrazki.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("Obrazki.ImageStream")));
            this.Obrazki.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ExBar
            // 
            explorerBarGroup1.Key = "Użytkownicy";
            explorerBarGroup1.Text = "Użytkownicy";
            explorerBarGroup2.Key = "Firma";
            explorerBarGroup2.Text = "Firma";
            explorerBarGroup3.Key = "Ustawienia";
            explorerBarGroup3.Text = "Ustawienia";
            this.ExBar.Groups.Add(explorerBarGroup1);
            this.ExBar.Groups.Add(explorerBarGroup2);
            this.ExBar.Groups.Add(explorerBarGroup3);
            explorerBarGroup2.Items.Add(new Janus.Windows.ExplorerBar.ExplorerBarItem("Dane firmy", 1) { Key = "Firma" });
            explorerBarGroup3.Items.Add(new Janus.Windows.ExplorerBar.ExplorerBarItem("Lista użytkowników", 0) { Key = "ListaUzytkownikow" });
            explorerBarGroup3.Items.Add(new Janus.Windows.ExplorerBar.ExplorerBarItem("Ustawienia użytkownika", 2) { Key = "UstawieniaUzytkownika" });
            explorerBarGroup3.Items.Add(new Janus.Windows.ExplorerBar.ExplorerBarItem("Informacje", 3) { Key = "MAP" });
            explorerBarGroup2.Expanded = true;
            explorerBarGroup3.Expanded = true;
            this.ExBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.ExBar.ImageList = this.Obrazki;
            this.ExBar.Width = 220;
            this.ExBar.ItemClick += new Janus.Windows.ExplorerBar.ItemEventHandler(this.ExBar_ItemClick);
            this.containerControl1.Visible = false;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Left;
            this.splitter1.Width = 3;
            this.splitter1.SplitterMoving += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoving);
            // 
            // P_Czysty
            // 
            this.P_Czysty.BackColor = System.Drawing.SystemColors.Window;
            this.P_Czysty.Dock = System.Windows.Forms.DockStyle.Fill;
            // Rozmiar projektowy (obszar obok paska) przed dodaniem paneli, od niego liczone są kotwice.
            this.P_Czysty.Size = new System.Drawing.Size(697, 640);
            foreach (Panel p in new Panel[] { P_Intro, P_Uzytkownicy, P_UzytkownicySzczegol, P_UzytkownicyUprawnienia, P_Firma, P_UstawieniaUzytkownika })
            {
                p.AutoScroll = true;
                // Ukryty panel nie jest dopasowywany do rodzica, więc dostaje rozmiar projektowy wprost.
                p.Size = this.P_Czysty.Size;
                p.Dock = System.Windows.Forms.DockStyle.Fill;
                p.Visible = false;
                this.P_Czysty.Controls.Add(p);
            }
            this.P_Czysty.Controls.Add(this.containerControl1);
            // 
            // P_Intro
            // 
            Umiesc(P_Intro, pictureBox6, 16, 16, 48, 48);
            Umiesc(P_Intro, label47, 80, 16, 500, 20, "Ustawienia programu JPK").Font = fNaglowek;
            Umiesc(P_Intro, label48, 80, 44, 560, 36, "Wybierz z paska po lewej stronie użytkownika, dane firmy lub ustawienia użytkownika.");
            Umiesc(P_Intro, label49, 80, 90, 300, 18, "Pomoc techniczna:");
            Umiesc(P_Intro, linkLabel1, 80, 110, 300, 18, "pomoc@example.com");
            Umiesc(P_Intro, linkLabel2, 80, 130, 300, 18, "www.example.com");
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // P_Uzytkownicy
            // 
            Umiesc(P_Uzytkownicy, gridEX1, 8, 8, 680, 580).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gridEX1.GroupByBoxVisible = false;
            this.gridEX1.ReadOnly = true;
            this.gridEX1.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
            this.gridEX1.DoubleClick += new System.EventHandler(this.gridEX1_DoubleClick);
            this.gridEX1.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.gridEX1_DataBindingComplete);
            Przycisk(P_Uzytkownicy, cmd_dodaj, 8, 596, 90, "Dodaj", this.cmd_dodaj_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            Przycisk(P_Uzytkownicy, cmd_szczegolUzytkownik, 104, 596, 90, "Szczegóły", this.cmd_SzczegolUzytkownik_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            Przycisk(P_Uzytkownicy, cmd_usun, 200, 596, 90, "Usuń", this.cmd_usun_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            Przycisk(P_Uzytkownicy, cmd_PolitykaHasel, 296, 596, 110, "Polityka haseł", this.cmd_PolitykaHasel_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            // 
            // P_UzytkownicySzczegol
            // 
            Umiesc(P_UzytkownicySzczegol, Lab_UserInfo, 8, 12, 500, 20).Font = fNaglowek;
            Umiesc(P_UzytkownicySzczegol, Lab_IdUsera, 520, 12, 60, 20).ForeColor = System.Drawing.SystemColors.GrayText;
            Wiersz(P_UzytkownicySzczegol, label1, "Nazwisko:", txt_nazwisko, 8, 48, 250);
            Wiersz(P_UzytkownicySzczegol, label2, "Imię:", txt_imie, 8, 76, 250);
            Wiersz(P_UzytkownicySzczegol, label3, "Login:", txt_login, 8, 104, 250);
            Wiersz(P_UzytkownicySzczegol, label4, "Stanowisko:", txt_stanowisko, 8, 132, 250);
            this.txt_nazwisko.MaxLength = 100;
            this.txt_imie.MaxLength = 100;
            this.txt_login.MaxLength = 20;
            this.txt_stanowisko.MaxLength = 100;
            foreach (EditBox t in new EditBox[] { txt_nazwisko, txt_imie, txt_login, txt_stanowisko })
            {
                t.TextChanged += new System.EventHandler(this.ZmianaDanychUzytkownika);
            }
            Przycisk(P_UzytkownicySzczegol, cmd_EdytujUzytkownik, 148, 172, 80, "Edytuj", this.cmd_EdytujUzytkownik_Click);
            Przycisk(P_UzytkownicySzczegol, cmd_zapisz_uzytkownik, 234, 172, 80, "Zapisz", this.cmd_zapisz_uzytkownik_Click).Enabled = false;
            Przycisk(P_UzytkownicySzczegol, cmd_haslo, 320, 172, 80, "Hasło", this.cmd_haslo_Click);
            Przycisk(P_UzytkownicySzczegol, cmd_uprawnienia, 406, 172, 90, "Uprawnienia", this.cmd_uprawnienia_Click);
            Przycisk(P_UzytkownicySzczegol, cmd_Lista_uzytkownicy, 502, 172, 80, "Lista", this.cmd_Lista_uzytkownicy_Click);
            // 
            // P_UzytkownicyUprawnienia (Tag węzła = bit maski uprawnień; węzeł z Tag 0 tylko grupuje)
            // 
            Umiesc(P_UzytkownicyUprawnienia, Lab_UserInfoUprawnienia, 8, 12, 500, 20).Font = fNaglowek;
            Umiesc(P_UzytkownicyUprawnienia, Lab_IdUseraUprawnienia, 520, 12, 60, 20).ForeColor = System.Drawing.SystemColors.GrayText;
            treeNode1.Name = "Administrator";
            treeNode1.Tag = ((long)(1));
            treeNode2.Name = "Uzytkownicy";
            treeNode2.Tag = ((long)(4));
            treeNode3.Name = "Uprawnienia";
            treeNode3.Tag = ((long)(0));
            this.Drzewko_UzytkownicyUprawnienia.CheckBoxes = true;
            this.Drzewko_UzytkownicyUprawnienia.Nodes.AddRange(new System.Windows.Forms.TreeNode[] { treeNode3 });
            this.Drzewko_UzytkownicyUprawnienia.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.Drzewko_UzytkownicyUprawnienia_AfterCheck);
            Umiesc(P_UzytkownicyUprawnienia, Drzewko_UzytkownicyUprawnienia, 8, 40, 400, 400).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            Przycisk(P_UzytkownicyUprawnienia, cmd_ZapiszUzytkownikUprawnienia, 416, 40, 80, "Zapisz", this.cmd_ZapiszUzytkownikUprawnienia_Click).Enabled = false;
            Przycisk(P_UzytkownicyUprawnienia, cmd_uzytkownicy_powrot, 416, 72, 80, "Powrót", this.cmd_uzytkownicy_powrot_Click);
            // 
            // P_Firma
            // 
            Umiesc(P_Firma, pictureBox4, 8, 8, 32, 32);
            Umiesc(P_Firma, Lab_IdFirma, 48, 16, 560, 20).Font = fNaglowek;
            Wiersz(P_Firma, label26, "Nazwa firmy:", txt_NazwaFirma, 8, 52, 320);
            Wiersz(P_Firma, label28, "NIP:", txt_NipFirma, 8, 80, 150);
            Wiersz(P_Firma, label29, "Ulica:", txt_UlicaFirma, 8, 108, 320);
            Wiersz(P_Firma, label34, "Miejscowość:", txt_MiastoFirma, 8, 136, 320);
            Wiersz(P_Firma, label68, "Nadawca e-mail:", txt_EmailNazwaFirma, 8, 176, 320);
            Wiersz(P_Firma, label67, "Adres e-mail:", txt_EmailFirma, 8, 204, 320);
            Wiersz(P_Firma, label64, "Serwer SMTP:", txt_SMTPFirma, 8, 232, 320);
            Wiersz(P_Firma, label65, "Login SMTP:", txt_LoginFirma, 8, 260, 200);
            Wiersz(P_Firma, label66, "Hasło SMTP:", txt_HasloFirma, 8, 288, 200);
            this.txt_HasloFirma.PasswordChar = '*';
            this.txt_NipFirma.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_TylkoLiczby_KeyPress);
            Przycisk(P_Firma, cmd_EdytujFirma, 148, 328, 80, "Edytuj", this.cmd_EdytujFirma_Click);
            Przycisk(P_Firma, cmd_ZapiszFirma, 234, 328, 80, "Zapisz", this.cmd_ZapiszFirma_Click);
            Przycisk(P_Firma, cmd_ZmienDaneLicencji, 320, 328, 120, "Dane licencji", this.cmd_ZmienDaneLicencji_Click);
            // Przyciski bez zadania w programie (pusta obsługa uiButton5) – niewidoczne.
            Przycisk(P_Firma, cmd_DomyslneKontoBankowe, 446, 328, 80, "Konto", null).Visible = false;
            Przycisk(P_Firma, uiButton5, 532, 328, 80, "", this.uiButton5_Click).Visible = false;
            // 
            // P_UstawieniaUzytkownika: dane podmiotu ([Podmiot]) po lewej, ustawienia ([Ustawienia]) po prawej
            // 
            Umiesc(P_UstawieniaUzytkownika, pictureBox1, 8, 8, 32, 32);
            Umiesc(P_UstawieniaUzytkownika, label24, 48, 16, 300, 20, "Dane podmiotu").Font = fNaglowek;
            Wiersz(P_UstawieniaUzytkownika, label10, "NIP:", txt_Nip, 8, 48, 220);
            Wiersz(P_UstawieniaUzytkownika, label11, "Pełna nazwa:", txt_PelnaNazwa, 8, 75, 220);
            Wiersz(P_UstawieniaUzytkownika, label12, "REGON:", txt_Regon, 8, 102, 220);
            Wiersz(P_UstawieniaUzytkownika, label13, "Kod kraju:", txt_KodKraju, 8, 129, 220);
            Wiersz(P_UstawieniaUzytkownika, label14, "Województwo:", txt_Wojewodztwo, 8, 156, 220);
            Wiersz(P_UstawieniaUzytkownika, label15, "Powiat:", txt_Powiat, 8, 183, 220);
            Wiersz(P_UstawieniaUzytkownika, label16, "Gmina:", txt_Gmina, 8, 210, 220);
            Wiersz(P_UstawieniaUzytkownika, label17, "Ulica:", txt_Ulica, 8, 237, 220);
            Wiersz(P_UstawieniaUzytkownika, label18, "Nr domu:", txt_NumerDomu, 8, 264, 220);
            Wiersz(P_UstawieniaUzytkownika, label19, "Miejscowość:", txt_Miejscowosc, 8, 291, 220);
            Wiersz(P_UstawieniaUzytkownika, label20, "Kod pocztowy:", txt_KodPocztowy, 8, 318, 220);
            Wiersz(P_UstawieniaUzytkownika, label21, "Poczta:", txt_Poczta, 8, 345, 220);
            Wiersz(P_UstawieniaUzytkownika, label22, "E-mail:", txt_Email, 8, 372, 220);
            Wiersz(P_UstawieniaUzytkownika, label23, "Kod urzędu:", txt_KodUrzedu, 8, 399, 220);
            Wiersz(P_UstawieniaUzytkownika, label27, "Telefon:", txt_telefon, 8, 426, 220);
            Umiesc(P_UstawieniaUzytkownika, chk_fizyczna, 148, 454, 200, 22, "Osoba fizyczna");
            this.chk_fizyczna.CheckedChanged += new System.EventHandler(this.chk_fizyczna_CheckedChanged);
            Umiesc(P_UstawieniaUzytkownika, panel1, 0, 478, 370, 110).Visible = false;
            Umiesc(panel1, label31, 8, 2, 300, 18, "Dane osoby fizycznej:");
            Wiersz(panel1, label30, "Imię:", txt_PierwszeImie, 8, 22, 220);
            Wiersz(panel1, label6, "Nazwisko:", txt_Nazwisko_, 8, 49, 220);
            Wiersz(panel1, lblb, "Data urodzenia:", txt_DataUrodzenia, 8, 76, 220);
            Umiesc(P_UstawieniaUzytkownika, label25, 388, 16, 300, 20, "Ustawienia").Font = fNaglowek;
            Wiersz(P_UstawieniaUzytkownika, label8, "Domyślny nadawca:", txt_DomyslnyNadawca, 388, 48, 160);
            Wiersz(P_UstawieniaUzytkownika, label9, "Domyślny oddział:", txt_DomyslnyOddzial, 388, 75, 160);
            Umiesc(P_UstawieniaUzytkownika, cb_ZezwolNaZmiany, 388, 102, 300, 22, "Zezwól na zmianę nadawcy i oddziału");
            Umiesc(P_UstawieniaUzytkownika, label7, 388, 132, 300, 18, "Przenoszenie do bufora:");
            Umiesc(P_UstawieniaUzytkownika, groupBox2, 388, 152, 145, 70, "Zakup");
            Umiesc(groupBox2, cbZakupDodatnie, 10, 20, 130, 22, "Kwoty dodatnie");
            Umiesc(groupBox2, cbZakupUjemne, 10, 44, 130, 22, "Kwoty ujemne");
            Umiesc(P_UstawieniaUzytkownika, groupBox1, 543, 152, 145, 70, "Sprzedaż");
            Umiesc(groupBox1, cbSprzedazDodatnie, 10, 20, 130, 22, "Kwoty dodatnie");
            Umiesc(groupBox1, cbSprzedazUjemne, 10, 44, 130, 22, "Kwoty ujemne");
            Wiersz(P_UstawieniaUzytkownika, lab_Bramka, "Bramka MF:", cmb_BramkaMF, 388, 236, 160);
            this.cmb_BramkaMF.ComboStyle = Janus.Windows.EditControls.ComboStyle.DropDownList;
            this.cmb_BramkaMF.Items.AddRange(new UIComboBoxItem[] { new UIComboBoxItem() { Text = "Produkcyjna" }, new UIComboBoxItem() { Text = "Testowa" } });
            this.cmb_BramkaMF.MouseHover += new System.EventHandler(this.cmb_BramkaMF_MouseHover);
            this.cmb_BramkaMF.SelectedItemChanged += new System.EventHandler(this.cmb_BramkaMF_SelectedItemChanged);
            this.cmb_BramkaMF.SelectedItemChanged += new System.EventHandler(this.ZmianaDanychUU);
            Umiesc(P_UstawieniaUzytkownika, lab_CertyfikatMF, 388, 266, 300, 18, "Certyfikat MF (klucz publiczny):");
            Umiesc(P_UstawieniaUzytkownika, txt_CertyfikatMF, 388, 286, 266, 22);
            Przycisk(P_UstawieniaUzytkownika, cmd_CertyfikatMF, 658, 285, 30, "...", this.cmd_CertyfikatMF_Click);
            this.Pomoc.SetToolTip(this.cmd_CertyfikatMF, "Wybór pliku certyfikatu MF (*.pem)");
            Przycisk(P_UstawieniaUzytkownika, cmd_EdytujUU, 388, 330, 80, "Edytuj", this.cmd_EdytujUU_Click);
            Przycisk(P_UstawieniaUzytkownika, cmd_ZapiszUU, 474, 330, 80, "Zapisz", this.cmd_ZapiszUU_Click).Enabled = false;
            Umiesc(P_UstawieniaUzytkownika, txt_IntegracjaPliki, 388, 370, 10, 22).Visible = false;
            foreach (EditBox t in new EditBox[] { txt_Nip, txt_Regon, txt_KodUrzedu, txt_telefon })
            {
                t.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txt_TylkoLiczby_KeyPress);
            }
            foreach (EditBox t in PolaPodmiotu().Values)
            {
                t.TextChanged += new System.EventHandler(this.ZmianaDanychUU);
            }
            foreach (EditBox t in new EditBox[] { txt_DomyslnyNadawca, txt_DomyslnyOddzial, txt_CertyfikatMF })
            {
                t.TextChanged += new System.EventHandler(this.ZmianaDanychUU);
            }
            foreach (CheckBox c in new CheckBox[] { chk_fizyczna, cb_ZezwolNaZmiany, cbZakupDodatnie, cbZakupUjemne, cbSprzedazDodatnie, cbSprzedazUjemne })
            {
                c.CheckedChanged += new System.EventHandler(this.ZmianaDanychUU);
            }
            // 
            // frm_Ustawienia
            // 
            this.ClientSize = new System.Drawing.Size(920, 640);
            this.Controls.Add(this.P_Czysty);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.ExBar);
            this.MinimumSize = new System.Drawing.Size(700, 450);
            this.Name = "frm_Ustawienia";
            this.Text = "Ustawienia";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Położenie, rozmiar i tekst kontrolki; dodaje ją do rodzica.
        /// </summary>
        private static Control Umiesc(Control rodzic, Control c, int x, int y, int w, int h, string tekst = null)
        {
            c.Location = new Point(x, y);
            c.Size = new Size(w, h);
            if (tekst != null) c.Text = tekst;
            rodzic.Controls.Add(c);
            return c;
        }

        /// <summary>
        /// Wiersz formularza: etykieta szerokości 140 i pole obok niej.
        /// </summary>
        private static void Wiersz(Control rodzic, Label l, string tekst, Control pole, int x, int y, int w)
        {
            Umiesc(rodzic, l, x, y + 3, 138, 18, tekst);
            Umiesc(rodzic, pole, x + 140, y, w, 22);
        }

        private static Control Przycisk(Control rodzic, UIButton b, int x, int y, int w, string tekst, EventHandler klik)
        {
            b.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            if (klik != null) b.Click += klik;
            return Umiesc(rodzic, b, x, y, w, 26, tekst);
        }

        /// <summary>
        /// Siatka pokazuje dane użytkownika, bez hasła i pól technicznych.
        /// </summary>
        private void gridEX1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (string s in new string[] { "Haslo", "UserW", "Uprawnienia", "Akt", "TypyDokumentow" })
            {
                if (gridEX1.RootTable.Columns[s] != null) gridEX1.RootTable.Columns[s].Visible = false;
            }
        }

        /// <summary>
        /// Nawigacja paska: użytkownik (Key "Użytkownicy", Tag = Id) otwiera jego szczegóły, pozostałe pozycje
        /// wybierają panel.
        /// </summary>
        private void ExBar_ItemClick(object sender, Janus.Windows.ExplorerBar.ItemEventArgs e)
        {
            switch (e.Item.Key)
            {
                case "Użytkownicy":
                    string sIDUsera = Convert.ToString(e.Item.Tag);
                    // Bieżący wiersz siatki = ten użytkownik, bo "Anuluj" w szczegółach wczytuje go z siatki.
                    ZaznaczUzytkownika(Convert.ToInt32(sIDUsera));
                    UstawWidocznyPanel(E_Panel.UzytkownicySzczegol);
                    WpiszDaneUsera(sIDUsera);
                    EnableUser(false);
                    break;
                case "ListaUzytkownikow": UstawWidocznyPanel(E_Panel.Uzytkownicy); break;
                case "Firma": UstawWidocznyPanel(E_Panel.PFirma); break;
                case "UstawieniaUzytkownika": UstawWidocznyPanel(E_Panel.UstawieniaUzytkownika); break;
                case "MAP": UstawWidocznyPanel(E_Panel.MAP); break;
            }
        }

        private void UstawWidocznyPanel(E_Panel panel)
        {
            P_Uzytkownicy.Visible = panel == E_Panel.Uzytkownicy;
            P_UzytkownicySzczegol.Visible = panel == E_Panel.UzytkownicySzczegol;
            P_UzytkownicyUprawnienia.Visible = panel == E_Panel.UzytkownicyUprawnienia;
            P_Firma.Visible = panel == E_Panel.PFirma;
            P_UstawieniaUzytkownika.Visible = panel == E_Panel.UstawieniaUzytkownika;
            P_Intro.Visible = panel == E_Panel.MAP;
        }

        #region Dane firmy ([Firma] w pliku ini, klucz licencji z tbl_licencje)
        private Dictionary<string, EditBox> PolaFirmy()
        {
            return new Dictionary<string, EditBox> { { "Nazwa", txt_NazwaFirma }, { "NIP", txt_NipFirma }, { "Ulica", txt_UlicaFirma }, { "Miasto", txt_MiastoFirma },
                { "EmailNazwa", txt_EmailNazwaFirma }, { "Email", txt_EmailFirma }, { "SMTP", txt_SMTPFirma }, { "Login", txt_LoginFirma }, { "Haslo", txt_HasloFirma } };
        }

        /// <summary>
        /// Wczytuje ustawienia i dane firmy do paneli P_UstawieniaUzytkownika i P_Firma, pola tylko do odczytu.
        /// </summary>
        private void ZaladujFirma()
        {
            WpiszDaneFirmy();
            EnableFirma(false);
            EnableUU(false);
        }

        private void WpiszDaneFirmy()
        {
            foreach (KeyValuePair<string, EditBox> kv in PolaFirmy())
            {
                kv.Value.Text = IniOperator.CzytajIni(BaseData.GlbalIni, "Firma", kv.Key);
            }
            string sKlucz = "";
            try
            {
                sKlucz = BaseData.DajWartosc("select Data from tbl_licencje");
            }
            catch (Exception) { }
            Lab_IdFirma.Text = sKlucz == "" || sKlucz == "NULL" ? "Brak danych licencji" : "Klucz licencji: " + sKlucz;
        }

        private void EnableFirma(bool wlacz)
        {
            foreach (EditBox t in PolaFirmy().Values) t.Enabled = wlacz;
            cmd_ZapiszFirma.Enabled = wlacz;
        }

        private void cmd_EdytujFirma_Click(object sender, EventArgs e)
        {
            bool bEdycja = cmd_EdytujFirma.Text == "Edytuj";
            if (!bEdycja) WpiszDaneFirmy();
            EnableFirma(bEdycja);
            cmd_EdytujFirma.Text = bEdycja ? "Anuluj" : "Edytuj";
        }

        private void cmd_ZapiszFirma_Click(object sender, EventArgs e)
        {
            foreach (KeyValuePair<string, EditBox> kv in PolaFirmy())
            {
                IniOperator.PiszIni(BaseData.GlbalIni, "Firma", kv.Key, kv.Value.Text.Trim());
            }
            EnableFirma(false);
            cmd_EdytujFirma.Text = "Edytuj";
        }
        #endregion

        #region Ustawienia użytkownika ([Podmiot] i [Ustawienia] w pliku ini)
        /// <summary>
        /// Klucze sekcji [Podmiot] czytane przy imporcie (frm_Lista.NaglowkiIKorekty.cs) i pola, które je edytują.
        /// </summary>
        private Dictionary<string, EditBox> PolaPodmiotu()
        {
            return new Dictionary<string, EditBox> { { "NIP", txt_Nip }, { "PelnaNazwa", txt_PelnaNazwa }, { "REGON", txt_Regon }, { "KodKraju", txt_KodKraju },
                { "Wojewodztwo", txt_Wojewodztwo }, { "Powiat", txt_Powiat }, { "Gmina", txt_Gmina }, { "Ulica", txt_Ulica }, { "NrDomu", txt_NumerDomu },
                { "Miejscowosc", txt_Miejscowosc }, { "KodPocztowy", txt_KodPocztowy }, { "Poczta", txt_Poczta }, { "Email", txt_Email }, { "KodUrzedu", txt_KodUrzedu },
                { "Telefon", txt_telefon }, { "ImiePierwsze", txt_PierwszeImie }, { "Nazwisko", txt_Nazwisko_ }, { "DataUrodzenia", txt_DataUrodzenia } };
        }

        /// <summary>
        /// Wyłączenie przywraca zapisane wartości (porzuca zmiany); przycisk Zapisz czeka na zmianę.
        /// </summary>
        private void EnableUU(bool wlacz)
        {
            if (!wlacz) WpiszUstawieniaUU();
            foreach (EditBox t in PolaPodmiotu().Values) t.Enabled = wlacz;
            foreach (Control c in new Control[] { chk_fizyczna, txt_DomyslnyNadawca, txt_DomyslnyOddzial, cb_ZezwolNaZmiany, groupBox1, groupBox2, cmb_BramkaMF, txt_CertyfikatMF, cmd_CertyfikatMF })
            {
                c.Enabled = wlacz;
            }
            cmd_ZapiszUU.Enabled = false;
        }

        private void WpiszUstawieniaUU()
        {
            foreach (KeyValuePair<string, EditBox> kv in PolaPodmiotu())
            {
                kv.Value.Text = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", kv.Key);
            }
            chk_fizyczna.Checked = IniOperator.CzytajIni(BaseData.GlbalIni, "Podmiot", "OsobaFizyczna").ToLower() == "true";
            txt_DomyslnyNadawca.Text = BaseData.DomyslnyNadawca;
            txt_DomyslnyOddzial.Text = BaseData.DomyslnyOddzial;
            cb_ZezwolNaZmiany.Checked = BaseData.ZezwolNaZmiany == "true";
            cbZakupDodatnie.Checked = BaseData.ZezwolZakupDoBuforaDodatnie == "true";
            cbZakupUjemne.Checked = BaseData.ZezwolZakupDoBuforaUjemne == "true";
            cbSprzedazDodatnie.Checked = BaseData.ZezwolSprzedazDoBuforaDodatnie == "true";
            cbSprzedazUjemne.Checked = BaseData.ZezwolSprzedazDoBuforaUjemne == "true";
            // Wybór bramki podstawia ścieżkę certyfikatu, więc zapisana ścieżka jest wpisywana po nim.
            cmb_BramkaMF.Text = BaseData.BramkaMF;
            txt_CertyfikatMF.Text = BaseData.SciezkaKluczaMF;
        }

        private void ZapisUU()
        {
            foreach (KeyValuePair<string, EditBox> kv in PolaPodmiotu())
            {
                IniOperator.PiszIni(BaseData.GlbalIni, "Podmiot", kv.Key, kv.Value.Text.Trim());
            }
            IniOperator.PiszIni(BaseData.GlbalIni, "Podmiot", "OsobaFizyczna", chk_fizyczna.Checked ? "true" : "false");
            BaseData.DomyslnyNadawca = txt_DomyslnyNadawca.Text.Trim();
            BaseData.DomyslnyOddzial = txt_DomyslnyOddzial.Text.Trim();
            IniOperator.PiszIni(BaseData.GlbalIni, "Ustawienia", "DomyslnyNadawca", BaseData.DomyslnyNadawca);
            IniOperator.PiszIni(BaseData.GlbalIni, "Ustawienia", "DomyslnyOddzial", BaseData.DomyslnyOddzial);
            BaseData.ZezwolNaZmiany = ZapiszFlage("ZezwolNaZmiany", cb_ZezwolNaZmiany);
            BaseData.ZezwolZakupDoBuforaDodatnie = ZapiszFlage("ZezwolZakupDoBuforaDodatnie", cbZakupDodatnie);
            BaseData.ZezwolZakupDoBuforaUjemne = ZapiszFlage("ZezwolZakupDoBuforaUjemne", cbZakupUjemne);
            BaseData.ZezwolSprzedazDoBuforaDodatnie = ZapiszFlage("ZezwolSprzedazDoBuforaDodatnie", cbSprzedazDodatnie);
            BaseData.ZezwolSprzedazDoBuforaUjemne = ZapiszFlage("ZezwolSprzedazDoBuforaUjemne", cbSprzedazUjemne);
            // Bramka nie jest zapisywana: przy starcie programu zawsze jest produkcyjna.
            if (cmb_BramkaMF.Text != "") BaseData.BramkaMF = cmb_BramkaMF.Text;
            BaseData.SciezkaKluczaMF = txt_CertyfikatMF.Text.Trim();
            // Klucz bramki testowej nie jest zapisywany, bo po restarcie bramka jest produkcyjna.
            if (BaseData.BramkaMF == "Produkcyjna") IniOperator.PiszIni(BaseData.GlbalIni, "Ustawienia", "CertyfikatMF", BaseData.SciezkaKluczaMF);
            if (BaseData.frm_main_static != null) BaseData.frm_main_static.UstawBramka(BaseData.BramkaMF);
        }

        /// <summary>
        /// Flaga zapisywana małymi literami, bo kod porównuje ją z "true".
        /// </summary>
        private static string ZapiszFlage(string klucz, CheckBox cb)
        {
            string s = cb.Checked ? "true" : "false";
            IniOperator.PiszIni(BaseData.GlbalIni, "Ustawienia", klucz, s);
            return s;
        }
        #endregion
    }
}
