// SQL Server stand-in: one client session on its own SQLite connection (so #temp tables are private to it):
// runs batches and procedure calls statement by statement, with variables, SET options, IF, DECLARE,
// SELECT @v =, CREATE TABLE/PROCEDURE, DROP, EXEC; produces result sets and done counts for the TDS layer.
using Microsoft.Data.Sqlite;

namespace SqlServer;

enum CT { Int, BigInt, Bit, Money, Decimal, Float, DateTime, NVarChar, VarBinary }

sealed class Col
{
    public string Name, BaseTable, BaseCol; public CT Type; public int Len = -1, Prec = 38, Scale;
    public bool Nullable = true, Identity, Key;
}

/// <summary>One item of the answer: a result set, a done count, or an error.</summary>
sealed class Ev
{
    public Col[] Cols; public List<object[]> Rows;
    public int Cmd; public long Count; public bool HasCount, InProc, Browse;
    public SqlError Error;
}

sealed class Var { public string Type; public object Val; }

sealed class ColInfo { public string Decl; public bool Identity, NotNull, Key; }

sealed class Proc { public List<(string name, string type)> Params = new(); public List<List<Tok>> Body; }

sealed class Session : IDisposable
{
    public static string DbFile;
    static int schemaVer;
    static readonly Dictionary<string, Proc> procs = new(StringComparer.OrdinalIgnoreCase);

    readonly SqliteConnection db;
    bool nocount, fmtonly, browse;
    int cacheVer = -1; HashSet<string> tableNames;
    readonly Dictionary<string, Dictionary<string, ColInfo>> cols = new(StringComparer.OrdinalIgnoreCase);
    List<Ev> ev; int depth;

    public Session()
    {
        db = new SqliteConnection("Data Source=" + DbFile + ";Pooling=False");   // a pooled connection would keep #temp tables
        db.Open();
        Conv.Register(db);
        NonQuery("PRAGMA busy_timeout = 30000");
    }

    public static void Init()
    {
        using var c = new SqliteConnection("Data Source=" + DbFile);
        c.Open();
        using var cmd = c.CreateCommand();
        cmd.CommandText = "PRAGMA journal_mode = WAL; CREATE TABLE IF NOT EXISTS __procs (name TEXT PRIMARY KEY COLLATE NOCASE, src TEXT)";
        cmd.ExecuteNonQuery();
    }

    public void Dispose() => db.Dispose();

    /// <summary>sp_reset_connection: drops the #temp tables and restores the SET options.</summary>
    public void Reset()
    {
        var temps = new List<string>();
        using (var cmd = db.CreateCommand())
        {
            cmd.CommandText = "select name from sqlite_temp_master where type = 'table' and name not like 'sqlite%'";
            using var r = cmd.ExecuteReader();
            while (r.Read()) temps.Add(r.GetString(0));
        }
        foreach (var t in temps) NonQuery("DROP TABLE temp.\"" + t.Replace("\"", "\"\"") + "\"");
        nocount = fmtonly = browse = false;
        cacheVer = -1;
    }

