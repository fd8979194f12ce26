/*
 * A connector service host as reported to the server: machine name, version, description, last
 * contact time, and whether it can test credentials.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorService
    {
        public bool CanTestCredentials { get; set; }
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public Guid Id { get; set; }
        public DateTime LastContact { get; set; }
        public string MachineName { get; set; }
        public string Version { get; set; }
    }
}
