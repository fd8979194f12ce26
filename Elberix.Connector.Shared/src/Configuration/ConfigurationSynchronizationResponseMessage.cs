/*
 * Answer to a synchronization request: whether authentication is needed, plus validation errors
 * and warnings as strings.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Configuration
{
    public class ConfigurationSynchronizationResponseMessage : MessageBase
    {
        public bool RequiresAuthentication { get; set; }
        public string[] ValidationErrors { get; set; }
        public string[] ValidationWarnings { get; set; }
    }
}
