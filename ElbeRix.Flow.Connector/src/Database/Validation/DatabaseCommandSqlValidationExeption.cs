/*
 * An exception that carries the SQL validation errors found in a command; it sets no message of
 * its own, so callers read the errors collection for details.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Database.Validation
{
    public class DatabaseCommandSqlValidationExeption : Exception
    {
        public DatabaseCommandSqlValidationExeption(IEnumerable<DataBaseCommandSqlValidationError> dataBaseCommandSqlValidationErrors)
        {
            DataBaseCommandSqlValidationErrors = dataBaseCommandSqlValidationErrors;
        }

        public IEnumerable<DataBaseCommandSqlValidationError>
            DataBaseCommandSqlValidationErrors { get; private set; }
    }
}
