/*
 * Describes the connector's settings: a URI plus header, body and JWT sub-sections, each shown in
 * the configuration UI with an order number and a label. The three sub-sections are stored as
 * dictionaries and start as empty instances.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.ExternalOAuth2Provider
{
    public class ExternalOAuth2ProviderConfiguration :ConnectorConfiguration
    {
        /// <summary>
        /// Reports that the connector needs no user authentication.
        /// </summary>
        public override bool RequiresAuthentication => false;

        [UserConfigurable("ElbeRix.Flow.Connector.ExternalOAuth2Provider.HeaderConfiguration, ElbeRix.Flow.Connector.ExternalOAuth2Provider", 2, "Header Properties", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Dictionary)]
        public virtual HeaderConfiguration HeaderProperies { get; set; } = new HeaderConfiguration();

        [UserConfigurable("ElbeRix.Flow.Connector.ExternalOAuth2Provider.BodyConfiguration, ElbeRix.Flow.Connector.ExternalOAuth2Provider", 3, "Body Properties", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Dictionary)]
        public BodyConfiguration BodyProperies { get; set; } = new BodyConfiguration();
        
        /// <summary>
        /// The URI takes order 1, ahead of headers (2), body (3) and JWT (4).
        /// </summary>
        [UserConfigurable("uri", 1, "Uri", false)]
        public string Uri { get; set; }

        [UserConfigurable("ElbeRix.Flow.Connector.ExternalOAuth2Provider.JwtConfiguration, ElbeRix.Flow.Connector.ExternalOAuth2Provider", 4, "JWT", false)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Dictionary)]
        public virtual JwtConfiguration Jwt { get; set; } = new JwtConfiguration();
    }
}
