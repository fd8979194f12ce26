/*
 * A connector's name together with its configuration as key–value strings.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal
{
    public class SharedPortalConnectorInfo
    {
        public Dictionary<string, string> Configuration { get; set; }
        public string Name { get; set; }
    }
}
