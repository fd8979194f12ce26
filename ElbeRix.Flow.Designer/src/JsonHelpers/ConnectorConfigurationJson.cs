/*
 * Converts connector settings between a serializable designer-side shape and
 * SharedConnectorConfiguration, in both directions. Each direction copies scalar fields as they
 * are and builds new dictionaries, so the two objects never share a dictionary instance and later
 * edits on one side do not leak into the other.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Designer.JsonHelpers
{
    /// <summary>
    /// Plain settable properties let a JSON serializer fill the object. The two dictionaries may
    /// stay null until ToShared or FromShared replaces them with copies.
    /// </summary>
    public class ConnectorConfigurationJson
    {
        public string Name { get; set; }
        public string Species { get; set; }
        public bool RequiresAuthentication { get; set; }
        public Dictionary<string, string> Configuration { get; set; }
        public Dictionary<string, string> ClientAuthDefinition { get; set; }
        public SharedClientAuthDefinitionType ClientAuthDefinitionType { get; set; }

        public SharedConnectorConfiguration ToShared()
        {
            // A null Configuration or ClientAuthDefinition becomes an empty dictionary instead of
            // null. The copies use the default string comparer, so their keys compare
            // case-sensitively whatever comparer the source had.
            return new SharedConnectorConfiguration()
            {
                Name = this.Name,
                Species = this.Species,
                RequiresAuthentication = this.RequiresAuthentication,
                Configuration = new Dictionary<string, string>(this.Configuration ?? new Dictionary<string, string>()),
                ClientAuthDefinition = new Dictionary<string, string>(this.ClientAuthDefinition ?? new Dictionary<string, string>()),
                ClientAuthDefinitionType = this.ClientAuthDefinitionType
            };
        }

        /// <summary>
        /// Mirrors ToShared with the same null-to-empty dictionary rule. A null argument throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public static ConnectorConfigurationJson FromShared(SharedConnectorConfiguration sharedConnectorConfiguration)
        {
            return new ConnectorConfigurationJson()
            {
                Name = sharedConnectorConfiguration.Name,
                Species = sharedConnectorConfiguration.Species,
                RequiresAuthentication = sharedConnectorConfiguration.RequiresAuthentication,
                Configuration = new Dictionary<string, string>(sharedConnectorConfiguration.Configuration ?? new Dictionary<string, string>()),
                ClientAuthDefinition = new Dictionary<string, string>(sharedConnectorConfiguration.ClientAuthDefinition ?? new Dictionary<string, string>()),
                ClientAuthDefinitionType = sharedConnectorConfiguration.ClientAuthDefinitionType
            };
        }
    }
}
