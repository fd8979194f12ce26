/*
 * Holds a named set of string key-value settings, returned in a registration response's
 * LegacyConnectorConfigurations array.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    public class LegacyConnectorConfiguration
    {
        public Dictionary<string, string> Configuration { get; set; }
        public string Name { get; set; }
    }
}
