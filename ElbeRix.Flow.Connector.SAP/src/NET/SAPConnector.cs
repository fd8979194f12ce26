/*
 * Connector entry point: it builds the typed configuration and one API source from a settings
 * dictionary, then hands that same source to credential checks and parsed tasks. CreateApiSource
 * has to run before TestCredentials or ParseTask, because both use the api field it sets.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector.SAP.Metadata;
using ElbeRix.Flow.Connector.SAP.NET;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.SAP.NET
{
    public class SAPConnector : ApiConnectorBase<SAPConnectorConfiguration>, ISAPConnector
    {
        private SAPApiSource api;

        public XNamespace Namespace { get { return "http://elberix.se/connector/sap/2.0"; } }

        public SAPConnector()
        {
        }

        public override bool RequiresAuthentication
        {
            get
            {
                return ConnectorConfiguration.RequiresAuthentication;
            }
        }

        /// <summary>
        /// Returns false only for AuthenticationFailedException; any other exception propagates to
        /// the caller.
        /// </summary>
        public override bool TestCredentials(string userName, string password)
        {
            try
            {
                api.TestCredentials(userName, password);
            }
            catch (AuthenticationFailedException)
            {
                return false;
            }

            return true;
        }

        public override IFlowConnectorTask ParseTask(XElement element)
        {
            return new SAPConnectorTask(new SAPConnectorTaskConfiguration(element), api);
        }

        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            // This also replaces ConnectorConfiguration, so RequiresAuthentication reflects the
            // most recent dictionary.
            ConnectorConfiguration = ElbeRix.Flow.Connector.ConnectorConfiguration.FromDictionary<SAPConnectorConfiguration>(configuration);
            api = new SAPApiSource(ConnectorConfiguration, Storage);
            return api;
        }

        public override MethodSelectionUserInterfaceSettings MethodSelectionUISettings
        {
            get
            {
                return new MethodSelectionUserInterfaceSettings()
                {
                    ShowFilterPanel = true,
                    AsyncExpanding = true,
                    LoadNodesOnDemand = true
                } ;
            }
        }

        /// <summary>
        /// Removes both password keys before export. The dictionary passed in is changed in place
        /// and then returned.
        /// </summary>
        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            configuration.Remove("Password");
            configuration.Remove("DesginPassword");
            return configuration;
        }

        IReadOnlyDictionary<string, string> ISAPConnector.Configuration { get => base.Configuration; }
    }
}
