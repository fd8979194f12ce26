/*
 * One connector configuration as exchanged in synchronization messages: identity, description and
 * tags, authentication settings, and its values keyed by Guid, tied to a connector service by
 * ConnectorServiceId.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Configuration
{
    public class RawConfiguration
    {
        public string Description { get; set; }
        public bool RequiresAuthentication { get; set; }
        public string RuntimeAuthenticationType { get; set; }
        public IDictionary<string, string> RuntimeClientAuthentication { get; set; }
        public Dictionary<Guid, string> Configuration { get; set; }
        public Guid ConnectorServiceId { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Species { get; set; }
        public string Tags { get; set; }
    }
}
