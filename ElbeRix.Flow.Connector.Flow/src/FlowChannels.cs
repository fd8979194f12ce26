/*
 * Supplies remote channels for the Flow connector. The provider ignores
 * forcePostParametersAsHeaders and always returns an HTTP channel for the given address. That
 * channel passes a fixed 100-second TimeSpan and null to its base constructor.
 */
using System;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Remote.Default;

namespace ElbeRix.Flow.Connector.Flow
{
    public class FlowConnectorChannelProvider : IRemoteChannelProvider
    {
        public IRemoteChannel CreateRemoteChannel(string serverAddress, bool forcePostParametersAsHeaders = false)
        {
            return new FlowConnectorHttpRemoteChannel(serverAddress);
        }
    }

    public class FlowConnectorHttpRemoteChannel : HttpRemoteChannel
    {
        public FlowConnectorHttpRemoteChannel(string serverAddress) :
            base(serverAddress, TimeSpan.FromSeconds(100), null)
        {
        }
    }
}
