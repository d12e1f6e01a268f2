// SQL Server stand-in: listens on 127.0.0.1:<port> and speaks TDS 7.4 to System.Data.SqlClient
// (PRELOGIN without encryption, LOGIN7, SQL batch, RPC, attention), storing the data in a SQLite file.
// Usage: SqlServer <port> <database file>   (SQLSERVER_TRACE=1 prints the requests to stderr)
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServer;

/// <summary>
/// Accepts loopback TCP clients on one thread each and answers their TDS messages: prelogin and
/// login are answered directly, while SQL batches and RPC calls run against a shared Session under
/// one lock and go back as token streams built with W. R decodes the RPC parameters.
/// </summary>
static class Program
{
    /// <summary>
    /// This single lock serializes every batch and call across all connections, where SQL Server
    /// runs them concurrently.
    /// </summary>
    public static readonly object Gate = new();   // one request at a time against the database file

    static int Main(string[] args)
    {
        if (args.Length < 2) { Console.Error.WriteLine("usage: SqlServer <port> <database file>"); return 2; }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        SQLitePCL.Batteries_V2.Init();
        Session.DbFile = Path.GetFullPath(args[1]);
        Session.Init();
        var l = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        l.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{args[0]}, database {Session.DbFile}");
        while (true)
        {
            var c = l.AcceptTcpClient();
            new Thread(() => new Tds(c).Serve()) { IsBackground = true }.Start();
        }
    }
}

/// <summary>One TDS connection.</summary>
sealed class Tds
{
    // Polish_CI_AS: LCID 0x0415, ignore case/kana/width; varchar parameters arrive in code page 1250
    static readonly byte[] Collation = { 0x15, 0x04, 0xD0, 0x00, 0x00 };
    static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSERVER_TRACE") == "1";   // prints each request to stderr
    readonly TcpClient client; readonly NetworkStream ns;
    int packetSize = 4096; byte packetId;
    Session session;

    public Tds(TcpClient c) { client = c; ns = c.GetStream(); client.NoDelay = true; }

