/*
 * Validates and reformats SQL text using one gudusoft TGSqlParser per instance. Brace-wrapped flow
 * variables such as {orderId} can first be swapped for generated identifiers, which validationHack
 * remembers so the output can be mapped back. ValidateSql then applies the vendor token rewrite,
 * parses the text and collects syntax errors or field and vendor checks from the first statement.
 * Table-token errors arrive through a parser event, and only while ValidateSql parses.
 * GenerateAliases rewrites the alias clauses, rebuilds and pretty-prints the statement, then
 * restores the variables. Subclasses change behaviour through the protected virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Util;
using gudusoft.gsqlparser;

namespace ElbeRix.Flow.Connector.Database.Validation
{
	internal class DatabaseCommandSqlUtils : IDatabaseCommandSqlUtils
	{
		/// <summary>
		/// Every public method overwrites this parser's SqlText, so the results of one parse have
		/// to be read before the next call sets new text.
		/// </summary>
		private readonly TGSqlParser parser;
		/// <summary>
		/// Static, so one lock is shared by every instance and vendor subclass; only ValidateSql
		/// takes it.
		/// </summary>
		private static readonly object _lock = new object();

		/// <summary>
		/// The parser expects some tokens and this breaks validation. Hacking to a replacement value as workaround...
		/// </summary>
		private string ReplaceFlowVariablesWithGuids(Match match)
		{
			// The dictionary lives as long as the instance, so the same text, e.g. "{orderId}",
			// gets the same placeholder on every call. The "x" prefix plus 32 hex digits from the
			// "N" format yields a name that starts with a letter.
			string originalValue = match.Value;

			if (!validationHack.ContainsKey(originalValue))
			{
				validationHack.Add(originalValue, "x" + Guid.NewGuid().ToString("N"));
			}

			return validationHack[originalValue];
		}

		/// <summary>
		/// Entries are used in order by each ForceParserToAcceptToken call, so one call can
		/// rewrite at most this many tokens.
		/// </summary>
		public List<string> AcceptedTokens { get; } = new List<string>
		{
			"BzU0cSr6EK2QZHeksR4jA",
			"zqVABDPEK0y1M4xlFm8qw",
			"qa2U9VRZ00SE1ZcKGzdRYA",
			"rgEjOTxIAEC46VJnptN6g",
			"IyPmXy8DuECqJNJoiZEMIQ",
			"BAcBTuqOTkyUblRO9GPaw",
			"YdS8Oi9LP0KP7ACOfapbow",
			"FfFAy2841kWsJzkZTJCQmw",
			"SxsnIDoUQ0Ke3h6NPfPw3A",
			"d3ag0SQVME6LqRtS5gkoVA",
			"cLmF0pRmUkacfQXy5YXosQ",
			"yFsQsZQdpEyNHjLROIuyQ",
			"RQxjHRRV0pzm6eAyZVQ",
			"JMjtZQF6OER1BjskbSNPg",
			"FlaioA8ZkCDzvd1cjzRzw",
			"nUGlPEdgn0aSaPJEcitCKA",
			"OQwzDK6NsESZqAYnVGcbSg",
			"nj6LyP60AEygvQ2ZcJUBQ",
			"OzlzYinBUUyjdEhwF3C1g",
			"mAjGQrZFU2vInD5u14l6A"
		};

		/// <summary>
		/// Maps the original "{name}" text to its placeholder. Nothing in this class removes
		/// entries, so the restore loops walk every variable seen by this instance.
		/// </summary>
		private readonly Dictionary<string, string> validationHack = new Dictionary<string, string>();

		/// <summary>
		/// Matches a brace-wrapped identifier such as {customer_id}; {1abc} or {a-b} stay untouched
		/// because the name must start with a letter or underscore and contain only letters, digits
		/// and underscores.
		/// </summary>
		private readonly Regex flowVariableRegex = new Regex(@"(?:\{)(?<variableName>[a-zA-Z_][_a-zA-Z0-9]*)(?:\})");
		/// <summary>
		/// Placeholder values that vendor table-token checks skip; filled when flow variables are
		/// handled and cleared at the end of ValidateSql and FixFlowVariablesInQuery.
		/// </summary>
		protected List<string> valuesToIgnoreValidationErrorsOn = new List<string>();
		/// <summary>
		/// Non-null only while ValidateSql parses, so table-token events raised by the other
		/// methods' parses are dropped by the null-conditional call.
		/// </summary>
		private List<DataBaseCommandSqlValidationError> tableTokenErrors;

		public DatabaseCommandSqlUtils(TGSqlParser parser)
		{
			this.parser = parser;
			valuesToIgnoreValidationErrorsOn = new List<string>();

			parser.OnTableToken += (sender, token, psqlstatement) =>
			{
				tableTokenErrors?.AddRange(CheckForErrorsOnTableToken(token));
			};

			// Token errors are not gathered here; ParseStatementGetErrors reads
			// parser.SyntaxErrors after the parse.
			parser.OnParserTokenError += (sender, token, expectedTokens, state) =>
			{
			};
		}

		public IEnumerable<DataBaseCommandSqlValidationError> ValidateSql(string sqlToValidate,
			bool checkAliases,
			bool handleFlowVariables)
		{
			if (handleFlowVariables)
			{
				sqlToValidate = flowVariableRegex.Replace(sqlToValidate, ReplaceFlowVariablesWithGuids);

				// Adds every placeholder known to the instance, not just the ones found in this
				// text.
				valuesToIgnoreValidationErrorsOn.AddRange(validationHack.Values);
			}
			// Runs after variable substitution, so the vendor rewrite sees placeholders rather
			// than braces.
			sqlToValidate = ForceParserToAcceptTokens(sqlToValidate);

			// Held across setting the text, parsing and reading the results, so calls on any
			// instance can't interleave between those steps.
			lock (_lock)
			{
				parser.SqlText.Text = sqlToValidate;

				var validationErrors = new List<DataBaseCommandSqlValidationError>();
				// The handler attached in the constructor adds table-token errors to this list
				// during the parse.
				tableTokenErrors = validationErrors;

				ParseStatementGetErrors(ref validationErrors, checkAliases);
				// Reset before returning, so later parses by GenerateAliases or SqlAsPrettyText
				// can't append to the list the caller received.
				tableTokenErrors = null;

				valuesToIgnoreValidationErrorsOn.Clear();

				return validationErrors;
			}
		}

		private void ParseStatementGetErrors(ref List<DataBaseCommandSqlValidationError> errors,
			bool checkAliases)
		{
			// A zero result means the parse succeeded. Only the first statement is checked, so in
			// "SELECT a FROM t; SELECT b FROM u" the second statement yields no field errors.
			if (parser.Parse() == 0)
			{
				if (parser.SqlStatements.Count() == 0)
				{
					return;

				}

				TCustomSqlStatement sqlStatement = parser.SqlStatements[0];
				errors.AddRange(ValidateFields(checkAliases, sqlStatement));
				errors.AddRange(AdditionalVendorSpecificValidation(sqlStatement));
			}
			else
			{
				
				// Syntax errors with an empty hint are dropped. Each kept error carries the
				// parser's whole ErrorMessages text and an offset of -1.
				List<TSyntaxError> syntaxErrors = parser.SyntaxErrors
					.Where(x => !string.IsNullOrEmpty(x.Hint))
					.ToList();

				if (syntaxErrors.Any())
				{
					errors.AddRange(syntaxErrors
						.Select(error => new DataBaseCommandSqlValidationError(
								error.XPosition,
								error.YPosition,
								-1,
								parser.ErrorMessages,
								error.Token,
								SqlValidationErrorType.SyntaxError))
						.ToList());
				}
			}
		}


		protected virtual IEnumerable<DataBaseCommandSqlValidationError> AdditionalVendorSpecificValidation(TCustomSqlStatement sqlStatement)
		{
			yield break;
		}

		/// <summary>
		/// Checks for missing field aliases and Reserved words as alias names and column names
		/// </summary>
		protected virtual IEnumerable<DataBaseCommandSqlValidationError> ValidateFields(bool checkAliases, TCustomSqlStatement sqlStatement)
		{
			for (int i = 0; i < sqlStatement.Fields.Count(); i++)
			{
				if (checkAliases)
				{
					TLzField field = sqlStatement.Fields[i];
					if (string.IsNullOrWhiteSpace(field.FieldAlias))
					{
						yield return new DataBaseCommandSqlValidationError(field.StartToken.XPosition, field.StartToken.YPosition,
							field.StartToken.Offset,
							"Missing alias on: " + field.FieldName, field.FieldName, SqlValidationErrorType.AliasMissing);
						continue;
					}

					// For example, the alias "\"Order\\Total\"" becomes OrderTotal before it is
					// checked as a workflow variable name.
					string name = field.FieldAlias.Trim('\"');
					name = name.Replace("\\", string.Empty);

					if (!WorkflowVariable.IsValidVariableName(name))
					{
						yield return new DataBaseCommandSqlValidationError(field.EndToken.XPosition, field.EndToken.YPosition,
							field.EndToken.Offset,
							"The name is reserved for the alias: " + name, name, SqlValidationErrorType.ReservedKeywordUsed);
						continue;
					}
				}
				TLzField fieldToCheck = sqlStatement.Fields[i];

				if (!WorkflowVariable.IsValidVariableName(fieldToCheck.FieldName))
				{
					yield return new DataBaseCommandSqlValidationError(fieldToCheck.EndToken.XPosition, fieldToCheck.EndToken.YPosition,
						fieldToCheck.EndToken.Offset,
						"The name is reserved for the field name: " + fieldToCheck.FieldName, fieldToCheck.FieldName, SqlValidationErrorType.ReservedKeywordUsed);
					continue;
				}

			}
		}

		/// <summary>
		/// Unlike ValidateSql, this path does not call ForceParserToAcceptTokens. If the parse
		/// fails or finds no statement, it returns the input with the placeholders restored.
		/// </summary>
		public string GenerateAliases(string sqlToValidate, bool handleFlowVariables)
		{
			if (handleFlowVariables)
			{
				sqlToValidate = flowVariableRegex.Replace(sqlToValidate, ReplaceFlowVariablesWithGuids);
				valuesToIgnoreValidationErrorsOn.AddRange(validationHack.Values);
			}

			parser.SqlText.Text = sqlToValidate;

			if (parser.Parse() != 0)
			{
				return FixFlowVariablesInQuery(sqlToValidate, handleFlowVariables);
			}

			if (parser.SqlStatements.Count() == 0)
			{
				return FixFlowVariablesInQuery(sqlToValidate, handleFlowVariables);
			}

			TCustomSqlStatement sqlStatement = parser.SqlStatements[0];
			// Collects every alias assigned in this pass, so a repeated name is replaced through
			// UniqueName.
			List<string> allAliases = new List<string>();

			for (int i = 0; i < sqlStatement.Fields.Count(); i++)
			{
				TLzField field = sqlStatement.Fields[i];
				string aliasName;

				// A missing alias is derived from the field name. For example, "t.amount" becomes
				// t_amount because '.' turns into '_', and "1st-col" becomes _st_col because the
				// leading digit and the '-' are replaced. The result is then trimmed and quoted.
				if (string.IsNullOrWhiteSpace(field.FieldAlias))
				{
					aliasName = GenerateCorrectUniqueAliasName(field.FieldName, allAliases);
					aliasName = TrimAlias(aliasName);
					if (FlowScriptExpression.IsReservedKeyword(aliasName))
					{
						// A reserved name gets an underscore in front and is quoted, then trimmed
						// again before it is quoted a final time on the token.
						aliasName = $"_{aliasName}";
						aliasName = FormatAliasQuotes(aliasName);
					}

					aliasName = TrimAlias(aliasName);
					sqlStatement.Fields[i].aliasclause = new TLz_AliasClause(sqlStatement)
					{
						_aliastoken = new TSourceToken(sqlStatement)
						{
							AsText = FormatAliasQuotes(aliasName)
						}
					};
				}
				else
				{
					// An existing alias that is not reserved is sanitized the same way, e.g.
					// "\"Order Total\"" becomes "\"Order_Total\"".
					string name = field.FieldAlias;
					if (!FlowScriptExpression.IsReservedKeyword(name))
					{
						aliasName = GenerateCorrectUniqueAliasName(name, allAliases);
						sqlStatement.Fields[i].aliasclause = new TLz_AliasClause(sqlStatement)
						{
							_aliastoken = new TSourceToken(sqlStatement)
							{
								AsText = aliasName
							}
						};
					}
					else
					{
						// A reserved alias keeps its spelling and is only trimmed, made unique and
						// quoted.
						name = TrimAlias(name);
						if (allAliases.Contains(name))
						{
							name = allAliases.UniqueName(name, (x) => x);
						}

						allAliases.Add(name);
						sqlStatement.Fields[i].aliasclause = new TLz_AliasClause(sqlStatement)
						{
							_aliastoken = new TSourceToken(sqlStatement)
							{
								AsText = FormatAliasQuotes(name)
							}
						};
					}
				}
			}

			// Regenerates the statement text from the replaced alias clauses before pretty
			// printing.
			sqlStatement.ReBuildSql();

			return AsPrettyText(sqlStatement, handleFlowVariables);
		}

		/// <summary>
		/// A placeholder between double quotes becomes the bare variable name, so "\"x…\"" turns
		/// into "\"orderId\"". Any other occurrence becomes "{orderId}" again.
		/// </summary>
		private string FixFlowVariablesInQuery(string toReturn, bool handleFlowVariables)
		{
			if (handleFlowVariables)
			{
				foreach (var hack in validationHack)
				{
					toReturn = Regex.Replace(toReturn, "(?<=\\\")(" + hack.Value + ")(?=\\\")", hack.Key.Trim('{', '}'));
					toReturn = toReturn.Replace(hack.Value, hack.Key);
				}
			}

			valuesToIgnoreValidationErrorsOn.Clear();
			return toReturn;
		}

		/// <summary>
		/// Rebuilds the text token by token. Each unquoted ttmsobjtbexpr token is replaced in order
		/// by the next field's text, minus everything up to its first dot ("t.amount" gives
		/// amount). Parameter tokens are left out. If anything throws, the statement's own text is
		/// used instead.
		/// </summary>
		private string AsPrettyText(TCustomSqlStatement sqlStatement, bool handleFlowVariables)
		{
			string sqlText = sqlStatement.AsText;

			try
			{
				var builder = new System.Text.StringBuilder();
				int acceptedFieldCount = 0;
				for (int i = 0; i < sqlStatement.SourceTokenList.Count(); i++)
				{
					if (sqlStatement.SourceTokenList[i].DBObjType == TDBObjType.ttmsobjtbexpr &&
						!sqlStatement.SourceTokenList[i].AsText.StartsWith("\"") &&
						sqlStatement.Fields.Count() > acceptedFieldCount)
					{
						string name = sqlStatement.Fields[acceptedFieldCount++].AsText;
						if (name.Contains("."))
						{
							name = name.Split(new[] { '.' }, 2)[1];
						}

						builder.Append(name);
					}
					else if (sqlStatement.SourceTokenList[i].DBObjType != TDBObjType.ttmsdbparameter)
					{
						builder.Append(i == 0
							? sqlStatement.SourceTokenList[i].AsPrettyText
							: sqlStatement.SourceTokenList[i].AsText);
					}
				}


				parser.SqlText.Text = builder.ToString();
			}
			catch
			{
				parser.SqlText.Text = sqlStatement.AsText;
			}

			// Attempt to pretty print from gsp parser
			int result = parser.PrettyPrint();
			// If pretty printing the rebuilt text fails, it is retried on the statement text. If
			// that also fails, the statement's AsPrettyText is returned.
			if (result != 0)
			{
				// Revert to the ugly print
				parser.SqlText.Text = sqlText;
				result = parser.PrettyPrint();
			}

			string outputSql = result == 0 
				? parser.FormattedSqlText.Text
				: sqlStatement.AsPrettyText;

			if (handleFlowVariables)
			{
				foreach (var hack in validationHack)
				{
					outputSql = Regex.Replace(outputSql, @"(?<=\"")(" + hack.Value + @")(?=\"")", hack.Key.Trim('{', '}'));
					outputSql = outputSql.Replace(hack.Value, hack.Key);
				}
			}
			// Here the call clears the ignore list; the placeholders were already restored by the
			// loop above.
			FixFlowVariablesInQuery(outputSql, handleFlowVariables);
			return outputSql;
		}

		/// <summary>
		/// Returns the input unchanged when it doesn't parse or holds no statement. No
		/// flow-variable substitution happens, so braces reach the parser as written.
		/// </summary>
		public string SqlAsPrettyText(string inputSql)
		{
			parser.SqlText.Text = inputSql;
			if (parser.Parse() != 0)
			{
				return inputSql;
			}
			if (parser.SqlStatements.Count() == 0)
			{
				return inputSql;
			}

			TCustomSqlStatement statement = parser.SqlStatements[0];
			
			return parser.PrettyPrint() == 0
				? parser.FormattedSqlText.Text
				: AsPrettyText(statement, false);
		}

		/// <summary>
		/// The stored alias is unquoted, so the duplicate check compares bare names, while the
		/// returned value is wrapped in double quotes.
		/// </summary>
		private string GenerateCorrectUniqueAliasName(string name, ICollection<string> allAliases)
		{
			string aliasName = GenerateAliasName(name);
			aliasName = aliasName.Trim( '\"');
			if (allAliases.Contains(aliasName))
			{
				aliasName = allAliases.UniqueName(aliasName, (x) => x);
			}

			allAliases.Add(aliasName);

			return FormatAliasQuotes(aliasName);
		}

		private static string FormatAliasQuotes(string aliasName)
		{
			return '\"' + aliasName +  '\"';
		}

		/// <summary>
		/// A reserved name is returned trimmed but otherwise unchanged. An empty name makes First()
		/// throw InvalidOperationException.
		/// </summary>
		private string GenerateAliasName(string fieldName)
		{
			string name = TrimAlias(fieldName);

			if (!FlowScriptExpression.IsReservedKeyword(name))
			{

				char[] chars = name.ToCharArray();
				if (char.IsNumber(name.First()))
				{
					//we cannot start an alias with a number
					chars[0] = '_';
				}

				for (int i = 0; i < name.Length; i++)
				{
					// char.IsLetterOrDigit also accepts non-ASCII letters such as 'é', so those
					// are kept.
					if (!char.IsLetterOrDigit(name[i]))
					{
						chars[i] = '_';
					}
				}

				name = new string(chars);
			}

			return name;
		}

		/// <summary>
		/// Quotes are stripped first, then braces, then backslashes are removed, so "\"{x}\"" gives
		/// x.
		/// </summary>
		protected virtual string TrimAlias(string fieldName)
		{
			return fieldName.Trim('\"').Trim('{', '}').Replace("\\", string.Empty);
		}

		protected virtual IEnumerable<DataBaseCommandSqlValidationError> CheckForErrorsOnTableToken(TSourceToken sourceToken)
		{
			yield break;
		}

		protected virtual string ForceParserToAcceptTokens(string sqlToValidate)
		{
			return sqlToValidate;
		}

		/// <summary>
		/// Replaces matches of the token one at a time until no match is left or AcceptedTokens
		/// runs out. The search ignores case and matches the token only as a whole word.
		/// </summary>
		protected string ForceParserToAcceptToken(string sqlToValidate, string token)
		{
			int acceptedTokenIndex = 0;
			do
			{
				string sqlTemp = sqlToValidate.ToUpper();

				Match tokenMatch = Regex.Match(sqlTemp, @"\b" + token.ToUpper() + @"\b");
				int tokenIndex = tokenMatch.Success ? tokenMatch.Index : -1;
				if (tokenIndex < 0)
				{
					return sqlToValidate;
				}

				if (!Regex.IsMatch(sqlTemp, @"\b" + token.ToUpper() + @"\b"))
				{
					return sqlToValidate;
				}

				// ElementAtOrDefault returns null once the index passes the last entry, which ends
				// the loop even if matches remain.
				string tokenFromAcceptedTokens = AcceptedTokens.ElementAtOrDefault(acceptedTokenIndex);
				if (tokenFromAcceptedTokens == null)
				{
					return sqlToValidate;
				}

				sqlToValidate = sqlToValidate.Remove(tokenIndex, token.Length).Insert(tokenIndex, tokenFromAcceptedTokens);
				acceptedTokenIndex++;

			} while (true);
		}
	}
}
