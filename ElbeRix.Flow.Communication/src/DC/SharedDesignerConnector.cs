/*
 * Describes a connector for the designer: its runtime and UI types with their assemblies, species,
 * tags, version, configuration pairs and whether it needs authentication. It is built either
 * empty, with properties set one by one, or through the full constructor.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedDesignerConnector
    {
        public bool RequiresAuthentication { get; set; }
        public string Type { get; set; }
        public string AssemblyName { get; set; }
        public Guid? ConnectorId { get; set; }
        public string Name { get; set; }
        public string NewConnectorName { get; set; }
        public string Species { get; set; }
        public string Tags { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// Leaves every property at its default, so ConnectorId and ConnectorService are null and
        /// Configuration is null.
        /// </summary>
        public SharedDesignerConnector()
        {
        }

        /// <summary>
        /// Sets every property except NewConnectorName and Version, which stay null; typeName goes
        /// to Type, and the configuration dictionary is kept as the same reference.
        /// </summary>
        public SharedDesignerConnector(string name, string description, string species, string typeName, string assemblyName, string uiTypeName, string uiAssemblyName,
            IDictionary<string, string> configuration, bool requiresAuthentication, string tags, Guid? connectorId, Guid? connectorService)
        {
            Name = name;
            Description = description;
            Species = species;
            Type = typeName;
            AssemblyName = assemblyName;
            UiTypeName = uiTypeName;
            UiAssemblyName = uiAssemblyName;
            Configuration = configuration;
            RequiresAuthentication = requiresAuthentication;
            Tags = tags;
            ConnectorId = connectorId;
            ConnectorService = connectorService;
        }

        public string Description { get; set; }
        public string UiTypeName { get; set; }
        public string UiAssemblyName { get; set; }
        public IDictionary<string, string> Configuration { get; set; }
        public Guid? ConnectorService { get; set; }

        /// <summary>The instance name: the Studio's connector lists show the item and read the selected name from it.</summary>
        public override string ToString() => Name;
    }
}
