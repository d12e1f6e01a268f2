/*
 * Holds one set of user details (id, surname, first name, position, login and a permissions
 * number) in static fields behind matching static properties, so all code in the process reads and
 * writes the same single record without creating an instance.
 */
namespace JPK
{
    public class DaneUsera
    {

        /// <summary>
        /// Each field keeps its default (0 for the numbers, null for the strings) until its
        /// property is first set, and a later set replaces the value for every reader.
        /// </summary>
        private static long lId;
        private static string sNazwisko;
        private static string sImie;
        private static string sStanowisko;
        private static string sLogin;
        private static long lUprawnienia;

        /// <summary>
        /// Getters and setters pass straight through to the backing fields with no validation.
        /// </summary>
        public static long Id
        {
            get
            {
                return lId;
            }
            set
            {
                lId = value;
            }
        }

        public static string Nazwisko
        {
            get
            { 
                return sNazwisko;
            }
            set
            {
                sNazwisko = value ;
            }
        }

        public static string Imie
        {
            get
            {
                return sImie;
            }
            set
            {
                sImie = value;
            }
        }

        public static string Stanowisko
        {
            get
            {
                return sStanowisko;
            }
            set
            {
                sStanowisko = value;
            }
        }

        public static string Login
        {
            get
            {
                return sLogin;
            }
            set
            {
                sLogin = value;
            }
        }

        /// <summary>
        /// Any long is accepted here, including negatives.
        /// </summary>
        public static long Uprawnienia
        {
            get
            {
                return lUprawnienia;
            }
            set
            {
                lUprawnienia = value;
            }
        }
    }
}
