/*
 * Registers the XML file connector with the flow engine. It needs no credentials, keeps only its
 * instance name and id, and offers no configuration keys. Each task definition element is turned
 * into a CreateXmlFileTask through XmlFileTaskConfig.Parse.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.XmlFileConnector
{
    public class XmlFileConnector : IFlowConnector
    {
        /// <summary>
        /// Task definition child elements must be in this namespace for XmlFileTaskConfig.Parse to
        /// find them.
        /// </summary>
        public static XNamespace Namespace = "http://elberix.se/connector/xmlfile/1.0";

        /// <summary>
        /// The configuration and storage arguments are ignored; only the name and id are kept.
        /// </summary>
        public void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, System.Guid? connectorId)
        {
            this.InstanceName = connectorInstanceName;
            this.ConnectorId = connectorId;
        }

        public bool HasCachableTasks => false;

        public string InstanceName { get; private set; }
        public System.Guid? ConnectorId { get; private set; }

        public bool RequiresAuthentication => false;

        public bool TestCredentials(string user, string password)
        {
            // Any user and password are accepted, in line with RequiresAuthentication being false.
            return true;
        }


        public IFlowConnectorTask ParseTask(XElement element)
        {
            var parsed = XmlFileTaskConfig.Parse(element);
            return new CreateXmlFileTask(parsed);

        }

        /// <summary>
        /// The configuration is returned as given, without filtering.
        /// </summary>
        public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }

        public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration; 
        }

        public Dictionary<string, string> GetClientCredentials()
        {
            return new Dictionary<string, string>();
        }

        public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys
        {
            // Yields nothing, so no configuration keys are offered.
            get { yield break; }
        }
    }
}