    int NonQuery(string sql, Dictionary<string, Var> sc = null, List<Tok> t = null)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql; Bind(cmd, t, sc);
        return cmd.ExecuteNonQuery();
    }

    // ---- catalogue ----
    void Fresh()
    {
        if (cacheVer == schemaVer && tableNames != null) return;
        cols.Clear(); cacheVer = schemaVer;
        tableNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        using var cmd = db.CreateCommand();
        cmd.CommandText = "select name from sqlite_master where type = 'table' union all select name from sqlite_temp_master where type = 'table'";
        using var r = cmd.ExecuteReader();
        while (r.Read()) tableNames.Add(r.GetString(0));
    }

    public bool IsTable(string name) { Fresh(); return tableNames.Contains(name); }

    public Dictionary<string, ColInfo> Cols(string table)
    {
        if (!IsTable(table)) return null;
        if (cols.TryGetValue(table, out var d)) return d;
        d = new Dictionary<string, ColInfo>(StringComparer.OrdinalIgnoreCase);
        using (var cmd = db.CreateCommand())
        {
            cmd.CommandText = "PRAGMA table_info(\"" + table.Replace("\"", "\"\"") + "\")";
            using var r = cmd.ExecuteReader();
            while (r.Read())
            {
                string decl = r.GetString(2).ToLowerInvariant();
                d[r.GetString(1)] = new ColInfo { Decl = decl == "integer" ? "int" : decl, Identity = decl == "integer" && r.GetInt32(5) > 0, NotNull = r.GetInt32(3) > 0, Key = r.GetInt32(5) > 0 };
            }
        }
        return cols[table] = d;
    }

    List<string> ColOrder(string table) => Cols(table)?.Where(c => !c.Value.Identity).Select(c => c.Key).ToList()
        ?? throw new SqlError(208, $"Invalid object name '{table}'.");

    // ---- entry points ----
    public List<Ev> RunBatch(string text, Dictionary<string, Var> sc = null, bool inProc = false)
    {
        ev = new List<Ev>(); depth = inProc ? 1 : 0;
        try { Run(Sql.Split(Sql.Lex(text)), sc ?? new(StringComparer.OrdinalIgnoreCase)); }
        catch (Exception e) { ev.Add(new Ev { Error = Err(e), InProc = inProc }); }
        return ev;
    }

    public List<Ev> RunProc(string name, List<(string name, Var v)> args)
    {
        ev = new List<Ev>(); depth = 1;
        try { Call(name, args); }
        catch (Exception e) { ev.Add(new Ev { Error = Err(e), InProc = true }); }
        return ev;
    }

    static SqlError Err(Exception e)
    {
        if (e is SqlError se) return se;
        string m = e is SqliteException sq ? sq.Message : e.Message;
        int q = m.IndexOf('\''); if (m.StartsWith("SQLite Error") && q > 0) m = m[(q + 1)..].TrimEnd('.').TrimEnd('\'');
        if (e.InnerException is SqlError ie) return ie;
        if (m.StartsWith("no such table: ")) return new SqlError(208, $"Invalid object name '{m[15..].Replace("main.", "")}'.");
        if (m.StartsWith("no such column: ")) return new SqlError(207, $"Invalid column name '{m[16..]}'.");
        if (m.StartsWith("ambiguous column name: ")) return new SqlError(209, $"Ambiguous column name '{m[23..]}'.");
        if (m.StartsWith("Conversion failed")) return new SqlError(245, m);
        if (m.StartsWith("near \"") && m.EndsWith("\": syntax error")) return new SqlError(102, $"Incorrect syntax near '{m[6..^15]}'.");
        // Only the few SQLite messages above map to SQL Server error numbers. Any other SQLite
        // error is reported as 102 and any other exception as 50000, where SQL Server would give a
        // specific number.
        return new SqlError(e is SqliteException ? 102 : 50000, m);
    }

    void Run(List<List<Tok>> sts, Dictionary<string, Var> sc)
    {
        for (int k = 0; k < sts.Count; k++)
        {
            var st = Sql.StripDbo(sts[k]);
            // IF here governs only the single next statement, which is skipped when the condition
            // is false. There is no ELSE branch and no BEGIN...END block, as SQL Server has.
            if (st[0].Is("if"))
            {
                var cond = new List<Tok> { new(K.Id, "select"), new(K.Id, "case"), new(K.Id, "when") };
                cond.AddRange(st.Skip(1)); cond.AddRange(Sql.Lex("then 1 else 0 end"));
                if (Convert.ToInt64(Scalar(cond, sc)) == 0) k++;
                continue;
            }
            Exec(st, sc);
        }
    }

    void Done(int cmd, long n, bool count) => ev.Add(new Ev { Cmd = cmd, Count = n, HasCount = count && !nocount, InProc = depth > 0 });

    void Exec(List<Tok> st, Dictionary<string, Var> sc)
    {
        string h = st[0].S.ToLowerInvariant();
        switch (h)
        {
            case "set": Set(st, sc); break;
            case "declare": Declare(st, sc); break;
            case "select" when st.Count > 2 && st[1].K == K.Var && st[2].S == "=": Assign(st, 1, sc); break;
            case "select": case "with": Query(st, sc); break;
            case "insert": case "update": case "delete":
                if (fmtonly) break;
                var t = h == "insert" ? WrapInsert(st) : h == "update" ? WrapUpdate(st) : st;
                int n = NonQuery(Translate(t, sc, out var used), sc, used);
                Done(h == "insert" ? 0xC3 : h == "delete" ? 0xC4 : 0xC5, n, true);
                break;
            case "create": Create(st); break;
            case "drop":
                // DROP goes to SQLite as written, so DROP PROCEDURE fails here with a syntax
                // error, while SQL Server drops the procedure.
                NonQuery(Translate(st, sc, out _)); schemaVer++; break;
            case "exec": case "execute":
                var args = new List<(string, Var)>();
                foreach (var it in Sql.Items(st, 2, st.Count).Where(x => x.Count > 0))
                {
                    bool named = it.Count > 2 && it[0].K == K.Var && it[1].S == "=";
                    var e = named ? it.Skip(2).ToList() : it;
                    args.Add((named ? it[0].S : null, new Var { Val = Scalar(Prefix("select", e), sc) }));
                }
                depth++; try { Call(st[1].S, args); } finally { depth--; }
                break;
            default: throw new SqlError(102, $"Incorrect syntax near '{st[0].S}'.");
        }
    }

    static List<Tok> Prefix(string w, List<Tok> e) { var r = new List<Tok> { new(K.Id, w) }; r.AddRange(e); return r; }

    string Translate(List<Tok> st, Dictionary<string, Var> sc, out List<Tok> t)
    {
        t = new Rewriter(this, n => sc.TryGetValue(n, out var v) ? v.Type : null).Run(st);
        return Sql.Render(t);
    }

    static void Bind(SqliteCommand cmd, List<Tok> t, Dictionary<string, Var> sc)
    {
        if (t == null) return;
        foreach (var name in t.Where(x => x.K == K.Var).Select(x => x.S).Distinct())
        {
            if (!sc.TryGetValue(name, out var v)) throw new SqlError(137, $"Must declare the scalar variable \"@{name}\".");
            cmd.Parameters.AddWithValue("@" + name, v.Val ?? DBNull.Value);
        }
    }

    object Scalar(List<Tok> st, Dictionary<string, Var> sc)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = Translate(st, sc, out var t); Bind(cmd, t, sc);
        var o = cmd.ExecuteScalar();
        return o is DBNull ? null : o;
    }

    void Set(List<Tok> st, Dictionary<string, Var> sc)
    {
        if (st.Count > 2 && st[1].K == K.Var && st[2].S == "=") { Assign(st, 1, sc); return; }
        if (st.Count < 3) return;
        bool on = st[2].Is("on");
        switch (st[1].S.ToLowerInvariant())
        {
            case "nocount": nocount = on; break;
            case "fmtonly": fmtonly = on; break;
            case "no_browsetable": browse = on; break;
        }   // DATEFORMAT and the other options change nothing here: dates are read in every format the program writes
    }

    void Declare(List<Tok> st, Dictionary<string, Var> sc)
    {
        foreach (var it in Sql.Items(st, 1, st.Count))
        {
            int eq = it.FindIndex(x => x.K == K.Op && x.S == "=");
            string type = Sql.TypeText(it, it[1].Is("as") ? 2 : 1, eq < 0 ? it.Count : eq);
            var v = sc[it[0].S] = new Var { Type = type };
            if (eq > 0) v.Val = Conv.To(Scalar(Prefix("select", it.Skip(eq + 1).ToList()), sc), type);
        }
    }

    // SELECT @a = expr, @b = expr [FROM ...] / SET @a = expr: assigns the values of the last row, sends no result
    void Assign(List<Tok> st, int b, Dictionary<string, Var> sc)
    {
        int end = st[0].Is("select") ? Sql.Find(st, b, "from") : -1; if (end < 0) end = st.Count;
        var targets = new List<string>(); var q = new List<Tok> { new(K.Id, "select") };
        foreach (var it in Sql.Items(st, b, end))
        {
            if (q.Count > 1) q.Add(new Tok(K.Comma, ","));
            targets.Add(it[0].S); q.AddRange(it.Skip(2));
        }
        q.AddRange(st.Skip(end));
        foreach (var n in targets) if (!sc.ContainsKey(n)) throw new SqlError(137, $"Must declare the scalar variable \"@{n}\".");
        using var cmd = db.CreateCommand();
        cmd.CommandText = Translate(q, sc, out var t); Bind(cmd, t, sc);
        using var r = cmd.ExecuteReader();
        while (r.Read())
            for (int i = 0; i < targets.Count; i++) { var v = sc[targets[i]]; v.Val = Conv.To(r.IsDBNull(i) ? null : r.GetValue(i), v.Type); }
    }

    void Query(List<Tok> st, Dictionary<string, Var> sc)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = Translate(st, sc, out var t); Bind(cmd, t, sc);
        using var r = cmd.ExecuteReader();
        var schema = r.GetSchemaTable();
        var cs = new Col[r.FieldCount]; var decls = new string[cs.Length];
        for (int i = 0; i < cs.Length; i++)
        {
            var row = schema.Rows[i];
            var c = cs[i] = new Col { Name = r.GetName(i), BaseTable = row["BaseTableName"] as string, BaseCol = row["BaseColumnName"] as string };
            if (c.BaseCol != null && c.BaseTable != null && Cols(c.BaseTable)?.TryGetValue(c.BaseCol, out var ci) == true)
            {
                decls[i] = ci.Decl; c.Identity = ci.Identity; c.Key = ci.Key; c.Nullable = !ci.NotNull;
            }
            else if (c.BaseCol == null && !(c.Name.Length > 0 && (char.IsLetter(c.Name[0]) || c.Name[0] == '_') && c.Name.All(ch => char.IsLetterOrDigit(ch) || ch == '_')))
                c.Name = "";
        }
        var sd = AggregateDecls(st);
        for (int i = 0; i < cs.Length && sd != null && i < sd.Length; i++) decls[i] ??= sd[i];
        var rows = new List<object[]>();
        while (!fmtonly && r.Read())
        {
            var v = new object[cs.Length];
            for (int i = 0; i < v.Length; i++) v[i] = r.IsDBNull(i) ? null : r.GetValue(i);
            rows.Add(v);
        }
        for (int i = 0; i < cs.Length; i++) SetType(cs[i], decls[i], rows, i);
        ev.Add(new Ev { Cols = cs, Rows = rows, Browse = browse });
        Done(0xC1, rows.Count, !fmtonly);
    }

    // sum/min/max(column) [inside isnull] takes the column's type, as in SQL Server (even when every value is NULL)
    string[] AggregateDecls(List<Tok> st)
    {
        int b = Sql.Find(st, 0, "select") + 1;
        if (b == 0 || st[0].Is("with")) return null;
        if (st[b].Is("distinct")) b++;
        if (st[b].Is("top")) b += st[b + 1].K == K.LP ? 4 : 2;
        int from = Sql.Find(st, b, "from"); if (from < 0) from = st.Count;
        var items = Sql.Items(st, b, from);
        if (items.Any(it => it[^1].S == "*" && it.Count <= 3)) return null;
        var tables = st.Where(x => x.K == K.Id && IsTable(x.S)).Select(x => x.S).ToList();
        return items.Select(it =>
        {
            int a = it.FindIndex(x => x.Is("as")); var e = a < 0 ? it : it.Take(a).ToList();
            if (e.Count > 4 && (e[0].Is("isnull") || e[0].Is("ifnull")) && e[1].K == K.LP) e = Sql.Items(e, 2, e.Count - 1)[0];
            if (e.Count is not (4 or 6) || !(e[0].Is("sum") || e[0].Is("min") || e[0].Is("max")) || e[1].K != K.LP || e[^1].K != K.RP || e[^2].K != K.Id) return null;
            return tables.Select(t => Cols(t).TryGetValue(e[^2].S, out var c) ? c.Decl : null).FirstOrDefault(d => d != null);
        }).ToArray();
    }

    static void SetType(Col c, string decl, List<object[]> rows, int i)
    {
        if (decl == null)
        {
            var vals = rows.Select(r => r[i]).Where(v => v != null).ToList();
            // A column with no known declared type is typed from the values returned. Any double
            // makes it money, where SQL Server would report float for a float expression, and the
            // type never depends on which rows come back as it does here.
            decl = vals.Any(v => v is string) ? "nvarchar(4000)" : vals.Any(v => v is byte[]) ? "varbinary(max)" : vals.Any(v => v is double) ? "money"
                 : vals.Any(v => v is long l && (l > int.MaxValue || l < int.MinValue)) ? "bigint" : vals.Count == 0 && rows.Count == 0 ? "nvarchar(4000)" : "int";
        }
        var (b, len, prec, scale) = Conv.Decl(decl);
        c.Type = b switch
        {
            "int" or "integer" or "smallint" or "tinyint" => CT.Int, "bigint" => CT.BigInt, "bit" => CT.Bit, "money" or "smallmoney" => CT.Money,
            "decimal" or "numeric" => CT.Decimal, "float" or "real" => CT.Float, "datetime" or "date" or "smalldatetime" or "datetime2" => CT.DateTime,
            "varbinary" or "binary" or "image" => CT.VarBinary, _ => CT.NVarChar
        };
        c.Len = b is "text" or "ntext" || len == 0 && b.Contains("char") ? (b is "text" or "ntext" ? -1 : 1) : len;
        if (c.Type == CT.Decimal) { c.Prec = len > 0 ? Math.Min(prec, 38) : 18; c.Scale = scale; }
        for (int k = 0; k < rows.Count; k++)
            if (rows[k][i] != null) rows[k][i] = Conv.To(rows[k][i], c.Type == CT.NVarChar ? "nvarchar" : c.Type == CT.Int ? "bigint" : b);
    }

    // INSERT: each value is converted to the type of its column, as SQL Server converts on assignment
    List<Tok> WrapInsert(List<Tok> st)
    {
        var t = new List<Tok>(st);
        int i = t[1].Is("into") ? 2 : 1;
        string table = t[i].S; i++;
        var cmap = Cols(table) ?? throw new SqlError(208, $"Invalid object name '{table}'.");
        List<string> names;
        if (i < t.Count && t[i].K == K.LP)
        {
            int e = Sql.Close(t, i);
            names = Sql.Items(t, i + 1, e).Select(x => x[^1].S).ToList(); i = e + 1;
        }
        else names = ColOrder(table);
        string D(int k) => k < names.Count && cmap.TryGetValue(names[k], out var c) ? c.Decl : null;
        if (i < t.Count && t[i].Is("values"))
        {
            var r = t.Take(i + 1).ToList();
            foreach (var grp in Sql.Items(t, i + 1, t.Count))
            {
                if (r.Count > i + 1) r.Add(new Tok(K.Comma, ","));
                r.Add(grp[0]);
                var items = Sql.Items(grp, 1, grp.Count - 1);
                for (int k = 0; k < items.Count; k++) { if (k > 0) r.Add(new Tok(K.Comma, ",")); r.AddRange(Sql.Wrap(items[k], D(k))); }
                r.Add(grp[^1]);
            }
            return r;
        }
        int sel = Sql.Find(t, i, "select");
        if (sel < 0) return t;
        int b = sel + 1; if (t[b].Is("distinct")) b++;
        int from = Sql.Find(t, b, "from"); if (from < 0) from = t.Count;
        var res = t.Take(b).ToList(); var its = Sql.Items(t, b, from);
        for (int k = 0; k < its.Count; k++)
        {
            if (k > 0) res.Add(new Tok(K.Comma, ","));
            int a = its[k].FindIndex(x => x.Is("as"));
            res.AddRange(Sql.Wrap(a < 0 ? its[k] : its[k].Take(a).ToList(), D(k)));
        }
        res.AddRange(t.Skip(from));
        return res;
    }

    List<Tok> WrapUpdate(List<Tok> st)
    {
        var cmap = Cols(st[1].S) ?? throw new SqlError(208, $"Invalid object name '{st[1].S}'.");
        int set = Sql.Find(st, 1, "set"), end = Sql.Find(st, set + 1, "where", "from"); if (end < 0) end = st.Count;
        var r = st.Take(set + 1).ToList();
        foreach (var it in Sql.Items(st, set + 1, end))
        {
            if (r.Count > set + 1) r.Add(new Tok(K.Comma, ","));
            int eq = it.FindIndex(x => x.K == K.Op && x.S == "=");
            r.AddRange(it.Take(eq + 1));
            r.AddRange(Sql.Wrap(it.Skip(eq + 1).ToList(), cmap.TryGetValue(it[eq - 1].S, out var c) ? c.Decl : null));
        }
        r.AddRange(st.Skip(end));
        return r;
    }

    void Create(List<Tok> st)
    {
        if (st[1].Is("procedure") || st[1].Is("proc"))
        {
            string name = st[2].S;
            using var cmd = db.CreateCommand();
            cmd.CommandText = "insert into __procs (name, src) values (@n, @s)";
            cmd.Parameters.AddWithValue("@n", name); cmd.Parameters.AddWithValue("@s", Sql.Render(st));
            try { cmd.ExecuteNonQuery(); }
            catch (SqliteException) { throw new SqlError(2714, $"There is already an object named '{name}' in the database."); }
            lock (procs) procs.Remove(name);
            return;
        }
        if (!st[1].Is("table")) throw new SqlError(102, $"Incorrect syntax near '{st[1].S}'.");
        string tn = st[2].S; bool temp = tn.StartsWith('#');
        if (IsTable(tn)) throw new SqlError(2714, $"There is already an object named '{tn}' in the database.");
        int e = Sql.Close(st, 3);
        var defs = new List<string>();
        foreach (var it in Sql.Items(st, 4, e))
        {
            int k = 2; if (k < it.Count && it[k].K == K.LP) k = Sql.Close(it, k) + 1;
            string type = Sql.TypeText(it, 1, k).Replace("(max)", "(2147483647)");
            // Money and decimal values are therefore held as doubles, not as the exact decimals
            // SQL Server stores.
            if (Conv.Decl(type).b is "money" or "smallmoney" or "decimal" or "numeric") type = type.Insert(it[1].S.Length, " float");   // REAL affinity: amounts stay fractional numbers
            var rest = it.Skip(k).ToList();
            string col = "\"" + it[0].S + "\" ";
            // IDENTITY seed and increment are ignored: values come from SQLite AUTOINCREMENT,
            // starting at 1 and stepping by 1. SQL Server honours IDENTITY(seed, increment).
            if (rest.Any(x => x.Is("identity"))) { defs.Add(col + "INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL"); continue; }
            bool notNull = rest.Any(x => x.Is("not")), pk = rest.Any(x => x.Is("primary"));
            int df = rest.FindIndex(x => x.Is("default"));
            string dflt = df < 0 ? "" : " DEFAULT " + (rest[df + 1].K == K.LP ? Sql.Render(rest.GetRange(df + 1, Sql.Close(rest, df + 1) - df)) : rest[df + 1].ToString());
            defs.Add(col + type + (Sql.IsText(type) ? " COLLATE PL" : "") + (pk ? " PRIMARY KEY" : "") + (notNull ? " NOT NULL" : "") + dflt);
        }
        NonQuery($"CREATE {(temp ? "TEMP " : "")}TABLE \"{tn}\" ({string.Join(", ", defs)})");
        schemaVer++;
    }

    Proc LoadProc(string name)
    {
        lock (procs) if (procs.TryGetValue(name, out var p)) return p;
        using var cmd = db.CreateCommand();
        cmd.CommandText = "select src from __procs where name = @n";
        cmd.Parameters.AddWithValue("@n", name);
        if (cmd.ExecuteScalar() is not string src) return null;
        var t = Sql.StripDbo(Sql.Lex(src));
        int asi = Sql.Find(t, 3, "as");
        var proc = new Proc { Body = Sql.Split(t.Skip(asi + 1).ToList()) };
        foreach (var it in Sql.Items(t, 3, asi).Where(x => x.Count > 0))
        {
            int eq = it.FindIndex(x => x.K == K.Op && x.S == "=");
            proc.Params.Add((it[0].S, Sql.TypeText(it, 1, eq < 0 ? it.Count : eq)));
        }
        lock (procs) procs[name] = proc;
        return proc;
    }

    void Call(string name, List<(string name, Var v)> args)
    {
        var p = LoadProc(name) ?? throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
        var sc = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < p.Params.Count; i++)
        {
            var (pn, pt) = p.Params[i];
            // Parameter defaults written after = in the procedure header are dropped when the
            // procedure is loaded. An omitted argument therefore raises error 201 here even when
            // the procedure gives it a default, which SQL Server would use.
            var a = args.FirstOrDefault(x => x.name == pn).v ?? (i < args.Count && args[i].name == null ? args[i].v : null)
                ?? throw new SqlError(201, $"Procedure or function '{name}' expects parameter '@{pn}', which was not supplied.");
            sc[pn] = new Var { Type = pt, Val = Conv.To(a.Val, pt) };
        }
        bool nc = nocount;
        try { Run(p.Body, sc); } finally { nocount = nc; }
    }
}
