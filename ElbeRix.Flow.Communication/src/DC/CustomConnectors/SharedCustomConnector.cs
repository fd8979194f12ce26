/*
 * Describes a custom connector by assembly name, display name and Species value.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.CustomConnectors
{
    public class SharedCustomConnector
    {
        public string AssemblyName { get; set; }
        public string DisplayName { get; set; }
        public string Species { get; set; }
    }
}
