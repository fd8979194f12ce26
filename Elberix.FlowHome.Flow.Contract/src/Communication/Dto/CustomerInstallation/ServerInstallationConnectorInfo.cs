/*
 * Describes one connector of a server installation: its names and species, whether it is a
 * connector service, and free-form string properties.
 */
using System;
using System.Collections.Generic;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.CustomerInstallation
{
    public class ServerInstallationConnectorInfo
    {
        public string ConnectorDisplayName { get; set; }
        public string ConnectorName { get; set; }
        public bool ConnectorService { get; set; }
        public string ConnectorSpecies { get; set; }
        public Dictionary<string, string> Properties { get; set; }
    }
}
