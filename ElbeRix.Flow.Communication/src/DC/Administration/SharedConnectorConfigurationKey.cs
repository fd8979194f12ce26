/*
 * One setting that a connector asks for: its key, display name, type as text, default value,
 * whether it is optional, its place by Order, and its parent's Id.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorConfigurationKey
    {
        public string DefaultValue { get; set; }
        public string DisplayName { get; set; }
        public Guid Id { get; set; }
        public string Key { get; set; }
        public bool Optional { get; set; }
        public int Order { get; set; }
        public Guid ParentId { get; set; }
        public string Type { get; set; }
        public Dictionary<string, string> Values { get; set; }
    }
}
