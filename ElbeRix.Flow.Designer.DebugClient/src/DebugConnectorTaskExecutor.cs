/*
 * Runs a connector task for the debugger. It looks the task up by id in the supplied task
 * collection and may rename its connector instance using the connector provider's package
 * configurations. It then forwards the task to the admin session, which executes it and sends back
 * a response. The argument space is turned into a dictionary before the call, and the session's
 * response is turned back into named trinkets for the engine.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient
{
    internal class DebugConnectorTaskExecutor : IConnectorTaskExecutor
    {
        public DebugConnectorTaskExecutor(
            IWorkflowAdminSession session,
            ConnectorTaskCollection tasks,
            ITreasurer treasurer,
            IConnectorProvider connectorProvider)
        {
            _session = session;
            _tasks = tasks;
            _treasurer = treasurer;
            _connectorProvider = connectorProvider;
        }

        private readonly IWorkflowAdminSession _session;

        private readonly ConnectorTaskCollection _tasks;

        private readonly ITreasurer _treasurer;

        private readonly IConnectorProvider _connectorProvider;

        public async Task<IEnumerable<NamedTrinket>> ExecuteAsync(
            IExecutionContext runtimeContext,
            System.Guid workflowIdentity,
            System.Guid workflowVersion,
            string connectorTaskId,
            string connectorName,
            string machineStepDesignerLabel,
            ITrinketSpace arguments,
            CancellationToken cancellationToken)
        {
            var task = _tasks.ConnectorTasks[connectorTaskId];

            // The first configuration whose NewConnectorName equals the task's current instance
            // name is picked. A null provider short-circuits the whole chain through the
            // null-conditional, so connectorName2 is then null and no lookup runs.
            var connectorName2 = _connectorProvider
                ?.ApplicationPackageConnectorConfigurations
                .FirstOrDefault(x => x.NewConnectorName
                    .Equals(task.ConnectorInstanceName));
            
            // Only a match changes the task, replacing the instance name with that configuration's
            // Name; otherwise the task goes to the session with its name unchanged.
            if (connectorName2 != null)
                task.ConnectorInstanceName = connectorName2.Name;

            // The arguments are awaited into a dictionary first, so conversion finishes before the
            // remote call starts; the treasurer is handed to the session along with them.
            var trinketResponse = await _session.ExecuteConnectorTaskAsync(
                workflowIdentity,
                workflowVersion,
                machineStepDesignerLabel,
                task,
                await arguments.ToTrinketDictionary(),
                _treasurer);
            
            // The session's response is awaited and converted, and the converted trinkets are the
            // executor's result.
            return await trinketResponse.ToNamedTrinkets();
        }
    }
}
