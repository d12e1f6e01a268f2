/*
 * Gives the columns of several Janus GridEX grids Polish header tooltips, opens one shared context
 * menu, mnu_PPM, when a grid cell is right-clicked, and handles a few menu commands. Each
 * right-click handler sets the visibility of the same menu items before showing mnu_PPM. Items a
 * handler leaves alone keep whatever state an earlier handler or command left them in. The
 * conversion command reads the checked rows of gridEXLista and writes directly to tbl_Naglowek
 * through BaseData.DajWartosc, then reloads the list. The invoice-correction command opens a modal
 * editor and reloads the details once it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.GridEX;


namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Sets the header tooltips of the invoice grid each time the mouse hovers over it, so the
        /// same assignments repeat on every hover event. Columns are found by key, so every key
        /// used here must match a column key of the grid's root table. Each tooltip is a Polish
        /// description of the invoice field in that column.
        /// </summary>
        private void gridEX_fa_faktura_MouseHover(object sender, EventArgs e)
        {
            gridEX_fa_faktura.RootTable.Columns["P_1"].HeaderToolTip = "Data wystawienia";
            gridEX_fa_faktura.RootTable.Columns["P_2A"].HeaderToolTip = "Kolejny numer faktury, nadany w ramach jednej lub więcej serii, który w sposób jednoznaczny indentyfikuje fakturę";
            gridEX_fa_faktura.RootTable.Columns["P_3A"].HeaderToolTip = "Imię i nazwisko lub nazwa nabywcy towarów lub usług. Pole opcjonalne dla przypadku określonego w art. 106e ust. 5 pkt 3 ustawy.";
            gridEX_fa_faktura.RootTable.Columns["P_3B"].HeaderToolTip = "Adres nabywcy. Pole opcjonalne dla przypadku określonego w art. 106e ust. 5 pkt 3 ustawy";
            gridEX_fa_faktura.RootTable.Columns["P_3C"].HeaderToolTip = "Imię i nazwisko lub nazwa sprzedawcy towarów lub usług";
            gridEX_fa_faktura.RootTable.Columns["P_3D"].HeaderToolTip = "Adres sprzedawcy";
            gridEX_fa_faktura.RootTable.Columns["P_4A"].HeaderToolTip = "Kod (prefiks) podatnika VAT UE dla przypadków określonych w art. 97 ust. 10 ustawy";
            gridEX_fa_faktura.RootTable.Columns["P_4B"].HeaderToolTip = "Numer, za pomocą którego podatnik jest zidentyfikowany na potrzeby podatku, z zastrzeżeniem pkt 24 lit. a ustawy. Pole opcjonalne dla przypadku określonego w art. 106e ust. 4 pkt 2 ustawy";
            gridEX_fa_faktura.RootTable.Columns["P_5A"].HeaderToolTip = "Kod (prefiks) nabywcy - podatnika VAT UE dla przypadków określonych w art. 97 ust. 10 ustawy";
            gridEX_fa_faktura.RootTable.Columns["P_5B"].HeaderToolTip = "Numer, za pomocą którego nabywca towarów lub usług jest identyfikowany dla podatku lub podatku od wartości dodanej, pod którym otrzymał on towary lub usługi, z zastrzeżeniem pkt 24 lit. b ustawy. Pole opcjonalne dla przypadku określonego w art. 106e ust. 5 pkt 2 ustawy.";
            gridEX_fa_faktura.RootTable.Columns["P_6"].HeaderToolTip = "Data dokonania lub zakończenia dostawy towarów lub wykonania usługi lub data otrzymania zapłaty, o której mowa w art. 106b ust. 1 pkt 4, o ile taka data jest określona i różni się od daty wystawienia faktury";
            // The P_13_n and P_14_n tooltips come in pairs that share a suffix: P_13_n holds a net
            // sales total for one tax rate and P_14_n the tax on that total. The suffixes line up
            // with the Stawka1 to Stawka5 columns whose tooltips are set for the tax-rate grid
            // below.
            gridEX_fa_faktura.RootTable.Columns["P_13_1"].HeaderToolTip = "Suma wartości sprzedaży netto ze stawką podstawową - aktualnie 23% albo 22%.";
            gridEX_fa_faktura.RootTable.Columns["P_14_1"].HeaderToolTip = "Kwota podatku od sumy wartości sprzedaży netto ze stawką podstawową - aktualnie 23% albo 22%";
            gridEX_fa_faktura.RootTable.Columns["P_13_2"].HeaderToolTip = "Suma wartości sprzedaży netto ze stawką obniżoną pierwszą - aktualnie 8 % albo 7%";
            gridEX_fa_faktura.RootTable.Columns["P_14_2"].HeaderToolTip = "Kwota podatku od sumy wartości sprzedaży netto ze stawką obniżoną - aktualnie 8% albo 7%.";
            gridEX_fa_faktura.RootTable.Columns["P_13_3"].HeaderToolTip = "Suma wartości sprzedaży netto ze stawką obniżoną drugą - aktualnie 5%";
            gridEX_fa_faktura.RootTable.Columns["P_14_3"].HeaderToolTip = "Kwota podatku od sumy wartości sprzedaży netto ze stawką obniżoną drugą - aktualnie 5%";
            gridEX_fa_faktura.RootTable.Columns["P_13_4"].HeaderToolTip = "Suma wartości sprzedaży netto ze stawką obniżoną trzecią - pole rezerwowe";
            gridEX_fa_faktura.RootTable.Columns["P_14_4"].HeaderToolTip = "Kwota podatku od sumy wartości sprzedaży netto ze stawką obniżoną trzecią - pole rezerwowe";
            gridEX_fa_faktura.RootTable.Columns["P_13_5"].HeaderToolTip = "Suma wartości sprzedaży netto ze stawką obniżoną czwartą - pole rezerwowe";
            gridEX_fa_faktura.RootTable.Columns["P_14_5"].HeaderToolTip = "Kwota podatku od sumy wartości sprzedaży netto ze stawką obniżoną czwartą - pole rezerwowe";
            gridEX_fa_faktura.RootTable.Columns["P_13_6"].HeaderToolTip = "Suma wartości sprzedaży netto ze stawką 0%. Pole opcjonalne dla przypadków określonych w art. 106e ust.2 i 3 ustawy (gdy przynajmniej jedno z pól P_106E_2 i P_106E_3 przyjmuje wartość 'true'), a także art. 106e ust. 4 pkt 3 i ust. 5 pkt 1-3 ustawy";
            gridEX_fa_faktura.RootTable.Columns["P_13_7"].HeaderToolTip = "Suma wartości sprzedaży zwolnionej. Pole opcjonalne dla przypadków określonych w art. 106e ust.2 i 3 ustawy (gdy przynajmniej jedno z pól P_106E_2 i P_106E_3 przyjmuje wartość 'true'), a także art. 106e ust. 4 pkt 3 i ust. 5 pkt 1-3 ustawy.";
            gridEX_fa_faktura.RootTable.Columns["P_15"].HeaderToolTip = "Kwota należności ogółem";
            gridEX_fa_faktura.RootTable.Columns["P_16"].HeaderToolTip = "W przypadku dostawy towarów lub świadczenia usług, w odniesieniu do których obowiązek podatkowy powstaje zgodnie z art. 19a ust. 5 pkt 1 lub art. 21 ust. 1 - wyrazy 'metoda kasowa', należy podać wartość 'true'; w przeciwnym przypadku - wartość - 'false'";
            gridEX_fa_faktura.RootTable.Columns["P_17"].HeaderToolTip = "W przypadku faktur, o których mowa w art. 106d ust. 1 - wyraz 'samofakturowanie', należy podać wartość 'true'; w przeciwnym przypadku - wartość - 'false'";
            gridEX_fa_faktura.RootTable.Columns["P_18"].HeaderToolTip = "W przypadku dostawy towarów lub wykonania usługi, dla których obowiązanym do rozliczenia podatku, podatku od wartości dodanej lub podatku o podobnym charakterze jest nabywca towaru lub usługi - wyrazy 'odwrotne obciążenie', należy podać wartość 'true'; w przeciwnym przypadku - wartość - 'false'";
            gridEX_fa_faktura.RootTable.Columns["P_19"].HeaderToolTip = "W przypadku dostawy towarów lub świadczenia usług zwolnionych od podatku na podstawie art. 43 ust. 1, art. 113 ust. 1 i 9 albo przepisów wydanych na podstawie art. 82 ust. 3 należy podać wartość 'true'; w przeciwnym przypadku - wartość - 'false'";
            gridEX_fa_faktura.RootTable.Columns["P_19A"].HeaderToolTip = "Jeśli pole P_19 równa się 'true' - należy wskazać przepis ustawy albo aktu wydanego na podstawie ustawy, na podstawie którego podatnik stosuje zwolnienie od podatku";
            gridEX_fa_faktura.RootTable.Columns["P_19B"].HeaderToolTip = "Jeśli pole P_19 równa się 'true' - należy wskazać przepis dyrektywy 2006/112/WE, który zwalnia od podatku taką dostawę towarów lub takie świadczenie usług";
            gridEX_fa_faktura.RootTable.Columns["P_19C"].HeaderToolTip = "Jeśli pole P_19 równa się 'true' - należy wskazać inną podstawę prawną wskazującą na to, że dostawa towarów lub świadczenie usług korzysta ze zwolnienia ";
            gridEX_fa_faktura.RootTable.Columns["P_20"].HeaderToolTip = "W przypadku, o którym mowa w art. 106c ustawy należy podać wartość 'true'; w przeciwnym przypadku - wartość - 'false'";
            gridEX_fa_faktura.RootTable.Columns["P_20A"].HeaderToolTip = "Jeśli pole P_20 równa się 'true' - należy podać nazwę organu egzekucyjnego lub imię i nazwisko komornika sądowego";
            gridEX_fa_faktura.RootTable.Columns["P_20B"].HeaderToolTip = "Jeśli pole P_20 równa się 'true' - należy podać adres organu egzekucyjnego lub komornika sądowego";
            gridEX_fa_faktura.RootTable.Columns["P_21"].HeaderToolTip = "W przypadku faktur wystawianych w imieniu i na rzecz podatnika przez jego przedstawiciela podatkowego należy podać wartość 'true'; w przeciwnym przypadku - wartość - 'false'";
            gridEX_fa_faktura.RootTable.Columns["P_21A"].HeaderToolTip = "Jeśli pole P_21 równa się 'true' - należy podać nazwę lub imię i nazwisko przedstawiciela podatkowego";
            gridEX_fa_faktura.RootTable.Columns["P_21B"].HeaderToolTip = "Jeśli pole P_21 równa się 'true' - należy podać adres przedstawiciela podatkowego";
            gridEX_fa_faktura.RootTable.Columns["P_21C"].HeaderToolTip = "Jeśli pole P_21 równa się 'true' - należy podać numer przedstawiciela podatkowego, za pomocą którego jest on zidentyfikowany na potrzeby podatku";
            gridEX_fa_faktura.RootTable.Columns["P_22A"].HeaderToolTip = "Data dopuszczenia nowego środka transportu do użytku";
            gridEX_fa_faktura.RootTable.Columns["P_22B"].HeaderToolTip = "Przebieg pojazdu - w przypadku pojazdów lądowych, o których mowa w art. 2 pkt 10 lit. a ustawy";
            gridEX_fa_faktura.RootTable.Columns["P_22C"].HeaderToolTip = "Liczba godzin roboczych używania nowego środka transportu - w przypadku jednostek pływających, o których mowa w art. 2 pkt 10 lit. b, oraz statków powietrznych, o których mowa w art. 2 pkt 10 lit. c ustawy";
            gridEX_fa_faktura.RootTable.Columns["P_23"].HeaderToolTip = "W przypadku faktur wystawianych przez drugiego w kolejności podatnika, o którym mowa w art. 135 ust. 1 pkt 4 lit. b i c, w wewnątrzwspólnotowej transakcji trójstronnej (procedurze uproszczonej) - dane określone w art. 136, należy podać wartość 'true'; w przeciwnym przypadku - wartość - 'false'";
            gridEX_fa_faktura.RootTable.Columns["P_106E_2"].HeaderToolTip = "W przypadku świadczenia usług turystyki, dla których podstawę opodatkowania stanowi zgodnie z art. 119 ust. 1 kwota marży, faktura - w zakresie danych określonych w ust. 1 pkt 1-17 - powinna zawierać wyłącznie dane określone w ust. 1 pkt 1-8 i 1517, a także wyrazy 'procedura marży dla biur podróży', należy podać wartość 'true'; w przeciwnym przypadku - wartość - 'false' ";
            gridEX_fa_faktura.RootTable.Columns["P_106E_3"].HeaderToolTip = "W przypadku dostawy towarów używanych, dzieł sztuki, przedmiotów kolekcjonerskich i antyków, dla których podstawę opodatkowania stanowi zgodnie z art. 120 ust. 4 i 5 marża, należy podać wartość 'true'; w przeciwnym przypadku - wartość - 'false'";
            gridEX_fa_faktura.RootTable.Columns["P_106E_3A"].HeaderToolTip = "Jeżeli pole P_106E_3 równa się wartości 'true', należy podać wyrazy: 'procedura marży -towary używane' lub 'procedura marży -dzieła sztuki' lub 'procedura marży -przedmioty kolekcjonerskie i antyki'";
            // The tooltip lists the invoice kinds this column can hold: VAT, KOREKTA, ZAL and POZ.
            gridEX_fa_faktura.RootTable.Columns["RodzajFaktury"].HeaderToolTip = "Rodzaj faktury: VAT - podstawowa; KOREKTA - korygująca; ZAL - faktura dokumentująca otrzymanie zapłaty lub jej części przed dokonaniem czynności (art.106b ust. 1 pkt 4 ustawy); POZ - pozostałe";
            gridEX_fa_faktura.RootTable.Columns["PrzyczynaKorekty"].HeaderToolTip = "Przyczyna korekty dla faktur korygujących";
            gridEX_fa_faktura.RootTable.Columns["NrFaKorygowanej"].HeaderToolTip = "Numer faktury korygowanej";
            gridEX_fa_faktura.RootTable.Columns["OkresFaKorygowanej"].HeaderToolTip = "Dla faktury korygującej - okres, do którego odnosi się udzielany opust lub obniżka, w przypadku gdy podatnik udziela opustu lub obniżki ceny w odniesieniu do wszystkich dostaw towarów lub usług dokonanych lub świadczonych na rzecz jednego odbiorcy w danym okresie";
            gridEX_fa_faktura.RootTable.Columns["ZALZaplata"].HeaderToolTip = ">Dla faktury zaliczkowej - otrzymana kwota zapłaty";
            gridEX_fa_faktura.RootTable.Columns["ZALPodatek"].HeaderToolTip = "Dla faktury zaliczkowej - kwota podatku wyliczona według wzoru z art.106f ust. 1 pkt 3 ustawy"; ;
        }

        /// <summary>
        /// Sets header tooltips for the invoice-line grid on hover, the same way the invoice grid's
        /// handler does. P_2B carries the same description as the invoice grid's P_2A column, since
        /// each line is tied to an invoice number.
        /// </summary>
        private void gridEX_fa_FakturaWiersz_MouseHover(object sender, EventArgs e)
        {
            gridEX_fa_FakturaWiersz.RootTable.Columns["P_2B"].HeaderToolTip = "Kolejny numer faktury, nadany w ramach jednej lub więcej serii, który w sposób jednoznaczny indentyfikuje fakturę"; ;
            gridEX_fa_FakturaWiersz.RootTable.Columns["P_7"].HeaderToolTip = "Nazwa (rodzaj) towaru lub usługi. Pole opcjonalne wyłącznie dla przypadku określonego w art 106j ust.3 pkt 2 ustawy (faktura korekta)";
            gridEX_fa_FakturaWiersz.RootTable.Columns["P_8A"].HeaderToolTip = "Miara dostarczonych towarów lub zakres wykonanych usług. Pole opcjonalne dla przypadku określonego w art 106e ust. 5 pkt 3 ustawy.";
            gridEX_fa_FakturaWiersz.RootTable.Columns["P_8B"].HeaderToolTip = "Ilość (liczba) dostarczonych towarów lub zakres wykonanych usług. Pole opcjonalne dla przypadku określonego w art 106e ust. 5 pkt 3 ustawy";
            gridEX_fa_FakturaWiersz.RootTable.Columns["P_9A"].HeaderToolTip = "Cena jednostkowa towaru lub usługi bez kwoty podatku (cena jednostkowa netto). Pole opcjonalne dla przypadków określonych w art. 106e ust.2 i 3 ustawy (gdy przynajmniej jedno z pól P_106E_2 i P_106E_3 przyjmuje wartość 'true') oraz dla przypadku określonego w art 106e ust. 5 pkt 3 ustawy";
            gridEX_fa_FakturaWiersz.RootTable.Columns["P_9B"].HeaderToolTip = "W przypadku zastosowania art.106e ustawy, cena wraz z kwotą podatku (cena jednostkowa brutto)";
            gridEX_fa_FakturaWiersz.RootTable.Columns["P_10"].HeaderToolTip = "Kwoty wszelkich opustów lub obniżek cen, w tym w formie rabatu z tytułu wcześniejszej zapłaty, o ile nie zostały one uwzględnione w cenie jednostkowej netto. Pole opcjonalne dla przypadków określonych w art. 106e ust.2 i 3 ustawy (gdy przynajmniej jedno z pól P_106E_2 i P_106E_3 przyjmuje wartość 'true') oraz dla przypadku określonego w art. 106e ust. 5 pkt 1 ustawy";
            gridEX_fa_FakturaWiersz.RootTable.Columns["P_11"].HeaderToolTip = "Wartość dostarczonych towarów lub wykonanych usług, objętych transakcją, bez kwoty podatku (wartość sprzedaży netto). Pole opcjonalne dla przypadków określonych w art. 106e ust.2 i 3 ustawy (gdy przynajmniej jedno z pól P_106E_2 i P_106E_3 przyjmuje wartość 'true') oraz dla przypadku określonego w art. 106e ust. 5 pkt 3 ustawy.";
            gridEX_fa_FakturaWiersz.RootTable.Columns["P_11A"].HeaderToolTip = "W przypadku zastosowania art. 106e ust.7 i 8 ustawy, wartość sprzedaży brutto";
            gridEX_fa_FakturaWiersz.RootTable.Columns["P_12"].HeaderToolTip = "Stawka podatku. Pole opcjonalne dla przypadków określonych w art. 106e ust.2 i 3 ustawy (gdy przynajmniej jedno z pól P_106E_2 i P_106E_3 przyjmuje wartość 'true'), a także art. 106e ust.4 pkt 3 i ust. 5 pkt 1-3 ustawy";
        }

        /// <summary>
        /// Sets header tooltips for the tax-rate grid on hover. Stawka1 through Stawka5 are
        /// described as the basic rate, then the first to fourth reduced rates; the last two are
        /// described as reserve fields.
        /// </summary>
        private void gridEX_fa_StawkiPodatku_MouseHover(object sender, EventArgs e)
        {
            gridEX_fa_StawkiPodatku.RootTable.Columns["Stawka1"].HeaderToolTip = "Wartość stawki podstawowej";
            gridEX_fa_StawkiPodatku.RootTable.Columns["Stawka2"].HeaderToolTip = "Wartość stawki obniżonej pierwszej";
            gridEX_fa_StawkiPodatku.RootTable.Columns["Stawka3"].HeaderToolTip = "Wartość stawki obniżonej drugiej";
            gridEX_fa_StawkiPodatku.RootTable.Columns["Stawka4"].HeaderToolTip = "Wartość stawki obniżonej trzeciej - pole rezerwowe";
            gridEX_fa_StawkiPodatku.RootTable.Columns["Stawka5"].HeaderToolTip = "Wartość stawki obniżonej czwartej - pole rezerwowe";
        }



        private void tabControl_JPK_MouseClick(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Shows the shared context menu only for a right-click that lands on a data cell. Clicks
        /// on headers or on empty grid area open no menu.
        /// </summary>
        private void gridEX_fa_faktura_MouseClick(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {
                // HitTest is called without arguments, so it tests the grid area under the current
                // cursor position rather than e.X and e.Y.
                if (gridEX_fa_faktura.HitTest() == GridArea.Cell)
                {
                    // The menu items that concern fixed assets and period assignment are hidden.
                    // mnu_ST is also disabled, so it stays unusable even if it is shown again
                    // elsewhere. Delete is the item made visible here.
                    mnu_ST.Visible = false;
                    mnu_PrzypiszDoOKresu.Visible = false;
                    mnu_wypełnijOkres.Visible = false;
                    mnu_ST.Enabled = false;
                    mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Visible = false;
                    mnu_Usun.Visible = true;

                    // The point is given in the grid's client coordinates, so the menu opens where
                    // the click happened.
                    mnu_PPM.Show(gridEX_fa_faktura, new Point(e.X, e.Y));
                    // Only this handler makes the correction-period item visible. None of the
                    // other right-click handlers shown here reset it, so it stays visible in menus
                    // opened later from those grids. This handler also leaves mnu_przenieśDoBufora
                    // untouched, unlike the others.
                    mnu_WypelnijOkresFAKorygowanej.Visible = true;
                }
            }

        }
        /// <summary>
        /// Right-click handler for the invoice-line grid. It hides the same items as the invoice
        /// grid's handler and also hides the move-to-buffer item before showing the menu at the
        /// click point.
        /// </summary>
        private void gridEX_fa_FakturaWiersz_MouseClick(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {
                if (gridEX_fa_FakturaWiersz.HitTest() == GridArea.Cell)
                {
                    mnu_ST.Visible = false;
                    mnu_PrzypiszDoOKresu.Visible = false;
                    mnu_wypełnijOkres.Visible = false;
                    mnu_ST.Enabled = false;
                    mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Visible = false;
                    mnu_Usun.Visible = true;
                    mnu_przenieśDoBuforaToolStripMenuItem.Visible = false;
                    mnu_PPM.Show(gridEX_fa_FakturaWiersz, new Point(e.X, e.Y));
                }
            }

        }

        /// <summary>
        /// Right-click handler for gridEX_kr_Dziennik. It uses the same menu setup as the
        /// invoice-line grid, and only a click on a cell opens the menu.
        /// </summary>
        private void gridEX_kr_Dziennik_MouseClick(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {
                if (gridEX_kr_Dziennik.HitTest() == GridArea.Cell)
                {
                    mnu_ST.Visible = false;
                    mnu_PrzypiszDoOKresu.Visible = false;
                    mnu_wypełnijOkres.Visible = false;
                    mnu_ST.Enabled = false;
                    mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Visible = false;
                    mnu_Usun.Visible = true;
                    mnu_przenieśDoBuforaToolStripMenuItem.Visible = false;
                    mnu_PPM.Show(gridEX_kr_Dziennik, new Point(e.X, e.Y));
                }
            }

        }

        private void gridEX_kr_KontoZapis_FormattingRow(object sender, RowLoadEventArgs e)
        {

        }

        /// <summary>
        /// Right-click handler for gridEX_kr_KontoZapis. It uses the same item visibility as the
        /// other kr grids, with only Delete shown among the items it touches.
        /// </summary>
        private void gridEX_kr_KontoZapis_MouseClick(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {
                if (gridEX_kr_KontoZapis.HitTest() == GridArea.Cell)
                {
                    mnu_ST.Visible = false;
                    mnu_PrzypiszDoOKresu.Visible = false;
                    mnu_wypełnijOkres.Visible = false;
                    mnu_ST.Enabled = false;
                    mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Visible = false;
                    mnu_Usun.Visible = true;
                    mnu_przenieśDoBuforaToolStripMenuItem.Visible = false;
                    mnu_PPM.Show(gridEX_kr_KontoZapis, new Point(e.X, e.Y));
                }
            }

        }

        /// <summary>
        /// Right-click handler for gridEX_kr_ZOiS. It follows the same pattern, and the menu opens
        /// at the click position within this grid.
        /// </summary>
        private void gridEX_kr_ZOiS_MouseClick(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {
                if (gridEX_kr_ZOiS.HitTest() == GridArea.Cell)
                {
                    mnu_ST.Visible = false;
                    mnu_PrzypiszDoOKresu.Visible = false;
                    mnu_wypełnijOkres.Visible = false;
                    mnu_ST.Enabled = false;
                    mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Visible = false;
                    mnu_Usun.Visible = true;
                    mnu_przenieśDoBuforaToolStripMenuItem.Visible = false;
                    mnu_PPM.Show(gridEX_kr_ZOiS, new Point(e.X, e.Y));
                }
            }

        }

        /// <summary>
        /// Converts the checked list rows from form variant 2 to variant 3 in tbl_Naglowek and
        /// recalculates their CelZlozenia. A first pass rejects the whole batch if any checked row
        /// is already variant 3, so nothing is written in that case. A second pass updates only
        /// rows of variant 2 whose status is not Wysłany; rows of any other variant are skipped
        /// without a message. With no checked rows, nothing is updated and the count reported is 0.
        /// </summary>
        private void mnu_KonwertujNaVAT3_Click(object sender, EventArgs e)
        {
            // Rows are taken from the checkbox state of gridEXLista, not from the highlighted
            // selection.
            GridEXRow[] gr = gridEXLista.GetCheckedRows();

            // Counts the rows actually converted; it is the number reported in the final message.
            int iLosczWyslanychPlikow = 0;
            foreach (GridEXRow g in gr)
            {
                // The comparison uses the cell's display text, so the value must appear as exactly
                // "3".
                if (g.Cells["WariantFormularza"].Text == "3")
                {
                    MessageBox.Show("Nie można konwertować plików JPK_VAT_3, zaznacz właściwe pliki.");
                    // Returning here, before the second loop, keeps any row from being written
                    // when the batch contains a variant-3 row.
                    return;
                }
            }
            foreach (GridEXRow g in gr)
            {
                // The status test compares the displayed text with Wysłany, so already sent rows
                // keep variant 2.
                if ("2" == g.Cells["WariantFormularza"].Text && g.Cells["Status"].Text != "Wysłany")
                {
                    int iId;
                    // A row whose Id text is not an integer is skipped. The parsed int is what
                    // goes into the SQL below, so only a numeric id reaches the query text.
                    if (!int.TryParse(g.Cells["Id"].Text, out iId))
                        continue;
                    // Each statement is a separate call with no transaction around them. If a
                    // later call throws, the earlier updates for that row stay in the table.
                    BaseData.DajWartosc("Update tbl_Naglowek set WariantFormularza = 3 where id = " + iId);
                    BaseData.DajWartosc("Update tbl_Naglowek set CelZlozenia = 0 where celZlozenia = 1 and id = " + iId);
                    // The period is read back from the row just updated and used to find the other
                    // files for the same period.
                    string okres = BaseData.DajWartosc("Select okres from tbl_Naglowek where id = " + iId);
                    // Counts the rows for the same period that are sent, have UPO = 3 and akt = 1,
                    // and match the current JPK type as a number. count(celZlozenia) skips NULL
                    // values. Single quotes in the period are doubled so it can sit inside the SQL
                    // string literal. Convert.ToInt32 turns a null string into 0 but throws on
                    // text that is not numeric. For example, two matching sent rows give a count
                    // of 2.
                    int iIloscKorekt = Convert.ToInt32(BaseData.DajWartosc("select count(celZlozenia) from tbl_naglowek where okres = '" + (okres ?? "").Replace("'", "''") + "' and Status = 'Wysłany' and UPO =3 and akt = 1 and RodzajJPK = " + Convert.ToInt32(tp_TypJPK).ToString()));

                    // The count becomes the row's new CelZlozenia: with no matching sent files it
                    // becomes 0, and with two it becomes 2. This replaces whatever value the row
                    // had before.
                    BaseData.DajWartosc("Update tbl_Naglowek set CelZlozenia = " + iIloscKorekt + " where id = " + iId);
                    iLosczWyslanychPlikow++;
                }

            }

            // The list is reloaded once, after all rows are written, so the grid shows the new
            // variants before the summary message appears.
            WypelnijGridex(false, false);
            MessageBox.Show("Konwersja zakończona prawidłowo, ilość plików: " + iLosczWyslanychPlikow + ".");
        }




        /// <summary>
        /// Opens the universal edit form for the one checked row. Zero or several checked rows show
        /// only the message. The row's status is not tested here.
        /// </summary>
        private void Edytuj_Click(object sender, EventArgs e)
        {

            GridEXRow[] gr = gridEXLista.GetCheckedRows();
            if (gr.Length == 1)
            {
                // The id is passed as the cell's text, together with the current JPK type and an
                // empty third argument.
                string id = gr[0].Cells["id"].Text;
                frm_EDYCJA_UNIWERSALNA f = new frm_EDYCJA_UNIWERSALNA(id, tp_TypJPK, "");
                // The form is opened modeless with Show, so this method returns at once and does
                // not reload the list after editing.
                f.Show();
            }
            else
            {
                MessageBox.Show("Wybierz jeden niewysłany plik.");
            }
        }

        /// <summary>
        /// Runs when the file menu is clicked and sets the visibility of the Excel import item from
        /// the current tp_TypJPK. The item is hidden for JPK_VAT and shown for every other type.
        /// Because the check runs on each click, the item follows the type the form has at that
        /// moment.
        /// </summary>
        private void mnu_PlikJPK_Click(object sender, EventArgs e)
        {
            if (tp_TypJPK == TypyJPK.JPK_VAT)
                mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem.Visible = false;
            else
                mnu_importDanychTALRITIA_CORPORATE_OUTSOURCING_ZMSExcelToolStripMenuItem.Visible = true;
        }

        /// <summary>
        /// Collects the ids of the highlighted invoice rows and passes them to frm_EdycjaFaktura.
        /// The list starts with "0", so it is never empty and every real id follows a comma. For
        /// example, selected ids 5 and 9 give "0,5,9", and no selection gives "0".
        /// </summary>
        private void mnu_WypelnijOkresFAKorygowanej_Click(object sender, EventArgs e)
        {
            string strFaktury = "0";
            foreach (GridEXSelectedItem item in gridEX_fa_faktura.SelectedItems)
            {
                // The id cell's Value is appended through string concatenation, so a null value
                // adds nothing after its comma.
                strFaktury = strFaktury+ "," + item.GetRow().Cells["id"].Value;
            }
            frm_EdycjaFaktura frm = new frm_EdycjaFaktura(strFaktury);
            // ShowDialog blocks until the editor closes, which guarantees the reload on the next
            // line sees the edits.
            frm.ShowDialog();
            // The details are reloaded for the header id held in iIdNaglowkaGlobal, not for the
            // selected rows, so that field must already hold the header being shown.
            ZaladujSzczegoły(iIdNaglowkaGlobal.ToString());

        }
        private void gridEXLista_ColumnButtonClick(object sender, ColumnActionEventArgs e)
        {

        }

        private void gridEXLista_LinkClicked(object sender, ColumnActionEventArgs e)
        {

        }

        /// <summary>
        /// Sets header tooltips for the purchase grid on hover. The DokumentZakupu text contains
        /// \r\n pairs, so that tooltip is shown over several lines.
        /// </summary>
        private void gridEX_V7_Zakup_MouseHover(object sender, EventArgs e)
        {
            gridEX_V7_Zakup.RootTable.Columns["DokumentZakupu"].HeaderToolTip = "Oznaczenie dowodu zakupu (pole opcjonalne).\r\nWykazuje się przez wybór odpowiedniego oznaczenia dowodu,\r\nw przypadku wystąpienia w danym okresie rozliczeniowym\r\nokreślonego dowodu zakupu:\r\n\uF0B7 MK - w przypadku faktury wystawionej przez podatnika\r\nbędącego dostawcą lub usługodawcą, który wybrał metodę\r\nkasową rozliczeń określoną w art. 21 ustawy;\r\n\uF0B7 VAT_RR - w przypadku faktury VAT RR, o której mowa\r\nw art. 116 ustawy;\r\n\uF0B7 WEW - w przypadku dokumentu wewnętrznego, przykład:\r\n            dokonanie rocznej korekty podatku naliczonego w związku\r\n            ze zmianą współczynnika odliczenia podatku naliczonego.\r\nW przypadku braku wymienionych oznaczeń – pole pozostaje puste.";
            // K_40 to K_43 come in pairs, one net amount and one input tax amount: K_40 and K_41
            // cover fixed-asset purchases, while K_42 and K_43 cover other purchases. K_44 to K_47
            // are correction amounts.
            gridEX_V7_Zakup.RootTable.Columns["K_40"].HeaderToolTip = "Kwota netto - Nabycie towarów i usług zaliczanych u podatnika do środków trwałych";
            gridEX_V7_Zakup.RootTable.Columns["K_41"].HeaderToolTip = "Kwota podatku naliczonego - Nabycie towarów i usług zaliczanych u podatnika do środków trwałych";
            gridEX_V7_Zakup.RootTable.Columns["K_42"].HeaderToolTip = "Kwota netto - Nabycie towarów i usług pozostałych";
            gridEX_V7_Zakup.RootTable.Columns["K_43"].HeaderToolTip = "Kwota podatku naliczonego - Nabycie towarów i usług pozostałych";
            gridEX_V7_Zakup.RootTable.Columns["K_44"].HeaderToolTip = "Korekta podatku naliczonego od nabycia środków trwałych";
            gridEX_V7_Zakup.RootTable.Columns["K_45"].HeaderToolTip = "Korekta podatku naliczonego od pozostałych nabyć";
            gridEX_V7_Zakup.RootTable.Columns["K_46"].HeaderToolTip = "Korekta podatku naliczonego, o której mowa w art. 89b ust. 1 ustawy";
            gridEX_V7_Zakup.RootTable.Columns["K_47"].HeaderToolTip = "Korekta podatku naliczonego, o której mowa w art. 89b ust. 4 ustawy";
            // The tooltips describe MPP and IMP as optional flags, given as "1" when the marking
            // applies and left empty otherwise.
            gridEX_V7_Zakup.RootTable.Columns["MPP"].HeaderToolTip = "Transakcja objęta obowiązkiem stosowania mechanizmu podzielonej płatności(pole opcjonalne).Podaje się „1” w przypadku wystąpienia oznaczenia. W przeciwnym przypadku - pole pozostaje puste.";
            gridEX_V7_Zakup.RootTable.Columns["IMP"].HeaderToolTip = "Oznaczenie dotyczące podatku naliczonego z tytułu importu towarów, w tym importu towarów rozliczanego zgodnie z art. 33a ustawy(pole opcjonalne). Podaje się „1” w przypadku wystąpienia oznaczenia. W przeciwnym przypadku - pole pozostaje puste.";
        }
    }


}
