/*
 * Server record of a connector service: identity, description, machine and version, last contact
 * time, the endpoints and named pipe it is reached by, API key settings, key material and
 * capability flags. Only a small part leaves this type through ToShared.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerConnectorService
    {
        public DateTime LastContact { get; set; }
        public bool CanTestCredentials { get; set; }
        public string Description { get; set; }
        public string MachineName { get; set; }
        public bool SupportsOutOfProcessManagement { get; set; }
        public string Version { get; set; }
        public string ApiKey { get; set; }
        public string ApiKeyHeader { get; set; }
        public string ConfigurationEndpoint { get; set; }
        public string DesignEndpoint { get; set; }
        public string DisplayName { get; set; }
        public string ExecutionEndpoint { get; set; }
        public string IPCNamedPipe { get; set; }
        public Guid Id { get; set; }
        public bool IsLocalService { get; set; }
        public string MetadataEndpoint { get; set; }
        public string MiscellaneousEndpoint { get; set; }
        public bool PreferHttpApi { get; set; }
        public string PrivateKey { get; set; }
        public string PublicKey { get; set; }
        public string ServicePublicKey { get; set; }
        public string Species { get; set; }
        public bool SupportsDesignChannel { get; set; }
        /// <summary>
        /// Copies just seven fields; endpoints, the API key and header, the private, public and
        /// service public keys, the pipe name, species and the remaining flags are not part of the
        /// shared result.
        /// </summary>
        public SharedConnectorService ToShared() =>
            new SharedConnectorService
            {
                Id = Id, DisplayName = DisplayName, Description = Description, MachineName = MachineName, Version = Version,
                LastContact = LastContact, CanTestCredentials = CanTestCredentials
            };
    }
}
