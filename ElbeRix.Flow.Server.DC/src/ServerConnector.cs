/*
 * Server data for a connector: name, description, species, tags, version, optional id and
 * connector-service Guid, flags, and configuration and client authentication dictionaries.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerConnector
    {
        public IDictionary<string, string> ClientAuthDefinition { get; set; }
        public SharedClientAuthDefinitionType ClientAuthDefinitionType { get; set; }
        public IDictionary<string, string> Configuration { get; set; }
        public Guid? ConnectorService { get; set; }
        /// <summary>
        /// A separate read-only view beside Configuration; nothing here fills it, so it stays null
        /// until a caller assigns it.
        /// </summary>
        public IReadOnlyDictionary<string, string> DecryptedConfiguration { get; set; }
        public string Description { get; set; }
        public Guid? Id { get; set; }
        public bool IsConnectorService { get; set; }
        public string Name { get; set; }
        public bool RequiresAuthentication { get; set; }
        public string Species { get; set; }
        public string Tags { get; set; }
        public string Version { get; set; }
        public ServerConnector()
        {
        }

        /// <summary>
        /// Sets only the four given values; Id and ConnectorService stay null, the flags false and
        /// the other dictionaries null.
        /// </summary>
        public ServerConnector(string name, string description, string species, IDictionary<string, string> configuration)
        {
            Name = name;
            Description = description;
            Species = species;
            Configuration = configuration;
        }
    }
}
