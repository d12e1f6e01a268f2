/*
 * Holds the plain data for one submission as public string fields and, in V7_Deklaracja, as
 * parallel string arrays that its constructor allocates together. V7_Naglowek and V7_Podmiot are
 * simple bags of strings with no constructors or checks, so every value reaches later code exactly
 * as the caller formatted it. V7_Deklaracja keeps its arrays in static properties, so all
 * instances share one set, and each new instance reallocates that set for every reader. Position i
 * across the arrays forms one row, and the constructor gives every array the same length.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Microsoft.Xades;

namespace JPK
{
    /// <summary>
    /// Every field is a public string that starts as null. Nothing here fills in defaults or checks
    /// format, so Rok and Miesiac, for instance, hold whatever text the caller sets, and an unset
    /// field stays null.
    /// </summary>
    public class V7_Naglowek
    {
        public string KodFormularza;
        public string WariantFormularza;
        public string NazwaSystemu;
        public string CelZlozenia;
        public string KodUrzedu;
        public string Rok;
        public string Miesiac;
        public string KodFormularzaDekl;
        public string KodSystemowy;
        public string KodPodatku;
        public string RodzajZobowiazania;
        public string WersjaSchemy;
        public string WariantFormularzaDekl;
        /// <summary>
        /// DataWytworzeniaJPK, DataOd and DataDo are stored as text rather than as a date type. Any
        /// later reader sees exactly the string written here, with no conversion or culture
        /// handling in between.
        /// </summary>
        public string DataWytworzeniaJPK;
        public string DataOd;
        public string DataDo;
        public string Nadawca;
        public string Oddzial;
        public string Sciezka;
    }

    /// <summary>
    /// Same pattern as V7_Naglowek: four public string fields, null until set, with no validation
    /// of Nip, Email or Telefon.
    /// </summary>
    public class V7_Podmiot
    {
        public string Nip;
        public string PelnaNazwa;
        public string Email;
        public string Telefon;
    }

    /// <summary>
    /// Rows are stored column by column. Element i of LpZakupu, P_10 through P_69, P_ORDZU, P_540,
    /// P_560 and P_660 together describe one row, so writers must use the same index across all the
    /// arrays.
    /// </summary>
    public class V7_Deklaracja
    {
        /// <summary>
        /// These properties are static with public setters, so they belong to the type rather than
        /// to an instance. A caller can also replace a single array on its own, after which its
        /// length may no longer match the others.
        /// </summary>
        public static string[] LpZakupu { get; set; }
        public static string[] P_10 { get; set; }
        public static string[] P_11 { get; set; }
        public static string[] P_12 { get; set; }
        public static string[] P_13 { get; set; }
        public static string[] P_14 { get; set; }
        public static string[] P_15 { get; set; }
        public static string[] P_16 { get; set; }
        public static string[] P_17 { get; set; }
        public static string[] P_18 { get; set; }
        public static string[] P_19 { get; set; }
        public static string[] P_20 { get; set; }
        public static string[] P_21 { get; set; }
        public static string[] P_22 { get; set; }
        public static string[] P_23 { get; set; }
        public static string[] P_24 { get; set; }
        public static string[] P_25 { get; set; }
        public static string[] P_26 { get; set; }
        public static string[] P_27 { get; set; }
        public static string[] P_28 { get; set; }
        public static string[] P_29 { get; set; }
        public static string[] P_30 { get; set; }
        public static string[] P_31 { get; set; }
        public static string[] P_32 { get; set; }
        public static string[] P_33 { get; set; }
        public static string[] P_34 { get; set; }
        public static string[] P_35 { get; set; }
        public static string[] P_36 { get; set; }
        public static string[] P_37 { get; set; }
        public static string[] P_38 { get; set; }
        public static string[] P_39 { get; set; }
        public static string[] P_40 { get; set; }
        public static string[] P_41 { get; set; }
        public static string[] P_42 { get; set; }
        public static string[] P_43 { get; set; }
        public static string[] P_44 { get; set; }
        public static string[] P_45 { get; set; }
        public static string[] P_46 { get; set; }
        public static string[] P_47 { get; set; }
        public static string[] P_48 { get; set; }
        public static string[] P_49 { get; set; }
        public static string[] P_50 { get; set; }
        public static string[] P_51 { get; set; }
        public static string[] P_52 { get; set; }
        public static string[] P_53 { get; set; }
        public static string[] P_54 { get; set; }
        public static string[] P_55 { get; set; }
        public static string[] P_56 { get; set; }
        public static string[] P_57 { get; set; }
        public static string[] P_58 { get; set; }
        public static string[] P_59 { get; set; }
        public static string[] P_60 { get; set; }
        public static string[] P_61 { get; set; }
        public static string[] P_62 { get; set; }
        public static string[] P_63 { get; set; }
        public static string[] P_64 { get; set; }
        public static string[] P_65 { get; set; }
        public static string[] P_66 { get; set; }
        public static string[] P_67 { get; set; }
        public static string[] P_68 { get; set; }
        public static string[] P_69 { get; set; }
        public static string[] P_ORDZU { get; set; }
        public static string[] P_540 { get; set; }
        public static string[] P_560 { get; set; }
        public static string[] P_660 { get; set; }
        /// <summary>
        /// Allocates each of the 65 static arrays with IloscPozycji elements, every element null.
        /// For example, new V7_Deklaracja(3) leaves P_10.Length equal to 3 and P_660[2] null. A
        /// count of zero gives empty arrays, and a negative count makes array creation throw
        /// OverflowException. Because the targets are static, constructing a second instance
        /// discards the data filled in through the first.
        /// </summary>
        public V7_Deklaracja(int IloscPozycji)
        {
            LpZakupu = new string[IloscPozycji];
            P_10 = new string[IloscPozycji];
            P_11 = new string[IloscPozycji];
            P_12 = new string[IloscPozycji];
            P_13 = new string[IloscPozycji];
            P_14 = new string[IloscPozycji];
            P_15 = new string[IloscPozycji];
            P_16 = new string[IloscPozycji];
            P_17 = new string[IloscPozycji];
            P_18 = new string[IloscPozycji];
            P_19 = new string[IloscPozycji];
            P_20 = new string[IloscPozycji];
            P_21 = new string[IloscPozycji];
            P_22 = new string[IloscPozycji];
            P_23 = new string[IloscPozycji];
            P_24 = new string[IloscPozycji];
            P_25 = new string[IloscPozycji];
            P_26 = new string[IloscPozycji];
            P_27 = new string[IloscPozycji];
            P_28 = new string[IloscPozycji];
            P_29 = new string[IloscPozycji];
            P_30 = new string[IloscPozycji];
            P_31 = new string[IloscPozycji];
            P_32 = new string[IloscPozycji];
            P_33 = new string[IloscPozycji];
            P_34 = new string[IloscPozycji];
            P_35 = new string[IloscPozycji];
            P_36 = new string[IloscPozycji];
            P_37 = new string[IloscPozycji];
            P_38 = new string[IloscPozycji];
            P_39 = new string[IloscPozycji];
            P_40 = new string[IloscPozycji];
            P_41 = new string[IloscPozycji];
            P_42 = new string[IloscPozycji];
            P_43 = new string[IloscPozycji];
            P_44 = new string[IloscPozycji];
            P_45 = new string[IloscPozycji];
            P_46 = new string[IloscPozycji];
            P_47 = new string[IloscPozycji];
            P_48 = new string[IloscPozycji];
            P_49 = new string[IloscPozycji];
            P_50 = new string[IloscPozycji];
            P_51 = new string[IloscPozycji];
            P_52 = new string[IloscPozycji];
            P_53 = new string[IloscPozycji];
            P_54 = new string[IloscPozycji];
            P_55 = new string[IloscPozycji];
            P_56 = new string[IloscPozycji];
            P_57 = new string[IloscPozycji];
            P_58 = new string[IloscPozycji];
            P_59 = new string[IloscPozycji];
            P_60 = new string[IloscPozycji];
            P_61 = new string[IloscPozycji];
            P_62 = new string[IloscPozycji];
            P_63 = new string[IloscPozycji];
            P_64 = new string[IloscPozycji];
            P_65 = new string[IloscPozycji];
            P_66 = new string[IloscPozycji];
            P_67 = new string[IloscPozycji];
            P_68 = new string[IloscPozycji];
            P_69 = new string[IloscPozycji];
            // P_ORDZU and the three higher-numbered arrays get the same length as the numbered run
            // above, which keeps the one-row-per-index rule intact.
            P_ORDZU = new string[IloscPozycji];
            P_540 = new string[IloscPozycji];
            P_560 = new string[IloscPozycji];
            P_660 = new string[IloscPozycji];
        }
    }
}
