/*
 * Asks the receiver to apply one configuration change, with who made it and the configuration
 * itself.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Configuration
{
    public class ConfigurationSynchronizationRequestMessage : MessageBase
    {
        public ConfigurationChange Change { get; set; }
        public string ChangedBy { get; set; }
        public RawConfiguration RawConfiguration { get; set; }
    }
}
