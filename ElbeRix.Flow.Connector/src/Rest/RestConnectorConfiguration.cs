using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Rest
{
    /// <summary>
    /// The stored settings of a REST connector instance, as far as the Studio checks them before a save
    /// (the REST connector itself is not in the code base).
    /// </summary>
    public class RestConnectorConfiguration : ConnectorConfiguration
    {
        [UserConfigurable("restConnectorAuthentication")]
        public RestConnectorAuthenticationConfiguration Authentication { get; set; }

        /// <summary>Null when the settings can be read, otherwise why they cannot.</summary>
        public static string ValidateConfiguration(Dictionary<string, string> configuration)
        {
            try
            {
                return FromDictionary<RestConnectorConfiguration>(configuration).Authentication == null
                    ? "Authentication settings missing"
                    : null;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }

    /// <summary>How a REST connector signs in and which server certificates it accepts.</summary>
    public class RestConnectorAuthenticationConfiguration : ConnectorConfigurationSubSection
    {
        public bool AllowAnyServerCertificate { get; set; }

        public string Username { get; set; }
    }
}
