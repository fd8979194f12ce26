/*
 * Builds engine execution contexts for debug runs and wires the engine to debug-only
 * collaborators. These include a connector executor that forwards tasks to the admin session, log,
 * checkpoint and cleanup receivers that do nothing, and a resolver that resolves no suitcases.
 * Each context also gets fresh in-memory state storage. Shared pieces are captured once in the
 * constructor and reused by every context created: the session context, treasurer, parallel track
 * dispatcher, connector tasks and connector provider. The two CreateExecutionContext overloads
 * differ only in the application package id given to the environment information supplier; the
 * first passes Guid.Empty.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Designer.DebugClient
{
    public class DebugContextCreator : ICanCreateExecutionContexts
    {
        public DebugContextCreator(
            IWorkflowAdminSession session,
            string languageCode,
            Workflow workflow,
            ConnectorTaskCollection connectorTasks,
            ITreasurer treasurer,
            IParallelTrackDispatcher parallelTrackDispatcher,
            IConnectorProvider connectorProvider)
        {
            // The session context is built once from the admin session's flow session and the
            // language code. Every context made here therefore shares the same user identity,
            // roles and formatter.
            sessionContext = new DebugSessionContext(session.FlowSession, languageCode);
            this.session = session;
            this.workflow = workflow;
            this.connectorTasks = connectorTasks;
            this.treasurer = treasurer;
            this.parallelTrackDispatcher = parallelTrackDispatcher;
            this.connectorProvider = connectorProvider;
        }

        private readonly DebugSessionContext sessionContext;

        private readonly IWorkflowAdminSession session;

        /// <summary>
        /// The workflow supplies the PreventUserGoBack and PreventUserToPause flags that are passed
        /// into each context.
        /// </summary>
        private readonly Workflow workflow;

        private readonly ConnectorTaskCollection connectorTasks;

        private readonly ITreasurer treasurer;

        private readonly IParallelTrackDispatcher parallelTrackDispatcher;

        private readonly IConnectorProvider connectorProvider;

        public ValueTask<IExecutionContext> CreateExecutionContext(
            System.Guid workflowVersion,
            System.Guid executionIdentity,
            System.Guid? processIdentity,
            IWorkflowSupplier workflowSupplier,
            bool preventUserGoBack,
            bool preventUserToPause)
        {
            // Each call creates a new connector executor, a new DebugExecutionStorage over a new
            // InMemoryStorage and an in-memory table factory. State written by one execution
            // therefore stays within its own context. Operation logging and privacy mode are off,
            // trinket stashing is on, and the context's workflow identity is set to the execution
            // identity.
            var context =
                new Engine.Context.ExecutionContext(
                    executionIdentity,
                    processIdentity,
                    sessionContext,
                    workflowSupplier,
                    connectorTaskExecutor:
                    new DebugConnectorTaskExecutor(session, connectorTasks, treasurer, connectorProvider),
                    new DataNodeExecutor(),
                    new DebugLogPointReceiver(),
                    new DebugCheckpointTracker(),
                    parallelTrackDispatcher,
                    new DebugSuitcaseResolver(),
                    new DebugExecutionStorage(new InMemoryStorage()),
                    treasurer,
                    TableTrinketFactory.StoreInMemoryFactory(),
                    CommonTrinkets.Create(
                        new FlowSessionEnvironmentInformationSupplier(session.FlowSession,
                            new TokenSupplier(session.FlowSession), System.Guid.Empty)),
                    RuntimeSession.ToWorkflowClientType(session.FlowSession.FlowClient.ClientContext.ClientType),
                    operationLogAllowed: false,
                    operationLogPrivacyMode: false,
                    allowTrinketStashing: true,
                    workflowIdentity: executionIdentity,
                    null,
                    _ => false,
                    new DebugTreasureCleaner(),
                    workflow.PreventUserGoBack,
                    workflow.PreventUserToPause,
                    new UsedTrinketsFinder());

            // The context is complete synchronously, so it is wrapped in an already completed
            // ValueTask rather than a separate Task.
            return new ValueTask<IExecutionContext>(context);
        }

        public ValueTask<IExecutionContext> CreateExecutionContext(
            System.Guid workflowVersion,
            System.Guid executionIdentity,
            System.Guid? processIdentity,
            IWorkflowSupplier workflowSupplier,
            System.Guid applicationPackageId,
            bool preventUserGoBack,
            bool preventUserToPause)
        {
            // Mirrors the other overload argument for argument. A change to the wiring has to be
            // made in both places, or contexts would differ depending on which overload the engine
            // calls.
            var context =
                new Engine.Context.ExecutionContext(
                    executionIdentity,
                    processIdentity,
                    sessionContext,
                    workflowSupplier,
                    new DebugConnectorTaskExecutor(session, connectorTasks, treasurer, connectorProvider),
                    new DataNodeExecutor(),
                    new DebugLogPointReceiver(),
                    new DebugCheckpointTracker(),
                    parallelTrackDispatcher,
                    new DebugSuitcaseResolver(),
                    new DebugExecutionStorage(new InMemoryStorage()),
                    treasurer,
                    TableTrinketFactory.StoreInMemoryFactory(),
                    CommonTrinkets.Create(
                        new FlowSessionEnvironmentInformationSupplier(session.FlowSession,
                            new TokenSupplier(session.FlowSession), applicationPackageId)),
                    RuntimeSession.ToWorkflowClientType(session.FlowSession.FlowClient.ClientContext.ClientType),
                    operationLogAllowed: false,
                    operationLogPrivacyMode: false,
                    allowTrinketStashing: true,
                    workflowIdentity: executionIdentity,
                    null,
                    _ => false,
                    new DebugTreasureCleaner(),
                    workflow.PreventUserGoBack,
                    workflow.PreventUserToPause,
                    new UsedTrinketsFinder());

            return new ValueTask<IExecutionContext>(context);
        }

        /// <summary>
        /// Each call returns a new random GUID; nothing is recorded, so uniqueness rests on GUID
        /// randomness alone.
        /// </summary>
        public System.Guid CreateUniqueExecutionIdentity()
        {
            return System.Guid.NewGuid();
        }
    }
}
