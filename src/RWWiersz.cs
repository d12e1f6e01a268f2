/*
 * Stores RW line-item data in seven parallel static string arrays indexed by position, and keeps
 * codes, names, quantities, units and prices all as text. The constructor only resizes these
 * shared arrays, so every instance sees the same items.
 */
namespace JPK
{
    public class RWWiersz
    {
        public static string[] Numer2RW { get; set; }

        public static string[] KodTowaruRW { get; set; }

        public static string[] NazwaTowaruRW { get; set; }

        public static string[] IloscWydanaRW { get; set; }

        public static string[] JednostkaMiaryRW { get; set; }

        public static string[] CenaJednRW { get; set; }

        public static string[] WartoscPozycjiRW { get; set; }


        #region Konstruktor
        /// <summary>
        /// A repeated call empties all items, and a negative count throws OverflowException.
        /// </summary>
        public RWWiersz(int IloscPozycji)
        {
            RWWiersz.Numer2RW = new string[IloscPozycji];

            RWWiersz.KodTowaruRW = new string[IloscPozycji];

            RWWiersz.NazwaTowaruRW = new string[IloscPozycji];

            RWWiersz.IloscWydanaRW = new string[IloscPozycji];

            RWWiersz.JednostkaMiaryRW = new string[IloscPozycji];

            RWWiersz.CenaJednRW = new string[IloscPozycji];

            RWWiersz.WartoscPozycjiRW = new string[IloscPozycji];
        }
        #endregion
    }
}
