// SQL Server stand-in: T-SQL tokenizer, batch splitter and the rewrites of the T-SQL forms the program
// sends into SQLite SQL (dbo./[dbo]. prefixes, #temp names, TOP, typed +, CAST/CONVERT, RIGHT/LEFT,
// DateAdd, isnull, SCOPE_IDENTITY, INFORMATION_SCHEMA.TABLES, ORDER BY on an output name, bit/date literals).
using System.Text;

namespace SqlServer;

enum K { Id, Var, Num, Str, Op, LP, RP, Comma, Semi, Dot, Raw }

sealed class Tok
{
    public K K; public string S; public bool Q;   // Q: quoted identifier ([x], "x") or a #temp name
    public Tok(K k, string s, bool q = false) { K = k; S = s; Q = q; }
    public bool Is(string w) => K == K.Id && !Q && string.Equals(S, w, StringComparison.OrdinalIgnoreCase);
    public override string ToString() => K switch
    {
        K.Str => "'" + S.Replace("'", "''") + "'",
        K.Id => Q ? "\"" + S.Replace("\"", "\"\"") + "\"" : S,
        K.Var => "@" + S,
        _ => S
    };
}

static class Sql
{
    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
            if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
            {
                if (c != '\'') i++;
                var sb = new StringBuilder(); i++;
                while (i < n)
                {
                    if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(K.Str, sb.ToString())); continue;
            }
            if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                // A doubled ]] or "" inside a quoted name is not read as an escaped bracket or
                // quote, as SQL Server reads it; the name ends at the first closing character.
                int e = s.IndexOf(close, i + 1); if (e < 0) e = n;
                r.Add(new Tok(K.Id, s.Substring(i + 1, e - i - 1), true)); i = e + 1; continue;
            }
            // Only digits and dots make a number. Exponent forms such as 1e5 and 0x binary
            // literals, which SQL Server accepts, split into separate tokens here.
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                int b = i; while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                r.Add(new Tok(K.Num, s[b..i])); continue;   // "4and" lexes as 4 and
            }
            if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
            {
                int b = i; i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$')) i++;
                string w = s[b..i];
                if (c == '@') r.Add(new Tok(K.Var, w.TrimStart('@').ToLowerInvariant()));
                else r.Add(new Tok(K.Id, w, c == '#'));
                continue;
            }
            i++;
            switch (c)
            {
                case '(': r.Add(new Tok(K.LP, "(")); break;
                case ')': r.Add(new Tok(K.RP, ")")); break;
                case ',': r.Add(new Tok(K.Comma, ",")); break;
                case ';': r.Add(new Tok(K.Semi, ";")); break;
                case '.': r.Add(new Tok(K.Dot, ".")); break;
                default:
                    string op = c.ToString();
                    if (i < n && ((c is '<' or '>' or '!') && s[i] is '=' or '>' or '<' || (c == '|' && s[i] == '|'))) op += s[i++];
                    r.Add(new Tok(K.Op, op == "!=" ? "<>" : op)); break;
            }
        }
        return r;
    }

    public static string Render(List<Tok> t)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < t.Count; i++)
        {
            if (i > 0 && t[i].K != K.Dot && t[i - 1].K != K.Dot) sb.Append(' ');
            sb.Append(t[i]);
        }
        return sb.ToString();
    }

    static readonly HashSet<string> Starters = new(StringComparer.OrdinalIgnoreCase)
        { "select", "insert", "update", "delete", "declare", "set", "create", "drop", "if", "exec", "execute", "with" };

    /// <summary>Splits a batch into statements: T-SQL needs no separators, a statement keyword at depth 0 starts the next one.</summary>
    public static List<List<Tok>> Split(List<Tok> t)
    {
        var res = new List<List<Tok>>();
        if (t.Count > 1 && t[0].Is("create") && (t[1].Is("procedure") || t[1].Is("proc"))) { res.Add(t); return res; }
        var cur = new List<Tok>();
        int depth = 0; bool src = false, set = false, sel = false;
        void Flush() { if (cur.Count > 0) res.Add(cur); cur = new List<Tok>(); src = set = sel = false; }
        foreach (var x in t)
        {
            if (x.K == K.Semi && depth == 0) { Flush(); continue; }
            if (depth == 0 && x.K == K.Id && !x.Q && Starters.Contains(x.S) && cur.Count > 0)
            {
                string head = cur[0].S.ToLowerInvariant(), w = x.S.ToLowerInvariant();
                var prev = cur[^1];
                bool cont = w == "select" ? prev.Is("union") || prev.Is("all") || prev.Is("except") || prev.Is("intersect")
                                            || (head == "insert" && !src) || (head == "with" && !sel)
                          : w == "set" && head == "update" && !set;
                if (!cont) Flush();
                else if (w == "set") set = true;
                else if (head == "insert") src = true;
                else if (head == "with") sel = true;
            }
            if (depth == 0 && x.Is("values")) src = true;
            if (x.K == K.LP) depth++;
            if (x.K == K.RP) depth--;
            cur.Add(x);
        }
        Flush();
        return res;
    }

    public static int Close(List<Tok> t, int lp)
    {
        for (int d = 0, i = lp; i < t.Count; i++)
        {
            if (t[i].K == K.LP) d++;
            else if (t[i].K == K.RP && --d == 0) return i;
        }
        throw new SqlError(102, "Incorrect syntax near '('.");
    }

    static int Open(List<Tok> t, int rp)
    {
        for (int d = 0, i = rp; i >= 0; i--)
        {
            if (t[i].K == K.RP) d++;
            else if (t[i].K == K.LP && --d == 0) return i;
        }
        return -1;
    }

    /// <summary>Splits t[from..to) at commas of depth 0.</summary>
    public static List<List<Tok>> Items(List<Tok> t, int from, int to)
    {
        var r = new List<List<Tok>> { new() };
        for (int d = 0, i = from; i < to; i++)
        {
            if (t[i].K == K.LP) d++; else if (t[i].K == K.RP) d--;
            if (t[i].K == K.Comma && d == 0) r.Add(new()); else r[^1].Add(t[i]);
        }
        return r;
    }

    /// <summary>Index of the first depth-0 token at or after from that is one of the words, or -1.</summary>
    public static int Find(List<Tok> t, int from, params string[] words)
    {
        for (int d = 0, i = from; i < t.Count; i++)
        {
            if (t[i].K == K.LP) d++; else if (t[i].K == K.RP) { if (--d < 0) return -1; }
            else if (d == 0 && words.Any(t[i].Is)) return i;
        }
        return -1;
    }

    public static string TypeText(List<Tok> t, int from, int to) => string.Concat(t.Skip(from).Take(to - from).Select(x => x.S)).ToLowerInvariant();

    public static bool IsText(string decl) => decl != null && (decl.Contains("char") || decl.Contains("text"));

    /// <summary>Removes dbo./[dbo]. and maps INFORMATION_SCHEMA.TABLES onto SQLite's catalogue.</summary>
    public static List<Tok> StripDbo(List<Tok> t)
    {
        var r = new List<Tok>();
        for (int i = 0; i < t.Count; i++)
        {
            if (t[i].K == K.Id && t[i].S.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < t.Count && t[i + 1].K == K.Dot) { i++; continue; }
            if (t[i].Is("information_schema") && i + 2 < t.Count && t[i + 1].K == K.Dot && t[i + 2].Is("tables"))
            {
                r.Add(new Tok(K.Raw, "(select name as TABLE_NAME, 'BASE TABLE' as TABLE_TYPE from sqlite_master where type = 'table' and substr(name, 1, 7) <> 'sqlite_' and substr(name, 1, 2) <> '__')"));
                i += 2; continue;
            }
            r.Add(t[i]);
        }
        return r;
    }

    public static Tok Fn(string name) => new(K.Id, name);

    /// <summary>Wraps the tokens of an expression in tsql_conv(expr, 'type') so the value is stored as SQL Server would convert it.</summary>
    public static List<Tok> Wrap(List<Tok> e, string decl)
    {
        if (decl == null) return e;
        var r = new List<Tok> { Fn("tsql_conv"), new(K.LP, "(") };
        r.AddRange(e); r.Add(new Tok(K.Comma, ",")); r.Add(new Tok(K.Str, decl)); r.Add(new Tok(K.RP, ")"));
        return r;
    }
}

