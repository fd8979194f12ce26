using System;
using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;

namespace ElbeRix.Flow.ApiConnector.Contracts
{
    /// <summary>
    /// Describes the API of a connector: the tree of nodes, their operations and the parameters of
    /// an operation. Used by the Studio's step editor (through the server) to pick an operation.
    /// </summary>
    public interface IApiConnectorMetadataService
    {
        GetRootNodesResponse GetRootNodes(GetRootNodesRequest request);

        GetChildNodesResponse GetChildNodes(GetChildNodesRequest request);

        GetOperationsResponse GetOperations(GetOperationsRequest request);

        GetParametersResponse GetParameters(GetParametersRequest request);

        /// <summary>Types (subclasses of the contracts) the serializer must know to pass this service's answers on.</summary>
        IEnumerable<Type> ContractTypes { get; }
    }
}
