using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Connector.UI;

namespace ElbeRix.Flow.Connector.Designer
{
    /// <summary>
    /// The connector instances the Studio may use in a workflow, with their connectors and editors.
    /// </summary>
    public interface IConnectorProvider
    {
        /// <summary>The connector instances of the server (or application package).</summary>
        IEnumerable<SharedDesignerConnector> Configurations { get; }

        /// <summary>An application package's connector names (NewConnectorName) with the instance each maps to (Name); empty outside a package.</summary>
        IEnumerable<SharedDesignerConnector> ApplicationPackageConnectorConfigurations { get; }

        IEnumerable<string> InstanceNames { get; }

        IEnumerable<SharedCustomProperty> CustomProperties { get; }

        /// <summary>Changes whenever the connectors are reloaded, so parsed tasks can be thrown away.</summary>
        Guid? TempRevisionId { get; }

        void ReloadConnectors(bool reloadConfigurations, bool reloadCustomProperties);

        Task GetMissingConnectorsAsync();

        Task<SharedConnectorConfiguration> GetConfiguration(string systemIdentifier);

        IFlowConnector GetConnectorByInstanceName(string instanceName);

        IFlowConnector GetConnectorByInstanceNameOrNull(string instanceName);

        IFlowConnector GetConnectorByIdOrNull(Guid connectorId);

        IFlowConnectorUI GetConnectorUIByInstanceNameOrNull(string instanceName);

        IFlowConnectorUI GetConnectorUIByIdOrNull(Guid connectorId);

        string GetConnectorSpeciesByInstanceName(string instanceName);

        string GetConnectorSpeciesById(Guid connectorId);
    }
}
