/*
 * Keeps row data as one static array per field: each class exposes a column per property, and its
 * constructor allocates every one of those columns with the same length, so index i across a
 * class's arrays forms one row. Because every property is static, the object returned by `new`
 * holds nothing itself, and constructing a class again swaps in fresh arrays for every caller,
 * dropping rows stored before. Callers must construct a class before touching its columns, since
 * until then each property is null. Nothing here fills, reads or resizes the arrays, and no class
 * refers to another, so any link between rows of different classes rests on the values callers
 * store.
 */
using System.Net.Sockets;
using System.Windows.Forms;

namespace JPK
{
    /// <summary>
    /// Holds 69 columns, 28 of them bool and the rest string, all sized by one constructor call.
    /// Text columns start as null and flag columns as false, so a caller can't tell an unset text
    /// cell from an empty one unless it writes something there. No value is typed as a number or
    /// date, so parsing and formatting stay with the code that writes and reads these cells.
    /// </summary>
    public class V7_Sprzedaz
    {
        /// <summary>
        /// Stored as text like every other identifying column; its entries are null until a caller
        /// writes them, so any numbering of rows has to be written explicitly and is not the array
        /// index.
        /// </summary>
        public static string[] LpSprzedazy { get; set; }
        public static string[] KodKrajuNadaniaTIN { get; set; }
        public static string[] NrKontrahenta { get; set; }
        public static string[] NazwaKontrahenta { get; set; }
        public static string[] AdresKontrahenta { get; set; }
        public static string[] DowodSprzedazy { get; set; }
        public static string[] DataWystawienia { get; set; }
        public static string[] DataSprzedazy { get; set; }
        public static string[] TypDokumentu { get; set; }
        /// <summary>
        /// Flag columns up to KorektaPodstawyOpodt are plain bool rather than bool?, so "not set"
        /// and "false" are the same value; a row with no flags written reads as all false.
        /// </summary>
        public static bool[] GTU_01 { get; set; }
        public static bool[] GTU_02 { get; set; }
        public static bool[] GTU_03 { get; set; }
        public static bool[] GTU_04 { get; set; }
        public static bool[] GTU_05 { get; set; }
        public static bool[] GTU_06 { get; set; }
        public static bool[] GTU_07 { get; set; }
        public static bool[] GTU_08 { get; set; }
        public static bool[] GTU_09 { get; set; }
        public static bool[] GTU_10 { get; set; }
        public static bool[] GTU_11 { get; set; }
        public static bool[] GTU_12 { get; set; }
        public static bool[] GTU_13 { get; set; }
        public static bool[] SW { get; set; }
        public static bool[] EE { get; set; }
        public static bool[] TP { get; set; }
        public static bool[] TT_WNT { get; set; }
        public static bool[] TT_D { get; set; }
        public static bool[] MR_T { get; set; }
        public static bool[] MR_UZ { get; set; }
        public static bool[] I_42 { get; set; }
        public static bool[] I_63 { get; set; }
        public static bool[] B_SPV { get; set; }
        public static bool[] B_SPV_DOSTAWA { get; set; }
        public static bool[] B_MPV_PROWIZJA { get; set; }
        public static bool[] MPP { get; set; }
        public static bool[] KorektaPodstawyOpodt { get; set; }
        /// <summary>
        /// The K_10 to K_36 columns are strings, so any sum over them has to parse each cell first;
        /// a null cell will make a straight parse throw, so callers must decide how to treat unset
        /// cells.
        /// </summary>
        public static string[] K_10 { get; set; }
        public static string[] K_11 { get; set; }
        public static string[] K_12 { get; set; }
        public static string[] K_13 { get; set; }
        public static string[] K_14 { get; set; }
        public static string[] K_15 { get; set; }
        public static string[] K_16 { get; set; }
        public static string[] K_17 { get; set; }
        public static string[] K_18 { get; set; }
        public static string[] K_19 { get; set; }
        public static string[] K_20 { get; set; }
        public static string[] K_21 { get; set; }
        public static string[] K_22 { get; set; }
        public static string[] K_23 { get; set; }
        public static string[] K_24 { get; set; }
        public static string[] K_25 { get; set; }
        public static string[] K_26 { get; set; }
        public static string[] K_27 { get; set; }
        public static string[] K_28 { get; set; }
        public static string[] K_29 { get; set; }
        public static string[] K_30 { get; set; }
        public static string[] K_31 { get; set; }
        public static string[] K_32 { get; set; }
        public static string[] K_33 { get; set; }
        public static string[] K_34 { get; set; }
        public static string[] K_35 { get; set; }
        public static string[] K_36 { get; set; }

