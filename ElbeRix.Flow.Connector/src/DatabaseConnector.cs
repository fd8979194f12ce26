/*
 * Turns the connector's key/value settings into one DatabaseConnectionParameters object, builds
 * tasks from task XML, and checks user credentials. Initialize must run first, because ParseTask,
 * TestCredentials, RequiresAuthentication, DatabaseType and ParameterPrefix all read the
 * parameters it stores. Two static maps tie each DatabaseType to a stored identifier and to a
 * display label. ConfigurationKeys offers the labels keyed by identifier, and
 * ReadGlobalConfiguration turns the chosen identifier back into a DatabaseType through
 * GetDatabaseType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.Configuration;
using ElbeRix.Flow.Connector.Database;

namespace ElbeRix.Flow.Connector
{
	/// <summary>
	/// This class is the Database connector.
	/// </summary>
	public class DatabaseConnector : IFlowConnector
	{
		/// <summary>
		/// Holds the parameters for the database connection.
		/// </summary>
		private DatabaseConnectionParameters databaseConnectionParameters;

		/// <summary>
		/// Gets the namespace for this connector.
		/// </summary>
		public System.Xml.Linq.XNamespace Namespace
		{
			// The string converts implicitly to an XNamespace, and ParseTask hands this value to
			// every task it builds.
			get { return "http://elberix.se/connector/database/1.0"; }
		}

		/// <summary>
		/// These are the identifiers written to and read from the "serverType" setting. If a stored
		/// identifier is no longer listed here, GetDatabaseType throws, unless it matches one of
		/// the extra aliases that method accepts.
		/// </summary>
		private static readonly Dictionary<DatabaseType, String> _databaseTypeStrings = new Dictionary<DatabaseType, string> {
			{DatabaseType.OracleDatabase, "OracleDatabaseOleDb"},
			{DatabaseType.OracleDatabaseManaged, "OracleDatabaseManaged"},
			{DatabaseType.MicrosoftSqlServer, "MicrosoftSqlServer"},
			{DatabaseType.IBMDB2iSeries, "IBMDB2i"},
			{DatabaseType.IBMDB2, "IBMDB2"},
			{DatabaseType.MySql, "MySql"},
			{DatabaseType.IFS, "IFSApplications"},
			{DatabaseType.IFS10, "IFSApplications10"},
		};

		/// <summary>
		/// The key set of this map decides which types AvailableDatabaseTypes offers. Each key must
		/// also appear in _databaseTypeStrings, or that method's lookup throws
		/// KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<DatabaseType, String> DatabaseTypeLiterals = new Dictionary<DatabaseType, string> {
			{DatabaseType.OracleDatabaseManaged, "Oracle (10.2 or higher)"},
			{DatabaseType.OracleDatabase, "Oracle (older versions)"},
			{DatabaseType.MicrosoftSqlServer, "Microsoft SQL Server"},
			{DatabaseType.IBMDB2iSeries, "IBM DB2 iSeries"},
			{DatabaseType.IBMDB2, "IBM DB2"},
			{DatabaseType.MySql, "MySQL Server"},
			{DatabaseType.IFS, "IFS Applications 9"},
			{DatabaseType.IFS10, "IFS Applications 10"},
		};

		/// <summary>
		/// Initializes the Database Connector with a specified configuration.
		/// </summary>
		/// <param name="configuration">The Flow system configuration.</param>
		/// <param name="storage">The private storage for this connector.</param>
        public void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId)
		{
            // If the settings are invalid, ReadGlobalConfiguration throws here, before
            // InstanceName and ConnectorId are set.
            databaseConnectionParameters = ReadGlobalConfiguration(connectorInstanceName, configuration);
            this.InstanceName = connectorInstanceName;
            this.ConnectorId = connectorId;
		}

		/// <summary>
		/// Gets or sets the name of this connector instance.
		/// </summary>
		public string InstanceName { get; private set; }

		/// <summary>
		/// Gets or sets the connector id of this connector instance.
		/// </summary>
		public Guid? ConnectorId { get; private set; }

		/// <summary>
		/// Gets a value indicating if the connector contains tasks that can be cached.
		/// </summary>
		public bool HasCachableTasks => true;

		/// <summary>
		/// Gets a value indicating if the connector requires authentication.
		/// </summary>
		public bool RequiresAuthentication => String.IsNullOrEmpty(databaseConnectionParameters.DefaultUserId);

		/// <summary>
		/// Tests which usernames and passwords are accepted by the connector.
		/// </summary>
		/// <param name="userName">The user name to test.</param>
		/// <param name="password">The password to test.</param>
		/// <returns>True if the username and password is accepted, otherwise false.</returns>
		public bool TestCredentials(string userName, string password)
		{
			try
			{
				// Only AuthenticationFailedException counts as a rejection; any other exception
				// propagates to the caller instead of producing false.
				databaseConnectionParameters.Authenticate(userName, password);
			}
			catch (AuthenticationFailedException)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Parses a connector task from the task XML.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns></returns>
		public IFlowConnectorTask ParseTask(System.Xml.Linq.XElement element)
		{
			// Every task shares this connector's single parameters object rather than receiving
			// its own copy.
			return new DatabaseConnectorTask(element, this.databaseConnectionParameters, this.Namespace);
		}

		/// <summary>
		/// Returns the keys (global settings) that this connector uses.
		/// </summary>
		public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys
		{
			get
			{
                // The database type key is built on first use and then cached, so it always comes
                // first in the list.
                yield return AvailableDatabaseTypes();

				yield return new ConnectorConfigurationKey("instance", "Database Server");
				yield return new ConnectorConfigurationKey("useOpenIdLogin", "Use OpenID Login", ConnectorConfigurationKey.YesNoEnumeration, true);
				yield return new ConnectorConfigurationKey("userName", "Global User ID", default_value: true);
				yield return new ConnectorConfigurationKey("password", "Global Password", ConnectorConfigurationKey.DataType.Password, default_value:true);
				yield return new ConnectorConfigurationKey("runAsFlowUser", "Run as Flow User", ConnectorConfigurationKey.YesNoEnumeration, true);

				yield return new ConnectorConfigurationKey("initializationCommand", "Initialization Command", default_value:true);
				yield return new ConnectorConfigurationKey("cleanupCommand", "Cleanup Command", default_value:true);
				yield return new ConnectorConfigurationKey("commandTimeout", "Command Timeout", default_value:true);
				yield return new ConnectorConfigurationKey("connectionTimeout", "Connection Timeout", default_value:true);
				// When pooling is absent or blank, ReadGlobalConfiguration treats it as enabled.
				yield return new ConnectorConfigurationKey("pooling", "Connection Pooling", ConnectorConfigurationKey.YesNoEnumeration, true);
			}
		}

		static private ConnectorConfigurationKey _cachedKey = null; // cache to make sure we only attempt to read the IFS configuration once
		private static ConnectorConfigurationKey AvailableDatabaseTypes()
        {
            // Once built, the option list stays fixed for the life of the process, including any
            // IFS entries that were removed.
            if (_cachedKey != null)
            {
                return _cachedKey;
            }

            // The option list maps each stored identifier to its label, for example
            // "IFSApplications10" to "IFS Applications 10".
            var dbTypes = DatabaseTypeLiterals.Keys
                .ToDictionary(key => _databaseTypeStrings[key],
                              key => DatabaseTypeLiterals[key]);

            try {
                var iFSConfiguration = IFSConfiguration.LoadFromFile(null);

                // A null configuration keeps both IFS options; an entry is removed only when its
                // section explicitly reports that it is disabled.
                if (iFSConfiguration != null && !iFSConfiguration.IFS9Configuration.Enabled) {
                    dbTypes.Remove(_databaseTypeStrings[DatabaseType.IFS]);
                }

                if (iFSConfiguration != null && !iFSConfiguration.IFS10Configuration.Enabled) {
                    dbTypes.Remove(_databaseTypeStrings[DatabaseType.IFS10]);
                }
            } catch(Exception) {
                // fail silently
            }
            

			// The assignment caches the key and returns it in the same step.
			return _cachedKey = new ConnectorConfigurationKey("serverType", "Database Type", dbTypes);
        }

		private static DatabaseConnectionParameters ReadGlobalConfiguration(string connectorInstanceName, IReadOnlyDictionary<string, string> configuration)
		{
			// Each setting that never appears in the configuration keeps the default declared
			// here.
			string serverType = String.Empty;
			string useOpenIdLogin = String.Empty;
			string userName = String.Empty;
			string password = String.Empty;
			string runAsFlowUser = String.Empty;

			string instance = String.Empty;
			string initializationCommand = String.Empty;
			string cleanupCommand = String.Empty;
			int? commandTimeout = null;
			int? connectionTimeout = null;
			string pooling = String.Empty;

			// Most keys match regardless of case, but "runAsFlowUser" and "pooling" must match
			// exactly, so a key like "Pooling" is ignored. If two keys differ only in case, the
			// one enumerated last wins.
			foreach (var key in configuration.Keys)
			{
				var value = configuration[key];

				if (String.Equals(key, "serverType", StringComparison.OrdinalIgnoreCase))
					serverType = value;
				else if (String.Equals(key, "useOpenIdLogin", StringComparison.OrdinalIgnoreCase))
					useOpenIdLogin = value;
				else if (String.Equals(key, "userName", StringComparison.OrdinalIgnoreCase))
					userName = value;
				else if (String.Equals(key, "password", StringComparison.OrdinalIgnoreCase))
					password = value;
				else if (String.Equals(key, "runAsFlowUser", StringComparison.Ordinal))
					runAsFlowUser = value;
				else if (String.Equals(key, "instance", StringComparison.OrdinalIgnoreCase))
					instance = value;
				else if (String.Equals(key, "initializationCommand", StringComparison.OrdinalIgnoreCase))
					initializationCommand = value;
				else if (String.Equals(key, "cleanupCommand", StringComparison.OrdinalIgnoreCase))
					cleanupCommand = value;
				else if (String.Equals(key, "commandTimeout", StringComparison.OrdinalIgnoreCase))
				{

					int parsed;
					
					// A value that doesn't parse leaves the timeout null, and a negative value is
					// clamped, so "-5" becomes 0 while "30" stays 30.
					if(int.TryParse(value, out parsed))
					{
						commandTimeout = Math.Max(0, parsed);
					}

				}
				else if (String.Equals(key, "connectionTimeout", StringComparison.OrdinalIgnoreCase))
				{
					int parsed;

					if(int.TryParse(value, out parsed))
					{
						connectionTimeout = Math.Max(0, parsed);
					}

				}
				else if (String.Equals(key, "pooling", StringComparison.Ordinal))
					pooling = value;
			}

			// Only the instance is checked here; a blank or unknown serverType fails later, in
			// GetDatabaseType.
			if (String.IsNullOrWhiteSpace(instance))
			{
				throw new ConnectorConfigurationException("The configuration requires an 'instance' setting");
			}

			// A blank useOpenIdLogin or runAsFlowUser becomes false, while a blank pooling becomes
			// true. Commands are trimmed, or set to null when blank, so "  SET X " becomes "SET
			// X".
			return new DatabaseConnectionParameters(
				connectorInstanceName,
				GetDatabaseType(serverType),
				!string.IsNullOrWhiteSpace(useOpenIdLogin) && ConnectorConfigurationKey.YesNoEnumerationKeyToBool(useOpenIdLogin),
				userName,
				password,
				!string.IsNullOrWhiteSpace(runAsFlowUser) && ConnectorConfigurationKey.YesNoEnumerationKeyToBool(runAsFlowUser),
				instance,
				string.IsNullOrWhiteSpace(initializationCommand) ? null : initializationCommand.Trim(),
				string.IsNullOrWhiteSpace(cleanupCommand) ? null : cleanupCommand.Trim(),
				commandTimeout,
				connectionTimeout,
				string.IsNullOrWhiteSpace(pooling) || ConnectorConfigurationKey.YesNoEnumerationKeyToBool(pooling)
				);
		}

		private static DatabaseType GetDatabaseType(string typeName)
		{
			// All comparisons here are exact and case-sensitive. This first check matches only
			// "OracleDatabaseOleDb".
			if (typeName == _databaseTypeStrings[DatabaseType.OracleDatabase])
			{
				return DatabaseType.OracleDatabase;
			}
			// The bare alias "OracleDatabase" selects the managed driver, not the OleDb type whose
			// enum name it matches.
			if (new[] { _databaseTypeStrings[DatabaseType.OracleDatabaseManaged], "OracleDatabase" }.Contains(typeName))
			{
				return DatabaseType.OracleDatabaseManaged;
			}
			else if (typeName == _databaseTypeStrings[DatabaseType.MicrosoftSqlServer])
			{
				return DatabaseType.MicrosoftSqlServer;
			}
			else if (typeName == _databaseTypeStrings[DatabaseType.IBMDB2iSeries])
			{
				return DatabaseType.IBMDB2iSeries;
			}
			else if (typeName == _databaseTypeStrings[DatabaseType.IBMDB2])
			{
				return DatabaseType.IBMDB2;
			}
			else if (typeName == _databaseTypeStrings[DatabaseType.MySql])
			{
				return DatabaseType.MySql;
			}
			else if (typeName == _databaseTypeStrings[DatabaseType.IFS] || typeName == $"{_databaseTypeStrings[DatabaseType.IFS]}{9}")
			{
				// This branch is reached for "IFSApplications" and also for "IFSApplications9",
				// which the interpolated 9 produces.
				return DatabaseType.IFS;
			}
			else if (typeName == _databaseTypeStrings[DatabaseType.IFS10])
			{
				return DatabaseType.IFS10;
			}
			else
			{
				// Any other value, including an empty string, throws a plain Exception, which
				// makes Initialize fail.
				throw new Exception($"Unknown database type name '{typeName}'");
			}
		}

		/// <summary>
		/// Provides a way to change the configuration keys when exporting a task.
		/// </summary>
		public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
		{
			// This changes the caller's dictionary in place and returns the same instance;
			// removing a key that isn't present does nothing.
			configuration.Remove("password");
			return configuration;
		}

		public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
		{
			// The check is optional, since Remove on a missing key simply returns false.
			if (configuration.ContainsKey("client_secret"))
			{
				configuration.Remove("client_secret");
			}
			return configuration;
		}

		public Dictionary<string, string> GetClientCredentials()
		{
			// Each call returns a new, empty dictionary.
			return new Dictionary<string, string>();
		}

		/// <summary>
		/// Both this and ParameterPrefix read the parameters stored by Initialize, so calling
		/// either one earlier throws NullReferenceException.
		/// </summary>
		public DatabaseType DatabaseType { get { return this.databaseConnectionParameters.DatabaseType; } }

		/// <summary>
		/// The prefix character comes from the language object held on the connection parameters.
		/// </summary>
		public char ParameterPrefix { get { return this.databaseConnectionParameters.Language.BindVariablePrefixChar; } }
	}
}
