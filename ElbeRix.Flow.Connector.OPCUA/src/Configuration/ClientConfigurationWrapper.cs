/*
 * Exposes three settings of an OPC UA ClientConfiguration as display-named grid properties, each
 * reading and writing the wrapped object directly with no validation; a null configuration is
 * replaced by a new default one, so the properties never dereference null.
 */
using System.ComponentModel;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class ClientConfigurationWrapper
    {
        private readonly ClientConfiguration clientConfiguration;

        public ClientConfigurationWrapper(ClientConfiguration clientConfiguration)
        {
            this.clientConfiguration = clientConfiguration??new ClientConfiguration();
        }

        [DisplayName("Default session timeout")]
        public int DefaultSessionTimeout { get => clientConfiguration.DefaultSessionTimeout; set => clientConfiguration.DefaultSessionTimeout = value; }
        [DisplayName("Endpoint cache file path")]
        public string EndpointCacheFilePath { get => clientConfiguration.EndpointCacheFilePath; set => clientConfiguration.EndpointCacheFilePath = value; }

        [DisplayName("Minimum subscription lifetime")]
        public int MinSubscriptionLifetime { get => clientConfiguration.MinSubscriptionLifetime; set => clientConfiguration.MinSubscriptionLifetime  = value; }
    }
}
