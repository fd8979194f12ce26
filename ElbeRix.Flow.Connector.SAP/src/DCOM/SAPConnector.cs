/*
 * Connects the flow engine to SAP. CreateApiSource turns the raw settings dictionary into an
 * SAPConnectorConfiguration and builds the SAPApiSource. TestCredentials and ParseTask then reuse
 * that source, so CreateApiSource must run before either of them. Exported configuration has its
 * password entries removed.
 */
using ElbeRix.Flow.ApiConnector;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.SAP.DCOM
{
    public class SAPConnector : ApiConnectorBase<SAPConnectorConfiguration>, ISAPConnector
    {
        public XNamespace Namespace { get { return @"http://elberix.se/connector/sap/1.0"; } }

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
        /// Set only by CreateApiSource, and every task parsed afterwards shares this one instance.
        /// </summary>
        SAPApiSource api;
        /// <summary>
        /// Only AuthenticationFailedException maps to false; any other exception from the source
        /// reaches the caller.
        /// </summary>
        public override bool TestCredentials(string userName, string password)
        {
            try
            {
                api.TestCredentials(userName, password);
            }
            catch(AuthenticationFailedException)
            {
                return false;
            }
            return true;
        }

        public override IFlowConnectorTask ParseTask(System.Xml.Linq.XElement element)
        {
            return new SAPConnectorTask(new SAPConnectorTaskConfiguration(element), api);
        }

        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            // Replaces the base class configuration, so RequiresAuthentication reflects the latest
            // settings.
            ConnectorConfiguration = ElbeRix.Flow.Connector.ConnectorConfiguration.FromDictionary<SAPConnectorConfiguration>(configuration);
            this.api = new SAPApiSource(ConnectorConfiguration, Storage);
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
                    LoadNodesOnDemand = true,
                };
            }
        }

        /// <summary>
        /// Changes and returns the caller's own dictionary, removing the runtime and design
        /// password keys; the second key matches the one declared on DesignPassword.
        /// </summary>
        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            configuration.Remove("Password");
            configuration.Remove("DesginPassword");
            return configuration;
        }

        IReadOnlyDictionary<string, string> ISAPConnector.Configuration => Configuration;
    }
}
