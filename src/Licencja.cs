/*
 * CrmLicencja keeps licence state in static fields. PobierzDaneLicencji builds the shared
 * LicenseConnectorService oLic, sets its filter, can refresh the licence, and then copies the
 * start and end dates. WartoscFunkcji, CzyModulDostepny and CzyProduktDostepny ask oLic, so they
 * need a successful PobierzDaneLicencji first. DajDateKoncaModulu and SprawdzWaznoscModulu do not
 * use oLic; they scan the Moduly list, which UstawTestoweModuly fills and WyczyscLicencjaCRM
 * empties.
 */
using System;
using System.Collections.Generic;

using LicenseServerConnector.Services;
using LicenseServerModels.ViewModels;

namespace JPK
{
    static public class CrmLicencja
    {
        static public List<Modul> Moduly = new List<Modul>();
        static public LicenseConnectorService oLic;
        static public DateTime DataRozpoczecia;
        static public DateTime DataWygasniecia;
        /// <summary>
        /// Returns true on success. Any exception below, such as a GuidLicencji that is not in GUID
        /// format or a null sNIP, is handed back through Err with a false result, so callers must
        /// check the return value.
        /// </summary>
        static public bool PobierzDaneLicencji(string GuidLicencji, string sNIP, string sNIPDystrybutora, ref Exception Err, bool RUN_UpdateLicence )
        {
           

            try 
            {

                // Strips dashes and spaces, so a NIP written as 123-456-78-90 reaches the filter
                // as 1234567890.
                sNIP = sNIP.Replace("-", "").Replace(" ", "");
                WyczyscLicencjaCRM();
				// Path.Combine with a single element returns that element unchanged, so sSciezka
				// is just the application base directory.
				string sSciezka = System.IO.Path.Combine(new[] {AppDomain.CurrentDomain.BaseDirectory});

                oLic = new LicenseConnectorService(sSciezka, new LicenseFilterViewModel());
                oLic.SetLicenseFilter(new LicenseFilterViewModel() { LicenseKey = new Guid(GuidLicencji), NIP = sNIP, DatabaseName = BaseData.BazaNB, SpecialField = "" });

                Boolean CzySprawdzic = oLic.CheckProductClaim("RalsaVo E-JPK", "0");

                // Errors from UpdateLicense are swallowed here, so GetLicenseData below still runs
                // with the data oLic already holds.
                try
                {
                    if ( RUN_UpdateLicence )
                    oLic.UpdateLicense();
                }
                catch { }

                LicenseDataViewModel dane_licencji = oLic.GetLicenseData();

                // Both dates are copied as UTC values, without conversion to local time.
                DataRozpoczecia = dane_licencji.StartDateUtc;
                DataWygasniecia = dane_licencji.EndDateUtc;

                if (GuidLicencji == "00000000-0000-0000-0000-000000000000")
                {
                    BazaDemo.CzyDEMO = true;    
                }
                else
                {
                    BazaDemo.CzyDEMO = false;
                }

            }
            catch (Exception ex) 
            { 
                Err = ex;
                return false; 
            }
            return true;
        }
        /// <summary>
        /// Convert.ToDateTime(null) yields DateTime.MinValue, so both dates read as the minimum
        /// after clearing.
        /// </summary>
        static public void WyczyscLicencjaCRM()
        {
            CrmLicencja.Moduly.Clear();
            DataRozpoczecia = Convert.ToDateTime(null);
            DataWygasniecia = Convert.ToDateTime(null);
        }

