/*
 * Loads and shows the UPO (official receipt) status of submitted JPK headers in the gridEXLista
 * grid. pobierzUPOiZapisz sends a GET for a reference number and then follows one of two paths.
 * When the service reports Code 200, it cuts the receipt XML out of the reply, turns it into HTML
 * with UpoSchemat.xsl and then into a PDF, and stores both files. Any other Code stores the raw
 * JSON instead. Both paths end in ZmienStatusUpo, which maps the code onto the UPO and status
 * columns of tbl_Naglowek and refreshes the row's icon. gridEXLista_FormattingRow later redraws
 * each row's icons from those columns.
 */
using Janus.Windows.GridEX;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace JPK
{
    public partial class frm_Lista : Form
    {
        /// <summary>
        /// Chooses the icons for the merge, signature, UPO and sender cells each time the grid
        /// formats a row.
        /// </summary>
        private void gridEXLista_FormattingRow(object sender, RowLoadEventArgs e)
        {
            if (e.Row.Cells["scalony"] == null) return; // widok katalogu (select * from tbl_Naglowek) nie ma kolumn znaczników
            if (Convert.ToInt16(e.Row.Cells["scalony"].Value) == 1)
                e.Row.Cells["scalony"].ImageIndex = 39;
            else
                e.Row.Cells["scalony"].ImageIndex = -1;

            if (e.Row.Cells["Podpis"].Value != null)
            {
                if (e.Row.Cells["Podpis"].Value.ToString() == "1")
                    e.Row.Cells["Podpis"].ImageIndex = 40;
                else
                    e.Row.Cells["Podpis"].ImageIndex = -1;
            }
            // Only UPO values 1, 2 and 3 set an icon here. Any other value leaves the cell's
            // current ImageIndex as it is.
            if (e.Row.Cells["UPO"].Value != null)
            {
                if (e.Row.Cells["UPO"].Text.ToString() == "1")
                    e.Row.Cells["Upo"].ImageIndex = 44;
                if (e.Row.Cells["UPO"].Text.ToString() == "2")
                    e.Row.Cells["Upo"].ImageIndex = 43;
                if (e.Row.Cells["UPO"].Text.ToString() == "3")
                    e.Row.Cells["Upo"].ImageIndex = 42;
            }
            if (e.Row.Cells["Nadawca"].Value != null)
            {
                // tp is the submission purpose from CelZlozenia. TryParse leaves it at 0 when the
                // text is empty or not a number.
                int tp = 0;
                int.TryParse(e.Row.Cells["CelZlozenia"].Text.ToString(), out tp);

                // Both lookups query the database once per formatted row. They use the row's id to
                // read the form variant and form code, which the grid does not show.
                string wVFormularza = BaseData.DajWartosc("select wariantFormularza from tbl_naglowek where id  = " + e.Row.Cells["id"].Value);

                string kodFormularza = BaseData.DajWartosc("select KodFormularza from tbl_naglowek where id  = " + e.Row.Cells["id"].Value);

                // For example, a JPK_VAT header with variant "2" and tp 2 gets icon 45, and tp 1
                // clears the icon. Variant-and-purpose pairs not listed here leave the Nadawca
                // icon unchanged.
                if (kodFormularza.Contains("JPK_VAT"))
                {
                    if (wVFormularza == "2")
                    {
                        if (tp == 1) e.Row.Cells["Nadawca"].ImageIndex = -1;
                        if (tp == 2) e.Row.Cells["Nadawca"].ImageIndex = 45;
                    }
                    if (wVFormularza == "3")
                    {
                        if (tp == 0) e.Row.Cells["Nadawca"].ImageIndex = -1;
                        if (tp >= 1) e.Row.Cells["Nadawca"].ImageIndex = 45;
                    }
                }
                // JPK_FA uses the same two rules shifted down one variant: variant "1" behaves
                // like JPK_VAT variant "2", and variant "2" like JPK_VAT variant "3".
                if (kodFormularza.Contains("JPK_FA"))
                {
                    if (wVFormularza == "1")
                    {
                        if (tp == 1) e.Row.Cells["Nadawca"].ImageIndex = -1;
                        if (tp == 2) e.Row.Cells["Nadawca"].ImageIndex = 45;
                    }
                    if (wVFormularza == "2")
                    {
                        if (tp == 0) e.Row.Cells["Nadawca"].ImageIndex = -1;
                        if (tp >= 1) e.Row.Cells["Nadawca"].ImageIndex = 45;
                    }
                }

            }
        }
        /// <summary>
        /// Reads the whole response body into one string. The StreamReader uses its default UTF-8
        /// decoding with byte-order-mark detection.
        /// </summary>
        string ReadStringFromResponse(System.Net.HttpWebResponse response)
        {
            string responseString = string.Empty;
            using (System.IO.Stream stream = response.GetResponseStream())
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                responseString = reader.ReadToEnd();
            }
            return responseString;
        }
        public void WriteJSONToRequest(System.Net.HttpWebRequest request, string json)
        {
            // ContentLength must be set before GetRequestStream is called. It is the UTF-8 byte
            // count because StreamWriter writes UTF-8 by default, so the declared length matches
            // the bytes sent.
            request.ContentLength = System.Text.Encoding.UTF8.GetByteCount(json);
            using (var dataStream = new System.IO.StreamWriter(request.GetRequestStream()))
            {
                dataStream.Write(json);
                dataStream.Flush();
                dataStream.Close();
            }
        }

        /// <summary>
        /// Asks the service for the status of referenceNumber and saves the result against the
        /// header whose id is sIdNaglowka. Errors are only shown in a message box, and the header's
        /// UPO state is then left unchanged.
        /// </summary>
        public void pobierzUPOiZapisz(string referenceNumber, string sIdNaglowka)
        {
            // This update applies only to the header sIdNaglowka, and only while its status is 'Wysłany'.
            // The 200 branch of ZmienStatusUpo reads Podpisany before it moves a row to UPO = 3.
            string sPodpisany = BaseData.DajWartosc("Update tbl_Naglowek set Podpisany = 1 Where status = 'Wysłany' and id = " + sIdNaglowka);
            var requestUrl = string.Format("Status/{0}", referenceNumber);
            // The relative path is appended directly to the URI field, so URI has to end with a
            // slash.
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(string.Format("{0}{1}", URI, requestUrl));
            request.Timeout = 30000;
            request.Method = "GET";

            request.AutomaticDecompression = System.Net.DecompressionMethods.GZip;

            try
            {
                // GetResponse throws a WebException for error HTTP statuses, which the first catch
                // handles. A non-OK status that does not throw leads to no action.
                var response = (System.Net.HttpWebResponse)request.GetResponse();
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string upoResponse = ReadStringFromResponse(response);
                    StatusResponse statusResponse = JsonConvert.DeserializeObject<StatusResponse>(upoResponse);
                    if (statusResponse.Code == 200)
                    {
                        // Keeps only the receipt element, from "<Potwierdzenie wersjaSchemy" to
                        // the end of "</Potwierdzenie>". The added 16 is the length of that
                        // closing tag. For example, a start at 40 and a closing tag at 500 give a
                        // length of 500 - 40 + 16 = 476.
                        string upoResult = statusResponse.UPO.Substring(statusResponse.UPO.IndexOf("<Potwierdzenie wersjaSchemy"), statusResponse.UPO.IndexOf("</Potwierdzenie>") - statusResponse.UPO.IndexOf("<Potwierdzenie wersjaSchemy") + 16);
                        System.IO.File.WriteAllText(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "Upo.xml", upoResult);

                        System.Xml.XPath.XPathDocument myDoc = new System.Xml.XPath.XPathDocument(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "Upo.xml");

                        // The true argument enables XSLT debugging, and XsltSettings(true, true)
                        // allows the document() function and embedded script in the stylesheet.
                        System.Xml.Xsl.XslCompiledTransform _XslCompiledTransform = new System.Xml.Xsl.XslCompiledTransform(true);

                        System.Xml.Xsl.XsltSettings setting = new System.Xml.Xsl.XsltSettings(true, true);
                        System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
                        settings.DtdProcessing = System.Xml.DtdProcessing.Parse;

                        // The stylesheet is loaded by a relative name, so it is resolved against
                        // the process's current directory.
                        _XslCompiledTransform.Load("UpoSchemat.xsl", setting, null);

                        _XslCompiledTransform.Transform(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "Upo.xml", System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "UPO.html");
                        // Both the HTML and, further down, the PDF are stored under the same UPO
                        // file type for this header and tp_TypJPK.
                        BaseData.ZapiszXMLDoBazy(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "UPO.html", TypyPlikow.UPO, tp_TypJPK, sIdNaglowka);

                        // The status is re-serialized so that ZmienStatusUpo can find the "Code"
                        // field in the JSON text.
                        ZmienStatusUpo(sIdNaglowka, JsonConvert.SerializeObject(statusResponse));

                        IronPdf.PdfPrintOptions OpcjaDrukowania = new IronPdf.PdfPrintOptions()
                        {
                            LicenseKey = "IRONPDF-LICENSE-KEY-PLACEHOLDER",
                        };

                        IronPdf.HtmlToPdf Renderer = new IronPdf.HtmlToPdf(OpcjaDrukowania);

                        Renderer.PrintOptions.PrintHtmlBackgrounds = true;

                        // The PDF is rendered from the HTML file written by the transform above,
                        // so it must come after that step.
                        IronPdf.PdfResource PDFResource = Renderer.RenderHtmlAsPdf(System.IO.File.ReadAllText(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "UPO.html"), null);

                        PDFResource.SaveAs(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "UPO.pdf");

                        byte[] DaneUPO = System.IO.File.ReadAllBytes(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "UPO.pdf");
                        BaseData.ZapiszXMLDoBazy(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "UPO.pdf", TypyPlikow.UPO, tp_TypJPK, sIdNaglowka);
                    }
                    else
                    {
                        System.IO.File.WriteAllText(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "Upo.json", JsonConvert.SerializeObject(statusResponse));

                        // Any UPO file already stored for this header is deleted before the JSON
                        // is saved, so that file type keeps only the latest reply for the header.
                        byte[] daneUPO = BaseData.PobierzPlikZBazy(TypyPlikow.UPO, tp_TypJPK, sIdNaglowka);
                        if (daneUPO != null)
                            BaseData.UsunXMLZBazy(TypyPlikow.UPO, tp_TypJPK, sIdNaglowka);
                        BaseData.ZapiszXMLDoBazy(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "Upo.json", TypyPlikow.UPO, tp_TypJPK, sIdNaglowka);

                        string sZapytanieUPOMess = System.IO.File.ReadAllText(System.IO.Path.GetTempPath() + "//" + sIdNaglowka + "Upo.json");
                        ZmienStatusUpo(sIdNaglowka, sZapytanieUPOMess);
                    }


                }
            }
            catch (System.Net.WebException ex)
            {
                System.Windows.Forms.MessageBox.Show("Podczas pobierania UPO wystąpiły błędy WebException" + ex + ex.StackTrace);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Podczas pobierania UPO wystąpiły błędy" + ex + ex.StackTrace);
            }

        }
        /// <summary>
        /// Finds the grid rows whose id equals IdNagl, writes the UPO state and status text to
        /// tbl_Naglowek, and updates the row's icon. Convert.ToInt32 throws if IdNagl is not
        /// numeric. The method returns true in every case that does not throw.
        /// </summary>
        public bool ZmienStatusUpo(string IdNagl, string TrescUPO)
        {
            foreach (GridEXRow r in gridEXLista.GetRows())
            {
                if (Convert.ToInt32(r.Cells["id"].Value) == Convert.ToInt32(IdNagl))
                {
                    if (TrescUPO.Contains("Code"))
                    {
                        // Takes the three characters that start 6 past "Code", which skips the
                        // text Code": in compact JSON. For example, {"Code":200,...} gives "200".
                        // This relies on the code having exactly three digits.
                        string kodUPOString = TrescUPO.Substring(TrescUPO.IndexOf("Code") + 6, 3);
                        int kodUPO = Convert.ToInt32(kodUPOString);

                        switch (kodUPO)
                        {
                            case 100:
                            case 101:
                            case 120:
                            case 303:
                                // Przesłany do przetworzenia
                                BaseData.WstawWartosc("Update tbl_Naglowek set UPO = 2 where id =" + r.Cells["id"].Value);
                                BaseData.WstawWartosc("Update tbl_Naglowek set status = 'Przetwarzany' where id =" + r.Cells["id"].Value);
                                r.Cells["UPO"].Text = "2";

                                break;
                            case 200:
                                // UPO 3 and status 'Wysłany' are written only when Podpisany is
                                // "1". The grid cell shows "3" even when the database is not
                                // changed.
                                if (BaseData.DajWartosc("Select Podpisany from tbl_Naglowek where id = " + r.Cells["id"].Value) == "1")
                                {
                                    BaseData.WstawWartosc("Update tbl_Naglowek set UPO = 3 where id =" + r.Cells["id"].Value);
                                    BaseData.WstawWartosc("Update tbl_Naglowek set status = 'Wysłany' where id =" + r.Cells["id"].Value);
                                }
                                r.Cells["UPO"].Text = "3";
                                break;

                            default:
                                // Codes the cases above do not handle are judged here. Only 102,
                                // 110 and codes above 200 reset the header to UPO 1 and
                                // 'Niewysłany'. Other codes, such as 150, leave the database
                                // unchanged.
                                if (kodUPO == 102 || kodUPO == 110 || kodUPO > 200) // odrzucono
                                {
                                    BaseData.WstawWartosc("Update tbl_Naglowek set UPO = 1 where id =" + r.Cells["id"].Value);
                                    BaseData.WstawWartosc("Update tbl_Naglowek set status = 'Niewysłany' where id =" + r.Cells["id"].Value);
                                    r.Cells["UPO"].Text = "1";
                                }
                                break;
                        }

                    }
                    // The icon is cleared first and then set again from the stored upo value. If
                    // that value is not 1, 2 or 3, no icon is shown.
                    r.Cells["upo"].ImageIndex = -1;
                    int test = Convert.ToInt32(r.Cells["id"].Value);

                    if (BaseData.DajWartosc("select upo from tbl_Naglowek where id =" + r.Cells["id"].Value.ToString()) == "1")
                    {
                        OdswiezWierszGrida(test, "Ustaw obrazek statusu upo parametrem", "44");
                    }
                    if (BaseData.DajWartosc("select upo from tbl_Naglowek where id =" + r.Cells["id"].Value.ToString()) == "2")
                    {
                        OdswiezWierszGrida(test, "Ustaw obrazek statusu upo parametrem", "43");
                    }
                    if (BaseData.DajWartosc("select upo from tbl_Naglowek where id =" + r.Cells["id"].Value.ToString()) == "3")
                    {
                        OdswiezWierszGrida(test, "Ustaw obrazek statusu upo parametrem", "42");
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the Id of the single checked row. If zero or several rows are checked, it warns
        /// the user and returns an empty string, which callers must test for.
        /// </summary>
        public string WskazZaznaczonyWiersz()
        {
            GridEXRow[] gr = gridEXLista.GetCheckedRows();
            if (gr.Length != 1)
            {
                MessageBox.Show("Proszę zaznaczyć jedną pozycję.", "Szczegóły...", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return "";
            }
            else
            {
                string index = gr[0].Cells["Id"].Value.ToString();
                return index;

            }
        }


        /// <summary>
        /// Reloads the grid using the current state of both the merged and sent filters.
        /// </summary>
        private void checkBox1_CheckedChanged_1(object sender, EventArgs e)
        {
            if (chk_Wyslane.Checked)
            {
                WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            }
            else
            {
                WypelnijGridex(chk_scalone.Checked, chk_Wyslane.Checked);
            }
        }
    }
}
