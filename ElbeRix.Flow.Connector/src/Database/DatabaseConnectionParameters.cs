/*
 * Holds one connector's database settings and turns them into open connections and credential
 * checks. Connect builds a provider connection through CreateConnection, opens it, optionally runs
 * the initialization command with the flow user's id filled in, and wraps the result in a Session.
 * Authenticate checks credentials; for the two IFS types it either runs the check in a separate
 * AppDomain through OwnAppDomainExecution or resolves IFS assemblies from configured paths in the
 * current domain. The constructor picks the DatabaseLanguage from the database type and passes it
 * the command timeout.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using MySql.Data.MySqlClient;
using ElbeRix.Flow.Connector.Database.IFS10;
using ElbeRix.Flow.Connector.Database.IFS9;
using Oracle.ManagedDataAccess.Client;
using System.Data.OleDb;
using System.Data.SqlClient;
using IBM.Data.DB2.Core;
using IBM.Data.DB2.iSeries;
using ElbeRix.Flow.Connector.Configuration;
using ElbeRix.Flow.Connector.ExecutorContracts;

namespace ElbeRix.Flow.Connector.Database
{
    public class DatabaseConnectionParameters
    {
        /// <summary>
        /// Characters rejected in the flow user id before it is pasted, in single quotes, into the
        /// initialization command text.
        /// </summary>
        private const string BLOCKED_USER_CHARACTERS = @"""'[]:; |=,+*?<>{}";

        public string ConnectorInstanceName { get; set; }
        public string Instance { get; private set; }
        public bool UseOpenIdLogin { get; set; }
        public string DefaultPassword { get; set; }
        public string DefaultUserId { get; set; }
        public bool RunAsFlowUser { get; set; }
        public bool UsePooling { get; set; }
        public string InitializationCommandText { get; set; }
        public string CleanupCommandText { get; set; }
        public int? CommandTimeout { get; set; }
        public int? ConnectionTimeout { get; set; }

        /// <summary>
        /// True for both IFS variants; Authenticate uses it to choose the assembly-loading path.
        /// </summary>
        internal bool IsIFSDatabase => DatabaseType == DatabaseType.IFS || DatabaseType == DatabaseType.IFS10;

        public DatabaseConnectionParameters(string connectorInstanceName, DatabaseType type, bool useOpenIdLogin, string defaultUserId, string defaultPassword, bool runAsFlowUser,
            string instance, string initializationCommandText, string cleanupCommandText, int? commandTimeout, int? connectionTimeout, bool usePooling)
        {
            ConnectorInstanceName = connectorInstanceName;
            // The language is chosen before DatabaseType is stored, so an unsupported type throws
            // here and no instance is created.
            Language = GetLanguage(type);
            Language.CommandTimeout = commandTimeout;
            DatabaseType = type;
            UseOpenIdLogin = useOpenIdLogin;
            DefaultUserId = defaultUserId;
            DefaultPassword = defaultPassword;
            RunAsFlowUser = runAsFlowUser;
            Instance = instance;
            InitializationCommandText = initializationCommandText;
            CleanupCommandText = cleanupCommandText;
            CommandTimeout = commandTimeout;
            ConnectionTimeout = connectionTimeout;
            UsePooling = usePooling;
        }

        public DatabaseLanguage Language { get; private set; }
        public DatabaseType DatabaseType { get; private set; }

        /// <summary>
        /// Blank user and password fall back to the defaults inside CreateConnection. When
        /// useTransaction is true, the transaction is started on the opened connection and handed
        /// to the Session together with the cleanup text and timeout.
        /// </summary>
        internal Session Connect(string userEmptyOrNull, string passwordEmptyOrNull, string flowUserId, string runAs, string accessToken, bool useTransaction = false)
        {
            // Creating the connection is outside the try block, so argument errors from
            // CreateConnection, such as a missing OpenID token, reach the caller untranslated.
            var connection = CreateConnection(userEmptyOrNull, passwordEmptyOrNull, flowUserId, runAs, accessToken);
            try
            {
                connection.Open();

                // The initialization command runs on the new connection before the Session is
                // built, so it affects every later command in that session.
                if (!string.IsNullOrEmpty(InitializationCommandText))
                {
                    using (var initializationCommand = connection.CreateCommand())
                    {
                        // Before running the Initialization Command, the flowUserId is validated for invalid characters to reduce risk of inject.
                        // Note: An inject attack would be if the variable userID in Init command contains ' OR 1=1 (and at least one ' previously in the string). This would create ~ '%%'' OR 1=1, which is true, and would run ANY command.
                        if (flowUserId.Any(c => BLOCKED_USER_CHARACTERS.Contains(c))) throw new Exception("Illegal character in User ID. Cannot execute the initialization command.");

                        if (CommandTimeout.HasValue)
                            initializationCommand.CommandTimeout = CommandTimeout.Value;

                        // Every occurrence of the bind prefix followed by "userId" is replaced by
                        // the quoted flow user id. For instance, if the prefix were ':', the text
                        // "exec init(:userId)" with user jdoe becomes "exec init('jdoe')".
                        initializationCommand.CommandText = InitializationCommandText.Replace(Language.BindVariablePrefixChar + "userId", "'" + flowUserId + "'");
                        initializationCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                // Failures from opening, the character check or the initialization command are
                // passed to ErrorTranslator with the database type.
                ErrorTranslator.TranslateException(DatabaseType, e);
            }
            // A null transaction is passed when useTransaction is false.
            return new Session(connection, useTransaction ? connection.BeginTransaction() : null, CleanupCommandText, CommandTimeout);
        }

        /// <summary>
        /// Resolves the credentials and the run-as user, builds the connection string, and returns
        /// an unopened connection of the provider class that matches DatabaseType.
        /// </summary>
        private IDbConnection CreateConnection(string user = null, string pwd = null, string flowUserId = null, string runAs = null, string accessToken = null)
        {
            if (UseOpenIdLogin)
            {
                // OpenID login is accepted only for IFS10; with it, run-as settings are cleared
                // and an access token is required.
                if (DatabaseType != DatabaseType.IFS10) throw new ArgumentException("Do Not allow the user to set UseOpenIdLogin on unsupported db types.");
                // This turns RunAsFlowUser off on the instance itself, so the change lasts for
                // later calls and for copies made into DatabaseSettings.
                if (RunAsFlowUser) RunAsFlowUser = false;
                if (!string.IsNullOrWhiteSpace(runAs)) runAs = null;
                if (string.IsNullOrWhiteSpace(accessToken)) throw new ArgumentException("This connector is setup to use OpenID - you must sign in using OpenID to use it.");
            }
            else
            {
                // Without OpenID any token passed in is dropped, so IFS10 gets null.
                accessToken = null;
            }
            // Empty user or password, not only null, falls back to the configured defaults; for
            // example user "" becomes DefaultUserId.
            var databaseUserId = string.IsNullOrEmpty(user) ? DefaultUserId : user;
            var databasePassword = string.IsNullOrEmpty(pwd) ? DefaultPassword : pwd;

            string islUserName = string.Empty;
            // The IFS session name is set only when an initialization or cleanup command exists;
            // it is the flow user id, or a fresh GUID when that id is blank.
            if (!string.IsNullOrWhiteSpace(InitializationCommandText) || !string.IsNullOrWhiteSpace(CleanupCommandText))
            {
                islUserName = string.IsNullOrWhiteSpace(flowUserId) ? Guid.NewGuid().ToString() : flowUserId;
            }

            // With RunAsFlowUser an explicit runAs wins; otherwise the flow user id is used, and a
            // blank one aborts the attempt.
            if (RunAsFlowUser)
            {
                if (string.IsNullOrWhiteSpace(runAs))
                {
                    if (string.IsNullOrWhiteSpace(flowUserId)) throw new ArgumentException("Invalid Flow User ID (flowUserId). Aborting database connection attempt.");
                    runAs = flowUserId;
                }
            }
            // The connection string is built from the resolved credentials; the run-as and session
            // name values reach only the two IFS connections below.
            var connectionString = DatabaseConnectionStringBuilder.CreateConnectionString(DatabaseType, databaseUserId, databasePassword, Instance, UsePooling, ConnectionTimeout);
            switch (DatabaseType)
            {
                case DatabaseType.OracleDatabase:
                    return new OleDbConnection(connectionString);
                case DatabaseType.OracleDatabaseManaged:
                    return new OracleConnection(connectionString);
                case DatabaseType.MicrosoftSqlServer:
                    return new SqlConnection(connectionString);
                case DatabaseType.IBMDB2iSeries:
                    return new iDB2Connection(connectionString);
                case DatabaseType.IBMDB2:
                    return new DB2Connection(connectionString);
                case DatabaseType.MySql:
                    return new MySqlConnection(connectionString);
                // The IFS variants get their connection from the IFS9ADO and IFS10ADO helpers
                // instead of a connection string, and only IFS10 receives the access token.
                case DatabaseType.IFS:
                    return IFS9ADO.GetFndAPConnection(ConnectorInstanceName, databaseUserId, databasePassword, Instance, islUserName, runAs, ConnectionTimeout);
                case DatabaseType.IFS10:
                    return IFS10ADO.GetFndAPConnection(ConnectorInstanceName, databaseUserId, databasePassword, Instance, islUserName, runAs, accessToken, ConnectionTimeout);
            }
            throw new ArgumentException($"Unsupported database type '{DatabaseType.GetType().Name}'");
        }

        /// <summary>
        /// Maps each supported database type to its SQL dialect; MySql uses the generic SQL
        /// language.
        /// </summary>
        private static DatabaseLanguage GetLanguage(DatabaseType type)
        {
            switch (type)
            {
                case DatabaseType.OracleDatabase: return DatabaseLanguage.PLSQL;
                case DatabaseType.OracleDatabaseManaged: return DatabaseLanguage.PLSQL_OracleManaged;
                case DatabaseType.MicrosoftSqlServer: return DatabaseLanguage.TSQL;
                case DatabaseType.IBMDB2iSeries: return DatabaseLanguage.DB2iSeries;
                case DatabaseType.IBMDB2: return DatabaseLanguage.DB2;
                case DatabaseType.MySql: return DatabaseLanguage.SQL;
                case DatabaseType.IFS: return DatabaseLanguage.IFS;
                case DatabaseType.IFS10: return DatabaseLanguage.IFS10;
                default:
                    throw new ArgumentException($"Unsupported database type '{type.GetType().Name}'");
            }
        }

        /// <summary>
        /// If the connection is complete with correct credentials and available, this call will succeed or throw an exception with extra information otherwise.
        /// </summary>
        /// <param name="userName">User Name to connect with</param>
        /// <param name="userPassword">User Name's Password</param>
        public void Authenticate(string userName, string userPassword)
        {
            // IFS types need their own assemblies loaded, either in a separate AppDomain or
            // through a resolve hook; other types authenticate directly.
            if (IsIFSDatabase)
            {
                // A missing configuration (null) is handled the same as one that demands its own
                // AppDomain.
                var ifsConfiguration = IFSConfiguration.LoadFromFile(null);

                if (ifsConfiguration == null || ifsConfiguration.OwnAppDomainRequired)
                {
                    if (DatabaseType == DatabaseType.IFS10)
                        AuthenticateIFS10InOwnAppDomain(userName, userPassword, ifsConfiguration);
                    else
                        AuthenticateIFS9InOwnAppDomain(userName, userPassword, ifsConfiguration);
                }
                else
                {
                    // Holds the delegate that removes the resolve hook; the finally block invokes
                    // it so the hook does not outlive this call.
                    Action cleanupAction = null;
                    try
                    {
                        var assemblyPaths = ifsConfiguration.GetAssemblyPathsFromConfig(DatabaseType == DatabaseType.IFS ? IFSConfiguration.IFSVersion.IFS9 : IFSConfiguration.IFSVersion.IFS10);
                        ResolveEventHandler resolveHandler = null;
                        resolveHandler = (sender, args) =>
                        {
                            cleanupAction = () => AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler;
                            if (!assemblyPaths.ContainsKey(args.Name.Split(',')[0])) return null;
                            return Assembly.LoadFile(assemblyPaths[args.Name.Split(',')[0]] ?? throw new Exception("Failed to locate IFS assembly"));
                        };
                        // The hook is added before InternalAuthenticate so that IFS types loaded
                        // during the check resolve through it.
                        AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
                        cleanupAction = () => AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler;

                        InternalAuthenticate(userName, userPassword);
                    }
                    finally
                    {
                        cleanupAction?.Invoke();
                    }
                }
            }
            else
            {
                InternalAuthenticate(userName, userPassword);
            }
        }

        /// <summary>
        /// Runs the check in the current domain; also called from OwnAppDomainExecution inside a
        /// separate domain.
        /// </summary>
        internal void InternalAuthenticate(string userName, string userPassword)
        {
            // An empty or null password is rejected before any connection is made.
            if (string.IsNullOrEmpty(userPassword)) throw new AuthenticationFailedException();
            try
            {
                // With RunAsFlowUser the checked user is also the user the session runs as.
                var connection = CreateConnection(userName, userPassword, runAs: RunAsFlowUser ? (string.IsNullOrEmpty(userName) ? DefaultUserId : userName) : null);
                // Opening the connection is the credential test; failures are translated in the
                // catch below.
                connection.Open();
                // Languages flagged for extended authentication also run a simple query after
                // opening.
                if (Language.ExtendedAuthentication) ExecuteSimpleQuery(connection);
                connection.Close();
            }
            catch (Exception e)
            {
                ErrorTranslator.TranslateException(DatabaseType, e);
            }
        }

        /// <summary>
        /// Creates an OwnAppDomainExecution inside the IFS9 AppDomain and calls it through the
        /// returned proxy, so the IFS assemblies load in that domain. The settings object is
        /// serializable and is passed as a copy; UseOpenIdLogin and RunAsFlowUser are not set on it
        /// and arrive as false.
        /// </summary>
        private void AuthenticateIFS9InOwnAppDomain(string userName, string userPassword, IFSConfiguration ifsConfiguration)
        {
            var appDomain = ifsConfiguration != null ? AppDomainProvider.GetIFS9Domain(ifsConfiguration.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFS9)) : AppDomainProvider.GetIFS9Domain(null);
            var targetType = typeof(OwnAppDomainExecution);
            var ops = (OwnAppDomainExecution)appDomain.CreateInstanceAndUnwrap(targetType.Assembly.FullName, targetType.FullName ?? throw new InvalidOperationException());

            var parameters = new DatabaseSettings
            {
                ConnectorInstanceName = ConnectorInstanceName,
                DatabaseType = DatabaseType,
                InitializationCommandText = InitializationCommandText,
                CleanupCommandText = CleanupCommandText,
                DefaultPassword = DefaultPassword,
                UsePooling = UsePooling,
                Instance = Instance,
                DefaultUserId = DefaultUserId,
                CommandTimeout = CommandTimeout,
                ConnectionTimeout = ConnectionTimeout
            };

            ops.Authenticate(parameters, userName, userPassword);
        }

        /// <summary>
        /// Same as the IFS9 variant but in the IFS10 AppDomain; the settings copy likewise leaves
        /// UseOpenIdLogin and RunAsFlowUser at false.
        /// </summary>
        private void AuthenticateIFS10InOwnAppDomain(string userName, string userPassword, IFSConfiguration ifsConfiguration)
        {
            var appDomain = ifsConfiguration != null ? AppDomainProvider.GetIFS10Domain(ifsConfiguration.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFS10)) : AppDomainProvider.GetIFS10Domain(null);
            var targetType = typeof(OwnAppDomainExecution);
            var ops = (OwnAppDomainExecution)appDomain.CreateInstanceAndUnwrap(targetType.Assembly.FullName, targetType.FullName ?? throw new InvalidOperationException());

            var parameters = new DatabaseSettings
            {
                ConnectorInstanceName = ConnectorInstanceName,
                DatabaseType = DatabaseType,
                InitializationCommandText = InitializationCommandText,
                CleanupCommandText = CleanupCommandText,
                DefaultPassword = DefaultPassword,
                UsePooling = UsePooling,
                Instance = Instance,
                DefaultUserId = DefaultUserId,
                CommandTimeout = CommandTimeout,
                ConnectionTimeout = ConnectionTimeout
            };

            ops.Authenticate(parameters, userName, userPassword);
        }

        /// <summary>
        /// Runs a fixed query against the dual table and ignores its result; any error propagates
        /// to InternalAuthenticate's catch.
        /// </summary>
        private void ExecuteSimpleQuery(IDbConnection connection)
        {
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = "select sysdate from dual";
                cmd.ExecuteNonQuery();
            }
        }
    }
}
