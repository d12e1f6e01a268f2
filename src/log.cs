/*
 * Writes diagnostic rows to the tbl_Log table through SqlClient and feeds the main window's status
 * panel. Log does nothing while BaseData.CurrCnnStr is null, cuts both texts to 4999 characters,
 * names the calling chain from the stack and inserts one row. If that insert fails, it tries once
 * more with the error message as Text and otherwise swallows the error. StatusBar appends to
 * temp_LOG, shows the same line in the main window and then calls Log.
 */
using System;
using System.CodeDom;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using System.Data.SqlClient;
using System.Data;



namespace JPK
{
    public static class log
    {
        /// <summary>
        /// Accumulates every StatusBar line with its timestamp; nothing here trims or clears it.
        /// </summary>
        public static string temp_LOG ="";
        /// <summary>
        /// NoInlining keeps Log as its own stack frame, so GetFrame(2) below lands on the caller's
        /// caller; inlining Log would shift that index. A caller that passes a fourth argument, as
        /// SignXades and StatusBar do, replaces the CallerMemberName value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string text, string text2 = "", string Klasa = "", [CallerMemberName] string caller = "", [CallerLineNumber] int lineNumber = 0)
        {
            // Przerwij jeżeli nie ma polaczenia

            if (BaseData.CurrCnnStr == null) { return; }

            string strExec = @"INSERT INTO [dbo].[tbl_Log]
                                       ([Data],[Text],[Text2],[Metoda],[Linia],[User])
                                 VALUES
                                       (@Data,@Text,@Text2,@Metoda,@Linia,@User)";
            // MySubstring keeps at most the first 4999 characters and turns null into an empty
            // string, so the values fit the 5000-wide parameters.
            text = MySubstring(text, 0, 4999);
            text2 = MySubstring(text2, 0, 4999);


            string methodsName = "";
            // Frame 0 is Log, frame 1 is its caller, and frame 2 is the caller's caller. Together
            // with caller this builds Metoda: a StatusBar call made from Foo, for example, stores
            // "Foo()->StatusBar()".
            methodsName = new StackTrace().GetFrame(2).GetMethod().Name;
            try
            {
                using (SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr))
                {
                    using (SqlCommand sCD = new SqlCommand(strExec, cnn))
                    {
                        sCD.Parameters.Add("@Data", SqlDbType.DateTime, 50).Value = System.DateTime.Now;
                        sCD.Parameters.Add("@Text", SqlDbType.VarChar, 5000).Value = text;
                        sCD.Parameters.Add("@Text2", SqlDbType.VarChar, 5000).Value = text2; 
                        sCD.Parameters.Add("@Metoda", SqlDbType.VarChar, 5000).Value = methodsName+"()->"+ caller+"()"; 
                        // The int line number is sent in a VarChar parameter.
                        sCD.Parameters.Add("@Linia", SqlDbType.VarChar, 5000).Value = lineNumber;
                        sCD.Parameters.Add("@User", SqlDbType.VarChar, 5000).Value =BaseData.ZalogowanyUzytkownik;

                        cnn.Open();
                        sCD.ExecuteNonQuery();
                        cnn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // If the first insert fails, a second insert records the error message. If that
                // one fails too, the exception is swallowed so Log never throws to its caller.
                try
                {
                    using (SqlConnection cnn = new SqlConnection(BaseData.CurrCnnStr))
                    {
                        using (SqlCommand sCD = new SqlCommand(strExec, cnn))
                        {
                            sCD.Parameters.Add("@Data", SqlDbType.DateTime, 50).Value = System.DateTime.Now;
                            // Only Text differs from the first attempt: the original message is
                            // replaced by the exception's message.
                            sCD.Parameters.Add("@Text", SqlDbType.VarChar, 5000).Value = "Błąd podczas tworzenia logu :" + ex.Message;
                            sCD.Parameters.Add("@Text2", SqlDbType.VarChar, 5000).Value = text2;
                            sCD.Parameters.Add("@Metoda", SqlDbType.VarChar, 5000).Value = methodsName + "()->" + caller + "()";
                            sCD.Parameters.Add("@Linia", SqlDbType.VarChar, 5000).Value = lineNumber;
                            sCD.Parameters.Add("@User", SqlDbType.VarChar, 5000).Value = BaseData.ZalogowanyUzytkownik;

                            cnn.Open();
                            sCD.ExecuteNonQuery();
                            cnn.Close();
                        }
                    }
                }
                catch
                {
                }
            }
        }

        //Metoda tworząca info o poszczególnych etapach
        //Odpowiada za górny news label, dzie pojawiaja sie informacje o poszczegolnych aktualizajach danych.
        public static void StatusBar(string text,  [CallerLineNumber] int lineNumber = 0,[CallerMemberName] string caller="")
        {
            try
            {
                // The line is added to temp_LOG before the window lookup, so it is kept even if
                // the lines after it throw.
                log.temp_LOG = log.temp_LOG + DateTime.Now.ToString() +  "       " + text + "\n Linia: " + lineNumber.ToString() + "Metoda: " + caller;
                // If the window is not a frm_MainWindow, the cast throws and the catch swallows
                // it, so the Log call below never runs.
                frm_MainWindow win = (frm_MainWindow)BaseData.DajOkno(BaseData.E_Okna.PanelSterownia);
                win.UstawPanelStatusu = DateTime.Now.ToString() + "       " + text + "\n Linia: " + lineNumber.ToString() + "Metoda: " + caller;
                Log(text, "", "", "StatusBar");
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Returns at most iLength characters of sTekst starting at iStart, or "" when iStart is at
        /// or past the end. For example, ("abcdef", 2, 3) gives "cde", ("abc", 0, 4999) gives
        /// "abc", and ("abc", 5, 2) gives "".
        /// </summary>
        public static string MySubstring(string sTekst, int iStart, int iLength)
        {
            try
            {
                if (sTekst.Length > iStart)
                {
                    if (sTekst.Length > iStart + iLength)
                    {
                        return sTekst.Substring(iStart, iLength);
                    }
                    else
                    {
                        return sTekst.Substring(iStart);
                    }
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                // A null sTekst, or a negative iStart or iLength, throws inside the try and ends
                // here as "".
                return "";
            }
        }
    }


}