        #region Wartość Funkcji
        /// <summary>
        /// Needs oLic to have been created by PobierzDaneLicencji; otherwise this throws
        /// NullReferenceException.
        /// </summary>
        static public Int64 WartoscFunkcji(string Funkcja) => oLic.CheckFunctionNumberClaim(Funkcja);
        #endregion
        #region Moduly - przejście na metody wirtualne zamiast lista modułów
        static public bool CzyModulDostepny(string Modul) => oLic.CheckModuleClaim(Modul);
        public static bool CzyProduktDostepny(string Wersja) => oLic.CheckProductClaim("Nasz Bank",Wersja);
        public enum eModuly
        {
            FK2_0,
            ERP,
            Sage50C,
            KIP,
            Windykacja,
            Wielofirmowosc
        }
        /// <summary>
        /// Returns DataDo of the first Moduly entry whose name matches the requested module. An
        /// entry without DataDo gives null. No match gives DateTime.MinValue. Windykacja and
        /// Wielofirmowosc have no branch, so they always get DateTime.MinValue.
        /// </summary>
        static public DateTime? DajDateKoncaModulu(eModuly mod) 
        {
            
            foreach (Modul m in Moduly)
            {
                if( mod == eModuly.FK2_0 && m.sModul == "Sage Symfonia 2.0" )
                {
                    return m.DataDo;
                }
                else if( eModuly.ERP == mod && m.sModul == "Sage Symfonia ERP" )
                {
                    return m.DataDo;
                }
                else if ( eModuly.Sage50C == mod && m.sModul == "Sage Symfonia 50cloud" )
                {
                    return m.DataDo;
                }
                else if( eModuly.KIP == mod && m.sModul == "Sage Kadry i Płace" )
                {
                    return m.DataDo;
                }
            }

            return DateTime.MinValue;
        }
        /// <summary>
        /// True only when a matching entry satisfies DataOd &lt; now &lt; DataDo, with both bounds
        /// exclusive. A null bound makes the lifted comparison false, so such an entry never
        /// counts. Windykacja has no branch and always gives false.
        /// </summary>
        static public bool SprawdzWaznoscModulu(eModuly mod)
        {
            
            foreach (Modul m in Moduly)
            {
                DateTime now = DateTime.Now;
                if ( mod == eModuly.FK2_0 && m.sModul == "Sage Symfonia 2.0" && m.DataDo > now && m.DataOd < now )
                {
                    return true;
                }
                else if ( eModuly.ERP == mod && m.sModul == "Sage Symfonia ERP" && m.DataDo > now && m.DataOd < now )
                {
                    return true;
                }
                else if ( eModuly.Sage50C == mod && m.sModul == "Sage 50c" && m.DataDo > now && m.DataOd < now )
                {
                    return true;
                }
                else if ( eModuly.KIP == mod && m.sModul == "Sage Kadry i Płace" && m.DataDo > now && m.DataOd < now )
                {
                    return true;
                }
                else if ( eModuly.Wielofirmowosc == mod && m.sModul == "Wielofirmowość" && m.DataDo > now && m.DataOd < now )
                {
                    return true;
                }
                
            }
            
            return false;
        }

        /// <summary>
        /// Replaces Moduly with five fixed entries, one per module name, so the two list-based
        /// checks above can be exercised without a licence server.
        /// </summary>
        static public void UstawTestoweModuly()
        {
            CrmLicencja.Moduly.Clear();
            
            Modul md;
            md = new Modul();
            md.sModul = "Sage Symfonia 2.0";
            md.DataOd = Convert.ToDateTime("2019-01-01");
            md.DataDo = Convert.ToDateTime("2019-05-01");
            Moduly.Add(md);
            md = new Modul();
            md.sModul = "Sage Symfonia ERP";
            md.DataOd = Convert.ToDateTime("2019-02-05");
            md.DataDo = Convert.ToDateTime("2019-09-01");
            Moduly.Add(md);
            md = new Modul();
            md.sModul = "Sage Symfonia 50cloud";
            md.DataOd = Convert.ToDateTime("2019-03-01");
            md.DataDo = Convert.ToDateTime("2019-09-01");
            Moduly.Add(md);
            md = new Modul();
            md.sModul = "Sage Kadry i Płace";
            md.DataOd = Convert.ToDateTime("2019-04-01");
            md.DataDo = Convert.ToDateTime("2019-09-01");
            Moduly.Add(md);
            md = new Modul();
            md.sModul = "Wielofirmowość";
            md.DataOd = Convert.ToDateTime("2019-04-01");
            md.DataDo = Convert.ToDateTime("2019-03-01");
            Moduly.Add(md);
        }
        #endregion
    }
    /// <summary>
    /// One module entry. The checks above match sModul by exact string comparison; DataOd and
    /// DataDo are nullable bounds of its validity range.
    /// </summary>
    public class Modul
    {
        public string sModul;
        public DateTime? DataOd;
        public DateTime? DataDo;
    }
}
