using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace ElbeRix.Flow.Connector.Database
{
    /// <summary>
    /// Immutable super class for database commands.
    /// </summary>
    /// <remarks>
    /// While Command is immutable, it does not guarantee the returned collections are immutable as well.
    /// For instance, DatabaseLanguage may return a mutable IList, which user can modify (an error) after constructing the Command.
    /// </remarks>
    internal abstract class Command
    {
        /// <summary>
        /// Set once in the constructor and never null.
        /// </summary>
        protected readonly DatabaseLanguage DBLanguage;

        /// <summary>
        /// Used to find quoted identifiers in exception messages.
        /// </summary>
        protected static readonly Regex QuotedStringFinder = new Regex("(?<=\")[a-zA-Z0-9_]+(?=\")", RegexOptions.Compiled);

        /// <summary>
        /// The washed text and the bind variables are computed once here; language must not be
        /// null.
        /// </summary>
        protected Command(string commandText, DatabaseLanguage language)
        {
            if (language == null) throw new ArgumentNullException(nameof(language));

            CommandText = commandText;
            DBLanguage = language;

            // Static, so washing does not depend on the language, but the bind variable lookup
            // does.
            WashedCommandText = DatabaseLanguage.WashCommandText(commandText);
            BindVariables = DBLanguage.GetBindVariables(CommandText, WashedCommandText).ToList();
        }

        internal WashedCommandText WashedCommandText { get; }

        public string CommandText { get; }

        /// <summary>
        /// Create a new command with the new SQL query string specified.
        /// </summary>
        /// <param name="newCommandText">The new SQL query string; cannot match existing query</param>
        public abstract Command WithCommandText(string newCommandText);

        /// <summary>
        /// The bind variables used in the SQL query string.
        /// </summary>
        protected IReadOnlyCollection<string> BindVariables { get; }

        /// <summary>
        /// Kept out of line so any failure in the check stays inside this try block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool IsIfsFndException(Exception ex)
        {
            try
            {
                return CheckIfIfsFndException(ex);
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckIfIfsFndException(Exception ex)
        {
            try
            {
                // A null Source throws here, and the catch turns that into false.
                return ex.Source.StartsWith("Ifs.Fnd");
            }
            catch
            {
                return false;
            }
        }
    }
}
