/*
 * Runs a query and returns the first column of its first row as a DatabaseValue with the column's
 * reported type. When there is no row, it returns the configured default with the default's
 * runtime type, or throws ConnectorException "No data found." if the default is null. Parameters
 * are validated first, and IFS framework errors surface as their innermost exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;


namespace ElbeRix.Flow.Connector.Database
{
    internal class SingleValueQuery : Query
    {
        /// <summary>
        /// Null means no fallback, and any other value is returned for an empty result.
        /// </summary>
        private readonly object defaultValueOrNull;

        public SingleValueQuery(string commandText, DatabaseLanguage language, object defaultValueOrNull) : base(commandText, language)
        {
            this.defaultValueOrNull = defaultValueOrNull;
        }

        public DatabaseValue Execute(IDbConnection connection, IDbTransaction transaction, IDictionary<string, object> parameters)
        {
            ValidateParameters(parameters);

            using (var command = DBLanguage.CreateCommand(connection))
            {
                command.Transaction = transaction;
                var parameterizedCommand = DBLanguage.CreateWithParameters(command, CommandText, WashedCommandText, parameters);

                try
                {
                    command.CommandText = parameterizedCommand.CommandText;

                    command.AddParameters(parameterizedCommand.Parameters.Select(p => p.DbParameter));

                    var hasData = false;
                    // Only the first row is read, and further rows and columns are ignored.
                    using (var reader = command.ExecuteReader())
                    {
                        object value = null;
                        Type type = null;

                        if (reader.Read())
                        {
                            // A database null in the first row still counts as data: it yields a
                            // null value with the column type, not the default.
                            value = reader.GetDecimalSafeValue(0);
                            type = reader.GetFieldType(0);
                            hasData = true;
                        }

                        reader.Close();

                        if (hasData)
                        {
                            return new DatabaseValue(value, type);
                        }
                    }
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

                // Reached only when the reader had no row.
                if (defaultValueOrNull != null)
                {
                    // For example, a default of 0 yields Value 0 with type Int32.
                    return new DatabaseValue(defaultValueOrNull, defaultValueOrNull.GetType());
                }

                throw new ConnectorException("No data found.");
            }
        }

        public override Command WithCommandText(string newCommandText)
        {
            return new SingleValueQuery(newCommandText, DBLanguage, defaultValueOrNull);
        }
    }
}
