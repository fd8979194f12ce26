using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.ServiceRegistration
{
    /// <summary>One page of a query that may include archived entries.</summary>
    /// <summary>One page of a monitoring query and the total number of matches.</summary>
    /// <summary>A configuration key a connector service registers for its connectors.</summary>
    public class ConfigurationKey
    {
        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public string DisplayName { get; set; }
        public string DefaultValue { get; set; }
        public Dictionary<string, string> AllowedValues { get; set; }
        public string Type { get; set; }
        public bool Optional { get; set; }
        public int Order { get; set; }
    }
}
