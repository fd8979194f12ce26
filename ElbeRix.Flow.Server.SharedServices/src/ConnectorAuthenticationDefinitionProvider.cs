/*
 * Builds client authentication definitions for a workflow's connector instances. It resolves each
 * instance to a stored connector and keeps only those with a usable definition and type. The
 * parser then converts each one.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
    [UsedImplicitly]
    public class ConnectorAuthenticationDefinitionProvider : IConnectorAuthenticationDefinitionProvider
    {
        private readonly IConnectorSource _connectorSource;
        private readonly Connector.AuthenticationDefinitionParser _authenticationDefinitionParser;

        public ConnectorAuthenticationDefinitionProvider(IConnectorSource connectorSource,
            Connector.AuthenticationDefinitionParser authenticationDefinitionParser)
        {
            _connectorSource = connectorSource;
            _authenticationDefinitionParser = authenticationDefinitionParser;
        }

        public IEnumerable<SharedClientAuthenticationDefinition> GetAuthDefinitions(
            IEnumerable<SharedConnectorInstance> connectors)
        {
            // Connectors are skipped when their definition is null or their type is None. ToList
            // runs every lookup and parse during this call rather than deferring them.
            return GetConnectorsOfWorkflow(connectors)
                .Where(c => c.ClientAuthDefinition != null && c.ClientAuthDefinitionType != SharedClientAuthDefinitionType.None)
                .Select(c => _authenticationDefinitionParser.ClientParse(c.Name, c.Id, c.ClientAuthDefinition, c.ClientAuthDefinitionType))
                .ToList();
        }

        private IEnumerable<ServerConnector> GetConnectorsOfWorkflow(IEnumerable<SharedConnectorInstance> connectors)
        {
            // Lookup first uses name plus id. If that fails and the instance has an id, it retries
            // by name alone. With a null id there is no retry. Instances that resolve to nothing
            // are dropped.
            return connectors
                .Select(instance =>
                    _connectorSource.GetConnectorOrNull(instance.InstanceName, instance.InstanceId) ??
                    (instance.InstanceId != null ? _connectorSource.GetConnectorOrNull(instance.InstanceName) : null))
                .Where(c => c != null);
        }
    }
}
