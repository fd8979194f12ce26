/*
 * Answers metadata requests for connector type T by creating a new connector on each call,
 * initializing it with the request's configuration and name, and forwarding the request to its
 * extended API source's metadata service. No connector state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.ApiConnector
{
    /// <summary>
    /// The metadata service of an API connector type: each request creates the connector with the
    /// configuration it carries and asks the connector's API source.
    /// </summary>
    public class ApiConnectorMetadataService<T> : IApiConnectorMetadataService where T : ApiConnectorBase, new()
    {
        public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request) => GetSourceService(request).GetRootNodes(request);

        public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request) => GetSourceService(request).GetChildNodes(request);

        public GetOperationsResponse GetOperations(GetOperationsRequest request) => GetSourceService(request).GetOperations(request);

        public GetParametersResponse GetParameters(GetParametersRequest request) => GetSourceService(request).GetParameters(request);

        public IEnumerable<Type> ContractTypes
        {
            get
            {
                try
                {
                    // ToList enumerates inside the try, so failures raised while the types are
                    // lazily produced are also caught. A null request means an empty configuration
                    // and a null connector name.
                    return GetSourceService(null).ContractTypes.ToList();
                }
                catch (Exception)
                {
                    // A connector that cannot start without its settings declares no extra types.
                    return Enumerable.Empty<Type>();
                }
            }
        }

        private static IApiConnectorMetadataService GetSourceService(GetMetadataRequest requestOrNull)
        {
            var connector = new T();
            // A null Configuration on a request also falls back to an empty dictionary.
            connector.Initialize(requestOrNull?.Configuration ?? new Dictionary<string, string>(), new FlowConnectorPrivateStorage(connector), requestOrNull?.ConnectorName);
            // Inside ContractTypes this exception becomes an empty list; the four request methods
            // let it propagate to the caller.
            var source = connector.ApiSource as IApiSourceExtended
                         ?? throw new InvalidOperationException("The connector " + typeof(T).Name + " does not describe its operations.");
            return source.MetadataService;
        }
    }
}
