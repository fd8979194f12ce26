/*
 * Holds header key/value pairs, edited in a custom editor; unlike the body dictionary, this
 * property has no initializer and starts null.
 */
using ElbeRix.Flow.Connector.ExternalOAuth2Provider.Html;
using System.Collections.Generic;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider
{
    public class HeaderConfiguration : ConnectorConfigurationSubSection
    {
        [DisplayName("")]
        [CustomEditor(typeof(HeaderPropertiesEditor), "", "Values")]
        public virtual Dictionary<string, string> HeaderProperties { get; set; }
    }
}
