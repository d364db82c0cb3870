// Part of the SQL Server stand-in: runs the T-SQL the project sends on PostgreSQL. What PostgreSQL
// can be given is in setup.sql; this rewrites only what it cannot take as text: [names], TOP n,
// the bare date-part word, CONVERT, IDENTITY and the T-SQL type names, and it carries out itself
// IF ... ELSE, BEGIN ... END, stored procedures (kept from the schema) and EXEC('...' + @p).
using System.Data;
using System.Text;
using Npgsql;

namespace SqlServer;

enum Kind { Word, Name, Str, Num, Op }

class Tok
{
    public Kind K;
    public string T;
    public bool Space;
    public string Up => T.ToUpperInvariant();
    public bool Is(string s) => (K == Kind.Word || K == Kind.Op) && string.Equals(T, s, StringComparison.OrdinalIgnoreCase);
}

class Stmt
{
    public List<Tok> Toks;
    public List<Tok> Cond;
    public Stmt Then, Else;
    public List<Stmt> Block;
}

class Result
{
    public List<string> Names;
    public List<string> Types;
    public List<object[]> Rows;
    public int Count = -1;
}

class Procedure
{
    public List<string> Params = new();
    public List<Tok> Body;
}

class TSql
{
    public static Dictionary<string, Procedure> Procedures = new();
    // The spelling of each name as the schema writes it, to give column names back as written.
    public static Dictionary<string, string> Spellings = new();

    static readonly HashSet<string> StatementWords = new() { "INSERT", "UPDATE", "DELETE", "EXEC", "EXECUTE", "IF", "ELSE", "BEGIN", "END", "DECLARE", "CREATE", "DROP", "ALTER", "TRUNCATE", "RETURN", "SELECT" };

