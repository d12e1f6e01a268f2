/*
 * Holds the report header and form settings as static string properties shared by the whole
 * program, including the covered period, the office code, the sender and the output path. Values
 * are kept exactly as assigned, with no checking or formatting, and each stays null until set.
 */
namespace JPK
{
    public static class Naglowek
    {
        #region property

        public static string KodFormularza { get; set; }

        public static string WariantFormularza { get; set; }

        public static string CelZlozenia { get; set; }

        public static string DataWytworzeniaJPK { get; set; }

        public static string DataOd { get; set; }

        public static string DataDo { get; set; }

        public static string DomyslnyKodWaluty { get; set; }

        public static string KodUrzedu { get; set; }

        public static string Okres { get; set; }

        public static string Nadawca { get; set; }

        public static string Oddzial { get; set; }

        public static string Sciezka { get; set; }

        public static string Rok { get; set; }

        public static string Miesiac { get; set; }

        public static string Kwartal { get; set; }

        public static string KodFormularzaDekl { get; set; }

        /// <summary>
        /// The V7_ properties form a separate set alongside KodSystemowy, WersjaSchemy,
        /// KodFormularzaDekl and WariantFormularzaDekl, and nothing here copies one set into the
        /// other.
        /// </summary>
        public static string V7_KodSystemowy { get; set; }

        public static string V7_RodzajZobowiazania { get; set; }

        public static string V7_KodPodatku { get; set; }

        public static string V7_WersjaSchemy { get; set; }

        public static string WariantFormularzaDekl { get; set; }

        public static string WersjaSchemy { get; set; }

        public static string KodSystemowy { get; set; }

        #endregion
    }
}
