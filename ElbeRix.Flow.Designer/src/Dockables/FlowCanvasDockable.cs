/*
 * Hosts one workflow canvas in a dockable tab and drives its toolbar: edit, publish, share, commit
 * and revert in the menu strip, a dependency panel, and Test Bench debug buttons at the right
 * edge. UpdateMenuButtonState rebuilds the toolbar from presenter state. Every action that changes
 * lock, version or publish state awaits it afterwards, and it ends by refreshing the dependency
 * panel. The canvas identity lives in EditorTag on the hosted WorkflowModelControl; StartEdit and
 * revert replace its VersionIdentifier, so later calls act on the new version. Debug buttons react
 * to publish/subscribe Test Bench messages tagged with a canvas Key, and SetDebugMenuWidth reflows
 * the three right-hand panels whenever the visible debug buttons change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Controls.Forms;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Controls.WorkflowModel;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Dependency;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Helpers;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.Properties;
using ElbeRix.Flow.Designer.Services.Breakpoints;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model;
using Elberix.Flow.Studio.Common;
using Elberix.Flow.Studio.Common.Forms;
using ElbeRix.Flow.Designer.Debugging;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Util.PublishSubscribeData;
using ElbeRix.Flow.Designer.Util.PublishSubscribeData.TestBenchBreakpoint;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Svg.Extensions;
using PublishSubscribe.Extension;

namespace ElbeRix.Flow.Designer.Dockables
{
    public partial class FlowCanvasDockable : FlowDockContent
    {
        /// <summary>
        /// Shared by every presenter call wrapped in ExecuteWithProgress here, and also handed to
        /// the PublishHelper inside the dependency updater.
        /// </summary>
        private readonly ProgressService progressService;
        private readonly WorkflowDocumentPresenter presenter;
        private readonly IApplicationPackageService applicationPackageService;
        private readonly IDependencyUpdater dependencyUpdater;
        private readonly IDependencyCalculator dependencyCalculator;
        /// <summary>
        /// One instance is given to DependencyCalculator and is also used directly by the commit
        /// callback to read the direct dependent versions of canvas items.
        /// </summary>
        private readonly ICanvasItemDependencyCalculator canvasItemDependencyCalculator;
        private readonly IDependencyTreeFactory dependencyTreeFactory;
        /// <summary>
        /// Read fresh on every access, so a VersionIdentifier replaced on the tag by StartEdit or a
        /// revert is seen by every later call in this class.
        /// </summary>
        private WorkflowEditorTag EditorTag => WorkflowEditor.WorkflowEditorTag;
        /// <summary>
        /// Recomputed through the presenter on each use; a fragment never shows the play, publish
        /// or share buttons.
        /// </summary>
        private bool IsFragment => presenter.IsFragment(WorkflowEditor.WorkflowEditorTag.Identifier);
        /// <summary>
        /// A single progress form reused by the dependency updater and by
        /// UpdateAllVersionReferences, unlike commit and publish, which each create their own.
        /// </summary>
        private readonly OperationProgressInfoForm progressForm = new OperationProgressInfoForm();
        /// <summary>
        /// Lives as long as the tab and is passed by reference into every StartDebugSessionArgs, so
        /// whatever a debug session puts in it is kept for later runs from this canvas.
        /// </summary>
        private readonly HashSet<string> pinnedDebugVariables = new HashSet<string>();
        /// <summary>
        /// A new random value per tab; Test Bench pub/sub messages carry a canvas key, and the
        /// handlers compare it with this one to act only for their own canvas.
        /// </summary>
        public Guid Key { get; }
        public event EventHandler<StartDebugSessionArgs> RunWorkflow;
        public event EventHandler StopRunningWorkflow;
        public event EventHandler UpdatePanels;
        public event EventHandler<StartEditArgs> NewVersionStarted;
        public event EventHandler<Guid> ReloadServerObject;
        public event EventHandler<DesignerVersionIdentifier> ToggleToVersion;
        public event EventHandler<bool> EditStatusChanged;

        /// <summary>
        /// Bound to the process-wide BreakpointService.Instance; its AreBreakpointsVisible gates F9
        /// and whether the step buttons appear.
        /// </summary>
        public IBreakpointService BreakpointsService { get; }
        
        public WorkflowModelControl WorkflowEditor { get; }

        /// <summary>
        /// Throws before any control is built when editor is null. isAnyActiveDebugSession picks
        /// the opening debug layout: stop alone when a session already runs, otherwise play, except
        /// for fragments.
        /// </summary>
        public FlowCanvasDockable(IApplicationPackageService applicationPackageService, WorkflowDocumentPresenter presenter, WorkflowModelControl editor, bool isAnyActiveDebugSession)
        {
            if (editor == null)
            {
                throw new ProgrammerSanityException("WorkflowModelControl is null.");
            }

            progressService = new ProgressService(this, 6);
            BreakpointsService = BreakpointService.Instance;
            Key = Guid.NewGuid();

            // The designer controls must exist before the editor is added and before the handlers
            // and visibility flags below touch them.
            InitializeComponent();

            WorkflowEditor = editor;
            Controls.Add(WorkflowEditor);

            this.presenter = presenter;

            this.applicationPackageService = applicationPackageService;

            var workflowSerializerWrapper = new WorkflowSerializerWrapper();

            canvasItemDependencyCalculator = new CanvasItemDependencyCalculator();
            // The dependency tree factory and the updater below share this one calculator, which
            // in turn shares the serializer wrapper and the canvas item calculator.
            dependencyCalculator = new DependencyCalculator(this.presenter, workflowSerializerWrapper, canvasItemDependencyCalculator);

            progressForm.KeepOpenOnWarning = true;

            dependencyTreeFactory = new DependencyTreeFactory(this.presenter, dependencyCalculator);

            dependencyUpdater = new DependencyUpdater(this.presenter, progressForm, workflowSerializerWrapper, new PublishHelper(this.applicationPackageService, progressService, this.presenter), dependencyCalculator);

            // Unhooked in FlowCanvasDockableDisposed, so that a disposed tab is no longer called
            // when the presenter removes items.
            this.presenter.ItemRemoved += PresenterOnItemRemoved;

            // The lambdas drop sender and args and forward to parameterless handlers; play and
            // run-as-other-user await their async handlers inside the lambda.
            playButton.Click += async (s, e) => { await playButton_Click(); };
            stopButton.Click += (s, e) => { stopButton_Click(); };
            nextButton.Click += (s, e) => { nextButton_Click(); };
            forwardButton.Click += (s, e) => { forwardButton_Click(); };

            // The step buttons appear only once a session runs on this canvas with breakpoints
            // visible; see UpdateDebugButtonsOnCanvasWithListenerChanged.
            nextButton.Visible = false;
            forwardButton.Visible = false;

            stopButton.Visible = isAnyActiveDebugSession;
            playButton.Visible = !isAnyActiveDebugSession && !IsFragment;

            // With a single debug button visible, stop is moved to x 0 (play already sits there)
            // and the panel shrinks to one 44 px slot.
            stopButton.Location = new Point(0, 0);
            SetDebugMenuWidth(44);

            runAsOtherUserToolStripMenuItem.Click += async (s, e) => { await runAsOtherUserToolStripMenuItem_Click(); };

            Disposed += FlowCanvasDockableDisposed;

            // Session start and session switch both recompute the buttons for the canvas named in
            // the message. Every open canvas receives them and hides play, and only the matching
            // one shows the step buttons.
            this.SubscribeTask<PubSubTestBenchSessionStarted>(sessionStared =>
            {
                return this.RunFuncTaskAsync(UpdateDebugButtonsOnCanvasWithListenerChanged, sessionStared.FlowCanvasKey);
            });

            this.SubscribeTask<PubSubTestBenchSwitchDebugToAnotherCanvas>(canvasSwitched =>
            {
                return this.RunFuncTaskAsync(UpdateDebugButtonsOnCanvasWithListenerChanged, canvasSwitched.FlowCanvasKey);
            });

            // Session end resets this canvas to its idle layout whichever canvas the session ran
            // on.
            this.SubscribeTask<PubSubTestBenchSessionEnded>(sessionEnded =>
            {
                return this.RunFuncTaskAsync(UpdateDebugButtonsOnSessionEnd);
            });

            // Filtering by canvas key happens inside UpdateDebugButtonsOnStepEntered.
            this.SubscribeTask<PubSubTestBenchStepEntered>(stepEntered =>
            {
                return this.RunFuncTaskAsync(UpdateDebugButtonsOnStepEntered, stepEntered);
            });
            
            editor.EditStatusChanged += EditorOnEditStatusChanged;

            // The designer gives these four buttons no image; they are rendered here from SVG
            // resources.
            nextButton.Image = SvgByteArrayExtensions.SvgBytesAsBitmap(NcSvgResource.button_next, 12);
            forwardButton.Image = SvgByteArrayExtensions.SvgBytesAsBitmap(NcSvgResource.button_forward, 12);
            stopButton.Image = SvgByteArrayExtensions.SvgBytesAsBitmap(NcSvgResource.button_stop, 12);
            playButton.Image = SvgByteArrayExtensions.SvgBytesAsBitmap(NcSvgResource.button_play, 12);
        }

        /// <summary>
        /// Re-raises the editor's edit status to this tab's listeners with a null sender, so
        /// handlers cannot use the sender to find the tab.
        /// </summary>
        private void EditorOnEditStatusChanged(object sender, bool value)
        {
            EditStatusChanged?.Invoke(null, value);
        }

        private void FlowCanvasDockableDisposed(object  sender, EventArgs e)
        {
            this.presenter.ItemRemoved -= PresenterOnItemRemoved;
        }

        /// <summary>
        /// This shows the error and closes the tab only when the removed object is the one in this
        /// tab.
        /// </summary>
        private void PresenterOnItemRemoved(object sender, OpenObjectEventArgs openObjectEventArgs)
        {
            // Every open tab receives the presenter's ItemRemoved. Only the tab whose EditorTag
            // identifier matches shows the error and closes.
            if (openObjectEventArgs.ObjectIdentifier != EditorTag.Identifier)
            {
                return;
            }
            MessageBox.Show("Unable to revert to the previous workflow version. Workflow was previously modified/removed or the connection to Flow server is lost. ", "Version not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Close runs through Invoke on the control's thread. The handle and disposed checks
            // keep Invoke from being called on a tab without a window. The identifier is compared
            // again inside because the tag may change before the delegate runs.
            if (IsHandleCreated && !IsDisposed)
            {
                Invoke(new Action(() => 
                {
                    if (openObjectEventArgs.ObjectIdentifier == EditorTag.Identifier)
                    {
                        Close();
                    }
                }));
            }
        }
        
        /// <summary>
        /// Recomputes every toolbar button and the banner for the current EditorTag. Example: a
        /// read-only, unsubscribed, non-fragment latest version shows edit, publish and share,
        /// hides commit and revert, and shows the grey READ-ONLY banner with the lock icon.
        /// </summary>
        public async Task UpdateMenuButtonState()
        {
            bool isSubscribed = presenter.IsServerObjectSubscribed(EditorTag.Identifier); 
            bool canClaimServerObject = presenter.CanClaimServerObject(EditorTag.Identifier);

            // When the object can be claimed from another user, the edit button becomes a
            // force-claim button whose tooltip names the current holder.
            startEditButton.Image = canClaimServerObject ? Resources.claim : Resources.pen;
            menuToolTip.SetToolTip(startEditButton, canClaimServerObject ? "Force take this from " + presenter.LockedByOtherUser(EditorTag.Identifier) : "Edit (Alt+S)");


            var isReadOnly = await presenter.IsReadOnlyAsync(EditorTag.Identifier, EditorTag.VersionIdentifier);
            
            // Read-only state shows edit, publish and share, and editing state shows commit and
            // revert. A subscribed object hides edit, publish and share entirely.
            startEditButton.Visible = isReadOnly && !isSubscribed;
            publishButton.Visible = isReadOnly && !IsFragment && !isSubscribed;
            shareButton.Visible = isReadOnly && !IsFragment && !isSubscribed;

            commitButton.Visible = !isReadOnly;
            revertButton.Visible = !isReadOnly;

            // Enabled when the version is editable or can be force-claimed, and never for a
            // subscribed object.
            startEditButton.Enabled = (await presenter.IsEditableAsync(EditorTag.Identifier, EditorTag.VersionIdentifier) || canClaimServerObject) && !isSubscribed;
            revertButton.Enabled = presenter.CanRevertCurrentVersion(EditorTag.Identifier);
            publishButton.Enabled = await presenter.CanBePublishedAsync(EditorTag.Identifier, EditorTag.VersionIdentifier);
            shareButton.Enabled = true;
            
            readOnlyPanel.Visible = isReadOnly;

            if (isReadOnly)
            {
                // Grey for subscribed objects and latest versions; yellow marks an older version.
                var defaultReadOnlyPanelColor = Color.FromArgb(82, 90, 94);

                if (isSubscribed)
                {
                    readOnlyPanel.BackColor = defaultReadOnlyPanelColor;
                    label1.Text = "SUBSCRIBED WORKFLOW";
                    label2.Text = "Subscribed workflows cannot be edited.";
                    pictureBox1.Visible = true;
                }
                else
                {
                    var isLatestVersion = await presenter.IsLatestVersionAsync(EditorTag.VersionIdentifier);

                    var versionNumber = await presenter.GetVersionNumberAsync(EditorTag.VersionIdentifier);

                    readOnlyPanel.BackColor = isLatestVersion ? defaultReadOnlyPanelColor : Color.FromArgb(255, 209, 88);
                    label1.Text = isLatestVersion ? "READ-ONLY MODE" : String.Format("VERSION {0}", versionNumber);
                    pictureBox1.Visible = isLatestVersion;

                    // With the lock icon hidden, the version heading gets a 20 px left margin in
                    // place of the icon's space.
                    if (!isLatestVersion)
                    {
                        label1.Margin = new Padding(20, 15, 20, 10);
                    }

                    label2.Text = isLatestVersion
                        ? "Start a new version by clicking on the edit button."
                        : "This is not the latest version, starting a new version will be based on this version and not latest.";
                }
            }
            
            // Gives the source code editor the toolbar and banner heights and the banner's
            // visibility, then resizes the editor if it is open, so it lays out below them.
            WorkflowEditor.SetSourceCodeEditorPanelHeights(menuPanel.Height, readOnlyPanel.Height);
            WorkflowEditor.SetSourceCodeEditorReadOnlyPanelVisibility(readOnlyPanel.Visible);

            if (WorkflowEditor.IsSourceCodeEditorOpen)
            {
                WorkflowEditor.UpdateSourceCodeEditorSize();
            }
            
            // Runs last; its own catch handles failures, so the buttons above are already set when
            // it reports an error.
            await UpdateDependencyPanel(EditorTag);
        }

        /// <summary>
        /// Shows the objects that depend on this one. The warning icon is set when any reverse
        /// dependency has warnings for this version, and the panel hides when the presenter returns
        /// empty text. Any exception is written into the label with the warning icon and the panel
        /// forced visible.
        /// </summary>
        private async Task UpdateDependencyPanel(WorkflowEditorTag tag)
        {
            try
            {
                var dependenciesIdentifiers = await dependencyCalculator.GetReverseDependencies(tag.Identifier, false);
                
                dependencyWarning.Visible = dependenciesIdentifiers.Any(s => presenter.HasDependencyWarnings(tag.Identifier, tag.VersionIdentifier, s));

                dependencyLabel.Text = await progressService.ExecuteWithProgress(presenter.GetDependencyTextAsync(tag.Identifier, tag.VersionIdentifier, dependenciesIdentifiers));
                dependencyPanel.Visible = !string.IsNullOrEmpty(dependencyLabel.Text);
            }
            catch (Exception ex)
            {
                dependencyLabel.Text = ex.Message;
                dependencyWarning.Visible = true;
                dependencyPanel.Visible = true;
            }
        }

        private async void startEditButton_Click(object sender, EventArgs e)
        {
            await StartEdit();
        }

        private void DisableCommitButton()
        {
            commitButton.Enabled = false;
        }

        public void EnableCommitButton()
        {
            commitButton.Enabled = true;
        }

        /// <summary>
        /// True only for a plain edit. If the object would need a force-claim from another user, a
        /// task editor cannot start editing.
        /// </summary>
        public bool IsEditableFromTaskEditor()
        {
            return startEditButton.Enabled && !presenter.CanClaimServerObject(EditorTag.Identifier);
        }

        /// <summary>
        /// Re-entrancy flag for StartEdit. A second call while one is awaiting returns InProgress
        /// instead of starting twice; the finally block clears it on every exit path.
        /// </summary>
        private bool _startEditProgress = false;

        /// <summary>
        /// Two paths. If the object can be claimed, a Yes answer runs the claim, a failed claim
        /// returns Unexpected, and otherwise the toolbar is refreshed and Success returned whatever
        /// the answer. Without a claim, a new version is started from the current one; Guid.Empty
        /// re-enables the button and returns Failure.
        /// </summary>
        public async Task<StartEditResult> StartEdit(bool invokedFromTaskEditor = false)
        {
            if (_startEditProgress)
            {
                return StartEditResult.InProgress;
            }
            try
            {
                _startEditProgress = true;

                if (invokedFromTaskEditor && !IsEditableFromTaskEditor())
                {
                    MessageBox.Show("Cannot claim workflow from a task editor.");
                    return StartEditResult.Failure;
                }

                // Disabled before any await so clicks during the calls below cannot start a second
                // edit; UpdateMenuButtonState re-derives it later.
                startEditButton.Enabled = false;
                if (presenter.CanClaimServerObject(EditorTag.Identifier))
                {
                    if (MessageBox.Show($"This will revert all changes {presenter.LockedByOtherUser(EditorTag.Identifier)} have made, do you want to continue?", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        if (!await progressService.ExecuteWithProgress(presenter.ClaimObjectAsync(EditorTag.Identifier, EditorTag.VersionIdentifier)))
                        {
                            MessageBox.Show("Could not force new version.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return StartEditResult.Unexpected;
                        }
                    }
                    await UpdateMenuButtonState();
                    return StartEditResult.Success;
                }

                var newVersion = await progressService.ExecuteWithProgress(presenter.StartNewVersionAsync(EditorTag.Identifier, EditorTag.VersionIdentifier, false));
                if (newVersion == Guid.Empty)
                {
                    startEditButton.Enabled = true;
                    return StartEditResult.Failure;
                }
                // The tag now points at the new version, so later saves, commits and reverts
                // target it. Listeners are told before the toolbar is rebuilt.
                EditorTag.VersionIdentifier = newVersion;
                WorkflowEditor.IsEditable = true;
                TabText = EditorTag.Name;
                UpdatePanels?.Invoke(this, EventArgs.Empty);
                NewVersionStarted?.Invoke(this, new StartEditArgs(EditorTag.Identifier, newVersion));
                await UpdateMenuButtonState();
                // A fresh version starts with commit disabled until EnableCommitButton is called.
                DisableCommitButton();
                return StartEditResult.Success;
            }
            finally
            {
                _startEditProgress = false;
            }
        }

        /// <summary>
        /// Runs the commit inside its own progress form. Progress is set to 25 before the work and
        /// to its maximum afterwards, also when ProcessCommit returns early.
        /// </summary>
        private void commitButton_Click(object sender, EventArgs e)
        {
            var progress = new OperationProgressInfoForm
            {
                Icon = ActiveForm?.Icon,
                FormBorderStyle = FormBorderStyle.FixedSingle
            };
            
            progress.RunTask(async () =>
            {
                progress.SetToIntermediate(25);
                await ProcessCommit(progress);
                progress.IncreaseProgressToMax();
                return null;
            }, null);
        }

        /// <summary>
        /// Order of checks: refuse when another user holds the lock, refuse a seed workflow started
        /// from a menu item, refresh subworkflows, collect problems and ask whether to continue,
        /// then show the commit dialog and run Callback with its message.
        /// </summary>
        private async Task ProcessCommit(OperationProgressInfoForm progress)
        {
            // Stays None when the error list is empty. Otherwise it is ContainsBlocker if any
            // problem blocks and ContainsWarning if not, and it is sent with the commit.
            var errors = ServerObjectVersionError.None;
            if (presenter.IsLockedByOtherUser(EditorTag.Identifier))
            {
                // The workflow is locked by someone else, so it cannot be committed.
                return;
            }

            if (presenter.IsSeedWorkflow(EditorTag.Identifier) && presenter.IsStartedByWorkflowMenuItem(EditorTag.Identifier))
            {
                MessageBox.Show("This is now a seed workflow and cannot be included to the menu!\nPlease, remove it from the menu in order to commit.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            progress.AddLog(OperationProgressSourceLevels.Info, "Updating subworkflows...");
            // Subworkflows are refreshed before the problem check, so the error list is built
            // after their update.
            await WorkflowEditor.UpdateSubworkflows();

            progress.AddLog(OperationProgressSourceLevels.Info, "Checking for problems...");
            var problems = await WorkflowEditor.UpdateErrorList(true, false);
            if (problems.Any())
            {
                errors = problems.Any(x => x.IsBlocker) ? ServerObjectVersionError.ContainsBlocker : ServerObjectVersionError.ContainsWarning;

                var answer = await InvokeHelper.InvokeWaitResult(this, () => MessageBox.Show(progress, "This workflow contains unresolved problems. \nDo you want to continue?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning));
                if (answer == DialogResult.No)
                {
                    return;
                }
            }
            // Commits with the dialog's message. This workflow's own version is removed from the
            // dependency versions: a calculated list [A, this, B] becomes [A, B]. If any of them
            // is uncommitted, Yes sets holdCommit, No commits without it, and Cancel aborts. On
            // success the tab is renamed and the editor marked clean and read-only.
            async Task Callback(string message)
            {
                progress.AddLog(OperationProgressSourceLevels.Info, "Commiting workflow...");
                var serializeCanvas = ModelSerializer.SerializeCanvas(WorkflowEditor);
                var versions = canvasItemDependencyCalculator.GetDirectDependentVersions(WorkflowEditor.ObjectCanvas.Items).ToList();
                var dependenciesVersionIdentifiers = (await progressService.ExecuteWithProgress(presenter.GetAllVersionDependenciesAsync(versions))).ToList();
                dependenciesVersionIdentifiers = dependenciesVersionIdentifiers.Except(new[] { EditorTag.VersionIdentifier }).ToList();
                var holdCommit = false;
                var containsUncommitted = await presenter.ContainsUncommittedVersionsAsync(dependenciesVersionIdentifiers);
                if (containsUncommitted)
                {
                    var ans = await InvokeHelper.InvokeWaitResult(this, () => MessageBox.Show(progress, "This workflow has dependencies that isn't committed, would you like to commit them?", "Uncommitted dependencies", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question));
                    if (ans == DialogResult.Yes)
                    {
                        holdCommit = true;
                    }
                    else if (ans == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                // Only first-level prerequisites gathered from the editor are sent with the
                // commit.
                var prerequisites = ModelSerializer.GatherFirstLevelPrerequisites(WorkflowEditor);
                var commited = await progressService.ExecuteWithProgress(presenter.CommitDataAndCurrentVersionAsync(EditorTag.VersionIdentifier, serializeCanvas, message, dependenciesVersionIdentifiers, prerequisites, holdCommit, errors, versions));
                if (commited)
                {
                    var newName = await presenter.ObjectDisplayNameOrNullAsync(EditorTag.Identifier, EditorTag.VersionIdentifier);
                    TabText = newName;
                    WorkflowEditor.IsDirty = false;
                    WorkflowEditor.IsEditable = false;
                    UpdatePanels?.Invoke(WorkflowEditor, EventArgs.Empty);
                }
                // Runs whether or not the commit succeeded, so the buttons match the presenter's
                // state after the attempt.
                await UpdateMenuButtonState();
            }
            CommitForm form = new CommitForm
            {
                ForceCommitMessage = presenter.IsForceCommitMessage(EditorTag.Identifier)
            };

            using (form)
            {
                if (await InvokeHelper.InvokeWaitResult(this, () =>
                    {
                        // Centres the commit dialog on the progress form.
                        form.AnchorPoint = new Point(progress.Location.X + progress.Bounds.Width / 2, progress.Location.Y + (progress.Bounds.Height / 2));

                        return CoverForm.ShowDialog(progress, form);
                    }) == DialogResult.OK)
                {
                    // Callback reads and sets controls, so it runs through the invoke helper.
                    // Nothing after it in this method touches controls, so ConfigureAwait(false)
                    // is harmless here.
                    await InvokeHelper.InvokeWaitCompletionAsync(this, () => Callback(form.CommitMessage)).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Confirmation is asked only while the commit button is enabled, and No or Cancel abort. A
        /// version that others depend on is never reverted here; the user is told to reconfigure
        /// them first.
        /// </summary>
        private async void revertButton_Click(object sender, EventArgs e)
        {
            var revertCommited = true;
            if (commitButton.Enabled)
            {
                var result = MessageBox.Show("This will remove the current version, do you want to continue?", "Warning", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.No || result == DialogResult.Cancel)
                {
                    revertCommited = false;
                }
            }

            if (revertCommited && presenter.HasDependenciesToVersion(EditorTag.VersionIdentifier))
            {
                MessageBox.Show("There is dependencies to this version. Open previous version and reconfigure dependencies before reverting this version.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                revertCommited = false;
            }

            if (revertCommited)
            {
                await RevertAndUpdateButtonState();
            }
        }

        /// <summary>
        /// The presenter returns the version to move to, and the tag and tab title follow it; on
        /// Guid.Empty the tag is left as it was. Either way the editor ends clean and read-only,
        /// and the toolbar rebuild re-derives the revert button's enabled state.
        /// </summary>
        private async Task RevertAndUpdateButtonState()
        {
            revertButton.Enabled = false;
            var result = await progressService.ExecuteWithProgress(presenter.RevertCurrentVersionAsync(EditorTag.Identifier, EditorTag.VersionIdentifier, true));
            if (result != Guid.Empty)
            { 
                EditorTag.VersionIdentifier = result;
                TabText = await presenter.ObjectDisplayNameOrNullAsync(EditorTag.Identifier, result);
            }
            WorkflowEditor.IsDirty = false;
            WorkflowEditor.IsEditable = false;
            UpdatePanels?.Invoke(this, EventArgs.Empty);
            await UpdateMenuButtonState();
        }

        /// <summary>
        /// Same pattern as the commit button: a new progress form, 25 before the work and the
        /// maximum after it.
        /// </summary>
        private void publishButton_Click(object sender, EventArgs e)
        {
            var progress = new OperationProgressInfoForm
            {
                Icon = ActiveForm?.Icon,
                FormBorderStyle = FormBorderStyle.FixedSingle
            };

            progress.RunTask(async () =>
            {
                progress.SetToIntermediate(25);
                await ProcessPublish(progress);
                progress.IncreaseProgressToMax();
                return null;
            }, null);
        }

        /// <summary>
        /// Pipeline: resolve depending workflows, analyse problems, compile for runtime, collect
        /// suitcase versions, then publish through PublishHelper. Any exception, including First
        /// finding no UserEntryPoint, is shown in a message box instead of propagating.
        /// </summary>
        private async Task ProcessPublish(OperationProgressInfoForm progress)
        {
            var hasPublished = false;
            try
            {
                var workflowItemsProvider = new WorkflowItemsProvider();
                var canvasItemList = WorkflowEditor.ObjectCanvas.Items.OfType<ImageItem>().ToList();

                progress.AddLog(OperationProgressSourceLevels.Info, "Fetching all depending workflows...");
                var problem = await workflowItemsProvider.AddDependingWorkflowsFromItems(canvasItemList, presenter);
                if (problem != null)
                {
                    MessageBox.Show("A workflow dependency could not be resolved.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                progress.AddLog(OperationProgressSourceLevels.Info, "Checking for problems...");
                var problems = await CreateWorkflowProblemsReport(workflowItemsProvider, canvasItemList);
                // Blocking problems are pushed to the editor's error list before the message box,
                // so the user can see what stopped the publish.
                if (problems.BlockCompilation(WorkflowCompilationTarget.Runtime))
                {
                    WorkflowEditor.PropagateErrorList(problems.Problems);

                    MessageBox.Show("Can not publish workflow with errors.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                progress.AddLog(OperationProgressSourceLevels.Info, "Compiling workflow...");
                var compilationResult = WorkflowCompiler.CompileForRuntime(
                    EditorTag.Name, presenter.GetLanguages(), EditorTag.Identifier,
                    EditorTag.VersionIdentifier, WorkflowEditor, workflowItemsProvider);

                var publishHelper = new PublishHelper(applicationPackageService, progressService, presenter);

                // Only suitcases with a configuration and a non-empty version contribute. Example:
                // three suitcases, one unconfigured and one with Guid.Empty, yield a single
                // identifier.
                var suitcases = canvasItemList.OfType<SuitcaseItem>()
                    .Where(i =>
                        i.Configuration != null && i.Configuration.VersionIdentifier != Guid.Empty)
                    .Select(i => i.Configuration.VersionIdentifier)
                    .ToList();

                // The first user entry point's lane supplies the offline and machine-lane flags;
                // its parameterless-start flag is passed too.
                var entryPoint = compilationResult.Workflow.EntryPoints.OfType<UserEntryPoint>().First();
                var lane = entryPoint.Lane;
                bool canRunOffline = lane.CanRunOffline;
                var isMachineLane = lane.IsMachineLane;

                progress.AddLog(OperationProgressSourceLevels.Info, "Publishing workflow...");

                var success = await publishHelper.Publish(
                    EditorTag.Identifier,
                    EditorTag.VersionIdentifier,
                    compilationResult,
                    WorkflowEditor.ObjectCanvas.SwimlaneContainer.RolesWhichCanStartWorkflow,
                    !WorkflowEditor.ObjectCanvas.SwimlaneContainer.IsEmpty,
                    entryPoint.AllowParameterlessStart,
                    suitcases,
                    canRunOffline,
                    isMachineLane,
                    ModelSerializer.GetHeaderFromEditor(WorkflowEditor),
                    true);

                hasPublished = success;

                // Runs on the control's thread. The publish button is disabled and the error list
                // and panels refreshed only after success, but the toolbar is rebuilt in either
                // case.
                await InvokeHelper.InvokeWaitCompletionAsync(this, async () =>
                {
                    if (hasPublished)
                    {
                        publishButton.Enabled = false;
                        WorkflowEditor.UpdateErrorList();
                        UpdatePanels?.Invoke(this, EventArgs.Empty);
                    }

                    await UpdateMenuButtonState();
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Shared by publish and share. It computes the version dependencies of the canvas items,
        /// builds one version context per dependency from the admin session, runs a workflow
        /// analysis and returns its problems report, which decides whether runtime compilation is
        /// blocked.
        /// </summary>
        private async Task<WorkflowProblemsReport> CreateWorkflowProblemsReport(WorkflowItemsProvider workflowItemsProvider, IEnumerable<ImageItem> canvasItemList)
        {
            var versionDependencies = await dependencyCalculator.GetDependencies(canvasItemList, true);

            var versionContextFactory = new VersionDependencyAnalysisContextFactory(new VersionInformationPresenter(WorkflowEditor.Presenter.AdminSession));
            var versionContexts = await versionContextFactory.CreateVersionContexts(versionDependencies);
            var analysis = await WorkflowAnalysis.MakeAnalysis(WorkflowEditor, workflowItemsProvider, versionContexts);

            return await analysis.CreateProblemsReport();
        }

        /// <summary>
        /// lastSaveLabel shows one of three states: uploading, saved with the local long time, or
        /// blank.
        /// </summary>
        public void MarkAsSaved()
        {
            lastSaveLabel.Text = "Saved " + DateTime.Now.ToLongTimeString();
        }

        public void ClearSaved()
        {
            lastSaveLabel.Text = string.Empty;
        }

        public void UploadStarted()
        {
            lastSaveLabel.Text = "Uploading ...";
        }

        /// <summary>
        /// Sets the document icon only outside design mode. The border colour of the publish, play,
        /// revert, commit and edit buttons becomes black with alpha 0, so it is fully transparent.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode)
            {
                Icon = Resources.Document;
                ShowIcon = true;
            }

            var startEditAppearance = publishButton.FlatAppearance;
            var publishAppearance = playButton.FlatAppearance;
            var menuButtonAppearance = revertButton.FlatAppearance;

            var color = Color.FromArgb(0, Color.Black);
            menuButtonAppearance.BorderColor = startEditAppearance.BorderColor = commitButton.FlatAppearance.BorderColor = startEditButton.FlatAppearance.BorderColor = color;
            menuButtonAppearance.BorderColor = publishAppearance.BorderColor = color;
            startEditAppearance.BorderColor = color;
        }
        
        /// <summary>
        /// Hides the source code editor first, then requests a run without impersonation.
        /// </summary>
        private async Task playButton_Click()
        {
            if (WorkflowEditor.IsSourceCodeEditorOpen)
            {
                WorkflowEditor.HideSourceCodeEditor();
            }
            await ExecuteDebugger(false);
        }

        /// <summary>
        /// Only raises StopRunningWorkflow and re-enables play; the visible buttons change when the
        /// session-ended message arrives.
        /// </summary>
        private void stopButton_Click()
        {
            StopRunningWorkflow?.Invoke(this, EventArgs.Empty);
            playButton.Enabled = true;
        }

        /// <summary>
        /// Step commands go out as pub/sub messages tagged with this canvas's key, not through the
        /// tab's events.
        /// </summary>
        private void nextButton_Click()
        {
            this.Publish(new PubSubTestBenchNextInvoked(Key));
        }

        private void forwardButton_Click()
        {
            this.Publish(new PubSubTestBenchForwardInvoked(Key));
        }

        /// <summary>
        /// Messages for other canvases are ignored. During a user step both step buttons are
        /// disabled until a non-user step arrives.
        /// </summary>
        public Task UpdateDebugButtonsOnStepEntered(PubSubTestBenchStepEntered stepEntered)
        {
            if (Key != stepEntered.FlowCanvasKey)
            {
                return Task.CompletedTask;
            }
            
            // disable buttons on step order to let the user step one step at the time
            nextButton.Enabled = !stepEntered.IsUserStep;
            forwardButton.Enabled = !stepEntered.IsUserStep;

            return Task.CompletedTask;
        } 

        /// <summary>
        /// While a session runs, every canvas hides play and shows stop. Only the canvas whose key
        /// matches, with breakpoints visible, also shows next at x 0 and forward at 44, with stop
        /// moved to 88 in a 132 px panel; the others keep stop alone at x 0 in 44 px.
        /// </summary>
        public Task UpdateDebugButtonsOnCanvasWithListenerChanged(Guid flowCanvasKey)
        {
            var isCurrentCanvasDebugging = Key.Equals(flowCanvasKey) && BreakpointsService.AreBreakpointsVisible();
                        
            playButton.Visible = false;
            stopButton.Visible = true;
            nextButton.Visible = isCurrentCanvasDebugging;
            forwardButton.Visible = isCurrentCanvasDebugging;

            if (isCurrentCanvasDebugging)
            {
                stopButton.Location = new Point(88, 0);
                SetDebugMenuWidth(132);
            }
            else
            {
                stopButton.Location = new Point(0, 0);
                SetDebugMenuWidth(44);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Play returns unless this canvas is a fragment, and the panel shrinks back to one slot.
        /// </summary>
        public Task UpdateDebugButtonsOnSessionEnd()
        {
            playButton.Visible = !IsFragment;
            stopButton.Visible = false;
            nextButton.Visible = false;
            forwardButton.Visible = false;

            SetDebugMenuWidth(44);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Keeps the debug panel's right edge fixed and moves the save-info panel and menu width to
        /// match. Example: the designer places the panel at x 540 with width 132. Setting 44 gives
        /// sizeDif -88, so x becomes 628, save info moves to 628-120=508, and the menu width
        /// becomes 508. Setting 132 again restores 540, 420 and 420.
        /// </summary>
        private void SetDebugMenuWidth(int width)
        {
            // Computed from the current width, so a width changed outside this method would give
            // the next call the wrong shift.
            var sizeDif = width - debugMenuPanel.Width;

            debugMenuPanel.Size = new Size(width, 44);
            debugMenuPanel.Location = new Point(debugMenuPanel.Location.X - sizeDif, 0);

            saveInfoPanel.Location = new Point(debugMenuPanel.Location.X - saveInfoPanel.Width, 0);
            
            menuPanel.Width = saveInfoPanel.Location.X - menuPanel.Location.X;
        }
        
        /// <summary>
        /// Refuses to run while the server bus is offline. The workflow header is fetched on the
        /// thread pool, then RunWorkflow carries it with the impersonate flag and this canvas's
        /// pinned variable set. Starting the session is left to the event's subscriber.
        /// </summary>
        private async Task ExecuteDebugger(bool impersonate)
        {
            if (presenter.AdminSession.ServerBusState.Offline)
            {
                MessageBox.Show("Cannot run Test Bench in offline mode!", @"Test Bench offline", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var header = await Task.Run(() => presenter.GetWorkflowHeader(EditorTag.Identifier, EditorTag.VersionIdentifier));

            RunWorkflow?.Invoke(this, new StartDebugSessionArgs
            {
                Header = header,
                Impersonate = impersonate,
                PinnedDebugVariables = pinnedDebugVariables
            });
        }

        /// <summary>
        /// Toolbar shortcuts. The debug keys click only when their button is enabled, F9 toggles a
        /// breakpoint only while breakpoints are visible, and F5 starts an error-list refresh on
        /// the thread pool without awaiting it. Every key is still passed to base.ProcessCmdKey,
        /// and its result is returned.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.P | Keys.Alt:
                    publishButton.PerformClick();
                    break;
                case Keys.S | Keys.Alt:
                    startEditButton.PerformClick();
                    break;
                case Keys.R | Keys.Alt:
                    revertButton.PerformClick();
                    break;
                case Keys.C | Keys.Alt:
                    commitButton.PerformClick();
                    break;
                case Keys.Control | Keys.Enter:
                    if (stopButton.Enabled)
                    {
                        stopButton.PerformClick();
                    }
                    break;
                case Keys.F10:
                    if (nextButton.Enabled)
                    {
                        nextButton.PerformClick();
                    }
                    break;
                case Keys.F11:
                    if (forwardButton.Enabled)
                    {
                        forwardButton.PerformClick();
                    }
                    break;
                case Keys.F12:
                    if (playButton.Enabled)
                    {
                        playButton.PerformClick();
                    }
                    break;
                case Keys.F9:
                    if (BreakpointsService.AreBreakpointsVisible())
                    {
                        WorkflowEditor.ToggleBreakpoint();
                    }
                    break;
                case Keys.F5:
                    Task.Run(() => WorkflowEditor.UpdateErrorList());
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Versioned and plain workflows get the version dependency menu, and menu items get the
        /// menu list. For any other type, the strip is shown with whatever items it already held.
        /// </summary>
        private async void dependencyMenuButton_Click(object sender, EventArgs e)
        {
            if (presenter.IsWorkflowType(EditorTag.Identifier, ServerObjectType.VersionedWorkflow))
            {
                await CreateVersionDependencyMenuStrip(EditorTag);
            }
            else if (presenter.IsWorkflowType(EditorTag.Identifier, ServerObjectType.WorkflowMenuItem))
            {
                await CreateMenuDependencyMenuStrip(EditorTag);
            }
            else if(presenter.IsWorkflowType(EditorTag.Identifier, ServerObjectType.Workflow))
            {
                await CreateVersionDependencyMenuStrip(EditorTag);
            }
            dependencyMenuStrip.Show(PointToScreen(new Point(dependencyMenuButton.Left, dependencyMenuButton.Bottom)));
        }

        /// <summary>
        /// Rebuilds the strip: one entry per object depending on this workflow, each with Open and
        /// "Use this version...", then a separator, update-all and a dependency overview. The
        /// version actions are enabled when this is not the latest version or warnings exist; on
        /// the latest version with no warnings they stay disabled.
        /// </summary>
        private async Task CreateVersionDependencyMenuStrip(WorkflowEditorTag tag)
        {
            dependencyMenuStrip.Items.Clear();

            IEnumerable<Guid> objectIdentifiers = await dependencyCalculator.GetReverseDependencies(tag.Identifier, false);

            var allLatest = (await presenter.IsLatestVersion(tag.VersionIdentifier)).Item2;

            foreach (var objectIdentifier in objectIdentifiers)
            {
                var dependency = new ToolStripMenuItem { Text = presenter.GetDisplayName(objectIdentifier) };
                if (presenter.HasDependencyWarnings(tag.Identifier, tag.VersionIdentifier, objectIdentifier))
                {
                    dependency.Image = Resources.warning;
                }
                dependency.DropDownItems.Add("Open");
                // Indexes 0 and 1 refer to the two items just added, so they depend on this Add
                // order.
                dependency.DropDownItems[0].Click += async (_, _) => { await presenter.TryOpenObjectAsync(objectIdentifier); };
                dependency.DropDownItems.Add("Use this version...");
                dependency.DropDownItems[1].Enabled = !allLatest || presenter.HasDependencyWarnings(tag.Identifier, tag.VersionIdentifier, objectIdentifier);
                dependency.DropDownItems[1].Click += async (_, _) => { await UpdateAllVersionReferences(new[] { objectIdentifier }, tag.Identifier, tag.VersionIdentifier); };
                dependencyMenuStrip.Items.Add(dependency);
            }

            dependencyMenuStrip.Items.Add(new ToolStripSeparator());

            var updateAllButton = new ToolStripMenuItem()
            {
                Text = "Update all to use this version...",
                Enabled = !allLatest || presenter.HasDependencyWarnings(tag.Identifier, tag.VersionIdentifier)
            };
            updateAllButton.Click += async (_, _) => { await UpdateAllVersionReferences(objectIdentifiers, tag.Identifier, tag.VersionIdentifier); };
            dependencyMenuStrip.Items.Add(updateAllButton);

            var dependencyGraph = new ToolStripMenuItem { Text = "Dependency overview..." };
            // The tree is built each time the overview opens, from the identifiers captured when
            // the strip was built.
            dependencyGraph.Click += async (o, args) =>
            {
                using (var form = new DependencyGraphForm())
                {
                    DependencyTree dataSet = await dependencyTreeFactory.CreateDependencyTree(objectIdentifiers, tag.Identifier);
                    form.FillTreeView(dataSet);
                    form.ShowDialog();
                }
            };
            dependencyMenuStrip.Items.Add(dependencyGraph);
        }

        /// <summary>
        /// Lists the menus that contain this workflow and an add-to-menu entry, disabled for seed
        /// workflows as the commit check requires. Only when other objects depend on it does it
        /// append the same per-object and update-all entries as the version strip. Here update-all
        /// is enabled by OR-ing the per-object warnings.
        /// </summary>
        private async Task CreateMenuDependencyMenuStrip(WorkflowEditorTag tag)
        {
            dependencyMenuStrip.Items.Clear();

            foreach (var menuIdentifier in presenter.GetMenuIdentifierDependingOnServerObject(tag.Identifier).ToArray())
            {
                var openMenuButton = new ToolStripMenuItem { Text = "Open \"" + presenter.GetMenuDisplayName(menuIdentifier) + "\"" };
                openMenuButton.Click += (_, _) => { presenter.TryOpenMenu(menuIdentifier); };
                dependencyMenuStrip.Items.Add(openMenuButton);
            }

            var addToMenuButton = new ToolStripMenuItem { Text = "Add workflow to menu...", Enabled = !presenter.IsSeedWorkflow(tag.Identifier) };
            addToMenuButton.Click += (_, _) =>
            {
                // The picker opens anchored at the dependency button's right side. After a pick
                // the workflow is added to the menu, then the toolbar is rebuilt and the picker
                // closed through Invoke.
                ServerContentPickForm pickForm = new ServerContentPickForm(ServerContentPickerControl.ItemFlags.Menus, ArrowDirection.Up);
                pickForm.ExcludeVersion = true;
                Point pickPoint = PointToScreen(new Point(dependencyMenuButton.Location.X + dependencyMenuButton.Width - 7, dependencyMenuButton.Location.Y + dependencyMenuButton.Height / 2));
                pickForm.AnchorPoint = pickPoint;
                pickForm.Pick += async menuIdentifier =>
                {
                    await progressService.ExecuteWithProgress(presenter.AddServerObjectToMenuAsync(tag.Identifier, menuIdentifier));
                    Invoke((Action)(async () =>
                    {
                        await UpdateMenuButtonState();
                        pickForm.Close();
                    }));
                };
                pickForm.Show();
            };
            dependencyMenuStrip.Items.Add(addToMenuButton);

            var linkedIdentifiers = await dependencyCalculator.GetReverseDependencies(tag.Identifier, false);

            if (linkedIdentifiers.Any())
            {
                dependencyMenuStrip.Items.Add(new ToolStripSeparator());

                bool anyLinkedHaveWarning = false;
                var allLatest = (await presenter.IsLatestVersion(tag.VersionIdentifier)).Item2;

                foreach (var linkedIdentifier in linkedIdentifiers)
                {
                    // A null display name becomes an empty entry text.
                    var dependency = new ToolStripMenuItem { Text = presenter.GetDisplayName(linkedIdentifier) ?? "" };
                    if (presenter.HasDependencyWarnings(tag.Identifier, tag.VersionIdentifier, linkedIdentifier))
                    {
                        dependency.Image = Resources.warning;
                        anyLinkedHaveWarning = true;
                    }
                    dependency.DropDownItems.Add("Open");
                    dependency.DropDownItems[0].Click += async (_, _) => { await presenter.TryOpenObjectAsync(linkedIdentifier); };
                    dependency.DropDownItems.Add("Use this version...");
                    dependency.DropDownItems[1].Enabled = !allLatest || presenter.HasDependencyWarnings(tag.Identifier, tag.VersionIdentifier, linkedIdentifier);
                    dependency.DropDownItems[1].Click += async (_, _) => { await UpdateAllVersionReferences(new[] { linkedIdentifier }, tag.Identifier, tag.VersionIdentifier); };
                    dependencyMenuStrip.Items.Add(dependency);
                }

                var updateAllButton = new ToolStripMenuItem()
                {
                    Text = "Update all to use this version...",
                    Enabled = !allLatest || anyLinkedHaveWarning
                };
                updateAllButton.Click += async (_, _) => { await UpdateAllVersionReferences(linkedIdentifiers, tag.Identifier, tag.VersionIdentifier); };
                dependencyMenuStrip.Items.Add(updateAllButton);

                var dependencyGraph = new ToolStripMenuItem { Text = "Dependency overview..." };
                dependencyGraph.Click += async (o, args) =>
                {
                    using (var form = new DependencyGraphForm())
                    {
                        DependencyTree dataSet = await dependencyTreeFactory.CreateDependencyTree(linkedIdentifiers, tag.Identifier);
                        form.FillTreeView(dataSet);
                        form.ShowDialog();
                    }
                };
                dependencyMenuStrip.Items.Add(dependencyGraph);
            }
        }

        /// <summary>
        /// Asks for update options, then finds the reverse dependencies, transitively when chosen.
        /// Objects locked by other users are listed for confirmation and excluded from the update,
        /// which runs on the shared progress form. Each version the updater reports as modified is
        /// announced through ToggleToVersion.
        /// </summary>
        private async Task UpdateAllVersionReferences(IEnumerable<Guid> objectIdentifiersToUpdate, Guid identifier, Guid versionIdentifier)
        {
            using (var optionsForm = new VersionUpdateOptionsForm())
            {
                if (optionsForm.ShowDialog() == DialogResult.OK)
                {
                    DependencyUpdateOptions options = new DependencyUpdateOptions
                    {
                        UpdateTransitiveDependencies = optionsForm.UpdateTransitiveDependencies,
                        UpdateIncludedWorkflows = optionsForm.UpdateIncludedWorkflows,
                        UpdateLinkedWorkflows = optionsForm.UpdateLinkedWorkflows,
                        UpdateSuitcaseItems = optionsForm.UpdateSuitcaseItems,
                        PublishWorkflows = optionsForm.PublishWorkflows,
                        CommitComment = optionsForm.CommitComment
                    };
                    IEnumerable<Guid> dependencyObjectIdentifiers = await dependencyCalculator.GetReverseDependencies(identifier, options.UpdateTransitiveDependencies);

                    // A deferred query: lock state is read when the names are built and again
                    // whenever ExcludedServerObjects is enumerated.
                    var lockedObjectIdentifiers = dependencyObjectIdentifiers.Where(id => presenter.IsLockedByOtherUser(id));
                    string[] lockedObjectDisplayNames = lockedObjectIdentifiers.Select(o => presenter.GetDisplayNameWithLockedByInfo(o)).ToArray();
                    if (lockedObjectDisplayNames.Any())
                    {
                        if (MessageBox.Show("The following workflows are locked by other users: " + string.Join(", ", lockedObjectDisplayNames) + "\n\rPress OK to continue or cancel to abort.", "Locked workflows", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                    progressForm.RunTask(async () =>
                    {
                        options.ExcludedServerObjects = lockedObjectIdentifiers;
                        Container container = ModelSerializer.GetContainer(WorkflowEditor);
                        DependencyWorkflowTarget target = new DependencyWorkflowTarget(identifier, versionIdentifier, container);
                        return await dependencyUpdater.UpdateVersionReferences(objectIdentifiersToUpdate, target, options); //Returns a IEnumerable<DesignerVersionIdentifier>, for each Workflow that has been modified.
                    }, versionIds =>
                    {
                        // The result arrives as object and is cast, so the task above must return
                        // IEnumerable<DesignerVersionIdentifier>.
                        foreach (var designerVersionIdentifier in (IEnumerable<DesignerVersionIdentifier>)versionIds)
                        {
                            ToggleToVersion?.Invoke(this, designerVersionIdentifier);
                        }
                    }, exception => true);
                    // These run as soon as RunTask returns.
                    UpdatePanels?.Invoke(this, EventArgs.Empty);
                    await UpdateMenuButtonState();
                }
            }
        }

        /// <summary>
        /// Repeats the publish checks, dependency resolution and blocking-problem analysis, but
        /// without a progress form. It returns silently when another user holds the lock. Only a
        /// workflow free of blocking problems opens the share form, anchored just below the share
        /// button.
        /// </summary>
        private async void shareButton_Click(object sender, EventArgs e)
        {
            if (presenter.IsLockedByOtherUser(EditorTag.Identifier))
            {
                return;
            }
            var workflowItemsProvider = new WorkflowItemsProvider();
            var canvasItemList = WorkflowEditor.ObjectCanvas.Items.OfType<ImageItem>().ToList();

            var problem = await workflowItemsProvider.AddDependingWorkflowsFromItems(canvasItemList, presenter);
            if (problem != null)
            {
                MessageBox.Show("A workflow dependency could not be resolved.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var problems = await CreateWorkflowProblemsReport(workflowItemsProvider, canvasItemList);
            if (problems.BlockCompilation(WorkflowCompilationTarget.Runtime))
            {
                WorkflowEditor.PropagateErrorList(problems.Problems);

                MessageBox.Show("Can not share workflow with errors.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var anchorPoint = PointToScreen(new Point(shareButton.Location.X + (shareButton.Width / 2), shareButton.Location.Y + shareButton.Height - 7));

            var shareForm = new ShareForm(presenter, EditorTag.Identifier, EditorTag.VersionIdentifier);
            shareForm.AnchorPoint = anchorPoint;
            CoverForm.Show(ParentForm, shareForm);
        }

        /// <summary>
        /// Same as play, but requests impersonation; the item belongs to the context menu on both
        /// the play and next buttons.
        /// </summary>
        private async Task runAsOtherUserToolStripMenuItem_Click()
        {
            await ExecuteDebugger(true);
        }
    }
}
