/*
 * Imports a JPK XML file chosen by the user into the application's store. It handles V7, JPK_VAT,
 * JPK_FA, JPK_MAG, JPK_KR and VAT_UE files, choosing the branch from tp_TypJPK, which is set
 * before the menu item is used. The handler loads the file into one XmlDocument, binds XPath
 * prefixes to the namespaces the branch expects, and copies header and entity values into the
 * shared Naglowek and Podmiot members and row values into per-type arrays filled by a running
 * index. All branches except VAT_UE then open frm_DaneDoImportuZXML; unless it is cancelled, they
 * call dodajNaglowek, read back the newest tbl_Naglowek id and pass it to the dodaj* methods that
 * store the rows. Finally the grid is reloaded and the new row is selected and checked, while any
 * exception goes to a message box that can show the stack trace.
 */
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using JPK.Obiekty_JPK;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.Xades;
using Microsoft.Xades.Transforms;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// The whole import runs synchronously on the UI thread inside one try block. An exception
        /// from loading, an XPath query, a conversion, a dialog or any dodaj* call therefore stops
        /// the import at that point and is reported by the catch at the end. Nothing in this
        /// handler undoes rows that earlier dodaj* calls already wrote before such an exception.
        /// Neither sender nor e is read; the kind of file expected comes entirely from tp_TypJPK.
        /// </summary>
        private void mnu_WczytajDaneZXML(object sender, EventArgs e)
        {
            try
            {
                // No filter, title or initial folder is set, so any file can be picked. The
                // DialogResult of ShowDialog is ignored, and the outcome is judged from FileName
                // on the next line instead.
                OpenFileDialog fdlg = new OpenFileDialog();
                fdlg.ShowDialog();

                // A fresh dialog leaves FileName empty when the user closes or cancels it.
                // Returning here happens before TypImportu or any Naglowek and Podmiot field is
                // changed, so the previous import's state is left untouched.
                if (fdlg.FileName == "") { return; }

                // One XmlDocument holds the file for every branch. Each branch builds its own
                // XmlNamespaceManager over this document's NameTable and binds its own prefixes,
                // so the branches share no prefix bindings with each other.
                XmlDocument xdoc = new XmlDocument();
                // TypImportu is form-level state that survives between imports. It is set back to
                // the plain XML kind on every run, before the marker check below can switch it, so
                // a previous marked file does not change how this file's amounts are read.
                TypImportu = e_TypImportu.Zwykly_XML;
                // Load reads and parses the entire file into memory. Text that is not well-formed
                // XML makes it throw an XmlException, which the catch reports before any branch
                // runs or any Naglowek or Podmiot field is cleared.
                xdoc.Load(fdlg.FileName);
                // Upper-casing the serialised markup makes the marker search case-insensitive.
                // Because InnerXml includes element text and attribute values as well as names,
                // the marker string found anywhere in the file switches the import type. The V7
                // loops read TypImportu to decide whether sales and purchase amount elements are
                // looked up with or without the row prefix.
                if (xdoc.InnerXml.ToUpper().Contains("INCADEA")) TypImportu = e_TypImportu.Incadea;
                // Only some kinds below set these, so a previous import's values are cleared first.
                Podmiot.OsobaFizyczna = false;
                // The V7 blocks fill these person fields only when an OsobaFizyczna element with
                // text is present. Clearing them here keeps a company file imported after a
                // personal one from still carrying the earlier person's first name, surname and
                // birth date, and resets the OsobaFizyczna flag to the company default.
                Podmiot.ImiePierwsze = Podmiot.Nazwisko = Podmiot.DataUrodzenia = "";
                // These header fields are assigned only by the V7 branch, with KodSystemowy and
                // WersjaSchemy also set by VAT_UE. For JPK_VAT, JPK_FA, JPK_MAG and JPK_KR they
                // therefore end as empty strings instead of keeping values from an earlier import.
                // Fields such as KodFormularza and DataOd are not cleared here because every
                // branch that passes its guard assigns them.
                Naglowek.KodSystemowy = Naglowek.WersjaSchemy = Naglowek.Kwartal = Naglowek.KodFormularzaDekl = Naglowek.V7_KodSystemowy = Naglowek.V7_RodzajZobowiazania = Naglowek.V7_KodPodatku = Naglowek.V7_WersjaSchemy = Naglowek.WariantFormularzaDekl = "";

                // The branch comes from tp_TypJPK, not from the file. A file of another kind
                // opened while V7 is selected fails the namespace detection below and gets the
                // unsupported-version message. The type tests are separate ifs on one field, so at
                // most one of the six branches runs for a given import.
                if (tp_TypJPK == TypyJPK.JPK_V7)
                {

                    #region V7

                    // nsx receives the namespace that the 'a' prefix will be bound to. zXml
                    // records whether any known namespace string was found, and xmlWersja selects
                    // which of the two parsing blocks runs; it defaults to 1 but is replaced by
                    // whichever check matches.
                    string nsx = "";
                    bool zXml = false;
                    int xmlWersja = 1;

                    //Obsługa daty od 1 Stycznia 2020
                    if (xdoc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2020/05/08/9393/")) { tp_TypJPK_V7 = Typ_JPK_V7.M; zXml = true; nsx = "http://crd.gov.pl/wzor/2020/05/08/9393/"; xmlWersja = 1; }
                    // The four checks are independent and run top to bottom. If a file's markup
                    // held more than one of these strings, the last match would decide the
                    // variant, namespace and version. Each match also sets tp_TypJPK_V7,
                    // form-level state, to M or K. The two checks in this pair set xmlWersja to 1.
                    if (xdoc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2020/05/08/9394/")) { tp_TypJPK_V7 = Typ_JPK_V7.K; zXml = true; nsx = "http://crd.gov.pl/wzor/2020/05/08/9394/"; xmlWersja = 1; }
                    //Obsługa daty od 1 kwietnia 2022
                    if (xdoc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2021/12/27/11148")) { tp_TypJPK_V7 = Typ_JPK_V7.M; zXml = true; nsx = "http://crd.gov.pl/wzor/2021/12/27/11148/"; xmlWersja = 2; }
                    // The later pair searches for the namespace text without a trailing slash but
                    // binds nsx with one. XPath matches elements only when their namespace URI
                    // equals nsx exactly, slash included. These checks set xmlWersja to 2, which
                    // selects the second block with its few extra fields.
                    if (xdoc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2021/12/27/11149")) { tp_TypJPK_V7 = Typ_JPK_V7.K; zXml = true; nsx = "http://crd.gov.pl/wzor/2021/12/27/11149/"; xmlWersja = 2; }


                    // Reached when none of the four namespace strings appears anywhere in the
                    // root's inner markup. The import stops with a message before any header,
                    // entity or row field is read, and nothing is written.
                    if (!zXml)
                    {
                        MessageBox.Show("Plik w tej wersji nie jest obsługiwany.", "");
                        return;
                    }

                    // The first block handles files matched by the first pair of namespaces. The
                    // second block below repeats it step by step and differs only in the etd
                    // namespace, three extra declaration positions, one extra sales flag and four
                    // extra sales text fields.
                    if (xmlWersja == 1)
                    {
                        // 'a' is bound to the detected form namespace, and every element query in
                        // this block uses it. Elements in any other namespace, including elements
                        // with no namespace, are therefore invisible to these queries and read as
                        // missing.
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
                        nsmgr.AddNamespace("a", nsx);

                        // A second manager binds 'etd' to the shared definitions namespace. In
                        // this block it is used for REGON alone; NIP, PelnaNazwa and the address
                        // fields are all read through 'a'.
                        XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(xdoc.NameTable);
                        nsmgr2.AddNamespace("etd", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2018/08/24/eD/DefinicjeTypy/");

                        // Row counts are taken before parsing and serve three purposes: sizing the
                        // holders through the constructors, bounding the running indexes in the
                        // loops, and telling the V7_dodaj* calls how many rows to store. The loops
                        // repeat the same XPath expressions, so index and count stay in step. For
                        // example, three SprzedazWiersz elements give a count of 3 and loop
                        // indexes 0, 1 and 2.
                        int tp_LiczbaSprzedWierszy = xdoc.DocumentElement.SelectNodes("//a:SprzedazWiersz", nsmgr).Count;
                        int tp_LiczbaZakupWierszy = xdoc.DocumentElement.SelectNodes("//a:ZakupWiersz", nsmgr).Count;
                        // Counts Deklaracja elements. The declaration loop further down walks
                        // PozycjeSzczegolowe instead, and this count also decides whether the
                        // declaration header attributes are read from the file or left at the
                        // fixed defaults set below.
                        int tp_LiczbaDekMoje = xdoc.DocumentElement.SelectNodes("//a:Deklaracja", nsmgr).Count;

                        // The holders are constructed with the element counts before any loop
                        // writes into the V7_Sprzedaz, V7_Zakup and V7_Deklaracja arrays by index.
                        // The same counts are later passed to the matching V7_dodaj* calls.
                        V7_Sprzedaz v7_Sprzedaz = new V7_Sprzedaz(tp_LiczbaSprzedWierszy);
                        V7_Zakup v7_Zakup = new V7_Zakup(tp_LiczbaZakupWierszy);
                        V7_Deklaracja v7_Deklaracja = new V7_Deklaracja(tp_LiczbaDekMoje);

                        // Guards against a file whose namespace matched but which contains no
                        // KodFormularza. The import stops with an error box before any Naglowek or
                        // Podmiot field is assigned in this block.
                        if (xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0)
                        {
                            MessageBox.Show("Wczytywany plik nie jest zgodny ze strukturą JPK VAT (2).", "Wczytywanie z xml", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // Pattern used for nearly every scalar field in this method. A path
                        // starting with // searches the whole document from its root, even though
                        // SelectNodes is called on DocumentElement. Count == 0 yields an empty
                        // string; otherwise the first match's InnerText is taken and later
                        // duplicates are ignored. When the element exists the query is evaluated
                        // twice. The guard above ensures KodFormularza exists here.
                        Naglowek.KodFormularza = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr)[0].InnerText;
                        XmlNodeList list = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr);
                        // The attribute values are read without a null check. A KodFormularza
                        // lacking kodSystemowy or wersjaSchemy throws a NullReferenceException,
                        // and the catch ends the import before the dialog or any save is reached.
                        Naglowek.KodSystemowy = list[0].Attributes["kodSystemowy"].Value;
                        Naglowek.WersjaSchemy = list[0].Attributes["wersjaSchemy"].Value;
                        // WariantFormularza and CelZlozenia follow the first-match-or-empty
                        // pattern and are kept as the raw text found. No check compares them with
                        // the values this code expects for the detected version.
                        Naglowek.WariantFormularza = xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr)[0].InnerText;
                        Naglowek.CelZlozenia = xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr)[0].InnerText;
                        Naglowek.DataWytworzeniaJPK = xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr)[0].InnerText;
                        // This block reads no separate period dates, so both ends of the period
                        // are set to the creation date text exactly as read from
                        // DataWytworzeniaJPK. The reporting period itself is carried by Rok,
                        // Miesiac and Kwartal, read a few lines below.
                        Naglowek.DataOd = Naglowek.DataWytworzeniaJPK;
                        Naglowek.DataDo = Naglowek.DataWytworzeniaJPK;
                        // DomyslnyKodWaluty and KodUrzedu are plain text copies of the first
                        // matching elements, with an empty string when the file has none.
                        Naglowek.DomyslnyKodWaluty = xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr)[0].InnerText;
                        Naglowek.KodUrzedu = xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr)[0].InnerText;
                        // Sciezka keeps the full path of the chosen file, taken from the open
                        // dialog rather than from the XML content.
                        Naglowek.Sciezka = fdlg.FileName;
                        Naglowek.Rok = xdoc.DocumentElement.SelectNodes("//a:Rok", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Rok", nsmgr)[0].InnerText;
                        // Rok and Miesiac stay text here; unlike the VAT_UE branch, nothing in
                        // this block converts them to numbers, so non-numeric content does not
                        // raise an exception at this point.
                        Naglowek.Miesiac = xdoc.DocumentElement.SelectNodes("//a:Miesiac", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Miesiac", nsmgr)[0].InnerText;
                        // Kwartal was cleared at the start of the import, so it stays an empty
                        // string when the file has no Kwartal element.
                        Naglowek.Kwartal = xdoc.DocumentElement.SelectNodes("//a:Kwartal", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Kwartal", nsmgr)[0].InnerText;
                        Naglowek.KodFormularzaDekl = xdoc.DocumentElement.SelectNodes("//a:KodFormularzaDekl", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularzaDekl", nsmgr)[0].InnerText;
                        // An empty KodFormularzaDekl, whether the element is missing or present
                        // but empty, is replaced by the literal VAT-7. After this line the header
                        // always carries a non-empty declaration code.
                        if (Naglowek.KodFormularzaDekl == "") Naglowek.KodFormularzaDekl = "VAT-7";
                        // Fixed defaults for the declaration header. They remain when the file has
                        // no Deklaracja element and are replaced from the file's KodFormularzaDekl
                        // attributes when it has one or more.
                        Naglowek.V7_KodSystemowy = "VAT-7 (21)";
                        Naglowek.V7_RodzajZobowiazania = "Z";
                        Naglowek.V7_KodPodatku = "VAT";
                        Naglowek.V7_WersjaSchemy = "1-2E";
                        Naglowek.WariantFormularzaDekl = "21";
                        // With at least one Deklaracja, the first KodFormularzaDekl supplies four
                        // attributes. ?.Value turns a missing attribute into null rather than
                        // keeping the default, and a missing WariantFormularzaDekl becomes an
                        // empty string. If Deklaracja exists but KodFormularzaDekl does not,
                        // list2[0] is null and reading its Attributes throws, which the catch
                        // reports.
                        if (tp_LiczbaDekMoje > 0)
                        {
                            XmlNodeList list2 = xdoc.DocumentElement.SelectNodes("//a:KodFormularzaDekl", nsmgr);
                            Naglowek.V7_KodSystemowy = list2[0].Attributes["kodSystemowy"]?.Value;
                            Naglowek.V7_RodzajZobowiazania = list2[0].Attributes["rodzajZobowiazania"]?.Value;
                            Naglowek.V7_KodPodatku = list2[0].Attributes["kodPodatku"]?.Value;
                            Naglowek.V7_WersjaSchemy = list2[0].Attributes["wersjaSchemy"]?.Value;
                            Naglowek.WariantFormularzaDekl = xdoc.DocumentElement.SelectNodes("//a:WariantFormularzaDekl", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularzaDekl", nsmgr)[0].InnerText;
                        }
                        // NIP is the first element named NIP in the form namespace anywhere in the
                        // document. The OsobaFizyczna step below may overwrite it with the
                        // person's own NIP.
                        Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//a:NIP", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:NIP", nsmgr)[0].InnerText;
                        Podmiot.PelnaNazwa = xdoc.DocumentElement.SelectNodes("//a:PelnaNazwa", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:PelnaNazwa", nsmgr)[0].InnerText;
                        // REGON is the one entity field in this block looked up through the etd
                        // manager. It is found only when the element sits in that definitions
                        // namespace; otherwise it becomes an empty string.
                        Podmiot.REGON = xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2)[0].InnerText;
                        Podmiot.KodKraju = xdoc.DocumentElement.SelectNodes("//a:KodKraju", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodKraju", nsmgr)[0].InnerText;
                        // The address fields from KodKraju to Poczta are read through 'a', each as
                        // the first match anywhere in the document or an empty string.
                        Podmiot.Wojewodztwo = xdoc.DocumentElement.SelectNodes("//a:Wojewodztwo", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Wojewodztwo", nsmgr)[0].InnerText;
                        Podmiot.Powiat = xdoc.DocumentElement.SelectNodes("//a:Powiat", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Powiat", nsmgr)[0].InnerText;
                        Podmiot.Gmina = xdoc.DocumentElement.SelectNodes("//a:Gmina", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Gmina", nsmgr)[0].InnerText;
                        Podmiot.Ulica = xdoc.DocumentElement.SelectNodes("//a:Ulica", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Ulica", nsmgr)[0].InnerText;
                        Podmiot.NrDomu = xdoc.DocumentElement.SelectNodes("//a:NrDomu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:NrDomu", nsmgr)[0].InnerText;
                        Podmiot.Miejscowosc = xdoc.DocumentElement.SelectNodes("//a:Miejscowosc", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Miejscowosc", nsmgr)[0].InnerText;
                        Podmiot.KodPocztowy = xdoc.DocumentElement.SelectNodes("//a:KodPocztowy", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodPocztowy", nsmgr)[0].InnerText;
                        Podmiot.Poczta = xdoc.DocumentElement.SelectNodes("//a:Poczta", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Poczta", nsmgr)[0].InnerText;
                        // Email is read in the form namespace. The person branch below replaces it
                        // with the value under OsobaFizyczna, or with an empty string if that
                        // child is absent.
                        Podmiot.Email = xdoc.DocumentElement.SelectNodes("//a:Email", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Email", nsmgr)[0].InnerText;
                        // local-name() matches OsobaFizyczna in any namespace without a prefix
                        // manager. InnerText joins the text of all descendants, so the element
                        // counts as present when any child holds text. An absent element gives
                        // null, which ?? turns into an empty string, so the person branch is
                        // skipped.
                        var podmiotOsFiz = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']").Item(0)?.InnerText ?? "";
                        if (podmiotOsFiz.Length > 0)
                        {
                            //Podmiot zmieniany na osobę fizyczną
                            Podmiot.OsobaFizyczna = true;
                            // For a person, NIP, Email and Telefon are taken from children of the
                            // first OsobaFizyczna, overwriting the values read above, and names
                            // and birth date are filled. Each missing child becomes an empty
                            // string, so a person with no Email child ends with an empty Email
                            // even if another Email exists elsewhere in the file.
                            Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='NIP']").Item(0)?.InnerText ?? "";
                            Podmiot.ImiePierwsze = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='ImiePierwsze']").Item(0)?.InnerText ?? "";
                            Podmiot.Nazwisko = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='Nazwisko']").Item(0)?.InnerText ?? "";
                            Podmiot.Email = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='Email']").Item(0)?.InnerText ?? "";
                            Podmiot.Telefon = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='Telefon']").Item(0)?.InnerText ?? "";
                            Podmiot.DataUrodzenia = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='DataUrodzenia']").Item(0)?.InnerText ?? "";
                        }

                        #region Deklaracja moje

                        // n indexes the V7_Deklaracja arrays, and each PozycjeSzczegolowe element
                        // fills one index in document order; two such elements fill indexes 0 and
                        // 1. The save call receives the Deklaracja count, so one
                        // PozycjeSzczegolowe per Deklaracja keeps the written indexes and the
                        // saved count in step.
                        int n = 0;
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:PozycjeSzczegolowe", nsmgr))
                        {
                            string prefix_Deklaracja = "";
                            // XPath matched the element by namespace URI, but the XmlNode string
                            // indexer used below matches a child by its qualified Name, prefix
                            // included. When the element carries the tns prefix, its children are
                            // looked up as tns:P_10 and so on; with no prefix, as plain P_10.
                            // Children under any other prefix are read as missing.
                            if (node1.Prefix == "tns")
                            {
                                prefix_Deklaracja = "tns:";
                            }
                            // Declaration positions use ?.InnerText, so a missing position is
                            // stored as null. This differs from the sales and purchase loops,
                            // which store an empty string for the same case.
                            V7_Deklaracja.P_10[n] = node1[prefix_Deklaracja + "P_10"]?.InnerText;
                            V7_Deklaracja.P_11[n] = node1[prefix_Deklaracja + "P_11"]?.InnerText;
                            V7_Deklaracja.P_12[n] = node1[prefix_Deklaracja + "P_12"]?.InnerText;
                            V7_Deklaracja.P_13[n] = node1[prefix_Deklaracja + "P_13"]?.InnerText;
                            V7_Deklaracja.P_14[n] = node1[prefix_Deklaracja + "P_14"]?.InnerText;
                            V7_Deklaracja.P_15[n] = node1[prefix_Deklaracja + "P_15"]?.InnerText;
                            V7_Deklaracja.P_16[n] = node1[prefix_Deklaracja + "P_16"]?.InnerText;
                            V7_Deklaracja.P_17[n] = node1[prefix_Deklaracja + "P_17"]?.InnerText;
                            V7_Deklaracja.P_18[n] = node1[prefix_Deklaracja + "P_18"]?.InnerText;
                            V7_Deklaracja.P_19[n] = node1[prefix_Deklaracja + "P_19"]?.InnerText;
                            V7_Deklaracja.P_20[n] = node1[prefix_Deklaracja + "P_20"]?.InnerText;
                            V7_Deklaracja.P_21[n] = node1[prefix_Deklaracja + "P_21"]?.InnerText;
                            V7_Deklaracja.P_22[n] = node1[prefix_Deklaracja + "P_22"]?.InnerText;
                            V7_Deklaracja.P_23[n] = node1[prefix_Deklaracja + "P_23"]?.InnerText;
                            V7_Deklaracja.P_24[n] = node1[prefix_Deklaracja + "P_24"]?.InnerText;
                            V7_Deklaracja.P_25[n] = node1[prefix_Deklaracja + "P_25"]?.InnerText;
                            V7_Deklaracja.P_26[n] = node1[prefix_Deklaracja + "P_26"]?.InnerText;
                            V7_Deklaracja.P_27[n] = node1[prefix_Deklaracja + "P_27"]?.InnerText;
                            V7_Deklaracja.P_28[n] = node1[prefix_Deklaracja + "P_28"]?.InnerText;
                            V7_Deklaracja.P_29[n] = node1[prefix_Deklaracja + "P_29"]?.InnerText;
                            V7_Deklaracja.P_30[n] = node1[prefix_Deklaracja + "P_30"]?.InnerText;
                            V7_Deklaracja.P_31[n] = node1[prefix_Deklaracja + "P_31"]?.InnerText;
                            V7_Deklaracja.P_32[n] = node1[prefix_Deklaracja + "P_32"]?.InnerText;
                            V7_Deklaracja.P_33[n] = node1[prefix_Deklaracja + "P_33"]?.InnerText;
                            V7_Deklaracja.P_34[n] = node1[prefix_Deklaracja + "P_34"]?.InnerText;
                            V7_Deklaracja.P_35[n] = node1[prefix_Deklaracja + "P_35"]?.InnerText;
                            V7_Deklaracja.P_36[n] = node1[prefix_Deklaracja + "P_36"]?.InnerText;
                            V7_Deklaracja.P_37[n] = node1[prefix_Deklaracja + "P_37"]?.InnerText;
                            V7_Deklaracja.P_38[n] = node1[prefix_Deklaracja + "P_38"]?.InnerText;
                            V7_Deklaracja.P_39[n] = node1[prefix_Deklaracja + "P_39"]?.InnerText;
                            V7_Deklaracja.P_40[n] = node1[prefix_Deklaracja + "P_40"]?.InnerText;
                            V7_Deklaracja.P_41[n] = node1[prefix_Deklaracja + "P_41"]?.InnerText;
                            V7_Deklaracja.P_42[n] = node1[prefix_Deklaracja + "P_42"]?.InnerText;
                            V7_Deklaracja.P_43[n] = node1[prefix_Deklaracja + "P_43"]?.InnerText;
                            V7_Deklaracja.P_44[n] = node1[prefix_Deklaracja + "P_44"]?.InnerText;
                            V7_Deklaracja.P_45[n] = node1[prefix_Deklaracja + "P_45"]?.InnerText;
                            V7_Deklaracja.P_46[n] = node1[prefix_Deklaracja + "P_46"]?.InnerText;
                            V7_Deklaracja.P_47[n] = node1[prefix_Deklaracja + "P_47"]?.InnerText;
                            V7_Deklaracja.P_48[n] = node1[prefix_Deklaracja + "P_48"]?.InnerText;
                            V7_Deklaracja.P_49[n] = node1[prefix_Deklaracja + "P_49"]?.InnerText;
                            V7_Deklaracja.P_50[n] = node1[prefix_Deklaracja + "P_50"]?.InnerText;
                            V7_Deklaracja.P_51[n] = node1[prefix_Deklaracja + "P_51"]?.InnerText;
                            V7_Deklaracja.P_52[n] = node1[prefix_Deklaracja + "P_52"]?.InnerText;
                            V7_Deklaracja.P_53[n] = node1[prefix_Deklaracja + "P_53"]?.InnerText;
                            V7_Deklaracja.P_54[n] = node1[prefix_Deklaracja + "P_54"]?.InnerText;
                            V7_Deklaracja.P_55[n] = node1[prefix_Deklaracja + "P_55"]?.InnerText;
                            V7_Deklaracja.P_56[n] = node1[prefix_Deklaracja + "P_56"]?.InnerText;
                            V7_Deklaracja.P_57[n] = node1[prefix_Deklaracja + "P_57"]?.InnerText;
                            V7_Deklaracja.P_58[n] = node1[prefix_Deklaracja + "P_58"]?.InnerText;
                            V7_Deklaracja.P_59[n] = node1[prefix_Deklaracja + "P_59"]?.InnerText;
                            V7_Deklaracja.P_60[n] = node1[prefix_Deklaracja + "P_60"]?.InnerText;
                            V7_Deklaracja.P_61[n] = node1[prefix_Deklaracja + "P_61"]?.InnerText;
                            V7_Deklaracja.P_62[n] = node1[prefix_Deklaracja + "P_62"]?.InnerText;
                            V7_Deklaracja.P_63[n] = node1[prefix_Deklaracja + "P_63"]?.InnerText;
                            V7_Deklaracja.P_64[n] = node1[prefix_Deklaracja + "P_64"]?.InnerText;
                            V7_Deklaracja.P_65[n] = node1[prefix_Deklaracja + "P_65"]?.InnerText;
                            V7_Deklaracja.P_66[n] = node1[prefix_Deklaracja + "P_66"]?.InnerText;
                            V7_Deklaracja.P_67[n] = node1[prefix_Deklaracja + "P_67"]?.InnerText;
                            V7_Deklaracja.P_68[n] = node1[prefix_Deklaracja + "P_68"]?.InnerText;
                            V7_Deklaracja.P_69[n] = node1[prefix_Deklaracja + "P_69"]?.InnerText;
                            // P_ORDZU is read with the same prefix rule as the numbered positions.
                            // This block stops at P_69, while the second block also reads P_540,
                            // P_560 and P_660.
                            V7_Deklaracja.P_ORDZU[n] = node1[prefix_Deklaracja + "P_ORDZU"]?.InnerText;
                            n++;
                        }
                        #endregion

                        #region Sprzedaz

                        // m indexes the V7_Sprzedaz arrays in document order of SprzedazWiersz.
                        // Index 0 is therefore the first row in the file regardless of its
                        // LpSprzedazy value, and no reordering or numbering check happens here.
                        int m = 0;
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:SprzedazWiersz", nsmgr))
                        {
                            // The prefix is recomputed for every row, so a file mixing prefixed
                            // and unprefixed rows is read row by row with the matching lookup
                            // names.
                            string prefix_Sprzedaz = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix_Sprzedaz = "tns:";
                            }
                            // Text fields store an empty string when the child is missing and the
                            // child's InnerText otherwise. Values are kept as text, with no
                            // trimming, date parsing or number parsing in this loop.
                            V7_Sprzedaz.LpSprzedazy[m] = node1[prefix_Sprzedaz + "LpSprzedazy"] == null ? "" : node1[prefix_Sprzedaz + "LpSprzedazy"].InnerText;
                            V7_Sprzedaz.KodKrajuNadaniaTIN[m] = node1[prefix_Sprzedaz + "KodKrajuNadaniaTIN"] == null ? "" : node1[prefix_Sprzedaz + "KodKrajuNadaniaTIN"].InnerText;
                            V7_Sprzedaz.NrKontrahenta[m] = node1[prefix_Sprzedaz + "NrKontrahenta"] == null ? "" : node1[prefix_Sprzedaz + "NrKontrahenta"].InnerText;
                            V7_Sprzedaz.NazwaKontrahenta[m] = node1[prefix_Sprzedaz + "NazwaKontrahenta"] == null ? "" : node1[prefix_Sprzedaz + "NazwaKontrahenta"].InnerText;
                            V7_Sprzedaz.DowodSprzedazy[m] = node1[prefix_Sprzedaz + "DowodSprzedazy"] == null ? "" : node1[prefix_Sprzedaz + "DowodSprzedazy"].InnerText;
                            V7_Sprzedaz.DataWystawienia[m] = node1[prefix_Sprzedaz + "DataWystawienia"] == null ? "" : node1[prefix_Sprzedaz + "DataWystawienia"].InnerText;
                            V7_Sprzedaz.DataSprzedazy[m] = node1[prefix_Sprzedaz + "DataSprzedazy"] == null ? "" : node1[prefix_Sprzedaz + "DataSprzedazy"].InnerText;
                            V7_Sprzedaz.TypDokumentu[m] = node1[prefix_Sprzedaz + "TypDokumentu"] == null ? "" : node1[prefix_Sprzedaz + "TypDokumentu"].InnerText;
                            // Flag fields become true only when the child exists and its text is
                            // exactly 1. For example, <GTU_01>1</GTU_01> gives true, while an
                            // absent element, 0, the text true, or 1 surrounded by spaces all give
                            // false.
                            V7_Sprzedaz.GTU_01[m] = node1[prefix_Sprzedaz + "GTU_01"] != null && node1[prefix_Sprzedaz + "GTU_01"].InnerText == "1";
                            V7_Sprzedaz.GTU_02[m] = node1[prefix_Sprzedaz + "GTU_02"] != null && node1[prefix_Sprzedaz + "GTU_02"].InnerText == "1";
                            V7_Sprzedaz.GTU_03[m] = node1[prefix_Sprzedaz + "GTU_03"] != null && node1[prefix_Sprzedaz + "GTU_03"].InnerText == "1";
                            V7_Sprzedaz.GTU_04[m] = node1[prefix_Sprzedaz + "GTU_04"] != null && node1[prefix_Sprzedaz + "GTU_04"].InnerText == "1";
                            V7_Sprzedaz.GTU_05[m] = node1[prefix_Sprzedaz + "GTU_05"] != null && node1[prefix_Sprzedaz + "GTU_05"].InnerText == "1";
                            V7_Sprzedaz.GTU_06[m] = node1[prefix_Sprzedaz + "GTU_06"] != null && node1[prefix_Sprzedaz + "GTU_06"].InnerText == "1";
                            V7_Sprzedaz.GTU_07[m] = node1[prefix_Sprzedaz + "GTU_07"] != null && node1[prefix_Sprzedaz + "GTU_07"].InnerText == "1";
                            V7_Sprzedaz.GTU_08[m] = node1[prefix_Sprzedaz + "GTU_08"] != null && node1[prefix_Sprzedaz + "GTU_08"].InnerText == "1";
                            V7_Sprzedaz.GTU_09[m] = node1[prefix_Sprzedaz + "GTU_09"] != null && node1[prefix_Sprzedaz + "GTU_09"].InnerText == "1";
                            V7_Sprzedaz.GTU_10[m] = node1[prefix_Sprzedaz + "GTU_10"] != null && node1[prefix_Sprzedaz + "GTU_10"].InnerText == "1";
                            V7_Sprzedaz.GTU_11[m] = node1[prefix_Sprzedaz + "GTU_11"] != null && node1[prefix_Sprzedaz + "GTU_11"].InnerText == "1";
                            V7_Sprzedaz.GTU_12[m] = node1[prefix_Sprzedaz + "GTU_12"] != null && node1[prefix_Sprzedaz + "GTU_12"].InnerText == "1";
                            V7_Sprzedaz.GTU_13[m] = node1[prefix_Sprzedaz + "GTU_13"] != null && node1[prefix_Sprzedaz + "GTU_13"].InnerText == "1";
                            V7_Sprzedaz.SW[m] = node1[prefix_Sprzedaz + "SW"] != null && node1[prefix_Sprzedaz + "SW"].InnerText == "1";
                            V7_Sprzedaz.EE[m] = node1[prefix_Sprzedaz + "EE"] != null && node1[prefix_Sprzedaz + "EE"].InnerText == "1";
                            V7_Sprzedaz.TP[m] = node1[prefix_Sprzedaz + "TP"] != null && node1[prefix_Sprzedaz + "TP"].InnerText == "1";
                            V7_Sprzedaz.TT_WNT[m] = node1[prefix_Sprzedaz + "TT_WNT"] != null && node1[prefix_Sprzedaz + "TT_WNT"].InnerText == "1";
                            V7_Sprzedaz.TT_D[m] = node1[prefix_Sprzedaz + "TT_D"] != null && node1[prefix_Sprzedaz + "TT_D"].InnerText == "1";
                            V7_Sprzedaz.MR_T[m] = node1[prefix_Sprzedaz + "MR_T"] != null && node1[prefix_Sprzedaz + "MR_T"].InnerText == "1";
                            V7_Sprzedaz.MR_UZ[m] = node1[prefix_Sprzedaz + "MR_UZ"] != null && node1[prefix_Sprzedaz + "MR_UZ"].InnerText == "1";
                            V7_Sprzedaz.I_42[m] = node1[prefix_Sprzedaz + "I_42"] != null && node1[prefix_Sprzedaz + "I_42"].InnerText == "1";
                            V7_Sprzedaz.I_63[m] = node1[prefix_Sprzedaz + "I_63"] != null && node1[prefix_Sprzedaz + "I_63"].InnerText == "1";
                            V7_Sprzedaz.B_SPV[m] = node1[prefix_Sprzedaz + "B_SPV"] != null && node1[prefix_Sprzedaz + "B_SPV"].InnerText == "1";
                            V7_Sprzedaz.B_SPV_DOSTAWA[m] = node1[prefix_Sprzedaz + "B_SPV_DOSTAWA"] != null && node1[prefix_Sprzedaz + "B_SPV_DOSTAWA"].InnerText == "1";
                            V7_Sprzedaz.B_MPV_PROWIZJA[m] = node1[prefix_Sprzedaz + "B_MPV_PROWIZJA"] != null && node1[prefix_Sprzedaz + "B_MPV_PROWIZJA"].InnerText == "1";
                            V7_Sprzedaz.MPP[m] = node1[prefix_Sprzedaz + "MPP"] != null && node1[prefix_Sprzedaz + "MPP"].InnerText == "1";
                            // For marked files, the amount fields below are looked up without the
                            // tns prefix even when the row element has it, while the text fields
                            // and flags above still use it. For plain XML files the prefix stays
                            // as computed. prefix_Sprzedaz is rebuilt at the top of each
                            // iteration, so the reset affects only the rest of the current row.
                            if (TypImportu == e_TypImportu.Incadea) prefix_Sprzedaz = "";
                            // Amount columns K_10 to K_36 are stored as the raw text of each
                            // element; for example, 1234.56 stays the string 1234.56. A missing
                            // element becomes an empty string, which is indistinguishable here
                            // from an element present with empty text.
                            V7_Sprzedaz.K_10[m] = node1[prefix_Sprzedaz + "K_10"] == null ? "" : node1[prefix_Sprzedaz + "K_10"].InnerText;
                            V7_Sprzedaz.K_11[m] = node1[prefix_Sprzedaz + "K_11"] == null ? "" : node1[prefix_Sprzedaz + "K_11"].InnerText;
                            V7_Sprzedaz.K_12[m] = node1[prefix_Sprzedaz + "K_12"] == null ? "" : node1[prefix_Sprzedaz + "K_12"].InnerText;
                            V7_Sprzedaz.K_13[m] = node1[prefix_Sprzedaz + "K_13"] == null ? "" : node1[prefix_Sprzedaz + "K_13"].InnerText;
                            V7_Sprzedaz.K_14[m] = node1[prefix_Sprzedaz + "K_14"] == null ? "" : node1[prefix_Sprzedaz + "K_14"].InnerText;
                            V7_Sprzedaz.K_15[m] = node1[prefix_Sprzedaz + "K_15"] == null ? "" : node1[prefix_Sprzedaz + "K_15"].InnerText;
                            V7_Sprzedaz.K_16[m] = node1[prefix_Sprzedaz + "K_16"] == null ? "" : node1[prefix_Sprzedaz + "K_16"].InnerText;
                            V7_Sprzedaz.K_17[m] = node1[prefix_Sprzedaz + "K_17"] == null ? "" : node1[prefix_Sprzedaz + "K_17"].InnerText;
                            V7_Sprzedaz.K_18[m] = node1[prefix_Sprzedaz + "K_18"] == null ? "" : node1[prefix_Sprzedaz + "K_18"].InnerText;
                            V7_Sprzedaz.K_19[m] = node1[prefix_Sprzedaz + "K_19"] == null ? "" : node1[prefix_Sprzedaz + "K_19"].InnerText;
                            V7_Sprzedaz.K_20[m] = node1[prefix_Sprzedaz + "K_20"] == null ? "" : node1[prefix_Sprzedaz + "K_20"].InnerText;
                            V7_Sprzedaz.K_21[m] = node1[prefix_Sprzedaz + "K_21"] == null ? "" : node1[prefix_Sprzedaz + "K_21"].InnerText;
                            V7_Sprzedaz.K_22[m] = node1[prefix_Sprzedaz + "K_22"] == null ? "" : node1[prefix_Sprzedaz + "K_22"].InnerText;
                            V7_Sprzedaz.K_23[m] = node1[prefix_Sprzedaz + "K_23"] == null ? "" : node1[prefix_Sprzedaz + "K_23"].InnerText;
                            V7_Sprzedaz.K_24[m] = node1[prefix_Sprzedaz + "K_24"] == null ? "" : node1[prefix_Sprzedaz + "K_24"].InnerText;
                            V7_Sprzedaz.K_25[m] = node1[prefix_Sprzedaz + "K_25"] == null ? "" : node1[prefix_Sprzedaz + "K_25"].InnerText;
                            V7_Sprzedaz.K_26[m] = node1[prefix_Sprzedaz + "K_26"] == null ? "" : node1[prefix_Sprzedaz + "K_26"].InnerText;
                            V7_Sprzedaz.K_27[m] = node1[prefix_Sprzedaz + "K_27"] == null ? "" : node1[prefix_Sprzedaz + "K_27"].InnerText;
                            V7_Sprzedaz.K_28[m] = node1[prefix_Sprzedaz + "K_28"] == null ? "" : node1[prefix_Sprzedaz + "K_28"].InnerText;
                            V7_Sprzedaz.K_29[m] = node1[prefix_Sprzedaz + "K_29"] == null ? "" : node1[prefix_Sprzedaz + "K_29"].InnerText;
                            V7_Sprzedaz.K_30[m] = node1[prefix_Sprzedaz + "K_30"] == null ? "" : node1[prefix_Sprzedaz + "K_30"].InnerText;
                            V7_Sprzedaz.K_31[m] = node1[prefix_Sprzedaz + "K_31"] == null ? "" : node1[prefix_Sprzedaz + "K_31"].InnerText;
                            V7_Sprzedaz.K_32[m] = node1[prefix_Sprzedaz + "K_32"] == null ? "" : node1[prefix_Sprzedaz + "K_32"].InnerText;
                            V7_Sprzedaz.K_33[m] = node1[prefix_Sprzedaz + "K_33"] == null ? "" : node1[prefix_Sprzedaz + "K_33"].InnerText;
                            V7_Sprzedaz.K_34[m] = node1[prefix_Sprzedaz + "K_34"] == null ? "" : node1[prefix_Sprzedaz + "K_34"].InnerText;
                            V7_Sprzedaz.K_35[m] = node1[prefix_Sprzedaz + "K_35"] == null ? "" : node1[prefix_Sprzedaz + "K_35"].InnerText;
                            V7_Sprzedaz.K_36[m] = node1[prefix_Sprzedaz + "K_36"] == null ? "" : node1[prefix_Sprzedaz + "K_36"].InnerText;
                            // SprzedazVAT_Marza comes after the prefix reset, so in marked files
                            // it is also read by its bare name.
                            V7_Sprzedaz.SprzedazVAT_Marza[m] = node1[prefix_Sprzedaz + "SprzedazVAT_Marza"] == null ? "" : node1[prefix_Sprzedaz + "SprzedazVAT_Marza"].InnerText;

                            m++;
                        }

                        #endregion

                        #region Zakup

                        // k indexes the V7_Zakup arrays in document order of ZakupWiersz,
                        // mirroring the sales loop, and the prefix is again decided per row.
                        int k = 0;
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:ZakupWiersz", nsmgr))
                        {
                            string prefix_Zakup = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix_Zakup = "tns:";
                            }
                            // Purchase text fields follow the same rule as the sales ones: an
                            // empty string when missing, raw InnerText otherwise.
                            V7_Zakup.LpZakupu[k] = node1[prefix_Zakup + "LpZakupu"] == null ? "" : node1[prefix_Zakup + "LpZakupu"].InnerText;
                            V7_Zakup.KodKrajuNadaniaTIN[k] = node1[prefix_Zakup + "KodKrajuNadaniaTIN"] == null ? "" : node1[prefix_Zakup + "KodKrajuNadaniaTIN"].InnerText;
                            V7_Zakup.NrDostawcy[k] = node1[prefix_Zakup + "NrDostawcy"] == null ? "" : node1[prefix_Zakup + "NrDostawcy"].InnerText;
                            V7_Zakup.NazwaDostawcy[k] = node1[prefix_Zakup + "NazwaDostawcy"] == null ? "" : node1[prefix_Zakup + "NazwaDostawcy"].InnerText;
                            V7_Zakup.DowodZakupu[k] = node1[prefix_Zakup + "DowodZakupu"] == null ? "" : node1[prefix_Zakup + "DowodZakupu"].InnerText;
                            V7_Zakup.DataZakupu[k] = node1[prefix_Zakup + "DataZakupu"] == null ? "" : node1[prefix_Zakup + "DataZakupu"].InnerText;
                            V7_Zakup.DataWplywu[k] = node1[prefix_Zakup + "DataWplywu"] == null ? "" : node1[prefix_Zakup + "DataWplywu"].InnerText;
                            // MPP and IMP follow the same exactly-1 rule as the sales flags, so
                            // any other content or a missing element gives false.
                            V7_Zakup.MPP[k] = node1[prefix_Zakup + "MPP"] != null && node1[prefix_Zakup + "MPP"].InnerText == "1";
                            V7_Zakup.IMP[k] = node1[prefix_Zakup + "IMP"] != null && node1[prefix_Zakup + "IMP"].InnerText == "1";
                            // DokumentZakupu is read before the prefix reset, so in marked files
                            // it still uses the row's prefix.
                            V7_Zakup.DokumentZakupu[k] = node1[prefix_Zakup + "DokumentZakupu"] == null ? "" : node1[prefix_Zakup + "DokumentZakupu"].InnerText;

                            // This is the same reset as in the sales loop. In marked files, K_40
                            // to K_47 and ZakupVAT_Marza are looked up by their bare names.
                            if (TypImportu == e_TypImportu.Incadea) prefix_Zakup = "";
                            V7_Zakup.K_40[k] = node1[prefix_Zakup + "K_40"] == null ? "" : node1[prefix_Zakup + "K_40"].InnerText;
                            V7_Zakup.K_41[k] = node1[prefix_Zakup + "K_41"] == null ? "" : node1[prefix_Zakup + "K_41"].InnerText;
                            V7_Zakup.K_42[k] = node1[prefix_Zakup + "K_42"] == null ? "" : node1[prefix_Zakup + "K_42"].InnerText;
                            V7_Zakup.K_43[k] = node1[prefix_Zakup + "K_43"] == null ? "" : node1[prefix_Zakup + "K_43"].InnerText;
                            V7_Zakup.K_44[k] = node1[prefix_Zakup + "K_44"] == null ? "" : node1[prefix_Zakup + "K_44"].InnerText;
                            V7_Zakup.K_45[k] = node1[prefix_Zakup + "K_45"] == null ? "" : node1[prefix_Zakup + "K_45"].InnerText;
                            V7_Zakup.K_46[k] = node1[prefix_Zakup + "K_46"] == null ? "" : node1[prefix_Zakup + "K_46"].InnerText;
                            V7_Zakup.K_47[k] = node1[prefix_Zakup + "K_47"] == null ? "" : node1[prefix_Zakup + "K_47"].InnerText;
                            V7_Zakup.ZakupVAT_Marza[k] = node1[prefix_Zakup + "ZakupVAT_Marza"] == null ? "" : node1[prefix_Zakup + "ZakupVAT_Marza"].InnerText;
                            k++;
                        }

                        #endregion

                        // The delegate wraps PobierzDaneDoImportuXML from this form and is passed
                        // to the frm_DaneDoImportuZXML constructor below together with the
                        // defaults prepared in the next lines.
                        DelegatImportZXml delegatImportZXml = new DelegatImportZXml(PobierzDaneDoImportuXML);
                        // The current month number, 1 to 12, is turned into a Roman numeral for
                        // the dialog; for example, 9 gives IX. DateTime.Month is always between 1
                        // and 12, so exactly one check matches and Miesiac is never left empty.
                        // The year passed to the dialog is the current year, so these values come
                        // from today's date, not from Rok or Miesiac in the file.
                        int MiesiacBiezacy = System.DateTime.Now.Month;
                        string Miesiac = "";
                        if (MiesiacBiezacy == 1) Miesiac = "I";
                        if (MiesiacBiezacy == 2) Miesiac = "II";
                        if (MiesiacBiezacy == 3) Miesiac = "III";
                        if (MiesiacBiezacy == 4) Miesiac = "IV";
                        if (MiesiacBiezacy == 5) Miesiac = "V";
                        if (MiesiacBiezacy == 6) Miesiac = "VI";
                        if (MiesiacBiezacy == 7) Miesiac = "VII";
                        if (MiesiacBiezacy == 8) Miesiac = "VIII";
                        if (MiesiacBiezacy == 9) Miesiac = "IX";
                        if (MiesiacBiezacy == 10) Miesiac = "X";
                        if (MiesiacBiezacy == 11) Miesiac = "XI";
                        if (MiesiacBiezacy == 12) Miesiac = "XII";
                        // The two settings start empty and are then replaced by whatever the INI
                        // reads return.
                        string UstawienieNadawca = "";
                        string UstawienieOdbiorca = "";


                        // The sender and recipient values come from the Nadawca and Odbiorca keys
                        // of the Ustawienia section in the INI file named by BaseData.GlbalIni,
                        // and are handed to the dialog.
                        UstawienieNadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                        UstawienieOdbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

                        // The dialog receives the delegate, both INI values, the current year as
                        // text and the Roman month built above.
                        frm_DaneDoImportuZXML f = new frm_DaneDoImportuZXML(delegatImportZXml, UstawienieNadawca, UstawienieOdbiorca, System.DateTime.Now.Year.ToString(), Miesiac);
                        // The dialog runs modally after the file has already been parsed into the
                        // shared fields and arrays. Cancelling therefore discards the import
                        // before any database write.
                        DialogResult result = f.ShowDialog();
                        // Only Cancel aborts. Any other DialogResult continues to the save steps
                        // below.
                        if (result == DialogResult.Cancel)
                        {
                            { return; }
                        }

                        string GuidId = "";
                        // The header is written first because every later dodaj* call needs its
                        // id. tp_TypJPK is passed as the enum's underlying integer.
                        dodajNaglowek(Convert.ToInt32(tp_TypJPK));

                        // The new header's id is taken as the highest Id in tbl_Naglowek, so the
                        // rows that follow are attached to whichever header row is newest when
                        // this query runs. DajWartosc's result is kept as a string, which is also
                        // the form the grid match below compares against.
                        GuidId = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");

                        // The entity is saved first with the new id, then each detail set.
                        dodajPodmiot(GuidId);
                        // The declaration, sales and purchase counts passed here are the element
                        // counts taken before parsing, so they equal the number of array indexes
                        // the loops filled.
                        V7_dodajDeklaracja(GuidId, tp_LiczbaDekMoje);
                        V7_dodajSprzedaz(GuidId, tp_LiczbaSprzedWierszy);
                        V7_dodajZakup(GuidId, tp_LiczbaZakupWierszy);



                        // The list is reloaded with a call of type "odswiez"; the previous
                        // selection is then cleared so that the new header ends up as the selected
                        // row.
                        OdswiezWierszGrida(0, "odswiez", "");
                        gridEXLista.SelectedItems.Clear();
                        // Every grid row is examined. A row is selected and checked when its Id
                        // cell text equals GuidId exactly; for example, an id of 57 selects the
                        // row whose Id cell shows 57.
                        foreach (GridEXRow row in gridEXLista.GetRows())
                        {
                            if (row.Cells["Id"].Text == GuidId)
                            {
                                // The row's position is what SelectedItems receives, and IsChecked
                                // additionally ticks the row's check box.
                                gridEXLista.SelectedItems.Add(row.Cells["Id"].Row.Position);
                                row.Cells["Id"].Row.IsChecked = true;
                            }
                        }


                    }
                    // The second block handles files matched by the later pair of namespaces. It
                    // repeats the first block step by step. The differences are the etd namespace,
                    // the extra declaration positions P_540, P_560 and P_660, the sales flag
                    // KorektaPodstawyOpodt, and the sales text fields WSTO_EE, IED,
                    // TerminPlatnosci and DataZaplaty.
                    if (xmlWersja == 2)
                    {
                        // 'a' is bound to the nsx string detected above, which for this block ends
                        // in a slash added by the detection code.
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
                        nsmgr.AddNamespace("a", nsx);

                        XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(xdoc.NameTable);
                        // The etd binding differs from the first block, so REGON is found only
                        // when it uses this newer definitions namespace. A REGON in the older
                        // namespace gives an empty string here.
                        nsmgr2.AddNamespace("etd", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2021/06/08/eD/DefinicjeTypy/");

                        // The counts play the same three roles as in the first block: holder size,
                        // loop bound and the row count passed to each save call.
                        int tp_LiczbaSprzedWierszy = xdoc.DocumentElement.SelectNodes("//a:SprzedazWiersz", nsmgr).Count;
                        int tp_LiczbaZakupWierszy = xdoc.DocumentElement.SelectNodes("//a:ZakupWiersz", nsmgr).Count;
                        int tp_LiczbaDekMoje = xdoc.DocumentElement.SelectNodes("//a:Deklaracja", nsmgr).Count;

                        // The holders are constructed with the counts before the loops below write
                        // the shared arrays by index.
                        V7_Sprzedaz v7_Sprzedaz = new V7_Sprzedaz(tp_LiczbaSprzedWierszy);
                        V7_Zakup v7_Zakup = new V7_Zakup(tp_LiczbaZakupWierszy);
                        V7_Deklaracja v7_Deklaracja = new V7_Deklaracja(tp_LiczbaDekMoje);

                        // This is the same guard as in the first block: without a KodFormularza in
                        // the form namespace, the import stops before any field is assigned.
                        if (xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0)
                        {
                            MessageBox.Show("Wczytywany plik nie jest zgodny ze strukturą JPK VAT (2).", "Wczytywanie z xml", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        Naglowek.KodFormularza = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr)[0].InnerText;
                        XmlNodeList list = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr);
                        // The attributes are again read without null checks, so a missing
                        // kodSystemowy or wersjaSchemy throws and ends the import through the
                        // catch.
                        Naglowek.KodSystemowy = list[0].Attributes["kodSystemowy"].Value;
                        Naglowek.WersjaSchemy = list[0].Attributes["wersjaSchemy"].Value;
                        Naglowek.WariantFormularza = xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr)[0].InnerText;
                        Naglowek.CelZlozenia = xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr)[0].InnerText;
                        Naglowek.DataWytworzeniaJPK = xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr)[0].InnerText;
                        // As in the first block, both period ends take the creation date text, and
                        // the period is carried by Rok, Miesiac and Kwartal.
                        Naglowek.DataOd = Naglowek.DataWytworzeniaJPK;
                        Naglowek.DataDo = Naglowek.DataWytworzeniaJPK;
                        Naglowek.DomyslnyKodWaluty = xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr)[0].InnerText;
                        Naglowek.KodUrzedu = xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr)[0].InnerText;
                        Naglowek.Sciezka = fdlg.FileName;
                        Naglowek.Rok = xdoc.DocumentElement.SelectNodes("//a:Rok", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Rok", nsmgr)[0].InnerText;
                        Naglowek.Miesiac = xdoc.DocumentElement.SelectNodes("//a:Miesiac", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Miesiac", nsmgr)[0].InnerText;
                        Naglowek.Kwartal = xdoc.DocumentElement.SelectNodes("//a:Kwartal", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Kwartal", nsmgr)[0].InnerText;
                        Naglowek.KodFormularzaDekl = xdoc.DocumentElement.SelectNodes("//a:KodFormularzaDekl", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularzaDekl", nsmgr)[0].InnerText;
                        // The same VAT-7 fallback applies when KodFormularzaDekl is missing or
                        // empty.
                        if (Naglowek.KodFormularzaDekl == "") Naglowek.KodFormularzaDekl = "VAT-7";
                        // The same fixed declaration defaults are used here. They are replaced
                        // from the file only when Deklaracja elements exist, as in the first
                        // block.
                        Naglowek.V7_KodSystemowy = "VAT-7 (21)";
                        Naglowek.V7_RodzajZobowiazania = "Z";
                        Naglowek.V7_KodPodatku = "VAT";
                        Naglowek.V7_WersjaSchemy = "1-2E";
                        Naglowek.WariantFormularzaDekl = "21";
                        // With one or more Deklaracja elements, the attributes of the first
                        // KodFormularzaDekl replace the defaults. A missing attribute gives null,
                        // and a missing KodFormularzaDekl makes list2[0] null and throws.
                        if (tp_LiczbaDekMoje > 0)
                        {
                            XmlNodeList list2 = xdoc.DocumentElement.SelectNodes("//a:KodFormularzaDekl", nsmgr);
                            Naglowek.V7_KodSystemowy = list2[0].Attributes["kodSystemowy"]?.Value;
                            Naglowek.V7_RodzajZobowiazania = list2[0].Attributes["rodzajZobowiazania"]?.Value;
                            Naglowek.V7_KodPodatku = list2[0].Attributes["kodPodatku"]?.Value;
                            Naglowek.V7_WersjaSchemy = list2[0].Attributes["wersjaSchemy"]?.Value;
                            Naglowek.WariantFormularzaDekl = xdoc.DocumentElement.SelectNodes("//a:WariantFormularzaDekl", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularzaDekl", nsmgr)[0].InnerText;
                        }
                        // The entity fields follow the first block exactly, except that REGON uses
                        // the newer etd binding.
                        Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//a:NIP", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:NIP", nsmgr)[0].InnerText;
                        Podmiot.PelnaNazwa = xdoc.DocumentElement.SelectNodes("//a:PelnaNazwa", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:PelnaNazwa", nsmgr)[0].InnerText;
                        Podmiot.REGON = xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2)[0].InnerText;
                        Podmiot.KodKraju = xdoc.DocumentElement.SelectNodes("//a:KodKraju", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodKraju", nsmgr)[0].InnerText;
                        Podmiot.Wojewodztwo = xdoc.DocumentElement.SelectNodes("//a:Wojewodztwo", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Wojewodztwo", nsmgr)[0].InnerText;
                        Podmiot.Powiat = xdoc.DocumentElement.SelectNodes("//a:Powiat", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Powiat", nsmgr)[0].InnerText;
                        Podmiot.Gmina = xdoc.DocumentElement.SelectNodes("//a:Gmina", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Gmina", nsmgr)[0].InnerText;
                        Podmiot.Ulica = xdoc.DocumentElement.SelectNodes("//a:Ulica", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Ulica", nsmgr)[0].InnerText;
                        Podmiot.NrDomu = xdoc.DocumentElement.SelectNodes("//a:NrDomu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:NrDomu", nsmgr)[0].InnerText;
                        Podmiot.Miejscowosc = xdoc.DocumentElement.SelectNodes("//a:Miejscowosc", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Miejscowosc", nsmgr)[0].InnerText;
                        Podmiot.KodPocztowy = xdoc.DocumentElement.SelectNodes("//a:KodPocztowy", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodPocztowy", nsmgr)[0].InnerText;
                        Podmiot.Poczta = xdoc.DocumentElement.SelectNodes("//a:Poczta", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Poczta", nsmgr)[0].InnerText;
                        Podmiot.Email = xdoc.DocumentElement.SelectNodes("//a:Email", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Email", nsmgr)[0].InnerText;
                        // The person override works as in the first block and does not depend on
                        // the namespace, because it matches by local name.
                        var podmiotOsFiz = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']").Item(0)?.InnerText ?? "";
                        if (podmiotOsFiz.Length > 0)
                        {
                            //Podmiot zmieniany na osobę fizyczną
                            Podmiot.OsobaFizyczna = true;
                            // NIP, Email and Telefon from OsobaFizyczna again replace the values
                            // read above, with an empty string for each missing child.
                            Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='NIP']").Item(0)?.InnerText ?? "";
                            Podmiot.ImiePierwsze = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='ImiePierwsze']").Item(0)?.InnerText ?? "";
                            Podmiot.Nazwisko = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='Nazwisko']").Item(0)?.InnerText ?? "";
                            Podmiot.Email = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='Email']").Item(0)?.InnerText ?? "";
                            Podmiot.Telefon = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='Telefon']").Item(0)?.InnerText ?? "";
                            Podmiot.DataUrodzenia = xdoc.DocumentElement.SelectNodes("//*[local-name()='OsobaFizyczna']/*[local-name()='DataUrodzenia']").Item(0)?.InnerText ?? "";
                        }


                        #region Deklaracja moje

                        int n = 0;
                        // The declaration loop repeats the first block, filling one index per
                        // PozycjeSzczegolowe and leaving null for missing positions.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:PozycjeSzczegolowe", nsmgr))
                        {
                            // The prefix rule is the same: rows under tns are read with tns: child
                            // names, and rows under any other prefix read as missing.
                            string prefix_Deklaracja = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix_Deklaracja = "tns:";
                            }
                            V7_Deklaracja.P_10[n] = node1[prefix_Deklaracja + "P_10"]?.InnerText;
                            V7_Deklaracja.P_11[n] = node1[prefix_Deklaracja + "P_11"]?.InnerText;
                            V7_Deklaracja.P_12[n] = node1[prefix_Deklaracja + "P_12"]?.InnerText;
                            V7_Deklaracja.P_13[n] = node1[prefix_Deklaracja + "P_13"]?.InnerText;
                            V7_Deklaracja.P_14[n] = node1[prefix_Deklaracja + "P_14"]?.InnerText;
                            V7_Deklaracja.P_15[n] = node1[prefix_Deklaracja + "P_15"]?.InnerText;
                            V7_Deklaracja.P_16[n] = node1[prefix_Deklaracja + "P_16"]?.InnerText;
                            V7_Deklaracja.P_17[n] = node1[prefix_Deklaracja + "P_17"]?.InnerText;
                            V7_Deklaracja.P_18[n] = node1[prefix_Deklaracja + "P_18"]?.InnerText;
                            V7_Deklaracja.P_19[n] = node1[prefix_Deklaracja + "P_19"]?.InnerText;
                            V7_Deklaracja.P_20[n] = node1[prefix_Deklaracja + "P_20"]?.InnerText;
                            V7_Deklaracja.P_21[n] = node1[prefix_Deklaracja + "P_21"]?.InnerText;
                            V7_Deklaracja.P_22[n] = node1[prefix_Deklaracja + "P_22"]?.InnerText;
                            V7_Deklaracja.P_23[n] = node1[prefix_Deklaracja + "P_23"]?.InnerText;
                            V7_Deklaracja.P_24[n] = node1[prefix_Deklaracja + "P_24"]?.InnerText;
                            V7_Deklaracja.P_25[n] = node1[prefix_Deklaracja + "P_25"]?.InnerText;
                            V7_Deklaracja.P_26[n] = node1[prefix_Deklaracja + "P_26"]?.InnerText;
                            V7_Deklaracja.P_27[n] = node1[prefix_Deklaracja + "P_27"]?.InnerText;
                            V7_Deklaracja.P_28[n] = node1[prefix_Deklaracja + "P_28"]?.InnerText;
                            V7_Deklaracja.P_29[n] = node1[prefix_Deklaracja + "P_29"]?.InnerText;
                            V7_Deklaracja.P_30[n] = node1[prefix_Deklaracja + "P_30"]?.InnerText;
                            V7_Deklaracja.P_31[n] = node1[prefix_Deklaracja + "P_31"]?.InnerText;
                            V7_Deklaracja.P_32[n] = node1[prefix_Deklaracja + "P_32"]?.InnerText;
                            V7_Deklaracja.P_33[n] = node1[prefix_Deklaracja + "P_33"]?.InnerText;
                            V7_Deklaracja.P_34[n] = node1[prefix_Deklaracja + "P_34"]?.InnerText;
                            V7_Deklaracja.P_35[n] = node1[prefix_Deklaracja + "P_35"]?.InnerText;
                            V7_Deklaracja.P_36[n] = node1[prefix_Deklaracja + "P_36"]?.InnerText;
                            V7_Deklaracja.P_37[n] = node1[prefix_Deklaracja + "P_37"]?.InnerText;
                            V7_Deklaracja.P_38[n] = node1[prefix_Deklaracja + "P_38"]?.InnerText;
                            V7_Deklaracja.P_39[n] = node1[prefix_Deklaracja + "P_39"]?.InnerText;
                            V7_Deklaracja.P_40[n] = node1[prefix_Deklaracja + "P_40"]?.InnerText;
                            V7_Deklaracja.P_41[n] = node1[prefix_Deklaracja + "P_41"]?.InnerText;
                            V7_Deklaracja.P_42[n] = node1[prefix_Deklaracja + "P_42"]?.InnerText;
                            V7_Deklaracja.P_43[n] = node1[prefix_Deklaracja + "P_43"]?.InnerText;
                            V7_Deklaracja.P_44[n] = node1[prefix_Deklaracja + "P_44"]?.InnerText;
                            V7_Deklaracja.P_45[n] = node1[prefix_Deklaracja + "P_45"]?.InnerText;
                            V7_Deklaracja.P_46[n] = node1[prefix_Deklaracja + "P_46"]?.InnerText;
                            V7_Deklaracja.P_47[n] = node1[prefix_Deklaracja + "P_47"]?.InnerText;
                            V7_Deklaracja.P_48[n] = node1[prefix_Deklaracja + "P_48"]?.InnerText;
                            V7_Deklaracja.P_49[n] = node1[prefix_Deklaracja + "P_49"]?.InnerText;
                            V7_Deklaracja.P_50[n] = node1[prefix_Deklaracja + "P_50"]?.InnerText;
                            V7_Deklaracja.P_51[n] = node1[prefix_Deklaracja + "P_51"]?.InnerText;
                            V7_Deklaracja.P_52[n] = node1[prefix_Deklaracja + "P_52"]?.InnerText;
                            V7_Deklaracja.P_53[n] = node1[prefix_Deklaracja + "P_53"]?.InnerText;
                            V7_Deklaracja.P_54[n] = node1[prefix_Deklaracja + "P_54"]?.InnerText;
                            V7_Deklaracja.P_55[n] = node1[prefix_Deklaracja + "P_55"]?.InnerText;
                            V7_Deklaracja.P_56[n] = node1[prefix_Deklaracja + "P_56"]?.InnerText;
                            V7_Deklaracja.P_57[n] = node1[prefix_Deklaracja + "P_57"]?.InnerText;
                            V7_Deklaracja.P_58[n] = node1[prefix_Deklaracja + "P_58"]?.InnerText;
                            V7_Deklaracja.P_59[n] = node1[prefix_Deklaracja + "P_59"]?.InnerText;
                            V7_Deklaracja.P_60[n] = node1[prefix_Deklaracja + "P_60"]?.InnerText;
                            V7_Deklaracja.P_61[n] = node1[prefix_Deklaracja + "P_61"]?.InnerText;
                            V7_Deklaracja.P_62[n] = node1[prefix_Deklaracja + "P_62"]?.InnerText;
                            V7_Deklaracja.P_63[n] = node1[prefix_Deklaracja + "P_63"]?.InnerText;
                            V7_Deklaracja.P_64[n] = node1[prefix_Deklaracja + "P_64"]?.InnerText;
                            V7_Deklaracja.P_65[n] = node1[prefix_Deklaracja + "P_65"]?.InnerText;
                            V7_Deklaracja.P_66[n] = node1[prefix_Deklaracja + "P_66"]?.InnerText;
                            V7_Deklaracja.P_67[n] = node1[prefix_Deklaracja + "P_67"]?.InnerText;
                            V7_Deklaracja.P_68[n] = node1[prefix_Deklaracja + "P_68"]?.InnerText;
                            V7_Deklaracja.P_69[n] = node1[prefix_Deklaracja + "P_69"]?.InnerText;
                            // These three positions are read only in this block. For files handled
                            // by the first block, this method does not assign their entries.
                            V7_Deklaracja.P_540[n] = node1[prefix_Deklaracja + "P_540"]?.InnerText;
                            V7_Deklaracja.P_560[n] = node1[prefix_Deklaracja + "P_560"]?.InnerText;
                            V7_Deklaracja.P_660[n] = node1[prefix_Deklaracja + "P_660"]?.InnerText;
                            V7_Deklaracja.P_ORDZU[n] = node1[prefix_Deklaracja + "P_ORDZU"]?.InnerText;
                            n++;
                        }
                        #endregion

                        #region Sprzedaz

                        // The sales loop repeats the first block, with index m in document order.
                        int m = 0;
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:SprzedazWiersz", nsmgr))
                        {
                            string prefix_Sprzedaz = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix_Sprzedaz = "tns:";
                            }
                            // The text fields up to TypDokumentu match the first block, with an
                            // empty string when missing.
                            V7_Sprzedaz.LpSprzedazy[m] = node1[prefix_Sprzedaz + "LpSprzedazy"] == null ? "" : node1[prefix_Sprzedaz + "LpSprzedazy"].InnerText;
                            V7_Sprzedaz.KodKrajuNadaniaTIN[m] = node1[prefix_Sprzedaz + "KodKrajuNadaniaTIN"] == null ? "" : node1[prefix_Sprzedaz + "KodKrajuNadaniaTIN"].InnerText;
                            V7_Sprzedaz.NrKontrahenta[m] = node1[prefix_Sprzedaz + "NrKontrahenta"] == null ? "" : node1[prefix_Sprzedaz + "NrKontrahenta"].InnerText;
                            V7_Sprzedaz.NazwaKontrahenta[m] = node1[prefix_Sprzedaz + "NazwaKontrahenta"] == null ? "" : node1[prefix_Sprzedaz + "NazwaKontrahenta"].InnerText;
                            V7_Sprzedaz.DowodSprzedazy[m] = node1[prefix_Sprzedaz + "DowodSprzedazy"] == null ? "" : node1[prefix_Sprzedaz + "DowodSprzedazy"].InnerText;
                            V7_Sprzedaz.DataWystawienia[m] = node1[prefix_Sprzedaz + "DataWystawienia"] == null ? "" : node1[prefix_Sprzedaz + "DataWystawienia"].InnerText;
                            V7_Sprzedaz.DataSprzedazy[m] = node1[prefix_Sprzedaz + "DataSprzedazy"] == null ? "" : node1[prefix_Sprzedaz + "DataSprzedazy"].InnerText;
                            V7_Sprzedaz.TypDokumentu[m] = node1[prefix_Sprzedaz + "TypDokumentu"] == null ? "" : node1[prefix_Sprzedaz + "TypDokumentu"].InnerText;
                            // KorektaPodstawyOpodt is a flag like GTU_01: true only when the
                            // element's text is exactly 1. The first block does not read it.
                            V7_Sprzedaz.KorektaPodstawyOpodt[m] = node1[prefix_Sprzedaz + "KorektaPodstawyOpodt"] != null && node1[prefix_Sprzedaz + "KorektaPodstawyOpodt"].InnerText == "1";
                            V7_Sprzedaz.GTU_01[m] = node1[prefix_Sprzedaz + "GTU_01"] != null && node1[prefix_Sprzedaz + "GTU_01"].InnerText == "1";
                            V7_Sprzedaz.GTU_02[m] = node1[prefix_Sprzedaz + "GTU_02"] != null && node1[prefix_Sprzedaz + "GTU_02"].InnerText == "1";
                            V7_Sprzedaz.GTU_03[m] = node1[prefix_Sprzedaz + "GTU_03"] != null && node1[prefix_Sprzedaz + "GTU_03"].InnerText == "1";
                            V7_Sprzedaz.GTU_04[m] = node1[prefix_Sprzedaz + "GTU_04"] != null && node1[prefix_Sprzedaz + "GTU_04"].InnerText == "1";
                            V7_Sprzedaz.GTU_05[m] = node1[prefix_Sprzedaz + "GTU_05"] != null && node1[prefix_Sprzedaz + "GTU_05"].InnerText == "1";
                            V7_Sprzedaz.GTU_06[m] = node1[prefix_Sprzedaz + "GTU_06"] != null && node1[prefix_Sprzedaz + "GTU_06"].InnerText == "1";
                            V7_Sprzedaz.GTU_07[m] = node1[prefix_Sprzedaz + "GTU_07"] != null && node1[prefix_Sprzedaz + "GTU_07"].InnerText == "1";
                            V7_Sprzedaz.GTU_08[m] = node1[prefix_Sprzedaz + "GTU_08"] != null && node1[prefix_Sprzedaz + "GTU_08"].InnerText == "1";
                            V7_Sprzedaz.GTU_09[m] = node1[prefix_Sprzedaz + "GTU_09"] != null && node1[prefix_Sprzedaz + "GTU_09"].InnerText == "1";
                            V7_Sprzedaz.GTU_10[m] = node1[prefix_Sprzedaz + "GTU_10"] != null && node1[prefix_Sprzedaz + "GTU_10"].InnerText == "1";
                            V7_Sprzedaz.GTU_11[m] = node1[prefix_Sprzedaz + "GTU_11"] != null && node1[prefix_Sprzedaz + "GTU_11"].InnerText == "1";
                            V7_Sprzedaz.GTU_12[m] = node1[prefix_Sprzedaz + "GTU_12"] != null && node1[prefix_Sprzedaz + "GTU_12"].InnerText == "1";
                            V7_Sprzedaz.GTU_13[m] = node1[prefix_Sprzedaz + "GTU_13"] != null && node1[prefix_Sprzedaz + "GTU_13"].InnerText == "1";
                            V7_Sprzedaz.SW[m] = node1[prefix_Sprzedaz + "SW"] != null && node1[prefix_Sprzedaz + "SW"].InnerText == "1";
                            V7_Sprzedaz.EE[m] = node1[prefix_Sprzedaz + "EE"] != null && node1[prefix_Sprzedaz + "EE"].InnerText == "1";
                            V7_Sprzedaz.TP[m] = node1[prefix_Sprzedaz + "TP"] != null && node1[prefix_Sprzedaz + "TP"].InnerText == "1";
                            V7_Sprzedaz.TT_WNT[m] = node1[prefix_Sprzedaz + "TT_WNT"] != null && node1[prefix_Sprzedaz + "TT_WNT"].InnerText == "1";
                            V7_Sprzedaz.TT_D[m] = node1[prefix_Sprzedaz + "TT_D"] != null && node1[prefix_Sprzedaz + "TT_D"].InnerText == "1";
                            V7_Sprzedaz.MR_T[m] = node1[prefix_Sprzedaz + "MR_T"] != null && node1[prefix_Sprzedaz + "MR_T"].InnerText == "1";
                            V7_Sprzedaz.MR_UZ[m] = node1[prefix_Sprzedaz + "MR_UZ"] != null && node1[prefix_Sprzedaz + "MR_UZ"].InnerText == "1";
                            V7_Sprzedaz.I_42[m] = node1[prefix_Sprzedaz + "I_42"] != null && node1[prefix_Sprzedaz + "I_42"].InnerText == "1";
                            V7_Sprzedaz.I_63[m] = node1[prefix_Sprzedaz + "I_63"] != null && node1[prefix_Sprzedaz + "I_63"].InnerText == "1";
                            V7_Sprzedaz.B_SPV[m] = node1[prefix_Sprzedaz + "B_SPV"] != null && node1[prefix_Sprzedaz + "B_SPV"].InnerText == "1";
                            V7_Sprzedaz.B_SPV_DOSTAWA[m] = node1[prefix_Sprzedaz + "B_SPV_DOSTAWA"] != null && node1[prefix_Sprzedaz + "B_SPV_DOSTAWA"].InnerText == "1";
                            V7_Sprzedaz.B_MPV_PROWIZJA[m] = node1[prefix_Sprzedaz + "B_MPV_PROWIZJA"] != null && node1[prefix_Sprzedaz + "B_MPV_PROWIZJA"].InnerText == "1";
                            V7_Sprzedaz.MPP[m] = node1[prefix_Sprzedaz + "MPP"] != null && node1[prefix_Sprzedaz + "MPP"].InnerText == "1";
                            // The prefix reset for marked files applies here too. It covers the
                            // amounts and also the four text fields read after them, so those are
                            // looked up by bare name in marked files.
                            if (TypImportu == e_TypImportu.Incadea) prefix_Sprzedaz = "";
                            V7_Sprzedaz.K_10[m] = node1[prefix_Sprzedaz + "K_10"] == null ? "" : node1[prefix_Sprzedaz + "K_10"].InnerText;
                            V7_Sprzedaz.K_11[m] = node1[prefix_Sprzedaz + "K_11"] == null ? "" : node1[prefix_Sprzedaz + "K_11"].InnerText;
                            V7_Sprzedaz.K_12[m] = node1[prefix_Sprzedaz + "K_12"] == null ? "" : node1[prefix_Sprzedaz + "K_12"].InnerText;
                            V7_Sprzedaz.K_13[m] = node1[prefix_Sprzedaz + "K_13"] == null ? "" : node1[prefix_Sprzedaz + "K_13"].InnerText;
                            V7_Sprzedaz.K_14[m] = node1[prefix_Sprzedaz + "K_14"] == null ? "" : node1[prefix_Sprzedaz + "K_14"].InnerText;
                            V7_Sprzedaz.K_15[m] = node1[prefix_Sprzedaz + "K_15"] == null ? "" : node1[prefix_Sprzedaz + "K_15"].InnerText;
                            V7_Sprzedaz.K_16[m] = node1[prefix_Sprzedaz + "K_16"] == null ? "" : node1[prefix_Sprzedaz + "K_16"].InnerText;
                            V7_Sprzedaz.K_17[m] = node1[prefix_Sprzedaz + "K_17"] == null ? "" : node1[prefix_Sprzedaz + "K_17"].InnerText;
                            V7_Sprzedaz.K_18[m] = node1[prefix_Sprzedaz + "K_18"] == null ? "" : node1[prefix_Sprzedaz + "K_18"].InnerText;
                            V7_Sprzedaz.K_19[m] = node1[prefix_Sprzedaz + "K_19"] == null ? "" : node1[prefix_Sprzedaz + "K_19"].InnerText;
                            V7_Sprzedaz.K_20[m] = node1[prefix_Sprzedaz + "K_20"] == null ? "" : node1[prefix_Sprzedaz + "K_20"].InnerText;
                            V7_Sprzedaz.K_21[m] = node1[prefix_Sprzedaz + "K_21"] == null ? "" : node1[prefix_Sprzedaz + "K_21"].InnerText;
                            V7_Sprzedaz.K_22[m] = node1[prefix_Sprzedaz + "K_22"] == null ? "" : node1[prefix_Sprzedaz + "K_22"].InnerText;
                            V7_Sprzedaz.K_23[m] = node1[prefix_Sprzedaz + "K_23"] == null ? "" : node1[prefix_Sprzedaz + "K_23"].InnerText;
                            V7_Sprzedaz.K_24[m] = node1[prefix_Sprzedaz + "K_24"] == null ? "" : node1[prefix_Sprzedaz + "K_24"].InnerText;
                            V7_Sprzedaz.K_25[m] = node1[prefix_Sprzedaz + "K_25"] == null ? "" : node1[prefix_Sprzedaz + "K_25"].InnerText;
                            V7_Sprzedaz.K_26[m] = node1[prefix_Sprzedaz + "K_26"] == null ? "" : node1[prefix_Sprzedaz + "K_26"].InnerText;
                            V7_Sprzedaz.K_27[m] = node1[prefix_Sprzedaz + "K_27"] == null ? "" : node1[prefix_Sprzedaz + "K_27"].InnerText;
                            V7_Sprzedaz.K_28[m] = node1[prefix_Sprzedaz + "K_28"] == null ? "" : node1[prefix_Sprzedaz + "K_28"].InnerText;
                            V7_Sprzedaz.K_29[m] = node1[prefix_Sprzedaz + "K_29"] == null ? "" : node1[prefix_Sprzedaz + "K_29"].InnerText;
                            V7_Sprzedaz.K_30[m] = node1[prefix_Sprzedaz + "K_30"] == null ? "" : node1[prefix_Sprzedaz + "K_30"].InnerText;
                            V7_Sprzedaz.K_31[m] = node1[prefix_Sprzedaz + "K_31"] == null ? "" : node1[prefix_Sprzedaz + "K_31"].InnerText;
                            V7_Sprzedaz.K_32[m] = node1[prefix_Sprzedaz + "K_32"] == null ? "" : node1[prefix_Sprzedaz + "K_32"].InnerText;
                            V7_Sprzedaz.K_33[m] = node1[prefix_Sprzedaz + "K_33"] == null ? "" : node1[prefix_Sprzedaz + "K_33"].InnerText;
                            V7_Sprzedaz.K_34[m] = node1[prefix_Sprzedaz + "K_34"] == null ? "" : node1[prefix_Sprzedaz + "K_34"].InnerText;
                            V7_Sprzedaz.K_35[m] = node1[prefix_Sprzedaz + "K_35"] == null ? "" : node1[prefix_Sprzedaz + "K_35"].InnerText;
                            V7_Sprzedaz.K_36[m] = node1[prefix_Sprzedaz + "K_36"] == null ? "" : node1[prefix_Sprzedaz + "K_36"].InnerText;
                            V7_Sprzedaz.SprzedazVAT_Marza[m] = node1[prefix_Sprzedaz + "SprzedazVAT_Marza"] == null ? "" : node1[prefix_Sprzedaz + "SprzedazVAT_Marza"].InnerText;
                            // WSTO_EE and IED are kept as raw text, not converted with the
                            // exactly-1 rule used for the flags above. A value of 1 is therefore
                            // stored as the string 1, and a missing element as an empty string.
                            V7_Sprzedaz.WSTO_EE[m] = node1[prefix_Sprzedaz + "WSTO_EE"] == null ? "" : node1[prefix_Sprzedaz + "WSTO_EE"].InnerText;
                            V7_Sprzedaz.IED[m] = node1[prefix_Sprzedaz + "IED"] == null ? "" : node1[prefix_Sprzedaz + "IED"].InnerText;
                            // TerminPlatnosci and DataZaplaty are stored as the text found, or an
                            // empty string when missing; no date parsing happens here.
                            V7_Sprzedaz.TerminPlatnosci[m] = node1[prefix_Sprzedaz + "TerminPlatnosci"] == null ? "" : node1[prefix_Sprzedaz + "TerminPlatnosci"].InnerText;
                            V7_Sprzedaz.DataZaplaty[m] = node1[prefix_Sprzedaz + "DataZaplaty"] == null ? "" : node1[prefix_Sprzedaz + "DataZaplaty"].InnerText;

                            m++;
                        }

                        #endregion

                        #region Zakup

                        int k = 0;
                        // The purchase loop is identical to the first block, including the prefix
                        // reset before the amounts for marked files.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:ZakupWiersz", nsmgr))
                        {
                            string prefix_Zakup = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix_Zakup = "tns:";
                            }
                            V7_Zakup.LpZakupu[k] = node1[prefix_Zakup + "LpZakupu"] == null ? "" : node1[prefix_Zakup + "LpZakupu"].InnerText;
                            V7_Zakup.KodKrajuNadaniaTIN[k] = node1[prefix_Zakup + "KodKrajuNadaniaTIN"] == null ? "" : node1[prefix_Zakup + "KodKrajuNadaniaTIN"].InnerText;
                            V7_Zakup.NrDostawcy[k] = node1[prefix_Zakup + "NrDostawcy"] == null ? "" : node1[prefix_Zakup + "NrDostawcy"].InnerText;
                            V7_Zakup.NazwaDostawcy[k] = node1[prefix_Zakup + "NazwaDostawcy"] == null ? "" : node1[prefix_Zakup + "NazwaDostawcy"].InnerText;
                            V7_Zakup.DowodZakupu[k] = node1[prefix_Zakup + "DowodZakupu"] == null ? "" : node1[prefix_Zakup + "DowodZakupu"].InnerText;
                            V7_Zakup.DataZakupu[k] = node1[prefix_Zakup + "DataZakupu"] == null ? "" : node1[prefix_Zakup + "DataZakupu"].InnerText;
                            V7_Zakup.DataWplywu[k] = node1[prefix_Zakup + "DataWplywu"] == null ? "" : node1[prefix_Zakup + "DataWplywu"].InnerText;
                            // The MPP and IMP flags again require the text to be exactly 1.
                            V7_Zakup.MPP[k] = node1[prefix_Zakup + "MPP"] != null && node1[prefix_Zakup + "MPP"].InnerText == "1";
                            V7_Zakup.IMP[k] = node1[prefix_Zakup + "IMP"] != null && node1[prefix_Zakup + "IMP"].InnerText == "1";
                            V7_Zakup.DokumentZakupu[k] = node1[prefix_Zakup + "DokumentZakupu"] == null ? "" : node1[prefix_Zakup + "DokumentZakupu"].InnerText;

                            if (TypImportu == e_TypImportu.Incadea) prefix_Zakup = "";
                            // K_40 to K_47 are copied as text; in marked files they are read
                            // without the row prefix.
                            V7_Zakup.K_40[k] = node1[prefix_Zakup + "K_40"] == null ? "" : node1[prefix_Zakup + "K_40"].InnerText;
                            V7_Zakup.K_41[k] = node1[prefix_Zakup + "K_41"] == null ? "" : node1[prefix_Zakup + "K_41"].InnerText;
                            V7_Zakup.K_42[k] = node1[prefix_Zakup + "K_42"] == null ? "" : node1[prefix_Zakup + "K_42"].InnerText;
                            V7_Zakup.K_43[k] = node1[prefix_Zakup + "K_43"] == null ? "" : node1[prefix_Zakup + "K_43"].InnerText;
                            V7_Zakup.K_44[k] = node1[prefix_Zakup + "K_44"] == null ? "" : node1[prefix_Zakup + "K_44"].InnerText;
                            V7_Zakup.K_45[k] = node1[prefix_Zakup + "K_45"] == null ? "" : node1[prefix_Zakup + "K_45"].InnerText;
                            V7_Zakup.K_46[k] = node1[prefix_Zakup + "K_46"] == null ? "" : node1[prefix_Zakup + "K_46"].InnerText;
                            V7_Zakup.K_47[k] = node1[prefix_Zakup + "K_47"] == null ? "" : node1[prefix_Zakup + "K_47"].InnerText;
                            V7_Zakup.ZakupVAT_Marza[k] = node1[prefix_Zakup + "ZakupVAT_Marza"] == null ? "" : node1[prefix_Zakup + "ZakupVAT_Marza"].InnerText;
                            k++;
                        }

                        #endregion

                        // From here to the end of the block, the dialog, header save, id lookup,
                        // detail saves and grid selection repeat the first block unchanged.
                        DelegatImportZXml delegatImportZXml = new DelegatImportZXml(PobierzDaneDoImportuXML);
                        int MiesiacBiezacy = System.DateTime.Now.Month;
                        string Miesiac = "";
                        if (MiesiacBiezacy == 1) Miesiac = "I";
                        if (MiesiacBiezacy == 2) Miesiac = "II";
                        if (MiesiacBiezacy == 3) Miesiac = "III";
                        if (MiesiacBiezacy == 4) Miesiac = "IV";
                        if (MiesiacBiezacy == 5) Miesiac = "V";
                        if (MiesiacBiezacy == 6) Miesiac = "VI";
                        if (MiesiacBiezacy == 7) Miesiac = "VII";
                        if (MiesiacBiezacy == 8) Miesiac = "VIII";
                        if (MiesiacBiezacy == 9) Miesiac = "IX";
                        if (MiesiacBiezacy == 10) Miesiac = "X";
                        if (MiesiacBiezacy == 11) Miesiac = "XI";
                        if (MiesiacBiezacy == 12) Miesiac = "XII";
                        string UstawienieNadawca = "";
                        string UstawienieOdbiorca = "";


                        UstawienieNadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                        UstawienieOdbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

                        frm_DaneDoImportuZXML f = new frm_DaneDoImportuZXML(delegatImportZXml, UstawienieNadawca, UstawienieOdbiorca, System.DateTime.Now.Year.ToString(), Miesiac);
                        // Cancel here again discards the parsed data without writing; any other
                        // result continues to the saves.
                        DialogResult result = f.ShowDialog();
                        if (result == DialogResult.Cancel)
                        {
                            { return; }
                        }

                        string GuidId = "";
                        // The header must be written before the id query on the next line for that
                        // query to return this import's header.
                        dodajNaglowek(Convert.ToInt32(tp_TypJPK));

                        // The id is again the highest Id in tbl_Naglowek, read as a string.
                        GuidId = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");

                        // The entity, declaration, sales and purchase rows are saved with the new
                        // id and the counts taken before parsing.
                        dodajPodmiot(GuidId);
                        V7_dodajDeklaracja(GuidId, tp_LiczbaDekMoje);
                        V7_dodajSprzedaz(GuidId, tp_LiczbaSprzedWierszy);
                        V7_dodajZakup(GuidId, tp_LiczbaZakupWierszy);



                        // The grid is reloaded and the new header's row is selected and checked by
                        // string comparison of the Id cell.
                        OdswiezWierszGrida(0, "odswiez", "");
                        gridEXLista.SelectedItems.Clear();
                        foreach (GridEXRow row in gridEXLista.GetRows())
                        {
                            if (row.Cells["Id"].Text == GuidId)
                            {
                                gridEXLista.SelectedItems.Add(row.Cells["Id"].Row.Position);
                                row.Cells["Id"].Row.IsChecked = true;
                            }
                        }
                    }


                    #endregion
                }

                // JPK_VAT branch. It holds two independent namespace checks, each a complete
                // import from parsing to grid selection. A file whose markup contains neither
                // namespace string falls through both checks, no message is shown and nothing is
                // imported.
                if (tp_TypJPK == TypyJPK.JPK_VAT)
                {

                    #region JPK_VAT

                    // The namespace string is searched for in the text of the root's inner markup
                    // rather than compared with the root's NamespaceURI. When it is found, the
                    // same string is bound to 'a'.
                    if (xdoc.DocumentElement.InnerXml.Contains("http://jpk.mf.gov.pl/wzor/2016/10/26/10261/"))
                    {
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
                        nsmgr.AddNamespace("a", "http://jpk.mf.gov.pl/wzor/2016/10/26/10261/");

                        XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(xdoc.NameTable);
                        // In this block 'etd' carries NIP, PelnaNazwa and REGON, while the address
                        // fields are read through 'a'.
                        nsmgr2.AddNamespace("etd", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/");

                        // Sales and purchase row counts are taken before parsing and are later
                        // passed unchanged to dodajSprzedaz and dodajZakup.
                        int tp_LiczbaSprzedWierszy = xdoc.DocumentElement.SelectNodes("//a:SprzedazWiersz", nsmgr).Count;
                        int tp_LiczbaZakupWierszy = xdoc.DocumentElement.SelectNodes("//a:ZakupWiersz", nsmgr).Count;

                        // The Sprzedaz and Zakup holders are built with the row counts, and the
                        // loops fill their type-level arrays by index.
                        Sprzedaz sprzedaz = new Sprzedaz(tp_LiczbaSprzedWierszy);
                        Zakup zakup = new Zakup(tp_LiczbaZakupWierszy);

                        // Without a KodFormularza in this namespace, the import stops with the
                        // error box before any field is assigned.
                        if (xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0)
                        {
                            MessageBox.Show("Wczytywany plik nie jest zgodny ze strukturą JPK VAT (2).", "Wczytywanie z xml", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // Header fields follow the first-match-or-empty pattern. Unlike V7, no
                        // schema attributes, Rok, Miesiac or declaration fields are read, so those
                        // stay as cleared at the start.
                        Naglowek.KodFormularza = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr)[0].InnerText;
                        Naglowek.WariantFormularza = xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr)[0].InnerText;
                        Naglowek.CelZlozenia = xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr)[0].InnerText;
                        Naglowek.DataWytworzeniaJPK = xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr)[0].InnerText;
                        // The period ends come from the file's own DataOd and DataDo elements, not
                        // from the creation date as in V7.
                        Naglowek.DataOd = xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr)[0].InnerText;
                        Naglowek.DataDo = xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr)[0].InnerText;
                        Naglowek.DomyslnyKodWaluty = xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr)[0].InnerText;
                        Naglowek.KodUrzedu = xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr)[0].InnerText;
                        Naglowek.Sciezka = fdlg.FileName;
                        // NIP, PelnaNazwa and REGON are read through etd, so they are found only
                        // in that definitions namespace. The address fields from KodKraju to
                        // Poczta use 'a'.
                        Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2)[0].InnerText;
                        Podmiot.PelnaNazwa = xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2)[0].InnerText;
                        Podmiot.REGON = xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2)[0].InnerText;
                        Podmiot.KodKraju = xdoc.DocumentElement.SelectNodes("//a:KodKraju", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodKraju", nsmgr)[0].InnerText;
                        Podmiot.Wojewodztwo = xdoc.DocumentElement.SelectNodes("//a:Wojewodztwo", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Wojewodztwo", nsmgr)[0].InnerText;
                        Podmiot.Powiat = xdoc.DocumentElement.SelectNodes("//a:Powiat", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Powiat", nsmgr)[0].InnerText;
                        Podmiot.Gmina = xdoc.DocumentElement.SelectNodes("//a:Gmina", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Gmina", nsmgr)[0].InnerText;
                        Podmiot.Ulica = xdoc.DocumentElement.SelectNodes("//a:Ulica", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Ulica", nsmgr)[0].InnerText;
                        Podmiot.NrDomu = xdoc.DocumentElement.SelectNodes("//a:NrDomu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:NrDomu", nsmgr)[0].InnerText;
                        Podmiot.Miejscowosc = xdoc.DocumentElement.SelectNodes("//a:Miejscowosc", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Miejscowosc", nsmgr)[0].InnerText;
                        Podmiot.KodPocztowy = xdoc.DocumentElement.SelectNodes("//a:KodPocztowy", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodPocztowy", nsmgr)[0].InnerText;
                        Podmiot.Poczta = xdoc.DocumentElement.SelectNodes("//a:Poczta", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Poczta", nsmgr)[0].InnerText;
                        // This format's Email is not read. It is set to an empty string so that no
                        // address from an earlier import remains.
                        Podmiot.Email = "";

                        int i = 0;
                        // i indexes the Sprzedaz arrays in document order of SprzedazWiersz, and
                        // is reset to 0 before the purchase loop reuses it.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:SprzedazWiersz", nsmgr))
                        {
                            // The same per-row prefix rule applies: a tns-prefixed row has its
                            // children looked up as tns: names.
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }

                            // This sales row has AdresKontrahenta and no country code or flags,
                            // and every field is kept as text, empty when missing.
                            Sprzedaz.LpSprzedazy[i] = node1[prefix + "LpSprzedazy"] == null ? "" : node1[prefix + "LpSprzedazy"].InnerText;
                            Sprzedaz.NrKontrahenta[i] = node1[prefix + "NrKontrahenta"] == null ? "" : node1[prefix + "NrKontrahenta"].InnerText;
                            Sprzedaz.NazwaKontrahenta[i] = node1[prefix + "NazwaKontrahenta"] == null ? "" : node1[prefix + "NazwaKontrahenta"].InnerText;
                            Sprzedaz.AdresKontrahenta[i] = node1[prefix + "AdresKontrahenta"] == null ? "" : node1[prefix + "AdresKontrahenta"].InnerText;
                            Sprzedaz.DowodSprzedazy[i] = node1[prefix + "DowodSprzedazy"] == null ? "" : node1[prefix + "DowodSprzedazy"].InnerText;
                            Sprzedaz.DataWystawienia[i] = node1[prefix + "DataWystawienia"] == null ? "" : node1[prefix + "DataWystawienia"].InnerText;
                            Sprzedaz.DataSprzedazy[i] = node1[prefix + "DataSprzedazy"] == null ? "" : node1[prefix + "DataSprzedazy"].InnerText;
                            // Amounts K_10 to K_39 are copied as text. This branch has no prefix
                            // reset for marked files, so every field uses the row's own prefix
                            // whatever TypImportu holds.
                            Sprzedaz.K_10[i] = node1[prefix + "K_10"] == null ? "" : node1[prefix + "K_10"].InnerText;
                            Sprzedaz.K_11[i] = node1[prefix + "K_11"] == null ? "" : node1[prefix + "K_11"].InnerText;
                            Sprzedaz.K_12[i] = node1[prefix + "K_12"] == null ? "" : node1[prefix + "K_12"].InnerText;
                            Sprzedaz.K_13[i] = node1[prefix + "K_13"] == null ? "" : node1[prefix + "K_13"].InnerText;
                            Sprzedaz.K_14[i] = node1[prefix + "K_14"] == null ? "" : node1[prefix + "K_14"].InnerText;
                            Sprzedaz.K_15[i] = node1[prefix + "K_15"] == null ? "" : node1[prefix + "K_15"].InnerText;
                            Sprzedaz.K_16[i] = node1[prefix + "K_16"] == null ? "" : node1[prefix + "K_16"].InnerText;
                            Sprzedaz.K_17[i] = node1[prefix + "K_17"] == null ? "" : node1[prefix + "K_17"].InnerText;
                            Sprzedaz.K_18[i] = node1[prefix + "K_18"] == null ? "" : node1[prefix + "K_18"].InnerText;
                            Sprzedaz.K_19[i] = node1[prefix + "K_19"] == null ? "" : node1[prefix + "K_19"].InnerText;
                            Sprzedaz.K_20[i] = node1[prefix + "K_20"] == null ? "" : node1[prefix + "K_20"].InnerText;
                            Sprzedaz.K_21[i] = node1[prefix + "K_21"] == null ? "" : node1[prefix + "K_21"].InnerText;
                            Sprzedaz.K_22[i] = node1[prefix + "K_22"] == null ? "" : node1[prefix + "K_22"].InnerText;
                            Sprzedaz.K_23[i] = node1[prefix + "K_23"] == null ? "" : node1[prefix + "K_23"].InnerText;
                            Sprzedaz.K_24[i] = node1[prefix + "K_24"] == null ? "" : node1[prefix + "K_24"].InnerText;
                            Sprzedaz.K_25[i] = node1[prefix + "K_25"] == null ? "" : node1[prefix + "K_25"].InnerText;
                            Sprzedaz.K_26[i] = node1[prefix + "K_26"] == null ? "" : node1[prefix + "K_26"].InnerText;
                            Sprzedaz.K_27[i] = node1[prefix + "K_27"] == null ? "" : node1[prefix + "K_27"].InnerText;
                            Sprzedaz.K_28[i] = node1[prefix + "K_28"] == null ? "" : node1[prefix + "K_28"].InnerText;
                            Sprzedaz.K_29[i] = node1[prefix + "K_29"] == null ? "" : node1[prefix + "K_29"].InnerText;
                            Sprzedaz.K_30[i] = node1[prefix + "K_30"] == null ? "" : node1[prefix + "K_30"].InnerText;
                            Sprzedaz.K_31[i] = node1[prefix + "K_31"] == null ? "" : node1[prefix + "K_31"].InnerText;
                            Sprzedaz.K_32[i] = node1[prefix + "K_32"] == null ? "" : node1[prefix + "K_32"].InnerText;
                            Sprzedaz.K_33[i] = node1[prefix + "K_33"] == null ? "" : node1[prefix + "K_33"].InnerText;
                            Sprzedaz.K_34[i] = node1[prefix + "K_34"] == null ? "" : node1[prefix + "K_34"].InnerText;
                            Sprzedaz.K_35[i] = node1[prefix + "K_35"] == null ? "" : node1[prefix + "K_35"].InnerText;
                            Sprzedaz.K_36[i] = node1[prefix + "K_36"] == null ? "" : node1[prefix + "K_36"].InnerText;
                            Sprzedaz.K_37[i] = node1[prefix + "K_37"] == null ? "" : node1[prefix + "K_37"].InnerText;
                            Sprzedaz.K_38[i] = node1[prefix + "K_38"] == null ? "" : node1[prefix + "K_38"].InnerText;
                            Sprzedaz.K_39[i] = node1[prefix + "K_39"] == null ? "" : node1[prefix + "K_39"].InnerText;
                            i++;
                        }

                        // Resetting the shared counter to 0 makes the purchase arrays start at
                        // index 0.
                        i = 0;
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:ZakupWiersz", nsmgr))
                        {
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }

                            // Purchase rows read AdresDostawcy and the identifying text fields,
                            // each empty when missing.
                            Zakup.LpZakupu[i] = node1[prefix + "LpZakupu"] == null ? "" : node1[prefix + "LpZakupu"].InnerText;
                            Zakup.NrDostawcy[i] = node1[prefix + "NrDostawcy"] == null ? "" : node1[prefix + "NrDostawcy"].InnerText;
                            Zakup.NazwaDostawcy[i] = node1[prefix + "NazwaDostawcy"] == null ? "" : node1[prefix + "NazwaDostawcy"].InnerText;
                            Zakup.AdresDostawcy[i] = node1[prefix + "AdresDostawcy"] == null ? "" : node1[prefix + "AdresDostawcy"].InnerText;
                            Zakup.DowodZakupu[i] = node1[prefix + "DowodZakupu"] == null ? "" : node1[prefix + "DowodZakupu"].InnerText;
                            Zakup.DataZakupu[i] = node1[prefix + "DataZakupu"] == null ? "" : node1[prefix + "DataZakupu"].InnerText;
                            Zakup.DataWplywu[i] = node1[prefix + "DataWplywu"] == null ? "" : node1[prefix + "DataWplywu"].InnerText;
                            // The purchase amounts K_43 to K_50 are stored as text, with no number
                            // parsing or sign handling.
                            Zakup.K_43[i] = node1[prefix + "K_43"] == null ? "" : node1[prefix + "K_43"].InnerText;
                            Zakup.K_44[i] = node1[prefix + "K_44"] == null ? "" : node1[prefix + "K_44"].InnerText;
                            Zakup.K_45[i] = node1[prefix + "K_45"] == null ? "" : node1[prefix + "K_45"].InnerText;
                            Zakup.K_46[i] = node1[prefix + "K_46"] == null ? "" : node1[prefix + "K_46"].InnerText;
                            Zakup.K_47[i] = node1[prefix + "K_47"] == null ? "" : node1[prefix + "K_47"].InnerText;
                            Zakup.K_48[i] = node1[prefix + "K_48"] == null ? "" : node1[prefix + "K_48"].InnerText;
                            Zakup.K_49[i] = node1[prefix + "K_49"] == null ? "" : node1[prefix + "K_49"].InnerText;
                            Zakup.K_50[i] = node1[prefix + "K_50"] == null ? "" : node1[prefix + "K_50"].InnerText;
                            i++;
                        }

                        // The dialog and save sequence match the V7 blocks, except that
                        // dodajSprzedaz and dodajZakup are called and there is no declaration to
                        // store.
                        DelegatImportZXml delegatImportZXml = new DelegatImportZXml(PobierzDaneDoImportuXML);
                        int MiesiacBiezacy = System.DateTime.Now.Month;
                        string Miesiac = "";
                        if (MiesiacBiezacy == 1) Miesiac = "I";
                        if (MiesiacBiezacy == 2) Miesiac = "II";
                        if (MiesiacBiezacy == 3) Miesiac = "III";
                        if (MiesiacBiezacy == 4) Miesiac = "IV";
                        if (MiesiacBiezacy == 5) Miesiac = "V";
                        if (MiesiacBiezacy == 6) Miesiac = "VI";
                        if (MiesiacBiezacy == 7) Miesiac = "VII";
                        if (MiesiacBiezacy == 8) Miesiac = "VIII";
                        if (MiesiacBiezacy == 9) Miesiac = "IX";
                        if (MiesiacBiezacy == 10) Miesiac = "X";
                        if (MiesiacBiezacy == 11) Miesiac = "XI";
                        if (MiesiacBiezacy == 12) Miesiac = "XII";
                        string UstawienieNadawca = "";
                        string UstawienieOdbiorca = "";

                        UstawienieNadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                        UstawienieOdbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

                        // The dialog receives the same delegate, INI values, current year and
                        // Roman month as in the V7 blocks.
                        frm_DaneDoImportuZXML f = new frm_DaneDoImportuZXML(delegatImportZXml, UstawienieNadawca, UstawienieOdbiorca, System.DateTime.Now.Year.ToString(), Miesiac);
                        DialogResult result = f.ShowDialog();
                        if (result == DialogResult.Cancel)
                        {
                            { return; }
                        }

                        string GuidId = "";
                        // The header, entity, sales and purchases are written in that order, all
                        // keyed by the id read back right after the header insert.
                        dodajNaglowek(Convert.ToInt32(tp_TypJPK));

                        GuidId = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");

                        dodajPodmiot(GuidId);
                        // The counts passed here are the SprzedazWiersz and ZakupWiersz counts
                        // taken before parsing.
                        dodajSprzedaz(GuidId, tp_LiczbaSprzedWierszy);
                        dodajZakup(GuidId, tp_LiczbaZakupWierszy);



                        OdswiezWierszGrida(0, "odswiez", "");
                        gridEXLista.SelectedItems.Clear();
                        // Rows whose Id cell text equals the new id are selected and checked, as
                        // in the other branches.
                        foreach (GridEXRow row in gridEXLista.GetRows())
                        {
                            if (row.Cells["Id"].Text == GuidId)
                            {
                                gridEXLista.SelectedItems.Add(row.Cells["Id"].Row.Position);
                                row.Cells["Id"].Row.IsChecked = true;
                            }
                        }
                    }
                    #endregion

                    #region KOefs
                    // Second JPK_VAT namespace. Parsing matches the first block, except that NIP
                    // and PelnaNazwa are looked up through 'a' instead of etd and Email is read
                    // from the file; REGON still uses etd.
                    if (xdoc.DocumentElement.InnerXml.Contains("http://jpk.mf.gov.pl/wzor/2017/11/13/1113/"))
                    {
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
                        nsmgr.AddNamespace("a", "http://jpk.mf.gov.pl/wzor/2017/11/13/1113/");

                        XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(xdoc.NameTable);
                        nsmgr2.AddNamespace("etd", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/");

                        // Counts and holders are prepared exactly as in the first JPK_VAT block.
                        int tp_LiczbaSprzedWierszy = xdoc.DocumentElement.SelectNodes("//a:SprzedazWiersz", nsmgr).Count;
                        int tp_LiczbaZakupWierszy = xdoc.DocumentElement.SelectNodes("//a:ZakupWiersz", nsmgr).Count;

                        Sprzedaz sprzedaz = new Sprzedaz(tp_LiczbaSprzedWierszy);
                        Zakup zakup = new Zakup(tp_LiczbaZakupWierszy);

                        // This is the same KodFormularza guard, evaluated against this block's
                        // namespace.
                        if (xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0)
                        {
                            MessageBox.Show("Wczytywany plik nie jest zgodny ze strukturą JPK VAT (2).", "Wczytywanie z xml", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // The header fields, period dates included, follow the
                        // first-match-or-empty pattern.
                        Naglowek.KodFormularza = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr)[0].InnerText;
                        Naglowek.WariantFormularza = xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr)[0].InnerText;
                        Naglowek.CelZlozenia = xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr)[0].InnerText;
                        Naglowek.DataWytworzeniaJPK = xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr)[0].InnerText;
                        Naglowek.DataOd = xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr)[0].InnerText;
                        Naglowek.DataDo = xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr)[0].InnerText;
                        Naglowek.DomyslnyKodWaluty = xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr)[0].InnerText;
                        Naglowek.KodUrzedu = xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr)[0].InnerText;
                        Naglowek.Sciezka = fdlg.FileName;
                        // NIP and PelnaNazwa come from the form namespace here, which is the main
                        // difference from the first JPK_VAT block.
                        Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//a:NIP", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:NIP", nsmgr)[0].InnerText;
                        Podmiot.PelnaNazwa = xdoc.DocumentElement.SelectNodes("//a:PelnaNazwa", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:PelnaNazwa", nsmgr)[0].InnerText;
                        Podmiot.REGON = xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2)[0].InnerText;
                        Podmiot.KodKraju = xdoc.DocumentElement.SelectNodes("//a:KodKraju", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodKraju", nsmgr)[0].InnerText;
                        Podmiot.Wojewodztwo = xdoc.DocumentElement.SelectNodes("//a:Wojewodztwo", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Wojewodztwo", nsmgr)[0].InnerText;
                        Podmiot.Powiat = xdoc.DocumentElement.SelectNodes("//a:Powiat", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Powiat", nsmgr)[0].InnerText;
                        Podmiot.Gmina = xdoc.DocumentElement.SelectNodes("//a:Gmina", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Gmina", nsmgr)[0].InnerText;
                        Podmiot.Ulica = xdoc.DocumentElement.SelectNodes("//a:Ulica", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Ulica", nsmgr)[0].InnerText;
                        Podmiot.NrDomu = xdoc.DocumentElement.SelectNodes("//a:NrDomu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:NrDomu", nsmgr)[0].InnerText;
                        Podmiot.Miejscowosc = xdoc.DocumentElement.SelectNodes("//a:Miejscowosc", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Miejscowosc", nsmgr)[0].InnerText;
                        Podmiot.KodPocztowy = xdoc.DocumentElement.SelectNodes("//a:KodPocztowy", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodPocztowy", nsmgr)[0].InnerText;
                        Podmiot.Poczta = xdoc.DocumentElement.SelectNodes("//a:Poczta", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Poczta", nsmgr)[0].InnerText;
                        // Email is read from the file in this format, with an empty string when
                        // missing.
                        Podmiot.Email = xdoc.DocumentElement.SelectNodes("//a:Email", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Email", nsmgr)[0].InnerText;

                        int i = 0;
                        // The sales and purchase loops are identical to the first block, including
                        // AdresKontrahenta, AdresDostawcy and the same K_ ranges.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:SprzedazWiersz", nsmgr))
                        {
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }

                            Sprzedaz.LpSprzedazy[i] = node1[prefix + "LpSprzedazy"] == null ? "" : node1[prefix + "LpSprzedazy"].InnerText;
                            Sprzedaz.NrKontrahenta[i] = node1[prefix + "NrKontrahenta"] == null ? "" : node1[prefix + "NrKontrahenta"].InnerText;
                            Sprzedaz.NazwaKontrahenta[i] = node1[prefix + "NazwaKontrahenta"] == null ? "" : node1[prefix + "NazwaKontrahenta"].InnerText;
                            Sprzedaz.AdresKontrahenta[i] = node1[prefix + "AdresKontrahenta"] == null ? "" : node1[prefix + "AdresKontrahenta"].InnerText;
                            Sprzedaz.DowodSprzedazy[i] = node1[prefix + "DowodSprzedazy"] == null ? "" : node1[prefix + "DowodSprzedazy"].InnerText;
                            Sprzedaz.DataWystawienia[i] = node1[prefix + "DataWystawienia"] == null ? "" : node1[prefix + "DataWystawienia"].InnerText;
                            Sprzedaz.DataSprzedazy[i] = node1[prefix + "DataSprzedazy"] == null ? "" : node1[prefix + "DataSprzedazy"].InnerText;
                            Sprzedaz.K_10[i] = node1[prefix + "K_10"] == null ? "" : node1[prefix + "K_10"].InnerText;
                            Sprzedaz.K_11[i] = node1[prefix + "K_11"] == null ? "" : node1[prefix + "K_11"].InnerText;
                            Sprzedaz.K_12[i] = node1[prefix + "K_12"] == null ? "" : node1[prefix + "K_12"].InnerText;
                            Sprzedaz.K_13[i] = node1[prefix + "K_13"] == null ? "" : node1[prefix + "K_13"].InnerText;
                            Sprzedaz.K_14[i] = node1[prefix + "K_14"] == null ? "" : node1[prefix + "K_14"].InnerText;
                            Sprzedaz.K_15[i] = node1[prefix + "K_15"] == null ? "" : node1[prefix + "K_15"].InnerText;
                            Sprzedaz.K_16[i] = node1[prefix + "K_16"] == null ? "" : node1[prefix + "K_16"].InnerText;
                            Sprzedaz.K_17[i] = node1[prefix + "K_17"] == null ? "" : node1[prefix + "K_17"].InnerText;
                            Sprzedaz.K_18[i] = node1[prefix + "K_18"] == null ? "" : node1[prefix + "K_18"].InnerText;
                            Sprzedaz.K_19[i] = node1[prefix + "K_19"] == null ? "" : node1[prefix + "K_19"].InnerText;
                            Sprzedaz.K_20[i] = node1[prefix + "K_20"] == null ? "" : node1[prefix + "K_20"].InnerText;
                            Sprzedaz.K_21[i] = node1[prefix + "K_21"] == null ? "" : node1[prefix + "K_21"].InnerText;
                            Sprzedaz.K_22[i] = node1[prefix + "K_22"] == null ? "" : node1[prefix + "K_22"].InnerText;
                            Sprzedaz.K_23[i] = node1[prefix + "K_23"] == null ? "" : node1[prefix + "K_23"].InnerText;
                            Sprzedaz.K_24[i] = node1[prefix + "K_24"] == null ? "" : node1[prefix + "K_24"].InnerText;
                            Sprzedaz.K_25[i] = node1[prefix + "K_25"] == null ? "" : node1[prefix + "K_25"].InnerText;
                            Sprzedaz.K_26[i] = node1[prefix + "K_26"] == null ? "" : node1[prefix + "K_26"].InnerText;
                            Sprzedaz.K_27[i] = node1[prefix + "K_27"] == null ? "" : node1[prefix + "K_27"].InnerText;
                            Sprzedaz.K_28[i] = node1[prefix + "K_28"] == null ? "" : node1[prefix + "K_28"].InnerText;
                            Sprzedaz.K_29[i] = node1[prefix + "K_29"] == null ? "" : node1[prefix + "K_29"].InnerText;
                            Sprzedaz.K_30[i] = node1[prefix + "K_30"] == null ? "" : node1[prefix + "K_30"].InnerText;
                            Sprzedaz.K_31[i] = node1[prefix + "K_31"] == null ? "" : node1[prefix + "K_31"].InnerText;
                            Sprzedaz.K_32[i] = node1[prefix + "K_32"] == null ? "" : node1[prefix + "K_32"].InnerText;
                            Sprzedaz.K_33[i] = node1[prefix + "K_33"] == null ? "" : node1[prefix + "K_33"].InnerText;
                            Sprzedaz.K_34[i] = node1[prefix + "K_34"] == null ? "" : node1[prefix + "K_34"].InnerText;
                            Sprzedaz.K_35[i] = node1[prefix + "K_35"] == null ? "" : node1[prefix + "K_35"].InnerText;
                            Sprzedaz.K_36[i] = node1[prefix + "K_36"] == null ? "" : node1[prefix + "K_36"].InnerText;
                            Sprzedaz.K_37[i] = node1[prefix + "K_37"] == null ? "" : node1[prefix + "K_37"].InnerText;
                            Sprzedaz.K_38[i] = node1[prefix + "K_38"] == null ? "" : node1[prefix + "K_38"].InnerText;
                            Sprzedaz.K_39[i] = node1[prefix + "K_39"] == null ? "" : node1[prefix + "K_39"].InnerText;
                            i++;
                        }

                        i = 0;
                        // The counter is reset again so that the purchase arrays are filled from
                        // index 0.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:ZakupWiersz", nsmgr))
                        {
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }

                            Zakup.LpZakupu[i] = node1[prefix + "LpZakupu"] == null ? "" : node1[prefix + "LpZakupu"].InnerText;
                            Zakup.NrDostawcy[i] = node1[prefix + "NrDostawcy"] == null ? "" : node1[prefix + "NrDostawcy"].InnerText;
                            Zakup.NazwaDostawcy[i] = node1[prefix + "NazwaDostawcy"] == null ? "" : node1[prefix + "NazwaDostawcy"].InnerText;
                            Zakup.AdresDostawcy[i] = node1[prefix + "AdresDostawcy"] == null ? "" : node1[prefix + "AdresDostawcy"].InnerText;
                            Zakup.DowodZakupu[i] = node1[prefix + "DowodZakupu"] == null ? "" : node1[prefix + "DowodZakupu"].InnerText;
                            Zakup.DataZakupu[i] = node1[prefix + "DataZakupu"] == null ? "" : node1[prefix + "DataZakupu"].InnerText;
                            Zakup.DataWplywu[i] = node1[prefix + "DataWplywu"] == null ? "" : node1[prefix + "DataWplywu"].InnerText;
                            Zakup.K_43[i] = node1[prefix + "K_43"] == null ? "" : node1[prefix + "K_43"].InnerText;
                            Zakup.K_44[i] = node1[prefix + "K_44"] == null ? "" : node1[prefix + "K_44"].InnerText;
                            Zakup.K_45[i] = node1[prefix + "K_45"] == null ? "" : node1[prefix + "K_45"].InnerText;
                            Zakup.K_46[i] = node1[prefix + "K_46"] == null ? "" : node1[prefix + "K_46"].InnerText;
                            Zakup.K_47[i] = node1[prefix + "K_47"] == null ? "" : node1[prefix + "K_47"].InnerText;
                            Zakup.K_48[i] = node1[prefix + "K_48"] == null ? "" : node1[prefix + "K_48"].InnerText;
                            Zakup.K_49[i] = node1[prefix + "K_49"] == null ? "" : node1[prefix + "K_49"].InnerText;
                            Zakup.K_50[i] = node1[prefix + "K_50"] == null ? "" : node1[prefix + "K_50"].InnerText;
                            i++;
                        }

                        // The dialog, save order and grid selection repeat the first JPK_VAT
                        // block.
                        DelegatImportZXml delegatImportZXml = new DelegatImportZXml(PobierzDaneDoImportuXML);
                        int MiesiacBiezacy = System.DateTime.Now.Month;
                        string Miesiac = "";
                        if (MiesiacBiezacy == 1) Miesiac = "I";
                        if (MiesiacBiezacy == 2) Miesiac = "II";
                        if (MiesiacBiezacy == 3) Miesiac = "III";
                        if (MiesiacBiezacy == 4) Miesiac = "IV";
                        if (MiesiacBiezacy == 5) Miesiac = "V";
                        if (MiesiacBiezacy == 6) Miesiac = "VI";
                        if (MiesiacBiezacy == 7) Miesiac = "VII";
                        if (MiesiacBiezacy == 8) Miesiac = "VIII";
                        if (MiesiacBiezacy == 9) Miesiac = "IX";
                        if (MiesiacBiezacy == 10) Miesiac = "X";
                        if (MiesiacBiezacy == 11) Miesiac = "XI";
                        if (MiesiacBiezacy == 12) Miesiac = "XII";
                        string UstawienieNadawca = "";
                        string UstawienieOdbiorca = "";

                        UstawienieNadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                        UstawienieOdbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

                        frm_DaneDoImportuZXML f = new frm_DaneDoImportuZXML(delegatImportZXml, UstawienieNadawca, UstawienieOdbiorca, System.DateTime.Now.Year.ToString(), Miesiac);
                        DialogResult result = f.ShowDialog();
                        if (result == DialogResult.Cancel)
                        {
                            { return; }
                        }

                        string GuidId = "";
                        // The header is written before the id lookup, which reads the newest
                        // tbl_Naglowek row.
                        dodajNaglowek(Convert.ToInt32(tp_TypJPK));

                        GuidId = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");

                        dodajPodmiot(GuidId);
                        // Sales and purchases are stored with the counts taken before parsing.
                        dodajSprzedaz(GuidId, tp_LiczbaSprzedWierszy);
                        dodajZakup(GuidId, tp_LiczbaZakupWierszy);



                        OdswiezWierszGrida(0, "odswiez", "");
                        gridEXLista.SelectedItems.Clear();
                        foreach (GridEXRow row in gridEXLista.GetRows())
                        {
                            if (row.Cells["Id"].Text == GuidId)
                            {
                                gridEXLista.SelectedItems.Add(row.Cells["Id"].Row.Position);
                                row.Cells["Id"].Row.IsChecked = true;
                            }
                        }
                    }
                    #endregion
                }

                // JPK_FA branch, with two blocks selected by the exact namespace URI of the root
                // element. The second block also reads order rows and a per-invoice currency code.
                if (tp_TypJPK == TypyJPK.JPK_FA)
                {

                    #region JPK_FA

                    // Detection here compares DocumentElement.NamespaceURI exactly, so the root
                    // element itself must be in this namespace. A matching string elsewhere in the
                    // markup is not enough, unlike the V7 and JPK_VAT checks.
                    if (xdoc.DocumentElement.NamespaceURI == "http://jpk.mf.gov.pl/wzor/2019/03/21/03211/")
                    {
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
                        // 'a' is bound to the root's own namespace URI, which equals the string
                        // tested above.
                        nsmgr.AddNamespace("a", xdoc.DocumentElement.NamespaceURI);

                        XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(xdoc.NameTable);
                        // All entity fields in this branch, address included, are read through
                        // etd.
                        nsmgr2.AddNamespace("etd", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2018/08/24/eD/DefinicjeTypy/");

                        // There are three independent counts: Faktura, StawkiPodatku and
                        // FakturaWiersz. Lines are not grouped under their invoices here; each
                        // list is filled in document order and saved with its own count.
                        int tp_LiczbaFaktur = xdoc.DocumentElement.SelectNodes("//a:Faktura", nsmgr).Count;
                        int tp_LiczbaStawek = xdoc.DocumentElement.SelectNodes("//a:StawkiPodatku", nsmgr).Count;
                        int tp_LiczbaWierszy = xdoc.DocumentElement.SelectNodes("//a:FakturaWiersz", nsmgr).Count;

                        // The holders are built with the counts before the loops write into the
                        // Faktura, FakturaWiersz and StawkiPodatku arrays.
                        Faktura faktura = new Faktura(tp_LiczbaFaktur);
                        FakturaWiersz fakturaWiersz = new FakturaWiersz(tp_LiczbaWierszy);
                        StawkiPodatku StawkiPodatku = new StawkiPodatku(tp_LiczbaStawek);

                        if (xdoc.DocumentElement.NamespaceURI != "http://jpk.mf.gov.pl/wzor/2019/03/21/03211/")
                        {
                            MessageBox.Show("Wczytywany plik nie jest zgodny ze strukturą JPK_FA .", "Wczytywanie z xml", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // Header fields follow the first-match-or-empty pattern, with the period
                        // taken from DataOd and DataDo.
                        Naglowek.KodFormularza = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr)[0].InnerText;
                        Naglowek.WariantFormularza = xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr)[0].InnerText;
                        Naglowek.CelZlozenia = xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr)[0].InnerText;
                        Naglowek.DataWytworzeniaJPK = xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr)[0].InnerText;
                        Naglowek.DataOd = xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr)[0].InnerText;
                        Naglowek.DataDo = xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr)[0].InnerText;
                        Naglowek.DomyslnyKodWaluty = xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr)[0].InnerText;
                        Naglowek.KodUrzedu = xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr)[0].InnerText;
                        Naglowek.Sciezka = fdlg.FileName;
                        // Entity fields, address included, are looked up through etd. Email is set
                        // to an empty string at the end.
                        Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2)[0].InnerText;
                        Podmiot.PelnaNazwa = xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2)[0].InnerText;
                        Podmiot.REGON = xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2)[0].InnerText;
                        Podmiot.KodKraju = xdoc.DocumentElement.SelectNodes("//etd:KodKraju", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:KodKraju", nsmgr2)[0].InnerText;
                        Podmiot.Wojewodztwo = xdoc.DocumentElement.SelectNodes("//etd:Wojewodztwo", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Wojewodztwo", nsmgr2)[0].InnerText;
                        Podmiot.Powiat = xdoc.DocumentElement.SelectNodes("//etd:Powiat", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Powiat", nsmgr2)[0].InnerText;
                        Podmiot.Gmina = xdoc.DocumentElement.SelectNodes("//etd:Gmina", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Gmina", nsmgr2)[0].InnerText;
                        Podmiot.Ulica = xdoc.DocumentElement.SelectNodes("//etd:Ulica", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Ulica", nsmgr2)[0].InnerText;
                        Podmiot.NrDomu = xdoc.DocumentElement.SelectNodes("//etd:NrDomu", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NrDomu", nsmgr2)[0].InnerText;
                        Podmiot.Miejscowosc = xdoc.DocumentElement.SelectNodes("//etd:Miejscowosc", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Miejscowosc", nsmgr2)[0].InnerText;
                        Podmiot.KodPocztowy = xdoc.DocumentElement.SelectNodes("//etd:KodPocztowy", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:KodPocztowy", nsmgr2)[0].InnerText;
                        Podmiot.Poczta = xdoc.DocumentElement.SelectNodes("//etd:Poczta", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Poczta", nsmgr2)[0].InnerText;
                        Podmiot.Email = "";

                        // i indexes the Faktura arrays, and each Faktura element fills one index
                        // in document order.
                        int i = 0;
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:Faktura", nsmgr))
                        {
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }
                            // Every invoice field is stored as text, empty when missing. No field
                            // in this loop is converted to a flag or a number, so each value is
                            // kept exactly as it appears in the file.
                            Faktura.P_1[i] = node1[prefix + "P_1"] == null ? "" : node1[prefix + "P_1"].InnerText;
                            Faktura.P_2A[i] = node1[prefix + "P_2A"] == null ? "" : node1[prefix + "P_2A"].InnerText;
                            Faktura.P_3A[i] = node1[prefix + "P_3A"] == null ? "" : node1[prefix + "P_3A"].InnerText;
                            Faktura.P_3B[i] = node1[prefix + "P_3B"] == null ? "" : node1[prefix + "P_3B"].InnerText;
                            Faktura.P_3C[i] = node1[prefix + "P_3C"] == null ? "" : node1[prefix + "P_3C"].InnerText;
                            Faktura.P_3D[i] = node1[prefix + "P_3D"] == null ? "" : node1[prefix + "P_3D"].InnerText;
                            Faktura.P_4A[i] = node1[prefix + "P_4A"] == null ? "" : node1[prefix + "P_4A"].InnerText;
                            Faktura.P_4B[i] = node1[prefix + "P_4B"] == null ? "" : node1[prefix + "P_4B"].InnerText;
                            Faktura.P_5A[i] = node1[prefix + "P_5A"] == null ? "" : node1[prefix + "P_5A"].InnerText;
                            Faktura.P_5B[i] = node1[prefix + "P_5B"] == null ? "" : node1[prefix + "P_5B"].InnerText;
                            Faktura.P_6[i] = node1[prefix + "P_6"] == null ? "" : node1[prefix + "P_6"].InnerText;
                            Faktura.P_13_1[i] = node1[prefix + "P_13_1"] == null ? "" : node1[prefix + "P_13_1"].InnerText;
                            Faktura.P_14_1[i] = node1[prefix + "P_14_1"] == null ? "" : node1[prefix + "P_14_1"].InnerText;
                            Faktura.P_13_2[i] = node1[prefix + "P_13_2"] == null ? "" : node1[prefix + "P_13_2"].InnerText;
                            Faktura.P_14_2[i] = node1[prefix + "P_14_2"] == null ? "" : node1[prefix + "P_14_2"].InnerText;
                            Faktura.P_13_3[i] = node1[prefix + "P_13_3"] == null ? "" : node1[prefix + "P_13_3"].InnerText;
                            Faktura.P_14_3[i] = node1[prefix + "P_14_3"] == null ? "" : node1[prefix + "P_14_3"].InnerText;
                            Faktura.P_13_4[i] = node1[prefix + "P_13_4"] == null ? "" : node1[prefix + "P_13_4"].InnerText;
                            Faktura.P_14_4[i] = node1[prefix + "P_14_4"] == null ? "" : node1[prefix + "P_14_4"].InnerText;
                            Faktura.P_13_5[i] = node1[prefix + "P_13_5"] == null ? "" : node1[prefix + "P_13_5"].InnerText;
                            Faktura.P_14_5[i] = node1[prefix + "P_14_5"] == null ? "" : node1[prefix + "P_14_5"].InnerText;
                            Faktura.P_13_6[i] = node1[prefix + "P_13_6"] == null ? "" : node1[prefix + "P_13_6"].InnerText;
                            Faktura.P_13_7[i] = node1[prefix + "P_13_7"] == null ? "" : node1[prefix + "P_13_7"].InnerText;
                            Faktura.P_15[i] = node1[prefix + "P_15"] == null ? "" : node1[prefix + "P_15"].InnerText;
                            Faktura.P_16[i] = node1[prefix + "P_16"] == null ? "" : node1[prefix + "P_16"].InnerText;
                            Faktura.P_17[i] = node1[prefix + "P_17"] == null ? "" : node1[prefix + "P_17"].InnerText;
                            Faktura.P_18[i] = node1[prefix + "P_18"] == null ? "" : node1[prefix + "P_18"].InnerText;
                            Faktura.P_19[i] = node1[prefix + "P_19"] == null ? "" : node1[prefix + "P_19"].InnerText;
                            Faktura.P_19A[i] = node1[prefix + "P_19A"] == null ? "" : node1[prefix + "P_19A"].InnerText;
                            Faktura.P_19B[i] = node1[prefix + "P_19B"] == null ? "" : node1[prefix + "P_19B"].InnerText;
                            Faktura.P_19C[i] = node1[prefix + "P_19C"] == null ? "" : node1[prefix + "P_19C"].InnerText;
                            Faktura.P_20[i] = node1[prefix + "P_20"] == null ? "" : node1[prefix + "P_20"].InnerText;
                            Faktura.P_20A[i] = node1[prefix + "P_20A"] == null ? "" : node1[prefix + "P_20A"].InnerText;
                            Faktura.P_20B[i] = node1[prefix + "P_20B"] == null ? "" : node1[prefix + "P_20B"].InnerText;
                            Faktura.P_21[i] = node1[prefix + "P_21"] == null ? "" : node1[prefix + "P_21"].InnerText;
                            Faktura.P_21A[i] = node1[prefix + "P_21A"] == null ? "" : node1[prefix + "P_21A"].InnerText;
                            Faktura.P_21B[i] = node1[prefix + "P_21B"] == null ? "" : node1[prefix + "P_21B"].InnerText;
                            Faktura.P_21C[i] = node1[prefix + "P_21C"] == null ? "" : node1[prefix + "P_21C"].InnerText;
                            Faktura.P_22A[i] = node1[prefix + "P_22A"] == null ? "" : node1[prefix + "P_22A"].InnerText;
                            Faktura.P_22B[i] = node1[prefix + "P_22B"] == null ? "" : node1[prefix + "P_22B"].InnerText;
                            Faktura.P_22C[i] = node1[prefix + "P_22C"] == null ? "" : node1[prefix + "P_22C"].InnerText;
                            Faktura.P_23[i] = node1[prefix + "P_23"] == null ? "" : node1[prefix + "P_23"].InnerText;
                            // The P_106E fields and everything after them use the same prefix rule
                            // and the same empty-string default.
                            Faktura.P_106E_2[i] = node1[prefix + "P_106E_2"] == null ? "" : node1[prefix + "P_106E_2"].InnerText;
                            Faktura.P_106E_3[i] = node1[prefix + "P_106E_3"] == null ? "" : node1[prefix + "P_106E_3"].InnerText;
                            Faktura.P_106E_3A[i] = node1[prefix + "P_106E_3A"] == null ? "" : node1[prefix + "P_106E_3A"].InnerText;
                            // The invoice-kind, correction and advance-payment fields are copied
                            // as text, with no check of how they relate to each other.
                            Faktura.RodzajFaktury[i] = node1[prefix + "RodzajFaktury"] == null ? "" : node1[prefix + "RodzajFaktury"].InnerText;
                            Faktura.PrzyczynaKorekty[i] = node1[prefix + "PrzyczynaKorekty"] == null ? "" : node1[prefix + "PrzyczynaKorekty"].InnerText;
                            Faktura.NrFaKorygowanej[i] = node1[prefix + "NrFaKorygowanej"] == null ? "" : node1[prefix + "NrFaKorygowanej"].InnerText;
                            Faktura.OkresFaKorygowanej[i] = node1[prefix + "OkresFaKorygowanej"] == null ? "" : node1[prefix + "OkresFaKorygowanej"].InnerText;
                            Faktura.ZalZaplata[i] = node1[prefix + "ZalZaplata"] == null ? "" : node1[prefix + "ZalZaplata"].InnerText;
                            Faktura.ZalPodatek[i] = node1[prefix + "ZalPodatek"] == null ? "" : node1[prefix + "ZalPodatek"].InnerText;
                            // P_18A, P_22 and the P_14_nW fields are read after the correction
                            // fields; the order of assignment does not affect the stored values.
                            Faktura.P_18A[i] = node1[prefix + "P_18A"] == null ? "" : node1[prefix + "P_18A"].InnerText;
                            Faktura.P_22[i] = node1[prefix + "P_22"] == null ? "" : node1[prefix + "P_22"].InnerText;
                            Faktura.P_14_1W[i] = node1[prefix + "P_14_1W"] == null ? "" : node1[prefix + "P_14_1W"].InnerText;
                            Faktura.P_14_2W[i] = node1[prefix + "P_14_2W"] == null ? "" : node1[prefix + "P_14_2W"].InnerText;
                            Faktura.P_14_3W[i] = node1[prefix + "P_14_3W"] == null ? "" : node1[prefix + "P_14_3W"].InnerText;
                            Faktura.P_14_4W[i] = node1[prefix + "P_14_4W"] == null ? "" : node1[prefix + "P_14_4W"].InnerText;
                            Faktura.NrFaZaliczkowej[i] = node1[prefix + "NrFaZaliczkowej"] == null ? "" : node1[prefix + "NrFaZaliczkowej"].InnerText;
                            i++;
                        }


                        i = 0;
                        // Invoice lines fill FakturaWiersz by index in document order. Each line
                        // is read on its own, and nothing here ties it to the Faktura entry above
                        // it.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:FakturaWiersz", nsmgr))
                        {
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }
                            // Line fields P_2B to P_12 are stored as text, empty when missing.
                            FakturaWiersz.P_2B[i] = node1[prefix + "P_2B"] == null ? "" : node1[prefix + "P_2B"].InnerText;
                            FakturaWiersz.P_7[i] = node1[prefix + "P_7"] == null ? "" : node1[prefix + "P_7"].InnerText;
                            FakturaWiersz.P_8A[i] = node1[prefix + "P_8A"] == null ? "" : node1[prefix + "P_8A"].InnerText;
                            FakturaWiersz.P_8B[i] = node1[prefix + "P_8B"] == null ? "" : node1[prefix + "P_8B"].InnerText;
                            FakturaWiersz.P_9A[i] = node1[prefix + "P_9A"] == null ? "" : node1[prefix + "P_9A"].InnerText;
                            FakturaWiersz.P_9B[i] = node1[prefix + "P_9B"] == null ? "" : node1[prefix + "P_9B"].InnerText;
                            FakturaWiersz.P_10[i] = node1[prefix + "P_10"] == null ? "" : node1[prefix + "P_10"].InnerText;
                            FakturaWiersz.P_11[i] = node1[prefix + "P_11"] == null ? "" : node1[prefix + "P_11"].InnerText;
                            FakturaWiersz.P_11A[i] = node1[prefix + "P_11A"] == null ? "" : node1[prefix + "P_11A"].InnerText;
                            FakturaWiersz.P_12[i] = node1[prefix + "P_12"] == null ? "" : node1[prefix + "P_12"].InnerText;
                            i++;
                        }


                        i = 0;
                        // Every StawkiPodatku occurrence fills its own index, and Stawka1 to
                        // Stawka5 are copied as text.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:StawkiPodatku", nsmgr))
                        {
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }
                            StawkiPodatku.Stawka1[i] = node1[prefix + "Stawka1"] == null ? "" : node1[prefix + "Stawka1"].InnerText;
                            StawkiPodatku.Stawka2[i] = node1[prefix + "Stawka2"] == null ? "" : node1[prefix + "Stawka2"].InnerText;
                            StawkiPodatku.Stawka3[i] = node1[prefix + "Stawka3"] == null ? "" : node1[prefix + "Stawka3"].InnerText;
                            StawkiPodatku.Stawka4[i] = node1[prefix + "Stawka4"] == null ? "" : node1[prefix + "Stawka4"].InnerText;
                            StawkiPodatku.Stawka5[i] = node1[prefix + "Stawka5"] == null ? "" : node1[prefix + "Stawka5"].InnerText;
                            i++;
                        }

                        // The dialog, header save and grid selection match the other branches.
                        DelegatImportZXml delegatImportZXml = new DelegatImportZXml(PobierzDaneDoImportuXML);
                        int MiesiacBiezacy = System.DateTime.Now.Month;
                        string Miesiac = "";
                        if (MiesiacBiezacy == 1) Miesiac = "I";
                        if (MiesiacBiezacy == 2) Miesiac = "II";
                        if (MiesiacBiezacy == 3) Miesiac = "III";
                        if (MiesiacBiezacy == 4) Miesiac = "IV";
                        if (MiesiacBiezacy == 5) Miesiac = "V";
                        if (MiesiacBiezacy == 6) Miesiac = "VI";
                        if (MiesiacBiezacy == 7) Miesiac = "VII";
                        if (MiesiacBiezacy == 8) Miesiac = "VIII";
                        if (MiesiacBiezacy == 9) Miesiac = "IX";
                        if (MiesiacBiezacy == 10) Miesiac = "X";
                        if (MiesiacBiezacy == 11) Miesiac = "XI";
                        if (MiesiacBiezacy == 12) Miesiac = "XII";
                        string UstawienieNadawca = "";
                        string UstawienieOdbiorca = "";


                        UstawienieNadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                        UstawienieOdbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

                        frm_DaneDoImportuZXML f = new frm_DaneDoImportuZXML(delegatImportZXml, UstawienieNadawca, UstawienieOdbiorca, System.DateTime.Now.Year.ToString(), Miesiac);
                        DialogResult result = f.ShowDialog();
                        if (result == DialogResult.Cancel)
                        {
                            { return; }
                        }

                        string GuidId = "";
                        dodajNaglowek(Convert.ToInt32(tp_TypJPK));

                        GuidId = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");

                        dodajPodmiot(GuidId);
                        // Invoices, lines and rates are saved after the entity, each with the
                        // count taken before parsing.
                        dodajFaktura(GuidId, tp_LiczbaFaktur);
                        DodajFakturaWiersz(GuidId, tp_LiczbaWierszy);
                        DodajStawkiPodatku(GuidId, tp_LiczbaStawek);



                        OdswiezWierszGrida(0, "odswiez", "");
                        gridEXLista.SelectedItems.Clear();
                        foreach (GridEXRow row in gridEXLista.GetRows())
                        {
                            if (row.Cells["Id"].Text == GuidId)
                            {
                                gridEXLista.SelectedItems.Add(row.Cells["Id"].Row.Position);
                                row.Cells["Id"].Row.IsChecked = true;
                            }
                        }
                    }

                    //JPK_FA (3)
                    if (xdoc.DocumentElement.NamespaceURI == "http://jpk.mf.gov.pl/wzor/2019/09/27/09271/")
                    {
                        // The JPK_FA (3) block repeats the previous block for this root namespace.
                        // It also reads ZamowienieWiersz rows, saved by DodajZamowienie, and the
                        // invoice loop additionally reads KodWaluty.
                        XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
                        nsmgr.AddNamespace("a", xdoc.DocumentElement.NamespaceURI);

                        XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(xdoc.NameTable);
                        nsmgr2.AddNamespace("etd", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2018/08/24/eD/DefinicjeTypy/");

                        int tp_LiczbaFaktur = xdoc.DocumentElement.SelectNodes("//a:Faktura", nsmgr).Count;
                        int tp_LiczbaStawek = xdoc.DocumentElement.SelectNodes("//a:StawkiPodatku", nsmgr).Count;
                        int tp_LiczbaWierszy = xdoc.DocumentElement.SelectNodes("//a:FakturaWiersz", nsmgr).Count;
                        // Order rows are counted across the whole document, regardless of which
                        // element they sit under.
                        int tp_LiczbaZamowien = xdoc.DocumentElement.SelectNodes("//a:ZamowienieWiersz", nsmgr).Count;

                        Faktura faktura = new Faktura(tp_LiczbaFaktur);
                        FakturaWiersz fakturaWiersz = new FakturaWiersz(tp_LiczbaWierszy);
                        StawkiPodatku StawkiPodatku = new StawkiPodatku(tp_LiczbaStawek);
                        // The Zamowienie holder is built with the order count and filled by the
                        // last loop of this block.
                        Zamowienie Zamowienie = new Zamowienie(tp_LiczbaZamowien);

                        // This check repeats the outer condition with this block's namespace and
                        // its own message text.
                        if (xdoc.DocumentElement.NamespaceURI != "http://jpk.mf.gov.pl/wzor/2019/09/27/09271/")
                        {
                            MessageBox.Show("Wczytywany plik nie jest zgodny ze strukturą JPK_FA(3) .", "Wczytywanie z xml", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        Naglowek.KodFormularza = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr)[0].InnerText;
                        Naglowek.WariantFormularza = xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr)[0].InnerText;
                        Naglowek.CelZlozenia = xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr)[0].InnerText;
                        Naglowek.DataWytworzeniaJPK = xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr)[0].InnerText;
                        Naglowek.DataOd = xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr)[0].InnerText;
                        Naglowek.DataDo = xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr)[0].InnerText;
                        Naglowek.DomyslnyKodWaluty = xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr)[0].InnerText;
                        Naglowek.KodUrzedu = xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr)[0].InnerText;
                        Naglowek.Sciezka = fdlg.FileName;
                        // As in the previous block, the identification and address fields come
                        // through etd and Email is cleared.
                        Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2)[0].InnerText;
                        Podmiot.PelnaNazwa = xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2)[0].InnerText;
                        Podmiot.REGON = xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2)[0].InnerText;
                        Podmiot.KodKraju = xdoc.DocumentElement.SelectNodes("//etd:KodKraju", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:KodKraju", nsmgr2)[0].InnerText;
                        Podmiot.Wojewodztwo = xdoc.DocumentElement.SelectNodes("//etd:Wojewodztwo", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Wojewodztwo", nsmgr2)[0].InnerText;
                        Podmiot.Powiat = xdoc.DocumentElement.SelectNodes("//etd:Powiat", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Powiat", nsmgr2)[0].InnerText;
                        Podmiot.Gmina = xdoc.DocumentElement.SelectNodes("//etd:Gmina", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Gmina", nsmgr2)[0].InnerText;
                        Podmiot.Ulica = xdoc.DocumentElement.SelectNodes("//etd:Ulica", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Ulica", nsmgr2)[0].InnerText;
                        Podmiot.NrDomu = xdoc.DocumentElement.SelectNodes("//etd:NrDomu", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NrDomu", nsmgr2)[0].InnerText;
                        Podmiot.Miejscowosc = xdoc.DocumentElement.SelectNodes("//etd:Miejscowosc", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Miejscowosc", nsmgr2)[0].InnerText;
                        Podmiot.KodPocztowy = xdoc.DocumentElement.SelectNodes("//etd:KodPocztowy", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:KodPocztowy", nsmgr2)[0].InnerText;
                        Podmiot.Poczta = xdoc.DocumentElement.SelectNodes("//etd:Poczta", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Poczta", nsmgr2)[0].InnerText;
                        Podmiot.Email = "";

                        int i = 0;
                        // The invoice loop fills the Faktura arrays by index in document order.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:Faktura", nsmgr))
                        {
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }
                            Faktura.P_1[i] = node1[prefix + "P_1"] == null ? "" : node1[prefix + "P_1"].InnerText;
                            Faktura.P_2A[i] = node1[prefix + "P_2A"] == null ? "" : node1[prefix + "P_2A"].InnerText;
                            Faktura.P_3A[i] = node1[prefix + "P_3A"] == null ? "" : node1[prefix + "P_3A"].InnerText;
                            Faktura.P_3B[i] = node1[prefix + "P_3B"] == null ? "" : node1[prefix + "P_3B"].InnerText;
                            Faktura.P_3C[i] = node1[prefix + "P_3C"] == null ? "" : node1[prefix + "P_3C"].InnerText;
                            Faktura.P_3D[i] = node1[prefix + "P_3D"] == null ? "" : node1[prefix + "P_3D"].InnerText;
                            Faktura.P_4A[i] = node1[prefix + "P_4A"] == null ? "" : node1[prefix + "P_4A"].InnerText;
                            Faktura.P_4B[i] = node1[prefix + "P_4B"] == null ? "" : node1[prefix + "P_4B"].InnerText;
                            Faktura.P_5A[i] = node1[prefix + "P_5A"] == null ? "" : node1[prefix + "P_5A"].InnerText;
                            Faktura.P_5B[i] = node1[prefix + "P_5B"] == null ? "" : node1[prefix + "P_5B"].InnerText;
                            Faktura.P_6[i] = node1[prefix + "P_6"] == null ? "" : node1[prefix + "P_6"].InnerText;
                            Faktura.P_13_1[i] = node1[prefix + "P_13_1"] == null ? "" : node1[prefix + "P_13_1"].InnerText;
                            Faktura.P_14_1[i] = node1[prefix + "P_14_1"] == null ? "" : node1[prefix + "P_14_1"].InnerText;
                            // The same fields as in the previous block are read, plus KodWaluty,
                            // in an order that places each P_14_nW next to its pair.
                            Faktura.P_14_1W[i] = node1[prefix + "P_14_1W"] == null ? "" : node1[prefix + "P_14_1W"].InnerText;
                            Faktura.P_13_2[i] = node1[prefix + "P_13_2"] == null ? "" : node1[prefix + "P_13_2"].InnerText;
                            Faktura.P_14_2[i] = node1[prefix + "P_14_2"] == null ? "" : node1[prefix + "P_14_2"].InnerText;
                            Faktura.P_14_2W[i] = node1[prefix + "P_14_2W"] == null ? "" : node1[prefix + "P_14_2W"].InnerText;
                            Faktura.P_13_3[i] = node1[prefix + "P_13_3"] == null ? "" : node1[prefix + "P_13_3"].InnerText;
                            Faktura.P_14_3[i] = node1[prefix + "P_14_3"] == null ? "" : node1[prefix + "P_14_3"].InnerText;
                            Faktura.P_14_3W[i] = node1[prefix + "P_14_3W"] == null ? "" : node1[prefix + "P_14_3W"].InnerText;
                            Faktura.P_13_4[i] = node1[prefix + "P_13_4"] == null ? "" : node1[prefix + "P_13_4"].InnerText;
                            Faktura.P_14_4[i] = node1[prefix + "P_14_4"] == null ? "" : node1[prefix + "P_14_4"].InnerText;
                            Faktura.P_14_4W[i] = node1[prefix + "P_14_4W"] == null ? "" : node1[prefix + "P_14_4W"].InnerText;
                            Faktura.P_13_5[i] = node1[prefix + "P_13_5"] == null ? "" : node1[prefix + "P_13_5"].InnerText;
                            Faktura.P_14_5[i] = node1[prefix + "P_14_5"] == null ? "" : node1[prefix + "P_14_5"].InnerText;
                            Faktura.P_13_6[i] = node1[prefix + "P_13_6"] == null ? "" : node1[prefix + "P_13_6"].InnerText;
                            Faktura.P_13_7[i] = node1[prefix + "P_13_7"] == null ? "" : node1[prefix + "P_13_7"].InnerText;
                            Faktura.P_15[i] = node1[prefix + "P_15"] == null ? "" : node1[prefix + "P_15"].InnerText;
                            Faktura.P_16[i] = node1[prefix + "P_16"] == null ? "" : node1[prefix + "P_16"].InnerText;
                            Faktura.P_17[i] = node1[prefix + "P_17"] == null ? "" : node1[prefix + "P_17"].InnerText;
                            Faktura.P_18[i] = node1[prefix + "P_18"] == null ? "" : node1[prefix + "P_18"].InnerText;
                            Faktura.P_18A[i] = node1[prefix + "P_18A"] == null ? "" : node1[prefix + "P_18A"].InnerText;
                            Faktura.P_19[i] = node1[prefix + "P_19"] == null ? "" : node1[prefix + "P_19"].InnerText;
                            Faktura.P_19A[i] = node1[prefix + "P_19A"] == null ? "" : node1[prefix + "P_19A"].InnerText;
                            Faktura.P_19B[i] = node1[prefix + "P_19B"] == null ? "" : node1[prefix + "P_19B"].InnerText;
                            Faktura.P_19C[i] = node1[prefix + "P_19C"] == null ? "" : node1[prefix + "P_19C"].InnerText;
                            Faktura.P_20[i] = node1[prefix + "P_20"] == null ? "" : node1[prefix + "P_20"].InnerText;
                            Faktura.P_20A[i] = node1[prefix + "P_20A"] == null ? "" : node1[prefix + "P_20A"].InnerText;
                            Faktura.P_20B[i] = node1[prefix + "P_20B"] == null ? "" : node1[prefix + "P_20B"].InnerText;
                            Faktura.P_21[i] = node1[prefix + "P_21"] == null ? "" : node1[prefix + "P_21"].InnerText;
                            Faktura.P_21A[i] = node1[prefix + "P_21A"] == null ? "" : node1[prefix + "P_21A"].InnerText;
                            Faktura.P_21B[i] = node1[prefix + "P_21B"] == null ? "" : node1[prefix + "P_21B"].InnerText;
                            Faktura.P_21C[i] = node1[prefix + "P_21C"] == null ? "" : node1[prefix + "P_21C"].InnerText;
                            Faktura.P_22[i] = node1[prefix + "P_22"] == null ? "" : node1[prefix + "P_22"].InnerText;
                            Faktura.P_22A[i] = node1[prefix + "P_22A"] == null ? "" : node1[prefix + "P_22A"].InnerText;
                            Faktura.P_22B[i] = node1[prefix + "P_22B"] == null ? "" : node1[prefix + "P_22B"].InnerText;
                            Faktura.P_22C[i] = node1[prefix + "P_22C"] == null ? "" : node1[prefix + "P_22C"].InnerText;
                            Faktura.P_23[i] = node1[prefix + "P_23"] == null ? "" : node1[prefix + "P_23"].InnerText;
                            Faktura.P_106E_2[i] = node1[prefix + "P_106E_2"] == null ? "" : node1[prefix + "P_106E_2"].InnerText;
                            Faktura.P_106E_3[i] = node1[prefix + "P_106E_3"] == null ? "" : node1[prefix + "P_106E_3"].InnerText;
                            Faktura.P_106E_3A[i] = node1[prefix + "P_106E_3A"] == null ? "" : node1[prefix + "P_106E_3A"].InnerText;
                            Faktura.RodzajFaktury[i] = node1[prefix + "RodzajFaktury"] == null ? "" : node1[prefix + "RodzajFaktury"].InnerText;
                            Faktura.PrzyczynaKorekty[i] = node1[prefix + "PrzyczynaKorekty"] == null ? "" : node1[prefix + "PrzyczynaKorekty"].InnerText;
                            Faktura.NrFaKorygowanej[i] = node1[prefix + "NrFaKorygowanej"] == null ? "" : node1[prefix + "NrFaKorygowanej"].InnerText;
                            Faktura.OkresFaKorygowanej[i] = node1[prefix + "OkresFaKorygowanej"] == null ? "" : node1[prefix + "OkresFaKorygowanej"].InnerText;
                            Faktura.NrFaZaliczkowej[i] = node1[prefix + "NrFaZaliczkowej"] == null ? "" : node1[prefix + "NrFaZaliczkowej"].InnerText;
                            // KodWaluty is read per invoice in this block only; the previous block
                            // keeps just the header's DomyslnyKodWaluty.
                            Faktura.KodWaluty[i] = node1[prefix + "KodWaluty"] == null ? "" : node1[prefix + "KodWaluty"].InnerText;
                            Faktura.ZalZaplata[i] = node1[prefix + "ZalZaplata"] == null ? "" : node1[prefix + "ZalZaplata"].InnerText;
                            Faktura.ZalPodatek[i] = node1[prefix + "ZalPodatek"] == null ? "" : node1[prefix + "ZalPodatek"].InnerText;
                            i++;
                        }


                        i = 0;
                        // Invoice lines and rates are read exactly as in the previous block.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:FakturaWiersz", nsmgr))
                        {
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }
                            FakturaWiersz.P_2B[i] = node1[prefix + "P_2B"] == null ? "" : node1[prefix + "P_2B"].InnerText;
                            FakturaWiersz.P_7[i] = node1[prefix + "P_7"] == null ? "" : node1[prefix + "P_7"].InnerText;
                            FakturaWiersz.P_8A[i] = node1[prefix + "P_8A"] == null ? "" : node1[prefix + "P_8A"].InnerText;
                            FakturaWiersz.P_8B[i] = node1[prefix + "P_8B"] == null ? "" : node1[prefix + "P_8B"].InnerText;
                            FakturaWiersz.P_9A[i] = node1[prefix + "P_9A"] == null ? "" : node1[prefix + "P_9A"].InnerText;
                            FakturaWiersz.P_9B[i] = node1[prefix + "P_9B"] == null ? "" : node1[prefix + "P_9B"].InnerText;
                            FakturaWiersz.P_10[i] = node1[prefix + "P_10"] == null ? "" : node1[prefix + "P_10"].InnerText;
                            FakturaWiersz.P_11[i] = node1[prefix + "P_11"] == null ? "" : node1[prefix + "P_11"].InnerText;
                            FakturaWiersz.P_11A[i] = node1[prefix + "P_11A"] == null ? "" : node1[prefix + "P_11A"].InnerText;
                            FakturaWiersz.P_12[i] = node1[prefix + "P_12"] == null ? "" : node1[prefix + "P_12"].InnerText;
                            i++;
                        }


                        i = 0;
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:StawkiPodatku", nsmgr))
                        {
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }
                            StawkiPodatku.Stawka1[i] = node1[prefix + "Stawka1"] == null ? "" : node1[prefix + "Stawka1"].InnerText;
                            StawkiPodatku.Stawka2[i] = node1[prefix + "Stawka2"] == null ? "" : node1[prefix + "Stawka2"].InnerText;
                            StawkiPodatku.Stawka3[i] = node1[prefix + "Stawka3"] == null ? "" : node1[prefix + "Stawka3"].InnerText;
                            StawkiPodatku.Stawka4[i] = node1[prefix + "Stawka4"] == null ? "" : node1[prefix + "Stawka4"].InnerText;
                            StawkiPodatku.Stawka5[i] = node1[prefix + "Stawka5"] == null ? "" : node1[prefix + "Stawka5"].InnerText;
                            i++;
                        }

                        i = 0;
                        // Order rows are read into the Zamowienie arrays by index, in document
                        // order.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:ZamowienieWiersz", nsmgr))
                        {
                            string prefix = "";
                            if (node1.Prefix == "tns")
                            {
                                prefix = "tns:";
                            }
                            // P_2AZ is taken from the row's parent element, not from the row
                            // itself. Every order row under the same parent therefore receives
                            // that parent's value; for example, two ZamowienieWiersz under a
                            // parent whose P_2AZ is X both get X. The row's own prefix is used for
                            // the parent's child lookup.
                            Zamowienie.P_2AZ[i] = node1.ParentNode[prefix + "P_2AZ"] == null ? "" : node1.ParentNode[prefix + "P_2AZ"].InnerText;
                            // The remaining order fields come from the row itself, each stored as
                            // text or an empty string.
                            Zamowienie.P_7Z[i] = node1[prefix + "P_7Z"] == null ? "" : node1[prefix + "P_7Z"].InnerText;
                            Zamowienie.P_8AZ[i] = node1[prefix + "P_8AZ"] == null ? "" : node1[prefix + "P_8AZ"].InnerText;
                            Zamowienie.P_8BZ[i] = node1[prefix + "P_8BZ"] == null ? "" : node1[prefix + "P_8BZ"].InnerText;
                            Zamowienie.P_9AZ[i] = node1[prefix + "P_9AZ"] == null ? "" : node1[prefix + "P_9AZ"].InnerText;
                            Zamowienie.P_11NettoZ[i] = node1[prefix + "P_11NettoZ"] == null ? "" : node1[prefix + "P_11NettoZ"].InnerText;
                            Zamowienie.P_11VatZ[i] = node1[prefix + "P_11VatZ"] == null ? "" : node1[prefix + "P_11VatZ"].InnerText;
                            Zamowienie.P_12Z[i] = node1[prefix + "P_12Z"] == null ? "" : node1[prefix + "P_12Z"].InnerText;
                            i++;
                        }

                        // The dialog, header save and id lookup follow the same order as in the
                        // other branches.
                        DelegatImportZXml delegatImportZXml = new DelegatImportZXml(PobierzDaneDoImportuXML);
                        int MiesiacBiezacy = System.DateTime.Now.Month;
                        string Miesiac = "";
                        if (MiesiacBiezacy == 1) Miesiac = "I";
                        if (MiesiacBiezacy == 2) Miesiac = "II";
                        if (MiesiacBiezacy == 3) Miesiac = "III";
                        if (MiesiacBiezacy == 4) Miesiac = "IV";
                        if (MiesiacBiezacy == 5) Miesiac = "V";
                        if (MiesiacBiezacy == 6) Miesiac = "VI";
                        if (MiesiacBiezacy == 7) Miesiac = "VII";
                        if (MiesiacBiezacy == 8) Miesiac = "VIII";
                        if (MiesiacBiezacy == 9) Miesiac = "IX";
                        if (MiesiacBiezacy == 10) Miesiac = "X";
                        if (MiesiacBiezacy == 11) Miesiac = "XI";
                        if (MiesiacBiezacy == 12) Miesiac = "XII";
                        string UstawienieNadawca = "";
                        string UstawienieOdbiorca = "";


                        UstawienieNadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                        UstawienieOdbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

                        frm_DaneDoImportuZXML f = new frm_DaneDoImportuZXML(delegatImportZXml, UstawienieNadawca, UstawienieOdbiorca, System.DateTime.Now.Year.ToString(), Miesiac);
                        DialogResult result = f.ShowDialog();
                        if (result == DialogResult.Cancel)
                        {
                            { return; }
                        }

                        string GuidId = "";
                        dodajNaglowek(Convert.ToInt32(tp_TypJPK));

                        GuidId = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");

                        dodajPodmiot(GuidId);
                        dodajFaktura(GuidId, tp_LiczbaFaktur);
                        DodajFakturaWiersz(GuidId, tp_LiczbaWierszy);
                        DodajStawkiPodatku(GuidId, tp_LiczbaStawek);
                        // Orders are saved last, after invoices, lines and rates.
                        DodajZamowienie(GuidId, tp_LiczbaZamowien);



                        // The new header's grid row is selected and checked by matching the Id
                        // cell text.
                        OdswiezWierszGrida(0, "odswiez", "");
                        gridEXLista.SelectedItems.Clear();
                        foreach (GridEXRow row in gridEXLista.GetRows())
                        {
                            if (row.Cells["Id"].Text == GuidId)
                            {
                                gridEXLista.SelectedItems.Add(row.Cells["Id"].Row.Position);
                                row.Cells["Id"].Row.IsChecked = true;
                            }
                        }
                    }

                    #endregion
                }

                // JPK_MAG branch. There is no namespace detection: 'a' is bound to one fixed
                // namespace, so a file in any other namespace finds no KodFormularza and stops at
                // the guard with a message.
                if (tp_TypJPK == TypyJPK.JPK_MAG)
                {
                    #region JPK_MAG

                    // All warehouse queries below depend on this single fixed binding.
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
                    nsmgr.AddNamespace("a", "http://jpk.mf.gov.pl/wzor/2016/03/09/03093/");

                    XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(xdoc.NameTable);
                    // etd serves the identification and address fields, as in JPK_FA.
                    nsmgr2.AddNamespace("etd", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/");

                    // Counts are taken for each document type: PZ, WZ, RW and MM each have a
                    // Wartosc list and a Wiersz list, counted separately.
                    int tp_MagazynIlosc = xdoc.DocumentElement.SelectNodes("//a:Magazyn", nsmgr).Count;
                    int tp_PZWartoscIlosc = xdoc.DocumentElement.SelectNodes("//a:PZWartosc", nsmgr).Count;
                    int tp_PZWierszIlosc = xdoc.DocumentElement.SelectNodes("//a:PZWiersz", nsmgr).Count;
                    int tp_WZWartoscIlosc = xdoc.DocumentElement.SelectNodes("//a:WZWartosc", nsmgr).Count;
                    int tp_WZWierszIlosc = xdoc.DocumentElement.SelectNodes("//a:WZWiersz", nsmgr).Count;
                    int tp_RWWartoscIlosc = xdoc.DocumentElement.SelectNodes("//a:RWWartosc", nsmgr).Count;
                    int tp_RWWierszIlosc = xdoc.DocumentElement.SelectNodes("//a:RWWiersz", nsmgr).Count;
                    int tp_MMWartoscIlosc = xdoc.DocumentElement.SelectNodes("//a:MMWartosc", nsmgr).Count;
                    int tp_MMWierszIlosc = xdoc.DocumentElement.SelectNodes("//a:MMWiersz", nsmgr).Count;

                    // Eight holders are built from those counts, and the loops below write their
                    // type-level arrays by index.
                    PZWartosc PZWartosc = new PZWartosc(tp_PZWartoscIlosc);
                    PZWiersz PZWiersz = new PZWiersz(tp_PZWierszIlosc);
                    MMWartosc MMWartosc = new MMWartosc(tp_MMWartoscIlosc);
                    MMWiersz MMWiersz = new MMWiersz(tp_MMWierszIlosc);
                    RWWartosc RWWartosc = new RWWartosc(tp_RWWartoscIlosc);
                    RWWiersz RWWiersz = new RWWiersz(tp_RWWierszIlosc);
                    WZWartosc WZWartosc = new WZWartosc(tp_WZWartoscIlosc);
                    WZWiersz WZWiersz = new WZWiersz(tp_WZWierszIlosc);

                    // Without a KodFormularza in the fixed namespace, the import stops before any
                    // field is assigned.
                    if (xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0)
                    {
                        MessageBox.Show("Wczytywany plik nie jest zgodny ze strukturą JPK_MAG .", "Wczytywanie z xml", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Header fields follow the first-match-or-empty pattern, with the period from
                    // DataOd and DataDo.
                    Naglowek.KodFormularza = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr)[0].InnerText;
                    Naglowek.WariantFormularza = xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr)[0].InnerText;
                    Naglowek.CelZlozenia = xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr)[0].InnerText;
                    Naglowek.DataWytworzeniaJPK = xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr)[0].InnerText;
                    Naglowek.DataOd = xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr)[0].InnerText;
                    Naglowek.DataDo = xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr)[0].InnerText;
                    Naglowek.DomyslnyKodWaluty = xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr)[0].InnerText;
                    Naglowek.KodUrzedu = xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr)[0].InnerText;
                    Naglowek.Sciezka = fdlg.FileName;
                    // Identification and address fields come through etd, and Email is cleared.
                    Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2)[0].InnerText;
                    Podmiot.PelnaNazwa = xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2)[0].InnerText;
                    Podmiot.REGON = xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2)[0].InnerText;
                    Podmiot.KodKraju = xdoc.DocumentElement.SelectNodes("//etd:KodKraju", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:KodKraju", nsmgr2)[0].InnerText;
                    Podmiot.Wojewodztwo = xdoc.DocumentElement.SelectNodes("//etd:Wojewodztwo", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Wojewodztwo", nsmgr2)[0].InnerText;
                    Podmiot.Powiat = xdoc.DocumentElement.SelectNodes("//etd:Powiat", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Powiat", nsmgr2)[0].InnerText;
                    Podmiot.Gmina = xdoc.DocumentElement.SelectNodes("//etd:Gmina", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Gmina", nsmgr2)[0].InnerText;
                    Podmiot.Ulica = xdoc.DocumentElement.SelectNodes("//etd:Ulica", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Ulica", nsmgr2)[0].InnerText;
                    Podmiot.NrDomu = xdoc.DocumentElement.SelectNodes("//etd:NrDomu", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NrDomu", nsmgr2)[0].InnerText;
                    Podmiot.Miejscowosc = xdoc.DocumentElement.SelectNodes("//etd:Miejscowosc", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Miejscowosc", nsmgr2)[0].InnerText;
                    Podmiot.KodPocztowy = xdoc.DocumentElement.SelectNodes("//etd:KodPocztowy", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:KodPocztowy", nsmgr2)[0].InnerText;
                    Podmiot.Poczta = xdoc.DocumentElement.SelectNodes("//etd:Poczta", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Poczta", nsmgr2)[0].InnerText;
                    Podmiot.Email = "";

                    // Magazyn._Magazyn receives the InnerText of the first Magazyn element, or an
                    // empty string when there is none. dodajMagazyn stores it separately from the
                    // row lists.
                    Magazyn._Magazyn = xdoc.DocumentElement.SelectNodes("//a:Magazyn", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Magazyn", nsmgr)[0].InnerText;

                    // i is reset to 0 before each of the eight loops, so each array family is
                    // filled from index 0 in document order.
                    i = 0;
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:PZWartosc", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }
                        // PZ header rows keep their number, dates, value, Dostawca and invoice
                        // references as text, empty when missing.
                        PZWartosc.NumerPZ[i] = node1[prefix + "NumerPZ"] == null ? "" : node1[prefix + "NumerPZ"].InnerText;
                        PZWartosc.DataPZ[i] = node1[prefix + "DataPZ"] == null ? "" : node1[prefix + "DataPZ"].InnerText;
                        PZWartosc.WartoscPZ[i] = node1[prefix + "WartoscPZ"] == null ? "" : node1[prefix + "WartoscPZ"].InnerText;
                        PZWartosc.DataOtrzymaniaPZ[i] = node1[prefix + "DataOtrzymaniaPZ"] == null ? "" : node1[prefix + "DataOtrzymaniaPZ"].InnerText;
                        PZWartosc.Dostawca[i] = node1[prefix + "Dostawca"] == null ? "" : node1[prefix + "Dostawca"].InnerText;
                        PZWartosc.NumerFaPZ[i] = node1[prefix + "NumerFaPZ"] == null ? "" : node1[prefix + "NumerFaPZ"].InnerText;
                        PZWartosc.DataFaPZ[i] = node1[prefix + "DataFaPZ"] == null ? "" : node1[prefix + "DataFaPZ"].InnerText;
                        i++;
                    }

                    i = 0;
                    // PZ lines are read as a separate list; each carries its own Numer2PZ rather
                    // than being nested under its PZWartosc here.
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:PZWiersz", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }

                        // Line fields, quantities and prices included, are stored as the text
                        // found, with no number parsing.
                        PZWiersz.Numer2PZ[i] = node1[prefix + "Numer2PZ"] == null ? "" : node1[prefix + "Numer2PZ"].InnerText;
                        PZWiersz.KodTowaruPZ[i] = node1[prefix + "KodTowaruPZ"] == null ? "" : node1[prefix + "KodTowaruPZ"].InnerText;
                        PZWiersz.NazwaTowaruPZ[i] = node1[prefix + "NazwaTowaruPZ"] == null ? "" : node1[prefix + "NazwaTowaruPZ"].InnerText;
                        PZWiersz.IloscPrzyjetaPZ[i] = node1[prefix + "IloscPrzyjetaPZ"] == null ? "" : node1[prefix + "IloscPrzyjetaPZ"].InnerText;
                        PZWiersz.JednostkaMiaryPZ[i] = node1[prefix + "JednostkaMiaryPZ"] == null ? "" : node1[prefix + "JednostkaMiaryPZ"].InnerText;
                        PZWiersz.CenaJednPZ[i] = node1[prefix + "CenaJednPZ"] == null ? "" : node1[prefix + "CenaJednPZ"].InnerText;
                        PZWiersz.WartoscPozycjiPZ[i] = node1[prefix + "WartoscPozycjiPZ"] == null ? "" : node1[prefix + "WartoscPozycjiPZ"].InnerText;
                        i++;
                    }

                    i = 0;
                    // MM header rows are read in document order into the MMWartosc arrays.
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:MMWartosc", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }
                        // SkadMM and DokadMM are stored as text, empty when missing.
                        MMWartosc.NumerMM[i] = node1[prefix + "NumerMM"] == null ? "" : node1[prefix + "NumerMM"].InnerText;
                        MMWartosc.DataMM[i] = node1[prefix + "DataMM"] == null ? "" : node1[prefix + "DataMM"].InnerText;
                        MMWartosc.WartoscMM[i] = node1[prefix + "WartoscMM"] == null ? "" : node1[prefix + "WartoscMM"].InnerText;
                        MMWartosc.DataWydaniaMM[i] = node1[prefix + "DataWydaniaMM"] == null ? "" : node1[prefix + "DataWydaniaMM"].InnerText;
                        MMWartosc.SkadMM[i] = node1[prefix + "SkadMM"] == null ? "" : node1[prefix + "SkadMM"].InnerText;
                        MMWartosc.DokadMM[i] = node1[prefix + "DokadMM"] == null ? "" : node1[prefix + "DokadMM"].InnerText;
                        i++;
                    }

                    i = 0;
                    // MM lines follow the same pattern as PZ lines, with quantity, unit, price and
                    // value as text.
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:MMWiersz", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }
                        MMWiersz.Numer2MM[i] = node1[prefix + "Numer2MM"] == null ? "" : node1[prefix + "Numer2MM"].InnerText;
                        MMWiersz.KodTowaruMM[i] = node1[prefix + "KodTowaruMM"] == null ? "" : node1[prefix + "KodTowaruMM"].InnerText;
                        MMWiersz.NazwaTowaruMM[i] = node1[prefix + "NazwaTowaruMM"] == null ? "" : node1[prefix + "NazwaTowaruMM"].InnerText;
                        MMWiersz.IloscWydanaMM[i] = node1[prefix + "IloscWydanaMM"] == null ? "" : node1[prefix + "IloscWydanaMM"].InnerText;
                        MMWiersz.JednostkaMiaryMM[i] = node1[prefix + "JednostkaMiaryMM"] == null ? "" : node1[prefix + "JednostkaMiaryMM"].InnerText;
                        MMWiersz.CenaJednMM[i] = node1[prefix + "CenaJednMM"] == null ? "" : node1[prefix + "CenaJednMM"].InnerText;
                        MMWiersz.WartoscPozycjiMM[i] = node1[prefix + "WartoscPozycjiMM"] == null ? "" : node1[prefix + "WartoscPozycjiMM"].InnerText;
                        MMWiersz.CenaJednMM[i] = node1[prefix + "CenaJednMM"] == null ? "" : node1[prefix + "CenaJednMM"].InnerText;
                        i++;
                    }

                    i = 0;
                    // RW header rows mirror the MM header fields with their RW names.
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:RWWartosc", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }
                        RWWartosc.NumerRW[i] = node1[prefix + "NumerRW"] == null ? "" : node1[prefix + "NumerRW"].InnerText;
                        RWWartosc.DataRW[i] = node1[prefix + "DataRW"] == null ? "" : node1[prefix + "DataRW"].InnerText;
                        RWWartosc.WartoscRW[i] = node1[prefix + "WartoscRW"] == null ? "" : node1[prefix + "WartoscRW"].InnerText;
                        RWWartosc.DataWydaniaRW[i] = node1[prefix + "DataWydaniaRW"] == null ? "" : node1[prefix + "DataWydaniaRW"].InnerText;
                        RWWartosc.SkadRW[i] = node1[prefix + "SkadRW"] == null ? "" : node1[prefix + "SkadRW"].InnerText;
                        RWWartosc.DokadRW[i] = node1[prefix + "DokadRW"] == null ? "" : node1[prefix + "DokadRW"].InnerText;
                        i++;
                    }

                    i = 0;
                    // RW lines are read the same way as the other line lists.
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:RWWiersz", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }
                        RWWiersz.Numer2RW[i] = node1[prefix + "Numer2RW"] == null ? "" : node1[prefix + "Numer2RW"].InnerText;
                        RWWiersz.KodTowaruRW[i] = node1[prefix + "KodTowaruRW"] == null ? "" : node1[prefix + "KodTowaruRW"].InnerText;
                        RWWiersz.NazwaTowaruRW[i] = node1[prefix + "NazwaTowaruRW"] == null ? "" : node1[prefix + "NazwaTowaruRW"].InnerText;
                        RWWiersz.IloscWydanaRW[i] = node1[prefix + "IloscWydanaRW"] == null ? "" : node1[prefix + "IloscWydanaRW"].InnerText;
                        RWWiersz.JednostkaMiaryRW[i] = node1[prefix + "JednostkaMiaryRW"] == null ? "" : node1[prefix + "JednostkaMiaryRW"].InnerText;
                        RWWiersz.CenaJednRW[i] = node1[prefix + "CenaJednRW"] == null ? "" : node1[prefix + "CenaJednRW"].InnerText;
                        RWWiersz.WartoscPozycjiRW[i] = node1[prefix + "WartoscPozycjiRW"] == null ? "" : node1[prefix + "WartoscPozycjiRW"].InnerText;
                        i++;
                    }

                    i = 0;
                    // WZ header rows carry OdbiorcaWZ and invoice references as text.
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:WZWartosc", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }
                        WZWartosc.NumerWZ[i] = node1[prefix + "NumerWZ"] == null ? "" : node1[prefix + "NumerWZ"].InnerText;
                        WZWartosc.DataWZ[i] = node1[prefix + "DataWZ"] == null ? "" : node1[prefix + "DataWZ"].InnerText;
                        WZWartosc.WartoscWZ[i] = node1[prefix + "WartoscWZ"] == null ? "" : node1[prefix + "WartoscWZ"].InnerText;
                        WZWartosc.DataWydaniaWZ[i] = node1[prefix + "DataWydaniaWZ"] == null ? "" : node1[prefix + "DataWydaniaWZ"].InnerText;
                        WZWartosc.OdbiorcaWZ[i] = node1[prefix + "OdbiorcaWZ"] == null ? "" : node1[prefix + "OdbiorcaWZ"].InnerText;
                        WZWartosc.NumerFaWZ[i] = node1[prefix + "NumerFaWZ"] == null ? "" : node1[prefix + "NumerFaWZ"].InnerText;
                        WZWartosc.DataFaWZ[i] = node1[prefix + "DataFaWZ"] == null ? "" : node1[prefix + "DataFaWZ"].InnerText;
                        i++;
                    }

                    i = 0;
                    // WZ lines complete the eight lists; each list's count goes to its save call.
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:WZWiersz", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }
                        WZWiersz.Numer2WZ[i] = node1[prefix + "Numer2WZ"] == null ? "" : node1[prefix + "Numer2WZ"].InnerText;
                        WZWiersz.KodTowaruWZ[i] = node1[prefix + "KodTowaruWZ"] == null ? "" : node1[prefix + "KodTowaruWZ"].InnerText;
                        WZWiersz.NazwaTowaruWZ[i] = node1[prefix + "NazwaTowaruWZ"] == null ? "" : node1[prefix + "NazwaTowaruWZ"].InnerText;
                        WZWiersz.IloscWydanaWZ[i] = node1[prefix + "IloscWydanaWZ"] == null ? "" : node1[prefix + "IloscWydanaWZ"].InnerText;
                        WZWiersz.JednostkaMiaryWZ[i] = node1[prefix + "JednostkaMiaryWZ"] == null ? "" : node1[prefix + "JednostkaMiaryWZ"].InnerText;
                        WZWiersz.CenaJednWZ[i] = node1[prefix + "CenaJednWZ"] == null ? "" : node1[prefix + "CenaJednWZ"].InnerText;
                        WZWiersz.WartoscPozycjiWZ[i] = node1[prefix + "WartoscPozycjiWZ"] == null ? "" : node1[prefix + "WartoscPozycjiWZ"].InnerText;
                        i++;
                    }

                    // The dialog and save steps follow the same pattern as the other branches.
                    DelegatImportZXml delegatImportZXml = new DelegatImportZXml(PobierzDaneDoImportuXML);
                    int MiesiacBiezacy = System.DateTime.Now.Month;
                    string Miesiac = "";
                    if (MiesiacBiezacy == 1) Miesiac = "I";
                    if (MiesiacBiezacy == 2) Miesiac = "II";
                    if (MiesiacBiezacy == 3) Miesiac = "III";
                    if (MiesiacBiezacy == 4) Miesiac = "IV";
                    if (MiesiacBiezacy == 5) Miesiac = "V";
                    if (MiesiacBiezacy == 6) Miesiac = "VI";
                    if (MiesiacBiezacy == 7) Miesiac = "VII";
                    if (MiesiacBiezacy == 8) Miesiac = "VIII";
                    if (MiesiacBiezacy == 9) Miesiac = "IX";
                    if (MiesiacBiezacy == 10) Miesiac = "X";
                    if (MiesiacBiezacy == 11) Miesiac = "XI";
                    if (MiesiacBiezacy == 12) Miesiac = "XII";
                    string UstawienieNadawca = "";
                    string UstawienieOdbiorca = "";


                    UstawienieNadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                    UstawienieOdbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

                    frm_DaneDoImportuZXML f = new frm_DaneDoImportuZXML(delegatImportZXml, UstawienieNadawca, UstawienieOdbiorca, System.DateTime.Now.Year.ToString(), Miesiac);
                    // Cancel returns before dodajNaglowek, so no warehouse data is written.
                    DialogResult result = f.ShowDialog();
                    if (result == DialogResult.Cancel)
                    {
                        { return; }
                    }

                    string GuidId = "";
                    dodajNaglowek(Convert.ToInt32(tp_TypJPK));

                    GuidId = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");

                    dodajPodmiot(GuidId);
                    // Save order: dodajMagazyn, then PZ, MM, RW and WZ, each header list before
                    // its lines, all with the same id.
                    dodajMagazyn(GuidId);
                    dodajPZWartosc(GuidId, tp_PZWartoscIlosc);
                    dodajPZWiersz(GuidId, tp_PZWierszIlosc);
                    dodajMMWartosc(GuidId, tp_MMWartoscIlosc);
                    dodajMMWiersz(GuidId, tp_MMWierszIlosc);
                    dodajRWWartosc(GuidId, tp_RWWartoscIlosc);
                    dodajRWWiersz(GuidId, tp_RWWierszIlosc);
                    dodajWZWartosc(GuidId, tp_WZWartoscIlosc);
                    dodajWZWiersz(GuidId, tp_WZWierszIlosc);

                    // The grid is reloaded and the new header row selected as elsewhere.
                    OdswiezWierszGrida(0, "odswiez", "");
                    gridEXLista.SelectedItems.Clear();
                    foreach (GridEXRow row in gridEXLista.GetRows())
                    {
                        if (row.Cells["Id"].Text == GuidId)
                        {
                            gridEXLista.SelectedItems.Add(row.Cells["Id"].Row.Position);
                            row.Cells["Id"].Row.IsChecked = true;
                        }
                    }
                    #endregion
                }

                // JPK_KR branch. Like JPK_MAG, it binds 'a' to one fixed namespace without
                // detection, and it reads three lists: ZOiS, Dziennik and KontoZapis.
                if (tp_TypJPK == TypyJPK.JPK_KR)
                {
                    #region JPK_KR

                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
                    nsmgr.AddNamespace("a", "http://jpk.mf.gov.pl/wzor/2016/03/09/03091/");

                    XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(xdoc.NameTable);
                    nsmgr2.AddNamespace("etd", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/");

                    // The three element counts are taken before parsing and passed to the save
                    // calls.
                    int tp_ZOiSIlosc = xdoc.DocumentElement.SelectNodes("//a:ZOiS", nsmgr).Count;
                    int tp_DziennikIlosc = xdoc.DocumentElement.SelectNodes("//a:Dziennik", nsmgr).Count;
                    int tp_KontoZapisIlosc = xdoc.DocumentElement.SelectNodes("//a:KontoZapis", nsmgr).Count;

                    ZOiS ZOiS = new ZOiS(tp_ZOiSIlosc);
                    Dziennik Dziennik = new Dziennik(tp_DziennikIlosc);
                    KontoZapis KontoZapis = new KontoZapis(tp_KontoZapisIlosc);

                    // Without a KodFormularza in the fixed namespace, the import stops before any
                    // field is assigned.
                    if (xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0)
                    {
                        MessageBox.Show("Wczytywany plik nie jest zgodny ze strukturą JPK_KR .", "Wczytywanie z xml", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Header fields follow the first-match-or-empty pattern, with the period from
                    // DataOd and DataDo.
                    Naglowek.KodFormularza = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr)[0].InnerText;
                    Naglowek.WariantFormularza = xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr)[0].InnerText;
                    Naglowek.CelZlozenia = xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr)[0].InnerText;
                    Naglowek.DataWytworzeniaJPK = xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataWytworzeniaJPK", nsmgr)[0].InnerText;
                    Naglowek.DataOd = xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataOd", nsmgr)[0].InnerText;
                    Naglowek.DataDo = xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DataDo", nsmgr)[0].InnerText;
                    Naglowek.DomyslnyKodWaluty = xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr)[0].InnerText;
                    Naglowek.KodUrzedu = xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr)[0].InnerText;
                    Naglowek.Sciezka = fdlg.FileName;
                    // Identification and address fields come through etd, and Email is cleared.
                    Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2)[0].InnerText;
                    Podmiot.PelnaNazwa = xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2)[0].InnerText;
                    Podmiot.REGON = xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2)[0].InnerText;
                    Podmiot.KodKraju = xdoc.DocumentElement.SelectNodes("//etd:KodKraju", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:KodKraju", nsmgr2)[0].InnerText;
                    Podmiot.Wojewodztwo = xdoc.DocumentElement.SelectNodes("//etd:Wojewodztwo", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Wojewodztwo", nsmgr2)[0].InnerText;
                    Podmiot.Powiat = xdoc.DocumentElement.SelectNodes("//etd:Powiat", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Powiat", nsmgr2)[0].InnerText;
                    Podmiot.Gmina = xdoc.DocumentElement.SelectNodes("//etd:Gmina", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Gmina", nsmgr2)[0].InnerText;
                    Podmiot.Ulica = xdoc.DocumentElement.SelectNodes("//etd:Ulica", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Ulica", nsmgr2)[0].InnerText;
                    Podmiot.NrDomu = xdoc.DocumentElement.SelectNodes("//etd:NrDomu", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NrDomu", nsmgr2)[0].InnerText;
                    Podmiot.Miejscowosc = xdoc.DocumentElement.SelectNodes("//etd:Miejscowosc", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Miejscowosc", nsmgr2)[0].InnerText;
                    Podmiot.KodPocztowy = xdoc.DocumentElement.SelectNodes("//etd:KodPocztowy", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:KodPocztowy", nsmgr2)[0].InnerText;
                    Podmiot.Poczta = xdoc.DocumentElement.SelectNodes("//etd:Poczta", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Poczta", nsmgr2)[0].InnerText;
                    Podmiot.Email = "";

                    // i indexes the ZOiS arrays in document order, and is reset for each later
                    // list.
                    int i = 0;
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:ZOiS", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }
                        // Each ZOiS field is stored as text, empty when missing, including the
                        // balance and turnover amounts.
                        ZOiS.KodKonta[i] = node1[prefix + "KodKonta"] == null ? "" : node1[prefix + "KodKonta"].InnerText;
                        ZOiS.OpisKonta[i] = node1[prefix + "OpisKonta"] == null ? "" : node1[prefix + "OpisKonta"].InnerText;
                        ZOiS.TypKonta[i] = node1[prefix + "TypKonta"] == null ? "" : node1[prefix + "TypKonta"].InnerText;
                        ZOiS.KodZespolu[i] = node1[prefix + "KodZespolu"] == null ? "" : node1[prefix + "KodZespolu"].InnerText;
                        ZOiS.OpisZespolu[i] = node1[prefix + "OpisZespolu"] == null ? "" : node1[prefix + "OpisZespolu"].InnerText;
                        ZOiS.KodKategorii[i] = node1[prefix + "KodKategorii"] == null ? "" : node1[prefix + "KodKategorii"].InnerText;
                        // OpisKategorii is the one field in this method whose missing value is
                        // stored as the word Brak instead of an empty string.
                        ZOiS.OpisKategorii[i] = node1[prefix + "OpisKategorii"] == null ? "Brak" : node1[prefix + "OpisKategorii"].InnerText;
                        // The lookup name KodPodKategorii has a capital K in the middle, while the
                        // target is KodPodkategorii. XmlNode's indexer is case-sensitive, so the
                        // element must be spelled exactly as in the lookup to be found.
                        ZOiS.KodPodkategorii[i] = node1[prefix + "KodPodKategorii"] == null ? "" : node1[prefix + "KodPodKategorii"].InnerText;
                        ZOiS.OpisPodKategorii[i] = node1[prefix + "OpisPodKategorii"] == null ? "" : node1[prefix + "OpisPodKategorii"].InnerText;
                        ZOiS.BilansOtwarciaWinien[i] = node1[prefix + "BilansOtwarciaWinien"] == null ? "" : node1[prefix + "BilansOtwarciaWinien"].InnerText;
                        ZOiS.BilansOtwarciaMa[i] = node1[prefix + "BilansOtwarciaMa"] == null ? "" : node1[prefix + "BilansOtwarciaMa"].InnerText;
                        ZOiS.ObrotyWinien[i] = node1[prefix + "ObrotyWinien"] == null ? "" : node1[prefix + "ObrotyWinien"].InnerText;
                        ZOiS.ObrotyMa[i] = node1[prefix + "ObrotyMa"] == null ? "" : node1[prefix + "ObrotyMa"].InnerText;
                        ZOiS.ObrotyWinienNarast[i] = node1[prefix + "ObrotyWinienNarast"] == null ? "" : node1[prefix + "ObrotyWinienNarast"].InnerText;
                        ZOiS.ObrotyMaNarast[i] = node1[prefix + "ObrotyMaNarast"] == null ? "" : node1[prefix + "ObrotyMaNarast"].InnerText;
                        ZOiS.SaldoWinien[i] = node1[prefix + "SaldoWinien"] == null ? "" : node1[prefix + "SaldoWinien"].InnerText;
                        ZOiS.SaldoMa[i] = node1[prefix + "SaldoMa"] == null ? "" : node1[prefix + "SaldoMa"].InnerText;
                        i++;
                    }

                    i = 0;
                    // Dziennik entries are read in document order, one index per element.
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:Dziennik", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }
                        // Journal fields, dates and amounts included, are stored as text.
                        Dziennik.LpZapisuDziennika[i] = node1[prefix + "LpZapisuDziennika"] == null ? "" : node1[prefix + "LpZapisuDziennika"].InnerText;
                        Dziennik.NrZapisuDziennika[i] = node1[prefix + "NrZapisuDziennika"] == null ? "" : node1[prefix + "NrZapisuDziennika"].InnerText;
                        Dziennik.OpisDziennika[i] = node1[prefix + "OpisDziennika"] == null ? "" : node1[prefix + "OpisDziennika"].InnerText;
                        Dziennik.NrDowoduKsiegowego[i] = node1[prefix + "NrDowoduKsiegowego"] == null ? "" : node1[prefix + "NrDowoduKsiegowego"].InnerText;
                        Dziennik.RodzajDowodu[i] = node1[prefix + "RodzajDowodu"] == null ? "" : node1[prefix + "RodzajDowodu"].InnerText;
                        Dziennik.DataOperacji[i] = node1[prefix + "DataOperacji"] == null ? "" : node1[prefix + "DataOperacji"].InnerText;
                        Dziennik.DataDowodu[i] = node1[prefix + "DataDowodu"] == null ? "" : node1[prefix + "DataDowodu"].InnerText;
                        Dziennik.DataKsiegowania[i] = node1[prefix + "DataKsiegowania"] == null ? "" : node1[prefix + "DataKsiegowania"].InnerText;
                        Dziennik.KodOperatora[i] = node1[prefix + "KodOperatora"] == null ? "" : node1[prefix + "KodOperatora"].InnerText;
                        Dziennik.OpisOperacji[i] = node1[prefix + "OpisOperacji"] == null ? "" : node1[prefix + "OpisOperacji"].InnerText;
                        Dziennik.DziennikKwotaOperacji[i] = node1[prefix + "DziennikKwotaOperacji"] == null ? "" : node1[prefix + "DziennikKwotaOperacji"].InnerText;
                        i++;
                    }

                    i = 0;
                    // KontoZapis entries are read in document order, with debit and credit sides
                    // as separate text fields.
                    foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:KontoZapis", nsmgr))
                    {
                        string prefix = "";
                        if (node1.Prefix == "tns")
                        {
                            prefix = "tns:";
                        }
                        // Each KontoZapis field is an empty string when missing, so a one-sided
                        // entry leaves the other side's fields empty.
                        KontoZapis.LpZapisu[i] = node1[prefix + "LpZapisu"] == null ? "" : node1[prefix + "LpZapisu"].InnerText;
                        KontoZapis.NrZapisu[i] = node1[prefix + "NrZapisu"] == null ? "" : node1[prefix + "NrZapisu"].InnerText;
                        KontoZapis.KodKontaWinien[i] = node1[prefix + "KodKontaWinien"] == null ? "" : node1[prefix + "KodKontaWinien"].InnerText;
                        KontoZapis.KwotaWinien[i] = node1[prefix + "KwotaWinien"] == null ? "" : node1[prefix + "KwotaWinien"].InnerText;
                        KontoZapis.KwotaWinienWaluta[i] = node1[prefix + "KwotaWinienWaluta"] == null ? "" : node1[prefix + "KwotaWinienWaluta"].InnerText;
                        KontoZapis.KodWalutyWinien[i] = node1[prefix + "KodWalutyWinien"] == null ? "" : node1[prefix + "KodWalutyWinien"].InnerText;
                        KontoZapis.OpisZapisuWinien[i] = node1[prefix + "OpisZapisuWinien"] == null ? "" : node1[prefix + "OpisZapisuWinien"].InnerText;
                        KontoZapis.KodKontaMa[i] = node1[prefix + "KodKontaMa"] == null ? "" : node1[prefix + "KodKontaMa"].InnerText;
                        KontoZapis.KwotaMa[i] = node1[prefix + "KwotaMa"] == null ? "" : node1[prefix + "KwotaMa"].InnerText;
                        KontoZapis.KwotaMaWaluta[i] = node1[prefix + "KwotaMaWaluta"] == null ? "" : node1[prefix + "KwotaMaWaluta"].InnerText;
                        KontoZapis.KodWalutyMa[i] = node1[prefix + "KodWalutyMa"] == null ? "" : node1[prefix + "KodWalutyMa"].InnerText;
                        KontoZapis.OpisZapisuMa[i] = node1[prefix + "OpisZapisuMa"] == null ? "" : node1[prefix + "OpisZapisuMa"].InnerText;
                        i++;
                    }

                    // The dialog and save steps follow the same pattern as the other branches.
                    DelegatImportZXml delegatImportZXml = new DelegatImportZXml(PobierzDaneDoImportuXML);
                    int MiesiacBiezacy = System.DateTime.Now.Month;
                    string Miesiac = "";
                    if (MiesiacBiezacy == 1) Miesiac = "I";
                    if (MiesiacBiezacy == 2) Miesiac = "II";
                    if (MiesiacBiezacy == 3) Miesiac = "III";
                    if (MiesiacBiezacy == 4) Miesiac = "IV";
                    if (MiesiacBiezacy == 5) Miesiac = "V";
                    if (MiesiacBiezacy == 6) Miesiac = "VI";
                    if (MiesiacBiezacy == 7) Miesiac = "VII";
                    if (MiesiacBiezacy == 8) Miesiac = "VIII";
                    if (MiesiacBiezacy == 9) Miesiac = "IX";
                    if (MiesiacBiezacy == 10) Miesiac = "X";
                    if (MiesiacBiezacy == 11) Miesiac = "XI";
                    if (MiesiacBiezacy == 12) Miesiac = "XII";
                    string UstawienieNadawca = "";
                    string UstawienieOdbiorca = "";


                    UstawienieNadawca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Nadawca");
                    UstawienieOdbiorca = IniOperator.CzytajIni(BaseData.GlbalIni, "Ustawienia", "Odbiorca");

                    frm_DaneDoImportuZXML f = new frm_DaneDoImportuZXML(delegatImportZXml, UstawienieNadawca, UstawienieOdbiorca, System.DateTime.Now.Year.ToString(), Miesiac);
                    DialogResult result = f.ShowDialog();
                    if (result == DialogResult.Cancel)
                    {
                        { return; }
                    }

                    string GuidId = "";
                    dodajNaglowek(Convert.ToInt32(tp_TypJPK));

                    GuidId = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");

                    dodajPodmiot(GuidId);
                    // The ZOiS, Dziennik and KontoZapis lists are saved in that order with the new
                    // id.
                    dodajZOiS(GuidId, tp_ZOiSIlosc);
                    dodajDziennik(GuidId, tp_DziennikIlosc);
                    dodajKontoZapis(GuidId, tp_KontoZapisIlosc);

                    OdswiezWierszGrida(0, "odswiez", "");
                    gridEXLista.SelectedItems.Clear();
                    foreach (GridEXRow row in gridEXLista.GetRows())
                    {
                        if (row.Cells["Id"].Text == GuidId)
                        {
                            gridEXLista.SelectedItems.Add(row.Cells["Id"].Row.Position);
                            row.Cells["Id"].Row.IsChecked = true;
                        }
                    }
                    #endregion
                }

                // VAT_UE branch, handling both VAT-UE and VAT-UEK files. Here the namespace is
                // chosen from several known strings, and the period comes from Rok and Miesiac
                // plus OknoWyboruOkresu instead of frm_DaneDoImportuZXML. Group rows are collected
                // into lists, and for VAT-UEK the earlier amounts are computed from previously
                // stored data.
                if (tp_TypJPK == TypyJPK.VAT_UE)
                {
                    #region VAT_UE


                    // The form namespace manager starts empty and gains an 'a' binding for each
                    // known namespace string found anywhere in the document text. If none is
                    // found, 'a' stays unbound, and the first XPath query using it throws an
                    // XPathException about an undefined prefix, which the catch reports.
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xdoc.NameTable);
                    if (xdoc.InnerXml.Contains("http://crd.gov.pl/wzor/2017/01/11/3845/")) { nsmgr.AddNamespace("a", "http://crd.gov.pl/wzor/2017/01/11/3845/"); }
                    if (xdoc.InnerXml.Contains("http://crd.gov.pl/wzor/2017/01/11/3846/")) { nsmgr.AddNamespace("a", "http://crd.gov.pl/wzor/2017/01/11/3846/"); }
                    if (xdoc.InnerXml.Contains("http://crd.gov.pl/wzor/2020/05/08/9393/")) { nsmgr.AddNamespace("a", "http://crd.gov.pl/wzor/2020/05/08/9393/"); }
                    if (xdoc.InnerXml.Contains("http://crd.gov.pl/wzor/2021/01/12/10293/")) { nsmgr.AddNamespace("a", "http://crd.gov.pl/wzor/2021/01/12/10293/"); }
                    if (xdoc.InnerXml.Contains("http://crd.gov.pl/wzor/2021/01/26/10316/")) { nsmgr.AddNamespace("a", "http://crd.gov.pl/wzor/2021/01/26/10316/"); }

                    // etd is bound the same way from two definition namespaces; if neither is
                    // present, the etd queries below throw in the same way.
                    XmlNamespaceManager nsmgr2 = new XmlNamespaceManager(xdoc.NameTable);
                    if (xdoc.InnerXml.Contains("http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2020/03/11/eD/DefinicjeTypy/")) { nsmgr2.AddNamespace("etd", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2020/03/11/eD/DefinicjeTypy/"); }
                    if (xdoc.InnerXml.Contains("http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/")) { nsmgr2.AddNamespace("etd", "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/"); }

                    List<JPK.Obiekty_JPK.VAT_UE_Grupa1> listaGrupa1 = new List<JPK.Obiekty_JPK.VAT_UE_Grupa1>();

                    // The guard also accepts a KodFormularza in no namespace, matched by the
                    // unprefixed path. If 'a' is unbound, the first clause throws instead of
                    // returning a count.
                    if (xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0 && xdoc.DocumentElement.SelectNodes("//KodFormularza", nsmgr).Count == 0)
                    {
                        MessageBox.Show("Wczytywany plik nie jest zgodny ze strukturą VAT_UE .", "Wczytywanie z xml", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // KodFormularza is read through 'a'. Its value, VAT-UE or VAT-UEK, later
                    // decides which group model is built and saved.
                    Naglowek.KodFormularza = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr)[0].InnerText;
                    Naglowek.WariantFormularza = xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:WariantFormularza", nsmgr)[0].InnerText;
                    Naglowek.CelZlozenia = xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:CelZlozenia", nsmgr)[0].InnerText;
                    // KodSystemowy and WersjaSchemy come from the first namespaced KodFormularza.
                    // If only a no-namespace one exists, list[0] is null and reading its
                    // attributes throws, as does a missing attribute.
                    XmlNodeList list = xdoc.DocumentElement.SelectNodes("//a:KodFormularza", nsmgr);
                    Naglowek.KodSystemowy = list[0].Attributes["kodSystemowy"].Value;
                    Naglowek.WersjaSchemy = list[0].Attributes["wersjaSchemy"].Value;
                    // Rok and Miesiac are parsed as integers. A missing element yields an empty
                    // string, which Convert.ToInt32 rejects with a FormatException; non-numeric
                    // text does the same, and both end in the catch.
                    int rok = Convert.ToInt32(xdoc.DocumentElement.SelectNodes("//a:Rok", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Rok", nsmgr)[0].InnerText);
                    int miesiac = Convert.ToInt32(xdoc.DocumentElement.SelectNodes("//a:Miesiac", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:Miesiac", nsmgr)[0].InnerText);
                    // lastday is the month's length, for example 30 for month 4 and 29 for
                    // February of a leap year. A month outside 1 to 12 makes DaysInMonth throw an
                    // ArgumentOutOfRangeException.
                    int lastday = DateTime.DaysInMonth(rok, miesiac);

                    // OknoWyboruOkresu runs after the header fields above are filled but before
                    // the dates are set and before any save. If it returns false, the import stops
                    // with nothing written.
                    if (!OknoWyboruOkresu()) return;

                    // The creation date and period start are both the first day of the file's
                    // month, and the period end is its last day. Each is formatted by
                    // ToShortDateString in the current culture; for month 4, for example, they are
                    // the 1st and the 30th of that month in the file's year.
                    Naglowek.DataWytworzeniaJPK = new DateTime(rok, miesiac, 1).ToShortDateString();
                    Naglowek.DataOd = new DateTime(rok, miesiac, 1).ToShortDateString();
                    Naglowek.DataDo = new DateTime(rok, miesiac, lastday).ToShortDateString();
                    // DomyslnyKodWaluty and KodUrzedu follow the first-match-or-empty pattern.
                    Naglowek.DomyslnyKodWaluty = xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:DomyslnyKodWaluty", nsmgr)[0].InnerText;
                    Naglowek.KodUrzedu = xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//a:KodUrzedu", nsmgr)[0].InnerText;
                    Naglowek.Sciezka = fdlg.FileName;
                    // Entity fields come through etd, and Email is cleared.
                    Podmiot.NIP = xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NIP", nsmgr2)[0].InnerText;
                    Podmiot.PelnaNazwa = xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:PelnaNazwa", nsmgr2)[0].InnerText;
                    Podmiot.REGON = xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:REGON", nsmgr2)[0].InnerText;
                    Podmiot.KodKraju = xdoc.DocumentElement.SelectNodes("//etd:KodKraju", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:KodKraju", nsmgr2)[0].InnerText;
                    Podmiot.Wojewodztwo = xdoc.DocumentElement.SelectNodes("//etd:Wojewodztwo", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Wojewodztwo", nsmgr2)[0].InnerText;
                    Podmiot.Powiat = xdoc.DocumentElement.SelectNodes("//etd:Powiat", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Powiat", nsmgr2)[0].InnerText;
                    Podmiot.Gmina = xdoc.DocumentElement.SelectNodes("//etd:Gmina", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Gmina", nsmgr2)[0].InnerText;
                    Podmiot.Ulica = xdoc.DocumentElement.SelectNodes("//etd:Ulica", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Ulica", nsmgr2)[0].InnerText;
                    Podmiot.NrDomu = xdoc.DocumentElement.SelectNodes("//etd:NrDomu", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:NrDomu", nsmgr2)[0].InnerText;
                    Podmiot.Miejscowosc = xdoc.DocumentElement.SelectNodes("//etd:Miejscowosc", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Miejscowosc", nsmgr2)[0].InnerText;
                    Podmiot.KodPocztowy = xdoc.DocumentElement.SelectNodes("//etd:KodPocztowy", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:KodPocztowy", nsmgr2)[0].InnerText;
                    Podmiot.Poczta = xdoc.DocumentElement.SelectNodes("//etd:Poczta", nsmgr2).Count == 0 ? "" : xdoc.DocumentElement.SelectNodes("//etd:Poczta", nsmgr2)[0].InnerText;
                    Podmiot.Email = "";

                    // The three group holders are dynamic because they hold List<VAT_UE_GrupaN>
                    // for VAT-UE and List<VAT_UEK_GrupaN> for VAT-UEK. The Add calls and the
                    // dodajGrupa* calls below are bound at run time to whichever list type was
                    // created. For any other KodFormularza they stay null, and the header and
                    // entity are saved with no group rows.
                    dynamic VAT_UE_Grupa1 = null;
                    dynamic VAT_UE_Grupa2 = null;
                    dynamic VAT_UE_Grupa3 = null;


                    /*Pobieranie pliku VAT_UE*/
                    if (Naglowek.KodFormularza == "VAT-UE")
                    {
                        int i = 0;
                        // The VAT-UE lists are created empty. A file with no group elements
                        // therefore saves empty lists rather than null.
                        VAT_UE_Grupa1 = new List<JPK.Obiekty_JPK.VAT_UE_Grupa1>();
                        VAT_UE_Grupa2 = new List<JPK.Obiekty_JPK.VAT_UE_Grupa2>();
                        VAT_UE_Grupa3 = new List<JPK.Obiekty_JPK.VAT_UE_Grupa3>();

                        // Each PozycjeSzczegolowe is scanned child by child. A child's group is
                        // decided by whether its qualified name contains Grupa1, Grupa2 or Grupa3,
                        // so prefixed and unprefixed names both match.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:PozycjeSzczegolowe", nsmgr))
                        {
                            foreach (XmlNode node2 in node1.ChildNodes)
                            {
                                string prefix = "";
                                // The prefix is taken from each group element, because the fields
                                // are looked up inside that element.
                                if (node2.Prefix == "tns")
                                {
                                    prefix = "tns:";
                                }

                                if (node2.Name.Contains("Grupa1"))
                                {
                                    JPK.Obiekty_JPK.VAT_UE_Grupa1 obj = new Obiekty_JPK.VAT_UE_Grupa1();
                                    // Fields are read with the plain indexer and no null check. A
                                    // group element missing any of P_Da to P_Dd therefore throws a
                                    // NullReferenceException, and the catch ends the import before
                                    // the header is saved.
                                    obj.P_Da = node2[prefix + "P_Da"].InnerText;
                                    obj.P_Db = node2[prefix + "P_Db"].InnerText;
                                    obj.P_Dc = node2[prefix + "P_Dc"].InnerText;
                                    obj.P_Dd = node2[prefix + "P_Dd"].InnerText;
                                    // Add on the dynamic list is bound at run time to
                                    // List<VAT_UE_Grupa1>.Add, which accepts obj because the list
                                    // was created with that element type.
                                    VAT_UE_Grupa1.Add(obj);
                                }
                                if (node2.Name.Contains("Grupa2"))
                                {
                                    JPK.Obiekty_JPK.VAT_UE_Grupa2 obj2 = new JPK.Obiekty_JPK.VAT_UE_Grupa2();
                                    // Grupa2 rows read P_Na to P_Nd under the same no-null-check
                                    // rule.
                                    obj2.P_Na = node2[prefix + "P_Na"].InnerText;
                                    obj2.P_Nb = node2[prefix + "P_Nb"].InnerText;
                                    obj2.P_Nc = node2[prefix + "P_Nc"].InnerText;
                                    obj2.P_Nd = node2[prefix + "P_Nd"].InnerText;
                                    VAT_UE_Grupa2.Add(obj2);
                                }
                                if (node2.Name.Contains("Grupa3"))
                                {
                                    JPK.Obiekty_JPK.VAT_UE_Grupa3 obj3 = new JPK.Obiekty_JPK.VAT_UE_Grupa3();
                                    // Grupa3 rows have three fields, P_Ua to P_Uc, and follow the
                                    // same no-null-check rule.
                                    obj3.P_Ua = node2[prefix + "P_Ua"].InnerText;
                                    obj3.P_Ub = node2[prefix + "P_Ub"].InnerText;
                                    obj3.P_Uc = node2[prefix + "P_Uc"].InnerText;
                                    VAT_UE_Grupa3.Add(obj3);
                                }
                            }
                            i++;
                        }
                    }


                    // VAT-UEK branch. Each correction group row becomes a before-and-after pair.
                    // The before amount is computed from earlier stored VAT-UE data for the same
                    // period, and the after amount adds the difference found in this file.
                    if (Naglowek.KodFormularza == "VAT-UEK")
                    {

                        log.Log("-----------------------------Rozpoczęto wczytywanie VAT_UEK----------------------------------");

                        i = 0;
                        // The lists are recreated with the VAT_UEK group types, so the
                        // dodajGrupa*Kor calls later receive these.
                        VAT_UE_Grupa1 = new List<VAT_UEK_Grupa1>();
                        VAT_UE_Grupa2 = new List<VAT_UEK_Grupa2>();
                        VAT_UE_Grupa3 = new List<VAT_UEK_Grupa3>();

                        // Each PozycjeSzczegolowe triggers its own earlier-header lookup before
                        // its children are processed.
                        foreach (XmlNode node1 in xdoc.DocumentElement.SelectNodes("//a:PozycjeSzczegolowe", nsmgr))
                        {
                            // The newest active VAT-UE header for the same period is looked up by
                            // SQL. Single quotes in Naglowek.Okres are doubled so the text stays
                            // inside the literal, and Okres + "" turns a null into an empty string
                            // first. Naglowek.Okres is not assigned in this method, so its value
                            // comes from state set before this point.
                            string GuidIDVatuePrev = BaseData.DajWartosc("Select top 1 id from tbl_Naglowek where akt = 1 and KodFormularza = 'VAT-UE' and okres = '" + (Naglowek.Okres + "").Replace("'", "''") + "' order by id desc");
                            log.Log("Pobieram kwoty BYŁO z pliku o ID " + GuidIDVatuePrev + " z uwzględnieniem korekt");

                            // Children are matched to groups by name, as in the VAT-UE branch.
                            // Here ?. on node3 and on each child lookup makes a missing field give
                            // null instead of throwing.
                            foreach (XmlNode node3 in node1.ChildNodes)
                            {


                                string prefix = "";
                                // The prefix rule is applied per group element, as in the VAT-UE
                                // loop.
                                if (node3.Prefix == "tns")
                                {
                                    prefix = "tns:";
                                }


                                if (node3.Name.Contains("Grupa1"))
                                {
                                    // The before amount comes from ObliczKwoteZPoprzednichPlikow,
                                    // given the P_DJb text, the earlier header id, the group table
                                    // name and the period. The difference comes from
                                    // ObliczRozniceAktualnejKorekty, given this file's P_DBc and
                                    // P_DJc texts.
                                    decimal P_DBc = ObliczKwoteZPoprzednichPlikow(node3?[prefix + "P_DJb"]?.InnerText, GuidIDVatuePrev, "tbl_vatue_grupa1", Naglowek.Okres);
                                    decimal RoznicaAKt = ObliczRozniceAktualnejKorekty(node3?[prefix + "P_DBc"]?.InnerText, node3?[prefix + "P_DJc"]?.InnerText);

                                    JPK.Obiekty_JPK.VAT_UEK_Grupa1 obj = new Obiekty_JPK.VAT_UEK_Grupa1();
                                    // Both halves take their a, b and d fields from the file's J
                                    // elements, so the before row repeats the after row's
                                    // identifiers and only the c amount differs. The file's own
                                    // P_DBa, P_DBb and P_DBd are not read.
                                    obj.P_DBa = node3?[prefix + "P_DJa"]?.InnerText;
                                    obj.P_DBb = node3?[prefix + "P_DJb"]?.InnerText;
                                    obj.P_DBc = P_DBc.ToString();
                                    obj.P_DBd = node3?[prefix + "P_DJd"]?.InnerText;
                                    obj.P_DJa = node3?[prefix + "P_DJa"]?.InnerText;
                                    obj.P_DJb = node3?[prefix + "P_DJb"]?.InnerText;
                                    // Worked example: if the earlier data give 1000 and the
                                    // difference from this file is 250, P_DBc becomes 1000 and
                                    // P_DJc becomes 1250. decimal.ToString uses the current
                                    // culture, so the decimal separator follows the machine
                                    // settings.
                                    obj.P_DJc = (P_DBc + RoznicaAKt).ToString();        // + to co w aktualnej korekcie
                                    obj.P_DJd = node3?[prefix + "P_DJd"]?.InnerText;
                                    VAT_UE_Grupa1.Add(obj);
                                }
                                if (node3.Name.Contains("Grupa2"))
                                {
                                    JPK.Obiekty_JPK.VAT_UEK_Grupa2 obj2 = new Obiekty_JPK.VAT_UEK_Grupa2();
                                    // Grupa2 uses the same scheme with the N fields and the
                                    // tbl_vatue_grupa2 table.
                                    decimal NBc = ObliczKwoteZPoprzednichPlikow(node3?[prefix + "P_NJb"]?.InnerText, GuidIDVatuePrev, "tbl_vatue_grupa2", Naglowek.Okres);
                                    decimal RoznicaAKt = ObliczRozniceAktualnejKorekty(node3?[prefix + "P_NBc"]?.InnerText, node3?[prefix + "P_NJc"]?.InnerText);

                                    // The before identifiers are again copied from the J elements,
                                    // so P_NBa, P_NBb and P_NBd equal their J counterparts.
                                    obj2.P_NBa = node3?[prefix + "P_NJa"]?.InnerText;
                                    obj2.P_NBb = node3?[prefix + "P_NJb"]?.InnerText;
                                    obj2.P_NBc = NBc.ToString();
                                    obj2.P_NBd = node3?[prefix + "P_NJd"]?.InnerText;
                                    obj2.P_NJa = node3?[prefix + "P_NJa"]?.InnerText;
                                    obj2.P_NJb = node3?[prefix + "P_NJb"]?.InnerText;
                                    // The after amount is the computed before amount plus this
                                    // file's difference, formatted in the current culture.
                                    obj2.P_NJc = (NBc + RoznicaAKt).ToString();
                                    obj2.P_NJd = node3?[prefix + "P_NJd"]?.InnerText;
                                    VAT_UE_Grupa2.Add(obj2);
                                }
                                if (node3.Name.Contains("Grupa3"))
                                {
                                    JPK.Obiekty_JPK.VAT_UEK_Grupa3 obj3 = new Obiekty_JPK.VAT_UEK_Grupa3();
                                    // Grupa3 has no d field; otherwise the scheme is the same,
                                    // using tbl_vatue_grupa3.
                                    decimal P_UBc = ObliczKwoteZPoprzednichPlikow(node3?[prefix + "P_UJb"]?.InnerText, GuidIDVatuePrev, "tbl_vatue_grupa3", Naglowek.Okres);
                                    decimal RoznicaAKt = ObliczRozniceAktualnejKorekty(node3?[prefix + "P_UBc"]?.InnerText, node3?[prefix + "P_UJc"]?.InnerText);

                                    obj3.P_UBa = node3?[prefix + "P_UJa"]?.InnerText;
                                    obj3.P_UBb = node3?[prefix + "P_UJb"]?.InnerText;
                                    obj3.P_UBc = P_UBc.ToString();
                                    obj3.P_UJa = node3?[prefix + "P_UJa"]?.InnerText;
                                    obj3.P_UJb = node3?[prefix + "P_UJb"]?.InnerText;
                                    // P_UJc follows the same before-plus-difference rule as the
                                    // other two groups.
                                    obj3.P_UJc = (P_UBc + RoznicaAKt).ToString();
                                    VAT_UE_Grupa3.Add(obj3);
                                }

                                i++;
                            }
                        }

                    }



                    // Unlike the other branches, the header is written here without a
                    // frm_DaneDoImportuZXML step; OknoWyboruOkresu was the last point at which the
                    // import could be cancelled.
                    string GuidId = "";
                    dodajNaglowek(Convert.ToInt32(tp_TypJPK));

                    // The id is read back as the newest tbl_Naglowek row, as in the other
                    // branches.
                    GuidId = BaseData.DajWartosc("select top 1 id from tbl_Naglowek order by Id desc");

                    // The entity is saved before the group rows.
                    dodajPodmiot(GuidId);

                    /*Zapisywanie*/
                    if (Naglowek.KodFormularza == "VAT-UE")
                    {

                        // VAT-UE lists go to dodajGrupa1 to dodajGrupa3, chosen by the same
                        // KodFormularza test that decided how the lists were built, so the list
                        // type and the save method match.
                        dodajGrupa1(GuidId, VAT_UE_Grupa1);
                        dodajGrupa2(GuidId, VAT_UE_Grupa2);
                        dodajGrupa3(GuidId, VAT_UE_Grupa3);

                    }

                    // VAT-UEK lists go to the Kor variants, again selected by KodFormularza.
                    if (Naglowek.KodFormularza == "VAT-UEK")
                    {

                        dodajGrupa1Kor(GuidId, VAT_UE_Grupa1);
                        dodajGrupa2Kor(GuidId, VAT_UE_Grupa2);
                        dodajGrupa3Kor(GuidId, VAT_UE_Grupa3);

                    }
                    /*Koniec Zapisywanie */

                    OdswiezWierszGrida(0, "odswiez", "");
                    // The new header's row is selected and checked by the same string match on the
                    // Id cell used in the other branches.
                    gridEXLista.SelectedItems.Clear();
                    foreach (GridEXRow row in gridEXLista.GetRows())
                    {
                        if (row.Cells["Id"].Text == GuidId)
                        {
                            gridEXLista.SelectedItems.Add(row.Cells["Id"].Row.Position);
                            row.Cells["Id"].Row.IsChecked = true;
                        }
                    }
                    /*Koniec pobierania pliku VAT_UE*/

                    log.Log("---------------------------Wczytano plik VAT_UE/VAT_UEK:" + GuidId + "-------------------------------");


                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any exception from the try block ends up here. The first box shows the message
                // and asks whether to show details: No returns, and Yes shows the stack trace in a
                // second box. Either way the import is over, and any rows already written remain
                // as they are.
                if (MessageBox.Show("Podczas wczytywania danych z Xml wystąpiły błędy \n\n" + ex.Message + "\n\nWyświetlić szczegóły?", "Wczytywanie danych z pliku Xml", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                {
                    return;
                }
                // The stack trace shows the chain of calls that failed, which helps locate the
                // branch or field that raised the exception when the message alone does not.
                MessageBox.Show(ex.StackTrace, "Wystąpił błąd podczas pobierania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
    }
}
