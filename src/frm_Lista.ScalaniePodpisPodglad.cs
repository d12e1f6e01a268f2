/*
 * Handlers for the JPK list's menu items that merge, sign and send, preview and save the documents
 * checked in gridEXLista. Merging checks that the rows share one period and one "Nadawca". It then
 * gathers their detail rows into per-type DataTables and passes them, with an index-to-id map and
 * the form's delegat, through BaseData.ParametrArray to the Scalanie window. Signing rebuilds each
 * row's stored files in a fixed order (XML, then ZaszyfrowanyAES, then InitUpload) and signs the
 * InitUpload with XAdES. It stores the result and calls Wyslij. Preview and save fetch the XML
 * through PodstawowaObrobkaPliku and write it to a temporary or user-chosen path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Janus.Windows.GridEX;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Janus.Windows.UI.StatusBar;
using System.Data;
using System.Xml;
using Janus.Windows.GridEX.EditControls;
using Ionic.Zip;
using Microsoft.Xades;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Collects the checked rows of the current tp_TypJPK and opens the merge window with their
        /// data. Each type branch is a separate if on the same field, so only the branch matching
        /// the current type does anything. Every early return happens before ParametrArray is set,
        /// so a failed check never opens the window.
        /// </summary>
        private void mnu_Scal_Click(object sender, EventArgs e)
        {
            try
            {
                //sprawdzanie licencji
                int dni = SprawdzWaznoscLicencji();
                // A result of zero from the licence check ends the handler with nothing done; any
                // other day count lets merging go on.
                if (dni == 0)
                {
                    return;
                }
                // JPK_V7 merges three detail tables (Zakup, Sprzedaz, Deklaracja). Deklaracja is
                // passed last, after the delegate.
                if (tp_TypJPK == TypyJPK.JPK_V7)
                {
                    GridEXRow[] rows = gridEXLista.GetCheckedRows();
                    // Merging needs at least two checked rows; zero or one row only shows a
                    // warning.
                    if (rows.Length <= 1)
                    {
                        MessageBox.Show("Do scalenia wymagane są minimum 2 pozycje.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    //sprawdzamy daty scalanych pozycji
                    foreach (GridEXRow rowX in rows)
                    {
                        // Each row is compared with every row, which amounts to requiring that all
                        // "Okres" strings are equal. For example, periods A, A, B fail as soon as
                        // rowX = A meets rowY = B. The cost is n² string compares.
                        foreach (GridEXRow rowY in rows)
                        {
                            if (rowX.Cells["Okres"].Value.ToString() != rowY.Cells["Okres"].Value.ToString())
                            {
                                MessageBox.Show("Scalane pozycje muszą pochodzić z tego samego okresu", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }
                    // These tables are filled by a query on a fixed header id and only serve as
                    // targets: the loop below merges each selected header's rows into them.
                    var tabZakupTemp = BaseData.DajTabele("Select * from tbl_v7_Zakup where idNaglowka = '999999999'", "ZakupTemp");
                    var tabSprzedazTemp = BaseData.DajTabele("Select * from tbl_v7_Sprzedaz where idNaglowka = '999999999'", "SprzedazTemp");
                    var tabDeklaracjaTemp = BaseData.DajTabele("Select * from tbl_v7_Deklaracja where idNaglowka = '999999999'", "DeklaracjaTemp");
                    // Maps the row's position ("0", "1", …) to its grid id. The keys come from the
                    // counter i, so they never repeat and Add cannot throw on a duplicate.
                    var przemapowane = new Dictionary<string, string>();
                    // i is a member of the form, not a local, so it is reset here before counting;
                    // its value after the loop equals the number of rows read.
                    i = 0;
                    string nadawcaSprawdzajacy = "";
                    foreach (GridEXRow row in rows)
                    {
                        // Each row's "Nadawca" text is compared with the previous row's, so all
                        // rows must match the first one. The first row only sets the reference
                        // because it starts as "".
                        if(nadawcaSprawdzajacy != "")
                        {
                            // A mismatch returns after earlier rows' tables were already loaded;
                            // those tables are simply dropped, since nothing has been handed on
                            // yet.
                            if(row.Cells["Nadawca"].Text != nadawcaSprawdzajacy)
                            {
                                MessageBox.Show("Do scalenia wymagane są pozycje, należące do tej samej firmy.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        nadawcaSprawdzajacy = row.Cells["Nadawca"].Text;
                        przemapowane.Add(i.ToString(), row.Cells["id"].Value.ToString());
                        // Single quotes in the id are doubled so the value can sit inside the
                        // quoted SQL literal below. For example, O'K becomes O''K.
                        string idNaglowka = row.Cells["id"].Value.ToString().Replace("'", "''");
                        var tabZakup = BaseData.DajTabele("Select * from tbl_v7_Zakup z where z.idNaglowka = '" + idNaglowka + "'", "ZakupDoScalenia");
                        var tabSprzedaz = BaseData.DajTabele("Select * from tbl_v7_Sprzedaz s where s.idNaglowka = '" + idNaglowka + "'", "SprzedazDoScalenia");
                        var tabDeklaracja = BaseData.DajTabele("Select * from tbl_v7_Deklaracja s where s.idNaglowka = '" + idNaglowka + "'", "DeklaracjaDoScalenia");
                        // DataTable.Merge appends the loaded rows to the Temp table. Where both
                        // tables define a primary key, rows with equal keys are combined rather
                        // than added twice.
                        tabZakupTemp.Merge(tabZakup);
                        tabSprzedazTemp.Merge(tabSprzedaz);
                        tabDeklaracjaTemp.Merge(tabDeklaracja);
                        i++;
                    }
                    // Across all types, slot 2 holds the index-to-id map and slot 3 holds delegat.
                    // Slots 0 and 1 hold the two main tables, and any further tables follow from
                    // slot 4 in a type-specific order.
                    BaseData.ParametrArray = new object[] { tabZakupTemp, tabSprzedazTemp, przemapowane, delegat, tabDeklaracjaTemp };
                    BaseData.WywolajOkno(BaseData.E_Okna.Scalanie);
                }
                // JPK_VAT runs the same checks and merges only Zakup and Sprzedaz, so its
                // parameter array has just four slots.
                if (tp_TypJPK == TypyJPK.JPK_VAT)
                {

                    GridEXRow[] rows = gridEXLista.GetCheckedRows();

                    if (rows.Length <= 1)
                    {
                        MessageBox.Show("Do scalenia wymagane są minimum 2 pozycje.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    //sprawdzamy daty scalanych pozycji
                    foreach (GridEXRow rowX in rows)
                    {
                        foreach (GridEXRow rowY in rows)
                        {
                            if (rowX.Cells["Okres"].Value.ToString() != rowY.Cells["Okres"].Value.ToString())
                            {
                                MessageBox.Show("Scalane pozycje muszą pochodzić z tego samego okresu", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }

                    // Filled by a fixed-id query and used only as a merge target, as in the JPK_V7
                    // branch.
                    var tabZakupTemp = BaseData.DajTabele("Select * from tbl_Zakup where idNaglowka = '999999999'", "ZakupTemp");
                    var tabSprzedazTemp = BaseData.DajTabele("Select * from tbl_Sprzedaz where idNaglowka = '999999999'", "SprzedazTemp");

                    var przemapowane = new Dictionary<string, string>();
                    i = 0;
                    string nadawcaSprawdzajacy = "";
                    // Same "Nadawca" consistency check and position-to-id mapping as the JPK_V7
                    // branch.
                    foreach (GridEXRow row in rows)
                    {
                        if (nadawcaSprawdzajacy != "")
                        {
                            if (row.Cells["Nadawca"].Text != nadawcaSprawdzajacy)
                            {
                                MessageBox.Show("Do scalenia wymagane są pozycje, należące do tej samej firmy.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        nadawcaSprawdzajacy = row.Cells["Nadawca"].Text;
                        przemapowane.Add(i.ToString(), row.Cells["id"].Value.ToString());
                        string idNaglowka = row.Cells["id"].Value.ToString().Replace("'", "''");
                        var tabZakup = BaseData.DajTabele("Select * from tbl_Zakup z where z.idNaglowka = '" + idNaglowka + "'", "ZakupDoScalenia");
                        var tabSprzedaz = BaseData.DajTabele("Select * from tbl_Sprzedaz s where s.idNaglowka = '" + idNaglowka + "'", "SprzedazDoScalenia");
                        tabZakupTemp.Merge(tabZakup);
                        tabSprzedazTemp.Merge(tabSprzedaz);
                        i++;
                    }
                    // No extra tables follow the delegate for this type.
                    BaseData.ParametrArray = new object[] { tabZakupTemp, tabSprzedazTemp, przemapowane, delegat };
                    BaseData.WywolajOkno(BaseData.E_Okna.Scalanie);
                }
                // JPK_FA merges invoice headers (tbl_fa_faktura) and invoice lines
                // (tbl_fa_fakturaWiersz) of the checked rows.
                if (tp_TypJPK == TypyJPK.JPK_FA)
                {
                    GridEXRow[] rows = gridEXLista.GetCheckedRows();
                    if (rows.Length <= 1)
                    {
                        MessageBox.Show("Do scalenia wymagane są minimum 2 pozycje.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    //sprawdzamy daty scalanych pozycji
                    foreach (GridEXRow rowX in rows)
                    {
                        foreach (GridEXRow rowY in rows)
                        {
                            if (rowX.Cells["Okres"].Value.ToString() != rowY.Cells["Okres"].Value.ToString())
                            {
                                MessageBox.Show("Scalane pozycje muszą pochodzić z tego samego okresu", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }

                    // Filled by a fixed-id query and used only as a merge target.
                    var tabFakturaTemp = BaseData.DajTabele("Select * from tbl_fa_faktura where idNaglowka = '-999999999'", "FakturaTemp");
                    var tabFakturaWierszTemp = BaseData.DajTabele("Select * from tbl_fa_fakturaWiersz where idNaglowka = '-999999999'", "FakturaWierszTemp");

                    var przemapowane = new Dictionary<string, string>();
                    i = 0;
                    string nadawcaSprawdzajacy = "";
                    foreach (GridEXRow row in rows)
                    {
                        if (nadawcaSprawdzajacy != "")
                        {
                            if (row.Cells["Nadawca"].Text != nadawcaSprawdzajacy)
                            {
                                MessageBox.Show("Do scalenia wymagane są pozycje, należące do tej samej firmy.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        nadawcaSprawdzajacy = row.Cells["Nadawca"].Text;
                        przemapowane.Add(i.ToString(), row.Cells["id"].Value.ToString());
                        string idNaglowka = row.Cells["id"].Value.ToString().Replace("'", "''");
                        // Every invoice row and line row carrying this header id is pulled in, so
                        // the merged tables hold the invoices of all selected headers together.
                        var tabFaktura = BaseData.DajTabele("Select * from tbl_fa_faktura z where z.idNaglowka = '" + idNaglowka + "'", "FakturaDoScalenia");
                        var tabFakturaWiersz = BaseData.DajTabele("Select * from tbl_fa_fakturawiersz s where s.idNaglowka = '" + idNaglowka + "'", "FakturaWierszDoScalenia");
                        tabFakturaTemp.Merge(tabFaktura);
                        tabFakturaWierszTemp.Merge(tabFakturaWiersz);
                        i++;
                    }

                    // The invoice table takes slot 0 and the invoice lines take slot 1, followed
                    // by the map and the delegate.
                    BaseData.ParametrArray = new object[] { tabFakturaTemp, tabFakturaWierszTemp, przemapowane, delegat };
                    BaseData.WywolajOkno(BaseData.E_Okna.Scalanie);

                }

                // JPK_KR merges Dziennik, KontoZapis and ZOiS; ZOiS goes into slot 4 after the
                // delegate.
                if (tp_TypJPK == TypyJPK.JPK_KR)
                {
                    GridEXRow[] rows = gridEXLista.GetCheckedRows();
                    if (rows.Length <= 1)
                    {
                        MessageBox.Show("Do scalenia wymagane są minimum 2 pozycje.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    //sprawdzamy daty scalanych pozycji
                    foreach (GridEXRow rowX in rows)
                    {
                        foreach (GridEXRow rowY in rows)
                        {
                            if (rowX.Cells["Okres"].Value.ToString() != rowY.Cells["Okres"].Value.ToString())
                            {
                                MessageBox.Show("Scalane pozycje muszą pochodzić z tego samego okresu", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }

                    // Filled by a fixed-id query and used only as merge targets for the loop
                    // below.
                    var tabDziennikTemp = BaseData.DajTabele("Select * from tbl_kr_Dziennik where idNaglowka = '-999999999'", "DziennikTemp");
                    var tabKontoZapisTemp = BaseData.DajTabele("Select * from tbl_kr_KontoZapis where idNaglowka = '-999999999'", "KontoZapisTemp");
                    var tabZOiSTemp = BaseData.DajTabele("Select * from tbl_kr_ZOis where idNaglowka = '-999999999'", "ZOiSTemp");

                    var przemapowane = new Dictionary<string, string>();
                    i = 0;
                    string nadawcaSprawdzajacy = "";
                    foreach (GridEXRow row in rows)
                    {
                        if (nadawcaSprawdzajacy != "")
                        {
                            if (row.Cells["Nadawca"].Text != nadawcaSprawdzajacy)
                            {
                                MessageBox.Show("Do scalenia wymagane są pozycje, należące do tej samej firmy.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        nadawcaSprawdzajacy = row.Cells["Nadawca"].Text;
                        przemapowane.Add(i.ToString(), row.Cells["id"].Value.ToString());
                        string idNaglowka = row.Cells["id"].Value.ToString().Replace("'", "''");
                        // The names given to these loaded tables do not affect the result: Merge
                        // copies their rows into the Temp tables, which keep their own names.
                        var tabDziennik = BaseData.DajTabele("Select * from tbl_kr_dziennik z where z.idNaglowka = '" + idNaglowka + "'", "FakturaDoScalenia");
                        var tabKontoZapis = BaseData.DajTabele("Select * from tbl_kr_kontoZapis z where z.idNaglowka = '" + idNaglowka + "'", "FakturaDoScalenia");
                        var tabZOiS = BaseData.DajTabele("Select * from tbl_kr_ZOiS s where s.idNaglowka = '" + idNaglowka + "'", "FakturaWierszDoScalenia");
                        tabDziennikTemp.Merge(tabDziennik);
                        tabKontoZapisTemp.Merge(tabKontoZapis);
                        tabZOiSTemp.Merge(tabZOiS);
                        i++;
                    }

                    // Dziennik takes slot 0 and KontoZapis slot 1; ZOiS is appended at slot 4.
                    BaseData.ParametrArray = new object[] { tabDziennikTemp, tabKontoZapisTemp, przemapowane, delegat, tabZOiSTemp };
                    BaseData.WywolajOkno(BaseData.E_Okna.Scalanie);
                }

                // JPK_MAG merges nine tables: Magazyn plus value and line tables for MM, PZ, RW
                // and WZ. It adds a check that all merged Magazyn rows name the same warehouse.
                if (tp_TypJPK == TypyJPK.JPK_MAG)
                {
                    GridEXRow[] rows = gridEXLista.GetCheckedRows();
                    if (rows.Length <= 1)
                    {
                        MessageBox.Show("Do scalenia wymagane są minimum 2 pozycje.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    //sprawdzamy daty scalanych pozycji
                    foreach (GridEXRow rowX in rows)
                    {
                        foreach (GridEXRow rowY in rows)
                        {
                            if (rowX.Cells["Okres"].Value.ToString() != rowY.Cells["Okres"].Value.ToString())
                            {
                                MessageBox.Show("Scalane pozycje muszą pochodzić z tego samego okresu", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }

                    // Filled by fixed-id queries and used only as merge targets; one per MAG
                    // table.
                    var tabMagazynTemp = BaseData.DajTabele("Select * from tbl_mag_Magazyn where idNaglowka = '-999999999'", "MagazynTemp");
                    var tabMMWartoscTemp = BaseData.DajTabele("Select * from tbl_mag_MMWartosc where idNaglowka = '-999999999'", "MMWartoscTemp");
                    var tabMMWierszTemp = BaseData.DajTabele("Select * from tbl_mag_MMWiersz where idNaglowka = '-999999999'", "MMWierszTemp");
                    var tabPZWartoscTemp = BaseData.DajTabele("Select * from tbl_mag_PZWartosc where idNaglowka = '-999999999'", "PZWartoscTemp");
                    var tabPZWierszTemp = BaseData.DajTabele("Select * from tbl_mag_PZWiersz where idNaglowka = '-999999999'", "PZWierszTemp");
                    var tabRWWartoscTemp = BaseData.DajTabele("Select * from tbl_mag_RWwartosc where idNaglowka = '-999999999'", "RWWartoscTemp");
                    var tabRWWierszTemp = BaseData.DajTabele("Select * from tbl_mag_RWWiersz where idNaglowka = '-999999999'", "RWWierszTemp");
                    var tabWZWartoscTemp = BaseData.DajTabele("Select * from tbl_mag_WZWartosc where idNaglowka = '-999999999'", "WZWartoscTemp");
                    var tabWZWierszTemp = BaseData.DajTabele("Select * from tbl_mag_WZWiersz where idNaglowka = '-999999999'", "WZWierszTemp");

                    var przemapowane = new Dictionary<string, string>();
                    i = 0;
                    string nadawcaSprawdzajacy = "";
                    foreach (GridEXRow row in rows)
                    {
                        if (nadawcaSprawdzajacy != "")
                        {
                            if (row.Cells["Nadawca"].Text != nadawcaSprawdzajacy)
                            {
                                MessageBox.Show("Do scalenia wymagane są pozycje, należące do tej samej firmy.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        nadawcaSprawdzajacy = row.Cells["Nadawca"].Text;
                        przemapowane.Add(i.ToString(), row.Cells["id"].Value.ToString());
                        string idNaglowka = row.Cells["id"].Value.ToString().Replace("'", "''");

                        // Nine queries run for each selected header, so a merge of n rows issues
                        // 9·n loads.
                        var tabMagazyn = BaseData.DajTabele("Select * from tbl_mag_Magazyn z where z.idNaglowka = '" + idNaglowka + "'", "MagazynDoScalenia");
                        var tabMMWartosc = BaseData.DajTabele("Select * from tbl_mag_MMWartosc z where z.idNaglowka = '" + idNaglowka + "'", "MMWartoscDoScalenia");
                        var tabMMWiersz = BaseData.DajTabele("Select * from tbl_mag_MMWiersz s where s.idNaglowka = '" + idNaglowka + "'", "MMWierszDoScalenia");
                        var tabPZWartosc = BaseData.DajTabele("Select * from tbl_mag_PZWartosc z where z.idNaglowka = '" + idNaglowka + "'", "PZWartoscDoScalenia");
                        var tabPZWiersz = BaseData.DajTabele("Select * from tbl_mag_PZWiersz s where s.idNaglowka = '" + idNaglowka + "'", "PZWierszDoScalenia");
                        var tabRWWartosc = BaseData.DajTabele("Select * from tbl_mag_RWWartosc z where z.idNaglowka = '" + idNaglowka + "'", "RWWartoscDoScalenia");
                        var tabRWWiersz = BaseData.DajTabele("Select * from tbl_mag_RWWiersz s where s.idNaglowka = '" + idNaglowka + "'", "RWWierszDoScalenia");
                        var tabWZWartosc = BaseData.DajTabele("Select * from tbl_mag_WZWartosc z where z.idNaglowka = '" + idNaglowka + "'", "WZWartoscDoScalenia");
                        var tabWZWiersz = BaseData.DajTabele("Select * from tbl_mag_WZWiersz s where s.idNaglowka = '" + idNaglowka + "'", "WZWierszDoScalenia");

                        tabMagazynTemp.Merge(tabMagazyn);
                        tabMMWartoscTemp.Merge(tabMMWartosc);
                        tabMMWierszTemp.Merge(tabMMWiersz);
                        tabPZWartoscTemp.Merge(tabPZWartosc);
                        tabPZWierszTemp.Merge(tabPZWiersz);
                        tabRWWartoscTemp.Merge(tabRWWartosc);
                        tabRWWierszTemp.Merge(tabRWWiersz);
                        tabWZWartoscTemp.Merge(tabWZWartosc);
                        tabWZWierszTemp.Merge(tabWZWiersz);
                        i++;
                    }

                    //sprawdzamy identyczność dokumentów MAG
                    foreach(DataRow row1 in tabMagazynTemp.Rows)
                    {
                        foreach (DataRow row2 in tabMagazynTemp.Rows)
                        {
                            if (row1["Magazyn"].ToString() != row2["Magazyn"].ToString())
                            {
                                // This warning uses the default caption and icon, unlike the other
                                // checks.
                                MessageBox.Show("Scalane pozycje muszą pochodzić z tego samego magazynu");
                                return;
                            }
                        }
                    }

                    // The slot order is fixed: Magazyn, MMWartosc, map, delegate, then MMWiersz,
                    // PZWartosc, PZWiersz, RWWartosc, RWWiersz, WZWartosc, WZWiersz.
                    BaseData.ParametrArray = new object[] { tabMagazynTemp, tabMMWartoscTemp, przemapowane, delegat, tabMMWierszTemp, tabPZWartoscTemp, tabPZWierszTemp, tabRWWartoscTemp, tabRWWierszTemp, tabWZWartoscTemp, tabWZWierszTemp };
                    BaseData.WywolajOkno(BaseData.E_Okna.Scalanie);
                }

                // VAT_UE merges Grupa1, Grupa2 and Grupa3. Before that it refuses any selection
                // that contains a VAT-UEK form.
                if (tp_TypJPK == TypyJPK.VAT_UE)
                {
                    GridEXRow[] rows = gridEXLista.GetCheckedRows();

                    if (rows.Length <= 1)
                    {
                        MessageBox.Show("Do scalenia wymagane są minimum 2 pozycje.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    //sprawdzamy daty scalanych pozycji
                    foreach (GridEXRow rowX in rows)
                    {
                        // The form code is tested in the outer loop before the period comparison.
                        // One VAT-UEK row anywhere in the selection stops the merge, and the
                        // message says such files are loaded as a further file rather than merged.
                        if (rowX.Cells["KodFormularza"].Value.ToString() == "VAT-UEK")
                        {
                            MessageBox.Show("Korekt nie scalamy tylko wgrywamy jako kolejny plik (zostaną uwzględnione kwoty z ostaniego pliku z tego okresu).");
                            return;
                        }
                        foreach (GridEXRow rowY in rows)
                        {
                            if (rowX.Cells["Okres"].Value.ToString() != rowY.Cells["Okres"].Value.ToString())
                            {
                                MessageBox.Show("Scalane pozycje muszą pochodzić z tego samego okresu", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                    }

                    // Filled by fixed-id queries and used only as merge targets.
                    var tabGrupa1Temp = BaseData.DajTabele("Select * from tbl_VATUE_Grupa1 where idNaglowka = '999999999'", "Grupa1Temp");
                    var tabGrupa2Temp = BaseData.DajTabele("Select * from tbl_VATUE_Grupa2 where idNaglowka = '999999999'", "Grupa2Temp");
                    var tabGrupa3Temp = BaseData.DajTabele("Select * from tbl_VATUE_Grupa3 where idNaglowka = '999999999'", "Grupa3Temp");

                    var przemapowane = new Dictionary<string, string>();
                    i = 0;
                    string nadawcaSprawdzajacy = "";
                    foreach (GridEXRow row in rows)
                    {
                        if (nadawcaSprawdzajacy != "")
                        {
                            if (row.Cells["Nadawca"].Text != nadawcaSprawdzajacy)
                            {
                                MessageBox.Show("Do scalenia wymagane są pozycje, należące do tej samej firmy.", "Scalanie...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        nadawcaSprawdzajacy = row.Cells["Nadawca"].Text;
                        przemapowane.Add(i.ToString(), row.Cells["id"].Value.ToString());
                        string idNaglowka = row.Cells["id"].Value.ToString().Replace("'", "''");
                        var tabGrupa1 = BaseData.DajTabele("Select * from tbl_VATUE_Grupa1 z where z.idNaglowka = '" + idNaglowka + "'", "Grupa1DoScalenia");
                        // Only the Temp tables' names matter after Merge, so the names given to
                        // these loaded tables do not change the result.
                        var tabGrupa2 = BaseData.DajTabele("Select * from tbl_VATUE_Grupa2 s where s.idNaglowka = '" + idNaglowka + "'", "Grupa1DooScalenia");
                        var tabGrupa3 = BaseData.DajTabele("Select * from tbl_VATUE_Grupa3 s where s.idNaglowka = '" + idNaglowka + "'", "Grupa1DoScalenia");
                        tabGrupa1Temp.Merge(tabGrupa1);
                        tabGrupa2Temp.Merge(tabGrupa2);
                        tabGrupa3Temp.Merge(tabGrupa3);
                        i++;
                    }
                    // Grupa1 takes slot 0 and Grupa2 slot 1; Grupa3 is appended at slot 4 after
                    // the delegate.
                    BaseData.ParametrArray = new object[] { tabGrupa1Temp, tabGrupa2Temp, przemapowane, delegat, tabGrupa3Temp };
                    BaseData.WywolajOkno(BaseData.E_Okna.Scalanie);

                }
            }
            catch (Exception ee)
            {
                // The error text is shown first; answering No ends the handler, and Yes goes on to
                // the location message.
                if (MessageBox.Show("Podczas pobierania danych wystąpiły błędy \n\n" + ee.Message + "\n\nWyświetlić szczegóły?", "Pobieranie danych", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }

                // StackTrace(1) skips this handler's own frame, so frame 0 describes the method
                // that called it, not where ee was thrown. Without debug symbols, GetFileName
                // gives null and GetFileLineNumber gives 0.
                StackFrame CallStack = new StackTrace(1).GetFrame(0);
                MessageBox.Show("Wystąpił błąd w pliku:" + CallStack?.GetFileName() + " w linii " + CallStack?.GetFileLineNumber());
            }
        }

        /// <summary>
        /// For each checked row, the handler clears the UPO status and removes stored files. It
        /// regenerates XML, ZaszyfrowanyAES and InitUpload in that order, signs the InitUpload,
        /// stores the signed copy, marks the row as signed and calls Wyslij.
        /// </summary>
        private void mnu_PodpiszIWyslij_Click(object sender, EventArgs e)
        {
            try
            {
                //sprawdzanie licencji
                int dni = SprawdzWaznoscLicencji();
                // As in merging, a zero day count from the licence check stops the handler before
                // any row is touched.
                if (dni == 0)
                {
                    return;
                }

                GridEXRow[] rows = gridEXLista.GetCheckedRows();

                // At least one checked row is needed; unlike merging, a single row is enough.
                if (rows.Length == 0)
                {
                    MessageBox.Show("Brak zaznaczonych pozycji do wyslania.", "Wysyłanie plików JPK...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                Boolean bledy = false;
                frm_Walidacja_0 walidator = new frm_Walidacja_0(true);
                foreach (GridEXRow row in rows)
                {
                    // The "Id" cell text is converted with Convert.ToInt32 below. A non-numeric id
                    // throws, and the outer catch then ends processing of all remaining rows.
                    string id = row.Cells["Id"].Text;

                    //Ustaw obrazek statusu upo na pusty
                    BaseData.WstawWartosc("Update tbl_Naglowek set UPO = 0 where id =" + Convert.ToInt32(id));
                    // Refreshes the grid row's UPO image with the "-1" parameter, so the cleared
                    // status shows before the row is processed further.
                    OdswiezWierszGrida(Convert.ToInt32(id), "Ustaw obrazek statusu upo parametrem", "-1");

                    // Both reads fetch the ZaszyfrowanyAES file. The first result decides whether
                    // the InitUpload file is removed, and the second decides whether the AES file
                    // itself is removed.
                    byte[] originalFile = BaseData.PobierzPlikZBazy(TypyPlikow.ZaszyfrowanyAES, tp_TypJPK, id);
                    byte[] bytezip = BaseData.PobierzPlikZBazy(TypyPlikow.ZaszyfrowanyAES, tp_TypJPK, id);
                    byte[] bytexml = BaseData.PobierzPlikZBazy(TypyPlikow.XML, tp_TypJPK, id);

                    // Each stored file is removed only when its read returned data; a null read
                    // skips that removal.
                    if (bytezip != null)
                    {
                        BaseData.UsunXMLZBazy(TypyPlikow.ZaszyfrowanyAES, tp_TypJPK, id);
                    }

                    if (originalFile != null)
                    {
                        BaseData.UsunXMLZBazy(TypyPlikow.InitUpload, tp_TypJPK, id);
                    }

                    if (bytexml != null)
                    {
                        BaseData.UsunXMLZBazy(TypyPlikow.XML, tp_TypJPK, id);
                    }

                    // The three steps are nested: each runs only if the one before returned true.
                    // A false result at any step quietly skips the rest of this row, and the loop
                    // moves on to the next row.
                    if (PodstawowaObrobkaPliku(TypyPlikow.XML, tp_TypJPK, id))
                    {
                        if (PodstawowaObrobkaPliku(TypyPlikow.ZaszyfrowanyAES, tp_TypJPK, id))
                        {
                            if (PodstawowaObrobkaPliku(TypyPlikow.InitUpload, tp_TypJPK, id))
                            {
                                c_JPK_Sign jpk = new c_JPK_Sign();
                                // The freshly built InitUpload is read back from the database and
                                // signed. A null result means the signature was not produced.
                                byte[] Zip = jpk.SignXades(BaseData.PobierzPlikZBazy(TypyPlikow.InitUpload, tp_TypJPK, id), true);

                                // Returning here stops the whole loop, so rows after this one are
                                // neither signed nor sent.
                                if (Zip == null)
                                {
                                    MessageBox.Show("Plik nie został podpisany", "Podpisywanie...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }

                                //Tymczasowy zapis:
                                BaseData.ZapiszXMLNaDysk(Path.GetTempPath() + "InitUpload_" + id + ".xml", "", Zip);
                                BaseData.ZapiszXMLDoBazy(Path.GetTempPath() + "InitUpload_" + id + ".xml", TypyPlikow.InitUpload, tp_TypJPK, id);


                                //Set obrazka oraz wpis w bazie, że JPK został podpisany
                                delegat.Invoke(Convert.ToInt32(id), "Ustaw podpisany", "TAK");
                                Wyslij(tp_TypJPK, id);
                            }
                        }
                    }

                }
                // Shows a summary warning when the bledy flag is true.
                if (bledy)
                {
                    MessageBox.Show("Podczas operacji pojawiły się błędy, nie wszystkie pozycje zostały prawidłowo przetworzone....", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

            }
            catch (Exception ee)
            {
                // Any exception, from any row, ends the batch. Rows processed before it keep their
                // new state.
                MessageBox.Show("Operacji nie udało się wykonać (PODPISZ i WYSLIJ), napotkany błąd: " + ee.Message);
            }
        }

        /// <summary>
        /// Shows the XML of exactly one checked row by writing it to a temporary file and opening
        /// it with PodgladXml.
        /// </summary>
        private void mnu_Podglad_Click(object sender, EventArgs e)
        {
            try
            {
                GridEXRow[] rows = gridEXLista.GetCheckedRows();

                // Preview requires exactly one checked row; zero or several rows only show a
                // warning.
                if (rows.Length != 1)
                {
                    MessageBox.Show("Żeby wyświetlić podgląd, proszę zaznaczyć jedną pozycję.", "Podgląd...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                string id = rows[0].Cells["Id"].Text;

                TypyPlikow tp = TypyPlikow.XML;

                // PodstawowaObrobkaPliku must succeed before the XML is read from the database; a
                // false result ends the preview silently.
                if (!PodstawowaObrobkaPliku(tp, tp_TypJPK, id)) return;
                byte[] tempByte = BaseData.PobierzPlikZBazy(tp, tp_TypJPK, id);

                // A new GUID in the name gives each preview its own temp file, so repeated
                // previews of the same row do not overwrite one another.
                string tempFilePath = Path.GetTempPath() + "JPK" + Guid.NewGuid().ToString() + ".xml";

                BaseData.ZapiszXMLNaDysk(tempFilePath, "", tempByte);

                PodgladXml(tempFilePath);
            }
            catch (Exception ee)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ee.Message);
            }
        }

        /// <summary>
        /// For each checked row, builds the XML, asks for a target path and writes the bytes there.
        /// Any cancel, refusal or failed build ends the loop for all later rows.
        /// </summary>
        private void mnu_ZapiszNaDyskXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {


                GridEXRow[] rows = gridEXLista.GetCheckedRows();

                if (rows.Length == 0)
                {
                    MessageBox.Show("Żeby zapisać plik Xml na dysk, proszę zaznaczyć minimum jedną pozycję.", "Zapisywanie pliku Xml...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                foreach (GridEXRow row in rows)
                {
                    string id = row.Cells["Id"].Text;

                    TypyPlikow tp = TypyPlikow.XML;

                    // A false result returns from the whole handler, not just this row, so later
                    // rows get no dialog.
                    if (!PodstawowaObrobkaPliku(tp, tp_TypJPK, id)) return;
                    byte[] tempByte = BaseData.PobierzPlikZBazy(tp, tp_TypJPK, id);

                    SaveFileDialog saveDialog = new SaveFileDialog { Filter = "Pliki xml |*.xml" };
                    saveDialog.FileName = id + ".xml";
                    // The dialog's result is ignored; cancelling is detected below by comparing
                    // file names.
                    saveDialog.ShowDialog();

                    // After OK, FileName holds a full path, so it differs from the preset bare
                    // name. If it is still equal, the dialog was cancelled. For example, with id
                    // 42, "42.xml" unchanged means cancel, and the loop ends.
                    if (saveDialog.FileName == (id + ".xml"))
                    {
                        MessageBox.Show("Plik Xml nie został zapisany.", "Zapiywanie pliku Xml...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // Answering No to overwrite returns from the handler, so the remaining rows
                    // are not saved either.
                    if (File.Exists(saveDialog.FileName))
                    {
                        if (MessageBox.Show("Wybrany plik już istnieje. Czy nadpisać?", "Zapiywanie pliku Xml...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                        {
                            return;
                        }
                    }

                    String xmlPath = saveDialog.FileName;

                    BaseData.ZapiszXMLNaDysk(xmlPath, "", tempByte);
                    MessageBox.Show("Plik Xml został zapisany w lokalizacji: " + xmlPath, "Zapiywanie pliku Xml...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ee)
            {
                // The error text is shown first; Yes adds a second box with the exception's stack
                // trace.
                if (MessageBox.Show("Podczas zapisywania pliku Xml wystąpiły błędy \n\n" + ee.Message + "\n\nWyświetlić szczegóły?", "Zapisywanie pliku Xml", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                MessageBox.Show(ee.StackTrace, "Wystąpił błąd podczas pobierania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
