/*
 * A WinForms user control that hosts a workflow diagram canvas (ObjectCanvas) and connects it to
 * the services around it. Its constructors wire everything up in a set order: dependency
 * calculation, canvas ownership and events, swimlane mode, menu icons, the application package
 * service, breakpoints and the debugger clipboard callback. OnLoad then installs the canvas
 * adornment selectors. Canvas changes are passed to listeners through the Changed and BecameDirty
 * events. The control also picks a connector provider for the owning application package, edits
 * swimlane settings through a popup form, and keeps a nested subworkflow editor in line when the
 * server object changes.
 */
namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    using ElbeRix.Flow.Communication;
    using ElbeRix.Flow.Connector.Designer;
    using ElbeRix.Flow.Designer.Analysis;
    using ElbeRix.Flow.Designer.Attributes;
    using ElbeRix.Flow.Designer.Canvas;
    using ElbeRix.Flow.Designer.Canvas.Extensions;
    using ElbeRix.Flow.Designer.Canvas.Items;
    using ElbeRix.Flow.Designer.Canvas.Swimlanes;
    using ElbeRix.Flow.Designer.CanvasItems;
    using ElbeRix.Flow.Designer.Controls;
    using ElbeRix.Flow.Designer.Data;
    using ElbeRix.Flow.Designer.Debugging;
    using ElbeRix.Flow.Designer.Dependency;
    using ElbeRix.Flow.Designer.Forms;
    using ElbeRix.Flow.Designer.Interfaces;
    using ElbeRix.Flow.Designer.MessagePassing;
    using ElbeRix.Flow.Designer.Presenter;
    using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
    using ElbeRix.Flow.Designer.Services.Breakpoints;
    using ElbeRix.Flow.Designer.Swimlanes;
    using ElbeRix.Flow.Engine.Model.Variables;
    using ElbeRix.Framework;
    using ElbeRix.Framework.DotNet;
    using ElbeRix.Framework.WinForms;
    using ScintillaNET;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using WeifenLuo.WinFormsUI.Docking;


    public partial class WorkflowModelControl : UserControl
    {
        #region Fields
        /// <summary>
        /// Built once in the constructor from Presenter, so Presenter must be assigned before it.
        /// </summary>
        private readonly IDependencyCalculator dependencyCalculator;
        /// <summary>
        /// Set only by the internal constructor; controls built through the protected constructor
        /// keep it null, and the WorkflowEditorTag property then throws.
        /// </summary>
        private readonly WorkflowEditorTag workflowEditorTag;
        /// <summary>
        /// Created in OnLoad, so it is null until the control has loaded.
        /// </summary>
        private ArrowItemAdornment _adornmentNoBacking;
        private ArrowItem _currentArrow;

        private Scintilla sourceCodeEditor;
        private string originalSourceCode;

        private int currentEndStep;
        private bool isReadOnlyPanelVisible;
        private MenuItem sourceCodeEditorUndoMenuItem;
        private MenuItem sourceCodeEditorRedoMenuItem;
        private MenuItem sourceCodeEditorCutMenuItem;
        private MenuItem sourceCodeEditorCopyMenuItem;
        private MenuItem sourceCodeEditorPasteMenuItem;
        private MenuItem sourceCodeEditorSelectAllMenuItem;
        private MenuItem sourceCodeEditorGoToLineMenuItem;
        private MenuItem sourceCodeEditorSearchMenuItem;
        private MenuItem sourceCodeEditorReplaceMenuItem;

        /// <summary>
        /// The subworkflow editor currently open under this control; when it is null,
        /// ServerObjectVersionChanged skips the reopen-or-close step.
        /// </summary>
        private SubWorkflowModelControl _subworkflowControl;
        private int menuPanelHeight;
        private int readOnlyPanelHeight;
        private readonly IMessageHandler<IRealignableForm> realignableFormMessageHandler;

        private IContainer components;
        private ToolStripButton sourceCodeToolStripBtnGotoLine;
        private ToolStripButton sourceCodeToolStripBtnRevertChanges;
        private ToolStripButton sourceCodeToolStripBtnApplyChanges;
        private ToolStripButton sourceCodeToolStripBtnReplace;
        private ToolStripButton sourceCodeToolStripBtnSearch;
        private ToolStripButton sourceCodeToolStripBtnSelectAll;
        private ToolStripButton sourceCodeToolStripBtnCopy;
        private ToolStripButton sourceCodeToolStripBtnCut;
        private ToolStripButton sourceCodeToolStripBtnPaste;
        private ToolStripSeparator sourceCodeToolStripSeparator1;
        private ToolStripSeparator sourceCodeToolStripSeparator2;
        private ToolStripSeparator sourceCodeToolStripSeparator3;
        private ToolStripSeparator sourceCodeToolStripSeparator4;
        private ToolStripButton sourceCodeToolStripBtnRedo;
        private ToolStripButton sourceCodeToolStripBtnUndo;
        private ToolStripButton sourceCodeToolStripBtnEnableEditing;
        private ToolStrip sourceCodeToolStrip;
        private Label sourceCodeMessageLabel;
        private ElbeRix.Controls.ColoredPanel sourceCodeMessagePanel;
        private Panel sourceCodeToolbarPanel;
        private Panel sourceCodePanel;
        private ToolStripMenuItem createMachineTaskMenuItem;
        private ToolStripMenuItem createUserTaskToolStripMenuItem;
        private ToolStripMenuItem createDecisionTaskToolStripMenuItem;
        private ToolStripMenuItem ZoomInMenuItem;
        private ToolStripMenuItem ZoomOutMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem alignAutomaticallyMenuItem;
        private ToolStripMenuItem alignEverythingMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem workflowsToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem closeToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem clearToolStripMenuItem;
        private ContextMenuStrip itemContextMenu;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem showDebugInformationToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ContextMenuStrip arrowItemContextMenu;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem machineTaskToolStripMenuItem;
        private ToolStripMenuItem userTaskToolStripMenuItem;
        private ToolStripMenuItem decisionTaskToolStripMenuItem;
        private ToolStripMenuItem stateMenuItem;
        private ToolStripMenuItem yellowMenuItem;
        private ToolStripMenuItem redMenuItem;
        private ToolStripMenuItem greenMenuItem;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem noneMenuItem;
        private ToolStripMenuItem highlightTransactionsMenuItem;
        private ToolStripMenuItem checkForErrorsToolStripMenuItem;
        private ToolStripMenuItem showSourceCodeToolStripMenuItem;
        private ToolStripMenuItem selectEverythingEastOfItemToolStripMenuItem;
        private ToolStripMenuItem selectEverythingWestOfItemToolStripMenuItem;
        private ToolStripMenuItem blueMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem createAnnotationItemToolStripMenuItem;
        private ToolStripMenuItem assertionTaskToolStripMenuItem;
        private ToolStripMenuItem createAssertionTaskToolStripMenuItem;
        private ToolStripMenuItem createTerminateItemToolStripMenuItem;
        private ToolStripMenuItem editConfigurationToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ContextMenuStrip connectableItemContextMenu;
        private ToolStripMenuItem addSequenceArrowToolStripMenuItem;
        private ToolStripMenuItem addBezierSequenceArrowToolStripMenuItem;
        private ToolStripMenuItem addDataArrowToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem deleteItemToolStripMenuItem;
        private ToolStripMenuItem addPointToolStripMenuItem;
        private ToolStripMenuItem removePointToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem removeArrowToolStripMenuItem;
        private ContextMenuStrip annotationItemContextMenu;
        private ToolStripMenuItem deleteAnnotationToolStripMenuItem;
        private ContextMenuStrip canvasContextMenu;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem beginsTransactionToolStripMenuItem;
        private ToolStripMenuItem endsTransactionToolStripMenuItem;
        private ToolStripSeparator toolStripTransactionSeparator;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem showVariablesToolStripMenuItem;
        private ToolStripMenuItem startTransactionHereToolStripMenuItem;
        private ToolStripMenuItem endTransactionHereToolStripMenuItem;
        private ToolStripMenuItem includedWorkflowToolStripMenuItem;
        private ToolStripMenuItem logPointToolStripMenuItem;
        private ToolStripMenuItem terminateStripMenuItem;
        private ToolStripMenuItem createLogPointItemToolStripMenuItem;
        private ToolStripMenuItem assignmentToolStripMenuItem;
        private ToolStripMenuItem createAssignmentItemToolStripMenuItem;
        private ToolStripMenuItem createTableToolStripMenuItem;
        private ToolStripMenuItem tableItemToolStripMenuItem;
        private ToolStripMenuItem removeSwimlaneMenuItem;
        private ToolStripMenuItem removePhaseMenuItem;
        private ToolStripMenuItem addPhaseOnLeftMenuItem;
        private ToolStripMenuItem addPhaseOnRightMenuItem;
        private ToolStripMenuItem createSplitStepToolStripMenuItem;
        private ToolStripMenuItem createJoinStepToolStripMenuItem;
        private ToolStripMenuItem createIncludedWorkflowItemToolStripMenuItem;
        private ToolStripMenuItem splitStepToolStripMenuItem;
        private ToolStripMenuItem joinStepToolStripMenuItem;
        private ToolStripMenuItem createScriptStepToolStripMenuItem;
        private ToolStripMenuItem scriptStepToolStripMenuItem;
        private FlowHelpProvider flowHelpProvider1;
        /// <summary>
        /// The drawing surface that holds the items, revision history and dirty flag; most of this
        /// control's state is read from or written to it.
        /// </summary>
        public ObjectCanvas ObjectCanvas;
        private ToolStripMenuItem createCheckpointToolStripMenuItem;
        private ToolStripMenuItem createOfflineResourceToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem createWormholeToolStripMenuItem;
        private ToolStripMenuItem checkpointToolStripMenuItem;
        private ToolStripMenuItem toggleBreakpointToolStripMenuItem;
        private ToolStripMenuItem copyCurrentVariablesMenuItem;
        private ToolStripMenuItem deleteAllBreakpointsToolStripMenuItem;
        private ToolStripMenuItem createEventStepToolStripMenuItem;
        #endregion


        /// <summary>
        /// Throws rather than returning null, so callers that can run on subworkflow editors, which
        /// never get a tag, should use MyTagOrNull.
        /// </summary>
        internal WorkflowEditorTag WorkflowEditorTag
        {
            get
            {
                if (workflowEditorTag == null)
                {
                    throw new ProgrammerSanityException("WorkflowEditorTag is null.");
                }
                return workflowEditorTag;
            }
        }

        /// <summary>
        /// Reads the public Tag rather than the field, so it yields null when Tag is unset or holds
        /// an object of another type.
        /// </summary>
        internal WorkflowEditorTag MyTagOrNull => this.Tag as WorkflowEditorTag;

        #region Properties

        public bool InRepairMode { get; set; }

        public ElbeRix.Framework.Localization.Language[] Languages { get; set; }

        public Elberix.Flow.Studio.Common.ProgressService ProgressService { get; }

        public IBreakpointService BreakpointsService { get; }

        public IRequiredVariablesService RequiredVariablesService { get; }

        /// <summary>
        /// Get the Owning Application DomainObject for this control.  If this is running just as a workflow, it will be empty.
        /// </summary>
        public Guid ApplicationPackageId
        {
            get
            {
                // Resolves in two steps: the tag's Identifier, or Guid.Empty with no tag, is
                // looked up as a server object, and that object's package id is returned. For
                // example, with no tag Guid.Empty is looked up, and if no object is found the
                // result is Guid.Empty.
                Guid id = this.MyTagOrNull?.Identifier ?? Guid.Empty;

                return this.ApplicationPackageService.ApplicationPackagePresenter.GetServerObjectOrNull(id)?.ApplicationPackageId ?? Guid.Empty;
            }
        }
        #endregion

        /// <summary>
        /// Gets the variable universe for the current workflow. Throws an exception if the workflow does not compile cleanly.
        /// </summary>
        /// <returns>A <see cref="Task{WorkflowVariableCollection}"/>.</returns>
        public async Task<WorkflowVariableCollection> GetVariableUniverseOrThrow()
        {
            // Runs a full analysis of this control on each call, with no caching; any exception
            // from the analysis passes through the await to the caller.
            IAnalysisResult analysisResult = await WorkflowAnalysis.MakeAnalysis(this);
            return analysisResult.DefaultUniverse;
        }

        #region Methods
        /// <summary>
        /// Update the connector provider, based on the values of the components.
        /// </summary>
        public void UpdateConnectorProvider()
        {
            // ApplicationPackageId is worked out again on every call, so the provider follows the
            // current tag.
            this.UpdateConnectorProvider(this.ApplicationPackageId);
        }

        protected void UpdateConnectorProvider(Guid package)
        {
            // The short-circuit means the service is not asked on the first call; after that the
            // existing provider is kept unless the service reports that the package needs a new
            // one.
            if (this.ConnectorProvider == null || this.ApplicationPackageService.NeedNewConnectorProvider(this.ConnectorProvider, package))
            {
                this.ConnectorProvider = this.ApplicationPackageService.GetConnectorProvider(package);
            }
        }
        #endregion

        /// <summary>
        /// First throws InvalidOperationException when the canvas has no InitialStepItem; when one
        /// exists, the cast always succeeds.
        /// </summary>
        internal InitialStepItem InitialStepItem => this.ObjectCanvas.Items.First(i => i is InitialStepItem) as InitialStepItem;

        #region Properties

        /// <summary>
        /// No separate flag is kept; reading and writing go straight to the canvas.
        /// </summary>
        public bool IsDirty
        {
            get { return this.ObjectCanvas.IsDirty; }
            set { this.ObjectCanvas.IsDirty = value; }
        }

        public event EventHandler<bool> EditStatusChanged;

        public event EventHandler CreateNewWorkflow;

        /// <summary>
        /// Raised only by OnBecameDirty, which passes on the original sender.
        /// </summary>
        public event EventHandler BecameDirty;

        /// <summary>
        /// Raised when the canvas raises Changed, with this control as the sender.
        /// </summary>
        public event EventHandler Changed;

        internal WorkflowHeader WorkflowHeader { get; set; }

        public Guid SuperiorObjectIdentifier { get; set; }

        public string FileName { get; set; }

        internal DebugSession DebugSession { get; set; }

        internal DockPanel MainDockPanel { get; private set; }

        public Guid? LatestSavedRevisionId { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for top-level editors: it chains with subworkflow set to false, then stores
        /// the tag in both the field and Tag so WorkflowEditorTag and MyTagOrNull agree. While the
        /// chained constructor runs, both are still null.
        /// </summary>
        internal WorkflowModelControl(WorkflowDocumentPresenter presenter,
            bool isMachineWorkflow,
            DockPanel mainDockPanel,
            IMessageHandler<IRealignableForm> realignableFormMessageHandler,
            WorkflowEditorTag editorTag)
            : this(presenter, isMachineWorkflow, false, mainDockPanel, realignableFormMessageHandler)
        {
            this.workflowEditorTag = editorTag;
            this.Tag = this.workflowEditorTag;
        }

        protected WorkflowModelControl(WorkflowDocumentPresenter presenter,
            bool isMachineWorkflow, 
            bool subworkflow,
            DockPanel mainDockPanel,
            IMessageHandler<IRealignableForm> realignableFormMessageHandler)
        {
            // These assignments come before dependencyCalculator is built, because that
            // construction reads Presenter.
            this.MainDockPanel = mainDockPanel;
            this.realignableFormMessageHandler = realignableFormMessageHandler;
            this.Presenter = presenter;
            this.IsSubworkflowEditor = subworkflow;
            this.dependencyCalculator = new DependencyCalculator(this.Presenter, new WorkflowSerializerWrapper(), new CanvasItemDependencyCalculator());
            // Every statement that touches ObjectCanvas or the menu items comes after this
            // WinForms designer initialisation call.
            InitializeComponent();
            this.ObjectCanvas.Owner = this;
            // Created before ApplicationPackageService, which is constructed with it below.
            this.ProgressService = new Elberix.Flow.Studio.Common.ProgressService(this, 6);
            // The control subscribes to canvas events but never unsubscribes; the subscriptions
            // last as long as the canvas.
            this.ObjectCanvas.RevisionManager.RevisionEventLogChanged += this.OnRevisionEventLogChanged;
            this.DragDrop += OnDragDrop;
            this.ObjectCanvas.Changed += this.ObjectCanvasOnChanged;

            // Machine workflows get the tiled swimlane pattern as the background; other workflows
            // get a flat background colour.
            if (isMachineWorkflow)
            {
                this.ObjectCanvas.BackgroundImage = Swimlane.MachineSwimlanePattern;
            }
            else
            {
                this.ObjectCanvas.BackColor = "#ddeeed".GetFromHex();
            }

            this.ObjectCanvas.DefaultSwimlaneMode = isMachineWorkflow ? SwimlaneMode.Machine : SwimlaneMode.User;
            // Subworkflow editors turn swimlanes off, and swimlanes stay on only for top-level
            // editors.
            this.ObjectCanvas.EnableSwimlanes = !subworkflow;

            this.ObjectCanvas.SwimlanePhaseConfiguration = new SwimlanePhaseConfiguration();
            this.SetupMenuIcons();

            // This control owns the service: the Disposed handler disposes it, but only if it is
            // this concrete type.
            this.ApplicationPackageService = new Services.ApplicationPackageService(this.ProgressService, new ApplicationPackageConfigurationPresenter());
            // The breakpoint service is a single shared instance, so toggles made here act on the
            // same service as every other editor.
            this.BreakpointsService = BreakpointService.Instance;
            // The callback ignores null or empty text. Otherwise it puts the text on the clipboard
            // with a marker prefix, marshalled to the UI thread because the clipboard has to be
            // set from that thread.
            this.RequiredVariablesService = new Debugging.RequiredVariablesService(text =>
            {
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }

                InvokeIfRequired(this, () =>
                {
                    Clipboard.SetText("[_COPIED_FROM_DEBUGGER_]" + text);
                });
            });

            // Ties disposal of the owned application package service to the control's own
            // disposal.
            this.Disposed += this.WorkflowModelControlDisposed;
        }

        /// <summary>
        /// Control.Invoke is synchronous, so a background caller waits until the UI thread has run
        /// the action; on the UI thread the action runs directly.
        /// </summary>
        private static void InvokeIfRequired(Control control, MethodInvoker action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
                return;
            }

            action();
        }

        public void ToggleBreakpoint()
        {
            // The shared breakpoint service decides which canvas item is affected, given this
            // control's canvas.
            this.BreakpointsService.ToggleBreakpoint(this.ObjectCanvas);
        }

        public Presenter.WorkflowDocumentPresenter Presenter { get; }

        /// <summary>
        /// Keeps the nested subworkflow editors in line after a server object update. If the open
        /// subworkflow still has a matching item on this canvas, its editor is reopened on that
        /// item; if it does not, the whole child chain is closed. Otherwise the call passes down to
        /// the first child SubWorkflowModelControl, so each level handles its own nested editor.
        /// </summary>
        public async ValueTask ServerObjectVersionChanged()
        {
            var close = false;
            if (_subworkflowControl != null)
            {
                // Items are matched by SubworkflowIdentifier; when no SubworkflowItem has that
                // identifier, the subworkflow has been removed and its editor must close.
                SubworkflowItem selectedItem = this.ObjectCanvas
                    .Items
                    .OfType<SubworkflowItem>().FirstOrDefault(x => x.Configuration.SubworkflowIdentifier == this._subworkflowControl.SubworkflowIdentifier);

                if (selectedItem != null)
                {
                    await this._subworkflowControl.OpenEditor(selectedItem);
                }
                else
                {
                    close = true;
                }
            }

            if (close)
            {
                this.CloseChildSubWorkflowModelControl();
            }
            else
            {
                // Runs both when no subworkflow editor is tracked and after a reopen, so deeper
                // levels are updated as well.
                var childWorkflow = this.Controls
                    .OfType<SubWorkflowModelControl>().FirstOrDefault();

                if (childWorkflow != null)
                {
                    await childWorkflow.ServerObjectVersionChanged();
                }
            }
        }

        /// <summary>
        /// Closes from the deepest level up: the child closes its own children first, then this
        /// level closes its editor, passing true.
        /// </summary>
        private void CloseChildSubWorkflowModelControl()
        {
            var childWorkflow = this.Controls
                .OfType<SubWorkflowModelControl>().FirstOrDefault();
            childWorkflow?.CloseChildSubWorkflowModelControl();
            this.CloseSubworkflowEditor(true);
        }

        /// <summary>
        /// Disposes only when the service is the concrete ApplicationPackageService type created in
        /// the constructor; any other implementation is left alone.
        /// </summary>
        private void WorkflowModelControlDisposed(object sender, EventArgs e)
        {
            if (this.ApplicationPackageService is Services.ApplicationPackageService a)
            {
                a.Dispose();
            }
        }

        public bool IsSubworkflowEditor { get; }
        #endregion


        #region Swimlanes

        public IConnectorProvider ConnectorProvider { get; protected set; }

        public IApplicationPackageService ApplicationPackageService { get; }

        /// <summary>
        /// An async void event handler, so exceptions after the first await are not returned to the
        /// caller. Clicks from senders that are not a Swimlane are ignored.
        /// </summary>
        private async void SwimlaneContainerOnConfigButtonClicked(object sender, EventArgs eventArgs)
        {
            if (!(sender is Swimlane swimlane))
            {
                return;
            }

            var form = new SwimLaneForm();
            // The form opens read-only when the canvas is not editable.
            form.SetIsEditable((this.ObjectCanvas.IsEditable));

            RectangleF hitArea = swimlane.SwimlaneButton.GetHitArea();
            // The popup is anchored at the right edge and vertical middle of the swimlane's
            // button, converted from workspace to canvas to screen coordinates. For example, a hit
            // area with Right 120, Top 40 and Height 20 gives the workspace point (120, 50).
            form.AnchorPoint = this.ObjectCanvas.PointToScreen(this.ObjectCanvas.ScreenPointAtWorkspacePoint(new Point((int)hitArea.Right, (int)(hitArea.Top + (hitArea.Height / 2)))));

            // Binding is awaited before Save is attached, so the handler sees the form already
            // filled from the swimlane.
            await form.Bind(swimlane, MyTagOrNull?.Identifier);
            form.Save += (object s, EventArgs args) =>
            {
                // One revision wraps the whole save, so the property changes and the crossing
                // refresh are undone together.
                this.ObjectCanvas.RevisionManager.StartRevision("Save swimlane configuration", null);

                bool isDirty = false;
                // A null form name counts as a change, because the null-conditional gives null,
                // which is not true. A null Roles list on the swimlane also counts as a change and
                // keeps SequenceEqual from seeing a null source.
                isDirty = isDirty || form.SwimlaneName?.Equals(swimlane.Name) != true;
                isDirty = isDirty || !form.SwimlaneMode.Equals(swimlane.SwimlaneMode);
                isDirty = isDirty || swimlane.Roles == null || !form.Roles.SequenceEqual(swimlane.Roles);
                isDirty = isDirty || !form.RunSeedsOffline.Equals(swimlane.RunSeedsOffline);
                isDirty = isDirty || !form.SelectedColor.Equals(swimlane.BackColor);

                // Every property is written back even when nothing changed; Roles becomes a new
                // list copied from the form.
                swimlane.Name = form.SwimlaneName;
                swimlane.SwimlaneMode = form.SwimlaneMode;
                swimlane.Roles = form.Roles.ToList();
                swimlane.BackColor = form.SelectedColor;
                swimlane.RunSeedsOffline = form.RunSeedsOffline;

                // Only a real change marks the canvas dirty and repaints it, so cancelling without
                // edits leaves IsDirty as it was.
                if (isDirty)
                {
                    this.ObjectCanvas.IsDirty = true;
                    this.ObjectCanvas.Invalidate();
                }

                // Swimlane crossings are refreshed on every save, inside the open revision, before
                // it is finished.
                this.RefreshSwimlaneCrossings();
                this.ObjectCanvas.RevisionManager.FinishRevision();
            };

            // Uses the active form when the control has no parent form.
            Elberix.Flow.Studio.Common.Forms.CoverForm.Show(this.ParentForm ?? Form.ActiveForm, form);
        }
        #endregion

        private void SetupMenuIcons()
        {
            // The chained assignment gives the context menu item and the create menu item the same
            // 16-pixel image for each step type.
            this.assertionTaskToolStripMenuItem.Image = this.createAssertionTaskToolStripMenuItem.Image = ImageManager.GetImageBySize("assertion", 16);
            this.assignmentToolStripMenuItem.Image = this.createAssignmentItemToolStripMenuItem.Image = ImageManager.GetImageBySize("assignment", 16);
            this.checkpointToolStripMenuItem.Image = this.createCheckpointToolStripMenuItem.Image = ImageManager.GetImageBySize("checkpoint", 16);
            this.machineTaskToolStripMenuItem.Image = this.createMachineTaskMenuItem.Image = ImageManager.GetImageBySize("machine-step", 16);
            this.userTaskToolStripMenuItem.Image = this.createUserTaskToolStripMenuItem.Image = ImageManager.GetImageBySize("user", 16);
            this.decisionTaskToolStripMenuItem.Image = this.createDecisionTaskToolStripMenuItem.Image = ImageManager.GetImageBySize("decision", 16);
            this.logPointToolStripMenuItem.Image = this.createLogPointItemToolStripMenuItem.Image = ImageManager.GetImageBySize("logpoint", 16);
            this.terminateStripMenuItem.Image = this.createTerminateItemToolStripMenuItem.Image = ImageManager.GetImageBySize("end", 16);
            this.createAnnotationItemToolStripMenuItem.Image = ImageManager.GetImageBySize("annotation", 16);
            this.tableItemToolStripMenuItem.Image = this.createTableToolStripMenuItem.Image = ImageManager.GetImageBySize("table", 16);
            this.includedWorkflowToolStripMenuItem.Image = this.createIncludedWorkflowItemToolStripMenuItem.Image = ImageManager.GetImageBySize("included-workflow-item", 16);
            this.joinStepToolStripMenuItem.Image = this.createJoinStepToolStripMenuItem.Image = ImageManager.GetImageBySize("join", 16);
            this.splitStepToolStripMenuItem.Image = this.createSplitStepToolStripMenuItem.Image = ImageManager.GetImageBySize("split", 16);
            this.scriptStepToolStripMenuItem.Image = this.createScriptStepToolStripMenuItem.Image = ImageManager.GetImageBySize("script", 16);
            this.createOfflineResourceToolStripMenuItem.Image = ImageManager.GetImageBySize("suitcase", 16);
            this.createEventStepToolStripMenuItem.Image = ImageManager.GetImageBySize("event", 16);
        }

        protected override void OnLoad(EventArgs e)
        {
            // The adornment is created before the selectors are given to the canvas, and all of
            // this comes before base.OnLoad, so Load subscribers find the selectors already in
            // place.
            this._adornmentNoBacking = SequenceArrowAdornment.CreateNoBackingAdornment();
            this.ObjectCanvas.ArrowAdornmentSelector = this.SetAdornmentsForArrowItem;
            this.ObjectCanvas.BoundedItemAdornmentSelector = this.SetAdornmentsForBoundedItem;

            base.OnLoad(e);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // A PasteBucket is accepted only when the canvas is in edit mode, editable, and has no
            // half-drawn arrow. File drops are accepted as Copy whatever the canvas state.
            if (e.Data.GetDataPresent(typeof(PasteBucket)) && this.ObjectCanvas.InEditMode && this.ObjectCanvas.IsEditable && !this.ObjectCanvas.HasNonCompleteArrow)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            // Uses the same rules as OnDragEnter; the two must stay identical, or the cursor
            // effect changes part way through a drag.
            if (e.Data.GetDataPresent(typeof(PasteBucket)) && this.ObjectCanvas.InEditMode && this.ObjectCanvas.IsEditable && !this.ObjectCanvas.HasNonCompleteArrow)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// The first matching case wins, so if one item type derives from another, the more derived
        /// case must stay above it. Types not listed get the generic "Item Text".
        /// </summary>
        private string CreateDefaultTextForTextLabel(BoundedItem item)
        {
            switch (item)
            {
                case UserTaskItem _:
                    return "User Step";
                case MachineTaskItem _:
                    return "Machine Step";
                case TableItem _:
                    return "Table";
                case CheckpointItem _:
                    return "Checkpoint";
                case ScriptTaskItem _:
                    return "Script Step";
                case AssignmentItem _:
                    return "Assignment";
                case AssertTaskItem _:
                    return "Assertion Step";
                case LogPointItem _:
                    return "Log Point";
                case DecisionTaskItem _:
                    return "Decision Step";
                case SuitcaseItem _:
                    return "Offline Resource";
                case IncludedWorkflowItem _:
                    return "Included Workflow";
                default:
                    return "Item Text";
            }
        }

        protected void OnBecameDirty(object sender, EventArgs args)
        {
            // Forwards the original sender unchanged; listeners see whoever marked the canvas
            // dirty, not this control.
            this.BecameDirty?.Invoke(sender, args);
        }

        private void ObjectCanvasOnChanged(object sender, EventArgs eventArgs)
        {
            // Replaces the canvas sender with this control, so listeners always receive the editor
            // itself.
            this.Changed?.Invoke(this, eventArgs);
        }
    }
}
