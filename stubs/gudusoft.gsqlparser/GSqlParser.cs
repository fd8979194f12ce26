// Stand-in for gudusoft.gsqlparser (General SQL Parser): tokenizes SQL text, splits it into statements, finds the
// fields of a SELECT list and the tables after FROM/JOIN/INTO/UPDATE, and reports the syntax errors it can see
// (unterminated strings and comments, unbalanced parentheses, unknown statement starts, empty select items).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace gudusoft.gsqlparser
{
    public enum TDbVendor { DbVOracle, DbVMssql, DbVDB2, DbVMysql }

    public enum TDBObjType { ttobjUnknown, ttobjtable, ttobjcolumn, ttobjowner, ttmsfunction, ttmsobjtbexpr, ttmsdbparameter }

    public enum TTokenKind { Whitespace, Comment, Identifier, QuotedIdentifier, String, Number, Parameter, Symbol }

    public delegate void TParserTokenErrorEvent(object sender, TSourceToken token, string expectedTokens, int state);

    public delegate void TTableTokenEvent(object sender, TSourceToken token, TCustomSqlStatement psqlstatement);

    public class TSqlText
    {
        public string Text { get; set; } = string.Empty;
    }

    public class TSyntaxError
    {
        /// <summary>Line (1-based).</summary>
        public int XPosition { get; set; }
        /// <summary>Column (1-based).</summary>
        public int YPosition { get; set; }
        public string Hint { get; set; }
        public string Token { get; set; }
    }

    public class TSourceToken
    {
        public TSourceToken(TCustomSqlStatement statement)
        {
            Statement = statement;
        }

        public TCustomSqlStatement Statement { get; }
        public string AsText { get; set; } = string.Empty;
        public string AsPrettyText => Kind == TTokenKind.Identifier && TGSqlParser.IsKeyword(AsText) ? AsText.ToUpperInvariant() : AsText;
        public TTokenKind Kind { get; set; } = TTokenKind.Identifier;
        public TDBObjType DBObjType { get; set; }
        public TSourceToken ParentToken { get; set; }
        /// <summary>The owner written before a table name ("owner" in owner.table), empty when none.</summary>
        public string PrefixText { get; set; } = string.Empty;
        /// <summary>Line (1-based).</summary>
        public int XPosition { get; set; }
        /// <summary>Column (1-based).</summary>
        public int YPosition { get; set; }
        /// <summary>Offset (0-based) in the parsed text.</summary>
        public int Offset { get; set; }

        internal bool IsCode => Kind != TTokenKind.Whitespace && Kind != TTokenKind.Comment;
        internal bool IsWord(string word) => Kind == TTokenKind.Identifier && string.Equals(AsText, word, StringComparison.OrdinalIgnoreCase);
    }

    public class TLz_AliasClause
    {
        public TLz_AliasClause(TCustomSqlStatement statement)
        {
        }

        public TSourceToken _aliastoken;
    }

    public class TLzField
    {
        internal List<TSourceToken> ExpressionTokens = new List<TSourceToken>();
        internal List<TSourceToken> AllTokens = new List<TSourceToken>();

        public TLz_AliasClause aliasclause;
        public TSourceToken StartToken => AllTokens.First();
        public TSourceToken EndToken => AllTokens.Last();
        public string FieldAlias => aliasclause?._aliastoken?.AsText ?? string.Empty;
        public string ExpressionText => string.Concat(ExpressionTokens.Select(t => t.Kind == TTokenKind.Whitespace ? " " : t.AsText)).Trim();

        /// <summary>The column name of a plain column reference; for an expression its alias (without quotes), else its text.</summary>
        public string FieldName
        {
            get
            {
                var code = ExpressionTokens.Where(t => t.IsCode).ToList();
                var isColumn = code.Count > 0 && code.Select((t, i) => i % 2 == 0 ? t.Kind == TTokenKind.Identifier || t.Kind == TTokenKind.QuotedIdentifier : t.AsText == ".").All(ok => ok) && code.Count % 2 == 1;
                if (isColumn) return code.Last().AsText;
                return FieldAlias.Length > 0 ? FieldAlias.Trim('"', '`', '[', ']') : ExpressionText;
            }
        }

        public string AsText => FieldAlias.Length > 0 ? ExpressionText + " " + FieldAlias : ExpressionText;
    }

    public class TCustomSqlStatement
    {
        private readonly TGSqlParser parser;

        internal TCustomSqlStatement(TGSqlParser parser)
        {
            this.parser = parser;
        }

        public List<TSourceToken> SourceTokenList { get; internal set; } = new List<TSourceToken>();
        public List<TLzField> Fields { get; internal set; } = new List<TLzField>();
        public string StatementKind { get; internal set; } = string.Empty;
        public string AsText => string.Concat(SourceTokenList.Select(t => t.AsText));
        public string AsPrettyText => TGSqlParser.Format(SourceTokenList);

        /// <summary>Writes the statement again from its fields, so alias clauses set on them become part of its text and tokens.</summary>
        public void ReBuildSql()
        {
            var builder = new StringBuilder();
            var index = 0;
            foreach (var field in Fields)
            {
                var start = SourceTokenList.IndexOf(field.StartToken);
                var end = SourceTokenList.IndexOf(field.EndToken);
                for (; index < start; index++) builder.Append(SourceTokenList[index].AsText);
                builder.Append(field.AsText);
                index = end + 1;
            }
            for (; index < SourceTokenList.Count; index++) builder.Append(SourceTokenList[index].AsText);

            var rebuilt = parser.ParseStatements(builder.ToString(), new List<TSyntaxError>(), false).FirstOrDefault();
            if (rebuilt != null)
            {
                SourceTokenList = rebuilt.SourceTokenList;
                Fields = rebuilt.Fields;
            }
        }
    }

    public class TGSqlParser
    {
        private static readonly HashSet<string> StatementStarts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "WITH", "INSERT", "UPDATE", "DELETE", "MERGE", "CREATE", "ALTER", "DROP", "TRUNCATE", "BEGIN", "DECLARE",
            "CALL", "EXEC", "EXECUTE", "SET", "GRANT", "REVOKE", "COMMIT", "ROLLBACK", "SAVEPOINT", "SHOW", "USE", "REPLACE",
            "LOCK", "IF", "WHILE", "PRINT", "RETURN", "VALUES", "EXPLAIN", "DESCRIBE", "RENAME", "COMMENT", "START", "DO", "RAISERROR", "THROW"
        };

        private static readonly HashSet<string> Keywords = new HashSet<string>(StatementStarts, StringComparer.OrdinalIgnoreCase)
        {
            "FROM", "WHERE", "GROUP", "BY", "ORDER", "HAVING", "UNION", "ALL", "INTERSECT", "EXCEPT", "MINUS", "JOIN", "INNER", "LEFT",
            "RIGHT", "FULL", "OUTER", "CROSS", "ON", "AS", "AND", "OR", "NOT", "IN", "IS", "NULL", "LIKE", "BETWEEN", "EXISTS", "CASE",
            "WHEN", "THEN", "ELSE", "END", "INTO", "DISTINCT", "TOP", "LIMIT", "OFFSET", "FETCH", "FOR", "ASC", "DESC", "TABLE", "VIEW",
            "PROCEDURE", "FUNCTION", "LOOP", "CONNECT", "START", "PRIOR", "USING", "RETURNING", "OVER", "PARTITION"
        };

        private static readonly HashSet<string> ClauseEnds = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "INTERSECT", "EXCEPT", "MINUS", "ON", "SET", "VALUES", "LIMIT", "CONNECT",
            "START", "FETCH", "OFFSET", "FOR", "USING", "RETURNING", "SELECT", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "JOIN", "WHEN"
        };

        private readonly TDbVendor vendor;

        public TGSqlParser(TDbVendor vendor)
        {
            this.vendor = vendor;
        }

        public TSqlText SqlText { get; } = new TSqlText();
        public TSqlText FormattedSqlText { get; } = new TSqlText();
        public List<TCustomSqlStatement> SqlStatements { get; private set; } = new List<TCustomSqlStatement>();
        public List<TSyntaxError> SyntaxErrors { get; private set; } = new List<TSyntaxError>();
        public string ErrorMessages => string.Join(Environment.NewLine, SyntaxErrors.Select(e => $"{e.Hint} near '{e.Token}' (line {e.XPosition}, column {e.YPosition})"));

        public event TParserTokenErrorEvent OnParserTokenError;
        public event TTableTokenEvent OnTableToken;

        internal static bool IsKeyword(string word) => Keywords.Contains(word);

        /// <summary>Parses SqlText; 0 when no syntax error was found, else the number of errors.</summary>
        public int Parse()
        {
            SyntaxErrors = new List<TSyntaxError>();
            SqlStatements = ParseStatements(SqlText.Text ?? string.Empty, SyntaxErrors, true);
            return SyntaxErrors.Count;
        }

        /// <summary>Formats SqlText into FormattedSqlText; 0 on success, else the number of syntax errors.</summary>
        public int PrettyPrint()
        {
            var errors = new List<TSyntaxError>();
            var statements = ParseStatements(SqlText.Text ?? string.Empty, errors, false);
            if (errors.Count > 0) return errors.Count;
            FormattedSqlText.Text = string.Join(";" + Environment.NewLine, statements.Select(s => Format(s.SourceTokenList)));
            return 0;
        }

        /// <summary>
        /// Formatting here only collapses each run of whitespace to one space, uppercases known
        /// keywords and starts a new line before FROM and before clause words at parenthesis depth
        /// 0 (OUTER and JOIN excepted), so select a from t where x=1 becomes SELECT a, FROM t and
        /// WHERE x=1 on three lines with no indentation; the library's formatter also indents and
        /// lays out lists according to its format options.
        /// </summary>
        internal static string Format(List<TSourceToken> tokens)
        {
            var builder = new StringBuilder();
            var depth = 0;
            foreach (var token in tokens)
            {
                if (token.Kind == TTokenKind.Whitespace)
                {
                    if (builder.Length > 0 && builder[builder.Length - 1] != ' ' && builder[builder.Length - 1] != '\n') builder.Append(' ');
                    continue;
                }
                if (token.AsText == "(") depth++;
                if (token.AsText == ")") depth--;
                if (depth == 0 && builder.Length > 0 && token.Kind == TTokenKind.Identifier && ClauseEnds.Contains(token.AsText) && !token.IsWord("OUTER") && !token.IsWord("JOIN")
                    || depth == 0 && token.IsWord("FROM"))
                {
                    while (builder.Length > 0 && builder[builder.Length - 1] == ' ') builder.Length--;
                    if (builder.Length > 0 && builder[builder.Length - 1] != '\n') builder.Append(Environment.NewLine);
                }
                builder.Append(token.AsPrettyText);
                if (token.Kind == TTokenKind.Comment && token.AsText.StartsWith("--")) builder.Append(Environment.NewLine);
            }
            return builder.ToString().Trim();
        }

        internal List<TCustomSqlStatement> ParseStatements(string text, List<TSyntaxError> errors, bool raiseEvents)
        {
            var statements = new List<TCustomSqlStatement>();
            var current = new TCustomSqlStatement(this);
            var blockDepth = 0;
            var inDeclare = false;
            var tokens = Tokenize(text, current, errors).ToList();
            var code = tokens.Where(t => t.IsCode).ToList();
            var index = code.Select((t, i) => (t, i)).ToDictionary(x => x.t, x => x.i);
            string Next(TSourceToken t) => index[t] + 1 < code.Count ? code[index[t] + 1].AsText.ToUpperInvariant() : ";";
            string Previous(TSourceToken t) => index[t] > 0 ? code[index[t] - 1].AsText.ToUpperInvariant() : ";";
            foreach (var token in tokens)
            {
                // Blocks (DECLARE ... BEGIN ... END, BEGIN ... END, CASE ... END) are not split at their inner ';'.
                // END IF / END LOOP close no block; BEGIN TRAN(SACTION) / BEGIN WORK opens none.
                if (token.IsWord("DECLARE") && !current.SourceTokenList.Any(t => t.IsCode) && vendor != TDbVendor.DbVMssql) { blockDepth++; inDeclare = true; }
                else if (token.IsWord("BEGIN") && inDeclare) inDeclare = false;
                else if (token.IsWord("BEGIN") && !new[] { "TRAN", "TRANSACTION", "WORK", ";" }.Contains(Next(token)) || token.IsWord("CASE") && Previous(token) != "END") blockDepth++;
                if (token.IsWord("END") && blockDepth > 0 && Next(token) != "IF" && Next(token) != "LOOP") blockDepth--;
                // Statements are split only at a ';' outside blocks, so a T-SQL batch such as
                // SELECT 1 SELECT 2 stays one SELECT statement here, while the library, parsing
                // the grammar, returns two statements without needing semicolons.
                if (token.AsText == ";" && blockDepth == 0)
                {
                    AddStatement(statements, current, errors, raiseEvents);
                    current = new TCustomSqlStatement(this);
                    continue;
                }
                current.SourceTokenList.Add(token);
            }
            AddStatement(statements, current, errors, raiseEvents);
            return statements;
        }

        private void AddStatement(List<TCustomSqlStatement> statements, TCustomSqlStatement statement, List<TSyntaxError> errors, bool raiseEvents)
        {
            var code = statement.SourceTokenList.Where(t => t.IsCode).ToList();
            if (code.Count == 0) return;
            foreach (var token in statement.SourceTokenList) token.ParentToken = null;
            var first = code.FirstOrDefault(t => t.AsText != "(");
            if (first == null || first.Kind != TTokenKind.Identifier || !StatementStarts.Contains(first.AsText))
            {
                AddError(errors, first ?? code[0], "unknown statement", raiseEvents);
            }
            statement.StatementKind = first?.AsText.ToUpperInvariant() ?? string.Empty;

            var depth = 0;
            foreach (var token in code)
            {
                if (token.AsText == "(") depth++;
                if (token.AsText == ")" && --depth < 0)
                {
                    AddError(errors, token, "unexpected ')'", raiseEvents);
                    depth = 0;
                }
            }
            if (depth > 0) AddError(errors, code.Last(), "missing ')'", raiseEvents);

            if (statement.StatementKind == "SELECT" || statement.StatementKind == "WITH") ReadFields(statement, code, errors, raiseEvents);
            MarkTablesAndColumns(statement, code, raiseEvents);
            statements.Add(statement);
        }

        private void ReadFields(TCustomSqlStatement statement, List<TSourceToken> code, List<TSyntaxError> errors, bool raiseEvents)
        {
            var select = code.FindIndex(t => t.IsWord("SELECT"));
            if (select < 0) return;
            var all = statement.SourceTokenList;
            var position = all.IndexOf(code[select]) + 1;
            // DISTINCT / ALL / TOP n stand before the fields.
            while (position < all.Count && (!all[position].IsCode || all[position].IsWord("DISTINCT") || all[position].IsWord("ALL"))) position++;
            if (position < all.Count && all[position].IsWord("TOP"))
            {
                position++;
                while (position < all.Count && (!all[position].IsCode || all[position].Kind == TTokenKind.Number)) position++;
            }

            var items = new List<List<TSourceToken>> { new List<TSourceToken>() };
            var depth = 0;
            for (; position < all.Count; position++)
            {
                var token = all[position];
                if (token.AsText == "(") depth++;
                if (token.AsText == ")") depth--;
                if (depth < 0 || depth == 0 && token.Kind == TTokenKind.Identifier && (token.IsWord("FROM") || token.IsWord("INTO") || ClauseEnds.Contains(token.AsText) && !token.IsWord("OUTER"))) break;
                if (depth == 0 && token.AsText == ",") { items.Add(new List<TSourceToken>()); continue; }
                items.Last().Add(token);
            }

            foreach (var item in items)
            {
                var itemCode = item.Where(t => t.IsCode).ToList();
                if (itemCode.Count == 0)
                {
                    var at = position < all.Count ? all[position] : code.Last();
                    AddError(errors, at, "missing select item", raiseEvents);
                    continue;
                }
                // A select item that ends in * (such as * or t.*) gets no field here, so Fields
                // can hold fewer entries than the select list has items; the library keeps such
                // items in its field list.
                if (itemCode.Last().AsText == "*") continue;

                var field = new TLzField();
                field.AllTokens.AddRange(item.SkipWhile(t => !t.IsCode).Reverse().SkipWhile(t => !t.IsCode).Reverse());
                var last = itemCode.Last();
                var beforeLast = itemCode.Count > 1 ? itemCode[itemCode.Count - 2] : null;
                var hasAlias = beforeLast != null && (last.Kind == TTokenKind.Identifier && !IsKeyword(last.AsText) || last.Kind == TTokenKind.QuotedIdentifier || last.Kind == TTokenKind.String && vendor != TDbVendor.DbVOracle)
                               && beforeLast.AsText != "." && (beforeLast.Kind != TTokenKind.Symbol || beforeLast.AsText == ")");
                if (hasAlias)
                {
                    field.aliasclause = new TLz_AliasClause(statement) { _aliastoken = last };
                    var expressionEnd = beforeLast.IsWord("AS") ? beforeLast : last;
                    field.ExpressionTokens.AddRange(field.AllTokens.TakeWhile(t => t != expressionEnd));
                }
                else
                {
                    field.ExpressionTokens.AddRange(field.AllTokens);
                }
                statement.Fields.Add(field);
            }
        }

        /// <summary>
        /// Tables are found only after FROM, JOIN, INTO, an UPDATE that is the first word and
        /// TRUNCATE TABLE or LOCK TABLE, so the target of DELETE t WHERE ... or of an UPDATE that
        /// follows a WITH clause raises no OnTableToken here, while the library, which parses the
        /// whole statement, reports tables wherever its grammar places them.
        /// </summary>
        private void MarkTablesAndColumns(TCustomSqlStatement statement, List<TSourceToken> code, bool raiseEvents)
        {
            for (var i = 0; i < code.Count; i++)
            {
                var token = code[i];
                var startsTableList = token.IsWord("FROM") || token.IsWord("JOIN") || token.IsWord("INTO") || token.IsWord("UPDATE") && i == code.IndexOf(code.First(t => t.IsCode))
                                      || token.IsWord("TABLE") && i > 0 && (code[i - 1].IsWord("TRUNCATE") || code[i - 1].IsWord("LOCK"));
                if (!startsTableList) continue;
                for (var j = i + 1; j < code.Count; j++)
                {
                    if (code[j].AsText == "(" || code[j].Kind != TTokenKind.Identifier && code[j].Kind != TTokenKind.QuotedIdentifier || IsKeyword(code[j].AsText)) break;
                    // owner.table or table; a name followed by '(' is a function in table position.
                    var parts = new List<TSourceToken> { code[j] };
                    while (j + 2 < code.Count && code[j + 1].AsText == "." && code[j + 2].Kind != TTokenKind.Symbol)
                    {
                        parts.Add(code[j + 2]);
                        j += 2;
                    }
                    var table = parts.Last();
                    if (j + 1 < code.Count && code[j + 1].AsText == "(")
                    {
                        table.DBObjType = TDBObjType.ttmsfunction;
                    }
                    else
                    {
                        table.DBObjType = TDBObjType.ttobjtable;
                        if (parts.Count > 1)
                        {
                            parts[parts.Count - 2].DBObjType = TDBObjType.ttobjowner;
                            table.ParentToken = parts[parts.Count - 2];
                            table.PrefixText = string.Join(".", parts.Take(parts.Count - 1).Select(p => p.AsText));
                        }
                    }
                    if (raiseEvents) OnTableToken?.Invoke(this, table, statement);
                    // Skip an alias, then go on after a comma (FROM a x, b y).
                    j++;
                    while (j < code.Count && code[j].AsText != "," && !(code[j].Kind == TTokenKind.Identifier && IsKeyword(code[j].AsText) && !code[j].IsWord("AS"))) j++;
                    if (j >= code.Count || code[j].AsText != ",") { i = j - 1; break; }
                }
            }

            // Column references owner.table.column: column -> table -> owner.
            for (var i = 0; i + 4 < code.Count; i++)
            {
                // Only three-part names such as o.t.c whose first part is still unmarked are
                // classified here (o owner, t table, c column); a bare c or a two-part t.c stays
                // ttobjUnknown, whereas the library marks column references of every form.
                if (code[i + 1].AsText == "." && code[i + 3].AsText == "." && code[i].Kind == TTokenKind.Identifier && code[i + 2].Kind == TTokenKind.Identifier
                    && (code[i + 4].Kind == TTokenKind.Identifier || code[i + 4].Kind == TTokenKind.QuotedIdentifier) && code[i].DBObjType == TDBObjType.ttobjUnknown)
                {
                    code[i].DBObjType = TDBObjType.ttobjowner;
                    code[i + 2].DBObjType = TDBObjType.ttobjtable;
                    code[i + 2].ParentToken = code[i];
                    code[i + 4].DBObjType = TDBObjType.ttobjcolumn;
                    code[i + 4].ParentToken = code[i + 2];
                }
            }
        }

        private void AddError(List<TSyntaxError> errors, TSourceToken token, string hint, bool raiseEvents)
        {
            errors.Add(new TSyntaxError { XPosition = token.XPosition, YPosition = token.YPosition, Hint = hint, Token = token.AsText });
            if (raiseEvents) OnParserTokenError?.Invoke(this, token, hint, 0);
        }

        private IEnumerable<TSourceToken> Tokenize(string text, TCustomSqlStatement statement, List<TSyntaxError> errors)
        {
            int line = 1, lineStart = 0, i = 0;
            while (i < text.Length)
            {
                var start = i;
                var c = text[i];
                TTokenKind kind;
                string unterminated = null;
                if (char.IsWhiteSpace(c))
                {
                    while (i < text.Length && char.IsWhiteSpace(text[i])) i++;
                    kind = TTokenKind.Whitespace;
                }
                else if (c == '-' && At(text, i + 1) == '-' || c == '#' && vendor == TDbVendor.DbVMysql)
                {
                    while (i < text.Length && text[i] != '\n') i++;
                    kind = TTokenKind.Comment;
                }
                else if (c == '/' && At(text, i + 1) == '*')
                {
                    var end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? text.Length : end + 2;
                    kind = TTokenKind.Comment;
                    if (end < 0) unterminated = "unterminated comment";
                }
                else if (c == '\'' || c == '"' || c == '`' || c == '[' && vendor == TDbVendor.DbVMssql)
                {
                    var close = c == '[' ? ']' : c;
                    i++;
                    while (i < text.Length && !(text[i] == close && At(text, i + 1) != close)) i += text[i] == close ? 2 : 1;
                    if (i >= text.Length) unterminated = c == '\'' ? "unterminated string" : "unterminated quoted identifier";
                    else i++;
                    kind = c == '\'' ? TTokenKind.String : TTokenKind.QuotedIdentifier;
                }
                else if (char.IsDigit(c) || c == '.' && char.IsDigit(At(text, i + 1)))
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '.')) i++;
                    kind = TTokenKind.Number;
                }
                else if (char.IsLetter(c) || c == '_' || c == '$' || c == '#')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '$' || text[i] == '#')) i++;
                    kind = TTokenKind.Identifier;
                }
                else if ((c == ':' || c == '@') && (char.IsLetter(At(text, i + 1)) || At(text, i + 1) == '_' || At(text, i + 1) == '@'))
                {
                    i += 2;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '$' || text[i] == '#')) i++;
                    kind = TTokenKind.Parameter;
                }
                else
                {
                    var two = i + 1 < text.Length ? text.Substring(i, 2) : string.Empty;
                    i += two == "<>" || two == "<=" || two == ">=" || two == "!=" || two == ":=" || two == "||" || two == "=>" || two == "::" ? 2 : 1;
                    kind = TTokenKind.Symbol;
                }

                var token = new TSourceToken(statement) { AsText = text.Substring(start, i - start), Kind = kind, XPosition = line, YPosition = start - lineStart + 1, Offset = start };
                if (unterminated != null) errors.Add(new TSyntaxError { XPosition = token.XPosition, YPosition = token.YPosition, Hint = unterminated, Token = token.AsText });
                for (var k = start; k < i; k++)
                {
                    if (text[k] == '\n') { line++; lineStart = k + 1; }
                }
                yield return token;
            }
        }

        private static char At(string text, int index) => index < text.Length ? text[index] : '\0';
    }
}