    public void Serve()
    {
        try
        {
            while (ReadMessage(out byte type, out byte status, out byte[] m))
            {
                switch (type)
                {
                    case 0x12: Send(PreLogin()); break;
                    case 0x10: Send(Login(m)); break;
                    case 0x01:
                    case 0x03:
                        List<Ev> ev;
                        lock (Program.Gate)
                        {
                            if ((status & 0x18) != 0) session.Reset();
                            string text = type == 0x01 ? Encoding.Unicode.GetString(m, Headers(m), m.Length - Headers(m)) : null;
                            if (Trace && text != null) Console.Error.WriteLine("batch: " + text);
                            try { ev = text != null ? session.RunBatch(text) : Rpc(m); }
                            catch (SqlError e) { ev = new List<Ev> { new Ev { Error = e, InProc = true } }; }
                        }
                        Send(Tokens(ev, type == 0x03));
                        break;
                    case 0x06: { var w = new W(); Done(w, 0xFD, 0x20, 0, 0); Send(w); break; }
                    // BeginTransaction, Commit and Rollback from SqlClient arrive as these
                    // requests and get a bare DONE with no transaction ENVCHANGE, where SQL Server
                    // begins, commits or rolls back a transaction.
                    case 0x0E: { var w = new W(); Done(w, 0xFD, 0, 0, 0); Send(w); break; }   // transaction manager requests: nothing to do
                }
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { lock (Program.Gate) session?.Dispose(); client.Close(); }
    }

    bool ReadMessage(out byte type, out byte status, out byte[] msg)
    {
        var body = new MemoryStream(); var h = new byte[8]; type = status = 0; bool first = true;
        while (true)
        {
            if (!Fill(h)) { msg = null; return false; }
            if (first) { type = h[0]; status = h[1]; first = false; }
            var p = new byte[BinaryPrimitives.ReadUInt16BigEndian(h.AsSpan(2)) - 8];
            if (!Fill(p)) { msg = null; return false; }
            body.Write(p);
            if ((h[1] & 1) != 0) { msg = body.ToArray(); return true; }
        }
    }

    bool Fill(byte[] b)
    {
        for (int o = 0; o < b.Length;) { int n = ns.Read(b, o, b.Length - o); if (n <= 0) return false; o += n; }
        return true;
    }

    void Send(W w)
    {
        var data = w.ToArray(); int max = packetSize - 8, o = 0;
        do
        {
            int n = Math.Min(max, data.Length - o);
            var p = new byte[n + 8];
            p[0] = 0x04; p[1] = (byte)(o + n >= data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(2), (ushort)(n + 8));
            p[5] = 0x33; p[6] = ++packetId;
            Array.Copy(data, o, p, 8, n);
            ns.Write(p); o += n;
        } while (o < data.Length);
    }

    static int Headers(byte[] m) => BitConverter.ToInt32(m, 0);   // ALL_HEADERS: total length first

    static W PreLogin()
    {
        var w = new W();
        byte[][] opts = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, Array.Empty<byte>(), new byte[] { 0 } };
        int off = opts.Length * 5 + 1;
        for (int i = 0; i < opts.Length; i++) { w.B((byte)i); w.U16BE(off); w.U16BE(opts[i].Length); off += opts[i].Length; }
        w.B(0xFF);
        foreach (var o in opts) w.Bytes(o);
        return w;
    }

    W Login(byte[] m)
    {
        // The user name and password in LOGIN7 are never read, so every login succeeds, where SQL
        // Server checks them.
        int ps = BitConverter.ToInt32(m, 8);
        if (ps >= 512 && ps <= 32767) packetSize = ps;
        string db = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
        // With no database named, the stub uses JPK, where SQL Server uses the login's default
        // database.
        if (db == "") db = "JPK";
        lock (Program.Gate) session = new Session();
        var w = new W();
        EnvStr(w, 1, db, "master");
        w.B(0xE3); w.U16(3 + Collation.Length); w.B(7); w.B((byte)Collation.Length); w.Bytes(Collation); w.B(0);
        var ack = new W(); ack.B(1); ack.Bytes(new byte[] { 0x74, 0, 0, 4 }); ack.BStr("Microsoft SQL Server"); ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
        w.B(0xAD); w.U16(ack.Length); w.Bytes(ack.ToArray());
        EnvStr(w, 4, packetSize.ToString(), "4096");
        Done(w, 0xFD, 0, 0, 0);
        return w;
    }

    static void EnvStr(W w, byte type, string nv, string ov)
    {
        w.B(0xE3); w.U16(3 + 2 * (nv.Length + ov.Length)); w.B(type); w.BStr(nv); w.BStr(ov);
    }

    static void Done(W w, byte token, int status, int cmd, long count) { w.B(token); w.U16(status); w.U16(cmd); w.I64(count); }

    // ---- RPC ----
    List<Ev> Rpc(byte[] m)
    {
        var r = new R(m, Headers(m));
        int len = r.U16(); string name; int procId = 0;
        if (len == 0xFFFF) { procId = r.U16(); name = procId == 10 ? "sp_executesql" : "#" + procId; }
        else name = r.Str(len);
        r.U16();   // option flags
        var ps = new List<(string name, Var v)>();
        while (r.Pos < m.Length && m[r.Pos] != 0x80 && m[r.Pos] != 0xFF)
        {
            string pn = r.Str(r.B()).Trim().TrimStart('@').ToLowerInvariant();
            r.B();   // status flags
            ps.Add((pn, r.Param()));
        }
        name = name.Split('.')[^1].Trim('[', ']');
        if (Trace) Console.Error.WriteLine("rpc " + name + ": " + string.Join(", ", ps.Select(p => p.name + "=" + (p.v.Val is byte[] b ? b.Length + " bytes" : p.v.Val))));
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            var sc = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in ps.Skip(2)) sc[p.name] = p.v;
            return session.RunBatch(ps[0].v.Val as string ?? "", sc, true);
        }
        if (name.Equals("sp_reset_connection", StringComparison.OrdinalIgnoreCase)) { session.Reset(); return new List<Ev>(); }
        return session.RunProc(name, ps);
    }

    // ---- results ----
    W Tokens(List<Ev> evs, bool rpc)
    {
        var w = new W();
        foreach (var e in evs)
        {
            if (e.Error != null)
            {
                var x = new W(); x.I32(e.Error.Number); x.B(1); x.B(16); x.UsStr(e.Error.Message); x.BStr("JPK"); x.BStr(""); x.I32(1);
                w.B(0xAA); w.U16(x.Length); w.Bytes(x.ToArray());
                Done(w, e.InProc ? (byte)0xFF : (byte)0xFD, 0x03, 0, 0);
            }
            else if (e.Cols != null) Result(w, e);
            else Done(w, e.InProc ? (byte)0xFF : (byte)0xFD, 0x01 | (e.HasCount ? 0x10 : 0), e.Cmd, e.Count);
        }
        // The return status is always 0, where SQL Server sends the procedure's RETURN value.
        if (rpc) { w.B(0x79); w.I32(0); Done(w, 0xFE, 0, 0xE0, 0); }
        else Done(w, 0xFD, 0, 0, 0);
        return w;
    }

    void Result(W w, Ev e)
    {
        w.B(0x81); w.U16(e.Cols.Length);
        foreach (var c in e.Cols)
        {
            w.I32(0);
            w.U16((c.Nullable ? 1 : 0) | (c.Identity ? 0x10 : c.BaseCol != null ? 0x08 : 0));   // 0x08: updatable unknown, so not read-only
            switch (c.Type)
            {
                // a NOT NULL column goes out as the fixed-length type, whose values carry no length byte
                case CT.Int: Fixed(w, c, 0x38, 0x26, 4); break;
                case CT.BigInt: Fixed(w, c, 0x7F, 0x26, 8); break;
                case CT.Bit: Fixed(w, c, 0x32, 0x68, 1); break;
                case CT.Money: Fixed(w, c, 0x3C, 0x6E, 8); break;
                case CT.Float: Fixed(w, c, 0x3E, 0x6D, 8); break;
                case CT.Decimal: w.B(0x6A); w.B(17); w.B((byte)c.Prec); w.B((byte)c.Scale); break;
                case CT.DateTime: Fixed(w, c, 0x3D, 0x6F, 8); break;
                case CT.NVarChar: w.B(0xE7); w.U16(c.Len < 0 || c.Len > 4000 ? 0xFFFF : c.Len * 2); w.Bytes(Collation); break;
                case CT.VarBinary: w.B(0xA5); w.U16(c.Len < 0 || c.Len > 8000 ? 0xFFFF : c.Len); break;
            }
            w.BStr(c.Name);
        }
        // browse mode (FillSchema): base table names and which column is the key of its table
        var tables = e.Cols.Where(c => c.BaseTable != null).Select(c => c.BaseTable).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        if (e.Browse && tables.Count > 0)
        {
            var x = new W();
            foreach (var t in tables) { x.B(1); x.UsStr(t); }
            w.B(0xA4); w.U16(x.Length); w.Bytes(x.ToArray());
            x = new W();
            for (int i = 0; i < e.Cols.Length; i++)
            {
                var c = e.Cols[i]; bool diff = c.BaseCol != null && c.BaseCol != c.Name;
                x.B((byte)(i + 1)); x.B((byte)(c.BaseTable == null ? 0 : tables.FindIndex(t => t.Equals(c.BaseTable, StringComparison.OrdinalIgnoreCase)) + 1));
                x.B((byte)((c.BaseCol == null ? 0x04 : 0) | (c.Key && tables.Count == 1 ? 0x08 : 0) | (diff ? 0x20 : 0)));
                if (diff) x.BStr(c.BaseCol);
            }
            w.B(0xA5); w.U16(x.Length); w.Bytes(x.ToArray());
        }
        foreach (var row in e.Rows)
        {
            w.B(0xD1);
            for (int i = 0; i < row.Length; i++) Value(w, e.Cols[i], row[i]);
        }
    }

    static void Fixed(W w, Col c, byte notNull, byte nullable, byte len) { if (c.Nullable) { w.B(nullable); w.B(len); } else w.B(notNull); }

    static void Value(W w, Col c, object v)
    {
        if (!c.Nullable && c.Type is not (CT.NVarChar or CT.VarBinary or CT.Decimal))
        {
            var x = new W(); Value(x, new Col { Type = c.Type, Len = c.Len, Scale = c.Scale }, v ?? 0L);
            w.Bytes(x.ToArray()[1..]); return;   // drop the length byte
        }
        bool plp = c.Type == CT.NVarChar && (c.Len < 0 || c.Len > 4000) || c.Type == CT.VarBinary && (c.Len < 0 || c.Len > 8000);
        if (v == null)
        {
            if (plp) w.I64(-1);
            else if (c.Type is CT.NVarChar or CT.VarBinary) w.U16(0xFFFF);
            else w.B(0);
            return;
        }
        switch (c.Type)
        {
            case CT.Int: w.B(4); w.I32((int)(long)v); break;
            case CT.BigInt: w.B(8); w.I64((long)v); break;
            case CT.Bit: w.B(1); w.B((byte)((long)v != 0 ? 1 : 0)); break;
            case CT.Float: w.B(8); w.Bytes(BitConverter.GetBytes((double)v)); break;
            case CT.Money: { long m = (long)Math.Round((decimal)(double)v * 10000m); w.B(8); w.I32((int)(m >> 32)); w.I32((int)m); break; }
            case CT.Decimal:
                {
                    var d = Math.Round((decimal)(double)v, c.Scale); w.B(17); w.B((byte)(d < 0 ? 0 : 1));
                    var u = (System.Numerics.BigInteger)(Math.Abs(d) * (decimal)Math.Pow(10, c.Scale));
                    var b = new byte[16]; u.TryWriteBytes(b, out _, true); w.Bytes(b); break;
                }
            case CT.DateTime:
                {
                    var d = DateTime.ParseExact((string)v, "yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
                    w.B(8); w.I32((d.Date - new DateTime(1900, 1, 1)).Days); w.I32((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3)); break;
                }
            default:
                var bytes = v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                if (plp) { w.I64(bytes.Length); if (bytes.Length > 0) { w.I32(bytes.Length); w.Bytes(bytes); } w.I32(0); }
                else { w.U16(bytes.Length); w.Bytes(bytes); }
                break;
        }
    }
}

