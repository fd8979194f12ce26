/*
 * Registers a connector service with the server. It sends the service's id, names, description,
 * species, machine and version, the endpoints for its configuration, design, execution, metadata
 * and miscellaneous calls, and an IPC named pipe name. It also sends an API key and its header
 * name, its public key, capability flags, and the configuration keys its connectors use.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    public class ServiceRegistrationRequestMessage : MessageBase
    {
        public Guid Id { get; set; }
        public bool CanTestCredentials { get; set; }
        public string ApiKey { get; set; }
        public string ApiKeyHeader { get; set; }
        public string ConfigurationEndpoint { get; set; }
        public string Description { get; set; }
        public string DesignEndpoint { get; set; }
        public string DisplayName { get; set; }
        public string ExecutionEndpoint { get; set; }
        public string IPCNamedPipe { get; set; }
        public string MachineName { get; set; }
        public string MetadataEndpoint { get; set; }
        public string MiscellaneousEndpoint { get; set; }
        public bool PreferHttpApi { get; set; }
        public string PublicKey { get; set; }
        public string Species { get; set; }
        public bool SupportsDesignChannel { get; set; }
        public bool SupportsOutOfProcessManagement { get; set; }
        public string Version { get; set; }
        public List<ConfigurationKey> ConfigurationKeys { get; set; }
    }
}
