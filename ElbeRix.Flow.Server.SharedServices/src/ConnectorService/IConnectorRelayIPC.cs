using System.ServiceModel;
using System.Threading.Tasks;
using Elberix.Connector.Shared;

namespace ElbeRix.Flow.Server.SharedServices.ConnectorService
{
    /// <summary>
    /// Relays messages to connector
    /// </summary>
    [ServiceContract(Namespace = "http://vendor.example/connector/service/1.0")]
    public interface IConnectorRelayIPC
    {
         /// <summary>
        /// Synchronously sends a message to the connector
        /// </summary>
        [OperationContract]
        Task<RelayMessageResponse> SendRelayMessage(RelayMessage request);
    }
}
