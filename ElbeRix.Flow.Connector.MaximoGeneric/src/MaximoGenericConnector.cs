/*
 * Adapts Maximo SOAP services to the flow engine's connector interface. Initialize must run first,
 * because it parses the configuration dictionary into ConnectorConfig, which ParseTask,
 * TestCredentials and RequiresAuthentication all read. ParseTask hands each task XML element,
 * together with that shared config, to a new MaximoGenericTask. TestCredentials builds a temporary
 * wrapper that keeps the stored server and protocol settings but uses the supplied credentials.
 * The export methods remove secret keys from configuration dictionaries before JSON export.
 */
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.WsRuntime;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
 
namespace ElbeRix.Flow.Connector.MaximoGeneric
{
    /// <summary>
    /// Flow connector for Maximo web services.
    /// </summary>
    public class MaximoGenericConnector : IFlowConnector
    {
        public MaximoGenericConnectorConfig ConnectorConfig { get; private set; }

        public void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId)
        {
            // Turns the flat string dictionary into typed settings; the enum-valued settings on
            // the result fall back to defaults when their strings do not parse.
            ConnectorConfig = ConnectorConfiguration.FromDictionary<MaximoGenericConnectorConfig>(configuration);
            InstanceName = connectorInstanceName;
            ConnectorId = connectorId;
        }

        public bool HasCachableTasks => false;

        public string InstanceName { get; private set; }

        public Guid? ConnectorId { get; private set; }

        /// <summary>
        /// True only when no Maximo user is configured. Execute uses the user name and password it
        /// is given, and falls back to the configured ones only when those are empty.
        /// </summary>
        public bool RequiresAuthentication => string.IsNullOrEmpty(ConnectorConfig.MaximoUser);

        /// <summary>
        /// Checks if the user intended to checkin the task can authenticate itself with the system.
        /// </summary>
        /// <param name="user">user name</param>
        /// <param name="password">password</param>
        /// <returns>True if the list of services could be loaded with the given credentials.</returns>
        public bool TestCredentials(string user, string password)
        {
            // Copies every stored setting except the credentials, which come from the arguments.
            // The enum properties are written back as strings, so the copy holds normalized
            // values: for example, an unparseable AuthenticationTypeStr becomes "Basic".
            var tempMaximoWrapper = new MaximoGenericWrapper(new MaximoGenericConnectorConfig
            {
                ServerName = ConnectorConfig.ServerName,
                MaximoUser = user,
                MaximoPwd = password,
                AuthenticationTypeStr = ConnectorConfig.AuthenticationType.ToString(),
                AuthHeaderTypeStr = ConnectorConfig.AuthHeaderType.ToString(),
                SoapVersionStr = ConnectorConfig.SoapVersion.ToString(),
                ProtocolTypeStr = ConnectorConfig.ProtocolType.ToString(),
                LoggingConfiguration = new MaximoGenericConnectorLoggingConfiguration
                {
                    LogRequests = ConnectorConfig.LoggingConfiguration.LogRequests,
                    LogResponses = ConnectorConfig.LoggingConfiguration.LogResponses,
                    LogFilePath = ConnectorConfig.LoggingConfiguration.LogFilePath
                }
            });

            // Yields false instead of throwing when the registry query fails, and also when it
            // returns no service names.
            return tempMaximoWrapper.TestCredentials();
        }

        /// <summary>
        /// Parse XElement into connector task
        /// </summary>
        /// <param name="element">Element that contain task for parsing</param>
        /// <returns>New Class that implement IFlowConnectorTask</returns>
        public IFlowConnectorTask ParseTask(XElement element)
        {
            // ConnectorConfig is set only by Initialize, so a connector that was never initialized
            // cannot build tasks.
            if (ConnectorConfig == null)
                throw new NotSupportedException("Object not initialized");

            return new MaximoGenericTask(element, ConnectorConfig);
        }

        public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys => ConnectorConfiguration.GetConfigurationKeys<MaximoGenericConnectorConfig>();

        public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Changes and returns the caller's dictionary. The key matches the password tag in
            // MaximoGenericConnectorConfig, and Remove does nothing when the key is absent.
            configuration.Remove("password");
            return configuration;
        }

        public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // The caller's dictionary is changed in place, and the same instance is returned.
            if(configuration.ContainsKey("client_secret"))
            {
                configuration.Remove("client_secret");
            }
            return configuration;
        }

        public Dictionary<string, string> GetClientCredentials()
        {
            // No client credentials are exposed; an empty dictionary is returned rather than null.
            return new Dictionary<string, string>();
        }
    }
}