        /// <summary>
        /// Bufor is the one bool column outside the earlier flag block; it is sized with the rest
        /// and defaults to false for each row.
        /// </summary>
        public static bool[] Bufor { get; set; }
        public static string[] SprzedazVAT_Marza { get; set; }
        public static string[] WSTO_EE { get; set; }
        public static string[] IED { get; set; }
        public static string[] TerminPlatnosci { get; set; }
        public static string[] DataZaplaty { get; set; }

        /// <summary>
        /// Replaces every column of the class with a new array of IloscPozycji elements. Example:
        /// new V7_Sprzedaz(3) gives each column Length 3, valid indexes 0 to 2, GTU_05[2] false and
        /// K_20[2] null, and writing index 3 throws IndexOutOfRangeException. Zero is allowed and
        /// gives empty columns. A negative count throws OverflowException at the first allocation,
        /// before any column is replaced, so the old data stays in place.
        /// </summary>
        public V7_Sprzedaz(int IloscPozycji)
        {
            // Columns are assigned one at a time, so until the constructor returns some columns
            // already have the new length while later ones still hold the old arrays; code on
            // another thread reading during construction can see mismatched lengths.
            LpSprzedazy = new string[IloscPozycji];
            KodKrajuNadaniaTIN = new string[IloscPozycji];
            NrKontrahenta = new string[IloscPozycji];
            NazwaKontrahenta = new string[IloscPozycji];
            AdresKontrahenta = new string[IloscPozycji];
            DowodSprzedazy = new string[IloscPozycji];
            DataWystawienia = new string[IloscPozycji];
            DataSprzedazy = new string[IloscPozycji];
            TypDokumentu = new string[IloscPozycji];

            // Fresh bool arrays are all false, so every flag of every row starts off and has to be
            // set explicitly per row.
            GTU_01 = new bool[IloscPozycji];
            GTU_02 = new bool[IloscPozycji];
            GTU_03 = new bool[IloscPozycji];
            GTU_04 = new bool[IloscPozycji];
            GTU_05 = new bool[IloscPozycji];
            GTU_06 = new bool[IloscPozycji];
            GTU_07 = new bool[IloscPozycji];
            GTU_08 = new bool[IloscPozycji];
            GTU_09 = new bool[IloscPozycji];
            GTU_10 = new bool[IloscPozycji];
            GTU_11 = new bool[IloscPozycji];
            GTU_12 = new bool[IloscPozycji];
            GTU_13 = new bool[IloscPozycji];
            SW = new bool[IloscPozycji];
            EE = new bool[IloscPozycji];
            TP = new bool[IloscPozycji];
            TT_WNT = new bool[IloscPozycji];
            TT_D = new bool[IloscPozycji];
            MR_T = new bool[IloscPozycji];
            MR_UZ = new bool[IloscPozycji];
            I_42 = new bool[IloscPozycji];
            I_63 = new bool[IloscPozycji];
            B_SPV = new bool[IloscPozycji];
            B_SPV_DOSTAWA = new bool[IloscPozycji];
            B_MPV_PROWIZJA = new bool[IloscPozycji];
            MPP = new bool[IloscPozycji];
            KorektaPodstawyOpodt = new bool[IloscPozycji];
            K_10 = new string[IloscPozycji];
            K_10 = new string[IloscPozycji];
            K_11 = new string[IloscPozycji];
            K_12 = new string[IloscPozycji];
            K_13 = new string[IloscPozycji];
            K_14 = new string[IloscPozycji];
            K_15 = new string[IloscPozycji];
            K_16 = new string[IloscPozycji];
            K_17 = new string[IloscPozycji];
            K_18 = new string[IloscPozycji];
            K_19 = new string[IloscPozycji];
            K_20 = new string[IloscPozycji];
            K_21 = new string[IloscPozycji];
            K_22 = new string[IloscPozycji];
            K_23 = new string[IloscPozycji];
            K_24 = new string[IloscPozycji];
            K_25 = new string[IloscPozycji];
            K_26 = new string[IloscPozycji];
            K_27 = new string[IloscPozycji];
            K_28 = new string[IloscPozycji];
            K_29 = new string[IloscPozycji];
            K_30 = new string[IloscPozycji];
            K_31 = new string[IloscPozycji];
            K_32 = new string[IloscPozycji];
            K_33 = new string[IloscPozycji];
            K_34 = new string[IloscPozycji];
            K_35 = new string[IloscPozycji];
            K_36 = new string[IloscPozycji];

            // Allocated last, after the K columns, with the same length, so Bufor.Length matches
            // LpSprzedazy.Length once construction completes.
            Bufor = new bool[IloscPozycji];
            SprzedazVAT_Marza = new string[IloscPozycji];
            WSTO_EE = new string[IloscPozycji];
            IED = new string[IloscPozycji];
            TerminPlatnosci = new string[IloscPozycji];
            DataZaplaty = new string[IloscPozycji];
        }
    }

