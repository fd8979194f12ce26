/*
 * Holds user-entered body key/value pairs for the connector, edited in a custom editor and
 * starting as an empty dictionary.
 */
using ElbeRix.Flow.Connector.ExternalOAuth2Provider.Html;
using System.Collections.Generic;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider
{
    public class BodyConfiguration : ConnectorConfigurationSubSection
    {
        [DisplayName("")]
        [CustomEditor(typeof(BodyPropertiesEditor), "", "Values")]

        public Dictionary<string, string> BodyProperties { get; set; } = new Dictionary<string, string>();
    }
}
