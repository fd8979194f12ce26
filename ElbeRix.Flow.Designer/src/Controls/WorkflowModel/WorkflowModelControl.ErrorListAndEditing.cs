/*
 * Handles editing and validation on the workflow canvas: it adds annotations, removes swimlanes or
 * phases together with their items, opens a configuration dialog suited to each item type inside a
 * revision, and checks the workflow for problems. Problem checks run in a thread-pool task,
 * resolve dependent workflows and version contexts, keep the latest report, and hand the results
 * to the UI thread, where flagged items are coloured and listeners are notified. One nested
 * subworkflow editor control is created on first use, forwards its events through this control,
 * and is removed and disposed when closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.AppCenter.Analytics;
using Microsoft.Extensions.Logging;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Dependency;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.Util;
using Elberix.FlowHome.Flow.Contract;
using WeifenLuo.WinFormsUI.Docking;

using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.Presenter;
using Elberix.Flow.Studio.Common;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    public partial class WorkflowModelControl : UserControl
    {
        /// <summary>
        /// The given point becomes the annotation's top-left corner, so the centre is offset by
        /// half the size; for example, a point of (100, 50) with a width of 200 and a height of 40
        /// gives a centre of (200, 70).
        /// </summary>
        private AnnotationItem CreateAnnotationItem(PointF location)
        {
            var item = new AnnotationItem(location);
            item.Center = new PointF(location.X + item.Width/2, location.Y + item.Height/2);

            ObjectCanvas.Add(item);

            return item;
        }

        /// <summary>
        /// Removes the swimlane under the point and then deletes the items it bounded, leaving out
        /// any InitialStepItem so the start step stays on the canvas. A point outside every lane
        /// does nothing.
        /// </summary>
        private void RemoveSwimLane(PointF location)
        {
            var swimlane = ObjectCanvas.SwimlaneContainer.SwimlaneAtPointOrNull(location);
            if (swimlane is null)
            {
                return;
            }

            // ToList fixes the item set before the lane is deleted, so the deletion uses the items
            // the lane bounded at this moment.
            var items = swimlane.BoundedItems
                .Where(i => !(i is InitialStepItem))
                .ToList();

            ObjectCanvas.SwimlaneContainer.DeleteSwimlane(swimlane);
            ObjectCanvas.DeleteItems("Delete swimlane items", items);
        }

        /// <summary>
        /// Works like RemoveSwimLane, but for the phase under the point; the initial step is again
        /// kept, and a point outside every phase does nothing.
        /// </summary>
        private void RemovePhases(PointF location)
        {
            var phase = ObjectCanvas.SwimlanePhaseContainer.SwimlanePhaseAtPointOrNull(location);
            if (phase is null)
            {
                return;
            }

            var items = phase.BoundedItems
                .Where(i => !(i is InitialStepItem))
                .ToList();

            ObjectCanvas.SwimlanePhaseContainer.DeleteSwimlanePhase(phase);
            ObjectCanvas.DeleteItems("Delete swimlane items", items);
        }

        /// <summary>
        /// Passes neither flag, so analysis runs only when RuntimeEvaluation is on, and connectors
        /// are fetched only if none are loaded yet.
        /// </summary>
        public Task UpdateErrorList()
        {
            return UpdateErrorList(false, false);
        }

        public async Task<ICollection<WorkflowProblem>> UpdateErrorList(bool userRequested, bool forceRefreshConnectors)
        {
            // When runtime evaluation is off and the user did not ask, an empty list is returned
            // and nothing is analysed or shown.
            if (!RuntimeEvaluation && !userRequested) return new List<WorkflowProblem>();

            // The analysis runs on the thread pool, which is why the UI update below has to be
            // marshalled.
            return await Task.Run(async () =>
            {
                UpdateConnectorProvider();
                // Missing connectors are fetched when the caller forces it or when no connector
                // configuration has been loaded yet.
                if (forceRefreshConnectors || !ConnectorProvider.Configurations.Any())
                {
                    await ConnectorProvider.GetMissingConnectorsAsync();
                }

                var findErrors = (await FindProblemsAsync(null)).ToList();

                // Once the handle exists and the code is off the UI thread, Invoke blocks until
                // PropagateErrorList has finished on the UI thread. Otherwise it is called
                // directly.
                if (IsHandleCreated && InvokeRequired)
                {
                    this.Invoke(new Action(() => PropagateErrorList(findErrors)));
                } else PropagateErrorList(findErrors);

                return findErrors;
            });
        }

        /// <summary>
        /// Publishes the problems through ShowErrors, recolours the affected image items, repaints
        /// the canvas and raises HintItem for the current selection.
        /// </summary>
        public void PropagateErrorList(IEnumerable<WorkflowProblem> findErrors)
        {
            // The sequence is materialised once because it is enumerated again for every problem
            // below.
            var findErrorsArray = findErrors.ToArray();

            ShowErrors?.Invoke(this, findErrorsArray);

            // All highlights are cleared first, so items that no longer have a problem lose their
            // colour.
            foreach (var imageItem in ObjectCanvas.Items.OfType<ImageItem>())
                imageItem.ItemBackColor = null;

            foreach (var err in findErrorsArray)
            {
                if (err.ImageItemOrNull != null)
                {
                    // An item with at least one blocker among all the problems gets dark red at
                    // alpha 30, and otherwise yellow at alpha 90. Because every problem is
                    // checked, a warning followed by a blocker for the same item still ends up
                    // red.
                    var errorBackColor = err.IsBlocker || findErrorsArray.Any(e => e.ImageItemOrNull == err.ImageItemOrNull && e.IsBlocker)
                        ? Color.FromArgb(30, Color.DarkRed)
                        : Color.FromArgb(90, Color.Yellow);

                    err.ImageItemOrNull.ItemBackColor = errorBackColor;

                }
            }
            ObjectCanvas.Invalidate();

            // The first selected bounded item, or null, is sent so the hint display refreshes
            // against the new problem state.
            var selectedItem = ObjectCanvas.GetSelectedItemsAndArrows().FirstOrDefault(i => i is BoundedItem) as BoundedItem;

            HintItem?.Invoke(this,
                new HintItemEventArgs
                {
                    HintItem = selectedItem
                });
        }

        /// <summary>
        /// Refreshes the output variables, then resolves the workflows that the image items depend
        /// on. If one cannot be resolved, a single blocker for that item is returned and the full
        /// analysis is skipped.
        /// </summary>
        private async Task<IEnumerable<WorkflowProblem>> FindProblemsAsync(WorkflowItemsProvider itemsProvider = null)
        {
            await UpdateOutputVariableCollection();


            if (itemsProvider == null)
            {
                itemsProvider = new WorkflowItemsProvider();
            }

            // A read-only snapshot of the image items is passed, so the dependency lookup works on
            // a fixed list.
            var imageItems = ObjectCanvas.Items.OfType<ImageItem>().ToList().AsReadOnly();

            var itemWithMissingDependency = await ProgressService.ExecuteWithProgress(
                itemsProvider.AddDependingWorkflowsFromItems(imageItems, Presenter));

            if (itemWithMissingDependency != null)
            {
                return new[]
                {
                    WorkflowProblem.Blocker(
                        "A workflow dependency could not be resolved.",
                        itemWithMissingDependency)
                };
            }

            return await FindProblemsWithDependencies(itemsProvider);
        }

        /// <summary>
        /// Report from the most recent full analysis. It is not updated when dependency resolution
        /// stops early with a blocker.
        /// </summary>
        internal WorkflowProblemsReport LastProblemsReport { get; private set; }
        
        /// <summary>
        /// Calculates the image items' dependencies, builds version contexts through the admin
        /// session, runs the workflow analysis with them, and stores the resulting report before
        /// returning its problems.
        /// </summary>
        private async Task<IEnumerable<WorkflowProblem>> FindProblemsWithDependencies(WorkflowItemsProvider itemsProvider)
        {
            var dependencies = await dependencyCalculator.GetDependencies(ObjectCanvas.Items.OfType<ImageItem>().ToList(), true);

            var versionContextFactory = new VersionDependencyAnalysisContextFactory(new VersionInformationPresenter(Presenter.AdminSession));
            var versionContexts = await ProgressService.ExecuteWithProgress(
                versionContextFactory.CreateVersionContexts(dependencies));

            var analysis = await WorkflowAnalysis.MakeAnalysis(this, itemsProvider, versionContexts);
            LastProblemsReport = await analysis.CreateProblemsReport();

            return LastProblemsReport.Problems;
        }

        /// <summary>
        /// Replaces the swimlane container with a new one holding the given lanes, in list order,
        /// and wires its config button to this control.
        /// </summary>
        public void SetupSwimlanes(List<Swimlane> swimlanes)
        {
            if (ObjectCanvas.SwimlaneContainer != null)
            {
                // The handler is detached from the old container before it is replaced, so the
                // discarded container no longer calls this control.
                ObjectCanvas.SwimlaneContainer.ConfigButtonClicked -= SwimlaneContainerOnConfigButtonClicked;
            }

            ObjectCanvas.SwimlaneContainer = new SwimlaneContainer(ObjectCanvas);
            ObjectCanvas.SwimlaneContainer.ConfigButtonClicked += SwimlaneContainerOnConfigButtonClicked;

            // The lane settings icon is loaded at a base size of 16 pixels.
            var laneConfigImage = new MultiScaleImage("icon-lane-settings-light", 16);
            ObjectCanvas.SwimlaneContainer.ConfigButtonIcon = laneConfigImage.BaseSizeImage;

            foreach (var swimlane in swimlanes)
            {
                ObjectCanvas.SwimlaneContainer.AddSwimlane(swimlane);
            }
        }

        /// <summary>
        /// Opens the configuration window for an item and makes changes to attributes
        /// </summary>
        /// <param name="item">Item to be edited</param>
        public async Task EditItem(BoundedItem item)
        {
            // The canvas stays disabled while a dialog is open. It is re-enabled at the end,
            // except for subworkflow items, whose editor stays open over the canvas until
            // CloseSubworkflowEditor re-enables it.
            ObjectCanvas.Enabled = false;

            // The label text, or an empty string, identifies the revision.
            var labelItem = ObjectCanvas.GetTextLabelOrNull(item);
            var itemText = labelItem?.Text ?? string.Empty;

            // All changes made by the editor are recorded in one revision, which is closed after
            // the subworkflows have been updated.
            ObjectCanvas.RevisionManager.StartRevision(
                "Edit Item Configuration",
                new ConfigurationChangeRevisionIdentifier { ItemText = itemText });

            // The choice is made on the runtime type. An item of a type not listed gets no editor,
            // but the revision is still opened and finished and the error list is refreshed.
            if (item is MachineTaskItem machineTaskItem)
            {
                await EditMachineTaskItem(machineTaskItem, ConnectorProvider);
            }
            else if (item is UserTaskItem userTaskItem)
            {
                await EditUserTaskItemUsingVisualEditor(userTaskItem);
            }
            else if (item is AssignmentItem assignmentItem)
            {
                await EditAssignmentItem(assignmentItem);
            }
            else if (item is AssertTaskItem assertTaskItem)
            {
                await EditAssertTaskItem(assertTaskItem);
            }
            else if (item is LogPointItem logPointItem)
            {
                await EditLogPointItem(logPointItem);
            }
            else if (item is EventItem eventItem)
            {
                EditEventItem(eventItem);
            }
            else if (item is InitialStepItem initialStepItem)
            {
                await EditInitialStepItem(initialStepItem);
            }
            else if (item is TableItem tableItem)
            {
                EditTableItem(tableItem);
            }
            else if (item is TerminateTaskItem terminateTaskItem)
            {
                await EditTerminateTaskItem(terminateTaskItem);
            }
            else if (item is CheckpointItem checkpointItem)
            {
                await EditCheckpointItem(checkpointItem);
            }
            else if (item is ScriptTaskItem scriptTaskItem)
            {
                await EditScriptTaskItem(scriptTaskItem);
            }
            else if (item is SubworkflowItem subworkflowItem)
            {
                await OpenSubworkflowEditor(subworkflowItem);
            }
            else if (item is IncludedWorkflowItem includedWorkflowItem)
            {
                await EditIncludedWorkflowItem(includedWorkflowItem);
            }
            else if (item is LinkedworkflowItem linkedworkflowItem)
            {
                OpenLinkedworkflowItem(linkedworkflowItem);
            }
            else if (item is SuitcaseItem suitcaseItem)
            {
                EditSuitcaseItem(suitcaseItem);
            }
            
            // Subworkflows are updated before the revision is finished, so their changes belong to
            // the same revision.
            await UpdateSubworkflows();
            ObjectCanvas.RevisionManager.FinishRevision();

            // The refresh is started without being awaited, so the method goes on to re-enable the
            // canvas while the analysis runs.
            UpdateErrorList();

            if (!(item is SubworkflowItem))
            {
                ObjectCanvas.Enabled = true;
            }

        }

        /// <summary>
        /// For each subworkflow item, runs a fresh analysis of this control, updates the item's
        /// inputs and outputs, makes sure its nested items have a canvas provider, and then
        /// recurses into those nested items, so mappings are refreshed at every depth.
        /// </summary>
        private async ValueTask AllUpdateSubworkflowVariableMappings(IEnumerable<CanvasItem> items)
        {
            foreach (var subworkflowItem in items.OfType<SubworkflowItem>())
            {
                var analysis = await WorkflowAnalysis.MakeAnalysis(this);
                await subworkflowItem.UpdateInputAndOutput(analysis);

                // If any nested item lacks a canvas, all nested items are given one shared
                // offscreen provider, built from the item list and swimlane mode, with no
                // swimlanes.
                if (subworkflowItem.Configuration.Items.Any(i => i.Canvas == null))
                {
                    var canvasProvider = new OffscreenCanvasProvider(new List<Swimlane>(), subworkflowItem.Configuration.Items, subworkflowItem.SwimlaneMode);

                    subworkflowItem.Configuration.Items.ForEach(i => i.SetCanvasProvider(canvasProvider));
                }

                await AllUpdateSubworkflowVariableMappings(subworkflowItem.Configuration.Items);
            }
        }

        /// <summary>
        /// Uses the first connection whose target is a terminate task. If that task links to a
        /// non-empty version identifier, listeners are asked to open that version. Otherwise
        /// nothing happens.
        /// </summary>
        private void OpenLinkedworkflowItem(LinkedworkflowItem linkedworkflowItem)
        {
            var terminationItem =
                                    linkedworkflowItem.
                                        Connections.Select(c => c.TargetItem)
                                        .OfType<TerminateTaskItem>()
                                        .FirstOrDefault();
            if (terminationItem?.Configuration != null
                && (terminationItem.Configuration.LinkedVersionIdentifier != Guid.Empty))
            {
                TryOpenVersion?.Invoke(this, new OpenObjectEventArgs(terminationItem.Configuration.LinkedVersionIdentifier));
            }
        }

        protected event EventHandler SubworkflowEditorWillOpen;

        protected event EventHandler SubworkflowEditorClosed;

        public event EventHandler ActiveCanvasChanged;

        /// <summary>
        /// The nested editor control is built once and reused, and its handlers are subscribed only
        /// on creation, so reopening does not add them twice.
        /// </summary>
        internal async ValueTask OpenSubworkflowEditor(SubworkflowItem subworkflowItem)
        {
            SubworkflowEditorWillOpen?.Invoke(this, EventArgs.Empty);

            if (_subworkflowControl == null)
            {
                _subworkflowControl = new SubWorkflowModelControl(Presenter, false, this.MainDockPanel, this.realignableFormMessageHandler, this);

                // Active-canvas changes and errors are raised again with this control as sender,
                // while TryOpenVersion keeps the nested sender.
                _subworkflowControl.ActiveCanvasChanged += (sender, args) =>
                {
                    ActiveCanvasChanged?.Invoke(this, EventArgs.Empty);
                };

                _subworkflowControl.TryOpenVersion += (sender, args) =>
                {
                    TryOpenVersion?.Invoke(sender, args);
                };

                _subworkflowControl.ShowErrors += (sender, args) =>
                {
                    ShowErrors?.Invoke(this, args);
                };
            }
            // The editor is opened with the item before being added to Controls, and the outer
            // canvas is centred on the item when one is given.
            await _subworkflowControl.OpenEditor(subworkflowItem);
            
            Controls.Add(_subworkflowControl);
            
            if (subworkflowItem != null) {
                ObjectCanvas.CenterOnItem(subworkflowItem);
            }

            ActiveCanvasChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing while a debug session runs a subworkflow, unless force is set. Otherwise it
        /// re-enables the canvas that EditItem left disabled.
        /// </summary>
        internal void CloseSubworkflowEditor(bool force)
        {

            if (DebugSession is { HasRunningSubworkflow: true } && !force) return;

            ObjectCanvas.Enabled = true;
            if (_subworkflowControl != null)
            {
                // The matching subworkflow item is looked up before the control is disposed,
                // because the identifier is read from that control.
                var subflowItem = ObjectCanvas.Items.OfType<SubworkflowItem>().FirstOrDefault(
                    x => x.Configuration.SubworkflowIdentifier ==
                         _subworkflowControl.SubworkflowIdentifier);
                Controls.Remove(_subworkflowControl);
                _subworkflowControl.Dispose();
                _subworkflowControl = null;
                if (subflowItem is not null)
                {
                    ObjectCanvas.CenterOnItem(subflowItem);
                }
            }
            // The overlay is hidden and both events are raised even when no nested editor was
            // open.
            ObjectCanvas.ShowOverlay = false;

            SubworkflowEditorClosed?.Invoke(this, EventArgs.Empty);

            ActiveCanvasChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Switches a dependent item to another version. It loads and deserialises that version,
        /// shows an error and returns false if the presenter rejects the version, and otherwise
        /// updates the configuration within one revision and refreshes the error list.
        /// </summary>
        private async Task<bool> ReplaceVersionInIncludedWorkflows(ImageItem item, IVersionDependency itemConfiguration, Guid versionIdentifier, Guid currentServerObjectIdentifier, Guid oldVersionIdentifier)
        {
            var workflowData = await ProgressService.ExecuteWithProgress(Presenter.GetVersionDataAsync(versionIdentifier));
            var container = ModelSerializer.DeserializeContainer(workflowData);


            if (!await Presenter.AcceptableVersionAsync(currentServerObjectIdentifier, versionIdentifier,false))
            {
                MessageBox.Show("Invalid configuration, circular dependencies not allowed.", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            var labelItem = ObjectCanvas.GetTextLabelOrNull(item);
            var itemText = labelItem?.Text ?? string.Empty;
            ObjectCanvas.RevisionManager.StartRevision(
                "Replace dependent version", 
                new ConfigurationChangeRevisionIdentifier { ItemText = itemText });

            // The configuration changes only if it still points to the old version. Otherwise the
            // revision records nothing, but the method still returns true.
            if (itemConfiguration.VersionIdentifier == oldVersionIdentifier)
            {
                // Outputs, and start parameters for DependentVersionConfiguration, are taken from
                // the new version's header before the identifier and tooltip switch over.
                itemConfiguration.OutputVariableCollection = container.Header.OutputVariableCollection;

                if (itemConfiguration is DependentVersionConfiguration dependentVersionConfiguration)
                {
                    dependentVersionConfiguration.StartParameters = container.Header.StartParameters;
                }

                itemConfiguration.VersionIdentifier = versionIdentifier;
                itemConfiguration.Tooltip = await Presenter.GetVersionInformationAsync(versionIdentifier);
            }

            ObjectCanvas.RevisionManager.FinishRevision();

            await UpdateErrorList();

            return true;
        }

        /// <summary>
        /// Shows the initial step dialog, bound to the current configuration and the table
        /// variables visible at this step, and stores the result only when the user confirms a
        /// changed configuration.
        /// </summary>
        private async Task EditInitialStepItem(InitialStepItem item)
        {
            using var editorWindow = new InitialStepEditorForm();
            SetFormOwner(editorWindow);

            // The dialog icon is built from the item's image at 16 pixels.
            editorWindow.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());

            editorWindow.SetEditable(IsEditable);

            var config = item.Tag as InitialStepConfiguration;

            // Seed tables are offered only for top-level workflows, not for other server object
            // types or inside the subworkflow editor.
            bool allowSeedTable = WorkflowHeader.Properties.Type == ServerObjectType.Workflow &&  !IsSubworkflowEditor;

            var analysis = await WorkflowAnalysis.MakeAnalysis(this);
            var variableSpace = await analysis.GetVariableSpace(item);

            editorWindow.Bind(config, variableSpace.OfType<TableVariable>().ToList(), !IsSubworkflowEditor, allowSeedTable);

            if (editorWindow.ShowDialog() == DialogResult.OK)
            {
                var existingConfig = item.Tag as InitialStepConfiguration;
                // Unchanged configurations leave IsDirty untouched. When seed tables are allowed,
                // the server flag is set according to whether the new configuration has a seed
                // table key, before the tag is replaced.
                if (HasConfigChanged(existingConfig, editorWindow.Configuration))
                {
                    if (allowSeedTable)
                    {
                        var tag = this.Tag as WorkflowEditorTag;
                        
                        await ProgressService.ExecuteWithProgress(Presenter.SetSeedTableFlagAsync(tag?.Identifier, editorWindow.Configuration.SeedTableKeyOrNull != null));
                    }

                    item.Tag = editorWindow.Configuration;
                    IsDirty = true;
                    
                }
            }
        }

        /// <summary>
        /// Edits an included workflow step on a deep clone of its configuration, so cancelling
        /// leaves the item untouched. A changed clone replaces the tag and marks the workflow
        /// dirty.
        /// </summary>
        private async ValueTask EditIncludedWorkflowItem(IncludedWorkflowItem item)
        {
            var analysis = await WorkflowAnalysis.MakeAnalysis(this);
            var variableSpace = await analysis.GetVariableSpace(item);

            using var editor = new IncludedWorkflowStepEditorForm();
            SetFormOwner(editor);
            // The dialog is announced as a realignable form before it is shown.
            PublishNewRealignableFormMesssage(editor, MessageChangeType.Add);

            // Machine workflows can be chosen only when the current workflow is itself a machine
            // workflow.
            editor.AllowMachineWorkflows = IsWorkflowType(ServerObjectType.MachineWorkflow);
            editor.OpenVersion += (s, e) => TryOpenVersion?.Invoke(this, e);
            editor.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());

            editor.SetEditable(IsEditable);

            // The current object's identifier is passed only when the control's tag is a
            // WorkflowEditorTag.
            var copy = Tag as WorkflowEditorTag;
            if (copy != null)
            {
                editor.ObjectIdentifier = copy.Identifier;
            }

            editor.VariableSpace = variableSpace;

            var config = item.Tag as DependentVersionConfiguration;

            editor.Bind(DeepClone.Clone(config));

            // Any result other than OK leaves the item and IsDirty unchanged.
            if (GetDialogResultAndUnSub(editor) != DialogResult.OK) return;

            if (HasConfigChanged(config, editor.Configuration))
            {
                IsDirty = true;
                item.Tag = editor.Configuration;
            }
        }
    }
}