    /// <summary>
    /// Holds 20 columns, two of them bool. Its MPP and KodKrajuNadaniaTIN are separate statics from
    /// the same-named ones in V7_Sprzedaz, so the two classes can have different row counts and
    /// constructing one never clears the other.
    /// </summary>
    public class V7_Zakup
    {
        public static string[] LpZakupu { get; set; }
        public static string[] KodKrajuNadaniaTIN { get; set; }
        public static string[] NrDostawcy { get; set; }
        public static string[] NazwaDostawcy { get; set; }
        public static string[] AdresDostawcy { get; set; }
        public static string[] DowodZakupu { get; set; }
        public static string[] DataZakupu { get; set; }
        public static string[] DataWplywu { get; set; }
        public static string[] DokumentZakupu { get; set; }
        /// <summary>
        /// MPP and IMP default to false for every row, as every bool column here does.
        /// </summary>
        public static bool[] MPP { get; set; }
        public static bool[] IMP { get; set; }
        /// <summary>
        /// K_40 to K_47 are text, so the same parsing concern as in the other K columns applies.
        /// </summary>
        public static string[] K_40 { get; set; }
        public static string[] K_41 { get; set; }
        public static string[] K_42 { get; set; }
        public static string[] K_43 { get; set; }
        public static string[] K_44 { get; set; }
        public static string[] K_45 { get; set; }
        public static string[] K_46 { get; set; }
        public static string[] K_47 { get; set; }
        public static string[] ZakupVAT_Marza { get; set; }

        

        /// <summary>
        /// Allocates all 20 columns with IloscPozycji elements; zero gives empty columns, and a
        /// negative count throws OverflowException on LpZakupu before anything is replaced. Any
        /// rows a caller stored in these columns earlier are unreachable through the properties
        /// afterwards.
        /// </summary>
        public V7_Zakup(int IloscPozycji)
        {
            LpZakupu = new string[IloscPozycji];
            KodKrajuNadaniaTIN = new string[IloscPozycji];
            NrDostawcy = new string[IloscPozycji];
            NazwaDostawcy = new string[IloscPozycji];
            AdresDostawcy = new string[IloscPozycji];
            DowodZakupu = new string[IloscPozycji];
            DataZakupu = new string[IloscPozycji];
            DataWplywu = new string[IloscPozycji];
            DokumentZakupu = new string[IloscPozycji];
            MPP = new bool[IloscPozycji];
            IMP = new bool[IloscPozycji];
            K_40 = new string[IloscPozycji];
            K_41 = new string[IloscPozycji];
            K_42 = new string[IloscPozycji];
            K_43 = new string[IloscPozycji];
            K_44 = new string[IloscPozycji];
            K_45 = new string[IloscPozycji];
            K_46 = new string[IloscPozycji];
            K_47 = new string[IloscPozycji];
            ZakupVAT_Marza = new string[IloscPozycji];
        }
    }

    /// <summary>
    /// Shares several column names with V7_Sprzedaz, such as LpSprzedazy, DowodSprzedazy and Bufor,
    /// but they are distinct static properties. Code that fills one class and reads the other by
    /// the same name gets a different array, which may be null or a different length.
    /// </summary>
    public class Sprzedaz
    {
        public static string[] LpSprzedazy { get; set; }
        public static string[] NrKontrahenta { get; set; }
        public static string[] NazwaKontrahenta { get; set; }
        public static string[] AdresKontrahenta { get; set; }
        public static string[] DowodSprzedazy { get; set; }
        public static string[] DataWystawienia { get; set; }
        public static string[] DataSprzedazy { get; set; }
        /// <summary>
        /// Extends to K_39, three columns past the K columns of V7_Sprzedaz, and has no flag
        /// columns apart from Bufor.
        /// </summary>
        public static string[] K_10 { get; set; }
        public static string[] K_11 { get; set; }
        public static string[] K_12 { get; set; }
        public static string[] K_13 { get; set; }
        public static string[] K_14 { get; set; }
        public static string[] K_15 { get; set; }
        public static string[] K_16 { get; set; }
        public static string[] K_17 { get; set; }
        public static string[] K_18 { get; set; }
        public static string[] K_19 { get; set; }
        public static string[] K_20 { get; set; }
        public static string[] K_21 { get; set; }
        public static string[] K_22 { get; set; }
        public static string[] K_23 { get; set; }
        public static string[] K_24 { get; set; }
        public static string[] K_25 { get; set; }
        public static string[] K_26 { get; set; }
        public static string[] K_27 { get; set; }
        public static string[] K_28 { get; set; }
        public static string[] K_29 { get; set; }
        public static string[] K_30 { get; set; }
        public static string[] K_31 { get; set; }
        public static string[] K_32 { get; set; }
        public static string[] K_33 { get; set; }
        public static string[] K_34 { get; set; }
        public static string[] K_35 { get; set; }
        public static string[] K_36 { get; set; }
        public static string[] K_37 { get; set; }
        public static string[] K_38 { get; set; }
        public static string[] K_39 { get; set; }
        public static bool[] Bufor { get; set; }

