/*
 * Stores WZ document header data in seven parallel static string arrays indexed by document,
 * including the recipient and a linked invoice number and date. The constructor only reallocates
 * these shared arrays, so all instances share them.
 */
namespace JPK
{
    public class WZWartosc
    {
        public static string[] NumerWZ { get; set; }

        public static string[] DataWZ { get; set; }

        public static string[] WartoscWZ { get; set; }

        public static string[] DataWydaniaWZ { get; set; }

        public static string[] OdbiorcaWZ { get; set; }

        public static string[] NumerFaWZ { get; set; }

        public static string[] DataFaWZ { get; set; }

        #region Konstruktor
        /// <summary>
        /// Every call replaces all seven arrays, so data filled in under an earlier instance is
        /// lost.
        /// </summary>
        public WZWartosc (int IloscPozycji )
        {
            WZWartosc.NumerWZ = new string[IloscPozycji];

            WZWartosc.DataWZ = new string[IloscPozycji];

            WZWartosc.WartoscWZ = new string[IloscPozycji];

            WZWartosc.DataWydaniaWZ = new string[IloscPozycji];

            WZWartosc.OdbiorcaWZ = new string[IloscPozycji];

            WZWartosc.NumerFaWZ = new string[IloscPozycji];

            WZWartosc.DataFaWZ = new string[IloscPozycji];
        }
        #endregion
    }
}
