/*
 * Stores RW document header data in six parallel static string arrays, where each index describes
 * one document. The constructor only reallocates these shared arrays, so all instances read and
 * write the same storage.
 */
namespace JPK
{
    public class RWWartosc
    {
        public static string[] NumerRW { get; set; }

        public static string[] DataRW { get; set; }

        public static string[] WartoscRW { get; set; }

        public static string[] DataWydaniaRW { get; set; }

        public static string[] SkadRW { get; set; }

        public static string[] DokadRW { get; set; }


        #region Konstruktor
        /// <summary>
        /// Each call replaces all six arrays and loses anything stored earlier.
        /// </summary>
        public RWWartosc(int IloscPozycji)
        {
            RWWartosc.NumerRW = new string[IloscPozycji];

            RWWartosc.DataRW = new string[IloscPozycji];

            RWWartosc.WartoscRW = new string[IloscPozycji];

            RWWartosc.DataWydaniaRW = new string[IloscPozycji];

            RWWartosc.SkadRW = new string[IloscPozycji];

            RWWartosc.DokadRW = new string[IloscPozycji];
        }
        #endregion
    }
}