        /// <summary>
        /// Sets each of the 38 columns to a new array of IloscPozycji elements; the same zero,
        /// negative and mid-construction rules as in the other constructors apply.
        /// </summary>
        public Sprzedaz(int IloscPozycji)
        {
            LpSprzedazy = new string[IloscPozycji];
            NrKontrahenta = new string[IloscPozycji];
            NazwaKontrahenta = new string[IloscPozycji];
            AdresKontrahenta = new string[IloscPozycji];
            DowodSprzedazy = new string[IloscPozycji];
            DataWystawienia = new string[IloscPozycji];
            DataSprzedazy = new string[IloscPozycji];
            K_10 = new string[IloscPozycji];
            K_11 = new string[IloscPozycji];
            K_12 = new string[IloscPozycji];
            K_13 = new string[IloscPozycji];
            K_14 = new string[IloscPozycji];
            K_15 = new string[IloscPozycji];
            K_16 = new string[IloscPozycji];
            K_17 = new string[IloscPozycji];
            K_18 = new string[IloscPozycji];
            K_19 = new string[IloscPozycji];
            K_20 = new string[IloscPozycji];
            K_21 = new string[IloscPozycji];
            K_22 = new string[IloscPozycji];
            K_23 = new string[IloscPozycji];
            K_24 = new string[IloscPozycji];
            K_25 = new string[IloscPozycji];
            K_26 = new string[IloscPozycji];
            K_27 = new string[IloscPozycji];
            K_28 = new string[IloscPozycji];
            K_29 = new string[IloscPozycji];
            K_30 = new string[IloscPozycji];
            K_31 = new string[IloscPozycji];
            K_32 = new string[IloscPozycji];
            K_33 = new string[IloscPozycji];
            K_34 = new string[IloscPozycji];
            K_35 = new string[IloscPozycji];
            K_36 = new string[IloscPozycji];
            K_37 = new string[IloscPozycji];
            K_38 = new string[IloscPozycji];
            K_39 = new string[IloscPozycji];

            Bufor = new bool[IloscPozycji];
        }
    }

    /// <summary>
    /// Its K_43 to K_47 share names with columns of V7_Zakup yet are separate arrays, and it
    /// continues to K_50, so values stored under one class are not visible through the other.
    /// </summary>
    public class Zakup
    {
        public static string[] LpZakupu { get; set; }
        public static string[] NrDostawcy { get; set; }
        public static string[] NazwaDostawcy { get; set; }
        public static string[] AdresDostawcy { get; set; }
        public static string[] DowodZakupu { get; set; }
        public static string[] DataZakupu { get; set; }
        public static string[] DataWplywu { get; set; }
        public static string[] K_43 { get; set; }
        public static string[] K_44 { get; set; }
        public static string[] K_45 { get; set; }
        public static string[] K_46 { get; set; }
        public static string[] K_47 { get; set; }
        public static string[] K_48 { get; set; }
        public static string[] K_49 { get; set; }
        public static string[] K_50 { get; set; }


        /// <summary>
        /// Allocates the 15 columns with equal length; a negative count throws before LpZakupu is
        /// replaced.
        /// </summary>
        public Zakup(int IloscPozycji)
        {
            LpZakupu = new string[IloscPozycji];
            NrDostawcy = new string[IloscPozycji];
            NazwaDostawcy = new string[IloscPozycji];
            AdresDostawcy = new string[IloscPozycji];
            DowodZakupu = new string[IloscPozycji];
            DataZakupu = new string[IloscPozycji];
            DataWplywu = new string[IloscPozycji];
            K_43 = new string[IloscPozycji];
            K_44 = new string[IloscPozycji];
            K_45 = new string[IloscPozycji];
            K_46 = new string[IloscPozycji];
            K_47 = new string[IloscPozycji];
            K_48 = new string[IloscPozycji];
            K_49 = new string[IloscPozycji];
            K_50 = new string[IloscPozycji];
        }
    }

    /// <summary>
    /// Keeps one row per header across many string columns grouped by blank lines, and every value,
    /// including KodWaluty and any amounts, is text. Its row count is set independently of
    /// FakturaWiersz, StawkiPodatku and Zamowienie, so callers must keep any shared index or key
    /// consistent themselves.
    /// </summary>
    public class Faktura
    {
        public static string[] P_1 { get; set; }
        public static string[] P_2A { get; set; }

