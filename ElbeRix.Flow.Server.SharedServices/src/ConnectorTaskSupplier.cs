/*
 * Loads the serialized connector tasks stored for a workflow version from the workflow source and
 * unpacks them into a ConnectorTaskCollection, building a new packing context from the injected
 * factory for each read. A version with nothing stored yields null rather than an exception, so
 * callers must check for null.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class ConnectorTaskSupplier : IConnectorTaskSupplier
    {
        private readonly IWorkflowSource _workflowSource;
        private readonly Func<PackingContext> _createPackingContext;

        public ConnectorTaskSupplier(IWorkflowSource workflowSource, Func<PackingContext> createPackingContext)
        {
            _workflowSource = workflowSource;
            _createPackingContext = createPackingContext;
        }

        public async ValueTask<ConnectorTaskCollection> GetConnectorTaskCollection(Guid workflowVersion)
        {
            var packedConnectorTasks = await _workflowSource.GetSerializedConnectorTasksOrNull(workflowVersion);
            if (packedConnectorTasks == null)
            {
                return null;
            }

            return await _createPackingContext().ReadAndUnpack<ConnectorTaskCollection>(packedConnectorTasks);
        }
    }
}