/// <summary>Little-endian token writer.</summary>
sealed class W
{
    readonly MemoryStream s = new();
    public int Length => (int)s.Length;
    public byte[] ToArray() => s.ToArray();
    public void B(byte b) => s.WriteByte(b);
    public void Bytes(byte[] b) => s.Write(b);
    public void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
    public void U16BE(int v) { B((byte)(v >> 8)); B((byte)v); }
    public void I32(int v) => Bytes(BitConverter.GetBytes(v));
    public void I64(long v) => Bytes(BitConverter.GetBytes(v));
    public void BStr(string t) { B((byte)t.Length); Bytes(Encoding.Unicode.GetBytes(t)); }
    public void UsStr(string t) { U16(t.Length); Bytes(Encoding.Unicode.GetBytes(t)); }
}

/// <summary>Reader of RPC parameters (TYPE_INFO and value).</summary>
sealed class R
{
    readonly byte[] m; public int Pos;
    public R(byte[] m, int pos) { this.m = m; Pos = pos; }
    public byte B() => m[Pos++];
    public int U16() { int v = BitConverter.ToUInt16(m, Pos); Pos += 2; return v; }
    int I32() { int v = BitConverter.ToInt32(m, Pos); Pos += 4; return v; }
    long I64() { long v = BitConverter.ToInt64(m, Pos); Pos += 8; return v; }
    byte[] Take(int n) { var b = m[Pos..(Pos + n)]; Pos += n; return b; }
    public string Str(int chars) => Encoding.Unicode.GetString(Take(chars * 2));

