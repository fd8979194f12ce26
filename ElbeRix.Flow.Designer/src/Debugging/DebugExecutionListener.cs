/*
 * Drives the designer's visual debugger for one running workflow execution. The engine calls the
 * listener interface methods from its execution thread as steps are entered, finished or spawned.
 * Each entered step is mapped back to its canvas item, which is highlighted, and a tester control
 * for that step is shown in the debugger control, with UI work marshalled through Invoke. Break
 * handling blocks the execution thread until a pub-sub Next or Forward message changes DebugState.
 * Push and pop steps move the listener between canvas editors through a stack, and subworkflows
 * run under a child listener whose finish callback restores this one.
 */
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.DebugClient;
using ElbeRix.Flow.Designer.DebugClient.Exceptions;
using ElbeRix.Flow.Designer.DebugClient.UI;
using ElbeRix.Flow.Designer.DebugClient.UI.Controls;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Services.Breakpoints;
using ElbeRix.Flow.Designer.Util.PublishSubscribeData;
using ElbeRix.Flow.Designer.Util.PublishSubscribeData.TestBenchBreakpoint;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Framework.Util;
using PublishSubscribe.Extension;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Debugging
{
    /// <summary>
    /// Holds the editor and tab the execution is currently shown in; push steps, pop steps and
    /// subworkflows change them, so every highlight and UI call goes through whichever editor is
    /// current at that moment.
    /// </summary>
    public class DebugExecutionListener : IUserWorkflowExecutionListener
    {
        private readonly WorkflowCompilationResult _compiled;
        private readonly Action<IEnumerable<DeliverableWorkflowExecution>, IAdminSession, HashSet<string>> _onSpawned;
        private readonly DebugSession _debugSession;
        /// <summary>
        /// True when this listener was created for a subworkflow; such a listener reports
        /// completion through SubworkflowFinished instead of stopping the debug session.
        /// </summary>
        private readonly bool _isSubworkflow;
        private readonly DebugExecutionHandlers _executionHandlers;
        private readonly IAdminSession _adminSession;
        private readonly HashSet<string> _pinnedDebugVariables;
        private readonly IWalkLogger _walkLogger;
        public Guid ListenerGuid;

        /// <summary>
        /// Each push step saves the previous editor and tab here, and PopEditor restores them in
        /// reverse order.
        /// </summary>
        private readonly Stack<IncludedWorkflowInfo> stackedIncludedWorkflowEditors = new();
        /// <summary>
        /// One entry per running subworkflow; RunSubworkflow pushes it and the finish or exit path
        /// pops it.
        /// </summary>
        private readonly Stack<WorkflowModelControl> stackedSubworkflowEditors = new();

        private WorkflowModelControl currentEditor;
        private FlowCanvasDockable currentTab;
        private PushStepCanvasCreationInfo PushStepCanvasCreationInfo { get; set; }
        /// <summary>
        /// Set when a handover step leads on to more steps, so OnFinished also removes this
        /// listener's debugger tab.
        /// </summary>
        private bool closeTabAfterFinish;
        /// <summary>
        /// Once set by ExitDebugger, step, finish and spawn callbacks from the engine return at
        /// once.
        /// </summary>
        private bool terminated;
        /// <summary>
        /// The child listener of the subworkflow running now, or null; it is cleared when that
        /// subworkflow finishes or the debugger exits.
        /// </summary>
        private DebugExecutionListener subworkflow;
        public FlowDebuggerDockable DebuggerDockable { get; set; }
        public DebuggerControl DebuggerControl { get; }

        public Action SubworkflowFinished;

        public UserWorkflowExecution Execution { get; }
        /// <summary>
        /// Null when the execution's child context creator is not an IExecutionContext.
        /// </summary>
        private ITrinketSpace CommonTrinkets => (Execution.ChildContextCreator as IExecutionContext)?.CommonTrinkets;

        /// <summary>
        /// True both for a subworkflow's own listener and for a parent whose child is still
        /// running.
        /// </summary>
        public bool HasRunningSubworkflow => _isSubworkflow || subworkflow != null;

        /// <summary>
        /// Union drops duplicates, so a tab that is both current and saved on the stack appears
        /// once.
        /// </summary>
        public IEnumerable<FlowCanvasDockable> ActiveEditors => stackedIncludedWorkflowEditors
            .Select(x => x.CurrentTab).Union(new[] { currentTab });

        public DebugState DebugState { get; set; }

        public IBreakpointService BreakpointsService { get; }

        /// <summary>
        /// Wires this listener into the handlers, the pub-sub messages and the breakpoint service;
        /// it starts in Forward state, so the run continues until a breakpoint or a Next request.
        /// </summary>
        internal DebugExecutionListener(WorkflowCompilationResult compiled, FlowDebuggerDockable debuggerDockable, DebuggerControl debuggerControl, Action<IEnumerable<DeliverableWorkflowExecution>, IAdminSession, HashSet<string>> onSpawned, WorkflowModelControl editor, UserWorkflowExecution execution, FlowCanvasDockable tab, DebugSession debugSession, bool isSubworkflow, DebugExecutionHandlers handlers, IAdminSession adminSession, HashSet<string> pinnedDebugVariables, IWalkLogger walkLogger)
        {
            _compiled = compiled;
            DebuggerDockable = debuggerDockable;
            _onSpawned = onSpawned;
            Execution = execution;
            currentEditor = editor;
            currentTab = tab;
            _debugSession = debugSession;
            _isSubworkflow = isSubworkflow;
            DebuggerControl = debuggerControl;
            ListenerGuid = Guid.NewGuid();
            _executionHandlers = handlers;
            _adminSession = adminSession;
            _pinnedDebugVariables = pinnedDebugVariables;
            _walkLogger = walkLogger;

            // Step tester controls built with these handlers start subworkflows through this
            // listener.
            _executionHandlers.RunSubworkflow =
                async (task, errand) => { return await RunSubworkflow(task, errand); };

            this.Subscribe<PubSubTestBenchNextInvoked>(NextButtonInvoked);
            this.Subscribe<PubSubTestBenchForwardInvoked>(ForwardButtonInvoked);
            this.Subscribe<PubSubCanvasTabCreationFailed>(CanvasTabCreationFailed);

            DebugState = DebugState.Forward;

            BreakpointsService = BreakpointService.Instance;
        }

        /// <summary>
        /// Returns false without starting anything when the session already runs a subworkflow and
        /// this listener is not itself one. Otherwise it starts the child execution, opens its
        /// editor, creates and shows a child listener, and awaits the child's first forward move on
        /// the thread pool before returning true.
        /// </summary>
        private async Task<bool> RunSubworkflow(SubTask subTask, CheckListSubTaskErrand selectedErrand)
        {
            if (_debugSession.HasRunningSubworkflow && !_isSubworkflow)
            {
                MessageBox.Show("Another subworkflow is already running. Please finish it before running another one.", "Subworkflow already running", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // First throws when no embedded workflow has the requested version.
            var workflow = _compiled.Workflow.EmbeddedWorkflows.First(x => x.Version == subTask.WorkflowVersion);
            var existingContext = Execution.ChildContextCreator;
            // The child gets a trinket space built for the last step this execution reached.
            var trinkets = await Execution.State.CreateTrinketSpaceForStep(Execution.ExecutionContext, Execution.State.LastStepInstance.Step);
            UserWorkflowExecution subExecution;
            // Checklist subtasks start with the chosen errand and inherit the parent's go-back and
            // pause restrictions.
            if (subTask is CheckListSubTask checkItem)
            {
                subExecution = await checkItem.StartCheckItem(new DebugWorkflowSupplier(workflow), existingContext, trinkets, selectedErrand, Execution.ExecutionContext.PreventUserGoBack, Execution.ExecutionContext.PreventUserToPause);
            }
            else
            {
                subExecution = await subTask.StartNew(new DebugWorkflowSupplier(workflow), existingContext, trinkets);
            }
            
            // Finds the compiled SubworkflowItem whose identifier matches the subtask version; its
            // mapped value is handed to the child listener.
            var subworkflowItem = _compiled.SubResultsMapping.First(x => (x.Key as SubworkflowItem)?.Configuration.SubworkflowIdentifier == subTask.WorkflowVersion);
            await currentEditor.OpenSubworkflowEditor(subworkflowItem.Key as SubworkflowItem);
            // The editor just opened is the top-most one, and the child listener uses it for
            // highlighting.
            var editor = currentEditor.GetFrontTopMostEditor();
            subworkflow = _debugSession.GenerateSubworkflowListener(subExecution, this, "Subworkflow", editor, subworkflowItem.Value, _adminSession);
            // Lets the child hand control back here through OnSubworkflowFinished when its
            // execution ends.
            subworkflow.SubworkflowFinished = OnSubworkflowFinished;
            DebuggerDockable.AddTab(subworkflow, null, null);

            stackedSubworkflowEditors.Push(editor);
            await Task.Run(() => subExecution.MoveForward(subworkflow, _walkLogger));

            return true;
        }

        /// <summary>
        /// Undoes RunSubworkflow's setup in reverse: it clears the highlight, removes the child's
        /// tab, shows this listener's tab, closes the subworkflow editor and pops the saved editor.
        /// </summary>
        private void OnSubworkflowFinished()
        {
            ResetCurrentHighlightedItem();
            DebuggerDockable.RemoveTab(subworkflow);
            DebuggerDockable.ShowTab(this);
            subworkflow = null;
            currentEditor.CloseSubworkflowEditor(true);
            stackedSubworkflowEditors.Pop();
            StopProgress();
        }

        public DebugExecutionListener GetSubworkflow()
        {
            return subworkflow;
        }

        #region IUserWorkflowExecutionListener implementation

        public void OnBacktrack(IEnumerable<WorkflowStepInstance> stepInstances)
        {
        }

        /// <summary>
        /// Runs on the engine's execution thread. Steps with no canvas item are ignored. A push
        /// step switches editors before highlighting, so the item is found in the newly opened
        /// canvas. DebugStep may block here at a breakpoint before the step-specific handling runs.
        /// </summary>
        public void OnEnteredStep(WorkflowStepInstance stepInstance, ITrinketSpace trinketSpace)
        {
            if (terminated)
            {
                return;
            }
            var item = _compiled.GetReverseSourceMappingOrNull(stepInstance.Step);
            if (item == null)
            {
                return;
            }
            //Push step handled separately because the currentEditor needs to change
            if (stepInstance is PushStepInstance pushStepInstance)
            {
                PushStepInstanceEntered(pushStepInstance);
            }

            // Highlight and break handling happen for every mapped step, before the type switch
            // below.
            HighlightItem(item);
            DebugStep(item, trinketSpace);

            switch (stepInstance)
            {
                case PinnedStepInstance pinnedStepInstance: PinnedStepEntered(pinnedStepInstance, trinketSpace, item); break;
                case UserStepInstance userStepInstance: UserStepEntered(userStepInstance, trinketSpace, item); break;
                case JoinStepInstance _: JoinStepEntered(trinketSpace); break;
                case CheckpointStepInstance checkpointStepInstance: CheckpointStepEntered(checkpointStepInstance); break;
                // A pop step is highlighted in the included workflow's editor first, and only then
                // does the listener return to the previous editor.
                case PopStepInstance _: PopEditor(); break;
                case HandoverStepInstance handoverStepInstance: HandoverStepEntered(handoverStepInstance, trinketSpace); break;
                case MachineStepInstance _: MachineStepInstanceEntered(trinketSpace); break;
                case EndStepInstance _: RefreshDebugControlWithStepNoUserAction(item, trinketSpace); break;
            }
        }

        /// <summary>
        /// Machine steps run without user input, so the progress indicator is started and the
        /// current treasures are uploaded.
        /// </summary>
        private void MachineStepInstanceEntered(ITrinketSpace trinketSpace)
        {
            StartProgress();
            UploadTreasures(trinketSpace);
        }

        /// <summary>
        /// When the handover leads nowhere or straight to an end step, progress stops now.
        /// Otherwise the tab is marked for removal when the execution finishes.
        /// </summary>
        private void HandoverStepEntered(HandoverStepInstance stepInstance, ITrinketSpace trinketSpace)
        {
            UploadTreasures(trinketSpace);
            if(!stepInstance.Step.ConnectedSteps.Any()|| stepInstance.Step.ConnectedSteps.First() is EndStep)
            {
                StopProgress();
            }
            else
            {
                closeTabAfterFinish = true;
            }
        }

        /// <summary>
        /// Collects the treasures of every trinket in the space, then uploads them one after
        /// another, waiting for each upload and vault update to finish before the next starts.
        /// </summary>
        private void UploadTreasures(ITrinketSpace trinketSpace)
        {
            var treasures = trinketSpace.AsTrinketEnumerable().SelectMany(t => t.FindTreasures()).ToListAsync().GetAwaiter().GetResult();
            var vault = _debugSession.Vault;
            foreach (var treasure in treasures)
            {
                Task.Run(async () =>
                {
                    await _debugSession.RuntimeSession.UploadTreasureAndUpdateVault(treasure.Identity, null, vault, _debugSession.RuntimeSession.StorageManager.SuitcaseStorageCoordinator);
                }).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Builds the pinned-step tester on the UI thread. If binding fails, Invoke passes the
        /// BinderNotFoundException back here, the error is shown and the whole debug session is
        /// stopped.
        /// </summary>
        private void PinnedStepEntered(PinnedStepInstance instance, ITrinketSpace trinketSpace, ImageItem item)
        {
            // Without a live window handle Invoke cannot run, so the step is not shown.
            if (currentEditor is null or {IsHandleCreated: false} or {IsDisposed: true})
            {
                return;
            }
            try
            {
                currentEditor.Invoke(new Action(() =>
                {
                    var pinnedStepControl = new PinnedStepTesterControl(_executionHandlers, item.ParentSwimlane).Bind(instance, item.TextLabelItemText); 
                    pinnedStepControl.PinnedStepClicked += PinnedStepClicked;

                    var bitmap =
                        (Bitmap)item.Image.GetImageWithSpecifiedSize(DebuggerControl.WantedIconSize);
                    DebuggerControl.SetStep(pinnedStepControl, bitmap, item?.TextLabelItemText);
                }));
            }
            catch (BinderNotFoundException e)
            {
                MessageBox.Show(
                    @"Binding method not found for " + e.Item.GetType().Name + ". \r\nDebugger will now close.",
                    @"Binding error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                currentEditor.Invoke(new Action(() => _debugSession.StopAll(false)));
                return;
            }
        }

        /// <summary>
        /// Only clicks raised by a PinnedStepTesterControl are forwarded to the debugger control.
        /// </summary>
        private void PinnedStepClicked(object sender, EventArgs eventArgs)
        {
            var pinnedStepControl = sender as PinnedStepTesterControl;
            if (pinnedStepControl == null)
            {
                return;
            }
            DebuggerControl.PinnedStepToggle(pinnedStepControl);
        }

        /// <summary>
        /// Shows an interactive tester for a user step. Its Done event resumes execution through
        /// OnMoveForwardRequest. Progress stops and the state goes back to Forward, so after the
        /// user finishes the step the run continues until the next breakpoint.
        /// </summary>
        private void UserStepEntered(UserStepInstance stepInstance, ITrinketSpace trinketSpace, ImageItem item)
        {
            if (currentEditor is null or {IsHandleCreated: false} or {IsDisposed: true})
            {
                return;
            }
            try
            {
                currentEditor.Invoke(new Action(() =>
                {
                    var control = new UserStepTesterControl(_executionHandlers).Bind(stepInstance);
                    control.Done += OnMoveForwardRequest;
                    var bitmap = (Bitmap)item?.Image.GetImageWithSpecifiedSize(DebuggerControl.WantedIconSize);
                    DebuggerControl.SetStep(control, bitmap, item?.TextLabelItemText);
                    DebuggerControl.SetTrinkets(trinketSpace, CommonTrinkets);
                    StopProgress();
                    DebugState = DebugState.Forward;

                }));
            }
            catch (BinderNotFoundException e)
            {
                MessageBox.Show(
                    @"Binding method not found for " + e.Item.GetType().Name + ". \r\nDebugger will now close.",
                    @"Binding error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                currentEditor.Invoke(new Action(() => _debugSession.StopAll(false)));
                return;
            }
        }

        /// <summary>
        /// Refreshes the session's holds first. The holding control's MoveForward event resumes the
        /// run through OnMoveForwardRequest.
        /// </summary>
        private void JoinStepEntered(ITrinketSpace trinketSpace)
        {
            _debugSession.UpdateHolds();
            var control = new HoldingTesterControl();
            control.MoveForward += OnMoveForwardRequest;
            if (DebuggerControl is null or {IsHandleCreated: false} or {IsDisposed: true})
            {
                return;
            }
            DebuggerControl.Invoke(new Action(() =>
            {
                DebuggerControl.SetStep(control);
                DebuggerControl.SetTrinkets(trinketSpace, CommonTrinkets);
                StopProgress();
            }));
        }

        /// <summary>
        /// The message box is shown on the thread pool, so the execution thread continues without
        /// waiting for OK.
        /// </summary>
        private static void CheckpointStepEntered(CheckpointStepInstance stepInstance)
        {
            Task.Run(() => MessageBox.Show(stepInstance.Text, stepInstance.Title, MessageBoxButtons.OK, MessageBoxIcon.Information));
        }

        /// <summary>
        /// Push steps without a version id leave the current editor unchanged. Otherwise the pushed
        /// version's canvas is opened and made current, and the previous editor and tab are saved
        /// for PopEditor. If no canvas could be opened, the current editor stays and only the tab
        /// switch message is published.
        /// </summary>
        private void PushStepInstanceEntered(PushStepInstance stepInstance)
        {
            if (!stepInstance.PushStep.VersionId.HasValue)
            {
                return;
            }

            ResetCurrentHighlightedItem();
            var canvasFlow = GetPushStepCanvas(stepInstance.PushStep.VersionId.Value);
            var workflowEditor = canvasFlow?.WorkflowEditor;
            if (workflowEditor != null)
            {
                stackedIncludedWorkflowEditors.Push(new IncludedWorkflowInfo
                {
                    ModelControl = currentEditor,
                    CurrentTab = currentTab
                });
                workflowEditor.DebugSession = _debugSession;
                currentEditor = workflowEditor;
                currentTab = canvasFlow;
            }
            if (currentTab is null or {IsHandleCreated: false} or {IsDisposed: true})
            {
                return;
            }
            try
            {
                currentTab?.Invoke(new MethodInvoker(() =>
                {
                    // The tab may have been disposed between the check above and the time the UI
                    // thread runs this delegate.
                    if (currentTab == null || currentTab.IsDisposed)
                    {
                        return;
                    }

                    this.Publish(new PubSubTestBenchSwitchDebugToAnotherCanvas(currentTab.Key));
                    currentTab.BringToFront();
                }));
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Event handler for the step tester controls' completion. It runs the next forward move on
        /// the thread pool, so the UI stays responsive. Failure results and exceptions are both
        /// shown to the user, and the progress indicator is always stopped.
        /// </summary>
        private async void OnMoveForwardRequest(object sender, EventArgs args)
        {
            try
            {
                StartProgress();
                var moveResult = await Task.Run(() => Execution.MoveForward(this, _walkLogger));
                if (moveResult.IsFailure)
                {
                    MessageBox.Show(moveResult.Failure.DisplayText, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                StopProgress();
            }
        }

        public void OnExitedStep(WorkflowStepInstance stepInstance)
        {
        }

        /// <summary>
        /// The whole finish path runs on the UI thread. A subworkflow listener hands control to its
        /// parent, while a top-level listener stops its part of the session and marks the debugger
        /// control finished.
        /// </summary>
        public Task OnFinished(RecordTrinket resultOrNull, LinkedWorkflowTransition nextWorkflowOrNull, HandoverStepInstance handoverIdentity)
        {
            if (terminated)
            {
                return Task.CompletedTask;
            }
            if (currentEditor is null or {IsHandleCreated: false} or {IsDisposed: true})
            {
                return Task.CompletedTask;
            }
            currentEditor.Invoke(new Action(() =>
            {
                if (_isSubworkflow)
                {
                    SubworkflowFinished();
                }
                else
                {
                    _debugSession.Stop(DebuggerControl.Identity, false);
                    DebuggerControl.SetStepFinished();
                    StopProgress();
                }

                if (closeTabAfterFinish)
                {
                    DebuggerDockable.RemoveTab(this);
                }
            }));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Only executions that have not started yet are passed on, wrapped as a one-element
        /// sequence for the spawn callback.
        /// </summary>
        public Task OnSpawned(DeliverableWorkflowExecution execution, bool alreadyStarted)
        {
            if (terminated)
            {
                return Task.CompletedTask;
            }
            if (alreadyStarted || currentEditor is null or {IsHandleCreated: false} or {IsDisposed: true})
            {
                return Task.CompletedTask;
            }
            currentEditor.Invoke(new Action(() => _onSpawned(execution.Yield(), _adminSession, _pinnedDebugVariables)));
            return Task.CompletedTask;
        }

        #endregion

        /// <summary>
        /// Does nothing on an empty stack. Each call pops one saved editor and tab and makes them
        /// current, then switches the debug view back to that tab. Because a pop always happens
        /// before any early return, ExitDebugger's loop ends.
        /// </summary>
        private void PopEditor()
        {
            if (!stackedIncludedWorkflowEditors.Any())
            {
                return;
            }
            ResetCurrentHighlightedItem();
            var editor = stackedIncludedWorkflowEditors.Pop();
            currentEditor = editor.ModelControl;
            currentTab = editor.CurrentTab;
            if (currentEditor == null || currentTab is not {IsHandleCreated: true})
            {
                return;
            }
            currentTab.Invoke(new MethodInvoker(() =>
            {
                this.Publish(new PubSubTestBenchSwitchDebugToAnotherCanvas(currentTab.Key));
                currentTab.BringToFront();
            }));
        }

        /// <summary>
        /// At most one item stays highlighted, because the previous highlight is cleared first. The
        /// item's original back colour is stored so ResetCurrentHighlightedItem can restore it.
        /// </summary>
        private void HighlightItem(BoundedItem item)
        {
            if (currentEditor is not {IsHandleCreated: true} || currentTab == null)
            {
                return;
            }
            currentEditor.Invoke(new Action(() =>
            {
                ResetCurrentHighlightedItem();
                // The item is looked up by identity in the current editor's canvas, since a
                // compiled item may belong to a different editor instance.
                ImageItem imageItem = currentEditor.ObjectCanvas.Items.GetBoundedItemByIdentity(item.Identity) as ImageItem;
                if (imageItem == null)
                {
                    return;
                }

                currentTab.BringToFront();
                imageItem.NoHighlightedBackColor = imageItem.ItemBackColor;
                imageItem.ItemBackColor = Color.Yellow;
                imageItem.IsHighlighted = true;
                currentEditor.ObjectCanvas.CenterOnItem(item);

                currentEditor.ObjectCanvas.Invalidate();
                currentEditor.ObjectCanvas.Update();
            }));
        }

        /// <summary>
        /// Restores the first highlighted image item in the current editor. HighlightItem keeps
        /// only one item highlighted at a time.
        /// </summary>
        private void ResetCurrentHighlightedItem()
        {
            if (currentEditor == null || currentEditor.IsDisposed)
            {
                return;
            }
            if (currentEditor.IsHandleCreated)
            {
                currentEditor.Invoke(new Action(() =>
                {
                    ImageItem imageItem = currentEditor.ObjectCanvas.Items.OfType<ImageItem>().FirstOrDefault(i => i.IsHighlighted);

                    if (imageItem == null)
                    {
                        return;
                    }

                    imageItem.ItemBackColor = imageItem.NoHighlightedBackColor;
                    imageItem.IsHighlighted = false;
                    currentEditor.ObjectCanvas.Invalidate();
                    currentEditor.ObjectCanvas.Update();
                }));
            }
        }

        /// <summary>
        /// Unwinds all nested state: included-workflow editors first, then any child subworkflow,
        /// which exits recursively before its editor is closed. It then marks the listener
        /// terminated so later engine callbacks are ignored.
        /// </summary>
        public void ExitDebugger()
        {
            while (stackedIncludedWorkflowEditors.Any())
            {
                PopEditor();
            }

            subworkflow?.ExitDebugger();
            if (subworkflow != null)
            {
                currentEditor.CloseSubworkflowEditor(true);
                stackedSubworkflowEditors.Pop();
                subworkflow = null;
            }

            // A subworkflow listener leaves its highlight alone here, because its parent's
            // OnSubworkflowFinished or ExitDebugger clears the highlight.
            if (!_isSubworkflow)
            {
                ResetCurrentHighlightedItem();
            }
            terminated = true;
            DebuggerControl.SetStepFinished();
            StopProgress();
        }

        /// <summary>
        /// Calls the dockable directly on the UI thread and marshals through the current editor
        /// otherwise. It is skipped when that editor is already disposed.
        /// </summary>
        private void StartProgress()
        {
            if (!currentEditor.InvokeRequired)
            {
                _debugSession.DebuggerDockable.StartProgress();
            }
            else
            {
                if (!currentEditor.IsDisposed)
                {
                    currentEditor.Invoke(new Action(() =>
                    {
                        _debugSession.DebuggerDockable.StartProgress();
                    }));
                }
            }
        }

        private void StopProgress()
        {
            if (!currentEditor.InvokeRequired)
            {
                _debugSession.DebuggerDockable.StopProgress();
                return;
            }
            
            if (!currentEditor.IsDisposed)
            {
                currentEditor.Invoke(new Action(() =>
                {
                    _debugSession.DebuggerDockable.StopProgress();
                }));
            }
        }
        /// <summary>
        /// Acts only on Next requests for the canvas this listener currently shows. Setting Next
        /// releases a break loop in DebugStep, and the following non-user step breaks again.
        /// </summary>
        private void NextButtonInvoked(PubSubTestBenchNextInvoked nextInvoked)
        {
            if (currentTab.Key != nextInvoked.FlowCanvasKey)
            {
                return;
            }
            DebugState = DebugState.Next;
        }

        /// <summary>
        /// Forward releases a break loop and lets execution continue until the next breakpoint.
        /// </summary>
        private void ForwardButtonInvoked(PubSubTestBenchForwardInvoked forwardInvoked)
        {
            if (currentTab.Key != forwardInvoked.FlowCanvasKey)
            {
                return;
            }
            DebugState = DebugState.Forward;
        }
        /// <summary>
        /// Runs on the execution thread. User-task items never break, because their tester control
        /// already waits for input. Any other item breaks when it has a breakpoint in the current
        /// editor or when single-stepping. While broken, the thread polls DebugState every 10 ms
        /// until a Next or Forward message changes it. CurrentItem and CurrentTrinketSpace are set
        /// only for the duration of the step's break.
        /// </summary>
        private void DebugStep(ImageItem item, ITrinketSpace trinketSpace)
        {
            var isUserTask = item is UserTaskItem;
            this.PublishAsync(new PubSubTestBenchStepEntered(currentTab.Key, isUserTask));
            CurrentItem = item;
            CurrentTrinketSpace = trinketSpace;
            if (isUserTask)
            {
                return;
            }
            if (BreakpointsService.ContainsBreakpoint(item, currentEditor) || DebugState == DebugState.Next)
            {
                DebugState = DebugState.Break;
            }

            // Not breaking: the current item is cleared at once and execution goes on.
            if (DebugState != DebugState.Break)
            {
                CurrentItem = null;
                CurrentTrinketSpace = null;
                return;
            }
            RefreshDebugControlWithStepNoUserAction(item, trinketSpace);
            while (DebugState == DebugState.Break)
            {
                Thread.Sleep(10);
            }
            CurrentItem = null;
            CurrentTrinketSpace = null;
            // Execution resumes after the break, so the progress indicator is started again.
            StartProgress();
        }

        /// <summary>
        /// The item and trinket space of a step the listener is stopped at, or null while execution
        /// is running.
        /// </summary>
        public ImageItem CurrentItem { get; set; }
        public ITrinketSpace CurrentTrinketSpace { get; set; }

        /// <summary>
        /// Asks the presenter to open the version, then polls the dock panel every 10 ms until its
        /// canvas appears. Returns null if a creation-failed message for this version arrives. The
        /// counter starts at 1 and throws when it reaches 1000, so the wait is about 998 sleeps,
        /// roughly ten seconds.
        /// </summary>
        private FlowCanvasDockable GetPushStepCanvas(Guid pushStepVersionId)
        {
            // Recording the requested version lets CanvasTabCreationFailed mark a failure for this
            // request only.
            PushStepCanvasCreationInfo = new PushStepCanvasCreationInfo
            {
                VersionIdentifier = pushStepVersionId
            };
            Task.Run(() =>
                currentEditor.Presenter.TryOpenVersion(
                    pushStepVersionId)).GetAwaiter().GetResult();
            var pushStepCanvasFlow = GetPushStepCanvasFromMainDockPanel(pushStepVersionId);
            var timeoutCounter = 1;
            while (pushStepCanvasFlow == null)
            {
                if (PushStepCanvasCreationInfo.IsCreationFailed)
                {
                    break;
                }
                timeoutCounter++;
                if (timeoutCounter == 1000)
                {
                    throw new TimeoutException("Open push step timeout");
                }
                Thread.Sleep(10);
                pushStepCanvasFlow = GetPushStepCanvasFromMainDockPanel(pushStepVersionId);
            }
            // Cleared so that creation-failed messages arriving later are ignored.
            PushStepCanvasCreationInfo = null;
            return pushStepCanvasFlow;
        }

        /// <summary>
        /// Matches open canvases by the version identifier in their editor's tag; canvases without
        /// a WorkflowEditorTag never match.
        /// </summary>
        private FlowCanvasDockable GetPushStepCanvasFromMainDockPanel(Guid pushStepVersionId) =>
            _debugSession
                .MainDockPanel
                .Contents
                .OfType<FlowCanvasDockable>()
                .FirstOrDefault(c => (c.WorkflowEditor.Tag as WorkflowEditorTag)?.VersionIdentifier == pushStepVersionId);
        
        /// <summary>
        /// Marks the current push-step request as failed only when the failed version is the one
        /// GetPushStepCanvas is waiting for.
        /// </summary>
        private void CanvasTabCreationFailed(PubSubCanvasTabCreationFailed canvasTabCreationFailed)
        {
            if (PushStepCanvasCreationInfo?.VersionIdentifier == canvasTabCreationFailed.VersionIdentifier)
            {
                PushStepCanvasCreationInfo.IsCreationFailed = true;
            }
        }

        /// <summary>
        /// Shows a step in the debugger control without an interactive tester. It is used while
        /// broken at a breakpoint and for end steps, and it also refreshes the trinket view and
        /// stops progress.
        /// </summary>
        private void RefreshDebugControlWithStepNoUserAction(ImageItem item, ITrinketSpace trinketSpace)
        {
            if (currentEditor == null || DebuggerControl == null || !currentEditor.IsHandleCreated)
            {
                return;
            }
            currentEditor.Invoke(new Action(() =>
            {
                var bitmap = (Bitmap)item.Image.GetImageWithSpecifiedSize(DebuggerControl.WantedIconSize);
                DebuggerControl.SetStepNoUserAction(bitmap, item.TextLabelItemText);
                DebuggerControl.SetTrinkets(trinketSpace, CommonTrinkets);
                StopProgress();
            }));
        }
    }
}
