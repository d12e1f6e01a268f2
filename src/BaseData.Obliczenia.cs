/*
 * Computes the VAT-7 declaration amounts, period labels and two-letter country codes, and bolds
 * filled amounts in a grid. Oblicz_V7M_Deklaracja loads one row of per-column sums from the sales
 * and purchase registers for each header, using the select list built by SumyKolumn. It adds the
 * values already stored in the declaration row, derives the totals with Suma, and writes
 * everything back in one parameterized update. The other methods stand alone and share no state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Janus.Windows.GridEX;

namespace JPK
{
    public static partial class BaseData
    {
        /// <summary>
        /// Okres "RRRR-miesiąc rzymski" według tej samej reguły co frm_Lista.ZnajdzArkusz: rok i miesiąc
        /// z arkusza, chyba że różnią się od daty o dwa miesiące lub więcej (albo są wcześniejsze).
        /// </summary>
        public static string ZamienDateNaPeriod(DateTime data, string rok, string miesiac, bool bOdwrotneObciazenie, string parametr)
        {
            // Counts the months from the date's month to the sheet's month. For a date in month 3
            // of year Y, with rok = Y and miesiac = "5", this gives 0*12 - 3 + 5 = 2.
            // Convert.ToInt32 throws if rok or miesiac is not numeric.
            int roznica = (Convert.ToInt32(rok) - data.Year) * 12 - data.Month + Convert.ToInt32(miesiac);
            // The date's own period is used in three cases: when the parameter text asks for it,
            // when there is no reverse charge and the sheet is 2 or more months later or any
            // months earlier, or when there is reverse charge and the gap is under 3. With the gap
            // of 2 above, both branches choose the date's period.
            if (parametr == "okres zgodny z Vat Declaration Date" || (!bOdwrotneObciazenie && (roznica >= 2 || roznica < 0))
                || (bOdwrotneObciazenie && roznica < 3))
            {
                // The month number goes to frm_Lista as text, and the year is joined to the result
                // with "-".
                return data.Year.ToString() + "-" + frm_Lista.ZamianaLiczbArabskichNaRzymskie(data.Month.ToString());
            }
            // Otherwise the sheet's rok text and miesiac text are used exactly as passed in.
            return rok + "-" + frm_Lista.ZamianaLiczbArabskichNaRzymskie(miesiac);
        }

        /// <summary>
        /// Dwuliterowy kod kraju z kodu albo nazwy kraju (angielskiej lub własnej); "" pozostaje "".
        /// </summary>
        public static string MapujKodKraju(string kraj)
        {
            // Null becomes "" and the input is trimmed. Any two-character input is taken as a code
            // and upper-cased without checking that such a region exists.
            string k = (kraj ?? "").Trim();
            if (k.Length == 2) return k.ToUpper();
            // Many specific cultures share a region, so the first culture whose region matches
            // decides the result.
            foreach (CultureInfo c in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo r;
                // RegionInfo throws ArgumentException for some culture names, and those cultures
                // are skipped.
                try { r = new RegionInfo(c.Name); } catch (ArgumentException) { continue; }
                // Compares without regard to case against the English, native and display names
                // and the three-letter ISO code. DisplayName follows the UI language of the
                // framework.
                if (string.Equals(k, r.EnglishName, StringComparison.OrdinalIgnoreCase) || string.Equals(k, r.NativeName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(k, r.DisplayName, StringComparison.OrdinalIgnoreCase) || string.Equals(k, r.ThreeLetterISORegionName, StringComparison.OrdinalIgnoreCase))
                {
                    return r.TwoLetterISORegionName;
                }
            }
            // When nothing matches, the trimmed input comes back unchanged.
            return k;
        }

        /// <summary>
        /// Przelicza kwoty deklaracji tbl_v7_Deklaracja z ewidencji sprzedaży (K_10..K_36) i zakupu
        /// (K_40..K_47), zaokrąglając do podanej liczby miejsc po przecinku.
        /// </summary>
        public static void Oblicz_V7M_Deklaracja(List<string> idNaglowkow, int miejscPoPrzecinku)
        {
            // Each header is computed and saved on its own, so an exception part way through
            // leaves the earlier headers already updated.
            foreach (string id in idNaglowkow)
            {
                // Keys are declaration column names (P_n), so the same dictionary feeds both the
                // formulas and the update.
                Dictionary<string, decimal> P = new Dictionary<string, decimal>();
                // An aggregate with no GROUP BY returns one row even when the header has no
                // register rows. Its sums are then NULL, which is why DBNull is mapped to 0 below.
                DataTable s = DajTabele("select " + SumyKolumn(10, 36) + " from tbl_v7_Sprzedaz where IdNaglowka = " + Convert.ToInt32(id), "Sprzedaz");
                DataTable z = DajTabele("select " + SumyKolumn(40, 47) + " from tbl_v7_Zakup where IdNaglowka = " + Convert.ToInt32(id), "Zakup");
                foreach (DataTable t in new[] { s, z })
                {
                    foreach (DataColumn c in t.Columns)
                    {
                        object o = t.Rows[0][c];
                        // Rounds away from zero. With 2 places 12.345 becomes 12.35; with 0 places
                        // 12.5 becomes 13.
                        P[c.ColumnName] = Math.Round(o == DBNull.Value ? 0 : Convert.ToDecimal(o), miejscPoPrzecinku, MidpointRounding.AwayFromZero);
                    }
                }
                // These five fields come from the declaration row itself and are inputs here, not
                // results.
                DataTable d = DajTabele("select P_39, P_49, P_50, P_52, P_54 from tbl_v7_Deklaracja where IdNaglowka = " + Convert.ToInt32(id), "Deklaracja");
                // The row is created first so that the final UPDATE has a target.
                if (d.Rows.Count == 0)
                {
                    WstawWartosc("insert into tbl_v7_Deklaracja (IdNaglowka) values (" + Convert.ToInt32(id) + ")");
                    d = DajTabele("select P_39, P_49, P_50, P_52, P_54 from tbl_v7_Deklaracja where IdNaglowka = " + Convert.ToInt32(id), "Deklaracja");
                }
                foreach (DataColumn c in d.Columns)
                {
                    // Stored declaration inputs are taken as they are, without the rounding
                    // applied to the register sums.
                    P[c.ColumnName] = d.Rows[0][c] == DBNull.Value ? 0 : Convert.ToDecimal(d.Rows[0][c]);
                }
                P["P_37"] = Suma(P, 10, 11, 13, 15, 17, 19, 21, 22, 23, 25, 27, 29, 31);
                P["P_38"] = Suma(P, 16, 18, 20, 24, 26, 28, 30, 32, 33, 34) - P["P_35"] - P["P_36"];
                P["P_48"] = Suma(P, 39, 41, 43, 44, 45, 46, 47);
                // Clamped at zero. For example, P_38 = 1000, P_48 = 1200 and P_49 = P_50 = 0 gives
                // max(0, -200) = 0.
                P["P_51"] = Math.Max(0, P["P_38"] - P["P_48"] - P["P_49"] - P["P_50"]);
                // With the same numbers P_48 is larger than P_38, so P_53 = 1200 - 1000 + P_52 =
                // 200 + P_52. Otherwise P_53 is just P_52.
                P["P_53"] = P["P_48"] > P["P_38"] ? P["P_48"] - P["P_38"] + P["P_52"] : P["P_52"];
                P["P_62"] = P["P_53"] - P["P_54"];
                // The inputs are removed so the UPDATE does not write them back. What remains is
                // P_10..P_36, P_40..P_47 and the computed P_37, P_38, P_48, P_51, P_53 and P_62.
                P.Remove("P_39"); P.Remove("P_49"); P.Remove("P_50"); P.Remove("P_52"); P.Remove("P_54");

                using (SqlConnection cnn = new SqlConnection(CurrCnnStr))
                using (SqlCommand cmd = new SqlCommand("", cnn))
                {
                    List<string> przypisania = new List<string>();
                    foreach (KeyValuePair<string, decimal> kv in P)
                    {
                        // Each parameter is named after its column, so the SET list and the
                        // parameters line up one to one.
                        przypisania.Add(kv.Key + " = @" + kv.Key);
                        cmd.Parameters.Add("@" + kv.Key, SqlDbType.Money).Value = kv.Value;
                    }
                    cmd.CommandText = "update tbl_v7_Deklaracja set " + string.Join(", ", przypisania) + " where IdNaglowka = @IdNaglowka";
                    cmd.Parameters.Add("@IdNaglowka", SqlDbType.Int).Value = Convert.ToInt32(id);
                    cnn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// SumyKolumn(40, 42) gives "sum(K_40) as P_40, sum(K_41) as P_41, sum(K_42) as P_42". When
        /// od is greater than doK it returns "".
        /// </summary>
        private static string SumyKolumn(int od, int doK)
        {
            List<string> l = new List<string>();
            for (int i = od; i <= doK; i++) l.Add("sum(K_" + i + ") as P_" + i);
            return string.Join(", ", l);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a field number not loaded into P. Every number used
        /// above lies in 10..36 or 39..47, which are all loaded.
        /// </summary>
        private static decimal Suma(Dictionary<string, decimal> P, params int[] pola)
        {
            decimal s = 0;
            foreach (int i in pola) s += P["P_" + i];
            return s;
        }

        /// <summary>
        /// Pogrubia w siatce niezerowe kwoty kolumn K_ i P_.
        /// </summary>
        public static void PogrubienieWypelnionychKwot(GridEX grid)
        {
            foreach (GridEXColumn col in grid.RootTable.Columns)
            {
                // Only decimal-typed root-table columns whose key starts with K_ or P_ get a
                // condition.
                if ((col.Key.StartsWith("K_") || col.Key.StartsWith("P_")) && col.Type == typeof(decimal))
                {
                    // Each call adds new conditions, so calling it twice on the same grid
                    // duplicates them.
                    GridEXFormatCondition fc = new GridEXFormatCondition(col, ConditionOperator.NotEqual, 0);
                    fc.TargetColumn = col;
                    fc.FormatStyle.FontBold = TriState.True;
                    grid.RootTable.FormatConditions.Add(fc);
                }
            }
        }
    }
}
