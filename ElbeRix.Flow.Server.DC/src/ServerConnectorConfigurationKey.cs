/*
 * Describes one configuration setting tied to a connector service by Guid: display name, type,
 * default, optional flag, sort order, parent id and allowed values, which stay null until set.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerConnectorConfigurationKey
    {
        public Dictionary<string, string> AllowedValues { get; set; }
        public Guid ConnectorService { get; set; }
        public string DefaultValue { get; set; }
        public string DisplayName { get; set; }
        public Guid Id { get; set; }
        public bool Optional { get; set; }
        public int Order { get; set; }
        public Guid ParentId { get; set; }
        public string Type { get; set; }
    }
}
