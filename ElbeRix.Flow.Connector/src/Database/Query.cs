/*
 * Base for read queries that normalizes the command text and checks inputs.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Connector.Database
{
    abstract class Query : Command
    {
        /// <summary>
        /// Trailing newlines and semicolons are cut and a single newline appended before comments
        /// are removed, e.g. "select 1;\n\n" becomes "select 1\n".
        /// </summary>
        protected Query(string commandText, DatabaseLanguage language) : base(language.RemoveComments(string.Format("{0}\n", commandText.TrimEnd('\n', ';'))), language) { }

        public virtual IEnumerable<string> Parameters { get { return BindVariables; } }

        internal void ValidateParameters(IDictionary<string, object> parameters)
        {
            // Every bind variable needs an input key, and the first missing one is named in the
            // exception.
            if (Parameters.Any(v => !parameters.ContainsKey(v)))
            {
                throw new MissingParameterException(Parameters.First(v => !parameters.ContainsKey(v)));
            }
        }

    }
}
