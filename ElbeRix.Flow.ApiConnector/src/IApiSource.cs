using System.Collections.Generic;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.ApiConnector
{
    /// <summary>
    /// What an API connector calls into; a connector with its own task handling may return a plain
    /// marker object.
    /// </summary>
    public interface IApiSource
    {
    }

    /// <summary>
    /// An API source that runs the operations its metadata service describes.
    /// </summary>
    public interface IApiSourceExtended : IApiSource
    {
        IApiConnectorMetadataService MetadataService { get; }

        Trinket Execute(OperationDescription operation, string username, string password, IEnumerable<ITaskAuthorization> taskAuthorization,
                        ITrinketSpace trinkets, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory);
    }

    /// <summary>
    /// Gives the Studio's step editor a client of the metadata service of an API connector (through the server).
    /// </summary>
    public interface IApiConnectorServiceFactory
    {
        IWcfClient<IApiConnectorMetadataService> GetMetadataService(ApiConnectorBase connector);
    }
}