        public static string[] P_3A { get; set; }
        public static string[] P_3B { get; set; }
        public static string[] P_3C { get; set; }
        public static string[] P_3D { get; set; }

        public static string[] P_4A { get; set; }
        public static string[] P_4B { get; set; }
        public static string[] P_5A { get; set; }
        public static string[] P_5B { get; set; }

        public static string[] P_6 { get; set; }

        /// <summary>
        /// P_13_x and P_14_x columns come in pairs, but each is its own array; nothing here keeps
        /// the two of a pair written together, so either can be null while the other is set.
        /// </summary>
        public static string[] P_13_1 { get; set; }
        public static string[] P_14_1 { get; set; }

        public static string[] P_13_2 { get; set; }
        public static string[] P_14_2 { get; set; }

        public static string[] P_13_3 { get; set; }
        public static string[] P_14_3 { get; set; }

        public static string[] P_13_4 { get; set; }
        public static string[] P_14_4 { get; set; }

        public static string[] P_13_5 { get; set; }
        public static string[] P_14_5 { get; set; }

        public static string[] P_13_6 { get; set; }
        public static string[] P_13_7 { get; set; }

        public static string[] P_15 { get; set; }
        public static string[] P_16 { get; set; }
        public static string[] P_17 { get; set; }
        public static string[] P_18 { get; set; }

        public static string[] P_19 { get; set; }
        public static string[] P_19A { get; set; }
        public static string[] P_19B { get; set; }
        public static string[] P_19C { get; set; }

        public static string[] P_20 { get; set; }
        public static string[] P_20A { get; set; }
        public static string[] P_20B { get; set; }

        public static string[] P_21 { get; set; }
        public static string[] P_21A { get; set; }
        public static string[] P_21B { get; set; }
        public static string[] P_21C { get; set; }

        public static string[] P_22A { get; set; }
        public static string[] P_22B { get; set; }
        public static string[] P_22C { get; set; }
        public static string[] P_23 { get; set; }

        public static string[] P_106E_2 { get; set; }
        public static string[] P_106E_3 { get; set; }
        public static string[] P_106E_3A { get; set; }

        /// <summary>
        /// These text columns sit in the same rows as the P_ columns; any dependency between them
        /// and the P_ values is left to callers.
        /// </summary>
        public static string[] RodzajFaktury { get; set; }
        public static string[] PrzyczynaKorekty { get; set; }
        public static string[] NrFaKorygowanej { get; set; }
        public static string[] OkresFaKorygowanej { get; set; }
        public static string[] ZalZaplata { get; set; }
        public static string[] ZalPodatek { get; set; }

        public static string[] P_18A { get; set; }
        public static string[] P_22{ get; set; }

        /// <summary>
        /// The W-suffixed columns are declared after P_18A and P_22 yet allocated before them; the
        /// order has no effect because each assignment is independent.
        /// </summary>
        public static string[] P_14_1W { get; set; }
        public static string[] P_14_2W { get; set; }
        public static string[] P_14_3W { get; set; }
        public static string[] P_14_4W { get; set; }
        public static string[] NrFaZaliczkowej { get; set; }
        public static string[] KodWaluty { get; set; }

