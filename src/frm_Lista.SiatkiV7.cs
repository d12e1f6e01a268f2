/*
 * Event handlers of the frm_Lista form that drive its GridEX grids. Each time the mouse hovers
 * over the sales grid (gridEX_V7_Sprzedaz) or the declaration grid (gridEX_V7_Deklaracja), the
 * handler writes Polish field descriptions into their column header tooltips. A menu command opens
 * the file named in the single checked row of gridEXLista. The purchase and sales grids share one
 * context menu, mnu_PPM, and each right-click handler sets its item visibility from
 * lab_Bufor.Visible, so neither grid keeps the other's settings. A left press on the purchase grid
 * toggles the check marks of selected records, and a Shift-click on the sales grid makes every
 * row's check mark match its selection.
 */
using Janus.Windows.GridEX;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Runs on every hover over the sales grid and assigns the same header tooltip to each
        /// listed column, so the result is the same however often it fires. The texts are locals
        /// that exist only inside this call; nothing else in the form reads them.
        /// </summary>
        private void gridEX_V7_Sprzedaz_MouseHover(object sender, EventArgs e)
        {
            // The GTU_01 to GTU_13 texts are tooltip wording only. Each one reaches its column
            // solely through the key string in the assignment block below, not through the
            // variable name, so renaming a variable changes nothing on screen.
            string KsieżowaRubrykaGTU_01 = "Dostawa napojów alkoholowych - alkoholu etylowego, piwa, wina, napojów fermentowanych i wyrobów pośrednich, w rozumieniu przepisów o podatku akcyzowym. ";
            string KsieżowaRubrykaGTU_02 = "Dostawa towarów, o których mowa w art. 103 ust. 5aa ustawy. ";
            string KsieżowaRubrykaGTU_03 = "Dostawa oleju opałowego w rozumieniu przepisów o podatku akcyzowym oraz olejów smarowych, pozostałych olejów o kodach CN od 2710 19 71 do 2710 19 99, z wyłączeniem wyrobów o kodzie CN 2710 19 85(oleje białe, parafina ciekła) oraz smarów plastycznych zaliczanych do kodu CN 2710 19 99, olejów smarowych o kodzie CN 2710 20 90, preparatów smarowych objętych pozycją CN 3403, z wyłączeniem smarów plastycznych objętych tą pozycją. ";
            string KsieżowaRubrykaGTU_04 = "Dostawa wyrobów tytoniowych, suszu tytoniowego, płynu do papierosów elektronicznych i wyrobów nowatorskich, w rozumieniu przepisów o podatku akcyzowym. ";
            string KsieżowaRubrykaGTU_05 = "Dostawa odpadów - wyłącznie określonych w poz. 79-91 załącznika nr 15 do ustawy. ";
            string KsieżowaRubrykaGTU_06 = "Dostawa urządzeń elektronicznych oraz części i materiałów do nich, wyłącznie określonych w poz. 7 - 9, 59 - 63, 65, 66, 69 i 94 - 96 załącznika nr 15 do ustawy. ";
            string KsieżowaRubrykaGTU_07 = "Dostawa pojazdów oraz części samochodowych o kodach wyłącznie CN 8701 - 8708 oraz CN 8708 10. ";
            string KsieżowaRubrykaGTU_08 = "Dostawa metali szlachetnych oraz nieszlachetnych - wyłącznie określonych w poz. 1 - 3 załącznika nr 12 do ustawy oraz w poz. 12 - 25, 33 - 40, 45, 46, 56 i 78 załącznika nr 15 do ustawy. ";
            string KsieżowaRubrykaGTU_09 = "Dostawa leków oraz wyrobów medycznych - produktów leczniczych, środków spożywczych specjalnego przeznaczenia żywieniowego oraz wyrobów medycznych, objętych obowiązkiem zgłoszenia, o którym mowa w art. 37av ust. 1 ustawy z dnia 6 września 2001 r. - Prawo farmaceutyczne(Dz.U.z 2019 r. poz. 499, z późn.zm.). ";
            string KsieżowaRubrykaGTU_10 = "Dostawa budynków, budowli i gruntów. ";
            string KsieżowaRubrykaGTU_11 = "Świadczenie usług w zakresie przenoszenia uprawnień do emisji gazów cieplarnianych, o których mowa w ustawie z dnia 12 czerwca 2015 r.o systemie handlu uprawnieniami do emisji gazów cieplarnianych(Dz.U.z 2018 r.poz. 1201 i 2538 oraz z 2019 r. poz. 730, 1501 i 1532). ";
            string KsieżowaRubrykaGTU_12 = "Świadczenie usług o charakterze niematerialnym - wyłącznie: doradczych, księgowych, prawnych, zarządczych, szkoleniowych, marketingowych, firm centralnych(head offices), reklamowych, badania rynku i opinii publicznej, w zakresie badań naukowych i prac rozwojowych. ";
            string KsieżowaRubrykaGTU_13 = "Świadczenie usług transportowych i gospodarki magazynowej - Sekcja H PKWiU 2015 symbol ex 49.4, ex 52.1. ";
            // The marker texts from SW through B_MPV_PROWIZJA follow the same pattern: one local
            // per column, assigned further down under the same column key.
            string KsieżowaRubrykaSW = "Dostawa w ramach sprzedaży wysyłkowej z terytorium kraju, o której mowa w art. 23 ustawy. ";
            string KsieżowaRubrykaEE = "Świadczenie usług telekomunikacyjnych, nadawczych i elektronicznych, o których mowa w art. 28k ustawy. ";
            string KsieżowaRubrykaTP = "Istniejące powiązania między nabywcą a dokonującym dostawy towarów lub usługodawcą, o których mowa w art. 32 ust. 2 pkt 1 ustawy. ";
            string KsieżowaRubrykaTT_WNT = "Wewnątrzwspólnotowe nabycie towarów dokonane przez drugiego w kolejności podatnika VAT w ramach transakcji trójstronnej w procedurze uproszczonej, o której mowa w dziale XII rozdziale 8 ustawy. ";
            string KsieżowaRubrykaTT_D = "Dostawa towarów poza terytorium kraju dokonana przez drugiego w kolejności podatnika VAT w ramach transakcji trójstronnej w procedurze uproszczonej, o której mowa w dziale XII rozdziale 8 ustawy. ";
            string KsieżowaRubrykaMR_T = "Świadczenie usług turystyki opodatkowane na zasadach marżyzgodnie z art. 119 ustawy. ";
            string KsieżowaRubrykaMR_UZ = "Dostawa towarów używanych, dzieł sztuki, przedmiotów kolekcjonerskich i antyków, opodatkowana na zasadach marży zgodnie z art. 120 ustawy. ";
            string KsieżowaRubrykaI_42 = "Wewnątrzwspólnotowa dostawa towarów następująca po imporcie tych towarów w ramach procedury celnej 42(import). ";
            string KsieżowaRubrykaI_63 = "Wewnątrzwspólnotowa dostawa towarów następująca po imporcie tych towarów w ramach procedury celnej 63(import).";
            string KsieżowaRubrykaB_SPV = "Transfer bonu jednego przeznaczenia dokonany przez podatnika działającego we własnym imieniu, opodatkowany zgodnie z art. 8a ust. 1 ustawy. ";
            string KsieżowaRubrykaB_SPV_DOSTAWA = "Dostawa towarów oraz świadczenie usług, których dotyczy bon jednego przeznaczenia na rzecz podatnika, który wyemitował bon zgodnie z art. 8a ust. 4 ustawy. ";
            string KsieżowaRubrykaB_MPV_PROWIZJA = "Świadczenie usług pośrednictwa oraz innych usług dotyczących transferu bonu różnego przeznaczenia, opodatkowane zgodnie z art. 8b ust. 2 ustawy.";
            // The amount threshold quoted in the MPP text is only displayed. This method compares
            // no invoice amounts and enforces nothing; it only shows the sentence in the header
            // tooltip.
            string KsieżowaRubrykaMPP = "Transakcja objęta obowiązkiem stosowania mechanizmu podzielonej płatności. Oznaczenie MPP należy stosować do faktur o kwocie brutto wyższej niż 15 000,00 zł, które dokumentują dostawę towarów lub świadczenie usług wymienionych w załączniku nr 15 do ustawy. ";
            // The K_10 to K_36 texts match, word for word, the P_10 to P_36 texts in the
            // declaration handler below. A wording change made in one handler must also be made in
            // the other, or the two grids will show different tooltips for the same field.
            string KsięgowaRubrykaK_10 = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, zwolnione od podatku";
            string KsięgowaRubrykaK_11 = "Kwota netto - Dostawa towarów oraz świadczenie usług poza terytorium kraju";
            string KsięgowaRubrykaK_12 = "Kwota netto - w tym świadczenie usług, o których mowa w art. 100 ust. 1 pkt 4 ustawy";
            string KsięgowaRubrykaK_13 = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 0%";
            string KsięgowaRubrykaK_14 = "Kwota netto - w tym dostawa towarów, o której mowa w art. 129 ustawy";
            string KsięgowaRubrykaK_15 = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 5%";
            string KsięgowaRubrykaK_16 = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 5%";
            string KsięgowaRubrykaK_17 = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 7% albo 8%";
            string KsięgowaRubrykaK_18 = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 7% albo 8%";
            string KsięgowaRubrykaK_19 = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 22% albo 23%";
            string KsięgowaRubrykaK_20 = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 22% albo 23%";
            string KsięgowaRubrykaK_21 = "Kwota netto - Wewnątrzwspólnotowa dostawa towarów";
            string KsięgowaRubrykaK_22 = "Kwota netto - Eksport towarów";
            string KsięgowaRubrykaK_23 = "Kwota netto - Wewnątrzwspólnotowe nabycie towarów";
            string KsięgowaRubrykaK_24 = "Kwota podatku należnego - Wewnątrzwspólnotowe nabycie towarów";
            string KsięgowaRubrykaK_25 = "Kwota netto - Import towarów podlegający rozliczeniu zgodnie z art. 33a ustawy";
            string KsięgowaRubrykaK_26 = "Kwota podatku należnego - Import towarów podlegający rozliczeniu zgodnie z art. 33a ustawy";
            string KsięgowaRubrykaK_27 = "Kwota netto - Import usług z wyłączeniem usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            string KsięgowaRubrykaK_28 = "Kwota podatku należnego - Import usług z wyłączeniem usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            string KsięgowaRubrykaK_29 = "Kwota netto - Import usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            string KsięgowaRubrykaK_30 = "Kwota podatku należnego - Import usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            string KsięgowaRubrykaK_31 = "Kwota netto - Dostawa towarów, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 5 ustawy (wykazuje nabywca)";
            string KsięgowaRubrykaK_32 = "Kwota podatku należnego - Dostawa towarów, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 5 ustawy (wykazuje nabywca)";
            string KsięgowaRubrykaK_33 = "Kwota podatku należnego od towarów objętych spisem z natury, o którym mowa w art. 14 ust. 5 ustawy";
            string KsięgowaRubrykaK_34 = "Zwrot odliczonej lub zwróconej kwoty wydanej na zakup kas rejestrujących, o którym mowa w art. 111 ust. 6 ustawy";
            string KsięgowaRubrykaK_35 = "Kwota podatku należnego od wewnątrzwspólnotowego nabycia środków transportu, wykazanego w elemencie K_24, podlegająca wpłacie w terminie, o którym mowa w art. 103 ust. 3, w związku z ust. 4 ustawy";
            string KsięgowaRubrykaK_36 = "Kwota podatku od wewnątrzwspólnotowego nabycia paliw silnikowych, podlegająca wpłacie w terminach, o których mowa w art. 103 ust. 5a i 5b ustawy";
            // WSTO_EE and IED are given exactly the same sentence, so their headers show identical
            // tooltips.
            string KsięgowaRubrykaWSTO_EE = "Wypełnić zgodnie z § 10 ust. 4 rozporządzenia Ministra Finansów, Inwestycji i Rozwoju z dnia 15 października 2019 r. w sprawie szczegółowego zakresu danych zawartych w deklaracjach podatkowych i w ewidencji w zakresie podatku od towarów i usług.";
            string KsięgowaRubrykaIED = "Wypełnić zgodnie z § 10 ust. 4 rozporządzenia Ministra Finansów, Inwestycji i Rozwoju z dnia 15 października 2019 r. w sprawie szczegółowego zakresu danych zawartych w deklaracjach podatkowych i w ewidencji w zakresie podatku od towarów i usług.";
            // The last two texts belong to the TerminPlatnosci and DataZaplaty columns, which are
            // assigned at the very end of the method.
            string KsięgowaRubrykaTerminPlatnosci = "Data upływu terminu płatności w przypadku korekt dokonanych zgodnie z art. 89a ust. 1 ustawy";
            string KsięgowaRubrykaDataZaplaty = "Data uregulowania lub zbycia należności w przypadku korekty dokonanej zgodnie z art. 89a ust. 4 ustawy";

            // Each assignment finds a root-table column by its key string and writes only that
            // column's header tooltip. The key decides which header shows the text, so renaming a
            // grid column requires changing the matching key here. The assignments do not depend
            // on one another, so their order does not matter.
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_01"].HeaderToolTip = KsieżowaRubrykaGTU_01;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_02"].HeaderToolTip = KsieżowaRubrykaGTU_02;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_03"].HeaderToolTip = KsieżowaRubrykaGTU_03;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_04"].HeaderToolTip = KsieżowaRubrykaGTU_04;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_05"].HeaderToolTip = KsieżowaRubrykaGTU_05;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_06"].HeaderToolTip = KsieżowaRubrykaGTU_06;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_07"].HeaderToolTip = KsieżowaRubrykaGTU_07;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_08"].HeaderToolTip = KsieżowaRubrykaGTU_08;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_09"].HeaderToolTip = KsieżowaRubrykaGTU_09;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_10"].HeaderToolTip = KsieżowaRubrykaGTU_10;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_11"].HeaderToolTip = KsieżowaRubrykaGTU_11;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_12"].HeaderToolTip = KsieżowaRubrykaGTU_12;
            gridEX_V7_Sprzedaz.RootTable.Columns["GTU_13"].HeaderToolTip = KsieżowaRubrykaGTU_13;
            gridEX_V7_Sprzedaz.RootTable.Columns["SW"].HeaderToolTip = KsieżowaRubrykaSW;
            gridEX_V7_Sprzedaz.RootTable.Columns["EE"].HeaderToolTip = KsieżowaRubrykaEE;
            gridEX_V7_Sprzedaz.RootTable.Columns["TP"].HeaderToolTip = KsieżowaRubrykaTP;
            gridEX_V7_Sprzedaz.RootTable.Columns["TT_WNT"].HeaderToolTip = KsieżowaRubrykaTT_WNT;
            gridEX_V7_Sprzedaz.RootTable.Columns["TT_D"].HeaderToolTip = KsieżowaRubrykaTT_D;
            gridEX_V7_Sprzedaz.RootTable.Columns["MR_T"].HeaderToolTip = KsieżowaRubrykaMR_T;
            gridEX_V7_Sprzedaz.RootTable.Columns["MR_UZ"].HeaderToolTip = KsieżowaRubrykaMR_UZ;
            gridEX_V7_Sprzedaz.RootTable.Columns["I_42"].HeaderToolTip = KsieżowaRubrykaI_42;
            gridEX_V7_Sprzedaz.RootTable.Columns["I_63"].HeaderToolTip = KsieżowaRubrykaI_63;
            gridEX_V7_Sprzedaz.RootTable.Columns["B_SPV"].HeaderToolTip = KsieżowaRubrykaB_SPV;
            gridEX_V7_Sprzedaz.RootTable.Columns["B_SPV_DOSTAWA"].HeaderToolTip = KsieżowaRubrykaB_SPV_DOSTAWA;
            gridEX_V7_Sprzedaz.RootTable.Columns["B_MPV_PROWIZJA"].HeaderToolTip = KsieżowaRubrykaB_MPV_PROWIZJA;
            gridEX_V7_Sprzedaz.RootTable.Columns["MPP"].HeaderToolTip = KsieżowaRubrykaMPP;
            // The K_ block pairs each key with the variable of the same number, for example the
            // K_10 text goes to the K_10 header and the K_36 text to the K_36 header.
            gridEX_V7_Sprzedaz.RootTable.Columns["K_10"].HeaderToolTip = KsięgowaRubrykaK_10;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_11"].HeaderToolTip = KsięgowaRubrykaK_11;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_12"].HeaderToolTip = KsięgowaRubrykaK_12;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_13"].HeaderToolTip = KsięgowaRubrykaK_13;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_14"].HeaderToolTip = KsięgowaRubrykaK_14;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_15"].HeaderToolTip = KsięgowaRubrykaK_15;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_16"].HeaderToolTip = KsięgowaRubrykaK_16;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_17"].HeaderToolTip = KsięgowaRubrykaK_17;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_18"].HeaderToolTip = KsięgowaRubrykaK_18;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_19"].HeaderToolTip = KsięgowaRubrykaK_19;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_20"].HeaderToolTip = KsięgowaRubrykaK_20;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_21"].HeaderToolTip = KsięgowaRubrykaK_21;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_22"].HeaderToolTip = KsięgowaRubrykaK_22;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_23"].HeaderToolTip = KsięgowaRubrykaK_23;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_24"].HeaderToolTip = KsięgowaRubrykaK_24;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_25"].HeaderToolTip = KsięgowaRubrykaK_25;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_26"].HeaderToolTip = KsięgowaRubrykaK_26;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_27"].HeaderToolTip = KsięgowaRubrykaK_27;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_28"].HeaderToolTip = KsięgowaRubrykaK_28;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_29"].HeaderToolTip = KsięgowaRubrykaK_29;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_30"].HeaderToolTip = KsięgowaRubrykaK_30;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_31"].HeaderToolTip = KsięgowaRubrykaK_31;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_32"].HeaderToolTip = KsięgowaRubrykaK_32;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_33"].HeaderToolTip = KsięgowaRubrykaK_33;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_34"].HeaderToolTip = KsięgowaRubrykaK_34;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_35"].HeaderToolTip = KsięgowaRubrykaK_35;
            gridEX_V7_Sprzedaz.RootTable.Columns["K_36"].HeaderToolTip = KsięgowaRubrykaK_36;
            gridEX_V7_Sprzedaz.RootTable.Columns["WSTO_EE"].HeaderToolTip = KsięgowaRubrykaWSTO_EE;
            gridEX_V7_Sprzedaz.RootTable.Columns["IED"].HeaderToolTip = KsięgowaRubrykaIED;
            // These two lines complete the sales grid. A column added to the grid later gets no
            // tooltip from this handler until a matching assignment is added here.
            gridEX_V7_Sprzedaz.RootTable.Columns["TerminPlatnosci"].HeaderToolTip = KsięgowaRubrykaTerminPlatnosci;
            gridEX_V7_Sprzedaz.RootTable.Columns["DataZaplaty"].HeaderToolTip = KsięgowaRubrykaDataZaplaty;
        }

        /// <summary>
        /// Hover handler for the declaration grid. It works like the sales handler but uses P_
        /// keys, and, as there, every hover repeats the full set of assignments with the same
        /// result.
        /// </summary>
        private void gridEX_V7_Deklaracja_MouseHover(object sender, EventArgs e)
        {
            // P_10 to P_36 repeat the K_10 to K_36 sentences of the sales handler, including the
            // P_35 text that names element K_24.
            string KsieżowaRubrykaP_10 = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, zwolnione od podatku";
            string KsieżowaRubrykaP_11 = "Kwota netto - Dostawa towarów oraz świadczenie usług poza terytorium kraju";
            string KsieżowaRubrykaP_12 = "Kwota netto - w tym świadczenie usług, o których mowa w art. 100 ust. 1 pkt 4 ustawy";
            string KsieżowaRubrykaP_13 = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 0%";
            string KsieżowaRubrykaP_14 = "Kwota netto - w tym dostawa towarów, o której mowa w art. 129 ustawy";
            string KsieżowaRubrykaP_15 = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 5%";
            string KsieżowaRubrykaP_16 = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 5%";
            string KsieżowaRubrykaP_17 = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 7% albo 8%";
            string KsieżowaRubrykaP_18 = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 7% albo 8%";
            string KsieżowaRubrykaP_19 = "Kwota netto - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 22% albo 23%";
            string KsieżowaRubrykaP_20 = "Kwota podatku należnego - Dostawa towarów oraz świadczenie usług na terytorium kraju, opodatkowane stawką 22% albo 23%";
            string KsieżowaRubrykaP_21 = "Kwota netto - Wewnątrzwspólnotowa dostawa towarów";
            string KsieżowaRubrykaP_22 = "Kwota netto - Eksport towarów";
            string KsieżowaRubrykaP_23 = "Kwota netto - Wewnątrzwspólnotowe nabycie towarów";
            string KsieżowaRubrykaP_24 = "Kwota podatku należnego - Wewnątrzwspólnotowe nabycie towarów";
            string KsieżowaRubrykaP_25 = "Kwota netto - Import towarów podlegający rozliczeniu zgodnie z art. 33a ustawy";
            string KsieżowaRubrykaP_26 = "Kwota podatku należnego - Import towarów podlegający rozliczeniu zgodnie z art. 33a ustawy";
            string KsieżowaRubrykaP_27 = "Kwota netto - Import usług z wyłączeniem usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            string KsieżowaRubrykaP_28 = "Kwota podatku należnego - Import usług z wyłączeniem usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            string KsieżowaRubrykaP_29 = "Kwota netto - Import usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            string KsieżowaRubrykaP_30 = "Kwota podatku należnego - Import usług nabywanych od podatników podatku od wartości dodanej, do których stosuje się art. 28b ustawy";
            string KsieżowaRubrykaP_31 = "Kwota netto - Dostawa towarów, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 5 ustawy (wykazuje nabywca)";
            string KsieżowaRubrykaP_32 = "Kwota podatku należnego - Dostawa towarów, dla których podatnikiem jest nabywca zgodnie z art. 17 ust. 1 pkt 5 ustawy (wykazuje nabywca)";
            string KsieżowaRubrykaP_33 = "Kwota podatku należnego od towarów objętych spisem z natury, o którym mowa w art. 14 ust. 5 ustawy";
            string KsieżowaRubrykaP_34 = "Zwrot odliczonej lub zwróconej kwoty wydanej na zakup kas rejestrujących, o którym mowa w art. 111 ust. 6 ustawy";
            string KsieżowaRubrykaP_35 = "Kwota podatku należnego od wewnątrzwspólnotowego nabycia środków transportu, wykazanego w elemencie K_24, podlegająca wpłacie w terminie, o którym mowa w art. 103 ust. 3, w związku z ust. 4 ustawy";
            string KsieżowaRubrykaP_36 = "Kwota podatku od wewnątrzwspólnotowego nabycia paliw silnikowych, podlegająca wpłacie w terminach, o których mowa w art. 103 ust. 5a i 5b ustawy";


            // The first batch assigns P_10 to P_36 before the remaining texts are declared. Each
            // assignment writes a single header, so splitting the method into two
            // declare-and-assign halves does not change the final tooltips.
            gridEX_V7_Deklaracja.RootTable.Columns["P_10"].HeaderToolTip = KsieżowaRubrykaP_10;
            gridEX_V7_Deklaracja.RootTable.Columns["P_11"].HeaderToolTip = KsieżowaRubrykaP_11;
            gridEX_V7_Deklaracja.RootTable.Columns["P_12"].HeaderToolTip = KsieżowaRubrykaP_12;
            gridEX_V7_Deklaracja.RootTable.Columns["P_13"].HeaderToolTip = KsieżowaRubrykaP_13;
            gridEX_V7_Deklaracja.RootTable.Columns["P_14"].HeaderToolTip = KsieżowaRubrykaP_14;
            gridEX_V7_Deklaracja.RootTable.Columns["P_15"].HeaderToolTip = KsieżowaRubrykaP_15;
            gridEX_V7_Deklaracja.RootTable.Columns["P_16"].HeaderToolTip = KsieżowaRubrykaP_16;
            gridEX_V7_Deklaracja.RootTable.Columns["P_17"].HeaderToolTip = KsieżowaRubrykaP_17;
            gridEX_V7_Deklaracja.RootTable.Columns["P_18"].HeaderToolTip = KsieżowaRubrykaP_18;
            gridEX_V7_Deklaracja.RootTable.Columns["P_19"].HeaderToolTip = KsieżowaRubrykaP_19;
            gridEX_V7_Deklaracja.RootTable.Columns["P_20"].HeaderToolTip = KsieżowaRubrykaP_20;
            gridEX_V7_Deklaracja.RootTable.Columns["P_21"].HeaderToolTip = KsieżowaRubrykaP_21;
            gridEX_V7_Deklaracja.RootTable.Columns["P_22"].HeaderToolTip = KsieżowaRubrykaP_22;
            gridEX_V7_Deklaracja.RootTable.Columns["P_23"].HeaderToolTip = KsieżowaRubrykaP_23;
            gridEX_V7_Deklaracja.RootTable.Columns["P_24"].HeaderToolTip = KsieżowaRubrykaP_24;
            gridEX_V7_Deklaracja.RootTable.Columns["P_25"].HeaderToolTip = KsieżowaRubrykaP_25;
            gridEX_V7_Deklaracja.RootTable.Columns["P_26"].HeaderToolTip = KsieżowaRubrykaP_26;
            gridEX_V7_Deklaracja.RootTable.Columns["P_27"].HeaderToolTip = KsieżowaRubrykaP_27;
            gridEX_V7_Deklaracja.RootTable.Columns["P_28"].HeaderToolTip = KsieżowaRubrykaP_28;
            gridEX_V7_Deklaracja.RootTable.Columns["P_29"].HeaderToolTip = KsieżowaRubrykaP_29;
            gridEX_V7_Deklaracja.RootTable.Columns["P_30"].HeaderToolTip = KsieżowaRubrykaP_30;
            gridEX_V7_Deklaracja.RootTable.Columns["P_31"].HeaderToolTip = KsieżowaRubrykaP_31;
            gridEX_V7_Deklaracja.RootTable.Columns["P_32"].HeaderToolTip = KsieżowaRubrykaP_32;
            gridEX_V7_Deklaracja.RootTable.Columns["P_33"].HeaderToolTip = KsieżowaRubrykaP_33;
            gridEX_V7_Deklaracja.RootTable.Columns["P_34"].HeaderToolTip = KsieżowaRubrykaP_34;
            gridEX_V7_Deklaracja.RootTable.Columns["P_35"].HeaderToolTip = KsieżowaRubrykaP_35;
            gridEX_V7_Deklaracja.RootTable.Columns["P_36"].HeaderToolTip = KsieżowaRubrykaP_36;



            // P_37, P_38 and P_48 describe totals built from other fields. The sums appear only in
            // the tooltip text; no amounts are added or subtracted in this method.
            string KsieżowaRubrykaP_37 = "Razem - Podstawa opodatkowania. Suma kwot z poz.  P_10, P_11, P_13, P_15, P_17, P_19, P_21, P_22, P_23, P_25, P_27, P_29, P_31";
            string KsieżowaRubrykaP_38 = "Razem - Podatek należny. Suma kwot z poz. P_16, P_18, P_20, P_24, P_26, P_28, P_30, P_32, P_33, P_34, pomniejszona o kwotę z poz. P_35 i P_36";
            string KsieżowaRubrykaP_39 = "Kwota nadwyżki z poprzedniej deklaracji";
            string KsieżowaRubrykaP_40 = "Kwota netto - Nabycie towarów i usług zaliczanych u podatnika do środków trwałych";
            string KsieżowaRubrykaP_41 = "Kwota podatku naliczonego - Nabycie towarów i usług zaliczanych u podatnika do środków trwałych";
            string KsieżowaRubrykaP_42 = "Kwota netto - Nabycie towarów i usług pozostałych";
            string KsieżowaRubrykaP_43 = "Kwota podatku naliczonego - Nabycie towarów i usług pozostałych";
            string KsieżowaRubrykaP_44 = "Korekta podatku naliczonego od nabycia środków trwałych";
            string KsieżowaRubrykaP_45 = "Korekta podatku naliczonego od pozostałych nabyć";
            string KsieżowaRubrykaP_46 = "Korekta podatku naliczonego, o której mowa w art. 89b ust. 1 ustawy";
            string KsieżowaRubrykaP_47 = "Korekta podatku naliczonego, o której mowa w art. 89b ust. 4 ustawy";
            string KsieżowaRubrykaP_48 = "Razem kwota podatku naliczonego do odliczenia. Suma kwot z poz. P_39, P_41, P_43, P_44, P_45, P_46 i P_47";
            string KsieżowaRubrykaP_49 = "Kwota wydana na zakup kas rejestrujących, do odliczenia w danym okresie rozliczeniowym";
            string KsieżowaRubrykaP_50 = "Kwota podatku objęta zaniechaniem poboru";
            string KsieżowaRubrykaP_51 = "Kwota podatku podlegającego wpłacie do urzędu skarbowego";
            string KsieżowaRubrykaP_52 = "Kwota wydana na zakup kas rejestrujących, przysługująca do zwrotu w danym okresie rozliczeniowym";
            string KsieżowaRubrykaP_53 = "Nadwyżka podatku naliczonego nad należnym";
            string KsieżowaRubrykaP_54 = "Kwota do zwrotu na rachunek wskazany przez podatnika";
            // Texts ending in "1 - tak" describe columns whose value, according to the text, is 1
            // when the option applies. The grid values themselves are not read or validated here.
            string KsieżowaRubrykaP_55 = "Podatnik wnioskuje o zwrot podatku na rachunek VAT: 1 - tak";
            string KsieżowaRubrykaP_56 = "Podatnik wnioskuje o zwrot w terminie 25 dni (art. 87 ust. 6 ustawy): 1 - tak";
            string KsieżowaRubrykaP_57 = "Podatnik wnioskuje o zwrot w terminie 60 dni: 1 - tak";
            string KsieżowaRubrykaP_58 = "Podatnik wnioskuje o zwrot w terminie 180 dni: 1 - tak";
            string KsieżowaRubrykaP_59 = "Zaliczenie zwrotu na poczet przyszłych należności: 1 - tak";
            string KsieżowaRubrykaP_60 = "Kwota zwrotu do zaliczenia na poczet przyszłych należności";
            string KsieżowaRubrykaP_61 = "Rodzaj przyszłej należności";
            string KsieżowaRubrykaP_62 = "Kwota do przeniesienia na następny okres rozliczeniowy";
            // The P_63 to P_67 strings end in runs of spaces, which become part of the displayed
            // tooltip text.
            string KsieżowaRubrykaP_63 = "Podatnik wykonywał w okresie rozliczeniowym czynności, o których mowa w art. 119 ustawy: 1 - tak                ";
            string KsieżowaRubrykaP_64 = "Podatnik wykonywał w okresie rozliczeniowym czynności, o których mowa w art. 120 ust. 4 lub 5 ustawy: 1 - tak   ";
            string KsieżowaRubrykaP_65 = "Podatnik wykonywał w okresie rozliczeniowym czynności, o których mowa w art. 122 ustawy: 1 - tak                ";
            string KsieżowaRubrykaP_66 = "Podatnik wykonywał w okresie rozliczeniowym czynności, o których mowa w art. 136 ustawy: 1 - tak                ";
            string KsieżowaRubrykaP_67 = "Podatnik korzysta z obniżenia zobowiązania podatkowego, o którym mowa w art. 108d ustawy: 1 - tak               ";
            string KsieżowaRubrykaP_68 = "Ogółem kwota korekty podstawy opodatkowania, o której mowa w art. 89a ust. 1 i 4 ustawy";
            string KsieżowaRubrykaP_69 = "Ogółem kwota korekty podatku należnego, o której mowa w art. 89a ust. 1 i 4 ustawy";
            // P_540, P_560 and P_660 are looked up by exactly these keys at the end of the method,
            // so the declaration grid must use the same spelling for those columns.
            string KsieżowaRubrykaP_540 = "Zwrot na rachunek rozliczeniowy podatnika w terminie 15 dni: 1 – tak";
            string KsieżowaRubrykaP_560 = "Zwrot na rachunek rozliczeniowy podatnika w terminie 40 dni: 1 - tak";
            string KsieżowaRubrykaP_660 = "Podatnik ułatwiał w okresie rozliczeniowym dokonanie czynności, o których mowa w art. 109b ust. 4 ustawy: 1 -tak";

            // Second assignment block, for P_37 onward. Like the first block, each line writes one
            // header tooltip and nothing else.
            gridEX_V7_Deklaracja.RootTable.Columns["P_37"].HeaderToolTip = KsieżowaRubrykaP_37;
            gridEX_V7_Deklaracja.RootTable.Columns["P_38"].HeaderToolTip = KsieżowaRubrykaP_38;
            gridEX_V7_Deklaracja.RootTable.Columns["P_39"].HeaderToolTip = KsieżowaRubrykaP_39;
            gridEX_V7_Deklaracja.RootTable.Columns["P_40"].HeaderToolTip = KsieżowaRubrykaP_40;
            gridEX_V7_Deklaracja.RootTable.Columns["P_41"].HeaderToolTip = KsieżowaRubrykaP_41;
            gridEX_V7_Deklaracja.RootTable.Columns["P_42"].HeaderToolTip = KsieżowaRubrykaP_42;
            gridEX_V7_Deklaracja.RootTable.Columns["P_43"].HeaderToolTip = KsieżowaRubrykaP_43;
            gridEX_V7_Deklaracja.RootTable.Columns["P_44"].HeaderToolTip = KsieżowaRubrykaP_44;
            gridEX_V7_Deklaracja.RootTable.Columns["P_45"].HeaderToolTip = KsieżowaRubrykaP_45;
            gridEX_V7_Deklaracja.RootTable.Columns["P_46"].HeaderToolTip = KsieżowaRubrykaP_46;
            gridEX_V7_Deklaracja.RootTable.Columns["P_47"].HeaderToolTip = KsieżowaRubrykaP_47;
            gridEX_V7_Deklaracja.RootTable.Columns["P_48"].HeaderToolTip = KsieżowaRubrykaP_48;
            gridEX_V7_Deklaracja.RootTable.Columns["P_49"].HeaderToolTip = KsieżowaRubrykaP_49;
            gridEX_V7_Deklaracja.RootTable.Columns["P_50"].HeaderToolTip = KsieżowaRubrykaP_50;
            gridEX_V7_Deklaracja.RootTable.Columns["P_51"].HeaderToolTip = KsieżowaRubrykaP_51;
            gridEX_V7_Deklaracja.RootTable.Columns["P_52"].HeaderToolTip = KsieżowaRubrykaP_52;
            gridEX_V7_Deklaracja.RootTable.Columns["P_53"].HeaderToolTip = KsieżowaRubrykaP_53;
            gridEX_V7_Deklaracja.RootTable.Columns["P_54"].HeaderToolTip = KsieżowaRubrykaP_54;
            gridEX_V7_Deklaracja.RootTable.Columns["P_55"].HeaderToolTip = KsieżowaRubrykaP_55;
            gridEX_V7_Deklaracja.RootTable.Columns["P_56"].HeaderToolTip = KsieżowaRubrykaP_56;
            gridEX_V7_Deklaracja.RootTable.Columns["P_57"].HeaderToolTip = KsieżowaRubrykaP_57;
            gridEX_V7_Deklaracja.RootTable.Columns["P_58"].HeaderToolTip = KsieżowaRubrykaP_58;
            gridEX_V7_Deklaracja.RootTable.Columns["P_59"].HeaderToolTip = KsieżowaRubrykaP_59;
            gridEX_V7_Deklaracja.RootTable.Columns["P_60"].HeaderToolTip = KsieżowaRubrykaP_60;
            gridEX_V7_Deklaracja.RootTable.Columns["P_61"].HeaderToolTip = KsieżowaRubrykaP_61;
            gridEX_V7_Deklaracja.RootTable.Columns["P_62"].HeaderToolTip = KsieżowaRubrykaP_62;
            gridEX_V7_Deklaracja.RootTable.Columns["P_63"].HeaderToolTip = KsieżowaRubrykaP_63;
            gridEX_V7_Deklaracja.RootTable.Columns["P_64"].HeaderToolTip = KsieżowaRubrykaP_64;
            gridEX_V7_Deklaracja.RootTable.Columns["P_65"].HeaderToolTip = KsieżowaRubrykaP_65;
            gridEX_V7_Deklaracja.RootTable.Columns["P_66"].HeaderToolTip = KsieżowaRubrykaP_66;
            gridEX_V7_Deklaracja.RootTable.Columns["P_67"].HeaderToolTip = KsieżowaRubrykaP_67;
            gridEX_V7_Deklaracja.RootTable.Columns["P_68"].HeaderToolTip = KsieżowaRubrykaP_68;
            gridEX_V7_Deklaracja.RootTable.Columns["P_69"].HeaderToolTip = KsieżowaRubrykaP_69;
            gridEX_V7_Deklaracja.RootTable.Columns["P_540"].HeaderToolTip = KsieżowaRubrykaP_540;
            gridEX_V7_Deklaracja.RootTable.Columns["P_560"].HeaderToolTip = KsieżowaRubrykaP_560;
            gridEX_V7_Deklaracja.RootTable.Columns["P_660"].HeaderToolTip = KsieżowaRubrykaP_660;
        }

        /// <summary>
        /// Opens the input file recorded in the Sciezka cell of gridEXLista. Checked rows are used,
        /// not the selected or current row, so the user must tick exactly one box before choosing
        /// the command.
        /// </summary>
        private void otwórzPlikWejściowyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GridEXRow[] r = gridEXLista.GetCheckedRows();

            // Only exactly one checked row proceeds. Zero checked rows and two or more checked
            // rows both fall through to the message in the else branch.
            if (r.Length == 1)
            {
                // The Text of the cell is used, so the path is the string the grid displays for
                // that cell.
                string sciezkapliku = r[0].Cells["Sciezka"].Text;
                // Paths of six characters or fewer are ignored without any message. For example,
                // "C:\a.x" has 6 characters and does nothing, while "C:\ab.x" has 7 and is passed
                // on.
                if (sciezkapliku.Length > 6)
                {
                    // On .NET Framework, Process.Start with a file path goes through the Windows
                    // shell, so the file opens in the program associated with its extension. A
                    // path that cannot be opened raises an exception from Process.Start, which
                    // this method does not catch.
                    Process.Start(sciezkapliku);
                }
            }
            else
            {
                MessageBox.Show("Wybierz jeden plik.");
            }
        }

        /// <summary>
        /// Right-click handler for the purchase grid. It opens the shared mnu_PPM at the click
        /// point and sets which of its items are visible, based on lab_Bufor.
        /// </summary>
        private void gridEX_V7_Zakup_MouseClick(object sender, MouseEventArgs e)
        {
            //Handle PPM
            if (e.Button == MouseButtons.Right)
            {
                // The menu opens only when HitTest reports GridArea.Cell. Right-clicks anywhere
                // outside a data cell open nothing.
                if (gridEX_V7_Zakup.HitTest() == GridArea.Cell)
                {
                    // Here Show is called before the visibility lines. The sales handler instead
                    // sets two of the items first. Both handlers end with all three items set for
                    // the grid that was clicked.
                    mnu_PPM.Show(gridEX_V7_Zakup, new System.Drawing.Point(e.X, e.Y));

                    // mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem and mnu_ST
                    // appear only while lab_Bufor is hidden, the opposite of the period item.
                    // These lines must stay, because the sales handler hides both items on the
                    // same shared menu and they would otherwise stay hidden.
                    mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Visible = !lab_Bufor.Visible;
                    mnu_ST.Visible = !lab_Bufor.Visible;
                    // Period assignment is offered only while the buffer label is visible.
                    mnu_PrzypiszDoOKresu.Visible = lab_Bufor.Visible;
                }
            }
        }

        /// <summary>
        /// A press on the purchase grid flips the check mark of every selected record row, so one
        /// click can tick or untick a whole selection. Only the left button changes anything.
        /// </summary>
        private void gridEX_V7_Zakup_MouseDown(object sender, MouseEventArgs e)
        {
            // Works from SelectedItems, so rows that are not selected keep their check state
            // whatever the press hits.
            foreach (GridEXSelectedItem item in gridEX_V7_Zakup.SelectedItems)
            {
                // Only record rows are touched. Other row types in the selection, such as group
                // headers, are skipped.
                if (item.GetRow().RowType == RowType.Record)
                {
                    // The press must land outside the new-record row and on a column whose caption
                    // is not "Uzyj". The null test on ColumnFromPoint has to stay before the
                    // Caption read: the && chain depends on it to stop when the press hits no
                    // column.
                    if (gridEX_V7_Zakup.HitTest(e.X, e.Y) != GridArea.NewRecord && gridEX_V7_Zakup.ColumnFromPoint(e.X, e.Y) != null && gridEX_V7_Zakup.ColumnFromPoint(e.X, e.Y).Caption != "Uzyj")
                    {
                        // Each row flips on its own. With three selected rows of which two are
                        // checked, one left press leaves those two unchecked and the third
                        // checked, so a mixed selection stays mixed.
                        if (e.Button == MouseButtons.Left)
                            if (item.GetRow().IsChecked)
                            {
                                item.GetRow().IsChecked = false;
                            }
                            else
                            {
                                item.GetRow().IsChecked = true;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Right-click handler for the sales grid, plus a Shift branch that runs for any mouse
        /// button.
        /// </summary>
        private void gridEX_V7_Sprzedaz_MouseClick(object sender, MouseEventArgs e)
        {
            //Handle PPM
            if (e.Button == MouseButtons.Right)
            {
                if (gridEX_V7_Sprzedaz.HitTest() == GridArea.Cell)
                {
                    // mnu_ST is always hidden for the sales grid, whatever lab_Bufor shows, while
                    // the period item follows lab_Bufor exactly as in the purchase handler.
                    mnu_ST.Visible = false;
                    mnu_PrzypiszDoOKresu.Visible = lab_Bufor.Visible;

                    mnu_PPM.Show(gridEX_V7_Sprzedaz, new System.Drawing.Point(e.X, e.Y));
                    // Hidden after Show. This reset is needed because the purchase handler may
                    // have left the item visible on the shared menu.
                    mnu_cofnijPrzypisanieJakoZakupŚrodkaTrwałegoToolStripMenuItem.Visible = false;
                }
            }
            // This check sits outside the right-button branch, so a Shift-click with either button
            // also rewrites the check marks, and a Shift right-click does both.
            if ((Control.ModifierKeys & Keys.Shift) != 0)
            {
                // Requires a current row with a non-null id value; otherwise Value.ToString throws
                // before the loop runs.
                string aktualnyzazn = gridEX_V7_Sprzedaz.CurrentRow.Cells["id"].Value.ToString();

                // Every row's check mark is set to match its selection, replacing earlier checks.
                // After Shift-selecting rows 2 to 4 of five, rows 2, 3 and 4 are checked and rows
                // 1 and 5 are unchecked, even if they were checked before.
                foreach (GridEXRow row in gridEX_V7_Sprzedaz.GetRows())
                {
                    if (row.Selected == true)
                    {
                        row.Cells.Row.IsChecked = true;
                    }
                    else
                    {
                        row.Cells.Row.IsChecked = false;
                    }
                }
            }
        }
    }
}
