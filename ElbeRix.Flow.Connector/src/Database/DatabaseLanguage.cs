/*
 * Describes one SQL dialect per supported database type: which character prefixes bind variables,
 * whether parameters are sent by name or by position, and whether output variables are renamed.
 * Command text is first washed, so that string literals and comments are overwritten by spaces of
 * the same length, and regex match positions in the washed text are also valid positions in the
 * original text. GetUsedParameters pairs each bind variable found in the washed text with its
 * input value and its optional #type suffix. CreateWithParameters then rewrites the text and
 * builds provider parameters through CreateParameter. DatabaseLanguageFinder supplies the variable
 * and DECLARE regexes, and all instances that share a prefix character use the same finder.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Text.RegularExpressions;

namespace ElbeRix.Flow.Connector.Database
{
    public class DatabaseLanguage
    {
        /// <summary>
        /// Every language with ':' uses the first finder and every language with '@' uses the
        /// second, so each regex is compiled once.
        /// </summary>
        private static readonly DatabaseLanguageFinder ColonLanguageFinder = new DatabaseLanguageFinder(':');
        private static readonly DatabaseLanguageFinder AtSignLanguageFinder = new DatabaseLanguageFinder('@');

        public int? CommandTimeout { get; set; }
        public int? ConnectionTimeout { get; set; }
        public bool ExtendedAuthentication { get; set; }

        /// <summary>
        /// Type selects the branches for error washing, DECLARE handling, positional placeholder
        /// style and provider-specific parameter typing.
        /// </summary>
        protected internal DatabaseType Type { get; private set; }
        internal readonly char BindVariablePrefixChar;
        private readonly bool includeParameterPrefixInBindVariable;
        /// <summary>
        /// When true, variables are replaced by placeholders and parameters are created once per
        /// occurrence, in text order.
        /// </summary>
        private readonly bool isPositional;
        private readonly Regex variableFinder;
        private readonly Regex declareFinder;
        /// <summary>
        /// When true, output variables are renamed to :out_oN in ReplaceOutputParameters.
        /// </summary>
        private readonly bool replaceOutput;

        private static readonly System.Text.RegularExpressions.Regex StartCommentRegex = new System.Text.RegularExpressions.Regex(@"/\*(?>(?:(?>[^*]+)|\*(?!/))*)\*/", RegexOptions.Compiled);
        /// <summary>
        /// Multiline makes $ match at each line end, so a -- comment is matched only to the end of
        /// its own line.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex DashCommentRegex = new System.Text.RegularExpressions.Regex(@"--.*$", RegexOptions.Multiline | RegexOptions.Compiled);

        /// <summary>
        /// Used only by RemoveComments. Singleline lets a block comment span lines. Because a
        /// quoted string is one of the alternatives, a literal is matched as a whole at its opening
        /// quote, so comment markers inside it are not treated as comments. The trailing empty
        /// alternative matches empty text, which the evaluator returns unchanged.
        /// </summary>
        static System.Text.RegularExpressions.Regex BlockCommentsLineCommentsStrings = new System.Text.RegularExpressions.Regex(@"/\*(.*?)\*/|\--(.*?)\r?\n|'(.*?)'|", RegexOptions.Singleline | RegexOptions.Compiled);
        private DatabaseLanguage(DatabaseLanguageFinder finder, char parameterPrefix, DatabaseType type, bool includeParameterPrefixInBindVariable, bool isPositional, bool replaceOutput, bool extendedAuthentication)
        {
            variableFinder = finder.VariableFinder;
            declareFinder = finder.DeclareFinder;
            this.includeParameterPrefixInBindVariable = includeParameterPrefixInBindVariable;
            this.BindVariablePrefixChar = parameterPrefix;
            this.isPositional = isPositional;
            this.Type = type;
            this.replaceOutput = replaceOutput;
            this.ExtendedAuthentication = extendedAuthentication;
        }
        /// <summary>
        /// Each of these properties builds a new instance, so setting CommandTimeout on one result
        /// has no effect on the next one read.
        /// </summary>
        public static DatabaseLanguage PLSQL
        {
            get
            {
                return new DatabaseLanguage(DatabaseLanguage.ColonLanguageFinder, ':', DatabaseType.OracleDatabase, false, true, false, false);
            }
        }
        public static DatabaseLanguage PLSQL_OracleManaged
        {
            get
            {
                return new DatabaseLanguage(DatabaseLanguage.ColonLanguageFinder, ':', DatabaseType.OracleDatabaseManaged, false, true, false, false);
            }
        }
        public static DatabaseLanguage TSQL
        {
            get
            {
                return new DatabaseLanguage(DatabaseLanguage.AtSignLanguageFinder, '@', DatabaseType.MicrosoftSqlServer, true, false, false, false);
            }
        }
        public static DatabaseLanguage DB2
        {
            get
            {
                return new DatabaseLanguage(DatabaseLanguage.ColonLanguageFinder, ':', DatabaseType.IBMDB2, false, true, false, false);
            }
        }
        public static DatabaseLanguage DB2iSeries
        {
            get
            {
                return new DatabaseLanguage(DatabaseLanguage.ColonLanguageFinder, ':', DatabaseType.IBMDB2iSeries, false, true, false, false);
            }
        }
        public static DatabaseLanguage SQL
        {
            get
            {
                return new DatabaseLanguage(DatabaseLanguage.AtSignLanguageFinder, '@', DatabaseType.MySql, true, false, false, false);
            }
        }
        public static DatabaseLanguage IFS
        {
            get
            {
                // IFS languages use ':' variables but pass them by name with the ':' kept in the
                // parameter name, rename output variables, and start with ExtendedAuthentication
                // set.
                return new DatabaseLanguage(DatabaseLanguage.ColonLanguageFinder, ':', DatabaseType.IFS, true, false, true, true);
            }
        }
        public static DatabaseLanguage IFS10
        {
            get
            {
                return new DatabaseLanguage(DatabaseLanguage.ColonLanguageFinder, ':', DatabaseType.IFS10, true, false, true, true);
            }
        }

        public string WashErrorMessage(string message)
        {
            if (this.Type == DatabaseType.OracleDatabase || this.Type == DatabaseType.OracleDatabaseManaged || this.Type == DatabaseType.IFS || this.Type == DatabaseType.IFS10)
            {
                // Only the first ORA-ddddd code in the message is examined.
                Regex regex = new Regex(@"ORA-\d{5}");
                Match m = regex.Match(message);

                if (m.Success)
                {
                    // Codes above 20000 are reduced to their text; code 20000 itself and lower
                    // codes return the message unchanged.
                    if (System.Convert.ToInt32(message.Substring(m.Index + 4, 5)) > 20000)
                    {
                        // start is 10, the length of a five-digit code with its colon, so the text
                        // begins right after "ORA-20001:".
                        var start = "ORA-20000:".Length;

                        var errorText = message.IndexOf('\n') > -1 ? message.Substring(m.Index + start, message.IndexOf("\n", StringComparison.Ordinal) - (m.Index + start)).Trim() : message.Substring(m.Index + start).Trim();

                        if (!errorText.Contains(':'))
                        {
                            return errorText.Trim();
                        }

                        // If the text still holds a ':', only what follows the first one is kept,
                        // so "ERR: Order locked" becomes "Order locked".
                        return errorText.Substring(errorText.IndexOf(':') + 1).Trim();
                    }
                    else
                    {
                        return message;
                    }
                } 
                else 
                {
                    return message;
                }
            }

            return message;
        }

        internal static WashedCommandText WashCommandText(string commandText)
        {
            // Literals are cleared first so that comment markers inside them, as in 'a--b', are
            // already blank before the comment patterns run. Every replacement keeps the original
            // length, so an index in the result points at the same character in commandText.
            string cleared = ClearStringLiterals(commandText);

            cleared = StartCommentRegex.Replace(cleared, match => new string(' ', match.Value.Length));
            cleared = DashCommentRegex.Replace(cleared, match => new string(' ', match.Value.Length));

            return new WashedCommandText(cleared);
        }
        /// <summary>
        /// Splitting on the quote puts literal contents at odd indexes, which are blanked before
        /// the pieces are rejoined with quotes. A doubled quote yields an empty even piece, so
        /// 'it''s' becomes a string of the same seven characters with only its quotes left. Text
        /// with no quote is a single piece and comes back unchanged.
        /// </summary>
        private static string ClearStringLiterals(string code)
        {
            return code.Split('\'')
                .Select((s, i) => i % 2 == 0 ? s : new string(' ', s.Length))
                .Aggregate((sum, next) => string.Format("{0}{1}{2}", sum, LiteralChar, next));
        }

        private const char ClearChar = ' ';
        private const char LiteralChar = '\'';
        private const string BlockComments = @"/\*(.*?)\*/";
        private const string LineComments = @"\--(.*?)\r?\n";
        private const string Strings = @"'(.*?)'";

        /// <summary>
        /// Unlike WashCommandText, this changes the length: each block comment is removed and each
        /// line comment with its line break becomes Environment.NewLine. Positions in the result
        /// therefore no longer match the input.
        /// </summary>
        internal string RemoveComments(string commandText)
        {
            return BlockCommentsLineCommentsStrings.Replace(commandText, me =>
            {
                if (me.Value.StartsWith("/*"))
                    return "";
                if (me.Value.StartsWith("--"))
                    return Environment.NewLine;
                return me.Value;
            });
        }

        private IEnumerable<Span> GetBindVariablePositions(string code, WashedCommandText washed)
        {
            string clearedCode = washed.Text;
            IEnumerable<string> declaredVariables = new List<string>();

            if (Type == DatabaseType.MicrosoftSqlServer || Type == DatabaseType.MySql)
            {
                declaredVariables = from Match match in this.declareFinder.Matches(clearedCode)
                                    select match.Groups["name"].Value;
            }

            return (from Match match in this.variableFinder.Matches(clearedCode)
                    where (match.Groups[0].Index <= 0 || !match.Groups[0].Value.StartsWith("@") || clearedCode[match.Groups[0].Index - 1] != '@')
                    where !declaredVariables.Contains(match.Groups["name"].Value)
                    select new Span(match.Groups["name"].Index, match.Groups["name"].Length));
        }

        /// <summary>
        /// Spans found in the washed text are cut from code, which works because both strings have
        /// the same length. Distinct keeps one entry per name, so ":a + :a + :b" gives a and b.
        /// </summary>
        internal IEnumerable<string> GetBindVariables(string code, WashedCommandText washed)
        {
            return (from s in GetBindVariablePositions(code, washed)
                    select code.Substring(s.Start, s.Length)).Distinct();
        }

        internal ParameterizedCommand CreateWithParameters(System.Data.IDbCommand command, string commandText, WashedCommandText washedCommandText, IDictionary<string, object> inputs)
        {
            // This lookup throws KeyNotFoundException if inputs lacks any variable named in the
            // text, before any rewriting is done.
            var usedParameters = GetUsedParameters(washedCommandText, inputs);

            if (isPositional)
            {
                string cleanedUp; string[] parameterOrder;
                cleanedUp = ConvertToPositionalParameters(commandText, washedCommandText, out parameterOrder);

                // Any name in the order with no entry in usedParameters ends in one exception that
                // lists every such name, for example "Unable to find the variables: a, b".
                var missing = parameterOrder.Where(p => !usedParameters.ContainsKey(p)).Select(p => p).ToList();

                if (missing.Any())
                {
                    throw new Exception(string.Format("Unable to find the variable{0}: {1}", (missing.Count == 1 ? "" : "s"), missing.Aggregate(string.Empty, (result, param) => result += (result == "" ? "" : ", ") + param)));
                }

                // One parameter is created per occurrence, in text order, so "a = :x or b = :x"
                // gets two placeholders, ? twice or :p1 and :p2 for the managed Oracle type, and
                // two parameters both bound to x.
                return new ParameterizedCommand
                {
                    CommandText = variableFinder.Replace(cleanedUp, BindVariablePrefixChar.ToString() + "${name}"),
                    Parameters = parameterOrder.Select(p => CreateParameter(command, p, usedParameters[p].Item1, usedParameters[p].Item2)).ToArray(),
                };
            }
            else
            {
                // Named languages strip each #type suffix from the text, so "@id#int" becomes
                // "@id", and create one parameter per distinct name; the suffix goes to
                // CreateParameter as manualType.
                return new ParameterizedCommand
                {
                    CommandText = variableFinder.Replace(commandText, BindVariablePrefixChar.ToString() + "${name}"),
                    Parameters = usedParameters.Select(pair => CreateParameter(command, pair.Key, pair.Value.Item1, pair.Value.Item2)).ToArray(),
                };
            }
        }

        /// <summary>
        /// The command timeout is set only when CommandTimeout has a value; otherwise the provider
        /// default stays in place.
        /// </summary>
        public System.Data.IDbCommand CreateCommand(System.Data.IDbConnection connection) {
            var result = connection.CreateCommand();
            if (this.CommandTimeout.HasValue) {
                result.CommandTimeout = this.CommandTimeout.Value;
            }
            return result;
        }

        private ParameterizedCommand.ParameterWrapper CreateParameter(System.Data.IDbCommand command, string name, object value, string manualType = "")
        {
            // Names starting with out_ become output parameters, with a size of 32000 so the
            // provider can return a value.
            bool isOut = name.StartsWith("out_");
            var result = command.CreateParameter();
            result.ParameterName = includeParameterPrefixInBindVariable ? BindVariablePrefixChar.ToString() + name : name;
            result.Value = value;
            result.Direction = isOut ? System.Data.ParameterDirection.Output : System.Data.ParameterDirection.Input;
            if (isOut) {
                result.Size = 32000;
            }

            switch (this.Type)
            {
                case DatabaseType.OracleDatabase:
                    // The command must come from the OLE DB provider, because for any other
                    // parameter type the as cast yields null. Byte arrays are sent as
                    // LongVarBinary and every other value as VarChar.
                    if (value is byte[])
                    {
                        (result as System.Data.OleDb.OleDbParameter).OleDbType = System.Data.OleDb.OleDbType.LongVarBinary;
                    }
                    else
                    {
                        (result as System.Data.OleDb.OleDbParameter).OleDbType = System.Data.OleDb.OleDbType.VarChar;
                    }
                    break;
                case DatabaseType.OracleDatabaseManaged:
                    // A byte array is sent as a Blob whose size is its length in bytes.
                    if (value is byte[]) {
                        (result as Oracle.ManagedDataAccess.Client.OracleParameter).Size = (value as byte[]).Length;
                        (result as Oracle.ManagedDataAccess.Client.OracleParameter).OracleDbType = Oracle.ManagedDataAccess.Client.OracleDbType.Blob;
                    }
                    break;
                case DatabaseType.IFS:
                case DatabaseType.IFS10:
                    // DbType is set only for the CLR types listed below; other values, and null,
                    // leave DbType untouched.
                    if (value is string)
                    {
                        result.DbType = System.Data.DbType.AnsiString;
                    }
                    else if (value is int)
                    {
                        result.DbType = System.Data.DbType.Int32;
                    }
                    else if (value is double)
                    {
                        result.DbType = System.Data.DbType.Double;
                    }
                    else if (value is decimal)
                    {
                        result.DbType = System.Data.DbType.Decimal;
                    }
                    else if (value is DateTime)
                    {
                        result.DbType = System.Data.DbType.DateTime;
                    }
                    else if (value is bool)
                    {
                        result.DbType = System.Data.DbType.Boolean;
                    }
                    else if (value is byte[])
                    {
                        result.DbType = System.Data.DbType.Binary;
                    }
                    else if (value is byte)
                    {
                        result.DbType = System.Data.DbType.Byte;
                    }
                    break;
                case DatabaseType.MicrosoftSqlServer:
                    System.Data.SqlDbType sqlType;
                    // manualType comes from the #type suffix and is parsed ignoring case, so
                    // "@n#nvarchar" sets NVarChar. An empty or unknown type name leaves SqlDbType
                    // unset.
                    if (result is System.Data.SqlClient.SqlParameter sqlParam && Enum.TryParse(manualType, true, out sqlType))
                    {
                        sqlParam.SqlDbType = sqlType;
                    }
                    break;
            }

            return new ParameterizedCommand.ParameterWrapper { DbParameter = result, Name = name };
        }

        public IDictionary<string, Tuple<object, string>> GetUsedParameters(string commandText, IDictionary<string, object> inputs)
        {
            // This public form washes the text itself, so callers can pass the raw command text.
            return GetUsedParameters(WashCommandText(commandText), inputs);
        }

        internal IDictionary<string, Tuple<object, string>> GetUsedParameters(WashedCommandText washed, IDictionary<string, object> inputs)
        {
            string cleared = washed.Text;

            int searchStart = 0;
            var usedParameters = new Dictionary<string, Tuple<object, string>>();

            IEnumerable<Tuple<string, string>> declaredVariables = new List<Tuple<string, string>>();
            if (Type == DatabaseType.MicrosoftSqlServer || Type == DatabaseType.MySql)
            {
                declaredVariables = from Match match in this.declareFinder.Matches(cleared)
                                    select new Tuple<string, string>(match.Groups["name"].Value, match.Groups["type"].Value);
            }

            while (true)
            {
                Match match = variableFinder.Match(cleared, searchStart);
                if (!match.Success) break;
                if (!declaredVariables.Any(delegate (Tuple<string, string> tuple) { return tuple.Item1 == match.Groups["name"].Value; }))
                {
                    string name = match.Groups["name"].Value;
                    string type = match.Groups["type"].Value;
                    if (!usedParameters.ContainsKey(name))
                        usedParameters.Add(name, new Tuple<object, string>(inputs[name], type));
                }
                // The search resumes one character after the match start; the rest of the same
                // name has no prefix character, so it cannot match again.
                searchStart = match.Index + 1;
            }

            return usedParameters;
        }

        /// <summary>
        /// Each variable is replaced, in order, by "?" or, for the managed Oracle type, by a
        /// numbered ":pN". The names are returned in that same order, so parameters can be matched
        /// to placeholders.
        /// </summary>
        private string ConvertToPositionalParameters(string commandText, WashedCommandText washed, out string[] parameterOrder)
        {
            string cleared = washed.Text;
            string result = commandText;

            int searchStart = 0;
            int counter = 0;
            List<string> parameters = new List<string>();
            bool useNumber = Type == DatabaseType.OracleDatabaseManaged;
            string prefix = useNumber ? ":p" : "?";
            while (true)
            {
                Match match = variableFinder.Match(cleared, searchStart);
                if (!match.Success) break;
                string name = match.Groups["name"].Value;
                parameters.Add(name);
                // The counter starts at 1, so the first managed Oracle placeholder is ":p1".
                string placeholder = prefix + (useNumber ? (++counter).ToString(System.Globalization.CultureInfo.InvariantCulture) : "");
                // Modify both strings.  Using indexes from 'cleared' is safe, as it is the same length as 'result'.
                result = result.Substring(0, match.Index) + placeholder + result.Substring(match.Index + match.Groups["name"].Length + 1);
                cleared = cleared.Substring(0, match.Index) + placeholder + cleared.Substring(match.Index + match.Groups["name"].Length + 1);
                // Resuming one character after the placeholder start keeps a ":pN" placeholder
                // from being matched as a new variable.
                searchStart = match.Index + 1;
            }

            parameterOrder = parameters.ToArray();

            return result;
        }

        /// <summary>
        /// For the IFS languages, each output variable x written as :out_x is renamed to :out_oN,
        /// using the lowest N not already present in the text, and the mapping from the new name to
        /// the old one goes into replacements. For outputs total and count in a text that has no
        /// :out_o yet, :out_total becomes :out_o0 and :out_count becomes :out_o1.
        /// </summary>
        internal string ReplaceOutputParameters(string commandText, IEnumerable<string> outputVariables, Dictionary<string, object> inputsAndOutputs, Dictionary<string, string> replacements)
        {
            if (this.replaceOutput)
            {
                int i = 0;
                foreach (var variable in outputVariables)
                {
                    while (commandText.Contains($":out_o{i}"))
                    {
                        i++;
                    }
                    var varName = $"out_{variable}";
                    var newVarName = $"out_o{i}";

                    // The lookahead rejects a following word character, so a longer name that
                    // starts with this one is left alone, and a name at the end of the text is renamed.
                    var pattern = "(:" + varName + @")(?!\w)";

                    if (System.Text.RegularExpressions.Regex.IsMatch(commandText, pattern))
                    {
                        replacements.Add(newVarName, varName);
                        commandText = System.Text.RegularExpressions.Regex.Replace(commandText, pattern, ":" + newVarName);
                    }
                    // Each new output name is added with an empty string as its value, even when
                    // the text did not contain the variable; Dictionary.Add throws if that name is
                    // already present.
                    inputsAndOutputs.Add(newVarName, string.Empty);
                    i++;
                }
                return commandText;
            }
            else
            {
                foreach (var variable in outputVariables)
                {
                    // Other languages keep the out_ names unchanged and only register them as
                    // inputs, so their parameters are created as outputs.
                    inputsAndOutputs.Add($"out_{variable}", string.Empty);
                }
                return commandText;
            }
        }
    }

    /// <summary>
    /// Builds the two regexes for one prefix character, and each finder is shared by every language
    /// that uses that character.
    /// </summary>
    internal class DatabaseLanguageFinder
    {
        internal DatabaseLanguageFinder(char parameterPrefix)
        {
            // Matches a prefix not preceded by the same character, then the name and an optional
            // #type. For ":id#int" the name is id and the type is int, while "::x" and
            // "@@ROWCOUNT" give no match.
            this.VariableFinder = new System.Text.RegularExpressions.Regex(
                string.Format(@"(?<!{0}){1}(?<name>\w+)(?<cleanup>#(?<type>\w+))?", parameterPrefix, parameterPrefix),
                        System.Text.RegularExpressions.RegexOptions.Compiled);

            // Matches "DECLARE" followed by exactly one space and a prefixed name, ignoring case,
            // so "declare @t" is found but "DECLARE  @t", with two spaces, is not.
            this.DeclareFinder = new System.Text.RegularExpressions.Regex(
                string.Format(@"DECLARE {0}(?<name>\w+)(?<cleanup>#(?<type>\w+))?", parameterPrefix),
                        System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        public System.Text.RegularExpressions.Regex VariableFinder { get; }

        public System.Text.RegularExpressions.Regex DeclareFinder { get; }
    }
}
