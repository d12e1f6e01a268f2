/*
 * Stores MM line-item data in seven parallel static string arrays indexed by position, and holds
 * every value as text, including quantities and prices. The constructor only resizes these shared
 * arrays, so all instances see the same data.
 */
namespace JPK
{
    public class MMWiersz
    {
        public static string[] Numer2MM { get; set; }

        public static string[] KodTowaruMM { get; set; }

        public static string[] NazwaTowaruMM { get; set; }

        public static string[] IloscWydanaMM { get; set; }

        public static string[] JednostkaMiaryMM { get; set; }

        public static string[] CenaJednMM { get; set; }

        public static string[] WartoscPozycjiMM { get; set; }


        #region Konstruktor
        /// <summary>
        /// Calling it again discards every item filled in before, and a negative count throws
        /// OverflowException.
        /// </summary>
        public MMWiersz(int IloscPozycji)
        {
            MMWiersz.Numer2MM = new string[IloscPozycji];

            MMWiersz.KodTowaruMM = new string[IloscPozycji];

            MMWiersz.NazwaTowaruMM = new string[IloscPozycji];

            MMWiersz.IloscWydanaMM = new string[IloscPozycji];

            MMWiersz.JednostkaMiaryMM = new string[IloscPozycji];

            MMWiersz.CenaJednMM = new string[IloscPozycji];

            MMWiersz.WartoscPozycjiMM = new string[IloscPozycji];
        }
        #endregion
    }
}