        /// <summary>
        /// Assigns every declared column, so after it returns no Faktura property is null and all
        /// share Length IloscPozycji; with zero, every column is empty and any index throws.
        /// </summary>
        public Faktura(int IloscPozycji)
        {
            P_1 = new string[IloscPozycji];
            P_2A = new string[IloscPozycji];

            P_3A = new string[IloscPozycji];
            P_3B = new string[IloscPozycji];
            P_3C = new string[IloscPozycji];
            P_3D = new string[IloscPozycji];

            P_4A = new string[IloscPozycji];
            P_4B = new string[IloscPozycji];
            P_5A = new string[IloscPozycji];
            P_5B = new string[IloscPozycji];

            P_6 = new string[IloscPozycji];

            P_13_1 = new string[IloscPozycji];
            P_14_1 = new string[IloscPozycji];

            P_13_2 = new string[IloscPozycji];
            P_14_2 = new string[IloscPozycji];

            P_13_3 = new string[IloscPozycji];
            P_14_3 = new string[IloscPozycji];

            P_13_4 = new string[IloscPozycji];
            P_14_4 = new string[IloscPozycji];

            P_13_5 = new string[IloscPozycji];
            P_14_5 = new string[IloscPozycji];

            P_13_6 = new string[IloscPozycji];
            P_13_7 = new string[IloscPozycji];

            P_15 = new string[IloscPozycji];
            P_16 = new string[IloscPozycji];
            P_17 = new string[IloscPozycji];
            P_18 = new string[IloscPozycji];

            P_19 = new string[IloscPozycji];
            P_19A = new string[IloscPozycji];
            P_19B = new string[IloscPozycji];
            P_19C = new string[IloscPozycji];

            P_20 = new string[IloscPozycji];
            P_20A = new string[IloscPozycji];
            P_20B = new string[IloscPozycji];

            P_21 = new string[IloscPozycji];
            P_21A = new string[IloscPozycji];
            P_21B = new string[IloscPozycji];
            P_21C = new string[IloscPozycji];

            P_22A = new string[IloscPozycji];
            P_22B = new string[IloscPozycji];
            P_22C = new string[IloscPozycji];
            P_23 = new string[IloscPozycji];

            P_106E_2 = new string[IloscPozycji];
            P_106E_3 = new string[IloscPozycji];
            P_106E_3A = new string[IloscPozycji];

            RodzajFaktury = new string[IloscPozycji];
            PrzyczynaKorekty = new string[IloscPozycji];
            NrFaKorygowanej = new string[IloscPozycji];
            OkresFaKorygowanej = new string[IloscPozycji];
            ZalZaplata = new string[IloscPozycji];
            ZalPodatek = new string[IloscPozycji];

            P_14_1W = new string[IloscPozycji];
            P_14_2W = new string[IloscPozycji];
            P_14_3W = new string[IloscPozycji];
            P_14_4W = new string[IloscPozycji];

            P_18A = new string[IloscPozycji];
            P_22 = new string[IloscPozycji];

            NrFaZaliczkowej = new string[IloscPozycji];
            KodWaluty = new string[IloscPozycji];
        }
        
    }

    /// <summary>
    /// Holds lines in their own columns with a length set by their own constructor call; a Faktura
    /// built with 2 rows and a FakturaWiersz built with 10 can coexist, and nothing here maps a
    /// line to its header.
    /// </summary>
    public class FakturaWiersz
    {
        public static string[] P_2B { get; set; }
        public static string[] P_7 { get; set; }
        public static string[] P_8A { get; set; }
        public static string[] P_8B { get; set; }
        public static string[] P_9A { get; set; }
        public static string[] P_9B { get; set; }
        public static string[] P_10 { get; set; }
        public static string[] P_11 { get; set; }
        public static string[] P_11A { get; set; }
        public static string[] P_12 { get; set; }

        /// <summary>
        /// Allocates the ten columns with equal length; entries stay null until written.
        /// </summary>
        public FakturaWiersz(int IloscPozycji)
        {
            P_2B = new string[IloscPozycji];
            P_7 = new string[IloscPozycji];
            P_8A = new string[IloscPozycji];
            P_8B = new string[IloscPozycji];
            P_9A = new string[IloscPozycji];
            P_9B = new string[IloscPozycji];
            P_10 = new string[IloscPozycji];
            P_11 = new string[IloscPozycji];
            P_11A = new string[IloscPozycji];
            P_12 = new string[IloscPozycji];
        }
    }

    /// <summary>
    /// Keeps five text columns, Stawka1 to Stawka5, per row; since they are strings, callers must
    /// parse them before doing arithmetic.
    /// </summary>
    public class StawkiPodatku
    {
        public static string[] Stawka1 { get; set; }
        public static string[] Stawka2 { get; set; }
        public static string[] Stawka3 { get; set; }
        public static string[] Stawka4 { get; set; }
        public static string[] Stawka5 { get; set; }

        /// <summary>
        /// Replaces all five columns; a negative count throws at Stawka1 with nothing changed.
        /// </summary>
        public StawkiPodatku(int IloscPozycji)
        {
            Stawka1 = new string[IloscPozycji];
            Stawka2 = new string[IloscPozycji];
            Stawka3 = new string[IloscPozycji];
            Stawka4 = new string[IloscPozycji];
            Stawka5 = new string[IloscPozycji];
        }
    }

    /// <summary>
    /// Stores eight text columns whose names carry a Z suffix; they are separate from the similarly
    /// named FakturaWiersz columns, so writing P_7Z does not touch P_7.
    /// </summary>
    public class Zamowienie
    {
        public static string[] P_2AZ { get; set; }
        public static string[] P_7Z { get; set; }
        public static string[] P_8AZ { get; set; }
        public static string[] P_8BZ { get; set; }
        public static string[] P_9AZ { get; set; }
        /// <summary>
        /// P_11NettoZ and P_11VatZ are separate arrays of equal length; nothing here derives one
        /// from the other, so callers must keep them consistent.
        /// </summary>
        public static string[] P_11NettoZ { get; set; }
        public static string[] P_11VatZ { get; set; }
        public static string[] P_12Z { get; set; }

