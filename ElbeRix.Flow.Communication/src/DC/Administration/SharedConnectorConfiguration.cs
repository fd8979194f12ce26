/*
 * Saved configuration of one connector instance: name, species, version, tags, and key-value
 * settings as text. It also holds a client authentication definition with its type and flags about
 * authentication and management, plus whether it runs through a connector service.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorConfiguration
    {
        public Dictionary<string, string> ClientAuthDefinition { get; set; }
        public SharedClientAuthDefinitionType ClientAuthDefinitionType { get; set; }
        public Dictionary<string, string> Configuration { get; set; }
        /// <summary>
        /// Id and ConnectorService are nullable Guids, so either one can be absent.
        /// </summary>
        public Guid? ConnectorService { get; set; }
        public string ConnectorServiceName { get; set; }
        public Guid? Id { get; set; }
        public bool IsConnectorService { get; set; }
        public string Name { get; set; }
        public bool OutOfProcessManagement { get; set; }
        public bool RequiresAuthentication { get; set; }
        public string Species { get; set; }
        public string Tags { get; set; }
        public string Version { get; set; }
    }
}
