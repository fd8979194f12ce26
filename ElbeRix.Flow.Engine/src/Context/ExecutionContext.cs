/*
 * Supplies the context an execution runs in. Its user, language, roles and packing are read live
 * from the session context, while the services are fixed when the context is built. Sub-executions
 * get children made by CreateChild, which share this context's services, common values and
 * used-values finder. Each child has its own identity and subtask state storage, and this context
 * as its parent, so RootExecutionIdentity and IsSubworkflow follow from the parent chain.
 * ChildExecutionFinished lets a parent hear that a child has ended.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Context
{
    /// <summary>
    /// The context a client (or the Studio's debugger) runs an execution in: the session's user and packing,
    /// and the services the host hands in. Sub-executions get contexts of their own with this one as parent.
    /// </summary>
    public class ExecutionContext : IExecutionContext
    {
        /// <summary>
        /// Read on each access of LanguageCode, UserIdentity, UserRoles, Formatter, Writer and
        /// TypeResolver, so they follow the session rather than a copy made at construction.
        /// </summary>
        private readonly ISessionContext sessionContext;
        /// <summary>
        /// Gets this context as its argument, so children that share the delegate answer for
        /// themselves.
        /// </summary>
        private readonly Func<IExecutionContext, bool> hasPendingOfflineHandovers;

        public event EventHandler<ChildExecutionFinishedEventArgs> ChildExecutionFinished;

        public ExecutionContext(Guid executionIdentity, Guid? processIdentity, ISessionContext sessionContext, IWorkflowSupplier workflowSupplier, IConnectorTaskExecutor connectorTaskExecutor,
            IDataNodeExecutor dataNodeExecutor, IEventReceiver eventReceiver, ICheckpointTracker checkpointTracker, IParallelTrackDispatcher parallelTrackDispatcher,
            ISuitcaseResolver suitcaseResolver, IExecutionStateStorage executionStateStorage, ITreasurer treasurer, ITableTrinketFactory tableFactory, ITrinketSpace commonTrinkets,
            WorkflowClientTypes clientType, bool operationLogAllowed, bool operationLogPrivacyMode, bool allowTrinketStashing, Guid workflowIdentity, IExecutionContext parentContext,
            Func<IExecutionContext, bool> hasPendingOfflineHandovers, ITreasureCleaner treasureCleaner, bool preventUserGoBack, bool preventUserToPause, UsedTrinketsFinder usedTrinketsFinder)
        {
            ExecutionIdentity = executionIdentity;
            ProcessIdentity = processIdentity;
            this.sessionContext = sessionContext;
            WorkflowSupplier = workflowSupplier;
            ConnectorTaskExecutor = connectorTaskExecutor;
            DataNodeExecutor = dataNodeExecutor;
            EventReceiver = eventReceiver;
            CheckpointTracker = checkpointTracker;
            ParallelTrackDispatcher = parallelTrackDispatcher;
            SuitcaseResolver = suitcaseResolver;
            ExecutionStateStorage = executionStateStorage;
            Treasurer = treasurer;
            TableFactory = tableFactory;
            // A null argument becomes an empty dictionary. Children get this same instance, so
            // values written here are seen across the whole execution tree.
            CommonTrinkets = commonTrinkets ?? new TrinketDictionary();
            ClientType = clientType;
            OperationLogAllowed = operationLogAllowed;
            OperationLogPrivacyMode = operationLogPrivacyMode;
            AllowTrinketStashing = allowTrinketStashing;
            WorkflowIdentity = workflowIdentity;
            ParentContext = parentContext;
            // Without a delegate from the host, no offline handovers are ever reported as pending.
            this.hasPendingOfflineHandovers = hasPendingOfflineHandovers ?? (_ => false);
            TreasureCleaner = treasureCleaner;
            PreventUserGoBack = preventUserGoBack;
            PreventUserToPause = preventUserToPause;
            // Falls back to a new finder when none is handed in; children reuse this one.
            UsedTrinketsFinder = usedTrinketsFinder ?? new UsedTrinketsFinder();
        }

        public ITrinketSpace CommonTrinkets { get; }
        public IEventReceiver EventReceiver { get; }
        public IDataNodeExecutor DataNodeExecutor { get; }
        public ICheckpointTracker CheckpointTracker { get; }
        public IConnectorTaskExecutor ConnectorTaskExecutor { get; }
        /// <summary>
        /// The name of the machine the process runs on, not a value from the host.
        /// </summary>
        public string DeviceId => Environment.MachineName;
        /// <summary>The access token of the session's OpenID login, which the host hands in with the common values (openIdLogin).</summary>
        public string AccessToken
        {
            get
            {
                // Returns the token only if the entry exists, its read has already completed, and
                // it holds a record with an AccessToken value; the getter never waits. Otherwise
                // it returns an empty string.
                if (CommonTrinkets.TryRead("openIdLogin", out var login) && login.IsCompleted && login.Result is RecordTrinket record && record.TryGetValue("AccessToken", out var token))
                {
                    return token.ToString();
                }
                return string.Empty;
            }
        }
        public Guid ExecutionIdentity { get; }
        public Guid? ProcessIdentity { get; }
        public IExecutionStateStorage ExecutionStateStorage { get; }
        public string LanguageCode => sessionContext.LanguageCode;
        public IParallelTrackDispatcher ParallelTrackDispatcher { get; }
        public ITreasurer Treasurer { get; }
        public ITreasureCleaner TreasureCleaner { get; }
        public UserIdentity UserIdentity => sessionContext.UserIdentity;
        public IEnumerable<string> UserRoles => sessionContext.UserRoles;
        public IWorkflowSupplier WorkflowSupplier { get; }
        public Formatter Formatter => sessionContext.Formatter;
        public Writer Writer => sessionContext.Writer;
        public IUnpackingTypeResolver TypeResolver => sessionContext.TypeResolver;
        public ITableTrinketFactory TableFactory { get; }
        public WorkflowClientTypes ClientType { get; }
        /// <summary>
        /// This context always reports a desktop client that is not offline capable and does not
        /// prefer treasure tables from the server.
        /// </summary>
        public WorkflowClientSizes ClientSize => WorkflowClientSizes.Desktop;
        public bool IsOfflineCapable => false;
        public ISuitcaseResolver SuitcaseResolver { get; }
        public bool IsSubworkflow => ParentContext != null;
        public bool PreventUserToPause { get; }
        public bool PreventUserGoBack { get; }
        /// <summary>
        /// Walks up the parents. Example: for root R, child C and grandchild G, G asks C, C asks R,
        /// and R has no parent, so all three return R's identity.
        /// </summary>
        public Guid RootExecutionIdentity => ParentContext?.RootExecutionIdentity ?? ExecutionIdentity;
        public bool PreferTreasureTablesFromServer => false;
        public UsedTrinketsFinder UsedTrinketsFinder { get; }
        public IExecutionContext ParentContext { get; }
        public bool OperationLogAllowed { get; }
        public bool OperationLogPrivacyMode { get; }
        public bool AllowTrinketStashing { get; }
        public Guid WorkflowIdentity { get; }

        /// <summary>
        /// Packing carries the session's formatter, writer and type resolver, with the workflow
        /// supplier pushed onto the context so unpacked workflows can be found.
        /// </summary>
        public PackingContext CreatePackingContext() => new PackingContext(Formatter, Writer, TypeResolver, null).Push<IWorkflowSupplier>(WorkflowSupplier);

        public Guid CreateUniqueExecutionIdentity() => Guid.NewGuid();

        /// <summary>
        /// Raised on this context, so a parent that handed itself to a child hears when that child
        /// ends; with no subscriber, nothing happens.
        /// </summary>
        public void RaiseChildExecutionFinshed(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible) =>
            ChildExecutionFinished?.Invoke(this, new ChildExecutionFinishedEventArgs(executionIdentity, resultOrNull, reversible));

        public bool HasPendingOfflineHandovers() => hasPendingOfflineHandovers(this);

        /// <summary>
        /// Completes at once. The child's process identity and workflow supplier fall back to this
        /// context's when null, and the child has no state storage when this context has none.
        /// </summary>
        public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, bool preventUserGoBack, bool preventUserToPause) =>
            new ValueTask<IExecutionContext>(CreateChild(executionIdentity, processIdentity, workflowSupplier, preventUserGoBack, preventUserToPause));

        /// <summary>
        /// Forwards to the overload above.
        /// </summary>
        public ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, Guid applicationPackageId, bool preventUserGoBack, bool preventUserToPause) =>
            CreateExecutionContext(workflowVersion, executionIdentity, processIdentity, workflowSupplier, preventUserGoBack, preventUserToPause);

        /// <summary>A context for a sub-execution: the same services and session, its own identity and state storage, this context as parent.</summary>
        private ExecutionContext CreateChild(Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, bool preventUserGoBack, bool preventUserToPause) =>
            new ExecutionContext(executionIdentity, processIdentity ?? ProcessIdentity, sessionContext, workflowSupplier ?? WorkflowSupplier, ConnectorTaskExecutor, DataNodeExecutor, EventReceiver,
                CheckpointTracker, ParallelTrackDispatcher, SuitcaseResolver, ExecutionStateStorage?.CreateSubtaskStorage(executionIdentity), Treasurer, TableFactory, CommonTrinkets, ClientType,
                OperationLogAllowed, OperationLogPrivacyMode, AllowTrinketStashing, WorkflowIdentity, this, hasPendingOfflineHandovers, TreasureCleaner, preventUserGoBack, preventUserToPause,
                UsedTrinketsFinder);
    }
}
