/*
 * Drives the list form's menu actions for a JPK header row: preparing and signing its files,
 * sending them, and fetching and viewing the UPO receipt. Signing builds three stored files in a
 * fixed order: the XML, then its AES-encrypted archive, then the InitUpload document, which is
 * XAdES-signed and stored again. Sending posts the signed InitUpload to the storage API and reads
 * back a blob address, SAS key and reference number. It then uploads the encrypted archive to
 * Azure blob storage and posts FinishUpload. The steps share the form fields tp_TypJPK, URI,
 * oDaneAes and _Ds, and report row status changes through the delegat callback.
 */
using LicenseServerConnector;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Janus.Windows.GridEX;
using Janus.Windows.UI.StatusBar;


namespace JPK
{
    public partial class frm_Lista : Form
    {
        #region PODPIS ZEWNĘTRZNĄ APLIKACJĄ
        /// <summary>
        /// Works only with exactly one checked row. It clears that row's UPO status, then opens the
        /// external-signing dialog modally with the XML file type, the current JPK type, the header
        /// id and the delegat callback so the dialog can update the grid row.
        /// </summary>
        private void mnu_PodpiszWZewnetrznejAplikacji_Click(object sender, EventArgs e)
        {
            try
            {
              

                // GetCheckedRows returns only ticked rows, so a highlighted but unticked row does
                // not count toward the required single row.
                GridEXRow[] list = gridEXLista.GetCheckedRows();
                if (list.Length is not 1)
                {
                    MessageBox.Show("Żeby podpisać, proszę zaznaczyć jedną pozycję.",
                       caption: "Podpisywanie...",
                        buttons: MessageBoxButtons.OK,
                        icon: MessageBoxIcon.Warning);
                    return;
                }

                //Zerowanie UPO
                string sIdNaglowka = list[0].Cells["Id"].Value.ToString();
                // The header id is concatenated straight into the UPDATE text, so it must be the
                // numeric Id cell value.
                BaseData.WstawWartosc("Update tbl_Naglowek set UPO = 0 where id =" + sIdNaglowka);
                // After UPO is reset to 0 in the table, the grid row's UPO status image is
                // refreshed with the parameter -1.
                OdswiezWierszGrida(Convert.ToInt32(sIdNaglowka), "Ustaw obrazek statusu upo parametrem", "-1");

                //Wywołanie formularza z okienkiem podpisu zewnętrzną aplikacją
                TypyPlikow TypPliku=TypyPlikow.XML;
               
                // The form receives the same delegat the built-in signing path uses, so either
                // route can report status back through one callback.
                frm_PodpisZewnetrznaAplikacja frm_podpisz = new(TypPliku, tp_TypJPK, sIdNaglowka,delegat);
                frm_podpisz.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }

        }
        #endregion
        #region PODPISZ
        /// <summary>
        /// Rebuilds and signs each checked row in turn: it resets UPO, deletes any stored AES and
        /// InitUpload files, and regenerates XML, then AES, then InitUpload, each step only if the
        /// previous one returned true. The InitUpload is XAdES-signed and stored back. Answering No
        /// to the overwrite prompt, or a failed signature, ends the whole loop, not just the
        /// current row.
        /// </summary>
        private void mnu_podpisz_Click(object sender, EventArgs e)
        {
            try
            {
             

                // With zero checked rows the handler warns and stops; any number above zero is
                // processed one row at a time.
                GridEXRow[] rows = gridEXLista.GetCheckedRows();
                if (rows.Length is 0)
                {
                    MessageBox.Show("Brak zaznaczonych pozycji do podpisu.",
                        caption: "Podpisywanie...",
                        buttons: MessageBoxButtons.OK,
                        icon: MessageBoxIcon.Warning);
                    return;
                }
                foreach (var row in rows)
                {
                    var sIdNaglowka = row.Cells["Id"].Text;

                    //wyzerowanie upo w tabeli nagłówek
                    BaseData.WstawWartosc("Update tbl_Naglowek set UPO = 0 where id =" + sIdNaglowka);
                    OdswiezWierszGrida(Convert.ToInt32(sIdNaglowka), "Ustaw obrazek statusu upo parametrem", "-1");

                    //Sprawdzanie czy pliki istnieją już wbazie

                    byte[] bAES = BaseData.PobierzPlikZBazy(TypyPlikow.ZaszyfrowanyAES, tp_TypJPK, sIdNaglowka);                 
                    // Both lookups happen before any deletion, so the overwrite prompt reflects
                    // what was stored when the row was reached.
                    byte[] bInit = BaseData.PobierzPlikZBazy(TypyPlikow.InitUpload, tp_TypJPK, sIdNaglowka);
                    
                    //Sprawdzanie czy istniej zapisane pliki

                    if (bInit != null)
                    {
                        // The prompt appears only when a stored InitUpload exists, since only that
                        // file carries a signature. An existing AES file alone is replaced without
                        // asking.
                        if (MessageBox.Show("Istnieje już podpisany plik w bazie. \nCzy nadpisać plik?", "Podpisywanie...", MessageBoxButtons.YesNo, MessageBoxIcon.Information) is DialogResult.No)
                        {
                            return;
                        }
                    }
                    // The stored files are deleted before regeneration so that
                    // CzyPlikIstniejeWBazie in PodstawowaObrobkaPliku finds them missing and the
                    // AES and InitUpload steps build them again.
                    if (bAES != null)
                    {
                        BaseData.UsunXMLZBazy(TypyPlikow.ZaszyfrowanyAES, tp_TypJPK, sIdNaglowka);
                    }
                    if (bInit != null)
                    {
                        BaseData.UsunXMLZBazy(TypyPlikow.InitUpload, tp_TypJPK, sIdNaglowka);
                    }
                    
                    //Generowanie i obróbka pliku XML
                    if (PodstawowaObrobkaPliku(TypyPlikow.XML, tp_TypJPK, sIdNaglowka))
                    {
                        //Generowanie i obróbka zaszyfrawanego AES
                        if (PodstawowaObrobkaPliku(TypyPlikow.ZaszyfrowanyAES, tp_TypJPK, sIdNaglowka))
                        {
                            //Generowanie i obróbka pliku INIT
                            if (PodstawowaObrobkaPliku(TypyPlikow.InitUpload, tp_TypJPK, sIdNaglowka))
                            {
                                //Podpis InitUpload
                                c_JPK_Sign xmldsig = new c_JPK_Sign();
                                // The InitUpload just written by PodstawowaObrobkaPliku is read
                                // back from the database and signed. A null result means the
                                // signature was not produced.
                                byte[] bSignedDataInit = xmldsig.SignXades(BaseData.PobierzPlikZBazy(TypyPlikow.InitUpload, tp_TypJPK, sIdNaglowka), true);
                                // Returning here skips the remaining checked rows as well as this
                                // one.
                                if (bSignedDataInit == null)
                                {
                                    MessageBox.Show("Plik nie został podpisany", "Podpisywanie...", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Error);
                                    return;
                                }

                                //Zapisywanie pliku InitUploadSigned
                                BaseData.ZapiszXMLNaDysk(Path.GetTempPath() + "InitUpload_" + sIdNaglowka + ".xml", "", bSignedDataInit);
                                // The signed bytes go through a temp file named
                                // InitUpload_<id>.xml because ZapiszXMLDoBazy takes a path. Wyslij
                                // later reads this stored InitUpload and posts it unchanged.
                                BaseData.ZapiszXMLDoBazy(Path.GetTempPath() + "InitUpload_" + sIdNaglowka + ".xml", TypyPlikow.InitUpload, tp_TypJPK, sIdNaglowka);

                                MessageBox.Show("Plik został podpisany i zapisany do bazy", "Podpisywanie...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                // Reports the row as signed through the callback only after the
                                // signed file has been stored.
                                delegat(Convert.ToInt32(sIdNaglowka), "Ustaw podpisany", "TAK");
                            }
                        }
                    }
                }
            }

            catch (Exception err)
            {
                if (MessageBox.Show("Podczas podpisywania pliku Xml wystąpiły błędy " + "\n\n" + err.Message + "\n\nWyświetlić szczegóły?", "Podpisywanie pliku InitUpload", MessageBoxButtons.YesNo, MessageBoxIcon.Error) is DialogResult.No)
                {
                    return;
                }

                MessageBox.Show(err.StackTrace, "Wystąpił błąd podczas pobierania danych", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
        }





        #endregion
        #region WYSYLAC
        /// <summary>
        /// Sends every checked row through Wyslij after a licence check. A result of 0 from
        /// SprawdzWaznoscLicencji stops before any row is touched. Each row's UPO is reset first. A
        /// single summary warning appears if any send returned false, while successes show their
        /// own messages inside Wyslij.
        /// </summary>
        private void mnu_WyslijClick(object sender, EventArgs e)
        {


            try
            {
                //sprawdzanie warunku licencji JPK
                int Warunek = this.SprawdzWaznoscLicencji();
               // Only the value 0 blocks sending; any other licence result lets the loop run.
               if (Warunek == 0)
                {
                    return;
                }

               

                GridEXRow[] rows = gridEXLista.GetCheckedRows();
                if (rows.Length is 0)
                {
                    MessageBox.Show("Brak zaznaczonych pozycji do wyslania.",
                       caption: "Wysyłanie plików JPK...",
                        buttons: MessageBoxButtons.OK,
                        icon: MessageBoxIcon.Warning);
                    return;
                }
                // Stays false unless some Wyslij call returns false, and once true it is never
                // reset, so one failed row is enough to show the summary. Example: three rows
                // returning true, false, true show the warning once.
                bool status = false;
                foreach (var row in rows)
                {
                   
                    var sIdNaglowka = row.Cells["Id"].Text;
                    //wyzerowanie upo w tabeli nagłówek
                    BaseData.WstawWartosc("Update tbl_Naglowek set UPO = 0 where id =" + sIdNaglowka);
                    OdswiezWierszGrida(Convert.ToInt32(sIdNaglowka), "Ustaw obrazek statusu upo parametrem", "-1");
                    // Rows are sent one after another on the UI thread, and each Wyslij call waits
                    // for its HTTP and blob transfers before the next row starts.
                    bool ret = this.Wyslij(tp_TypJPK, sIdNaglowka);
                    if (!ret)
                    {
                        status = true;
                    }
                }

                // Exceptions inside Wyslij are caught there and turned into false, so they reach
                // this summary instead of the outer catch.
                if (status == true) { 
                    MessageBox.Show("Podczas operacji pojawiły się błędy, nie wszystkie pozycje zostały prawidłowo przetworzone....", "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }

        }

        #region PobierzUPO
        /// <summary>
        /// Fetches UPO receipts for every grid row that has a stored ReferenceNumber, not just the
        /// checked ones, by calling pobierzUPOiZapisz per row. The closing message is shown after
        /// the loop whatever the individual fetches produced.
        /// </summary>
        private void mnu_pobierzUPO(object sender, EventArgs e)
        {
            try
            {
                
                // GetRows is used here instead of GetCheckedRows, so no selection is needed and
                // every listed header is tried.
                GridEXRow[] rows = gridEXLista.GetRows();
                foreach (var row in rows)
                {
                    
                    var sIdNaglowka = row.Cells["Id"].Text;

                    // ReferenceNumber is written by Wyslij after a successful InitUpload, so rows
                    // never sent come back empty and are skipped below.
                    string sReferenceNumber = BaseData.DajWartosc(
                        "Select ReferenceNumber from tbl_naglowek where id = " + sIdNaglowka);
                    //Wywołanie funkcji pobierania UPO
                    if (sReferenceNumber != "")
                    {
                        this.pobierzUPOiZapisz(sReferenceNumber, sIdNaglowka);

                    }
                   
                }
               
                // This message is shown even when no row had a reference number and nothing was
                // fetched.
                MessageBox.Show("Dostepne UPO zostały zapisane.",
                   caption: "Urzędowe poświadczenia odbioru...",
                    buttons: MessageBoxButtons.OK,
                    icon: MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }            
        }

        /// <summary>
        /// Shows the stored UPO for exactly one checked row. It writes the bytes to a temp file and
        /// opens it with PodgladXml. The file extension is chosen from the header's UPO column: the
        /// value "3" gives a .pdf file and any other value a .json file.
        /// </summary>
        private void mnu_WyświetlUPO_Click(object sender, EventArgs e)
        {
            try
            {
                GridEXRow[] rows = gridEXLista.GetCheckedRows();
                if (rows.Length is not 1)
                {
                    MessageBox.Show("Żeby wyświetlić podgląd, proszę zaznaczyć jedną pozycję.",
                       caption: "Podgląd...",
                        buttons: MessageBoxButtons.OK,
                        icon: MessageBoxIcon.Warning);
                    return;
                }
               string sIdNaglowka = rows[0].Cells["Id"].Text;

                // A null result means no UPO file of this JPK type is stored for the header, so
                // there is nothing to preview.
                byte[] b = BaseData.PobierzPlikZBazy(TypyPlikow.UPO, tp_TypJPK, sIdNaglowka);
                if (b is null)
                {
                    MessageBox.Show("Dla tego pliku, nie wygenerowano UPO",
                       caption: "Podgląd...",
                        buttons: MessageBoxButtons.OK,
                        icon: MessageBoxIcon.Warning);
                    return;
                }
               //Zapisanie formatu pdf do pliku

              if( BaseData.DajWartosc("Select UPO from tbl_naglowek where id= '" + sIdNaglowka+"'")=="3")
              {
                // The temp name is <id>Upo.pdf, so a later preview of the same header overwrites
                // the earlier file.
                BaseData.ZapiszXMLNaDysk(Path.GetTempPath() +sIdNaglowka + "Upo.pdf", "", b);
                  PodgladXml(Path.GetTempPath() + sIdNaglowka + "Upo.pdf");

                  
                }
              else
              {
                // Any UPO value other than "3" is written as <id>Upo.json. The same bytes are
                // shown, only the extension differs.
                BaseData.ZapiszXMLNaDysk(System.IO.Path.GetTempPath() + sIdNaglowka + "Upo.json", "", b);
                PodgladXml(Path.GetTempPath() +sIdNaglowka+ "Upo.json");
              }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }
        #endregion

        #endregion
       
        #region WYSYLAC
        /// <summary>
        /// Sends one header in three stages. It POSTs the stored signed InitUpload, cuts the blob
        /// base URL, SAS token and blob names out of the raw response text, and reads
        /// ReferenceNumber from its JSON form. It uploads the stored AES file to each named blob,
        /// then POSTs FinishUpload with the reference number and blob names. Every handled failure
        /// shows a message and returns false; success marks the row sent through delegat.
        /// </summary>
        private bool Wyslij(TypyJPK tp_TypJPK, string sIdNaglowka)
        {
            try
            {
                RSACryptoServiceProvider PublicKey;

                #region certyfikat "HttpSecureCertificate"

                // This notice is shown on each send while the test gateway is selected, so sending
                // several rows shows it once per row.
                if (BaseData.BramkaMF == "Testowa") {

                    DialogResult dialogResult = MessageBox.Show("Plik zostanie wysłany na bramkę testową, po testach ustaw bramkę produkcyjną.",
                        "Uwaga", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // The certificate is loaded from the configured key path. An empty or invalid path
                // throws here, and the general catch below turns it into a message and false.
                X509Certificate2 certificate = new X509Certificate2(BaseData.SciezkaKluczaMF);
                PublicKey = (RSACryptoServiceProvider)certificate.PublicKey.Key;

                WebRequestHandler handler = new WebRequestHandler();
                var certificate2 = new X509Certificate2(certificate);
                handler.ClientCertificates.Add(certificate2);
                #endregion

                string sCommand;
                #region Wysylka komendy InitUpload, pobranie adresu Azure oraz Accesskey
                // The BramkaMF setting picks the endpoint: "Produkcyjna" selects the production
                // storage API and any other value the test one.
                if (BaseData.BramkaMF == "Produkcyjna")
                {
                    URI = @"https://e-dokumenty.mf.gov.pl/api/Storage/";
                }
                else

                {
                    URI = @"https://test-e-dokumenty.mf.gov.pl/api/Storage/";
                }
                string strRelativePath = "";
                string strFileName = "";
                string strAccessKey = "";
                string sPostBlobNameList = "";

                // The callback replaces any earlier global handler and accepts a server
                // certificate only when the TLS check reported no policy errors.
                ServicePointManager.ServerCertificateValidationCallback = (object sender,
                   X509Certificate cert, X509Chain chain,
                   System.Net.Security.SslPolicyErrors sslPolicyErrors) =>
                   {
                       return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                   };

                sCommand = "";
                // Against the test gateway the command adds enableValidateQualifiedSignature=false
                // so the service skips checking the qualified signature.
                if (BaseData.BramkaMF == "Produkcyjna")
                {
                    sCommand = "InitUploadSigned";
                }
                if (BaseData.BramkaMF == "Testowa")
                {
                    sCommand = "InitUploadSigned?enableValidateQualifiedSignature=false";
                }

                InitUploadSignedResponse jsonResponse = null;
                string exportedParameters = string.Empty;
                // exportedParameters is empty, so the request URL is just the storage API base
                // followed by the command.
                WebRequest request = WebRequest.Create(string.Format("{0}{1}{2}", URI, sCommand, exportedParameters));
                string strPath = "";                        
                // The stored InitUpload is also written to the temp file that mnu_podpisz used for
                // the signed copy.
                strPath = Path.GetTempPath() + "InitUpload_" + sIdNaglowka + ".xml";
                var bInit = BaseData.PobierzPlikZBazy(TypyPlikow.InitUpload, tp_TypJPK, sIdNaglowka);
                BaseData.ZapiszXMLNaDysk(strPath, "", bInit);
                //Dodanie InitUpload

                ((HttpWebRequest)request).ContentType = "application/json";
                ((HttpWebRequest)request).ContentType = "text/xml; encoding='utf-8'";
                ((HttpWebRequest)request).ContentLength = bInit.Length;
                ((HttpWebRequest)request).Timeout = 10000;
                ((HttpWebRequest)request).Method = "POST";
                ((HttpWebRequest)request).AutomaticDecompression = DecompressionMethods.GZip;

                // The body is the signed InitUpload XML as stored. The second ContentType
                // assignment replaces the first, so the request is sent as text/xml, with a 10000
                // ms (10 second) timeout.
                Stream requestWriter = request.GetRequestStream();
                requestWriter.Write(bInit, 0, bInit.Length);
                //Zamkniecie requestu
                requestWriter.Close();
                string res = "";

                // A WebException that carries no response shows its own message and returns false,
                // like one that carries a response.
                try
                        {
                    // Only a 200 response is read and parsed. Any other success code leaves res
                    // empty and jsonResponse null, and the slicing below then throws into the
                    // general catch, which returns false.
                    var response = (HttpWebResponse)request.GetResponse();
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // res keeps the raw JSON text because the upload address, SAS token and
                        // blob names are sliced from it as strings, while ReferenceNumber comes
                        // from the parsed object.
                        res = ReadStringFromResponse(response);
                        jsonResponse = JsonConvert.DeserializeObject<InitUploadSignedResponse>(res);
                    }
                }
                catch (WebException ex)
                {
                    // This handles a WebException with no response attached; the existing comment
                    // at the try covers the mirror case.
                    if (ex.Response == null)
                    {
                        MessageBox.Show("Wystąpił błąd :" + ex.Message, "InitUpload...");
                        return false;
                    }
                    using (var r = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        var responseText = r.ReadToEnd();
                        MessageBox.Show("Wystąpił błąd :" + responseText, "InitUpload...");
                        return false;
                    }
                }

               
                //Usuwanie
                strRelativePath = res.Remove(0, res.IndexOf("https://taxdocumentstorage"));
                strRelativePath = strRelativePath.Remove(strRelativePath.IndexOf("blob.core.windows.net") + 22);
                // The reference number is stored on the header so mnu_pobierzUPO can later request
                // the UPO for this send.
                var sReferenceNumber = jsonResponse.ReferenceNumber.ToString();
                //Zapis w tabeli
                SqlConnection conn = new SqlConnection(BaseData.CurrCnnStr);
                // Unlike the other queries in this file, this UPDATE passes its values as
                // parameters.
                SqlCommand cmd = new SqlCommand("", conn);
                string s = "update tbl_naglowek set ReferenceNumber = @ReferenceNumber where id = @Id";
                cmd.CommandText = s;
                cmd.Parameters.AddWithValue("@ReferenceNumber", sReferenceNumber);
                cmd.Parameters.AddWithValue("@Id", sIdNaglowka);
                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();
                conn.Dispose();

                // Splitting on "BlobName" gives one segment per blob entry plus a leading segment
                // before the first one, with at most 100 segments. Only segments that contain
                // "FileName" are used.
                string[] sTable = res.Split(new string[] { "BlobName" }, 100,
                           StringSplitOptions.None);
                for (int i = 0; i < sTable.Length; i++)
                {
                   
                    // The leading segment and any text without "FileName" are skipped, so a
                    // response without blob entries uploads nothing.
                    if (sTable[i].Contains("FileName"))
                    {
                        // Three characters are dropped on each side of the blob name. Example: a
                        // segment starting ":"a.aes","FileName" loses ":" at the front and ","
                        // before FileName, leaving a.aes.
                        strFileName = sTable[i].Remove(sTable[i].IndexOf("FileName") - 3).Remove(0, 3);
                        // The SAS token is taken from the first "sv" in the segment up to three
                        // characters before "Method", so it keeps the query parameters that
                        // StorageCredentials accepts as a SAS token.
                        strAccessKey = sTable[i].Substring(sTable[i].IndexOf("sv"));
                        strAccessKey = strAccessKey.Remove(strAccessKey.IndexOf("Method") - 3);
                        // Names are joined with a trailing comma. FinishUpload removes the last
                        // character, so "a.aes,b.aes," becomes "a.aes,b.aes".
                        sPostBlobNameList += strFileName + ",";

                        #endregion
                        

                        // The blob address is the base URL, then the reference number as the
                        // container segment, then the blob name.
                        Uri uri = new Uri(strRelativePath + sReferenceNumber + "/" + strFileName);
                        var accCreds = new StorageCredentials(strAccessKey);

                        #region WyslanieZIP.AES
                          // Each matched blob entry gets the same local file: the stored AES
                          // archive written to JPKVAT_<id>.xml.zip.aes.
                          string strPathJPK = Path.GetTempPath() + "JPKVAT_" + sIdNaglowka + ".xml.zip.aes";
                          BaseData.ZapiszXMLNaDysk(strPathJPK, "", BaseData.PobierzPlikZBazy(TypyPlikow.ZaszyfrowanyAES, tp_TypJPK, sIdNaglowka));
                        // The blob client is authorised by the SAS token alone, without an account
                        // key.
                        CloudBlockBlob blockBlob = new CloudBlockBlob(uri, accCreds);
                        using (var fs = new FileStream(strPathJPK, FileMode.Open))
                        {
                            try
        {
                                blockBlob.UploadFromStream(fs);
        }
                            catch (Exception ex1)
        {
                                MessageBox.Show(ex1.Message);
                                return false;
        }
        
                        }
                        #endregion
                    }
                }

                #region FinishUpload

                // FinishUpload is posted to the same base URI chosen above for InitUpload, so both
                // go to the same gateway.
                request = WebRequest.Create(string.Format("{0}{1}", URI, "FinishUpload"));
                ((HttpWebRequest)request).ContentType = "application/json";
                ((HttpWebRequest)request).Method = "POST";
                ((HttpWebRequest)request).AutomaticDecompression = DecompressionMethods.GZip;
                FinishUploadRequest finishUploadRequest = new FinishUploadRequest();
                finishUploadRequest.ReferenceNumber = sReferenceNumber;
                // The joined names are sent as one array element holding a comma-separated string.
                // If no blob entry was matched the string is empty, Remove(-1) throws and the
                // general catch returns false.
                finishUploadRequest.AzureBlobNameList = new string[] { sPostBlobNameList.Remove(sPostBlobNameList.Length - 1) };

               
                        
                // The request object is serialised with Newtonsoft defaults, so its JSON property
                // names follow the FinishUploadRequest members.
                string strPostJSON = JsonConvert.SerializeObject(finishUploadRequest);
                    
                // The serialised JSON is handed to WriteJSONToRequest to be written as the request
                // body.
                WriteJSONToRequest((HttpWebRequest)request, strPostJSON);

                // A FinishUpload error is shown, the method returns false and the row is
                // not marked as sent.
                try
                {
                    // Closed, so its connection goes back to the pool (two per host: a third send would wait).
                    using (var response = (HttpWebResponse)request.GetResponse())
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        MessageBox.Show("Wybrane pliki zostały wysłane.", "Wysyłanie...");
                       // After a confirmed send the XML is copied to JPKVAT_<id>.xml in the temp
                       // folder, before the row is marked sent.
                       var  bXMLFile = BaseData.PobierzPlikZBazy(TypyPlikow.XML, tp_TypJPK, sIdNaglowka);
                        // Here ZapiszXMLNaDysk is given the folder and the file name separately,
                        // while other calls pass a full path and an empty name.
                        BaseData.ZapiszXMLNaDysk(Path.GetTempPath(), "JPKVAT_" + sIdNaglowka + ".xml", bXMLFile); 
                        //Aktualizacja statutu na wysłany
                        delegat(Convert.ToInt32(sIdNaglowka), "Ustaw wysłany", "TAK");
                    }
                }
                catch (WebException ex)
                {

                    // The error body returned by the gateway is shown so the service's own reason
                    // for refusing FinishUpload is visible.
                    using (var r = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        var responseText = r.ReadToEnd();
                        MessageBox.Show("Wystąpił błąd :" + responseText, "FinishUpload...");
                        return false;
                      
                    }
                }
                
            #endregion
                  }



            //Obsługa błędów        
            catch (WebException wex)
            {
                // The response text is read only when the exception carries a response.
                if (wex?.Response != null)
                {
                    // The body is read and the reader closed, but nothing is shown. A WebException
                    // reaching this catch comes from a step outside the two inner try blocks and
                    // ends in a silent false.
                    using (var r = new StreamReader(wex.Response.GetResponseStream()))
                    {
                        var responseText = r.ReadToEnd();
                    }
                }
                // The caller's summary warning is the only notice the user gets for this case.
                return false;

            }

            catch (Exception e)
            {
                // Covers non-web failures such as an unreadable certificate, a missing file or the
                // string slicing above.
                MessageBox.Show(e.Message);
                return false;
            }



            // This returns true only when no handler above returned false, so the caller's
            // error summary counts every failed send.
            return true;
        }
        #endregion




        /// <summary>
        /// Generates one file type for a header and stores it in the database. It returns true when
        /// the file is stored or already present and is left as it is. It returns false on a
        /// refused prompt, an unsupported form variant, a missing MF key path or a failed save. A
        /// stored file is regenerated when it is missing or when the header status is "Niewysłany".
        /// The caller must run XML, then AES, then InitUpload, because the AES step fills oDaneAes,
        /// which GenerujInitUpload reads.
        /// </summary>
        public bool PodstawowaObrobkaPliku(TypyPlikow tp_TypPliku, TypyJPK tp_TypJPK, string sIdNaglowka)
        {
            try
            {
                //czy plik został już zapisany
                bool bPlikW = CzyPlikIstniejeWBazie(tp_TypPliku, tp_TypJPK, sIdNaglowka);
                // Status decides regeneration: "Wysłany" asks before overwriting, "Niewysłany"
                // always regenerates, and any other value regenerates only when the file is
                // missing.
                string sStatus = BaseData.DajWartosc("Select status from tbl_naglowek where id = " + sIdNaglowka);

                // The creation date is stamped on every call, even when the stored file is kept
                // and nothing is generated.
                BaseData.DajWartosc("Update tbl_naglowek set DataWytworzeniaJPK = getdate() where id = " + sIdNaglowka);

                // Declining the prompt leaves sStatus as "Wysłany", so an existing file is then
                // kept and the method returns true.
                if (sStatus == "Wysłany")
                {
                    DialogResult dialogResult = MessageBox.Show("Plik był już wysłany czy chcesz nadpisać istniejący plik xml?", "Zapis pliku...", MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.Yes)
                    {
                        //wykasowanie licznika wysłania
                        BaseData.DajWartosc("Update tbl_naglowek set status = 'Niewysłany' where id = " + sIdNaglowka);
                        sStatus = "Niewysłany";
                    }
                }
                // Example: a stored XML with status "Niewysłany" is rebuilt; a stored XML with
                // status "Wysłany" and the answer No is kept.
                if (bPlikW == false || sStatus == "Niewysłany")
                {
                    //Deklaracje
                    string sFilePath = "";

                    //Pobieranie okresu dla którego wygenerowane będą pliki XML
                    string sOkres = BaseData.DajWartosc("Select okres from tbl_Naglowek where id =" + sIdNaglowka);


                    //##########################################################################################
                    //##########################################################################################
                    //####################################  P L I K    X M L ####################################
                    //##########################################################################################
                    //##########################################################################################
                    if (tp_TypPliku == TypyPlikow.XML)
                    {

                        // Each header's stan is the sum of 1 when it has sales and 2 when it has
                        // purchases. The query returns only headers missing at least one side: 0
                        // means neither, 1 means sales without purchases, 2 means purchases
                        // without sales. A header with both sides is absent, so no warning follows
                        // for it.
                        string s = "set nocount on create table #sm (Id int, typ int) insert into #sm select distinct IdNaglowka, 1 from tbl_Sprzedaz insert into #sm select distinct IdNaglowka, 2 from tbl_Zakup select n.id, isnull(s.typ, 0) + isnull(z.typ, 0) as stan from tbl_Naglowek n left outer join #sm s on n.id = s.Id and s.typ = 1 left outer join #sm z on n.id = z.Id and z.typ = 2 where isnull(s.id, 0) = 0 or isnull(z.id, 0) = 0  drop table #sm; ";

                        SqlDataAdapter da = new(s, BaseData.CurrCnnStr);
                        try
                        {
                            // The empty-side warnings are only checked for JPK_VAT; other JPK
                            // types go straight to generation.
                            if (tp_TypJPK == TypyJPK.JPK_VAT)
                            {
                                if (_Ds.Tables["SprzZakup"] != null)
                                {
                                    _Ds.Tables["SprzZakup"].Rows.Clear();
                                }
                                string sZmienna = "";
                                // Rows are cleared first and then refilled, so the shared _Ds
                                // table holds only this query's result and does not build up
                                // across calls.
                                da.Fill(_Ds, "SprzZakup");
                                DataRow[] foundRows;
                                // Example: with the result rows (5, 1) and (7, 0), header 5 gives
                                // "1" (no purchases) and header 8 finds no row and gives "".
                                foundRows = _Ds.Tables["SprzZakup"].Select("Id =" + sIdNaglowka);

                                if (foundRows.Length != 0)
                                {
                                    // The stan value is read from column 1 of the first matching
                                    // row.
                                    sZmienna = foundRows[0][1].ToString();
                                }
                                da.Dispose();

                                // An empty value means the header has both sales and purchases, so
                                // no question is asked.
                                if (sZmienna != null && sZmienna != "")
                                {
                                    // Each of the three values leads to its own Yes/No prompt
                                    // naming the missing side. Answering No stops with false
                                    // before any XML is generated.
                                    if (Convert.ToInt32(sZmienna) == 0)
                                    {
                                        DialogResult dialogResult = MessageBox.Show("Brak pozycji przeznaczonych do exportu w pliku JPK VAT za okres " + sOkres + ". Czy kontynuować mimo to?", "Uwaga...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                        if (dialogResult == DialogResult.No)
                                        {
                                            return false;
                                        }
                                    }
                                    if (Convert.ToInt32(sZmienna) == 1)
                                    {
                                        DialogResult dialogResult = MessageBox.Show("Brak pozycji zakupu przeznaczonych do exportu w pliku JPK VAT za okres " + sOkres + ". Czy kontynuować mimo to?", "Uwaga...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                        if (dialogResult == DialogResult.No)
                                        {
                                            return false;
                                        }
                                    }
                                    if (Convert.ToInt32(sZmienna) == 2)
                                    {
                                        DialogResult dialogResult = MessageBox.Show("Brak pozycji sprzedaży przeznaczonych do exportu w pliku JPK VAT za okres " + sOkres + ". Czy kontynuować mimo to?", "Uwaga...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                                        if (dialogResult == DialogResult.No)
                                        {
                                            return false;
                                        }

                                    }

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure in this check only warns; the XML is still generated
                            // afterwards.
                            MessageBox.Show("Podczas pobierania danych napotkano błąd: " + ex.Message, "Uwaga...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        finally
                        {
                            da.Dispose();
                        }
                        //-----------------------------------------------
                        // Generowanie plików oraz wysyłka
                        //-----------------------------------------------

                        //GENEROWANIE PLIKU XML             
                        sFilePath = GenerowaniePlikow.GenerujXML(tp_TypJPK, sIdNaglowka);
                        // An empty path means GenerujXML does not handle this form variant. The
                        // empty path then makes the method return false below without saving.
                        if (sFilePath == "")
                        {
                            {
                                MessageBox.Show("Nie obsługiwany Wariant formularza  ", "Uwaga...",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                            }
                        }


                    }
                    //##########################################################################################
                    //##########################################################################################
                    //########################  P L I K    Z A S Z Y F R O W A N Y    A E S #####################
                    //##########################################################################################
                    //##########################################################################################

                    if (tp_TypPliku == TypyPlikow.ZaszyfrowanyAES)
                    {
                        // An empty key path stops the AES step before any encryption is tried.
                        if (BaseData.SciezkaKluczaMF == "")
                        {
                            MessageBox.Show("Brak wskazania na klucz publiczny Ministerstwa Finansów", "Przejdź do panelu ustawień i wskaż właściwą sćieżkę",
                                           MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;

                        }
                        // The generated AES data is kept in the form field oDaneAes and read again
                        // by the InitUpload step that the caller runs next.
                        oDaneAes = GenerowaniePlikow.GenerujZaszyfrowanyAES(tp_TypJPK, sIdNaglowka);

                        DaneAES a11;
                        a11 = (DaneAES)oDaneAes;
                       
                        sFilePath = a11.sciezkaZip + ".aes";

                    }


                    //##########################################################################################
                    //##########################################################################################
                    //####################################  I N I T   U P L O A D   ############################
                    //##########################################################################################
                    //##########################################################################################

                    if (tp_TypPliku == TypyPlikow.InitUpload)
                    {
                        // When no InitUpload is stored, which is always so after mnu_podpisz
                        // deleted it, the AES data is generated again into oDaneAes before the
                        // InitUpload is built from it.
                        if (BaseData.PobierzPlikZBazy(TypyPlikow.InitUpload,tp_TypJPK,sIdNaglowka)==null)                      
                        {
                            oDaneAes = GenerowaniePlikow.GenerujZaszyfrowanyAES(tp_TypJPK,sIdNaglowka);
                            DaneAES a11 = (DaneAES)oDaneAes;
                            sFilePath = a11.sciezkaZip + ".aes";
                        }                        
                        // The InitUpload is built from whatever oDaneAes holds at this point, and
                        // its path replaces any path set just above.
                        sFilePath =GenerowaniePlikow.GenerujInitUpload(tp_TypJPK, sIdNaglowka,oDaneAes);
                    }

                    //After the file is generated we are saving it to the database
                    if (sFilePath != "")
                    {
                        // Saving is the only step that reaches the database for XML, AES and
                        // InitUpload alike. A failed save returns false so the caller's chain
                        // stops.
                        if (!BaseData.ZapiszXMLDoBazy(sFilePath, tp_TypPliku, tp_TypJPK, sIdNaglowka))
                            return false;

                    }
                    else
                        return false;
                }
                // True is also reached without generating anything, when the file exists and the
                // status does not force a rebuild.
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends one HTTP request and returns the response body as text. A body, when given, is
        /// written with its exact length. On a WebException it shows the server's error text and
        /// returns null. Other exception types are not caught and reach the caller.
        /// </summary>
        private string performRESTRequest(string destinationUrl, string method = "POST", string contentType = "application/json; encoding='utf-8'", byte[] body = null)
        {

            try
            {
                // The handler is added to the global callback with +=, so it stays attached for
                // all later requests in the process.
                ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) =>
                {
                    return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
                };
                var req = (HttpWebRequest)WebRequest.Create(destinationUrl);
                // A fixed browser-style user agent string is sent with every request.
                req.UserAgent = @"Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.0; WOW64; Trident/4.0; SLCC1; .NET CLR 2.0.50727; Media Center PC 5.0; .NET CLR 3.5.21022; .NET CLR 3.5.30729; .NET CLR 3.0.30618; InfoPath.2; OfficeLiveConnector.1.3; OfficeLivePatch.0.0)";
                req.Method = method;
                req.ContentType = contentType;
                // Without a body no request stream is opened, which suits GET requests.
                if (body != null)
                {
                    req.ContentLength = body.Length;
                    Stream stream = req.GetRequestStream();
                    stream.Write(body, 0, body.Length);
                    stream.Close();
                }

                // Statuses that raise a WebException go to the catch. Any response that does not
                // raise one is returned as text whatever its code.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();

                using (var streamReader = new StreamReader(response.GetResponseStream()))
                {
                    var result = streamReader.ReadToEnd();
                    return result;
                }
            }
            catch (WebException webex)
            {

                // The error response body is shown, and the method then falls through to return
                // null.
                using (var sr = new StreamReader(webex.Response.GetResponseStream()))
                {
                    var textResponse = sr.ReadToEnd();
                    //Tutaj jeżeli będzie problem
                    MessageBox.Show("BŁĄD! " + textResponse);
                }
            }

            // Null signals to the caller that the request failed and the error was already shown.
            return null;

        }
        /// <summary>
        /// Decrypts &lt;plik&gt;.aes into &lt;plik&gt; using the given key and the IV read from
        /// &lt;plik&gt;.IV, with the default Aes mode and padding. IO and cryptographic errors are
        /// only printed to the console and leave any existing output file as it was.
        /// </summary>
        private static void deszyfrujArchiwum(byte[] haslo, string plik)
        {
            Console.WriteLine();
            Console.WriteLine("Deszyfrowanie pliku " + plik);
            Console.WriteLine();
            try
            {
                // The whole encrypted file is read into memory and decrypted in one
                // TransformFinalBlock call.
                byte[] input = File.ReadAllBytes(plik + ".aes");
                Aes aesAlg = Aes.Create();
                aesAlg.Key = haslo;
                // The key must be 16, 24 or 32 bytes and the IV 16 bytes; otherwise the setter
                // throws CryptographicException, which the catch below prints.
                aesAlg.IV = File.ReadAllBytes(plik + ".IV");
                ICryptoTransform decryptor = aesAlg.CreateDecryptor();
                // A wrong key or IV usually surfaces here as a padding CryptographicException, and
                // then no output file is written.
                input = decryptor.TransformFinalBlock(input, 0, input.Length);
                File.WriteAllBytes(plik, input);
            }
            catch (IOException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch (CryptographicException ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Hashes the input with SHA-256 and returns the 32-byte digest, which matches the AES-256
        /// key size deszyfrujArchiwum accepts.
        /// </summary>
        private static byte[] GetKey(byte[] key)
        {
            //uzgadnianie klucza za pomocą SHA256
            SHA256 sha = SHA256.Create();
            // TransformFinalBlock on a fresh instance hashes the whole input in one step, so Hash
            // then holds the complete digest.
            sha.TransformFinalBlock(key, 0, key.Length);
            return sha.Hash;

        }
        /// <summary>
        /// Copies the string's UTF-16 code units as raw bytes, two per character, in the machine's
        /// byte order. Example on little-endian x86: "ab" becomes 61 00 62 00. An empty string
        /// gives an empty array.
        /// </summary>
        private static byte[] GetBytes(string str)
        {
            //konwertowanie stringa na tablicę byte[]
            char[] chars = str.ToCharArray();
            // Each char is 2 bytes, so the array length is twice the character count.
            byte[] bytes = new byte[chars.Length * sizeof(char)];
            Buffer.BlockCopy(chars, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Checks whether a non-empty plikXml value is stored for the header, file type and JPK
        /// type. PodstawowaObrobkaPliku uses the answer to decide whether to generate the file.
        /// </summary>
        private bool CzyPlikIstniejeWBazie(TypyPlikow tp_TypPliku, TypyJPK tp_TypJPK, string IdNaglowka)
        {
            // Both enum values are sent as their integer codes, because tbl_Pliki stores TypPliku
            // and TypJPK as numbers.
            object o = BaseData.DajObiekt("Select plikXml from tbl_Pliki where TypPliku = " + Convert.ToInt32(tp_TypPliku).ToString() + " and TypJPK = " + Convert.ToInt32(tp_TypJPK).ToString() + "and IdNaglowka = " + IdNaglowka);
            //Jezeli pliku nie znaleziono w bazie to żeby utworzyć nowy 
            if (o is null)
            {
                return false;
            }
            else
            {
                // A value whose text is empty, such as a DBNull whose ToString is "", counts as no
                // file.
                if (o.ToString() == "")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// Opens the given file in Notepad when Shift is held and in Chrome otherwise, without
        /// waiting for the program to close.
        /// </summary>
        public void PodgladXml(string sJPK)
        {
            try
            {
                // ModifierKeys is read when the preview runs, so Shift must be held while choosing
                // the menu item.
                if ((ModifierKeys & Keys.Shift) != 0)
                {
                    Process.Start("Notepad.exe", sJPK);
                }
                else
                {
                    Process.Start("Chrome.exe", sJPK);
                }

            }
            catch
            {
                // Every start failure, including a missing Notepad or a missing file, shows this
                // same Chrome message.
                MessageBox.Show("Brak przeglądarki chrome.");
            }
        }
    }
}