/// <summary>Rewrites one statement (already split, dbo. stripped) into SQLite SQL, with the catalogue of the session.</summary>
sealed class Rewriter
{
    readonly Session s; readonly Func<string, string> varType;
    List<Tok> t; List<string> tables;
    public Rewriter(Session s, Func<string, string> varType) { this.s = s; this.varType = varType; }

    public List<Tok> Run(List<Tok> st)
    {
        t = new List<Tok>(st);
        tables = t.Where(x => x.K == K.Id && s.IsTable(x.S)).Select(x => x.S).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i]; bool call = i + 1 < t.Count && t[i + 1].K == K.LP;
            // ifnull does not convert its result to the type of the first argument as ISNULL does
            // in SQL Server. last_insert_rowid gives the rowid of the connection's latest insert
            // into any rowid table, from any scope, whereas SCOPE_IDENTITY gives only the identity
            // value of the current scope, or NULL when there is none.
            if (x.Is("isnull") && call) t[i] = Sql.Fn("ifnull");
            else if (x.Is("scope_identity") && call) t[i] = Sql.Fn("last_insert_rowid");
            else if ((x.Is("right") || x.Is("left")) && call) t[i] = Sql.Fn("tsql_" + x.S.ToLowerInvariant());
            else if (x.Is("dateadd") && call && i + 2 < t.Count && t[i + 2].K == K.Id) t[i + 2] = new Tok(K.Str, t[i + 2].S);
        }
        Literals(); Plus(); Casts(); Top(); OrderBy(); Names();
        return t;
    }

    string ColType(int i)
    {
        if (i < 0 || i >= t.Count || t[i].K != K.Id) return null;
        if (i + 1 < t.Count && (t[i + 1].K == K.LP || t[i + 1].K == K.Dot)) return null;
        foreach (var tb in tables) if (s.Cols(tb)?.TryGetValue(t[i].S.ToLowerInvariant(), out var d) == true) return d.Decl;
        return null;
    }

    // bit column compared with 'true'/'false', datetime column compared with a date written as text
    void Literals()
    {
        for (int i = 1; i + 1 < t.Count; i++)
        {
            if (t[i].K != K.Op || !(t[i].S is "=" or "<>" or "<" or ">" or "<=" or ">=")) continue;
            int c = t[i + 1].K == K.Str ? i - 1 : t[i - 1].K == K.Str ? i + 1 : -1, l = c == i - 1 ? i + 1 : i - 1;
            string decl = ColType(c);
            if (decl == null) continue;
            string v = t[l].S;
            if (decl.StartsWith("bit") && (v.Equals("true", StringComparison.OrdinalIgnoreCase) || v.Equals("false", StringComparison.OrdinalIgnoreCase)))
                t[l] = new Tok(K.Num, v.Length == 4 ? "1" : "0");
            else if ((decl.StartsWith("date") || decl.StartsWith("smalldate")) && Conv.TryDate(v, out var d))
                t[l] = new Tok(K.Str, Conv.DateText(d));
        }
    }

    // string + string is concatenation in T-SQL, SQLite needs ||
    void Plus()
    {
        for (int i = 1; i + 1 < t.Count; i++)
            if (t[i].K == K.Op && t[i].S == "+" && t[i - 1].K is K.Id or K.Var or K.Num or K.Str or K.RP && (TextAt(i - 1, true) || TextAt(i + 1, false)))
                t[i] = new Tok(K.Op, "||");
    }

    bool TextAt(int i, bool left)
    {
        if (i < 0 || i >= t.Count) return false;
        var x = t[i];
        switch (x.K)
        {
            case K.Str: return true;
            case K.Var: return Sql.IsText(varType(x.S));
            case K.Id:
                if (!left && i + 1 < t.Count && t[i + 1].K == K.LP) return FuncText(i);
                if (!left && i + 2 < t.Count && t[i + 1].K == K.Dot) return TextAt(i + 2, false);
                return Sql.IsText(ColType(i));
            case K.RP when left: { int j = Open(i); return j > 0 && t[j - 1].K == K.Id && FuncText(j - 1); }
            case K.LP when !left: return TextAt(i + 1, false);
        }
        return false;
    }

    int Open(int rp) { for (int d = 0, i = rp; i >= 0; i--) { if (t[i].K == K.RP) d++; else if (t[i].K == K.LP && --d == 0) return i; } return -1; }

    bool FuncText(int f)
    {
        string n = t[f].S.ToLowerInvariant();
        if (n is "replicate" or "tsql_right" or "tsql_left" or "replace" or "substring" or "upper" or "lower" or "ltrim" or "rtrim") return true;
        if (n == "convert") return f + 2 < t.Count && Sql.IsText(t[f + 2].S.ToLowerInvariant());
        if (n == "cast") { int e = Sql.Close(t, f + 1); for (int k = e - 1; k > f; k--) if (t[k].Is("as")) return Sql.IsText(t[k + 1].S.ToLowerInvariant()); }
        if (n is "ifnull" or "coalesce") return TextAt(f + 2, false);
        return false;
    }

    // CAST(e AS type) and CONVERT(type, e) -> tsql_conv(e, 'type')
    void Casts()
    {
        for (int i = t.Count - 2; i >= 0; i--)
        {
            bool cast = t[i].Is("cast"), conv = t[i].Is("convert");
            if (!(cast || conv) || t[i + 1].K != K.LP) continue;
            int e = Sql.Close(t, i + 1);
            List<Tok> expr; string type;
            if (cast)
            {
                int a = e - 1; while (a > i && !(t[a].Is("as") && Depth(i + 1, a) == 1)) a--;
                expr = t.GetRange(i + 2, a - i - 2); type = Sql.TypeText(t, a + 1, e);
            }
            else
            {
                var items = Sql.Items(t, i + 2, e);
                type = string.Concat(items[0].Select(x => x.S)).ToLowerInvariant(); expr = items[1];
            }
            var w = Sql.Wrap(expr, type);
            t.RemoveRange(i, e - i + 1); t.InsertRange(i, w);
        }
    }

    int Depth(int from, int to) { int d = 0; for (int k = from; k < to; k++) { if (t[k].K == K.LP) d++; else if (t[k].K == K.RP) d--; } return d; }

    // TOP n (also in sub-queries) -> LIMIT n at the end of that SELECT
    void Top()
    {
        for (int i = 1; i < t.Count; i++)
        {
            if (!t[i].Is("top") || !(t[i - 1].Is("select") || t[i - 1].Is("distinct"))) continue;
            // Only TOP n and TOP (n) are rewritten. PERCENT and WITH TIES stay in the statement
            // and reach SQLite unchanged, unlike SQL Server, which applies them.
            bool par = t[i + 1].K == K.LP; string n = t[i + (par ? 2 : 1)].S;
            t.RemoveRange(i, par ? 4 : 2);
            int j = i;
            for (int d = 0; j < t.Count; j++)
            {
                if (t[j].K == K.LP) d++;
                else if (t[j].K == K.RP) { if (d == 0) break; d--; }
                else if (d == 0 && t[j].Is("union")) break;
            }
            t.InsertRange(j, new[] { new Tok(K.Id, "LIMIT"), new Tok(K.Num, n) });
        }
    }

    // a bare column in a select list is named as typed in T-SQL (SQLite names it as declared)
    void Names()
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].Is("select")) continue;
            int b = i + 1; if (b < t.Count && t[b].Is("distinct")) b++;
            int e = b;
            for (int d = 0; e < t.Count; e++)
            {
                if (t[e].K == K.LP) d++;
                else if (t[e].K == K.RP) { if (d-- == 0) break; }
                else if (d == 0 && new[] { "from", "where", "group", "order", "union", "limit", "having" }.Any(t[e].Is)) break;
            }
            var r = new List<Tok>();
            foreach (var it in Sql.Items(t, b, e))
            {
                if (r.Count > 0) r.Add(new Tok(K.Comma, ","));
                r.AddRange(it);
                var c = it.Count == 1 || it.Count == 3 && it[1].K == K.Dot ? it[^1] : null;
                if (c?.K == K.Id && !c.Is("null")) { r.Add(new Tok(K.Id, "AS")); r.Add(new Tok(K.Id, c.S, true)); }
            }
            t.RemoveRange(b, e - b); t.InsertRange(b, r); i = b + r.Count - 1;
        }
    }

    // ORDER BY name resolves to the select list first in T-SQL (SQLite calls a name joined twice ambiguous)
    void OrderBy()
    {
        int sel = Sql.Find(t, 0, "select"), ob = Sql.Find(t, 0, "order");
        if (sel < 0 || ob < 0 || t[0].Is("with")) return;
        int from = Sql.Find(t, sel, "from"); if (from < 0 || from > ob) return;
        int b = sel + 1; if (t[b].Is("distinct")) b++;
        var names = new List<string>();
        foreach (var it in Sql.Items(t, b, from))
        {
            if (it[^1].S == "*" && it.Count <= 3) return;
            var last = it[^1];
            names.Add(last.K == K.Id && (it.Count == 1 || it[^2].K == K.Dot || it[^2].Is("as")) ? last.S : null);
        }
        int end = Sql.Find(t, ob, "limit"); if (end < 0) end = t.Count;
        for (int i = ob + 2; i < end; i++)
        {
            if (t[i].K != K.Id || t[i].Is("asc") || t[i].Is("desc") || !(t[i - 1].K == K.Comma || t[i - 1].Is("by"))) continue;
            if (i + 1 < end && !(t[i + 1].K == K.Comma || t[i + 1].Is("asc") || t[i + 1].Is("desc"))) continue;
            int k = names.FindIndex(n => string.Equals(n, t[i].S, StringComparison.OrdinalIgnoreCase));
            if (k >= 0) t[i] = new Tok(K.Num, (k + 1).ToString());
        }
    }
}
