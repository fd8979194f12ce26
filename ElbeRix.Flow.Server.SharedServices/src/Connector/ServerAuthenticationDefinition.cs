/*
 * Holds the server-side authentication values that ServerParse copies from a connector's
 * definition dictionary: type, client id, token URL, grant type and secret.
 */
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.SharedServices.Connector
{
    public class ServerAuthenticationDefinition
    {
        public SharedClientAuthDefinitionType DefinitionType { get; set; }

        public string ClientId { get; set; }

        public string TokenUrl { get; set; }

        public string GrantType { get; set; }

        public string Secret { get; set; }
    }
}
