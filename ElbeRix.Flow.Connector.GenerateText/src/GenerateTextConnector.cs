/*
 * Registers the text-generation connector with the flow engine. Initialize only records the
 * instance name and connector id, and ParseTask turns each task XML element into a
 * GenerateTextTask by way of GenerateTextTaskConfig.Parse. The connector keeps no credentials or
 * configuration of its own, so it reports that no authentication is required and its export
 * methods hand dictionaries back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Sockets;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Connector.GenerateText
{
    public class GenerateTextConnector : IFlowConnector
    {
	    /// <summary>
	    /// XML namespace that the target and data child elements of a task must use for
	    /// GenerateTextTaskConfig.Parse to find them.
	    /// </summary>
	    public static XNamespace Namespace => "http://elberix.se/connector/generatetext/1.0";

        /// <summary>
        /// The configuration dictionary and the private storage are ignored; only the name and the
        /// id are kept.
        /// </summary>
        public void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId)
        {
	        InstanceName = connectorInstanceName;
			ConnectorId = connectorId; 
        }

        public bool HasCachableTasks => false;

        public Guid? ConnectorId { get; private set; }

        public bool RequiresAuthentication => false;
        
        /// <summary>
        /// Any user and password, including null, are accepted.
        /// </summary>
        public bool TestCredentials(string user, string password)
        {
            return true;
        }

        public IFlowConnectorTask ParseTask(XElement element)
        {
            return new GenerateTextTask(GenerateTextTaskConfig.Parse(element));
        }

        public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys => ConnectorConfiguration.GetConfigurationKeys<EmptyConnectorConfiguration>();
		public string InstanceName { get; private set; }
		public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        /// <summary>
        /// Returns a new empty dictionary on each call, so callers get no shared instance.
        /// </summary>
        public Dictionary<string, string> GetClientCredentials()
        {
            return new Dictionary<string, string>();
        }
    }
}