        /// <summary>
        /// Gives each of the eight columns IloscPozycji null entries; earlier rows are lost.
        /// </summary>
        public Zamowienie(int IloscPozycji)
        {
            P_2AZ = new string[IloscPozycji];
            P_7Z = new string[IloscPozycji];
            P_8AZ = new string[IloscPozycji];
            P_8BZ = new string[IloscPozycji];
            P_9AZ = new string[IloscPozycji];
            P_11NettoZ = new string[IloscPozycji];
            P_11VatZ = new string[IloscPozycji];
            P_11VatZ = new string[IloscPozycji];
            P_12Z = new string[IloscPozycji];
        }
    }

    /// <summary>
    /// Keeps 17 text columns per row. The Winien and Ma columns come in pairs of separate arrays,
    /// and none of the cumulative or Saldo values is computed here, so callers must write each cell
    /// and keep the pairs aligned by index.
    /// </summary>
    public class ZOiS
    {
        public static string[] KodKonta { get; set; }
        public static string[] OpisKonta { get; set; }
        public static string[] TypKonta { get; set; }
        public static string[] KodZespolu { get; set; }
        public static string[] OpisZespolu { get; set; }
        public static string[] KodKategorii { get; set; }
        public static string[] OpisKategorii { get; set; }
        public static string[] KodPodkategorii { get; set; }
        public static string[] OpisPodKategorii { get; set; }
        /// <summary>
        /// Opening, turnover and Saldo values are strings, so comparing or summing them means
        /// parsing first, and a null cell needs handling before that.
        /// </summary>
        public static string[] BilansOtwarciaWinien { get; set; }
        public static string[] BilansOtwarciaMa { get; set; }
        public static string[] ObrotyWinien { get; set; }
        public static string[] ObrotyMa { get; set; }
        public static string[] ObrotyWinienNarast { get; set; }
        public static string[] ObrotyMaNarast { get; set; }
        public static string[] SaldoWinien { get; set; }
        public static string[] SaldoMa { get; set; }

        /// <summary>
        /// Allocates all 17 columns with IloscPozycji entries; a zero count gives empty arrays and
        /// a negative one throws OverflowException before KodKonta changes.
        /// </summary>
        public ZOiS(int IloscPozycji)
        {
            KodKonta = new string[IloscPozycji];
            OpisKonta = new string[IloscPozycji];
            TypKonta = new string[IloscPozycji];
            KodZespolu = new string[IloscPozycji];
            OpisZespolu = new string[IloscPozycji];
            KodKategorii = new string[IloscPozycji];
            OpisKategorii = new string[IloscPozycji];
            KodPodkategorii = new string[IloscPozycji];
            OpisPodKategorii = new string[IloscPozycji];
            BilansOtwarciaWinien = new string[IloscPozycji];
            BilansOtwarciaMa = new string[IloscPozycji];
            ObrotyWinien = new string[IloscPozycji];
            ObrotyMa = new string[IloscPozycji];
            ObrotyWinienNarast = new string[IloscPozycji];
            ObrotyMaNarast = new string[IloscPozycji];
            SaldoWinien = new string[IloscPozycji];
            SaldoMa = new string[IloscPozycji];
        }
    }

    /// <summary>
    /// Keeps 11 text columns per row, including three separate date columns stored as strings; the
    /// format of any date is whatever the writer chose, so sorting them as text only works if that
    /// format sorts the same way.
    /// </summary>
    public class Dziennik
    {
        public static string[] LpZapisuDziennika { get; set; }
        public static string[] NrZapisuDziennika { get; set; }
        public static string[] OpisDziennika { get; set; }
        public static string[] NrDowoduKsiegowego { get; set; }
        public static string[] RodzajDowodu { get; set; }
        public static string[] DataOperacji { get; set; }
        public static string[] DataDowodu { get; set; }
        public static string[] DataKsiegowania { get; set; }
        public static string[] KodOperatora { get; set; }
        public static string[] OpisOperacji { get; set; }
        /// <summary>
        /// Held as a string like every other value, so totals over rows require parsing each entry.
        /// </summary>
        public static string[] DziennikKwotaOperacji { get; set; }

        /// <summary>
        /// Replaces the 11 columns together; stored rows from a previous call are dropped.
        /// </summary>
        public Dziennik(int IloscPozycji)
        {
            LpZapisuDziennika = new string[IloscPozycji];
            NrZapisuDziennika = new string[IloscPozycji];
            OpisDziennika = new string[IloscPozycji];
            NrDowoduKsiegowego = new string[IloscPozycji];
            RodzajDowodu = new string[IloscPozycji];
            DataOperacji = new string[IloscPozycji];
            DataDowodu = new string[IloscPozycji];
            DataKsiegowania = new string[IloscPozycji];
            KodOperatora = new string[IloscPozycji];
            OpisOperacji = new string[IloscPozycji];
            DziennikKwotaOperacji = new string[IloscPozycji];
        }
    }

