/*
 * Runs a query that must yield at least one row and returns its reader already positioned on the
 * first row. Fields lists the quoted identifiers in the text that are valid workflow variable
 * names and is recomputed on every access. If no row comes back, the reader is closed and
 * ConnectorException "No data found." is thrown. IFS framework errors surface as their innermost
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.Database
{
    internal class SingleRecordQuery : Query
    {

        public SingleRecordQuery(string commandText, DatabaseLanguage language) : base(commandText, language) { }

        public IEnumerable<string> Fields => QuotedStringFinder.Matches(CommandText)
                .Cast<Match>()
                .Select(match => match.Value)
                .Distinct()
                .Where(v => WorkflowVariable.IsValidVariableName(v, false));
        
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

                var reader = command.ExecuteReader();

                // Read is called here, so the caller uses the first row straight away and must not
                // call Read before taking its values.
                if (reader.Read())
                {
                    return reader;
                }

                // An empty result releases the reader and falls through to the throw after the try
                // block.
                reader.Dispose();
                reader.Close();
            }
            catch (Exception exception)
            {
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

            // Reached only when the query returned no row.
            throw new ConnectorException("No data found.");
        }
        public override Command WithCommandText(string newCommandText)
        {
            return new SingleRecordQuery(newCommandText, DBLanguage);
        }
    }
}
