/*
 * Ties the M3 connector into the API connector framework. It builds its configuration from a
 * key/value dictionary and hands that configuration to credential checks and to every task it
 * parses from XML. It also strips password entries from configuration before JSON export.
 */
using System.Collections.Concurrent;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector;
using System.Collections.Generic;
using ElbeRix.Flow.Connector.M3.Interface;
using ElbeRix.Framework.DotNet.Extensions;
using static ElbeRix.Flow.Connector.ConnectorConfiguration;
using ElbeRix.Flow.Connector.ConfigurationSubSection;

namespace ElbeRix.Flow.Connector.M3
{
    public class M3Connector : ApiConnectorBase<M3ConnectorConfiguration>
    {
        public override bool TestCredentials(string user, string password)
        {
            // Delegates to the current configuration, which opens a test connection and reports
            // any failure as false.
            return ConnectorConfiguration.TestCredentials(user,password);
        }

        public override IFlowConnectorTask ParseTask(XElement element)
        {
            // Each task is bound to whichever configuration object is current when it is parsed.
            return new M3ConnectorTask(element, ConnectorConfiguration);
        }

        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            // Replacing the connector's configuration is a side effect of this call; the returned
            // source itself carries no settings.
            ConnectorConfiguration =
                FromDictionary<M3ConnectorConfiguration>(configuration);
            return new M3ApiSource();
        }

        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            // Mutates and returns the caller's dictionary. The two removed keys match the password
            // tags of M3ConnectorConfiguration, while both usernames are kept; absent keys are
            // skipped.
            if (configuration.ContainsKey("password"))
            {
                configuration.Remove("password");
            }

            if (configuration.ContainsKey("designTimePassword"))
            {
                configuration.Remove("designTimePassword");
            }

            return configuration;
        }

        public override bool SupportsOutputConfiguration { get { return true; } }

    }


}
