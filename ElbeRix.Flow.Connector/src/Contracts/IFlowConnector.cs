using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// A connector plug-in: initialised with its instance configuration, it parses the task XML of a
    /// machine step into an executable task.
    /// </summary>
    public interface IFlowConnector
    {
        void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string connectorInstanceName, Guid? connectorId);

        string InstanceName { get; }

        Guid? ConnectorId { get; }

        bool HasCachableTasks { get; }

        bool RequiresAuthentication { get; }

        bool TestCredentials(string user, string password);

        IFlowConnectorTask ParseTask(XElement element);

        IEnumerable<ConnectorConfigurationKey> ConfigurationKeys { get; }

        Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration);

        Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration);

        Dictionary<string, string> GetClientCredentials();
    }
}
