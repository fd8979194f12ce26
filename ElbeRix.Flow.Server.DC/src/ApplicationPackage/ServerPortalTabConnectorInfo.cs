/*
 * Pairs a connector name with its species, as listed for portal tabs.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    public class ServerPortalTabConnectorInfo
    {
        public string ConnectorName { get; set; }
        public string Species { get; set; }
    }
}
