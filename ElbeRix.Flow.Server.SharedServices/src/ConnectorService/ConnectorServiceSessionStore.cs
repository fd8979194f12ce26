/*
 * Declares the two public session kinds, design and execution, each bound to its own poll queue
 * and HTTP endpoint. It also declares the WCF contract and client used when a connector service is
 * reached over a named pipe.
 */
using ElbeRix.Flow.Server.DC;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Configuration;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Shared.Misc;
using System.Net.Http;
using System.Threading.Tasks;
using ElbeRix.Cryptography;
using System.Collections.Concurrent;
using System.ServiceModel;

namespace ElbeRix.Flow.Server.SharedServices.ConnectorService {
    /// <summary>
    /// The session GetDesignSession returns when the connector service supports the design channel;
    /// it uses the Design queue and DesignEndpoint.
    /// </summary>
    public sealed class DesignSession : MessageSessionBase<RelayMessage, RelayMessageResponse> {
        public DesignSession(ServerConnectorService connectorService, SynchronizationService synchronizationService) : base(connectorService, synchronizationService) {
            this.PollIntegration = synchronizationService.Design;
            this.HttpEndpoint = connectorService.DesignEndpoint;
        }

        protected override IPollIntegration PollIntegration { get; }

        protected override string HttpEndpoint { get; }
    }

    /// <summary>
    /// Uses the Execute queue and ExecutionEndpoint; GetDesignSession never builds this kind.
    /// </summary>
    public class ExecutionSession : MessageSessionBase<ExecutionRequestMessage, ExecutionResponseMessage> {

        public ExecutionSession(ServerConnectorService connectorService, SynchronizationService synchronizationService) : base(connectorService, synchronizationService) {
            this.PollIntegration = synchronizationService.Execute;
            this.HttpEndpoint = connectorService.ExecutionEndpoint;
        }

        protected override IPollIntegration PollIntegration { get; }

        protected override string HttpEndpoint { get; }
    }

    [ServiceContract]
    public interface IConnectorRelayIPC {
        [OperationContract]
        Task<RelayMessageResponse> SendRelayMessage(RelayMessage request);
    }


    /// <summary>
    /// Forwards SendRelayMessage to the WCF channel; DoNamedPipeIntegration creates one client per
    /// request and closes or aborts it afterwards.
    /// </summary>
    public class ConnectorRelayIPCClient : ClientBase<IConnectorRelayIPC>, IConnectorRelayIPC {
        public ConnectorRelayIPCClient(System.ServiceModel.Channels.Binding binding, EndpointAddress endpointAddress) : base(binding, endpointAddress) {
        }

        public Task<RelayMessageResponse> SendRelayMessage(RelayMessage request) {
            return this.Channel.SendRelayMessage(request);
        }
    }
}