    public static List<Tok> Tokenize(string sql)
    {
        var toks = new List<Tok>();
        int i = 0;
        bool space = false;
        while (i < sql.Length)
        {
            char c = sql[i];
            if (char.IsWhiteSpace(c)) { space = true; i++; continue; }
            if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-') { while (i < sql.Length && sql[i] != '\n') i++; space = true; continue; }
            if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*') { int e = sql.IndexOf("*/", i + 2); i = e < 0 ? sql.Length : e + 2; space = true; continue; }
            var tok = new Tok { Space = space };
            space = false;
            int start = i;
            if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''))
            {
                if (c != '\'') { i++; start = i; }
                i++;
                while (i < sql.Length) { if (sql[i] == '\'') { if (i + 1 < sql.Length && sql[i + 1] == '\'') i += 2; else break; } else i++; }
                i = Math.Min(i + 1, sql.Length);
                tok.K = Kind.Str; tok.T = sql.Substring(start, i - start);
            }
            else if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                // An escaped closing mark, ]] inside brackets or "" inside quotes, is not
                // recognised here. The name ends at the first closing mark, unlike in T-SQL.
                int e = sql.IndexOf(close, i + 1);
                if (e < 0) e = sql.Length - 1;
                tok.K = Kind.Name; tok.T = sql.Substring(i + 1, e - i - 1); i = e + 1;
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < sql.Length && char.IsDigit(sql[i + 1])))
            {
                while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '.')) i++;
                tok.K = Kind.Num; tok.T = sql.Substring(start, i - start);
            }
            else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
            {
                while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                tok.K = Kind.Word; tok.T = sql.Substring(start, i - start);
            }
            else
            {
                string two = i + 1 < sql.Length ? sql.Substring(i, 2) : "";
                i += two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" ? 2 : 1;
                tok.K = Kind.Op; tok.T = sql.Substring(start, i - start);
            }
            toks.Add(tok);
        }
        return toks;
    }

    // Splits tokens into statements: on ';', before a word that starts a statement, and into
    // IF ... ELSE and BEGIN ... END.
    public static List<Stmt> Parse(List<Tok> toks)
    {
        int i = 0;
        return ParseList(toks, ref i, false);
    }

    static List<Stmt> ParseList(List<Tok> toks, ref int i, bool untilEnd)
    {
        var list = new List<Stmt>();
        while (i < toks.Count)
        {
            if (toks[i].Is(";")) { i++; continue; }
            if (untilEnd && toks[i].Is("END")) { i++; break; }
            var s = ParseOne(toks, ref i);
            if (s != null) list.Add(s);
        }
        return list;
    }

    static Stmt ParseOne(List<Tok> toks, ref int i)
    {
        while (i < toks.Count && toks[i].Is(";")) i++;
        if (i >= toks.Count) return null;
        if (toks[i].Is("BEGIN"))
        {
            i++;
            // BEGIN TRAN and BEGIN TRANSACTION give an empty block, so no transaction is opened
            // for the statements that follow, unlike in SQL Server.
            if (i < toks.Count && (toks[i].Is("TRAN") || toks[i].Is("TRANSACTION"))) { i++; return new Stmt { Block = new() }; }
            return new Stmt { Block = ParseList(toks, ref i, true) };
        }
        if (toks[i].Is("IF"))
        {
            i++;
            var stmt = new Stmt { Cond = Take(toks, ref i) };
            stmt.Then = ParseOne(toks, ref i);
            int j = i;
            while (j < toks.Count && toks[j].Is(";")) j++;
            if (j < toks.Count && toks[j].Is("ELSE")) { i = j + 1; stmt.Else = ParseOne(toks, ref i); }
            return stmt;
        }
        return new Stmt { Toks = Take(toks, ref i) };
    }

    // Takes the tokens of one simple statement (or of an IF condition).
    static List<Tok> Take(List<Tok> toks, ref int i)
    {
        var taken = new List<Tok>();
        int depth = 0, cases = 0;
        bool insertSelect = false;
        while (i < toks.Count)
        {
            var t = toks[i];
            if (depth == 0)
            {
                if (t.Is(";")) break;
                if (t.K == Kind.Word && cases == 0 && taken.Count > 0 && StatementWords.Contains(t.Up))
                {
                    var prev = taken[^1];
                    bool union = prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT");
                    if (t.Up != "SELECT" || !(union || insertSelect)) break;
                }
                if (taken.Count == 0 && t.Is("INSERT")) insertSelect = true;
                if (t.Is("VALUES")) insertSelect = false;
            }
            if (t.Is("CASE")) cases++;
            if (t.Is("END") && cases > 0) cases--;
            if (t.Is("(")) depth++;
            if (t.Is(")")) depth--;
            taken.Add(t);
            i++;
        }
        return taken;
    }

    static readonly Dictionary<string, string> Types = new()
    {
        ["NVARCHAR"] = "citext", ["VARCHAR"] = "citext", ["NCHAR"] = "citext", ["NTEXT"] = "citext",
        ["DATETIME"] = "timestamp(3)", ["SMALLDATETIME"] = "timestamp(0)", ["DATETIME2"] = "timestamp", ["BIT"] = "boolean", ["TINYINT"] = "smallint", ["MONEY"] = "numeric(19,4)"
    };

    // Rewrites tokens [from, to) as PostgreSQL text.
    public static string Translate(List<Tok> toks, int from, int to)
    {
        var sb = new StringBuilder();
        var limits = new Dictionary<int, string>();
        int depth = 0;
        for (int i = from; i < to; i++)
        {
            var t = toks[i];
            if (t.Space && sb.Length > 0) sb.Append(' ');
            bool call = i + 1 < to && toks[i + 1].Is("(");
            if (t.K == Kind.Name) { sb.Append('"').Append(t.T.ToLowerInvariant().Replace("\"", "\"\"")).Append('"'); continue; }
            if (t.K != Kind.Word) {
                if (t.Is("(")) depth++;
                if (t.Is(")")) { if (limits.Remove(depth, out var lim)) sb.Append(lim); depth--; }
                sb.Append(t.T);
                continue;
            }
            string up = t.Up;
            // TOP becomes LIMIT only when a number token follows it. TOP (n) and TOP @n, which SQL
            // Server accepts, are passed on as written.
            if (up == "TOP" && i + 1 < to && toks[i + 1].K == Kind.Num) { limits[depth] = " LIMIT " + toks[i + 1].T; i++; continue; }
            if (call && up is "DATEDIFF" or "DATEPART" or "DATENAME" or "DATEADD" && i + 2 < to && toks[i + 2].K == Kind.Word)
            {
                sb.Append(up.ToLowerInvariant()).Append("('").Append(toks[i + 2].T.ToLowerInvariant()).Append('\'');
                i += 2;
                depth++;
                continue;
            }
            if (call && up == "CONVERT")
            {
                var args = Args(toks, i + 1);
                int close = args[^1].end;
                string type = Translate(toks, args[0].start, args[0].end);
                string expr = Translate(toks, args[1].start, args[1].end);
                // Only style 103 is honoured, as DD/MM/YYYY text. With any other style the value
                // gets a plain CAST and the style is dropped, while SQL Server formats by each
                // style.
                if (args.Count > 2 && Translate(toks, args[2].start, args[2].end).Trim() == "103")
                    sb.Append("to_char(").Append(expr).Append(", 'DD/MM/YYYY')::citext");
                else
                    sb.Append("CAST(").Append(expr).Append(" AS ").Append(type).Append(')');
                i = close;
                continue;
            }
            if (call && up == "IDENTITY") { sb.Append("GENERATED BY DEFAULT AS IDENTITY"); i = Args(toks, i + 1)[^1].end; continue; }
            if (Types.TryGetValue(up, out var pgType) && (i == from || !toks[i - 1].Is(".")))
            {
                sb.Append(pgType);
                // The length in NVARCHAR(50) and similar types is dropped, so longer text is
                // stored or cast whole. SQL Server refuses it on insert and cuts it in CONVERT.
                if (call && pgType == "citext") i = Args(toks, i + 1)[^1].end;
                continue;
            }
            if (call && up == "ISNULL") { sb.Append("coalesce"); continue; }
            if (call && up == "LEN") { sb.Append("length"); continue; }
            sb.Append(t.T);
        }
        if (limits.Remove(0, out var last)) sb.Append(last);
        return sb.ToString();
    }

    // The argument ranges of the parenthesised list opening at open; the last range ends at ')'.
    static List<(int start, int end)> Args(List<Tok> toks, int open)
    {
        var args = new List<(int, int)>();
        int depth = 0, start = open + 1;
        for (int i = open; i < toks.Count; i++)
        {
            if (toks[i].Is("(")) depth++;
            else if (toks[i].Is(")") && --depth == 0) { args.Add((start, i)); return args; }
            else if (toks[i].Is(",") && depth == 1) { args.Add((start, i)); start = i + 1; }
        }
        args.Add((start, toks.Count));
        return args;
    }

    // Reads a schema file: tables and other statements go to PostgreSQL when the database is new;
    // procedures are kept to be carried out here.
    public static void LoadSchema(NpgsqlConnection pg, string text, bool newDatabase)
    {
        foreach (var batch in System.Text.RegularExpressions.Regex.Split(text, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
        {
            var toks = Tokenize(batch);
            foreach (var t in toks)
                if (t.K is Kind.Word or Kind.Name && !t.T.StartsWith("@")) Spellings.TryAdd(t.T.ToLowerInvariant(), t.T);
            if (toks.Count > 1 && toks[0].Is("CREATE") && (toks[1].Is("PROCEDURE") || toks[1].Is("PROC")))
            {
                var proc = new Procedure();
                int i = 3;
                for (; i < toks.Count && !toks[i].Is("AS"); i++)
                    if (toks[i].T.StartsWith("@")) proc.Params.Add(toks[i].T.ToLowerInvariant());
                proc.Body = toks.GetRange(i + 1, toks.Count - i - 1);
                // Procedures live only in this dictionary, read again from the schema file at each
                // start, not in the database as SQL Server keeps them. A later procedure of the
                // same name replaces the earlier one.
                Procedures[toks[2].T.ToLowerInvariant()] = proc;
            }
            else if (newDatabase && toks.Count > 0)
                new Session(pg).Run(batch, null);
        }
    }
}

class Session
{
    readonly NpgsqlConnection pg;
    public Session(NpgsqlConnection pg) { this.pg = pg; }

    public List<Result> Run(string sql, Dictionary<string, object> parameters)
    {
        var results = new List<Result>();
        var toks = TSql.Tokenize(sql);
        var stmts = TSql.Parse(toks);
        // A batch may start with a procedure's name alone.
        if (toks.Count > 0 && toks[0].K == Kind.Word && TSql.Procedures.ContainsKey(toks[0].T.ToLowerInvariant()))
            stmts = new List<Stmt> { new Stmt { Toks = toks } };
        foreach (var s in stmts) Execute(s, results, parameters, toks);
        return results;
    }

    void Execute(Stmt s, List<Result> results, Dictionary<string, object> parameters, List<Tok> all)
    {
        if (s.Block != null) { foreach (var b in s.Block) Execute(b, results, parameters, all); return; }
        if (s.Cond != null)
        {
            var r = Query("SELECT CASE WHEN " + TSql.Translate(s.Cond, 0, s.Cond.Count) + " THEN 1 ELSE 0 END", parameters, all);
            var branch = Convert.ToInt32(r.Rows[0][0]) == 1 ? s.Then : s.Else;
            if (branch != null) Execute(branch, results, parameters, all);
            return;
        }
        var toks = s.Toks;
        if (toks.Count == 0) return;
        int first = toks[0].Is("EXEC") || toks[0].Is("EXECUTE") ? 1 : 0;
        if (first == 1 && toks.Count > 1 && toks[1].Is("("))
        {
            string text = Convert.ToString(Query("SELECT " + TSql.Translate(toks, 1, toks.Count), parameters, all).Rows[0][0]);
            results.AddRange(Run(text, parameters));
            return;
        }
        if (first < toks.Count && toks[first].K == Kind.Word && TSql.Procedures.TryGetValue(toks[first].T.ToLowerInvariant(), out var proc))
        {
            Call(proc, toks, first + 1, results, parameters);
            return;
        }
        var result = Query(TSql.Translate(toks, 0, toks.Count), parameters, toks);
        results.Add(result);
    }

    // Carries out a procedure: each @parameter of its body takes the value tokens of its argument.
    void Call(Procedure proc, List<Tok> toks, int from, List<Result> results, Dictionary<string, object> parameters)
    {
        var values = new Dictionary<string, List<Tok>>();
        int position = 0, depth = 0;
        var arg = new List<Tok>();
        for (int i = from; i <= toks.Count; i++)
        {
            if (i == toks.Count || depth == 0 && toks[i].Is(","))
            {
                if (arg.Count > 2 && arg[0].T.StartsWith("@") && arg[1].Is("="))
                    values[arg[0].T.ToLowerInvariant()] = arg.GetRange(2, arg.Count - 2);
                else if (arg.Count > 0 && position < proc.Params.Count)
                    values[proc.Params[position]] = arg;
                position++;
                arg = new List<Tok>();
                continue;
            }
            if (toks[i].Is("(")) depth++;
            if (toks[i].Is(")")) depth--;
            arg.Add(toks[i]);
        }
        var body = new List<Tok>();
        foreach (var t in proc.Body)
        {
            if (t.K == Kind.Word && t.T.StartsWith("@") && proc.Params.Contains(t.T.ToLowerInvariant()))
            {
                // A parameter left out of the call becomes NULL. A default declared in the
                // procedure is not used, and a missing required argument raises no error as it
                // would in SQL Server.
                var value = values.GetValueOrDefault(t.T.ToLowerInvariant()) ?? new List<Tok> { new Tok { K = Kind.Word, T = "NULL" } };
                for (int v = 0; v < value.Count; v++)
                    body.Add(new Tok { K = value[v].K, T = value[v].T, Space = v == 0 ? t.Space : value[v].Space });
            }
            else body.Add(t);
        }
        foreach (var s in TSql.Parse(body)) Execute(s, results, parameters, body);
    }

    Result Query(string sql, Dictionary<string, object> parameters, List<Tok> source)
    {
        using var cmd = new NpgsqlCommand(sql, pg);
        if (parameters != null)
            foreach (var p in parameters)
                if (sql.Contains(p.Key, StringComparison.OrdinalIgnoreCase))
                    cmd.Parameters.AddWithValue(p.Key.TrimStart('@'), p.Value ?? DBNull.Value);
        using var reader = cmd.ExecuteReader();
        var result = new Result();
        if (reader.FieldCount > 0)
        {
            var spelled = new Dictionary<string, string>();
            foreach (var t in source)
                if (t.K is Kind.Word or Kind.Name) spelled.TryAdd(t.T.ToLowerInvariant(), t.T);
            result.Names = new(); result.Types = new(); result.Rows = new();
            for (int c = 0; c < reader.FieldCount; c++)
            {
                string name = reader.GetName(c);
                name = name == "?column?" ? "" : spelled.GetValueOrDefault(name) ?? TSql.Spellings.GetValueOrDefault(name) ?? name;
                result.Names.Add(name);
                result.Types.Add(System.Text.RegularExpressions.Regex.Replace(reader.GetDataTypeName(c), @"\(.*?\)", ""));
            }
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                for (int c = 0; c < row.Length; c++)
                    row[c] = reader.IsDBNull(c) ? null : reader.GetValue(c);
                result.Rows.Add(row);
            }
            result.Count = result.Rows.Count;
        }
        else result.Count = reader.RecordsAffected;
        return result;
    }
}
