/*
 * Maps an exception raised by a database provider to the exception the connector should surface,
 * choosing a per-provider translator by DatabaseType. Each nested translator does its work in its
 * constructor and exposes the result through its Exception property, and the static method then
 * either throws that result or returns it. Oracle login errors and IFS security errors become
 * AuthenticationFailedException, and other IFS framework errors become PortableConnectorException.
 * DB2 errors are wrapped in a new exception, while SQL Server and MySQL exceptions pass through
 * unchanged. An unknown DatabaseType throws InvalidOperationException instead of translating.
 */
using System;
using IBM.Data.DB2.Core;
using IBM.Data.DB2.iSeries;
using MySql.Data.MySqlClient;
using Oracle.ManagedDataAccess.Client;

namespace ElbeRix.Flow.Connector.Database
{
    public static class ErrorTranslator
    {
        /// <summary>
        /// Throws the translated exception and never returns normally, so callers cannot use it to
        /// inspect the translation.
        /// </summary>
        public static void TranslateException(DatabaseType databaseType, Exception exception)
        {
            TranslateException(databaseType, exception, true);
        }

        /// <summary>
        /// With throwException false, the translated exception is returned to the caller, and the
        /// original exception comes back whenever no rule applies.
        /// </summary>
        public static Exception TranslateException(DatabaseType databaseType, Exception exception, bool throwException)
        {
            Exception result;
            switch (databaseType)
            {
                case DatabaseType.OracleDatabase:
                case DatabaseType.OracleDatabaseManaged:
                    result = new OracleErrorTranslator(exception).Exception;
                    break;

                case DatabaseType.MicrosoftSqlServer:
                    result = new MicrosoftSqlServerErrorTranslator(exception).Exception;
                    break;

                case DatabaseType.IBMDB2iSeries:
                    result = new IBMiSeriesDB2ErrorTranslator(exception).Exception;
                    break;

                case DatabaseType.IBMDB2:
                    result = new IBMDB2ErrorTranslator(exception).Exception;
                    break;

                case DatabaseType.MySql:
                    result = new MySqlErrorTranslator(exception).Exception;
                    break;
                case DatabaseType.IFS:
                case DatabaseType.IFS10:
                    result = new IFSErrorTranslator(exception).Exception;
                    break;
                default:
                    throw new InvalidOperationException("Unknown database type: " + databaseType);
            }

            if (throwException)
            {
                throw result;
            }

            return result;
        }

        private class OracleErrorTranslator : IErrorHandler
        {
            public OracleErrorTranslator(Exception exception)
            {
                Exception = exception;

                if (!(exception is OracleException)) { return; }
                if (!exception.Message.StartsWith("ORA-")) { return; }

                // ORA- is four characters and the error number is five digits, so the first nine
                // characters hold the full code, e.g. ORA-28000.
                var errorCode = exception.Message.Substring(0, 9);

                switch (errorCode)
                {
                    // These two codes are treated as authentication failures; any other ORA code
                    // keeps the original exception.
                    case "ORA-01017":
                    case "ORA-28000":
                        Exception = new AuthenticationFailedException();
                        break;
                }
            }

            public Exception Exception { get; private set; }
        }

        /// <summary>
        /// Passes the exception through unchanged, as the MySQL translator does as well.
        /// </summary>
        private class MicrosoftSqlServerErrorTranslator : IErrorHandler
        {
            public MicrosoftSqlServerErrorTranslator(Exception exception)
            {
                Exception = exception;
                // No specific errors to translate
            }

            public Exception Exception { get; private set; }
        }

        private class MySqlErrorTranslator : IErrorHandler
        {
            public MySqlErrorTranslator(Exception exception)
            {
                Exception = exception;
                // No specific errors to translate
            }

            public Exception Exception { get; private set; }
        }

        /// <summary>
        /// An iDB2Exception is wrapped in a plain Exception whose message joins Message and
        /// MessageDetails with ": ", keeping the original as InnerException; any other exception
        /// passes through.
        /// </summary>
        private class IBMiSeriesDB2ErrorTranslator : IErrorHandler
        {
            public IBMiSeriesDB2ErrorTranslator(Exception exception)
            {
                var iDb2Exception = exception as iDB2Exception;
                if (iDb2Exception != null)
                {
                    Exception = new Exception(string.Format("{0}: {1}", iDb2Exception.Message, iDb2Exception.MessageDetails), iDb2Exception);
                }
                else
                {
                    Exception = exception;
                }
            }

            public Exception Exception { get; private set; }
        }

        /// <summary>
        /// A DB2Exception is wrapped in a new Exception with the original kept as InnerException;
        /// any other exception passes through.
        /// </summary>
        private class IBMDB2ErrorTranslator : IErrorHandler
        {
            public IBMDB2ErrorTranslator(Exception exception)
            {
                var db2Exception = exception as DB2Exception;
                if (db2Exception != null)
                {
                    Exception = new Exception(string.Format("{0}: {1}", db2Exception.Message, db2Exception.Message), db2Exception);
                }
                else
                {
                    Exception = exception;
                }
            }

            public Exception Exception { get; private set; }
        }

        private class IFSErrorTranslator : IErrorHandler
        {
            public IFSErrorTranslator(Exception exception)
            {
                Exception e = exception;
                // Walks to the innermost exception first, so the classification looks at the root
                // cause; an exception without inner exceptions is classified as itself.
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                }

                // The exact security type name is checked before the broader Ifs.Fnd. prefix,
                // because it also starts with that prefix and would otherwise become
                // PortableConnectorException.
                if (e.GetType().FullName == "Ifs.Fnd.FndSecurityException")
                {
                    Exception = new AuthenticationFailedException(e.Message);
                }
                else if (e.GetType().FullName.StartsWith("Ifs.Fnd."))
                {
                    Exception = new PortableConnectorException(e.Message);
                }
                else
                {
                    // A root cause outside Ifs.Fnd. is surfaced as the innermost exception,
                    // dropping the outer wrappers.
                    Exception = e;
                }
            }

            public Exception Exception { get; private set; }
        }
    }
}
