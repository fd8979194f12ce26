/*
 * A connector kind that can be configured: its configuration keys, license state and error
 * message, optionally tied to a connector service.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorSpecies
    {
        public List<SharedConnectorConfigurationKey> ConfigurationKeys { get; set; }
        public Guid? ConnectorService { get; set; }
        public string DisplayName { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsConnectorService { get; set; }
        public bool IsLicensed { get; set; }
        public string Species { get; set; }
    }
}
