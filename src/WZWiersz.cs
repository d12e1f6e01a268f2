/*
 * Stores WZ line-item data in seven parallel static string arrays indexed by position, and keeps
 * codes, names, quantities, units and prices as text. The constructor only resizes these shared
 * arrays, so every instance sees the same items.
 */
namespace JPK
{
    public class WZWiersz
    {
        public static string[] Numer2WZ { get; set; }

        public static string[] KodTowaruWZ { get; set; }

        public static string[] NazwaTowaruWZ { get; set; }

        public static string[] IloscWydanaWZ { get; set; }

        public static string[] JednostkaMiaryWZ { get; set; }

        public static string[] CenaJednWZ { get; set; }

        public static string[] WartoscPozycjiWZ { get; set; }

        #region Konstruktor
        /// <summary>
        /// Calling it again discards all earlier items, and a negative count throws
        /// OverflowException.
        /// </summary>
        public WZWiersz(int IloscPozycji)
        {
            WZWiersz.Numer2WZ = new string[IloscPozycji];

            WZWiersz.KodTowaruWZ = new string[IloscPozycji];

            WZWiersz.NazwaTowaruWZ = new string[IloscPozycji];

            WZWiersz.IloscWydanaWZ = new string[IloscPozycji];

            WZWiersz.JednostkaMiaryWZ = new string[IloscPozycji];

            WZWiersz.CenaJednWZ = new string[IloscPozycji];

            WZWiersz.WartoscPozycjiWZ = new string[IloscPozycji];
        }
        #endregion
    }
}
