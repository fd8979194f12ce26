/*
 * Resolves a stored wrapped connector into the metadata service of its wrapper class and forwards
 * each metadata call to it. Each call looks up the stored connector by name and maps its species
 * to connector info. It then loads the named assembly, creates the ConnectorWrapper type from it,
 * and initializes it with the request's configuration. The metadata service is finally taken from
 * its IApiSourceExtended source. Nothing is kept between calls, so every call pays the reflection
 * and initialization cost again.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector.Info;
using ElbeRix.Flow.Server.DataSource.Sources;
using System;
using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.Server.API.ConnectorMetadata
{
    public class WrappedConnectorMetadataService : IApiConnectorMetadataService
    {
        private readonly IConnectorSource _connectorSource;
        private readonly IXmlConnectorInfoProvider _connectorInfoProvider;

        public WrappedConnectorMetadataService(IConnectorSource connectorSource, IXmlConnectorInfoProvider connectorInfoProvider)
        {
            _connectorSource = connectorSource;
            _connectorInfoProvider = connectorInfoProvider;
        }

        /// <summary>
        /// The checks run in the order the data is needed; the first one that fails throws
        /// InvalidOperationException, and later steps are skipped.
        /// </summary>
        private IApiConnectorMetadataService GetMetadataService(GetMetadataRequest request)
        {
            // Only the request's ConnectorName drives the lookup; the second argument is passed as
            // null.
            var storedConnector = _connectorSource.GetConnectorOrNull(request.ConnectorName, null);

            if (storedConnector == null)
            {
                throw new InvalidOperationException("Wrapped connector '" + request.ConnectorName + "' has no configuration.");
            }

            var connectorInfo = _connectorInfoProvider.GetXmlConnectorInfoOrNull(storedConnector.Species);
            if (connectorInfo == null)
            {
                throw new InvalidOperationException("Wrapped connector type '" + storedConnector.Species + "' is unknown.");
            }


            // Unlike the custom service, this looks up the fixed type name
            // ElbeRix.Flow.Connector.Wrapper.ConnectorWrapper in the loaded assembly.
            var type = System.Reflection.Assembly.Load(new System.Reflection.AssemblyName(connectorInfo.AssemblyName)).GetType("ElbeRix.Flow.Connector.Wrapper.ConnectorWrapper");
            // Assembly.GetType with a name string returns null when the type is absent, and this
            // check turns that into a readable error.
            if (type == null)
            {
                throw new InvalidOperationException("Wrapped connector '" + request.ConnectorName + "' is invalid. It does not contain expected Type.");
            }
            // The as cast gives null if ConnectorWrapper does not derive from ApiConnectorBase,
            // which produces the 'is invalid' error instead of a null reference later.
            var connector = Activator.CreateInstance(type) as ApiConnectorBase;
            if (connector == null)
            {
                throw new InvalidOperationException("Wrapped connector '" + request.ConnectorName + "' is invalid.");
            }

            // The connector is initialized with the request's Configuration and name before
            // ApiSource is read, so the metadata service reflects that configuration.
            connector.Initialize(request.Configuration, new FlowConnectorPrivateStorage(connector), request.ConnectorName);

            // A wrapper whose ApiSource lacks IApiSourceExtended becomes null here, and the check
            // below turns that into an error.
            var apiConnector = connector.ApiSource as IApiSourceExtended;
            if (apiConnector == null)
            {
                throw new InvalidOperationException("Wrapped connector '" + request.ConnectorName + "' is invalid and needs to be wrapped again with wrapping tool.");
            }
            return apiConnector.MetadataService;
        }

        /// <summary>
        /// Each public method resolves the service anew and passes the same request object through
        /// unchanged.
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
        /// An iterator holding only yield break returns an empty sequence on every enumeration.
        /// </summary>
        public IEnumerable<Type> ContractTypes { get { yield break; } }
        
    }
}
