// SQL Server stand-in: SQL Server's implicit conversions (text to bit/int/money/datetime, numbers to text),
// the T-SQL functions SQLite lacks, the case-insensitive collation and LIKE, registered on each SQLite connection.
using System.Collections.Concurrent;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer;

/// <summary>
/// Converts values as SQL Server's implicit conversions do and registers T-SQL functions, LIKE and
/// a collation on each SQLite connection; SqlError carries SQL Server's error numbers.
/// </summary>
sealed class SqlError : Exception
{
    public int Number;
    public SqlError(int number, string msg) : base(msg) { Number = number; }
}

static class Conv
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly string[] DateFormats = {
        "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd", "yyyyMMdd HH:mm:ss.FFF",
        "dd.MM.yyyy HH:mm:ss", "d.MM.yyyy HH:mm:ss", "dd.MM.yyyy H:mm:ss", "d.M.yyyy H:mm:ss", "dd.MM.yyyy HH:mm", "dd.MM.yyyy", "d.M.yyyy",
        "yyyy.MM.dd HH:mm:ss", "yyyy.MM.dd", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd", "MM/dd/yyyy HH:mm:ss", "M/d/yyyy h:mm:ss tt", "MM/dd/yyyy" };

    public static string DateText(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

    public static bool TryDate(string s, out DateTime d) =>
        DateTime.TryParseExact(s.Trim(), DateFormats, Inv, DateTimeStyles.AllowWhiteSpaces, out d)
        || DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out d);

    /// <summary>Base type name and length of a declared type ("varchar(1000)" gives varchar, 1000; max gives -1).</summary>
    public static (string b, int len, int prec, int scale) Decl(string decl)
    {
        decl = (decl ?? "").Trim().ToLowerInvariant();
        int p = decl.IndexOf('(');
        string b = (p < 0 ? decl : decl[..p]).Trim().Split(' ')[0];
        int len = 0, prec = 18, scale = 0;
        if (p >= 0)
        {
            var a = decl[(p + 1)..].TrimEnd(')').Split(',');
            if (a[0].Trim() == "max" || !int.TryParse(a[0], out len) || len > 8000) len = -1;
            prec = Math.Max(len, 1);
            if (a.Length > 1) int.TryParse(a[1], out scale);
        }
        return (b, len, prec, scale);
    }

    static SqlError Fail(object v, string to) => new(245, $"Conversion failed when converting the {(v is string ? "varchar" : "numeric")} value '{v}' to data type {to}.");

    /// <summary>Converts a value as SQL Server does when it is stored into (or cast to) a column of the declared type.</summary>
    public static object To(object v, string decl)
    {
        if (v == null || v is DBNull) return null;
        var (b, _, _, _) = Decl(decl);
        switch (b)
        {
            case "bit":
                if (v is string bs)
                {
                    bs = bs.Trim();
                    if (bs.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
                    if (bs.Equals("false", StringComparison.OrdinalIgnoreCase) || bs == "") return 0L;
                    if (double.TryParse(bs, NumberStyles.Float, Inv, out var bd)) return bd != 0 ? 1L : 0L;
                    throw Fail(v, "bit");
                }
                return Num(v) != 0 ? 1L : 0L;
            case "int": case "integer": case "bigint": case "smallint": case "tinyint":
                if (v is string ns)
                {
                    ns = ns.Trim();
                    if (ns == "") return 0L;
                    if (long.TryParse(ns, NumberStyles.AllowLeadingSign, Inv, out var l)) return l;
                    throw Fail(v, b);
                }
                // A float is rounded away from zero here, where SQL Server truncates it when
                // converting to an integer type: 2.7 gives 3, not 2.
                return v is double dd ? (long)Math.Round(dd, MidpointRounding.AwayFromZero) : Convert.ToInt64(Num(v));
            case "money": case "smallmoney": case "decimal": case "numeric": case "float": case "real":
                if (v is string ms)
                {
                    ms = ms.Trim().Replace(" ", "").Replace("\u00a0", "");
                    if (ms == "") return 0.0;
                    ms = ms.Contains('.') ? ms.Replace(",", "") : ms.Replace(',', '.');
                    // Money and decimal are held as double, so they are binary floating point
                    // rather than exact as in SQL Server.
                    if (double.TryParse(ms, NumberStyles.Float, Inv, out var m)) return m;
                    throw new SqlError(8114, $"Error converting data type varchar to {b}.");
                }
                return Num(v);
            case "datetime": case "date": case "smalldatetime": case "datetime2":
                DateTime dt;
                if (v is string ds) { if (ds.Trim() == "") dt = new DateTime(1900, 1, 1); else if (!TryDate(ds, out dt)) throw new SqlError(241, "Conversion failed when converting date and/or time from character string."); }
                else if (v is byte[]) throw Fail("0x", b);
                else dt = new DateTime(1900, 1, 1).AddDays(Num(v));
                return DateText(b == "date" ? dt.Date : dt);
            case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": case "sysname":
                return v switch { double d => d.ToString("0.##########", Inv), long l2 => l2.ToString(Inv), byte[] by => Encoding.Latin1.GetString(by), _ => v.ToString() };
            case "varbinary": case "binary": case "image":
                return v is string bs2 ? Encoding.Latin1.GetBytes(bs2) : v;
        }
        return v;
    }

    static double Num(object v) => v switch
    {
        long l => l, double d => d, string s => double.TryParse(s, NumberStyles.Float, Inv, out var x) ? x : throw Fail(v, "numeric"),
        _ => throw Fail("0x", "numeric")
    };

    static readonly ConcurrentDictionary<string, Regex> Likes = new();

    static bool Like(string pattern, string value)
    {
        var re = Likes.GetOrAdd(pattern, p =>
        {
            var sb = new StringBuilder("^");
            for (int i = 0; i < p.Length; i++)
            {
                char c = p[i];
                if (c == '%') sb.Append(".*");
                else if (c == '_') sb.Append('.');
                else if (c == '[' && p.IndexOf(']', i) > i) { int e = p.IndexOf(']', i); sb.Append('[').Append(p[(i + 1)..e].Replace("\\", "\\\\").Replace("^", "\\^")).Append(']'); i = e; }
                else sb.Append(Regex.Escape(c.ToString()));
            }
            return new Regex(sb.Append(" *$").ToString(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline);
        });
        return re.IsMatch(value);
    }

    static object N(object o) => o is DBNull ? null : o;

    static byte[] PwdHash(string pwd, byte[] salt) =>
        new byte[] { 2, 0 }.Concat(salt).Concat(SHA512.HashData(Encoding.Unicode.GetBytes(pwd).Concat(salt).ToArray())).ToArray();

    /// <summary>Registers the collation and the functions the rewritten SQL calls.</summary>
    public static void Register(SqliteConnection c)
    {
        // Ordinal comparison ignoring case puts Polish letters such as Ą after Z, unlike the
        // Polish_CI_AS order.
        c.CreateCollation("PL", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
        c.CreateFunction("like", (string p, string v) => p == null || v == null ? (object)null : Like(p, v) ? 1L : 0L, true);
        c.CreateFunction("tsql_conv", (object v, string decl) => To(N(v), decl), true);
        c.CreateFunction("getdate", () => DateText(DateTime.Now));
        c.CreateFunction("dateadd", (string part, object n, object d) =>
        {
            if (N(n) == null || N(d) == null) return null;
            var x = DateTime.ParseExact((string)To(d, "datetime"), "yyyy-MM-dd HH:mm:ss.fff", Inv);
            double k = Num(To(n, "float"));
            // Fractional hour, minute, second and day counts are kept, not truncated as SQL Server
            // does, and an unlisted datepart such as week adds days.
            x = part.ToLowerInvariant() switch
            {
                "yy" or "yyyy" or "year" => x.AddYears((int)k), "m" or "mm" or "month" => x.AddMonths((int)k),
                "hh" or "hour" => x.AddHours(k), "mi" or "n" or "minute" => x.AddMinutes(k), "ss" or "s" or "second" => x.AddSeconds(k),
                _ => x.AddDays(k)
            };
            return DateText(x);
        });
        // A negative count makes Enumerable.Repeat throw, where SQL Server's REPLICATE returns
        // NULL.
        c.CreateFunction("replicate", (object s, object n) => N(s) == null || N(n) == null ? null : string.Concat(Enumerable.Repeat(To(s, "varchar"), (int)Num(n))));
        c.CreateFunction("tsql_right", (object s, object n) => { if (N(s) == null || N(n) == null) return null; var x = (string)To(s, "varchar"); int k = (int)Num(n); return k >= x.Length ? x : x[^k..]; }, true);
        c.CreateFunction("tsql_left", (object s, object n) => { if (N(s) == null || N(n) == null) return null; var x = (string)To(s, "varchar"); int k = (int)Num(n); return k >= x.Length ? x : x[..k]; }, true);
        c.CreateFunction("ceiling", (object x) => N(x) == null ? null : (object)Math.Ceiling(Num(To(x, "float"))), true);
        c.CreateFunction("pwdencrypt", (string p) => p == null ? null : PwdHash(p, RandomNumberGenerator.GetBytes(4)));
        c.CreateFunction("pwdcompare", (string p, byte[] h) => p == null || h == null || h.Length < 6 ? (object)null : PwdHash(p, h[2..6]).SequenceEqual(h) ? 1L : 0L);
    }
}
