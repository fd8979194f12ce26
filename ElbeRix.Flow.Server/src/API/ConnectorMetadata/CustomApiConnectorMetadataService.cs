/*
 * Resolves a stored API connector into that connector's own metadata service and forwards every
 * metadata call to it. Each call repeats the full resolution. The stored connector is found by
 * name, and its species is mapped to connector info naming an assembly. That assembly is loaded,
 * and an ApiConnectorBase subclass from it is created and initialized with the request's
 * configuration. The metadata service then comes from its IApiSourceExtended source. Nothing is
 * cached between calls.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Server.DataSource.Sources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.Server.API.ConnectorMetadata
{
    public class CustomApiConnectorMetadataService : IApiConnectorMetadataService
    {
        private readonly IConnectorSource _connectorSource;
        private readonly IXmlConnectorInfoProvider _connectorInfoProvider;

        public CustomApiConnectorMetadataService(IConnectorSource connectorSource, IXmlConnectorInfoProvider connectorInfoProvider)
        {
            _connectorSource = connectorSource;
            _connectorInfoProvider = connectorInfoProvider;
        }

        /// <summary>
        /// Every broken link in the chain ends in an InvalidOperationException naming the connector
        /// or species.
        /// </summary>
        private IApiConnectorMetadataService GetMetadataService(GetMetadataRequest request)
        {
            // The lookup uses only the request's ConnectorName; the second argument is left null.
            var storedConnector = _connectorSource.GetConnectorOrNull(request.ConnectorName, null);

            if (storedConnector == null)
            {
                throw new InvalidOperationException("Api connector '" + request.ConnectorName + "' has no configuration.");
            }

            var connectorInfo = _connectorInfoProvider.GetXmlConnectorInfoOrNull(storedConnector.Species);
            if (connectorInfo == null)
            {
                throw new InvalidOperationException("Api connector type '" + storedConnector.Species + "' is unknown.");
            }
            // Assembly.Load throws if the named assembly cannot be found, so that case ends in a
            // load exception rather than one of the messages here.
            var assembly = Assembly.Load(new AssemblyName(connectorInfo.AssemblyName));

            // IsSubclassOf matches derived types only, never ApiConnectorBase itself; with several
            // matches, the first returned by GetTypes is used.
            var connectorType = assembly.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(ApiConnectorBase)));
            if (connectorType == null)
            {
                throw new InvalidOperationException("Api connector '" + storedConnector.Species + "' is invalid.");
            }
            // CreateInstance needs a public parameterless constructor on the chosen type.
            object connectorObject = Activator.CreateInstance(connectorType);
            var connector = connectorObject as ApiConnectorBase;
            // Initialization happens before ApiSource is read, so the source below belongs to a
            // connector configured with the request's Configuration and name.
            connector.Initialize(request.Configuration, new FlowConnectorPrivateStorage(connector), request.ConnectorName);

            // An ApiSource that does not implement IApiSourceExtended becomes null here and leads
            // to the exception below.
            var apiConnector = connector.ApiSource as IApiSourceExtended;

            if (apiConnector == null)
            {
                throw new InvalidOperationException("Api connector '" + storedConnector.Name + "' is invalid. Does not provide IApiSourceExtended");
            }
            return apiConnector.MetadataService;
        }

        /// <summary>
        /// Each request type is accepted where GetMetadataRequest is expected, so it carries the
        /// ConnectorName and Configuration used for resolution.
        /// </summary>
        public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request)
        {
            var metadataService = GetMetadataService(request);
            return metadataService.GetRootNodes(request);
        }

        public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request)
        {
            var metadataService = GetMetadataService(request);
            return metadataService.GetChildNodes(request);
        }

        public GetOperationsResponse GetOperations(GetOperationsRequest request)
        {
            var metadataService = GetMetadataService(request);
            return metadataService.GetOperations(request);
        }

        public GetParametersResponse GetParameters(GetParametersRequest request)
        {
            var metadataService = GetMetadataService(request);
            return metadataService.GetParameters(request);
        }

        /// <summary>
        /// An iterator with only yield break returns an empty sequence every time it is enumerated.
        /// </summary>
        public IEnumerable<Type> ContractTypes { get { yield break; } }
    }
}
