/*
 * Looks up one connector task for a workflow version by its identifier and wraps it in a maybe, so
 * an unknown task is an ordinary empty result.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
    public static class ConnectorTaskSupplierExtensions
    {
        public static async ValueTask<Framework.Util.IMaybe<Engine.Model.Machine.ConnectorTask>> TryGetConnectorTask(this IConnectorTaskSupplier supplier, System.Guid workflowVersion, string taskIdentifier)
        {
            Engine.Model.ConnectorTaskCollection collection = await supplier.GetConnectorTaskCollection(workflowVersion);
            // A null collection is an error, and NullConnectorTaskSupplier always returns one; an
            // absent task identifier below yields No instead.
            if (collection == null)
            {
                throw new ElbeRix.Flow.Connector.ConnectorException("The connector task collection was not found.");
            }
            if (!collection.ConnectorTasks.TryGetValue(taskIdentifier, out Engine.Model.Machine.ConnectorTask connectorTask))
            {
                return Framework.Util.Actually.No<Engine.Model.Machine.ConnectorTask>();
            }
            return Framework.Util.Actually.Yes(connectorTask);
        }
    }
}
