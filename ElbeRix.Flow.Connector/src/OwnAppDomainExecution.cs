/*
 * Runs database work inside a separate AppDomain: the object is created there and reached through
 * a proxy, since it derives from MarshalByRefObject. Execute rebuilds the connection parameters
 * from serialized settings, deserializes the input trinkets from JSON, runs a
 * DatabaseConnectorTask and returns its result as JSON; Authenticate rebuilds the parameters and
 * checks credentials.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Flow.Connector.ExecutorContracts;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Connector
{
    [Serializable]
    internal class OwnAppDomainExecution : MarshalByRefObject
    {
        /// <summary>
        /// Key under which the task result is placed in the returned trinket dictionary.
        /// </summary>
        public const string ResultColumn = "result";
        /// <summary>
        /// Set on each Execute or Authenticate call, so the last call's settings replace any
        /// earlier ones.
        /// </summary>
        DatabaseConnectionParameters config;

        public OwnAppDomainExecution()
        {
        }

        /// <summary>
        /// Blocks on the async work so the method can be called synchronously across the domain
        /// boundary.
        /// </summary>
        public string Execute(
            string command,
            string connectorNamespace,
            DatabaseSettings settings,
            string serializedTrinketDictionary,
#pragma warning disable S1172 // Unused method parameters should be removed
            string username, string password,
#pragma warning restore S1172 // Unused method parameters should be removed
            ITreasurer treasurer) =>
            InternalExecute(command, connectorNamespace, settings, serializedTrinketDictionary, username, password, treasurer).GetAwaiter().GetResult();

        private async System.Threading.Tasks.Task<string> InternalExecute(
            string command,
            string connectorNamespace,
            DatabaseSettings settings,
            string serializedTrinketDictionary,
            string username, string password,
            ITreasurer treasurer)
        {
            config = settings.ToDatabaseConnectionParameters();
            // The same serializer reads the input and writes the output, so both use the
            // treasurer-aware converter.
            var jsonSerializer = new JsonTrinketSerializer(new JsonTrinketEngineConverter(treasurer));
            var trinketDictionary = jsonSerializer.Deserialize<TrinketDictionary>(serializedTrinketDictionary);
            var task = new DatabaseConnectorTask(XElement.Parse(command), config, connectorNamespace);
            // Table results are kept in memory.
            ITableTrinketFactory tableTrinketFactory = TableTrinketFactory.StoreInMemoryFactory();
            // The task receives the inputs as a read-only dictionary along with the credentials
            // passed in.
            var result = await task.InternalExecute(await trinketDictionary.ToReadOnlyDictionary(), username, password, treasurer, tableTrinketFactory);
            var results = new TrinketDictionary(ResultColumn, result);
            var sb = new StringBuilder();
            using (var writer = new StringWriter(sb))
                jsonSerializer.Serialize(results, writer);
            return sb.ToString();
        }
        /// <summary>
        /// Uses all settings fields, including UseOpenIdLogin and RunAsFlowUser, then runs the
        /// in-domain credential check.
        /// </summary>
        public void Authenticate(DatabaseSettings settings, string userName, string password)
        {
            config = new DatabaseConnectionParameters(
                settings.ConnectorInstanceName, settings.DatabaseType, settings.UseOpenIdLogin, settings.DefaultUserId, settings.DefaultPassword, settings.RunAsFlowUser,
                settings.Instance, settings.InitializationCommandText, settings.CleanupCommandText, settings.CommandTimeout, settings.ConnectionTimeout, settings.UsePooling);
            config.InternalAuthenticate(userName, password);
        }
    }
}
