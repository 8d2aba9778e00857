// SQL Server stand-in (not SQL Server): rewrites the T-SQL that this project sends into
// PostgreSQL. Each SQL Server database D with schema S lives in the PostgreSQL schema "d__s".
using System.Text;

namespace SqlServerStandIn
{
    public enum Kind { Space, Comment, Word, Quoted, String, Number, Variable, Punct }

    public class Token
    {
        public Kind Kind;
        public string Text;
        public Token(Kind kind, string text) { Kind = kind; Text = text; }
        public bool Is(string word) => (Kind == Kind.Word || Kind == Kind.Punct) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>One statement of a batch: a declare, or a statement for PostgreSQL.</summary>
    public class Statement
    {
        public string DeclareName;
        public List<Token> DeclareType;
        public List<Token> Tokens;
    }

    public static class TSql
    {
        static readonly HashSet<string> TableContext = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "from", "join", "into", "update", "function", "table" };
        static readonly HashSet<string> StatementStart = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "declare", "insert", "delete", "update", "create" };
        static readonly Dictionary<string, string> Types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "datetime", "timestamp" }, { "smalldatetime", "timestamp" }, { "datetime2", "timestamp" },
            { "money", "numeric(19,4)" }, { "bit", "boolean" }, { "nvarchar", "varchar" }, { "nchar", "char" },
            { "ntext", "text" }, { "tinyint", "smallint" }
        };
        static readonly Dictionary<string, string> DateParts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "yy", "year" }, { "yyyy", "year" }, { "mm", "month" }, { "m", "month" }, { "dd", "day" }, { "d", "day" },
            { "hh", "hour" }, { "mi", "minute" }, { "n", "minute" }, { "ss", "second" }, { "s", "second" },
            { "wk", "week" }, { "ww", "week" }, { "dw", "weekday" }, { "dy", "dayofyear" }, { "y", "dayofyear" }
        };

        public static List<Token> Tokenize(string sql)
        {
            var list = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    list.Add(new Token(Kind.Space, sql.Substring(start, i - start)));
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    list.Add(new Token(Kind.Comment, sql.Substring(start, i - start)));
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                    list.Add(new Token(Kind.Comment, sql.Substring(start, i - start)));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''))
                {
                    // The N prefix is dropped, so a national string literal reaches PostgreSQL as
                    // an ordinary string.
                    if (c != '\'') { i++; start = i; }
                    i++;
                    while (i < sql.Length)
                    {
                        if (sql[i] == '\'' && i + 1 < sql.Length && sql[i + 1] == '\'') i += 2;
                        else if (sql[i] == '\'') { i++; break; }
                        else i++;
                    }
                    list.Add(new Token(Kind.String, sql.Substring(start, i - start)));
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    int end = sql.IndexOf(close, i + 1);
                    i = end < 0 ? sql.Length : end + 1;
                    list.Add(new Token(Kind.Quoted, sql.Substring(start + 1, i - start - 2)));
                }
                else if (c == '@')
                {
                    i++;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@')) i++;
                    list.Add(new Token(Kind.Variable, sql.Substring(start, i - start).ToLowerInvariant()));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < sql.Length && char.IsDigit(sql[i + 1])))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    list.Add(new Token(Kind.Number, sql.Substring(start, i - start)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '$' || sql[i] == '#')) i++;
                    list.Add(new Token(Kind.Word, sql.Substring(start, i - start)));
                }
                else
                {
                    string two = i + 1 < sql.Length ? sql.Substring(i, 2) : "";
                    i += two == "<>" || two == "<=" || two == ">=" || two == "!=" ? 2 : 1;
                    list.Add(new Token(Kind.Punct, sql.Substring(start, i - start)));
                }
            }
            return list;
        }

        static bool Significant(Token t) => t.Kind != Kind.Space && t.Kind != Kind.Comment;

        static int Next(List<Token> t, int i)
        {
            for (i++; i < t.Count; i++) if (Significant(t[i])) return i;
            return -1;
        }

        static int Previous(List<Token> t, int i)
        {
            for (i--; i >= 0; i--) if (Significant(t[i])) return i;
            return -1;
        }

        /// <summary>Splits a batch into declares and statements.</summary>
        public static List<Statement> Split(string sql)
        {
            var tokens = Tokenize(sql);
            var result = new List<Statement>();
            int i = 0;
            while (i < tokens.Count)
            {
                int first = Significant(tokens[i]) ? i : Next(tokens, i);
                if (first < 0) break;
                if (tokens[first].Is(";")) { i = first + 1; continue; }
                if (tokens[first].Is("declare"))
                {
                    int name = Next(tokens, first);
                    int typeStart = Next(tokens, name);
                    int j = Next(tokens, typeStart);
                    var type = new List<Token> { tokens[typeStart] };
                    if (j >= 0 && tokens[j].Is("("))
                    {
                        while (j < tokens.Count && !tokens[j].Is(")")) type.Add(tokens[j++]);
                        type.Add(tokens[j]);
                        j = Next(tokens, j);
                    }
                    var statement = new Statement { DeclareName = tokens[name].Text, DeclareType = type, Tokens = new List<Token>() };
                    if (j >= 0 && tokens[j].Is("="))
                    {
                        int depth = 0, prev = -1;
                        for (j = j + 1; j < tokens.Count; j++)
                        {
                            Token t = tokens[j];
                            if (!Significant(t)) { statement.Tokens.Add(t); continue; }
                            if (depth == 0 && (t.Is(";") || (t.Kind == Kind.Word && (StatementStart.Contains(t.Text) || t.Is("select")) && prev >= 0)
                                || (t.Is("(") && prev >= 0 && tokens[prev].Kind != Kind.Word && (tokens[prev].Kind != Kind.Punct || tokens[prev].Is(")"))))) break;
                            if (t.Is("(")) depth++;
                            if (t.Is(")")) depth--;
                            statement.Tokens.Add(t);
                            prev = j;
                        }
                    }
                    result.Add(statement);
                    i = j < 0 ? tokens.Count : j;
                    continue;
                }
                var body = new List<Token>();
                int level = 0;
                for (i = first; i < tokens.Count; i++)
                {
                    Token t = tokens[i];
                    // Only ";" and the words in StatementStart end a statement. Select is not
                    // among them, so "select 1 select 2" stays one statement and PostgreSQL
                    // rejects it, whereas SQL Server runs both.
                    if (level == 0 && i > first && (t.Is(";") || (t.Kind == Kind.Word && StatementStart.Contains(t.Text) && !tokens[Previous(tokens, i)].Is("or")))) break;
                    if (t.Is("(")) level++;
                    if (t.Is(")")) level--;
                    body.Add(t);
                }
                result.Add(new Statement { Tokens = body });
            }
            return result;
        }

        static string Quote(string name) => "\"" + name.ToLowerInvariant().Replace("\"", "\"\"") + "\"";

        static string Part(Token t) => t.Kind == Kind.Quoted ? Quote(t.Text) : t.Text;

        /// <summary>Rewrites one statement's tokens into PostgreSQL text.</summary>
        public static string ToPostgres(List<Token> input, string database)
        {
            var t = new List<Token>(input);
            RemoveNolock(t);
            MoveTop(t);
            bool function = CreateFunction(t);
            var sb = new StringBuilder();
            for (int i = 0; i < t.Count; i++)
            {
                Token tok = t[i];
                if ((tok.Kind == Kind.Word || tok.Kind == Kind.Quoted) && !tok.Is("$$"))
                {
                    var parts = new List<Token> { tok };
                    int end = i;
                    while (true)
                    {
                        int dot = Next(t, end);
                        if (dot < 0 || !t[dot].Is(".")) break;
                        int part = Next(t, dot);
                        if (part < 0) break;
                        if (t[part].Is(".")) { parts.Add(new Token(Kind.Word, "dbo")); end = dot; continue; }
                        if (t[part].Kind != Kind.Word && t[part].Kind != Kind.Quoted && !t[part].Is("*")) break;
                        parts.Add(t[part]);
                        end = part;
                    }
                    int before = Previous(t, i);
                    int after = Next(t, end);
                    bool tableContext = before >= 0 && t[before].Kind == Kind.Word && TableContext.Contains(t[before].Text);
                    bool call = after >= 0 && t[after].Is("(");
                    // A dotted name becomes a "db__schema" name only after a TableContext word or
                    // before "(". Elsewhere a three-part name loses its database part and a
                    // two-part name passes through, so a schema-qualified table after a comma in a
                    // from list keeps its SQL Server schema name.
                    if (parts.Count >= 2 && (tableContext || call))
                    {
                        string db = parts.Count == 2 ? database : parts[parts.Count - 3].Text;
                        string schema = parts[parts.Count - 2].Text;
                        sb.Append(Quote(db + "__" + schema)).Append('.').Append(Part(parts[parts.Count - 1]));
                    }
                    else if (parts.Count >= 3)
                    {
                        sb.Append(Part(parts[parts.Count - 2])).Append('.').Append(Part(parts[parts.Count - 1]));
                    }
                    else if (parts.Count == 2)
                    {
                        sb.Append(Part(parts[0])).Append('.').Append(Part(parts[1]));
                    }
                    else
                    {
                        sb.Append(Word(t, i, call));
                    }
                    i = end;
                }
                else if (tok.Kind == Kind.String)
                {
                    sb.Append(tok.Text);
                }
                else if (tok.Kind == Kind.Variable)
                {
                    sb.Append(function ? tok.Text.TrimStart('@') : tok.Text);
                }
                else
                {
                    sb.Append(tok.Text);
                }
            }
            return sb.ToString();
        }

        /// <summary>A single word: T-SQL function names, date parts and types become PostgreSQL's.</summary>
        static string Word(List<Token> t, int i, bool call)
        {
            Token tok = t[i];
            if (tok.Kind == Kind.Quoted) return Quote(tok.Text);
            if (call && tok.Is("isnull")) return "coalesce";
            // len becomes PostgreSQL's length, which counts the trailing spaces that SQL Server's
            // LEN ignores: len('a ') gives 2 here and 1 in SQL Server.
            if (call && tok.Is("len")) return "length";
            if (tok.Is("alter") && Previous(t, i) >= 0 && t[Previous(t, i)].Is("or")) return "replace";
            int open = Previous(t, i);
            int fn = open >= 0 ? Previous(t, open) : -1;
            if (open >= 0 && t[open].Is("(") && fn >= 0 && (t[fn].Is("dateadd") || t[fn].Is("datediff") || t[fn].Is("datepart")))
            {
                return "'" + (DateParts.TryGetValue(tok.Text, out var part) ? part : tok.Text.ToLowerInvariant()) + "'";
            }
            if (Types.TryGetValue(tok.Text, out var type)) return type;
            return tok.Text;
        }

        /// <summary>Drops the (nolock) table hints, with their optional "with".</summary>
        static void RemoveNolock(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("(")) continue;
                int word = Next(t, i);
                int close = word < 0 ? -1 : Next(t, word);
                // Only the nolock hint is removed; any other table hint, such as (updlock),
                // reaches PostgreSQL unchanged.
                if (close < 0 || !t[word].Is("nolock") || !t[close].Is(")")) continue;
                int with = Previous(t, i);
                int from = with >= 0 && t[with].Is("with") ? with : i;
                t.RemoveRange(from, close - from + 1);
                t.Insert(from, new Token(Kind.Space, " "));
            }
        }

        /// <summary>Turns "select top n ..." into "select ... limit n" at the end of that select.</summary>
        static void MoveTop(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("top")) continue;
                int count = Next(t, i);
                int before = Previous(t, i);
                // Only top followed by a number literal is moved. top (@n) is passed on unchanged,
                // and a percent after the number stays behind while the number becomes a plain
                // limit.
                if (count < 0 || t[count].Kind != Kind.Number || before < 0 || !(t[before].Is("select") || t[before].Is("distinct"))) continue;
                string n = t[count].Text;
                t.RemoveRange(i, count - i + 1);
                int depth = 0, j;
                for (j = i; j < t.Count; j++)
                {
                    if (t[j].Is("(")) depth++;
                    if (t[j].Is(")") && --depth < 0) break;
                    if (t[j].Is(";") && depth == 0) break;
                }
                t.Insert(j, new Token(Kind.Word, " limit " + n + " "));
            }
        }

        /// <summary>
        /// "create or alter function s.f(@p type) returns type as begin return expr end" becomes a
        /// PostgreSQL SQL function that selects expr.
        /// </summary>
        static bool CreateFunction(List<Token> t)
        {
            int first = Next(t, -1);
            if (first < 0 || !t[first].Is("create")) return false;
            int returns = t.FindIndex(x => x.Is("returns"));
            int fnWord = t.FindIndex(x => x.Is("function"));
            if (returns < 0 || fnWord < 0) return false;
            int asWord = t.FindIndex(returns, x => x.Is("as"));
            int begin = Next(t, asWord);
            int ret = Next(t, begin);
            int end = t.FindLastIndex(x => x.Is("end"));
            // Only a function whose body is a single begin return expr end is rewritten; any other
            // create statement passes through unchanged apart from the name mapping.
            if (!t[begin].Is("begin") || !t[ret].Is("return") || end < 0) return false;
            t[end] = new Token(Kind.Word, "$$");
            t.RemoveRange(asWord, ret - asWord + 1);
            t.Insert(asWord, new Token(Kind.Word, "language sql stable as $$ select"));
            return true;
        }
    }
}
