/*
 * Holds the server's answer to a registration. It says whether the registration succeeded and
 * gives the server's name, version and public key, legacy connector configurations, and the
 * endpoint addresses the service uses afterwards. Design, execution, metadata and miscellaneous
 * calls each get a request and a response endpoint. Configuration updates get three endpoints, and
 * unregistering gets one.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    public class ServiceRegistrationResponseMessage : MessageBase
    {
        public string ConfigurationUpdateEndpoint { get; set; }
        public string ConfigurationUpdateRequestEndpoint { get; set; }
        public string ConfigurationUpdateResponseEndpoint { get; set; }
        public string DesignRequestEndpoint { get; set; }
        public string DesignResponseEndpoint { get; set; }
        public string ExecutionRequestEndpoint { get; set; }
        public string ExecutionResponseEndpoint { get; set; }
        public LegacyConnectorConfiguration[] LegacyConnectorConfigurations { get; set; }
        public string MetadataRequestEndpoint { get; set; }
        public string MetadataResponseEndpoint { get; set; }
        public string MiscellaneousRequestEndpoint { get; set; }
        public string MiscellaneousResponseEndpoint { get; set; }
        public bool RegistrationSuccessful { get; set; }
        public string ServerName { get; set; }
        public string ServerPublicKey { get; set; }
        public string ServerVersion { get; set; }
        public string UnregisterEndpoint { get; set; }
    }
}
