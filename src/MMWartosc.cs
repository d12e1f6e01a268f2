/*
 * Stores MM document header data in six parallel static string arrays, where one index describes
 * one document. The constructor only reallocates these shared arrays, so every instance and every
 * caller sees the same storage.
 */
namespace JPK
{
    public class MMWartosc
    {
        public static string[] NumerMM { get; set; }

        public static string[] DataMM { get; set; }

        public static string[] WartoscMM { get; set; }

        public static string[] DataWydaniaMM { get; set; }

        public static string[] SkadMM { get; set; }

        public static string[] DokadMM { get; set; }


        #region Konstruktor
        /// <summary>
        /// Each call replaces all six arrays and drops their earlier contents.
        /// </summary>
        public MMWartosc(int IloscPozycji)
        {
            MMWartosc.NumerMM = new string[IloscPozycji];

            MMWartosc.DataMM = new string[IloscPozycji];

            MMWartosc.WartoscMM = new string[IloscPozycji];

            MMWartosc.DataWydaniaMM = new string[IloscPozycji];

            MMWartosc.SkadMM = new string[IloscPozycji];

            MMWartosc.DokadMM = new string[IloscPozycji];
        }
        #endregion
    }
}
