/*
 * Runs a query expected to return many rows and hands back the open data reader without reading
 * any row. The constructor collects the quoted identifiers in the command text that are valid
 * workflow variable names as the output columns, keeping both the quoted and unquoted forms.
 * Execute checks the bind variables, builds a parameterized command on the given connection and
 * transaction, and rethrows IFS framework errors as their innermost exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.Database
{
    internal class MultipleRecordsQuery : Query
    {
        public MultipleRecordsQuery(string commandText, DatabaseLanguage language) : base(commandText, language)
        {
            // Duplicates are removed before filtering, so an identifier quoted several times in
            // the text appears only once.
            Columns = QuotedStringFinder.Matches(CommandText)
                .Cast<Match>()
                .Select(match => match.Value)
                .Distinct()
                .Where(v => { return WorkflowVariable.IsValidVariableName(v, false); }).ToArray();

            // Surrounding double quotes are stripped, e.g. "Name" becomes Name.
            TrimmedColumns = Columns.Select(c => c.Trim('"')).ToArray();
        }

        public string[] TrimmedColumns { get; set; }
        public string[] Columns { get; }

        public IDataReader Execute(IDbConnection connection, IDbTransaction transaction, IDictionary<string, object> parameters)
        {
            ValidateParameters(parameters);
            try
            {
                var command = DBLanguage.CreateCommand(connection);
                command.Transaction = transaction;

                var parameterizedCommand = DBLanguage.CreateWithParameters(
                    command, CommandText, WashedCommandText, parameters);
                command.CommandText = parameterizedCommand.CommandText;
                command.AddParameters(parameterizedCommand.Parameters.Select(p => p.DbParameter));

                // The reader is returned open and the caller owns it; the command is not disposed
                // here.
                return command.ExecuteReader();
            }
            catch (Exception exception)
            {
                // IFS framework errors are unwrapped to their innermost exception, while other
                // errors are rethrown with throw; so their original stack trace stays.
                if (IsIfsFndException(exception))
                {
                    Exception e = exception;
                    while (e.InnerException != null)
                    {
                        e = e.InnerException;
                    }
                    throw e;
                }
                throw;
            }
        }

        public override Command WithCommandText(string newCommandText)
        {
            return new MultipleRecordsQuery(newCommandText, DBLanguage);
        }
    }
}
