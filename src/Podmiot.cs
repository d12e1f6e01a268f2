/*
 * Holds the reporting entity's identification and address as static properties shared across the
 * program. Fields for a natural person's name and birth date sit beside the company fields, with
 * OsobaFizyczna as a boolean flag.
 */
namespace JPK
{
    public static class Podmiot
    {
        #region property

        public static string NIP { get; set; }

        public static string PelnaNazwa { get; set; }

        public static string REGON { get; set; }

        public static string KodKraju { get; set; }

        public static string Wojewodztwo { get; set; }

        public static string Powiat { get; set; }

        public static string Gmina { get; set; }

        public static string Ulica { get; set; }

        public static string NrDomu { get; set; }

        public static string Miejscowosc { get; set; }

        public static string KodPocztowy { get; set; }

        public static string Poczta { get; set; }

        public static string Telefon { get; set; }

        /// <summary>
        /// This is the public backing field for Email. Writing it directly skips the setter's
        /// null-to-empty rule, and it starts as null.
        /// </summary>
        public static string sEmail;
        public static string Email
        {
            get
            {
                return sEmail;
            }
            set
            {
                if (value == null) sEmail = ""; else sEmail = value;
            }
        }

        /// <summary>
        /// Unlike the properties above, these start as empty strings rather than null.
        /// </summary>
        public static string ImiePierwsze { get; set; } = "";

        public static string Nazwisko { get; set; } = "";

        public static string DataUrodzenia { get; set; } = "";

        public static bool OsobaFizyczna { get; set; } = false; 
        #endregion

    }
}
