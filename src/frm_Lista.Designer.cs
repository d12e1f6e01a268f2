namespace JPK
{
    public partial class frm_Lista
    {
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Lista));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Wszystkie");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Data wytworzenia JPK");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Nadawca");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Oddział");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Filtry", new System.Windows.Forms.TreeNode[] { treeNode1, treeNode2, treeNode3, treeNode4 });
            this.mnu_Operacje = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnu_PPM = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnu_katalogi = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnu_Naglowek = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnu_Szczegóły = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_Podglad = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnu_PlikJPK = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_UPO = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            this.mnu_Scal = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_Bufor = new System.Windows.Forms.ToolStripMenuItem();
            this.EdytujToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.otwórzPlikWejściowyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_Waliduj = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_KonwertujNaVAT3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripSeparator();
            this.mnu_UsunUpload = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_Usun = new System.Windows.Forms.ToolStripMenuItem();
            this.wczytajDaneZPlikuXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wczytajExcelStadnard = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_importDanychZMSExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_ZapiszNaDyskDoPodpisuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_podpiszToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_podpiszWZewnętrznejAplikacji = new System.Windows.Forms.ToolStripMenuItem();
            this.wyslijToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_wyślijToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_pobierzUPOToolStripMenuItem_Click = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_WyświetlUPOToolStripMenuItem_Click = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_ST = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnu_PrzypiszDoOKresu = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_przenieśDoBuforaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_wypełnijOkres = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_WypelnijOkresFAKorygowanej = new System.Windows.Forms.ToolStripMenuItem();
            this.Przelicz_V7_Deklaracja = new System.Windows.Forms.ToolStripMenuItem();
            this.edytujZaznaczonyWiersz = new System.Windows.Forms.ToolStripMenuItem();
            this.mnu_Usuń = new System.Windows.Forms.ToolStripMenuItem();
            this.dodajToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usuńToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuitem_UsunZKatalogu = new System.Windows.Forms.ToolStripMenuItem();
            this.cmd_OperacjePozycje = new Janus.Windows.EditControls.UIButton();
            this.cmd_lista = new Janus.Windows.EditControls.UIButton();
            this.cmb_EksportExcel = new Janus.Windows.EditControls.UIButton();
            this.cmd_JPK_V7 = new Janus.Windows.EditControls.UIButton();
            this.cmd_JPK = new Janus.Windows.EditControls.UIButton();
            this.cmd_JPK_FA = new Janus.Windows.EditControls.UIButton();
            this.cmd_JPK_MAG = new Janus.Windows.EditControls.UIButton();
            this.cmd_JPK_KR = new Janus.Windows.EditControls.UIButton();
            this.cmd_JPK_VAT_UE = new Janus.Windows.EditControls.UIButton();
            this.cmd_Lista_uzytkownicy = new Janus.Windows.EditControls.UIButton();
            this.chk_scalone = new System.Windows.Forms.CheckBox();
            this.chk_Wyslane = new System.Windows.Forms.CheckBox();
            this.cb_PokazSciezke = new System.Windows.Forms.CheckBox();
            this.Drzewko = new System.Windows.Forms.TreeView();
            this.treeViewFoldery = new System.Windows.Forms.TreeView();
            this.panelLista = new System.Windows.Forms.Panel();
            this.gridEXLista = new Janus.Windows.GridEX.GridEX();
            this.panelSzczegoly = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.gridEXNaglowek = new Janus.Windows.GridEX.GridEX();
            this.label2 = new System.Windows.Forms.Label();
            this.gridEXPodmiot = new Janus.Windows.GridEX.GridEX();
            this.lab_Bufor = new System.Windows.Forms.Label();
            this.TAB_CONTROL = new System.Windows.Forms.TabControl();
            this.tab_Sprzedaz = new System.Windows.Forms.TabPage();
            this.gridEXSprzedaz = new Janus.Windows.GridEX.GridEX();
            this.tab_Zakup = new System.Windows.Forms.TabPage();
            this.gridEXZakup = new Janus.Windows.GridEX.GridEX();
            this.tab_Faktura = new System.Windows.Forms.TabPage();
            this.gridEX_fa_faktura = new Janus.Windows.GridEX.GridEX();
            this.tab_FakturaWiersz = new System.Windows.Forms.TabPage();
            this.gridEX_fa_FakturaWiersz = new Janus.Windows.GridEX.GridEX();
            this.tab_StawkiPodatku = new System.Windows.Forms.TabPage();
            this.gridEX_fa_StawkiPodatku = new Janus.Windows.GridEX.GridEX();
            this.tab_fa_ZamowienieWiersz = new System.Windows.Forms.TabPage();
            this.gridex_fa_ZamowienieWiersz = new Janus.Windows.GridEX.GridEX();
            this.tab_mag_Magazyn = new System.Windows.Forms.TabPage();
            this.gridEX_mag_Magazyn = new Janus.Windows.GridEX.GridEX();
            this.tab_mag_MMWartosc = new System.Windows.Forms.TabPage();
            this.gridEX_mag_MMWartosc = new Janus.Windows.GridEX.GridEX();
            this.tab_mag_MMWiersz = new System.Windows.Forms.TabPage();
            this.gridEX_mag_MMWiersz = new Janus.Windows.GridEX.GridEX();
            this.tab_mag_PZWartosc = new System.Windows.Forms.TabPage();
            this.gridEX_mag_PZWartosc = new Janus.Windows.GridEX.GridEX();
            this.tab_mag_PZWiersz = new System.Windows.Forms.TabPage();
            this.gridEX_mag_PZWiersz = new Janus.Windows.GridEX.GridEX();
            this.tab_mag_RWWartosc = new System.Windows.Forms.TabPage();
            this.gridEX_mag_RWWartosc = new Janus.Windows.GridEX.GridEX();
            this.tab_mag_RWWiersz = new System.Windows.Forms.TabPage();
            this.gridEX_mag_RWWiersz = new Janus.Windows.GridEX.GridEX();
            this.tab_mag_WZWartosc = new System.Windows.Forms.TabPage();
            this.gridEX_mag_WZWartosc = new Janus.Windows.GridEX.GridEX();
            this.tab_mag_WZWiersz = new System.Windows.Forms.TabPage();
            this.gridEX_mag_WZWiersz = new Janus.Windows.GridEX.GridEX();
            this.tab_kr_Dziennik = new System.Windows.Forms.TabPage();
            this.gridEX_kr_Dziennik = new Janus.Windows.GridEX.GridEX();
            this.tab_kr_KontoZapis = new System.Windows.Forms.TabPage();
            this.gridEX_kr_KontoZapis = new Janus.Windows.GridEX.GridEX();
            this.tab_kr_ZOiS = new System.Windows.Forms.TabPage();
            this.gridEX_kr_ZOiS = new Janus.Windows.GridEX.GridEX();
            this.tab_V7_deklaracja = new System.Windows.Forms.TabPage();
            this.gridEX_V7_Deklaracja = new Janus.Windows.GridEX.GridEX();
            this.tab_v7_sprzedaz = new System.Windows.Forms.TabPage();
            this.gridEX_V7_Sprzedaz = new Janus.Windows.GridEX.GridEX();
            this.tab_v7_zakup = new System.Windows.Forms.TabPage();
            this.gridEX_V7_Zakup = new Janus.Windows.GridEX.GridEX();
            this.tab_vatue_Grupa1 = new System.Windows.Forms.TabPage();
            this.Gridex_vatue_Grupa1 = new Janus.Windows.GridEX.GridEX();
            this.tab_vatue_Grupa2 = new System.Windows.Forms.TabPage();
            this.Gridex_vatue_Grupa2 = new Janus.Windows.GridEX.GridEX();
            this.tab_vatue_Grupa3 = new System.Windows.Forms.TabPage();
            this.Gridex_vatue_Grupa3 = new Janus.Windows.GridEX.GridEX();
            this.tab_vatue_Grupa1Kor = new System.Windows.Forms.TabPage();
            this.Gridex_vatue_Grupa1Kor = new Janus.Windows.GridEX.GridEX();
            this.tab_vatue_Grupa2Kor = new System.Windows.Forms.TabPage();
            this.Gridex_vatue_Grupa2Kor = new Janus.Windows.GridEX.GridEX();
            this.tab_vatue_Grupa3Kor = new System.Windows.Forms.TabPage();
            this.Gridex_vatue_Grupa3Kor = new Janus.Windows.GridEX.GridEX();
            this.Obrazki = new System.Windows.Forms.ImageList(this.components);
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.mnu_Operacje.SuspendLayout();
            this.mnu_PPM.SuspendLayout();
            this.mnu_katalogi.SuspendLayout();
            this.mnu_Naglowek.SuspendLayout();
            this.panelLista.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXLista)).BeginInit();
            this.panelSzczegoly.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXNaglowek)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXPodmiot)).BeginInit();
            this.TAB_CONTROL.SuspendLayout();
            this.tab_Sprzedaz.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXSprzedaz)).BeginInit();
            this.tab_Zakup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXZakup)).BeginInit();
            this.tab_Faktura.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_fa_faktura)).BeginInit();
            this.tab_FakturaWiersz.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_fa_FakturaWiersz)).BeginInit();
            this.tab_StawkiPodatku.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_fa_StawkiPodatku)).BeginInit();
            this.tab_fa_ZamowienieWiersz.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridex_fa_ZamowienieWiersz)).BeginInit();
            this.tab_mag_Magazyn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_Magazyn)).BeginInit();
            this.tab_mag_MMWartosc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_MMWartosc)).BeginInit();
            this.tab_mag_MMWiersz.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_MMWiersz)).BeginInit();
            this.tab_mag_PZWartosc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_PZWartosc)).BeginInit();
            this.tab_mag_PZWiersz.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_PZWiersz)).BeginInit();
            this.tab_mag_RWWartosc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_RWWartosc)).BeginInit();
            this.tab_mag_RWWiersz.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_RWWiersz)).BeginInit();
            this.tab_mag_WZWartosc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_WZWartosc)).BeginInit();
            this.tab_mag_WZWiersz.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_WZWiersz)).BeginInit();
            this.tab_kr_Dziennik.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_kr_Dziennik)).BeginInit();
            this.tab_kr_KontoZapis.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_kr_KontoZapis)).BeginInit();
            this.tab_kr_ZOiS.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_kr_ZOiS)).BeginInit();
            this.tab_V7_deklaracja.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_V7_Deklaracja)).BeginInit();
            this.tab_v7_sprzedaz.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_V7_Sprzedaz)).BeginInit();
            this.tab_v7_zakup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_V7_Zakup)).BeginInit();
            this.tab_vatue_Grupa1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa1)).BeginInit();
            this.tab_vatue_Grupa2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa2)).BeginInit();
            this.tab_vatue_Grupa3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa3)).BeginInit();
            this.tab_vatue_Grupa1Kor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa1Kor)).BeginInit();
            this.tab_vatue_Grupa2Kor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa2Kor)).BeginInit();
            this.tab_vatue_Grupa3Kor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa3Kor)).BeginInit();
            this.SuspendLayout();
            // 
            // mnu_Operacje
            // 
            this.mnu_Operacje.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_Szczegóły,
            this.mnu_Podglad,
            this.toolStripSeparator2,
            this.mnu_PlikJPK,
            this.mnu_UPO,
            this.toolStripMenuItem10,
            this.mnu_Scal,
            this.mnu_Bufor,
            this.EdytujToolStripMenuItem,
            this.otwórzPlikWejściowyToolStripMenuItem,
            this.mnu_Waliduj,
            this.mnu_KonwertujNaVAT3,
            this.toolStripMenuItem12,
            this.mnu_UsunUpload,
            this.mnu_Usun});
            this.mnu_Operacje.Name = "mnu_Operacje";
            this.mnu_Operacje.Opening += new System.ComponentModel.CancelEventHandler(this.mnu_OperacjePozycje_Opening);
            // 
            // mnu_Szczegóły
            // 
            this.mnu_Szczegóły.Name = "mnu_Szczegóły";
            this.mnu_Szczegóły.Text = "Szczegóły";
            this.mnu_Szczegóły.Click += new System.EventHandler(this.mnu_Szczegóły_Click);
            // 
            // mnu_Podglad
            // 
            this.mnu_Podglad.Name = "mnu_Podglad";
            this.mnu_Podglad.Text = "Podgląd pliku XML";
            this.mnu_Podglad.Click += new System.EventHandler(this.mnu_Podglad_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // mnu_PlikJPK
            // 
            this.mnu_PlikJPK.Name = "mnu_PlikJPK";
            this.mnu_PlikJPK.Text = "Plik JPK";
            this.mnu_PlikJPK.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wczytajDaneZPlikuXMLToolStripMenuItem,
            this.wczytajExcelStadnard,
            this.mnu_importDanychZMSExcelToolStripMenuItem,
            this.mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem,
            this.mnu_ZapiszNaDyskDoPodpisuToolStripMenuItem,
            this.mnu_podpiszToolStripMenuItem,
            this.mnu_podpiszWZewnętrznejAplikacji,
            this.wyslijToolStripMenuItem,
            this.mnu_wyślijToolStripMenuItem});
            this.mnu_PlikJPK.DropDownOpening += new System.EventHandler(this.mnu_PlikJPK_Click);
            // 
            // mnu_UPO
            // 
            this.mnu_UPO.Name = "mnu_UPO";
            this.mnu_UPO.Text = "UPO";
            this.mnu_UPO.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_pobierzUPOToolStripMenuItem_Click,
            this.mnu_WyświetlUPOToolStripMenuItem_Click,
            this.mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem});
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            // 
            // mnu_Scal
            // 
            this.mnu_Scal.Name = "mnu_Scal";
            this.mnu_Scal.Text = "Scal zaznaczone pliki";
            this.mnu_Scal.Click += new System.EventHandler(this.mnu_Scal_Click);
            // 
            // mnu_Bufor
            // 
            this.mnu_Bufor.Name = "mnu_Bufor";
            this.mnu_Bufor.Text = "Bufor";
            this.mnu_Bufor.Click += new System.EventHandler(this.mnu_bufor_Click);
            // 
            // EdytujToolStripMenuItem
            // 
            this.EdytujToolStripMenuItem.Name = "EdytujToolStripMenuItem";
            this.EdytujToolStripMenuItem.Text = "Edytuj";
            this.EdytujToolStripMenuItem.Click += new System.EventHandler(this.Edytuj_Click);
            // 
            // otwórzPlikWejściowyToolStripMenuItem
            // 
            this.otwórzPlikWejściowyToolStripMenuItem.Name = "otwórzPlikWejściowyToolStripMenuItem";
            this.otwórzPlikWejściowyToolStripMenuItem.Text = "Otwórz plik wejściowy";
            this.otwórzPlikWejściowyToolStripMenuItem.Click += new System.EventHandler(this.otwórzPlikWejściowyToolStripMenuItem_Click);
            // 
            // mnu_Waliduj
            // 
            this.mnu_Waliduj.Name = "mnu_Waliduj";
            this.mnu_Waliduj.Text = "Waliduj plik XML";
            this.mnu_Waliduj.Click += (s, e) => BaseData.WywolajOkno(BaseData.E_Okna.WalidacjaXML);
            // 
            // mnu_KonwertujNaVAT3
            // 
            this.mnu_KonwertujNaVAT3.Name = "mnu_KonwertujNaVAT3";
            this.mnu_KonwertujNaVAT3.Text = "Konwertuj na JPK_VAT(3)";
            this.mnu_KonwertujNaVAT3.Click += new System.EventHandler(this.mnu_KonwertujNaVAT3_Click);
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            // 
            // mnu_UsunUpload
            // 
            this.mnu_UsunUpload.Name = "mnu_UsunUpload";
            this.mnu_UsunUpload.Text = "Usuń wczytane pozycje";
            this.mnu_UsunUpload.Click += new System.EventHandler(this.mnu_UsunUpload_Click);
            // 
            // mnu_Usun
            // 
            this.mnu_Usun.Name = "mnu_Usun";
            this.mnu_Usun.Text = "Usuń";
            this.mnu_Usun.Click += new System.EventHandler(this.mnu_Usun_Click);
            // 
            // wczytajDaneZPlikuXMLToolStripMenuItem
            // 
            this.wczytajDaneZPlikuXMLToolStripMenuItem.Name = "wczytajDaneZPlikuXMLToolStripMenuItem";
            this.wczytajDaneZPlikuXMLToolStripMenuItem.Text = "Wczytaj dane z pliku XML";
            this.wczytajDaneZPlikuXMLToolStripMenuItem.Click += new System.EventHandler(this.mnu_WczytajDaneZXML);
            // 
            // wczytajExcelStadnard
            // 
            this.wczytajExcelStadnard.Name = "wczytajExcelStadnard";
            this.wczytajExcelStadnard.Text = "Wczytaj dane z pliku Excel (szablon standardowy)";
            this.wczytajExcelStadnard.Click += new System.EventHandler(this.mnu_wczytajExcelStandard);
            // 
            // mnu_importDanychZMSExcelToolStripMenuItem
            // 
            this.mnu_importDanychZMSExcelToolStripMenuItem.Name = "mnu_importDanychZMSExcelToolStripMenuItem";
            this.mnu_importDanychZMSExcelToolStripMenuItem.Text = "Import danych z MS Excel";
            this.mnu_importDanychZMSExcelToolStripMenuItem.Click += new System.EventHandler(this.mnu_WczytajDaneZExcelaTALRITIA);
            // 
            // mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem
            // 
            this.mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem.Name = "mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem";
            this.mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem.Text = "Import danych z MS Excel (układ klienta)";
            this.mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem.Click += new System.EventHandler(this.mnu_WczytajDaneZExcelaTALRITIA_CORPORATE_OUTSOURCING);
            // 
            // mnu_ZapiszNaDyskDoPodpisuToolStripMenuItem
            // 
            this.mnu_ZapiszNaDyskDoPodpisuToolStripMenuItem.Name = "mnu_ZapiszNaDyskDoPodpisuToolStripMenuItem";
            this.mnu_ZapiszNaDyskDoPodpisuToolStripMenuItem.Text = "Zapisz na dysk do podpisu";
            this.mnu_ZapiszNaDyskDoPodpisuToolStripMenuItem.Click += new System.EventHandler(this.mnu_ZapiszNaDyskXMLToolStripMenuItem_Click);
            // 
            // mnu_podpiszToolStripMenuItem
            // 
            this.mnu_podpiszToolStripMenuItem.Name = "mnu_podpiszToolStripMenuItem";
            this.mnu_podpiszToolStripMenuItem.Text = "Podpisz";
            this.mnu_podpiszToolStripMenuItem.Click += new System.EventHandler(this.mnu_podpisz_Click);
            // 
            // mnu_podpiszWZewnętrznejAplikacji
            // 
            this.mnu_podpiszWZewnętrznejAplikacji.Name = "mnu_podpiszWZewnętrznejAplikacji";
            this.mnu_podpiszWZewnętrznejAplikacji.Text = "Podpisz w zewnętrznej aplikacji";
            this.mnu_podpiszWZewnętrznejAplikacji.Click += new System.EventHandler(this.mnu_PodpiszWZewnetrznejAplikacji_Click);
            // 
            // wyslijToolStripMenuItem
            // 
            this.wyslijToolStripMenuItem.Name = "wyslijToolStripMenuItem";
            this.wyslijToolStripMenuItem.Text = "Podpisz i wyślij";
            this.wyslijToolStripMenuItem.Click += new System.EventHandler(this.mnu_PodpiszIWyslij_Click);
            // 
            // mnu_wyślijToolStripMenuItem
            // 
            this.mnu_wyślijToolStripMenuItem.Name = "mnu_wyślijToolStripMenuItem";
            this.mnu_wyślijToolStripMenuItem.Text = "Wyślij";
            this.mnu_wyślijToolStripMenuItem.Click += new System.EventHandler(this.mnu_WyslijClick);
            // 
            // mnu_pobierzUPOToolStripMenuItem_Click
            // 
            this.mnu_pobierzUPOToolStripMenuItem_Click.Name = "mnu_pobierzUPOToolStripMenuItem_Click";
            this.mnu_pobierzUPOToolStripMenuItem_Click.Text = "Pobierz UPO";
            this.mnu_pobierzUPOToolStripMenuItem_Click.Click += new System.EventHandler(this.mnu_pobierzUPO);
            // 
            // mnu_WyświetlUPOToolStripMenuItem_Click
            // 
            this.mnu_WyświetlUPOToolStripMenuItem_Click.Name = "mnu_WyświetlUPOToolStripMenuItem_Click";
            this.mnu_WyświetlUPOToolStripMenuItem_Click.Text = "Wyświetl UPO";
            this.mnu_WyświetlUPOToolStripMenuItem_Click.Click += new System.EventHandler(this.mnu_WyświetlUPO_Click);
            // 
            // mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem
            // 
            this.mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem.Name = "mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem";
            this.mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem.Text = "Pobierz i zapisz UPO zaznaczonych";
            this.mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem.Click += new System.EventHandler(this.mnu_pobierzIZapiszUPOZaznaczoneToolStripMenuItem_Click);
            // 
            // mnu_PPM
            // 
            this.mnu_PPM.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnu_ST,
            this.mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem,
            this.toolStripSeparator1,
            this.mnu_PrzypiszDoOKresu,
            this.mnu_przenieśDoBuforaToolStripMenuItem,
            this.mnu_wypełnijOkres,
            this.mnu_WypelnijOkresFAKorygowanej,
            this.Przelicz_V7_Deklaracja,
            this.edytujZaznaczonyWiersz,
            this.mnu_Usuń});
            this.mnu_PPM.Name = "mnu_PPM";
            // 
            // mnu_ST
            // 
            this.mnu_ST.Name = "mnu_ST";
            this.mnu_ST.Text = "Przypisz jako zakup środka trwałego";
            this.mnu_ST.Click += new System.EventHandler(this.mnu_ST_Click);
            // 
            // mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem
            // 
            this.mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Name = "mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem";
            this.mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Text = "Cofnij przypisanie jako zakup środka trwałego";
            this.mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Click += new System.EventHandler(this.cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // mnu_PrzypiszDoOKresu
            // 
            this.mnu_PrzypiszDoOKresu.Name = "mnu_PrzypiszDoOKresu";
            this.mnu_PrzypiszDoOKresu.Text = "Przypisz do okresu";
            this.mnu_PrzypiszDoOKresu.Click += new System.EventHandler(this.mnu_PrzypiszDoOKresu_Click);
            // 
            // mnu_przenieśDoBuforaToolStripMenuItem
            // 
            this.mnu_przenieśDoBuforaToolStripMenuItem.Name = "mnu_przenieśDoBuforaToolStripMenuItem";
            this.mnu_przenieśDoBuforaToolStripMenuItem.Text = "Przenieś do bufora";
            this.mnu_przenieśDoBuforaToolStripMenuItem.Click += new System.EventHandler(this.przenieśDoBuforaToolStripMenuItem_Click);
            // 
            // mnu_wypełnijOkres
            // 
            this.mnu_wypełnijOkres.Name = "mnu_wypełnijOkres";
            this.mnu_wypełnijOkres.Text = "Wypełnij okres";
            this.mnu_wypełnijOkres.Click += new System.EventHandler(this.mnu_wypełnijOkres_Click);
            // 
            // mnu_WypelnijOkresFAKorygowanej
            // 
            this.mnu_WypelnijOkresFAKorygowanej.Name = "mnu_WypelnijOkresFAKorygowanej";
            this.mnu_WypelnijOkresFAKorygowanej.Text = "Wypełnij okres faktury korygowanej";
            this.mnu_WypelnijOkresFAKorygowanej.Visible = false;
            this.mnu_WypelnijOkresFAKorygowanej.Click += new System.EventHandler(this.mnu_WypelnijOkresFAKorygowanej_Click);
            // 
            // Przelicz_V7_Deklaracja
            // 
            this.Przelicz_V7_Deklaracja.Name = "Przelicz_V7_Deklaracja";
            this.Przelicz_V7_Deklaracja.Text = "Przelicz deklarację";
            this.Przelicz_V7_Deklaracja.Click += new System.EventHandler(this.Przelicz_V7_Deklaracja_Click);
            // 
            // edytujZaznaczonyWiersz
            // 
            this.edytujZaznaczonyWiersz.Name = "edytujZaznaczonyWiersz";
            this.edytujZaznaczonyWiersz.Text = "Edytuj zaznaczony wiersz";
            this.edytujZaznaczonyWiersz.Visible = false;
            // 
            // mnu_Usuń
            // 
            this.mnu_Usuń.Name = "mnu_Usuń";
            this.mnu_Usuń.Text = "Usuń";
            this.mnu_Usuń.Visible = false;
            // 
            // mnu_katalogi
            // 
            this.mnu_katalogi.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dodajToolStripMenuItem,
            this.usuńToolStripMenuItem});
            this.mnu_katalogi.Name = "mnu_katalogi";
            // 
            // dodajToolStripMenuItem
            // 
            this.dodajToolStripMenuItem.Name = "dodajToolStripMenuItem";
            this.dodajToolStripMenuItem.Text = "Dodaj katalog";
            this.dodajToolStripMenuItem.Click += new System.EventHandler(this.dodajToolStripMenuItem_Click);
            // 
            // usuńToolStripMenuItem
            // 
            this.usuńToolStripMenuItem.Name = "usuńToolStripMenuItem";
            this.usuńToolStripMenuItem.Text = "Usuń katalog";
            this.usuńToolStripMenuItem.Click += new System.EventHandler(this.usuńToolStripMenuItem_Click);
            // 
            // mnu_Naglowek
            // 
            this.mnu_Naglowek.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuitem_UsunZKatalogu});
            this.mnu_Naglowek.Name = "mnu_Naglowek";
            // 
            // menuitem_UsunZKatalogu
            // 
            this.menuitem_UsunZKatalogu.Name = "menuitem_UsunZKatalogu";
            this.menuitem_UsunZKatalogu.Text = "Usuń z katalogu";
            this.menuitem_UsunZKatalogu.Click += new System.EventHandler(this.menuitem_UsunZKatalogu_Click);
            // 
            // cmd_OperacjePozycje
            // 
            this.cmd_OperacjePozycje.Location = new System.Drawing.Point(6, 6);
            this.cmd_OperacjePozycje.Name = "cmd_OperacjePozycje";
            this.cmd_OperacjePozycje.Size = new System.Drawing.Size(95, 28);
            this.cmd_OperacjePozycje.Text = "Operacje";
            this.cmd_OperacjePozycje.Click += new System.EventHandler(this.cmd_OperacjePozycje_Click);
            // 
            // cmd_lista
            // 
            this.cmd_lista.Location = new System.Drawing.Point(6, 6);
            this.cmd_lista.Name = "cmd_lista";
            this.cmd_lista.Size = new System.Drawing.Size(95, 28);
            this.cmd_lista.Text = "Lista";
            this.cmd_lista.Visible = false;
            this.cmd_lista.Click += new System.EventHandler(this.cmd_lista_Click);
            // 
            // cmb_EksportExcel
            // 
            this.cmb_EksportExcel.Location = new System.Drawing.Point(106, 6);
            this.cmb_EksportExcel.Name = "cmb_EksportExcel";
            this.cmb_EksportExcel.Size = new System.Drawing.Size(110, 28);
            this.cmb_EksportExcel.Text = "Eksport do Excela";
            this.cmb_EksportExcel.Visible = false;
            this.cmb_EksportExcel.Click += new System.EventHandler(this.cmb_EksportExcel_Click);
            // 
            // cmd_JPK_V7
            // 
            this.cmd_JPK_V7.Location = new System.Drawing.Point(221, 6);
            this.cmd_JPK_V7.Name = "cmd_JPK_V7";
            this.cmd_JPK_V7.Size = new System.Drawing.Size(80, 28);
            this.cmd_JPK_V7.Text = "JPK_V7";
            this.cmd_JPK_V7.VisualStyle = Janus.Windows.UI.VisualStyle.Office2007;
            this.cmd_JPK_V7.Click += new System.EventHandler(this.cmd_JPK_V7_Click);
            // 
            // cmd_JPK
            // 
            this.cmd_JPK.Location = new System.Drawing.Point(306, 6);
            this.cmd_JPK.Name = "cmd_JPK";
            this.cmd_JPK.Size = new System.Drawing.Size(80, 28);
            this.cmd_JPK.Text = "JPK_VAT";
            this.cmd_JPK.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            this.cmd_JPK.Click += new System.EventHandler(this.cmd_JPK_Click);
            // 
            // cmd_JPK_FA
            // 
            this.cmd_JPK_FA.Location = new System.Drawing.Point(391, 6);
            this.cmd_JPK_FA.Name = "cmd_JPK_FA";
            this.cmd_JPK_FA.Size = new System.Drawing.Size(80, 28);
            this.cmd_JPK_FA.Text = "JPK_FA";
            this.cmd_JPK_FA.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            this.cmd_JPK_FA.Click += new System.EventHandler(this.cmd_JPK_FA_Click);
            // 
            // cmd_JPK_MAG
            // 
            this.cmd_JPK_MAG.Location = new System.Drawing.Point(476, 6);
            this.cmd_JPK_MAG.Name = "cmd_JPK_MAG";
            this.cmd_JPK_MAG.Size = new System.Drawing.Size(80, 28);
            this.cmd_JPK_MAG.Text = "JPK_MAG";
            this.cmd_JPK_MAG.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            this.cmd_JPK_MAG.Click += new System.EventHandler(this.cmd_JPK_MAG_Click);
            // 
            // cmd_JPK_KR
            // 
            this.cmd_JPK_KR.Location = new System.Drawing.Point(561, 6);
            this.cmd_JPK_KR.Name = "cmd_JPK_KR";
            this.cmd_JPK_KR.Size = new System.Drawing.Size(80, 28);
            this.cmd_JPK_KR.Text = "JPK_KR";
            this.cmd_JPK_KR.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            this.cmd_JPK_KR.Click += new System.EventHandler(this.cmd_JPK_KR_Click);
            // 
            // cmd_JPK_VAT_UE
            // 
            this.cmd_JPK_VAT_UE.Location = new System.Drawing.Point(646, 6);
            this.cmd_JPK_VAT_UE.Name = "cmd_JPK_VAT_UE";
            this.cmd_JPK_VAT_UE.Size = new System.Drawing.Size(80, 28);
            this.cmd_JPK_VAT_UE.Text = "VAT-UE";
            this.cmd_JPK_VAT_UE.VisualStyle = Janus.Windows.UI.VisualStyle.Office2003;
            this.cmd_JPK_VAT_UE.Click += new System.EventHandler(this.cmd_JPK_VAT_UE_Click);
            // 
            // cmd_Lista_uzytkownicy
            // 
            this.cmd_Lista_uzytkownicy.Location = new System.Drawing.Point(731, 6);
            this.cmd_Lista_uzytkownicy.Name = "cmd_Lista_uzytkownicy";
            this.cmd_Lista_uzytkownicy.Size = new System.Drawing.Size(110, 28);
            this.cmd_Lista_uzytkownicy.Text = "Dopasuj kolumny";
            this.cmd_Lista_uzytkownicy.Click += new System.EventHandler(this.cmd_Lista_uzytkownicy_Click);
            // 
            // chk_scalone
            // 
            this.chk_scalone.AutoSize = true;
            this.chk_scalone.Location = new System.Drawing.Point(852, 11);
            this.chk_scalone.Name = "chk_scalone";
            this.chk_scalone.Text = "Pokaż scalone";
            this.chk_scalone.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // chk_Wyslane
            // 
            this.chk_Wyslane.AutoSize = true;
            this.chk_Wyslane.Location = new System.Drawing.Point(962, 11);
            this.chk_Wyslane.Name = "chk_Wyslane";
            this.chk_Wyslane.Text = "Pokaż wysłane";
            this.chk_Wyslane.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged_1);
            // 
            // cb_PokazSciezke
            // 
            this.cb_PokazSciezke.AutoSize = true;
            this.cb_PokazSciezke.Location = new System.Drawing.Point(1072, 11);
            this.cb_PokazSciezke.Name = "cb_PokazSciezke";
            this.cb_PokazSciezke.Text = "Pokaż ścieżkę";
            // 
            // Drzewko
            // 
            this.Drzewko.Location = new System.Drawing.Point(6, 40);
            this.Drzewko.Name = "Drzewko";
            treeNode1.Name = "Wszystkie";
            treeNode1.Text = "Wszystkie";
            treeNode2.Name = "DataWytworzenia";
            treeNode2.Text = "Data wytworzenia JPK";
            treeNode3.Name = "Nadawca";
            treeNode3.Text = "Nadawca";
            treeNode4.Name = "Oddzial";
            treeNode4.Text = "Oddział";
            treeNode5.Name = "Filtry";
            treeNode5.Text = "Filtry";
            this.Drzewko.Nodes.AddRange(new System.Windows.Forms.TreeNode[] { treeNode5 });
            this.Drzewko.Size = new System.Drawing.Size(210, 130);
            this.Drzewko.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.Drzewko_NodeMouseClick);
            // 
            // treeViewFoldery
            // 
            this.treeViewFoldery.AllowDrop = true;
            this.treeViewFoldery.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.treeViewFoldery.Location = new System.Drawing.Point(6, 176);
            this.treeViewFoldery.Name = "treeViewFoldery";
            this.treeViewFoldery.Size = new System.Drawing.Size(210, 479);
            this.treeViewFoldery.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewFoldery_ItemDrag);
            this.treeViewFoldery.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFoldery_AfterSelect);
            this.treeViewFoldery.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewFoldery_NodeMouseClick);
            this.treeViewFoldery.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewFoldery_DragDrop);
            this.treeViewFoldery.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewFoldery_DragEnter);
            this.treeViewFoldery.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeViewFoldery_MouseClick);
            // 
            // panelLista
            // 
            this.panelLista.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panelLista.Controls.Add(this.gridEXLista);
            this.panelLista.Location = new System.Drawing.Point(222, 40);
            this.panelLista.Name = "panelLista";
            this.panelLista.Size = new System.Drawing.Size(956, 615);
            // 
            // gridEXLista
            // 
            this.gridEXLista.CheckBoxColumnKey = "Uzyj";
            this.gridEXLista.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEXLista.GroupByBoxVisible = false;
            this.gridEXLista.ImageList = this.Obrazki;
            this.gridEXLista.Name = "gridEXLista";
            this.gridEXLista.ReadOnly = true;
            this.gridEXLista.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            this.gridEXLista.VisualStyle = Janus.Windows.GridEX.VisualStyle.Office2007;
            this.gridEXLista.ColumnButtonClick += new Janus.Windows.GridEX.ColumnActionEventHandler(this.gridEXLista_ColumnButtonClick);
            this.gridEXLista.LinkClicked += new Janus.Windows.GridEX.ColumnActionEventHandler(this.gridEXLista_LinkClicked);
            this.gridEXLista.RowDoubleClick += new Janus.Windows.GridEX.RowActionEventHandler(this.gridEXLista_RowDoubleClick);
            this.gridEXLista.FormattingRow += new Janus.Windows.GridEX.RowLoadEventHandler(this.gridEXLista_FormattingRow);
            this.gridEXLista.RowDrag += new Janus.Windows.GridEX.RowDragEventHandler(this.gridEXLista_RowDrag);
            this.gridEXLista.SelectionChanged += new System.EventHandler(this.gridEXLista_SelectionChanged);
            this.gridEXLista.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridEXLista_DragDrop);
            this.gridEXLista.DoubleClick += new System.EventHandler(this.gridEXLista_DoubleClick);
            this.gridEXLista.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridEXLista_KeyDown);
            this.gridEXLista.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridEXLista_KeyUp);
            this.gridEXLista.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEXLista_MouseClick);
            this.gridEXLista.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridEXLista_MouseDown);
            this.gridEXLista.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridEXLista_MouseMove);
            this.gridEXLista.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.gridEXLista_PreviewKeyDown);
            // 
            // panelSzczegoly
            // 
            this.panelSzczegoly.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSzczegoly.Controls.Add(this.TAB_CONTROL);
            this.panelSzczegoly.Controls.Add(this.lab_Bufor);
            this.panelSzczegoly.Controls.Add(this.gridEXPodmiot);
            this.panelSzczegoly.Controls.Add(this.label2);
            this.panelSzczegoly.Controls.Add(this.gridEXNaglowek);
            this.panelSzczegoly.Controls.Add(this.label1);
            this.panelSzczegoly.Location = new System.Drawing.Point(6, 40);
            this.panelSzczegoly.Name = "panelSzczegoly";
            this.panelSzczegoly.Size = new System.Drawing.Size(1172, 615);
            this.panelSzczegoly.Visible = false;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(1172, 18);
            this.label1.Text = "Nagłówek";
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(1172, 18);
            this.label2.Text = "Podmiot";
            // 
            // gridEXNaglowek
            // 
            this.gridEXNaglowek.Dock = System.Windows.Forms.DockStyle.Top;
            this.gridEXNaglowek.GroupByBoxVisible = false;
            this.gridEXNaglowek.Name = "gridEXNaglowek";
            this.gridEXNaglowek.ReadOnly = true;
            this.gridEXNaglowek.Size = new System.Drawing.Size(1172, 64);
            // 
            // gridEXPodmiot
            // 
            this.gridEXPodmiot.Dock = System.Windows.Forms.DockStyle.Top;
            this.gridEXPodmiot.GroupByBoxVisible = false;
            this.gridEXPodmiot.Name = "gridEXPodmiot";
            this.gridEXPodmiot.ReadOnly = true;
            this.gridEXPodmiot.Size = new System.Drawing.Size(1172, 64);
            // 
            // lab_Bufor
            // 
            this.lab_Bufor.Dock = System.Windows.Forms.DockStyle.Top;
            this.lab_Bufor.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lab_Bufor.ForeColor = System.Drawing.Color.Red;
            this.lab_Bufor.Name = "lab_Bufor";
            this.lab_Bufor.Size = new System.Drawing.Size(1172, 22);
            this.lab_Bufor.Text = "BUFOR - pozycje nieprzypisane do okresu";
            this.lab_Bufor.Visible = false;
            // 
            // TAB_CONTROL
            // 
            this.TAB_CONTROL.Controls.Add(this.tab_Sprzedaz);
            this.TAB_CONTROL.Controls.Add(this.tab_Zakup);
            this.TAB_CONTROL.Controls.Add(this.tab_Faktura);
            this.TAB_CONTROL.Controls.Add(this.tab_FakturaWiersz);
            this.TAB_CONTROL.Controls.Add(this.tab_StawkiPodatku);
            this.TAB_CONTROL.Controls.Add(this.tab_fa_ZamowienieWiersz);
            this.TAB_CONTROL.Controls.Add(this.tab_mag_Magazyn);
            this.TAB_CONTROL.Controls.Add(this.tab_mag_MMWartosc);
            this.TAB_CONTROL.Controls.Add(this.tab_mag_MMWiersz);
            this.TAB_CONTROL.Controls.Add(this.tab_mag_PZWartosc);
            this.TAB_CONTROL.Controls.Add(this.tab_mag_PZWiersz);
            this.TAB_CONTROL.Controls.Add(this.tab_mag_RWWartosc);
            this.TAB_CONTROL.Controls.Add(this.tab_mag_RWWiersz);
            this.TAB_CONTROL.Controls.Add(this.tab_mag_WZWartosc);
            this.TAB_CONTROL.Controls.Add(this.tab_mag_WZWiersz);
            this.TAB_CONTROL.Controls.Add(this.tab_kr_Dziennik);
            this.TAB_CONTROL.Controls.Add(this.tab_kr_KontoZapis);
            this.TAB_CONTROL.Controls.Add(this.tab_kr_ZOiS);
            this.TAB_CONTROL.Controls.Add(this.tab_V7_deklaracja);
            this.TAB_CONTROL.Controls.Add(this.tab_v7_sprzedaz);
            this.TAB_CONTROL.Controls.Add(this.tab_v7_zakup);
            this.TAB_CONTROL.Controls.Add(this.tab_vatue_Grupa1);
            this.TAB_CONTROL.Controls.Add(this.tab_vatue_Grupa2);
            this.TAB_CONTROL.Controls.Add(this.tab_vatue_Grupa3);
            this.TAB_CONTROL.Controls.Add(this.tab_vatue_Grupa1Kor);
            this.TAB_CONTROL.Controls.Add(this.tab_vatue_Grupa2Kor);
            this.TAB_CONTROL.Controls.Add(this.tab_vatue_Grupa3Kor);
            this.TAB_CONTROL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TAB_CONTROL.Name = "TAB_CONTROL";
            this.TAB_CONTROL.SelectedIndex = 0;
            this.TAB_CONTROL.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tabControl_JPK_MouseClick);
            // 
            // tab_Sprzedaz
            // 
            this.tab_Sprzedaz.Controls.Add(this.gridEXSprzedaz);
            this.tab_Sprzedaz.Name = "tab_Sprzedaz";
            this.tab_Sprzedaz.Text = "Sprzedaż";
            // 
            // gridEXSprzedaz
            // 
            this.gridEXSprzedaz.CheckBoxColumnKey = "Uzyj";
            this.gridEXSprzedaz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEXSprzedaz.GroupByBoxVisible = false;
            this.gridEXSprzedaz.Name = "gridEXSprzedaz";
            this.gridEXSprzedaz.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            this.gridEXSprzedaz.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEXSprzedaz_MouseClick);
            this.gridEXSprzedaz.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridEXSprzedaz_KeyDown);
            this.gridEXSprzedaz.MouseHover += new System.EventHandler(this.gridEXSprzedaz_MouseHover);
            // 
            // tab_Zakup
            // 
            this.tab_Zakup.Controls.Add(this.gridEXZakup);
            this.tab_Zakup.Name = "tab_Zakup";
            this.tab_Zakup.Text = "Zakup";
            // 
            // gridEXZakup
            // 
            this.gridEXZakup.CheckBoxColumnKey = "Uzyj";
            this.gridEXZakup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEXZakup.GroupByBoxVisible = false;
            this.gridEXZakup.Name = "gridEXZakup";
            this.gridEXZakup.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            this.gridEXZakup.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEXZakup_MouseClick);
            this.gridEXZakup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridEXZakup_KeyDown);
            this.gridEXZakup.MouseHover += new System.EventHandler(this.gridEXZakup_MouseHover);
            // 
            // tab_Faktura
            // 
            this.tab_Faktura.Controls.Add(this.gridEX_fa_faktura);
            this.tab_Faktura.Name = "tab_Faktura";
            this.tab_Faktura.Text = "Faktura";
            // 
            // gridEX_fa_faktura
            // 
            this.gridEX_fa_faktura.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_fa_faktura.GroupByBoxVisible = false;
            this.gridEX_fa_faktura.Name = "gridEX_fa_faktura";
            this.gridEX_fa_faktura.MouseHover += new System.EventHandler(this.gridEX_fa_faktura_MouseHover);
            this.gridEX_fa_faktura.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_fa_faktura_MouseClick);
            this.gridEX_fa_faktura.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridEX_fa_faktura_KeyDown);
            this.gridEX_fa_faktura.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_fa_faktura_MouseDoubleClick);
            // 
            // tab_FakturaWiersz
            // 
            this.tab_FakturaWiersz.Controls.Add(this.gridEX_fa_FakturaWiersz);
            this.tab_FakturaWiersz.Name = "tab_FakturaWiersz";
            this.tab_FakturaWiersz.Text = "FakturaWiersz";
            // 
            // gridEX_fa_FakturaWiersz
            // 
            this.gridEX_fa_FakturaWiersz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_fa_FakturaWiersz.GroupByBoxVisible = false;
            this.gridEX_fa_FakturaWiersz.Name = "gridEX_fa_FakturaWiersz";
            this.gridEX_fa_FakturaWiersz.MouseHover += new System.EventHandler(this.gridEX_fa_FakturaWiersz_MouseHover);
            this.gridEX_fa_FakturaWiersz.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_fa_FakturaWiersz_MouseClick);
            this.gridEX_fa_FakturaWiersz.DoubleClick += new System.EventHandler(this.gridEX_fa_FakturaWiersz_DoubleClick);
            this.gridEX_fa_FakturaWiersz.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridEX_fa_FakturaWiersz_KeyDown);
            // 
            // tab_StawkiPodatku
            // 
            this.tab_StawkiPodatku.Controls.Add(this.gridEX_fa_StawkiPodatku);
            this.tab_StawkiPodatku.Name = "tab_StawkiPodatku";
            this.tab_StawkiPodatku.Text = "StawkiPodatku";
            // 
            // gridEX_fa_StawkiPodatku
            // 
            this.gridEX_fa_StawkiPodatku.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_fa_StawkiPodatku.GroupByBoxVisible = false;
            this.gridEX_fa_StawkiPodatku.Name = "gridEX_fa_StawkiPodatku";
            this.gridEX_fa_StawkiPodatku.MouseHover += new System.EventHandler(this.gridEX_fa_StawkiPodatku_MouseHover);
            // 
            // tab_fa_ZamowienieWiersz
            // 
            this.tab_fa_ZamowienieWiersz.Controls.Add(this.gridex_fa_ZamowienieWiersz);
            this.tab_fa_ZamowienieWiersz.Name = "tab_fa_ZamowienieWiersz";
            this.tab_fa_ZamowienieWiersz.Text = "ZamowienieWiersz";
            // 
            // gridex_fa_ZamowienieWiersz
            // 
            this.gridex_fa_ZamowienieWiersz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridex_fa_ZamowienieWiersz.GroupByBoxVisible = false;
            this.gridex_fa_ZamowienieWiersz.Name = "gridex_fa_ZamowienieWiersz";
            // 
            // tab_mag_Magazyn
            // 
            this.tab_mag_Magazyn.Controls.Add(this.gridEX_mag_Magazyn);
            this.tab_mag_Magazyn.Name = "tab_mag_Magazyn";
            this.tab_mag_Magazyn.Text = "Magazyn";
            // 
            // gridEX_mag_Magazyn
            // 
            this.gridEX_mag_Magazyn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_mag_Magazyn.GroupByBoxVisible = false;
            this.gridEX_mag_Magazyn.Name = "gridEX_mag_Magazyn";
            // 
            // tab_mag_MMWartosc
            // 
            this.tab_mag_MMWartosc.Controls.Add(this.gridEX_mag_MMWartosc);
            this.tab_mag_MMWartosc.Name = "tab_mag_MMWartosc";
            this.tab_mag_MMWartosc.Text = "MMWartosc";
            // 
            // gridEX_mag_MMWartosc
            // 
            this.gridEX_mag_MMWartosc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_mag_MMWartosc.GroupByBoxVisible = false;
            this.gridEX_mag_MMWartosc.Name = "gridEX_mag_MMWartosc";
            // 
            // tab_mag_MMWiersz
            // 
            this.tab_mag_MMWiersz.Controls.Add(this.gridEX_mag_MMWiersz);
            this.tab_mag_MMWiersz.Name = "tab_mag_MMWiersz";
            this.tab_mag_MMWiersz.Text = "MMWiersz";
            // 
            // gridEX_mag_MMWiersz
            // 
            this.gridEX_mag_MMWiersz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_mag_MMWiersz.GroupByBoxVisible = false;
            this.gridEX_mag_MMWiersz.Name = "gridEX_mag_MMWiersz";
            // 
            // tab_mag_PZWartosc
            // 
            this.tab_mag_PZWartosc.Controls.Add(this.gridEX_mag_PZWartosc);
            this.tab_mag_PZWartosc.Name = "tab_mag_PZWartosc";
            this.tab_mag_PZWartosc.Text = "PZWartosc";
            // 
            // gridEX_mag_PZWartosc
            // 
            this.gridEX_mag_PZWartosc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_mag_PZWartosc.GroupByBoxVisible = false;
            this.gridEX_mag_PZWartosc.Name = "gridEX_mag_PZWartosc";
            // 
            // tab_mag_PZWiersz
            // 
            this.tab_mag_PZWiersz.Controls.Add(this.gridEX_mag_PZWiersz);
            this.tab_mag_PZWiersz.Name = "tab_mag_PZWiersz";
            this.tab_mag_PZWiersz.Text = "PZWiersz";
            // 
            // gridEX_mag_PZWiersz
            // 
            this.gridEX_mag_PZWiersz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_mag_PZWiersz.GroupByBoxVisible = false;
            this.gridEX_mag_PZWiersz.Name = "gridEX_mag_PZWiersz";
            // 
            // tab_mag_RWWartosc
            // 
            this.tab_mag_RWWartosc.Controls.Add(this.gridEX_mag_RWWartosc);
            this.tab_mag_RWWartosc.Name = "tab_mag_RWWartosc";
            this.tab_mag_RWWartosc.Text = "RWWartosc";
            // 
            // gridEX_mag_RWWartosc
            // 
            this.gridEX_mag_RWWartosc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_mag_RWWartosc.GroupByBoxVisible = false;
            this.gridEX_mag_RWWartosc.Name = "gridEX_mag_RWWartosc";
            // 
            // tab_mag_RWWiersz
            // 
            this.tab_mag_RWWiersz.Controls.Add(this.gridEX_mag_RWWiersz);
            this.tab_mag_RWWiersz.Name = "tab_mag_RWWiersz";
            this.tab_mag_RWWiersz.Text = "RWWiersz";
            // 
            // gridEX_mag_RWWiersz
            // 
            this.gridEX_mag_RWWiersz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_mag_RWWiersz.GroupByBoxVisible = false;
            this.gridEX_mag_RWWiersz.Name = "gridEX_mag_RWWiersz";
            // 
            // tab_mag_WZWartosc
            // 
            this.tab_mag_WZWartosc.Controls.Add(this.gridEX_mag_WZWartosc);
            this.tab_mag_WZWartosc.Name = "tab_mag_WZWartosc";
            this.tab_mag_WZWartosc.Text = "WZWartosc";
            // 
            // gridEX_mag_WZWartosc
            // 
            this.gridEX_mag_WZWartosc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_mag_WZWartosc.GroupByBoxVisible = false;
            this.gridEX_mag_WZWartosc.Name = "gridEX_mag_WZWartosc";
            // 
            // tab_mag_WZWiersz
            // 
            this.tab_mag_WZWiersz.Controls.Add(this.gridEX_mag_WZWiersz);
            this.tab_mag_WZWiersz.Name = "tab_mag_WZWiersz";
            this.tab_mag_WZWiersz.Text = "WZWiersz";
            // 
            // gridEX_mag_WZWiersz
            // 
            this.gridEX_mag_WZWiersz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_mag_WZWiersz.GroupByBoxVisible = false;
            this.gridEX_mag_WZWiersz.Name = "gridEX_mag_WZWiersz";
            // 
            // tab_kr_Dziennik
            // 
            this.tab_kr_Dziennik.Controls.Add(this.gridEX_kr_Dziennik);
            this.tab_kr_Dziennik.Name = "tab_kr_Dziennik";
            this.tab_kr_Dziennik.Text = "Dziennik";
            // 
            // gridEX_kr_Dziennik
            // 
            this.gridEX_kr_Dziennik.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_kr_Dziennik.GroupByBoxVisible = false;
            this.gridEX_kr_Dziennik.Name = "gridEX_kr_Dziennik";
            this.gridEX_kr_Dziennik.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_kr_Dziennik_MouseClick);
            // 
            // tab_kr_KontoZapis
            // 
            this.tab_kr_KontoZapis.Controls.Add(this.gridEX_kr_KontoZapis);
            this.tab_kr_KontoZapis.Name = "tab_kr_KontoZapis";
            this.tab_kr_KontoZapis.Text = "KontoZapis";
            // 
            // gridEX_kr_KontoZapis
            // 
            this.gridEX_kr_KontoZapis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_kr_KontoZapis.GroupByBoxVisible = false;
            this.gridEX_kr_KontoZapis.Name = "gridEX_kr_KontoZapis";
            this.gridEX_kr_KontoZapis.FormattingRow += new Janus.Windows.GridEX.RowLoadEventHandler(this.gridEX_kr_KontoZapis_FormattingRow);
            this.gridEX_kr_KontoZapis.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_kr_KontoZapis_MouseClick);
            // 
            // tab_kr_ZOiS
            // 
            this.tab_kr_ZOiS.Controls.Add(this.gridEX_kr_ZOiS);
            this.tab_kr_ZOiS.Name = "tab_kr_ZOiS";
            this.tab_kr_ZOiS.Text = "ZOiS";
            // 
            // gridEX_kr_ZOiS
            // 
            this.gridEX_kr_ZOiS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_kr_ZOiS.GroupByBoxVisible = false;
            this.gridEX_kr_ZOiS.Name = "gridEX_kr_ZOiS";
            this.gridEX_kr_ZOiS.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_kr_ZOiS_MouseClick);
            // 
            // tab_V7_deklaracja
            // 
            this.tab_V7_deklaracja.Controls.Add(this.gridEX_V7_Deklaracja);
            this.tab_V7_deklaracja.Name = "tab_V7_deklaracja";
            this.tab_V7_deklaracja.Text = "V7_Deklaracja";
            // 
            // gridEX_V7_Deklaracja
            // 
            this.gridEX_V7_Deklaracja.CheckBoxColumnKey = "Uzyj";
            this.gridEX_V7_Deklaracja.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_V7_Deklaracja.GroupByBoxVisible = false;
            this.gridEX_V7_Deklaracja.Name = "gridEX_V7_Deklaracja";
            this.gridEX_V7_Deklaracja.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            this.gridEX_V7_Deklaracja.MouseHover += new System.EventHandler(this.gridEX_V7_Deklaracja_MouseHover);
            this.gridEX_V7_Deklaracja.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_V7_Deklaracja_MouseClick);
            this.gridEX_V7_Deklaracja.FormattingRow += new Janus.Windows.GridEX.RowLoadEventHandler(this.gridEX_V7_Deklaracja_FormattingRow);
            // 
            // tab_v7_sprzedaz
            // 
            this.tab_v7_sprzedaz.Controls.Add(this.gridEX_V7_Sprzedaz);
            this.tab_v7_sprzedaz.Name = "tab_v7_sprzedaz";
            this.tab_v7_sprzedaz.Text = "V7_sprzedaz";
            // 
            // gridEX_V7_Sprzedaz
            // 
            this.gridEX_V7_Sprzedaz.CheckBoxColumnKey = "Uzyj";
            this.gridEX_V7_Sprzedaz.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_V7_Sprzedaz.GroupByBoxVisible = false;
            this.gridEX_V7_Sprzedaz.Name = "gridEX_V7_Sprzedaz";
            this.gridEX_V7_Sprzedaz.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            this.gridEX_V7_Sprzedaz.MouseHover += new System.EventHandler(this.gridEX_V7_Sprzedaz_MouseHover);
            this.gridEX_V7_Sprzedaz.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_V7_Sprzedaz_MouseClick);
            this.gridEX_V7_Sprzedaz.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_V7_Sprzedaz_MouseDoubleClick);
            this.gridEX_V7_Sprzedaz.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridEX_V7_Sprzedaz_KeyDown);
            // 
            // tab_v7_zakup
            // 
            this.tab_v7_zakup.Controls.Add(this.gridEX_V7_Zakup);
            this.tab_v7_zakup.Name = "tab_v7_zakup";
            this.tab_v7_zakup.Text = "V7_Zakup";
            // 
            // gridEX_V7_Zakup
            // 
            this.gridEX_V7_Zakup.CheckBoxColumnKey = "Uzyj";
            this.gridEX_V7_Zakup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridEX_V7_Zakup.GroupByBoxVisible = false;
            this.gridEX_V7_Zakup.Name = "gridEX_V7_Zakup";
            this.gridEX_V7_Zakup.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            this.gridEX_V7_Zakup.MouseHover += new System.EventHandler(this.gridEX_V7_Zakup_MouseHover);
            this.gridEX_V7_Zakup.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_V7_Zakup_MouseClick);
            this.gridEX_V7_Zakup.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridEX_V7_Zakup_MouseDown);
            this.gridEX_V7_Zakup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridEX_V7_Zakup_KeyDown);
            this.gridEX_V7_Zakup.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridEX_V7_Zakup_MouseDoubleClick);
            // 
            // tab_vatue_Grupa1
            // 
            this.tab_vatue_Grupa1.Controls.Add(this.Gridex_vatue_Grupa1);
            this.tab_vatue_Grupa1.Name = "tab_vatue_Grupa1";
            this.tab_vatue_Grupa1.Text = "Grupa1";
            // 
            // Gridex_vatue_Grupa1
            // 
            this.Gridex_vatue_Grupa1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Gridex_vatue_Grupa1.GroupByBoxVisible = false;
            this.Gridex_vatue_Grupa1.Name = "Gridex_vatue_Grupa1";
            // 
            // tab_vatue_Grupa2
            // 
            this.tab_vatue_Grupa2.Controls.Add(this.Gridex_vatue_Grupa2);
            this.tab_vatue_Grupa2.Name = "tab_vatue_Grupa2";
            this.tab_vatue_Grupa2.Text = "Grupa2";
            // 
            // Gridex_vatue_Grupa2
            // 
            this.Gridex_vatue_Grupa2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Gridex_vatue_Grupa2.GroupByBoxVisible = false;
            this.Gridex_vatue_Grupa2.Name = "Gridex_vatue_Grupa2";
            // 
            // tab_vatue_Grupa3
            // 
            this.tab_vatue_Grupa3.Controls.Add(this.Gridex_vatue_Grupa3);
            this.tab_vatue_Grupa3.Name = "tab_vatue_Grupa3";
            this.tab_vatue_Grupa3.Text = "Grupa3";
            // 
            // Gridex_vatue_Grupa3
            // 
            this.Gridex_vatue_Grupa3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Gridex_vatue_Grupa3.GroupByBoxVisible = false;
            this.Gridex_vatue_Grupa3.Name = "Gridex_vatue_Grupa3";
            // 
            // tab_vatue_Grupa1Kor
            // 
            this.tab_vatue_Grupa1Kor.Controls.Add(this.Gridex_vatue_Grupa1Kor);
            this.tab_vatue_Grupa1Kor.Name = "tab_vatue_Grupa1Kor";
            this.tab_vatue_Grupa1Kor.Text = "Grupa1 korekta";
            // 
            // Gridex_vatue_Grupa1Kor
            // 
            this.Gridex_vatue_Grupa1Kor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Gridex_vatue_Grupa1Kor.GroupByBoxVisible = false;
            this.Gridex_vatue_Grupa1Kor.Name = "Gridex_vatue_Grupa1Kor";
            // 
            // tab_vatue_Grupa2Kor
            // 
            this.tab_vatue_Grupa2Kor.Controls.Add(this.Gridex_vatue_Grupa2Kor);
            this.tab_vatue_Grupa2Kor.Name = "tab_vatue_Grupa2Kor";
            this.tab_vatue_Grupa2Kor.Text = "Grupa2 korekta";
            // 
            // Gridex_vatue_Grupa2Kor
            // 
            this.Gridex_vatue_Grupa2Kor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Gridex_vatue_Grupa2Kor.GroupByBoxVisible = false;
            this.Gridex_vatue_Grupa2Kor.Name = "Gridex_vatue_Grupa2Kor";
            // 
            // tab_vatue_Grupa3Kor
            // 
            this.tab_vatue_Grupa3Kor.Controls.Add(this.Gridex_vatue_Grupa3Kor);
            this.tab_vatue_Grupa3Kor.Name = "tab_vatue_Grupa3Kor";
            this.tab_vatue_Grupa3Kor.Text = "Grupa3 korekta";
            // 
            // Gridex_vatue_Grupa3Kor
            // 
            this.Gridex_vatue_Grupa3Kor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Gridex_vatue_Grupa3Kor.GroupByBoxVisible = false;
            this.Gridex_vatue_Grupa3Kor.Name = "Gridex_vatue_Grupa3Kor";
            // 
            // Obrazki
            // 
            this.Obrazki.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("Obrazki.ImageStream")));
            this.Obrazki.TransparentColor = System.Drawing.Color.White;
            // 
            // frm_Lista
            // 
            this.ClientSize = new System.Drawing.Size(1184, 661);
            this.Controls.Add(this.panelSzczegoly);
            this.Controls.Add(this.panelLista);
            this.Controls.Add(this.treeViewFoldery);
            this.Controls.Add(this.Drzewko);
            this.Controls.Add(this.chk_scalone);
            this.Controls.Add(this.chk_Wyslane);
            this.Controls.Add(this.cb_PokazSciezke);
            this.Controls.Add(this.cmd_OperacjePozycje);
            this.Controls.Add(this.cmd_lista);
            this.Controls.Add(this.cmb_EksportExcel);
            this.Controls.Add(this.cmd_JPK_V7);
            this.Controls.Add(this.cmd_JPK);
            this.Controls.Add(this.cmd_JPK_FA);
            this.Controls.Add(this.cmd_JPK_MAG);
            this.Controls.Add(this.cmd_JPK_KR);
            this.Controls.Add(this.cmd_JPK_VAT_UE);
            this.Controls.Add(this.cmd_Lista_uzytkownicy);
            this.Name = "frm_Lista";
            this.Text = "Lista plików JPK";
            this.Load += new System.EventHandler(this.frm_Lista_Load);
            this.mnu_Operacje.ResumeLayout(false);
            this.mnu_PPM.ResumeLayout(false);
            this.mnu_katalogi.ResumeLayout(false);
            this.mnu_Naglowek.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEXLista)).EndInit();
            this.panelLista.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEXNaglowek)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXPodmiot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridEXSprzedaz)).EndInit();
            this.tab_Sprzedaz.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEXZakup)).EndInit();
            this.tab_Zakup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_fa_faktura)).EndInit();
            this.tab_Faktura.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_fa_FakturaWiersz)).EndInit();
            this.tab_FakturaWiersz.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_fa_StawkiPodatku)).EndInit();
            this.tab_StawkiPodatku.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridex_fa_ZamowienieWiersz)).EndInit();
            this.tab_fa_ZamowienieWiersz.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_Magazyn)).EndInit();
            this.tab_mag_Magazyn.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_MMWartosc)).EndInit();
            this.tab_mag_MMWartosc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_MMWiersz)).EndInit();
            this.tab_mag_MMWiersz.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_PZWartosc)).EndInit();
            this.tab_mag_PZWartosc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_PZWiersz)).EndInit();
            this.tab_mag_PZWiersz.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_RWWartosc)).EndInit();
            this.tab_mag_RWWartosc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_RWWiersz)).EndInit();
            this.tab_mag_RWWiersz.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_WZWartosc)).EndInit();
            this.tab_mag_WZWartosc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_mag_WZWiersz)).EndInit();
            this.tab_mag_WZWiersz.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_kr_Dziennik)).EndInit();
            this.tab_kr_Dziennik.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_kr_KontoZapis)).EndInit();
            this.tab_kr_KontoZapis.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_kr_ZOiS)).EndInit();
            this.tab_kr_ZOiS.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_V7_Deklaracja)).EndInit();
            this.tab_V7_deklaracja.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_V7_Sprzedaz)).EndInit();
            this.tab_v7_sprzedaz.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridEX_V7_Zakup)).EndInit();
            this.tab_v7_zakup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa1)).EndInit();
            this.tab_vatue_Grupa1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa2)).EndInit();
            this.tab_vatue_Grupa2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa3)).EndInit();
            this.tab_vatue_Grupa3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa1Kor)).EndInit();
            this.tab_vatue_Grupa1Kor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa2Kor)).EndInit();
            this.tab_vatue_Grupa2Kor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Gridex_vatue_Grupa3Kor)).EndInit();
            this.tab_vatue_Grupa3Kor.ResumeLayout(false);
            this.TAB_CONTROL.ResumeLayout(false);
            this.panelSzczegoly.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
