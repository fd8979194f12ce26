/*
 * Declares the services and data an execution gets from its host. IExecutionContext gathers them
 * into one context: connector tasks, event and checkpoint receivers, parallel track joining,
 * offline datasets, treasure cleanup, state storage, and the session's user, language and packing.
 * The engine reaches all of them through these interfaces. Contexts can make child contexts, and a
 * child reports back to its parent through ChildExecutionFinished and RaiseChildExecutionFinshed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Context
{
    /// <summary>Runs the connector task of a machine step; the host hands it in (the engine knows no connector).</summary>
    public interface IConnectorTaskExecutor
    {
        /// <summary>
        /// Returns the task's results as named values; the cancellation token lets the caller stop
        /// a long-running task.
        /// </summary>
        Task<IEnumerable<NamedTrinket>> ExecuteAsync(IExecutionContext runtimeContext, Guid workflowIdentity, Guid workflowVersion, string connectorTaskId,
            string connectorName, string designerLabel, ITrinketSpace arguments, CancellationToken cancellationToken);
    }

    /// <summary>Receives log points and the ends of workflows.</summary>
    public interface IEventReceiver
    {
        /// <summary>
        /// fromOfflineLane marks log points that were recorded on an offline lane.
        /// </summary>
        Task RegisterLogPoint(Guid executionIdentifier, Guid workflowIdentifier, string name, IEnumerable<KeyValuePair<string, string>> variables, bool fromOfflineLane);

        /// <summary>
        /// processIdentity is null when the execution belongs to no process.
        /// </summary>
        Task RegisterEndWorkflow(Guid executionIdentifier, Guid workflowIdentifier, DateTime startTime, string login, IEnumerable<KeyValuePair<string, string>> variables, Guid? processIdentity);
    }

    /// <summary>Receives the checkpoints a workflow passes.</summary>
    public interface ICheckpointTracker
    {
        Task ReportCheckpoint(Guid workflowIdentity, string title, string detailText);
    }

    /// <summary>The state of one parallel track of a group.</summary>
    [Serializable]
    public class ParallelTrackInfo
    {
        public Guid ExecutionIdentity { get; set; }

        public bool IsWaiting { get; set; }
    }

    /// <summary>Joins the parallel tracks of a group.</summary>
    public interface IParallelTrackDispatcher
    {
        /// <summary>
        /// Reports, for each track of the group, its execution and whether it is still waiting.
        /// </summary>
        Task<IEnumerable<ParallelTrackInfo>> GetParallelTrackStatuses(Guid groupKey);

        /// <summary>The joined values of the group once <paramref name="executionIdentity"/> is its last track, else nothing.</summary>
        Task<IMaybe<ITrinketSpace>> TryJoinTracksByGroupKey(Guid groupKey, Guid executionIdentity, Guid processIdentity);
    }

    /// <summary>Gives the data of offline datasets (suitcases).</summary>
    public interface ISuitcaseResolver
    {
        /// <summary>
        /// A ValueTask, so a dataset that is already at hand can be returned without allocating a
        /// task.
        /// </summary>
        ValueTask<Trinket> ResolveSuitcase(Guid suitcaseIdentity, ITreasurer treasurer);

        /// <summary>
        /// Callers can ask before resolving whether this resolver knows the dataset.
        /// </summary>
        bool CanResolve(Guid suitcaseIdentity);
    }

    /// <summary>Removes the treasures an execution no longer needs.</summary>
    public interface ITreasureCleaner
    {
        /// <summary>
        /// Gets the execution and, where there is one, the process, together with the treasures to
        /// remove.
        /// </summary>
        Task Comb(Guid executionId, Guid? processId, IEnumerable<Treasure> treasures);
    }

    /// <summary>Where an execution keeps its state between steps.</summary>
    public interface IExecutionStateStorage
    {
        /// <summary>
        /// The key under which the execution's state is stored in StateStorage.
        /// </summary>
        string StateEntryKey { get; }

        IPersistentStorage StateStorage { get; }

        /// <summary>
        /// ExecutionContext calls this with the child's identity whenever it makes a sub-execution
        /// context, so each child keeps its state apart.
        /// </summary>
        IExecutionStateStorage CreateSubtaskStorage(Guid executionIdentity);

        Guid GetUniqueSubTaskExecutionIdentity();
    }

    /// <summary>The user an execution runs for.</summary>
    [Serializable]
    public class UserIdentity
    {
        public UserIdentity(string login)
        {
            Login = login;
        }

        public string Login { get; }

        /// <summary>
        /// Returns the login, so a user identity prints as its login.
        /// </summary>
        public override string ToString() => Login;
    }

    /// <summary>What the executions of one session share: user, language and packing.</summary>
    public interface ISessionContext
    {
        Formatter Formatter { get; }

        Writer Writer { get; }

        IUnpackingTypeResolver TypeResolver { get; }

        string LanguageCode { get; }

        UserIdentity UserIdentity { get; }

        IEnumerable<string> UserRoles { get; }

        IWorkflowSupplier WorkflowSupplier { get; }

        TimeZoneInfo LocalTimeZone { get; }

        ISQLitePlatform SQLitePlatform { get; }
    }

    /// <summary>Makes the contexts executions run in.</summary>
    public interface ICanCreateExecutionContexts
    {
        ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, bool preventUserGoBack, bool preventUserToPause);

        /// <summary>
        /// Same as the overload above, plus the application package the execution belongs to.
        /// </summary>
        ValueTask<IExecutionContext> CreateExecutionContext(Guid workflowVersion, Guid executionIdentity, Guid? processIdentity, IWorkflowSupplier workflowSupplier, Guid applicationPackageId, bool preventUserGoBack, bool preventUserToPause);

        /// <summary>
        /// Each call gives a new identity for a new execution.
        /// </summary>
        Guid CreateUniqueExecutionIdentity();
    }

    public class ChildExecutionFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// resultOrNull is null when the child finished without a result; reversible tells whether
        /// its outcome can still be undone.
        /// </summary>
        public ChildExecutionFinishedEventArgs(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible)
        {
            ExecutionIdentity = executionIdentity;
            ResultOrNull = resultOrNull;
            Reversible = reversible;
        }

        public Guid ExecutionIdentity { get; }

        public RecordTrinket ResultOrNull { get; }

        public bool Reversible { get; }
    }

    /// <summary>Everything an execution needs from its host: services, user, packing and storage.</summary>
    public interface IExecutionContext : ICanCreateExecutionContexts, IPackingKit
    {
        /// <summary>
        /// Raised on the parent context through RaiseChildExecutionFinshed when a child execution
        /// ends.
        /// </summary>
        event EventHandler<ChildExecutionFinishedEventArgs> ChildExecutionFinished;

        /// <summary>
        /// Values shared by an execution and its children, such as the login record read by
        /// ExecutionContext.AccessToken.
        /// </summary>
        ITrinketSpace CommonTrinkets { get; }
        IEventReceiver EventReceiver { get; }
        IDataNodeExecutor DataNodeExecutor { get; }
        ICheckpointTracker CheckpointTracker { get; }
        IConnectorTaskExecutor ConnectorTaskExecutor { get; }
        string DeviceId { get; }
        string AccessToken { get; }
        Guid ExecutionIdentity { get; }
        /// <summary>
        /// Null when the execution runs outside any process.
        /// </summary>
        Guid? ProcessIdentity { get; }
        IExecutionStateStorage ExecutionStateStorage { get; }
        string LanguageCode { get; }
        IParallelTrackDispatcher ParallelTrackDispatcher { get; }
        ITreasurer Treasurer { get; }
        ITreasureCleaner TreasureCleaner { get; }
        UserIdentity UserIdentity { get; }
        IEnumerable<string> UserRoles { get; }
        IWorkflowSupplier WorkflowSupplier { get; }
        Formatter Formatter { get; }
        Writer Writer { get; }
        IUnpackingTypeResolver TypeResolver { get; }
        ITableTrinketFactory TableFactory { get; }
        WorkflowClientTypes ClientType { get; }
        WorkflowClientSizes ClientSize { get; }
        bool IsOfflineCapable { get; }
        ISuitcaseResolver SuitcaseResolver { get; }
        /// <summary>
        /// In ExecutionContext this is true exactly when ParentContext is set.
        /// </summary>
        bool IsSubworkflow { get; }
        bool PreventUserToPause { get; }
        bool PreventUserGoBack { get; }
        /// <summary>
        /// The identity of the topmost context in the parent chain; it equals ExecutionIdentity
        /// when there is no parent.
        /// </summary>
        Guid RootExecutionIdentity { get; }
        bool PreferTreasureTablesFromServer { get; }
        UsedTrinketsFinder UsedTrinketsFinder { get; }
        /// <summary>
        /// Null for the top execution.
        /// </summary>
        IExecutionContext ParentContext { get; }

        void RaiseChildExecutionFinshed(Guid executionIdentity, RecordTrinket resultOrNull, bool reversible);

        /// <summary>
        /// Tells whether handovers made offline are still waiting to be sent.
        /// </summary>
        bool HasPendingOfflineHandovers();
    }
}