    byte[] Plp()
    {
        if (I64() == -1) return null;
        var o = new MemoryStream();
        for (int n; (n = I32()) != 0;) o.Write(Take(n));
        return o.ToArray();
    }

    static readonly DateTime Base = new(1900, 1, 1);

    /// <summary>Reads one parameter into a value ready for SQLite (long, double, text, bytes) with its T-SQL type.</summary>
    public Var Param()
    {
        byte t = B();
        switch (t)
        {
            case 0x30: return new Var { Type = "tinyint", Val = (long)B() };
            case 0x32: return new Var { Type = "bit", Val = (long)B() };
            case 0x34: return new Var { Type = "smallint", Val = (long)BitConverter.ToInt16(Take(2)) };
            case 0x38: return new Var { Type = "int", Val = (long)I32() };
            case 0x7F: return new Var { Type = "bigint", Val = I64() };
            case 0x3E: return new Var { Type = "float", Val = BitConverter.ToDouble(Take(8)) };
            case 0x3D: return new Var { Type = "datetime", Val = DateTimeVal(Take(8)) };
            case 0x3C: return new Var { Type = "money", Val = MoneyVal(Take(8)) };
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F:
                {
                    B(); int n = B(); var b = Take(n);
                    string type = t switch { 0x26 => "bigint", 0x68 => "bit", 0x6D => "float", 0x6E => "money", _ => "datetime" };
                    if (n == 0) return new Var { Type = type };
                    object v = t switch
                    {
                        0x26 => n switch { 1 => (long)b[0], 2 => (long)BitConverter.ToInt16(b), 4 => (long)BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) },
                        0x68 => (long)(b[0] != 0 ? 1 : 0),
                        0x6D => n == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
                        0x6E => n == 4 ? BitConverter.ToInt32(b) / 10000.0 : MoneyVal(b),
                        _ => n == 4 ? Conv.DateText(Base.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))) : DateTimeVal(b)
                    };
                    return new Var { Type = type, Val = v };
                }
            case 0x6A: case 0x6C:
                {
                    B(); B(); int scale = B(); int n = B();
                    if (n == 0) return new Var { Type = "decimal" };
                    int sign = B(); var mag = new System.Numerics.BigInteger(Take(n - 1), true);
                    // Decimal parameters become double, so digits beyond double precision are
                    // lost, unlike SQL Server.
                    return new Var { Type = "decimal", Val = (double)mag / Math.Pow(10, scale) * (sign == 0 ? -1 : 1) };
                }
            case 0x28:
                {
                    int n = B(); if (n == 0) return new Var { Type = "date" };
                    var b = Take(3);
                    return new Var { Type = "date", Val = Conv.DateText(DateTime.MinValue.AddDays(b[0] | b[1] << 8 | b[2] << 16)) };
                }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
                {
                    int max = U16(); bool text = t is not (0xA5 or 0xAD); byte[] coll = text ? Take(5) : null;
                    byte[] b; if (max == 0xFFFF) b = Plp(); else { int n = U16(); b = n == 0xFFFF ? null : Take(n); }
                    string type = t is 0xE7 or 0xEF ? "nvarchar" : text ? "varchar" : "varbinary";
                    if (b == null) return new Var { Type = type };
                    return new Var { Type = type, Val = !text ? b : t is 0xE7 or 0xEF ? Encoding.Unicode.GetString(b) : Ansi(coll).GetString(b) };
                }
            case 0x22: case 0x23: case 0x63:
                {
                    I32(); byte[] coll = t != 0x22 ? Take(5) : null;
                    int n = I32(); var b = n < 0 ? null : Take(n);
                    string type = t == 0x22 ? "image" : t == 0x23 ? "text" : "ntext";
                    return new Var { Type = type, Val = b == null ? null : t == 0x22 ? b : t == 0x63 ? Encoding.Unicode.GetString(b) : Ansi(coll).GetString(b) };
                }
        }
        // Types not listed above, such as uniqueidentifier, time, datetime2 and datetimeoffset,
        // end here, where SQL Server accepts them.
        throw new SqlError(8016, $"The incoming RPC parameter type 0x{t:X2} is not supported.");
    }

    static object MoneyVal(byte[] b) => ((long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000.0;

    static string DateTimeVal(byte[] b) => Conv.DateText(Base.AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3)));

    /// <summary>
    /// Any LCID not listed reads as code page 1252, where SQL Server takes the code page from the
    /// collation itself, such as 1253 for a Greek one.
    /// </summary>
    static Encoding Ansi(byte[] coll) => Encoding.GetEncoding((coll[0] | coll[1] << 8 | (coll[2] & 0x0F) << 16) switch
    {
        0x0415 or 0x0405 or 0x040E or 0x041B or 0x0424 or 0x041A or 0x0418 => 1250, 0x0419 or 0x0422 => 1251, _ => 1252
    });
}