    /// <summary>
    /// Keeps 12 text columns per row, split into a Winien half and a Ma half, each with its own
    /// code, amount, currency amount, currency code and description. Both halves of row i live at
    /// index i, and nothing here checks that amounts on the two sides agree.
    /// </summary>
    public class KontoZapis
    {
        public static string[] LpZapisu { get; set; }
        public static string[] NrZapisu { get; set; }
        public static string[] KodKontaWinien { get; set; }
        public static string[] KwotaWinien { get; set; }
        /// <summary>
        /// The currency amount and currency code are separate columns, so a row can have one set
        /// and the other null unless callers write both.
        /// </summary>
        public static string[] KwotaWinienWaluta { get; set; }
        public static string[] KodWalutyWinien { get; set; }
        public static string[] OpisZapisuWinien { get; set; }
        public static string[] KodKontaMa { get; set; }
        public static string[] KwotaMa { get; set; }
        public static string[] KwotaMaWaluta { get; set; }
        public static string[] KodWalutyMa { get; set; }
        public static string[] OpisZapisuMa { get; set; }

        /// <summary>
        /// Allocates all 12 columns with IloscPozycji entries each; a negative count throws at
        /// LpZapisu with nothing replaced.
        /// </summary>
        public KontoZapis(int IloscPozycji)
        {
            LpZapisu = new string[IloscPozycji];
            NrZapisu = new string[IloscPozycji];
            KodKontaWinien = new string[IloscPozycji];
            KwotaWinien = new string[IloscPozycji];
            KwotaWinienWaluta = new string[IloscPozycji];
            KodWalutyWinien = new string[IloscPozycji];
            OpisZapisuWinien = new string[IloscPozycji];
            KodKontaMa = new string[IloscPozycji];
            KwotaMa = new string[IloscPozycji];
            KwotaMaWaluta = new string[IloscPozycji];
            KodWalutyMa = new string[IloscPozycji];
            OpisZapisuMa = new string[IloscPozycji];
        }
    }


    /// <summary>
    /// Keeps seven text columns per row; WartoscPZ is text, so any total needs parsing.
    /// </summary>
    public class PZWartosc
    {
        public static string[] NumerPZ { get; set; }
        public static string[] DataPZ { get; set; }
        public static string[] WartoscPZ { get; set; }
        public static string[] DataOtrzymaniaPZ { get; set; }
        public static string[] Dostawca { get; set; }
        public static string[] NumerFaPZ { get; set; }
        public static string[] DataFaPZ { get; set; }

        /// <summary>
        /// Replaces the seven columns together; entries start as null.
        /// </summary>
        public PZWartosc(int IloscPozycji)
        {
            NumerPZ = new string[IloscPozycji];
            DataPZ = new string[IloscPozycji];
            WartoscPZ = new string[IloscPozycji];
            DataOtrzymaniaPZ = new string[IloscPozycji];
            Dostawca = new string[IloscPozycji];
            NumerFaPZ = new string[IloscPozycji];
            DataFaPZ = new string[IloscPozycji];
        }
    }

    /// <summary>
    /// Keeps seven text columns per line with a row count independent of PZWartosc; nothing here
    /// links a line to a PZWartosc row, so callers must relate them through the values they store.
    /// </summary>
    public class PZWiersz
    {
        public static string[] Numer2PZ { get; set; }
        public static string[] KodTowaruPZ { get; set; }
        public static string[] NazwaTowaruPZ { get; set; }
        public static string[] IloscPrzyjetaPZ { get; set; }
        public static string[] JednostkaMiaryPZ { get; set; }
        /// <summary>
        /// CenaJednPZ, IloscPrzyjetaPZ and WartoscPozycjiPZ are separate text columns; nothing here
        /// computes one from the others, so callers must keep them consistent.
        /// </summary>
        public static string[] CenaJednPZ { get; set; }
        public static string[] WartoscPozycjiPZ { get; set; }

        /// <summary>
        /// Allocates the seven columns with equal length; a new call drops previously stored lines.
        /// </summary>
        public PZWiersz(int IloscPozycji)
        {
            Numer2PZ = new string[IloscPozycji];
            KodTowaruPZ = new string[IloscPozycji];
            NazwaTowaruPZ = new string[IloscPozycji];
            IloscPrzyjetaPZ = new string[IloscPozycji];
            JednostkaMiaryPZ = new string[IloscPozycji];
            CenaJednPZ = new string[IloscPozycji];
            WartoscPozycjiPZ = new string[IloscPozycji];
        }
    }

}
