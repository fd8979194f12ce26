/*
 * Supplies no connector tasks: every call completes at once with a null collection, which
 * TryGetConnectorTask turns into a ConnectorException.
 */
namespace ElbeRix.Flow.Server.SharedServices
{
    using System;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Engine.Model;

    public class NullConnectorTaskSupplier : IConnectorTaskSupplier
    {
        public ValueTask<ConnectorTaskCollection> GetConnectorTaskCollection(Guid workflowVersion)
        {
            return new ValueTask<ConnectorTaskCollection>((ConnectorTaskCollection)null);
        }
    }
}
