/*
 * Runs a debug session for the workflow open in one canvas tab. It checks the workflow's
 * dependencies and problems, compiles it for debugging, and starts a user workflow execution. Each
 * execution, and each handover picked up later through PickUp, becomes a DebugExecutionListener in
 * `tracks`, with its own tab in the debugger dockable. Stop and StopAll remove tracks and file
 * each stopped track's trinket space under its execution group for a later join. The constructor
 * makes the editor read-only, so every path that ends the session, early or after the last track
 * stops, must restore the captured editability.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Remote;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.DebugClient;
using ElbeRix.Flow.Designer.DebugClient.UI.Controls;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.Dependency;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.State;
using ElbeRix.Flow.Engine.Runtime.State.Extensions;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Framework.Storage;
using ElbeRix.Flow.Client.Admin.Providers;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.DebugClient.UI;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using WeifenLuo.WinFormsUI.Docking;
using System.Collections.Concurrent;

using ElbeRix.Flow.Client.Remote;
namespace ElbeRix.Flow.Designer.Debugging
{
    /// <summary>
    /// The session passes itself into each DebugContextCreator and listener, and it answers the
    /// parallel-track queries of IParallelTrackDispatcher from its own `tracks` list.
    /// </summary>
    public class DebugSession : IParallelTrackDispatcher
    {
        /// <summary>
        /// A new Guid for each session, handed to the DebugLoginForm that GetImpersonatedSession
        /// opens.
        /// </summary>
        public Guid Id { get; }
        public IAdminSession AdminSession { get; }
        private readonly Color themeColor;
        private readonly FlowCanvasDockable tab;
        private readonly bool impersonate;
        /// <summary>
        /// Pinned variables for the first execution's debugger control; executions picked up later
        /// use the set passed to PickUp instead.
        /// </summary>
        private readonly HashSet<string> pinnedDebugVariables;
        /// <summary>
        /// One listener per top-level execution added through AddExecution; subworkflow listeners
        /// from GenerateSubworkflowListener are not stored here. An empty list is what
        /// HasRunningExecutions reports as no running executions.
        /// </summary>
        private readonly IList<DebugExecutionListener> tracks = new List<DebugExecutionListener>();
        /// <summary>
        /// Captured before the constructor locks the editor, and written back on each early return
        /// in Execute and when the last track stops.
        /// </summary>
        private readonly bool editableBeforeDebugSessionStarted;
        private readonly WorkflowModelControl editor;
        /// <summary>
        /// Trinket spaces of stopped tracks, grouped by execution group key; GetPendingTrinkets
        /// hands out and removes a group's list in one call.
        /// </summary>
        private readonly IDictionary<Guid, List<ITrinketSpace>> pendingTrinkets = new Dictionary<Guid, List<ITrinketSpace>>();
        /// <summary>
        /// Identities of debugger controls that Stop has handled, guarded by finishedExecutionsLock
        /// because AddExecution reads it after an awaited walk on the thread pool.
        /// </summary>
        private readonly ISet<Guid> finishedExecutions = new HashSet<Guid>();
        private readonly object finishedExecutionsLock = new();
        /// <summary>
        /// Sessions keyed by login, seeded with the session's own login; GetImpersonatedSession
        /// adds each new login only once and passes the map to the login form.
        /// </summary>
        private readonly Dictionary<string, IAdminSession> adminSessions = new();
        private readonly IDependencyCalculator dependencyCalculator;
        private UserEntryPoint entryPoint;
        private ClientTreasurer treasurer;
        /// <summary>
        /// Bound to the dispatcher of the thread that constructs the session, and shared by every
        /// listener and by the measurement tab.
        /// </summary>
        private readonly DebugWalkLogger _walkLogger = new DebugWalkLogger(System.Windows.Threading.Dispatcher.CurrentDispatcher);

        public DockPanel MainDockPanel { get; }
        public FlowDebuggerDockable DebuggerDockable { get; }
        public WorkflowCompilationResult Compiled { get; private set; }
        public RuntimeSession RuntimeSession { get; }
        public LocalVault Vault { get; }

        public DebugSession(IAdminSession adminSession, Color themeColor, DockPanel mainDockPanel,
            FlowDebuggerDockable debuggerDockable, FlowCanvasDockable tab, bool impersonate, HashSet<string> pinnedDebugVariables)
        {
            editor = tab.WorkflowEditor!;
            Id = Guid.NewGuid();
            AdminSession = adminSession;
            this.themeColor = themeColor;
            MainDockPanel = mainDockPanel;
            this.tab = tab;
            this.impersonate = impersonate;
            this.pinnedDebugVariables = pinnedDebugVariables;
            DebuggerDockable = debuggerDockable;
            // The async factory runs on a thread-pool thread, and the constructor blocks until it
            // finishes, so construction waits for both the runtime session and the vault.
            RuntimeSession =
                Task.Run(async () => await RuntimeSession.Create(adminSession.FlowSession)).GetAwaiter().GetResult();
            // The vault is backed by in-memory storage, so whatever the treasurer stores in it
            // lasts only as long as this session object.
            Vault = Task.Run(async () => await LocalVault.Create(new InMemoryStorage(), adminSession.FlowSession.FlowClient.Serializer)).GetAwaiter().GetResult();
            // Read before the next line makes the editor read-only, so the user's earlier
            // editability can be restored later.
            editableBeforeDebugSessionStarted = editor.IsEditable;
            editor.IsEditable = false;

            adminSessions.Add(AdminSession.FlowSession.Login, AdminSession);

            dependencyCalculator =
                new DependencyCalculator(editor.Presenter,
                    new WorkflowSerializerWrapper(),
                    new CanvasItemDependencyCalculator());
        }

        /// <summary>
        /// An empty application package id yields null, and callers then skip reloading connectors
        /// and pass null into the DebugContextCreator.
        /// </summary>
        private IConnectorProvider? GetConnectorProvider(Guid applicationPackageId)
        {
            IConnectorProvider connectorProvider = null;
            if (applicationPackageId != Guid.Empty)
            {
                connectorProvider = new ApplicationPackageSessionConnectorProvider(AdminSession.ApplicationPackageConfigurationSession, applicationPackageId);
            }

            return connectorProvider;
        }

        /// <summary>
        /// Runs these steps in order: resolve dependent workflows, analyse problems, compile, build
        /// the treasurer, choose a session, load connectors, and start the first track. Each early
        /// exit closes the tabs and restores editability.
        /// </summary>
        public async Task Execute()
        {
            var workflowItemsProvider = new WorkflowItemsProvider();
            var canvasItemList = editor.ObjectCanvas.Items.OfType<ImageItem>().ToList();
            // A non-null result is treated as an unresolved workflow dependency, and debugging
            // stops before any analysis.
            var result = await workflowItemsProvider.AddDependingWorkflowsFromItems(canvasItemList, editor.Presenter);
            if (result != null)
            {
                MessageBox.Show(
                    "A workflow dependency could not be resolved.",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                DebuggerDockable.CloseTabs(tracks);
                editor.IsEditable = editableBeforeDebugSessionStarted;
                return;
            }

            // The dependencies feed the version contexts, which WorkflowAnalysis uses to build the
            // problems report.
            var dependencies = await dependencyCalculator.GetDependencies(canvasItemList, true);
            var versionDependencyAnalysisContextFactory =
                new VersionDependencyAnalysisContextFactory(
                    new VersionInformationPresenter(editor.Presenter.AdminSession));

            var versionContexts = await versionDependencyAnalysisContextFactory.CreateVersionContexts(dependencies);

            var analysis = await WorkflowAnalysis.MakeAnalysis(editor, workflowItemsProvider, versionContexts);
            var workflowProblemsReport = await analysis.CreateProblemsReport();
            // Only problems that block the Debug target stop the session; they are first pushed to
            // the editor's error list so the user can see them.
            if (workflowProblemsReport.BlockCompilation(WorkflowCompilationTarget.Debug))
            {
                editor.PropagateErrorList(workflowProblemsReport.Problems);
                MessageBox.Show("Cannot debug workflow with errors.", "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                DebuggerDockable.CloseTabs(tracks);
                editor.IsEditable = editableBeforeDebugSessionStarted;
                return;
            }

            // The two fresh Guids are generated per call, so each Execute compiles under new
            // identifiers.
            Compiled = WorkflowCompiler.CompileForDebug(AdminSession.FlowSession.FlowServerContact.Languages,
                Guid.NewGuid(), Guid.NewGuid(), editor, workflowItemsProvider);

            // Treasure downloads go through the error translation bus; the downloader's factory
            // lambda returns this same bus instance on every call.
            var remoteRuntimeServer = new RemoteRuntimeServer(AdminSession.FlowSession.FlowClient.CreateRemoteChannel(),
                AdminSession.FlowSession.FlowClient.Serializer);
            var serverErrorTranslationBus =
                new ServerErrorTranslationBus<IRuntimeServer<Guid>>(remoteRuntimeServer,
                    AdminSession.FlowSession.Translations);

            treasurer = new ClientTreasurer(Vault,
                new TreasureDownloader(() => serverErrorTranslationBus, AdminSession.FlowSession.SittingKey));

            // First throws if the compiled workflow has no UserEntryPoint. PickUp later depends on
            // this field and on Compiled being set here.
            entryPoint = Compiled.Workflow.EntryPoints.OfType<UserEntryPoint>().First();

            var swimlane = Compiled.GetReverseSourceMappingOrNull(entryPoint).ParentSwimlane;
            // For example, with no parent swimlane the name stays "Single Swim Lane", a swimlane
            // with an empty name gives "New Swim Lane", and a named swimlane gives its own name.
            var swimlaneName = "Single Swim Lane";
            if (swimlane != null && string.IsNullOrEmpty(swimlane.Name))
            {
                swimlaneName = "New Swim Lane";
            }
            else if (swimlane != null)
            {
                swimlaneName = swimlane.Name;
            }

            try
            {
                // With impersonation the user logs in for the swimlane through the login form; a
                // null session means the form was aborted.
                var session = impersonate ? GetImpersonatedSession(swimlaneName) : AdminSession;

                if (session == null)
                {
                    DebuggerDockable.CloseTabs(tracks);
                    editor.IsEditable = editableBeforeDebugSessionStarted;
                    return;
                }

                // The application package is looked up by the editor tag's version identifier, or
                // Guid.Empty when there is no tag. The lookup runs on the thread pool under the
                // editor's progress indicator.
                var workflowVersion = (editor.MyTagOrNull?.VersionIdentifier) ?? Guid.Empty;
                var applicationPackageId =
                    await editor.ProgressService.ExecuteWithProgress(
                        Task.Run(() => session.WorkflowAdminSession.GetApplicationPackageId(workflowVersion)));
                var connectorProvider = GetConnectorProvider(applicationPackageId);

                if (connectorProvider != null)
                {
                    // Connectors are reloaded before the execution is created, so the context
                    // creator sees the package's current connectors.
                    await editor.ProgressService.ExecuteWithProgress(Task.Run(() => connectorProvider.ReloadConnectors(true, true)));
                }

                var execution = await UserWorkflowExecution.Create(entryPoint,
                    new DebugContextCreator(session.WorkflowAdminSession, UserSettings.Instance.PrimaryLanguageCode,
                        entryPoint.Workflow, Compiled.ConnectorTasks, treasurer, this, connectorProvider),
                    Guid.NewGuid(), new DebugWorkflowSupplier(entryPoint.Workflow), applicationPackageId);
                // AddExecution is async void, so control returns here at its first await, and the
                // measurement tab is added while the first walk is still running.
                AddExecution(execution, swimlaneName, session, pinnedDebugVariables);

                DebuggerDockable.AddMeasurementTab(_walkLogger);
            }
            catch (ProgrammerSanityException ex)
            {
                // Only a sanity failure whose message mentions missing variables is reported as an
                // unsupported seed workflow; any other one is rethrown unchanged.
                if (!ex.Message.Contains("Missing variables"))
                {
                    throw;
                }

                MessageBox.Show(@"Debugging of Seed Workflows is not currently supported", "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                DebuggerDockable.CloseTabs(tracks);
                editor.IsEditable = editableBeforeDebugSessionStarted;
                StopAll(false);
            }
        }

        /// <summary>
        /// Called back by listeners (GenerateListener hands PickUp to each one) with executions
        /// handed over to other participants. It requires Execute to have run, since it uses
        /// Compiled, entryPoint and treasurer.
        /// </summary>
        public async void PickUp(IEnumerable<DeliverableWorkflowExecution> executions, IAdminSession invokerSession, HashSet<string>? pPinnedDebugVariables)
        {
            foreach (var deliverableWorkflowExecution in executions)
            {
                var pickupStep = deliverableWorkflowExecution.HandoverStepInstance.HandoverStep
                    .Connection?.Target as PickupStep;

                // Only handovers whose connection leads to a PickupStep are picked up; others are
                // skipped.
                if (pickupStep == null) continue;

                var mappedStep = Compiled.GetReverseSourceMappingOrNull(pickupStep.Connection.Target);
                var swimlaneName = mappedStep?.ParentSwimlane?.Name ?? "";
                // A handover to a machine keeps the invoking session. Otherwise the user logs in
                // for the pickup step's swimlane, or for "" when the step has no mapped swimlane.
                var session = deliverableWorkflowExecution.HandoverStepInstance.HandoverStep.HandoverToMachine ? invokerSession : GetImpersonatedSession(swimlaneName);

                if (session == null)
                {
                    // An aborted login returns from the whole method, so later executions in the
                    // same batch are not picked up.
                    return;
                }

                // The matching compilation is the main result when the versions are equal,
                // otherwise the included result with that version; First throws if none matches.
                var workflowCompiled = deliverableWorkflowExecution.WorkflowVersion == Compiled.Workflow.Version
                    ? Compiled
                    : Compiled.IncludedResults.First(x => x.Workflow.Version == deliverableWorkflowExecution.WorkflowVersion);

                var workflowVersion = (editor.MyTagOrNull?.VersionIdentifier) ?? Guid.Empty;
                var applicationPackageId =
                    await editor.ProgressService.ExecuteWithProgress(
                        Task.Run(() => session.WorkflowAdminSession.GetApplicationPackageId(workflowVersion)));
                var connectorProvider = GetConnectorProvider(applicationPackageId);
                UserWorkflowExecution execution = null;
                if (connectorProvider != null)
                {
                    await editor.ProgressService.ExecuteWithProgress(Task.Run(() => connectorProvider.ReloadConnectors(true, true)));
                }

                // The context creator is built from the first entry point's workflow and the main
                // compilation's connector tasks, even when workflowCompiled is an included result.
                execution = await UserWorkflowExecution.Create(deliverableWorkflowExecution,
                    new DebugContextCreator(session.WorkflowAdminSession, UserSettings.Instance.PrimaryLanguageCode,
                        entryPoint.Workflow, Compiled.ConnectorTasks, treasurer, this, connectorProvider),
                    new DebugWorkflowSupplier(entryPoint.Workflow));
                AddExecution(execution, "New Swim Lane", workflowCompiled, session, pPinnedDebugVariables);
            }
        }

        /// <summary>
        /// Abort yields null, OK yields the session the form logged in, and any other result falls
        /// back to this session's own AdminSession.
        /// </summary>
        private IAdminSession? GetImpersonatedSession(string swimlaneName)
        {
            var form = new DebugLoginForm(Id, DebuggingService.Instance.EndCurrentSession);

            var result = form.Show(impersonate, swimlaneName, AdminSession, adminSessions);

            if (result == DialogResult.Abort)
            {
                return null;
            }

            var session = result == DialogResult.OK ? form.Session : AdminSession;

            if (!adminSessions.ContainsKey(session.FlowSession.Login))
                adminSessions.Add(session.FlowSession.Login, session);
            return session;
        }

        /// <summary>
        /// The subworkflow listener gets an empty pinned-variable set and is not added to `tracks`;
        /// the parent's tab is hidden while the subworkflow's listener is in use.
        /// </summary>
        public DebugExecutionListener GenerateSubworkflowListener(UserWorkflowExecution execution,
            DebugExecutionListener parentListener, string? swimlaneName,
            WorkflowModelControl editorControl, WorkflowCompilationResult compiledSubworkflow, IAdminSession session)
        {
            var listener = GenerateListener(execution, swimlaneName, true, editorControl, compiledSubworkflow, session,
                parentListener, new HashSet<string>());
            DebuggerDockable.HideTab(parentListener);
            return listener;
        }

        private DebugExecutionListener GenerateListener(UserWorkflowExecution execution, string swimlaneName,
            bool isSubworkflow,
            WorkflowModelControl? editorControl, WorkflowCompilationResult? compiledWorkflow, IAdminSession session,
            DebugExecutionListener? parentListener, HashSet<string> pPinnedDebugVariables)
        {
            // The same handlers object goes to both the debugger control and the listener, which
            // ties the control's actions to the listener.
            var handlers = new DebugExecutionHandlers();
            var control = new DebuggerControl(handlers, session, pPinnedDebugVariables)
            {
                Name = swimlaneName ?? "",
                Dock = DockStyle.Fill
            };
            return new DebugExecutionListener(compiledWorkflow, DebuggerDockable, control,
                PickUp, editorControl, execution, tab, this, isSubworkflow, handlers,
                session, pPinnedDebugVariables, _walkLogger);
        }

        private void SetUpDockable(UserWorkflowExecution execution, DebugExecutionListener listener)
        {
            // The tab takes the name and colour of the swimlane that holds the execution's last
            // step, and falls back to the session's theme colour when there is none.
            var mappedStep = Compiled.GetReverseSourceMappingOrNull(execution.State.LastStep());
            var swimlane = mappedStep?.ParentSwimlane;
            DebuggerDockable.AddTab(listener, swimlane?.Name, swimlane?.BackColor ?? themeColor);
        }

        private void AddExecution(UserWorkflowExecution execution, string swimlaneName, IAdminSession session, HashSet<string> pPinnedDebugVariables)
        {
            // Tracks started from Execute always use the main compilation result.
            AddExecution(execution, swimlaneName, Compiled, session, pPinnedDebugVariables);
        }

        /// <summary>
        /// Async void: callers continue at the first await, and exceptions from the walk are caught
        /// here and shown to the user.
        /// </summary>
        private async void AddExecution(UserWorkflowExecution execution, string swimlaneName,
            WorkflowCompilationResult compiledIncluded, IAdminSession session, HashSet<string> pPinnedDebugVariables)
        {
            var listener = GenerateListener(execution, swimlaneName, false, editor, compiledIncluded, session, null, pPinnedDebugVariables);
            if (listener == null) return;

            DebuggerDockable.StartProgress();
            // The listener joins `tracks` before the first walk, so Stop can find it and
            // UpdateHolds counts it while the walk is still running.
            tracks.Add(listener);

            SetUpDockable(execution, listener);
            try
            {
                var moveResult = await Task.Run(() => execution.MoveForward(listener, _walkLogger));
                // A failed first walk (e.g. a machine step the server refuses) ends here: its message is shown, as a later move's is.
                if (moveResult.IsFailure)
                {
                    MessageBox.Show(moveResult.Failure.DisplayText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Progress stops whether the walk succeeded, failed or threw.
            DebuggerDockable.StopProgress();

            lock (finishedExecutionsLock)
            {
                // If this control was stopped while its first walk was running, the debugger is
                // exited now that the walk has returned.
                if (finishedExecutions.Contains(listener.DebuggerControl.Identity))
                {
                    listener.ExitDebugger();
                }
            }
        }

        /// <summary>
        /// A held execution may continue only when exactly one tracked execution belongs to its
        /// parallel set. For example, if parallel tracks A and B are both tracked, the count is 2
        /// and A stays held; once B stops, the count is 1 and A can continue.
        /// </summary>
        internal void UpdateHolds()
        {
            tracks.Select(x => x.Execution).ForEach(uwe =>
            {
                if (uwe.State.IsHold())
                {
                    uwe.State.AsHold().CanContinue = tracks.Count(x => uwe.AllParallellExecutions.Contains(x.Execution.Identity)) == 1;
                }
            });
        }

        /// <summary>
        /// Returns null for an unknown group. Otherwise it joins every collected space and removes
        /// the entry, so a second call for the same group returns null.
        /// </summary>
        internal ITrinketSpace? GetPendingTrinkets(Guid executionGroup)
        {
            if (!pendingTrinkets.ContainsKey(executionGroup))
            {
                return null;
            }
            var pendingTrinketsForGroup = pendingTrinkets[executionGroup];
            pendingTrinkets.Remove(executionGroup);
            return new JoinedTrinketSpace(pendingTrinketsForGroup);
        }

        /// <summary>
        /// Ends one track by its control identity. An identity not in `tracks` is only recorded as
        /// finished, and editability is restored if nothing else runs.
        /// </summary>
        internal void Stop(Guid formIdentity, bool closeWindow)
        {
            if (tracks.All(l => l.DebuggerControl.Identity != formIdentity))
            {

                if (!HasRunningExecutions())
                {
                    editor.IsEditable = editableBeforeDebugSessionStarted;
                }
                lock (finishedExecutionsLock)
                {
                    finishedExecutions.Add(formIdentity);
                }
                return;
            }

            // Single throws if two tracks share the identity.
            var listener = tracks.Single(l => l.DebuggerControl.Identity == formIdentity);

            listener.ExitDebugger();

            if (closeWindow)
            {
                listener.DebuggerDockable.RemoveTab(listener);
            }

            // The stopped track's trinkets are appended to its execution group's list, which is
            // created on first use, so a later join can collect all of them.
            if (listener.Execution.CurrentExecutionGroupKey != null)
            {
                if (pendingTrinkets.TryGetValue(listener.Execution.CurrentExecutionGroupKey.Value, out var list))
                {
                    list.Add(listener.Execution.State.Trinkets);
                }
                else
                {
                    pendingTrinkets.Add(listener.Execution.CurrentExecutionGroupKey.Value,
                        new List<ITrinketSpace> { listener.Execution.State.Trinkets });
                }
            }
            lock (finishedExecutionsLock)
            {
                finishedExecutions.Add(formIdentity);
            }

            tracks.Remove(listener);
            // Removing the track can leave a single member of a parallel set, which may now
            // continue.
            UpdateHolds();

            if (HasRunningExecutions())
            {
                return;
            }

            if (closeWindow)
            {
                DebuggerDockable.Close();
            }
            else
            {
                // With closeWindow false the dockable stays open and its title gains an "
                // (Inactive)" marker instead.
                DebuggerDockable.Text += @" (Inactive)";
            }

            editor.IsEditable = editableBeforeDebugSessionStarted;
        }

        internal void StopAll(bool closeWindow)
        {
            // The identities are copied to an array first, because Stop removes entries from
            // `tracks`, and enumerating a List while it changes would throw.
            var formIdentities = tracks.Select(x => x.DebuggerControl.Identity).ToArray();

            foreach (var formIdentity in formIdentities)
            {
                Stop(formIdentity, closeWindow);
            }
            DebuggerDockable.StopProgress();
        }

        internal bool HasRunningExecutions()
        {
            return tracks.Any();
        }


        #region IParallelTrackDispatcher
        public Task<IEnumerable<ParallelTrackInfo>> GetParallelTrackStatuses(Guid groupKey)
        {
            // Always returns an empty sequence.
            return Task.FromResult(Enumerable.Empty<ParallelTrackInfo>());
        }

        public Task<IMaybe<ITrinketSpace>> TryJoinTracksByGroupKey(Guid groupKey, Guid executionIdentity,
            Guid processIdentity)
        {
            // A join succeeds only when the execution is tracked and is the last tracked member of
            // its parallel set; it then returns that execution's own trinkets. With two tracked
            // members the result is Actually.No, and the caller gets nothing to join.
            var track = tracks.SingleOrDefault(x => x.Execution.Identity == executionIdentity);

            if (track == null || tracks.Count(x => track.Execution.AllParallellExecutions.Contains(x.Execution.Identity)) != 1)
            {
                return Task.FromResult(Actually.No<ITrinketSpace>());
            }

            return Task.FromResult(track.Execution.State.Trinkets.ToSome());
        }
        #endregion

        /// <summary>
        /// True when any top-level track reports a running subworkflow.
        /// </summary>
        public bool HasRunningSubworkflow => tracks.Any(t => t.HasRunningSubworkflow);

        public bool CheckActiveEditor(FlowCanvasDockable dockable)
        {
            // True when the given canvas dockable is among the active editors of any track.
            return tracks.Any(e => e.ActiveEditors.Contains(dockable));
        }
    }
}
