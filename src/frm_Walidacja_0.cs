/*
 * Validates a JPK XML file without a form of its own. It picks the XSD from
 * frm_Lista.PobierzTYPJPK and, for JPK_V7, JPK_VAT, JPK_FA and VAT_UE, from which namespace string
 * appears in the root's inner markup. Messages reach the log through BaseData.DelegatWalidacja,
 * which frm_Walidacja points at its DodajLog. The constructors can open the WalidacjaXML window
 * through BaseData.WywolajOkno before validating. The byte-array constructor first writes the data
 * to a fixed temporary file. Walidacja resets bPoprawny, and ValidationCallBack clears it on any
 * message. The result comes back from Walidacja or, after a validating constructor, through
 * PoprawnyPlik.
 */
using System;
using System.Windows.Forms;
using Janus.Windows.UI.Dock;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace JPK
{
	public class frm_Walidacja_0
	{
        /// <summary>
        /// Starts true and is reset at the start of every Walidacja. It is cleared by any schema
        /// message or by an exception.
        /// </summary>
        private bool bPoprawny = true;
        /// <summary>
        /// Walidacja copies its argument here before reading, because the callback runs inside the
        /// Read loop and checks this flag.
        /// </summary>
        private bool bShowWindow = false;

        /// <summary>
        /// Constructors cannot return a value, so this property is how callers of the validating
        /// constructors get the result.
        /// </summary>
        public bool PoprawnyPlik
        {
            get { return bPoprawny; }
            private set { value = bPoprawny; }
        }

        /// <summary>
        /// Only opens the window. Validation happens when the caller later invokes Walidacja.
        /// </summary>
        public frm_Walidacja_0(bool _bShowWindow)
        {
            if (_bShowWindow)
            {
                BaseData.WywolajOkno(BaseData.E_Okna.WalidacjaXML);
            }
        }
        public frm_Walidacja_0(string sSciezka, bool _bShowWindow, bool bSilenceMode)
        {
            if (_bShowWindow)
            {
                BaseData.WywolajOkno(BaseData.E_Okna.WalidacjaXML);
            }
            Walidacja(sSciezka, _bShowWindow, bSilenceMode);
        }
        public frm_Walidacja_0(byte[] aPlik, bool _bShowWindow, bool bSilenceMode)
        {
            // The name is fixed, so every call overwrites the same temporary file.
            string sPlik = Path.GetTempPath() + "XmlTemp.xml";
            BaseData.ZapiszXMLNaDysk(sPlik, "", aPlik);
            
            if (_bShowWindow)
            {
                BaseData.WywolajOkno(BaseData.E_Okna.WalidacjaXML);
            }
            // Validates the saved copy rather than the bytes.
            Walidacja(sPlik, _bShowWindow, bSilenceMode);
        }

        public bool Walidacja(string Sciezka, bool _bShowWindow, bool bSilenceMode)
		{
            // The reset keeps a failure from a previous call on the same object from carrying
            // over.
            bPoprawny = true;
            bShowWindow = _bShowWindow;

			try
			{
                // An empty path returns false at once, without showing any message box.
                if (Sciezka == "") { return false; }

                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
				settings.ValidationType = System.Xml.ValidationType.Schema;
				settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessInlineSchema;
				settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ProcessSchemaLocation;
				settings.ValidationFlags |= System.Xml.Schema.XmlSchemaValidationFlags.ReportValidationWarnings;

				settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(ValidationCallBack);

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // The document is loaded only to look for namespace strings. A malformed file
                // throws here and ends in the catch below.
                doc.Load(Sciezka);

                string Schemat = "";

				// The checks are substring searches, and each matching branch adds its schema. If
				// two strings occur, both schemas are added and Schemat names the later branch.
				// For example, a file containing both V7 strings of the second series ends with
				// "schemat_JPK_V7K(2).xsd". If none occurs, no schema is added and Schemat stays
				// empty.
				if(frm_Lista.PobierzTYPJPK().ToString()=="JPK_V7")
				{
                    if (doc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2020/05/08/9393/")) //V7M(1)
                    {
                        Schemat = "schemat_JPK_V7M.xsd";
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2020/05/08/9393/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2020/05/08/9394/")) //V7K(1)
                    {
                        Schemat = "schemat_JPK_V7K.xsd";
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2020/05/08/9394/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2021/12/27/11148/")) //V7M(2)
                    {
                        Schemat = "schemat_JPK_V7M(2).xsd";
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2021/12/27/11148/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2021/12/27/11149")) //V7K(2)
                    {
                        Schemat = "schemat_JPK_V7K(2).xsd";
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2021/12/27/11149/", Schemat);
                    }
                }

                if (frm_Lista.PobierzTYPJPK().ToString() == "JPK_VAT")
				{
                    if (doc.DocumentElement.InnerXml.Contains("http://jpk.mf.gov.pl/wzor/2016/10/26/10261/"))
                    {
                        Schemat = "SchematDoWalidacji_JPK_VAT_2.xsd";
                        settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2016/10/26/10261/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://jpk.mf.gov.pl/wzor/2017/11/13/1113/"))
                    {
                        Schemat = "Schemat_JPK_VAT(3)_v1-1.xsd";
                        settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2017/11/13/1113/", Schemat);
                    }
                }
                if (frm_Lista.PobierzTYPJPK().ToString() == "JPK_FA")
				{
                    if (doc.DocumentElement.InnerXml.Contains("http://jpk.mf.gov.pl/wzor/2016/03/09/03095/"))
                    {
                        Schemat = "Schemat_JPK_FA(1)_v1-0.xsd";
                        settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2016/03/09/03095/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://jpk.mf.gov.pl/wzor/2019/03/21/03211/"))
                    {
                        Schemat = "Schemat_JPK_FA(2)_v1-0.xsd";
                        settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2019/03/21/03211/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://jpk.mf.gov.pl/wzor/2019/09/27/09271/"))
                    {
                        Schemat = "Schemat_JPK_FA(3)_v1-0.xsd";
                        settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2019/09/27/09271/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://jpk.mf.gov.pl/wzor/2022/02/17/02171/"))
                    {
                        Schemat = "Schemat_JPK_FA(4)_v1-0.xsd";
                        settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2022/02/17/02171/", Schemat);
                    }
                }
				// JPK_MAG and JPK_KR add their single schema without checking the document's
				// namespace.
				if(frm_Lista.PobierzTYPJPK().ToString()=="JPK_MAG")
				{
                    Schemat = "Schemat_JPK_MAG(1)_v1-0.xsd";
                    settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2016/03/09/03093/", Schemat);
                }
				if(frm_Lista.PobierzTYPJPK().ToString()=="JPK_KR")
				{
                    Schemat = "Schemat_JPK_KR(1)_v1-0.xsd";
                    settings.Schemas.Add("http://jpk.mf.gov.pl/wzor/2016/03/09/03091/", Schemat);
                }
                if (frm_Lista.PobierzTYPJPK().ToString() == "VAT_UE")
                {
                    if (doc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2021/01/12/10293/"))
                    {
                        Schemat = "schemat_VAT_UE.xsd";
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2021/01/12/10293/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2017/01/11/3846/"))
                    {
                        Schemat = "VAT-UE (4)_v1-0E.xsd"; 
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2017/01/11/3846/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2021/01/26/10316/"))
                    {
                        Schemat = "VAT-UEK(5)_v2-1E.xsd"; 
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2021/01/26/10316/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2021/01/12/10294/"))
                    {
                        Schemat = "VAT-UEK(5)_v2-0E.xsd"; 
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2021/01/12/10294/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2020/07/03/9689/"))
                    {
                        Schemat = "VAT-UEK(5)_v1-0E.xsd"; 
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2020/07/03/9689/", Schemat);
                    }
                    if (doc.DocumentElement.InnerXml.Contains("http://crd.gov.pl/wzor/2017/01/11/3845/"))
                    {
                        Schemat = "VAT-UEK(4)_v1-0E.xsd"; 
                        settings.Schemas.Add("http://crd.gov.pl/wzor/2017/01/11/3845/", Schemat);
                    }
                }

                // Reading every node drives the validation, and the using block disposes the
                // reader. Schema problems arrive through ValidationCallBack rather than as
                // exceptions.
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(@Sciezka, settings))
                {
                    while(reader.Read());
                }

                // Logs the chosen schema name with status 0 through reflection. This happens even
                // when bShowWindow is false, unlike the callback. If no delegate is registered,
                // the dereference throws and the catch reports failure.
                System.Delegate del = BaseData.DelegatWalidacja;
                del.Method.Invoke(del.Target, new object[] { "Schemat walidujący: " + Schemat, 0 });

            }
			catch(System.Exception ex) 
			{
                // Load, schema and delegate failures always show this box, even in silence mode,
                // and make the result false.
                System.Windows.Forms.MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
                bPoprawny=false;
                return false;
			}
            // Silence mode suppresses only the verdict boxes, not error reports.
            if (!bSilenceMode)
            {
                if (bPoprawny)
                {
                    System.Windows.Forms.MessageBox.Show("Plik xml jest zgodny ze schematem.", "Walidacja xml", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Plik xml nie jest zgodny ze schematem.", "Walidacja xml", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
            return bPoprawny;
		}

		/// <summary>
		/// Any message, warning or error, marks the file as invalid. Messages are forwarded to the
		/// log only when the window is in use: a warning as status 1 and an error as status 2.
		/// </summary>
		public void ValidationCallBack(object sender, System.Xml.Schema.ValidationEventArgs args)
		{
            try
            {
                bPoprawny = false;
                if (bShowWindow)
                {
                    if (args.Severity == System.Xml.Schema.XmlSeverityType.Warning)
                    {
                        System.Delegate del = BaseData.DelegatWalidacja;
                        del.DynamicInvoke(new object[] { args.Message, 1 });
                    }
                    else
                    {
                        System.Delegate del = BaseData.DelegatWalidacja;
                        del.DynamicInvoke(new object[] { args.Message, 2 });
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Catching here keeps a logging failure from escaping into the reader's Read loop
                // in Walidacja.
                System.Windows.Forms.MessageBox.Show("Operacji nie udało się wykonać, napotkany błąd: " + ex.Message);
            }
        }
	}
}
