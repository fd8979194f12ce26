using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Controls;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Canvas.Swimlanes.Phases;
using ElbeRix.Flow.Designer.Data;
using Container = ElbeRix.Flow.Designer.Data.Container;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Forms.ConnectorsMapping;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using nf = ElbeRix.Flow;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework.Localization;
using Newtonsoft.Json.Linq;
using dm = ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    public partial class WorkflowModelControl : UserControl
    {
        /// <summary>
        /// Updates the workflow UI to reflect the given sourceCode. If sourceCode cannot be 
        /// processed, the existing state of the workflow is preserved and false is returned.
        /// Items are always loaded content first so loading of superior workflows can be
        /// synchronized.
        /// </summary>
        /// <param name="sourceCode">The new source of the UI</param>
        /// <returns>Success</returns> 
        private async Task<bool> UpdateContentFromSourceCode(string sourceCode, bool isDirty = false)
        {
            // Ensure a new copy that can be modified without affecting current state
            List<CanvasItem> items = ObjectCanvas.Items.ToList();
            WorkflowHeader originalHeaderData = WorkflowHeader;
            WorkflowHeader modifiedHeaderData = originalHeaderData;
            var swimlanes = ObjectCanvas.SwimlaneContainer.Swimlanes.ToList();
            var swimlanesPhases = ObjectCanvas.SwimlanePhaseContainer.SwimlanesPhases.ToList();
            // Asynchronous content change to prevent UI blocking
            var loadTask = Task.Run(() =>
            {
                // When the source is null or empty, loading reports failure and leaves items,
                // header and lanes at their copied current state.
                if (string.IsNullOrEmpty(sourceCode)) { return false; }
                try
                {
                    // Ensure original header data is still available in the case of failed deserialization
                    try
                    {
                        // The header is re-read from originalSourceCode rather than taken from the
                        // current WorkflowHeader. This keeps the comparison below against the last
                        // text shown in the editor.
                        Container originalContainer = ModelSerializer.DeserializeContainer(originalSourceCode);
                        originalHeaderData = ModelSerializer.GetHeaderFromContainer(originalContainer);
                    }
                    catch (System.Xml.XmlException) { if (!InRepairMode) { throw; } }
                    catch (InvalidOperationException) { if (!InRepairMode) { throw; } }

                    // Try to deserialize the source
                    Container newContainer = ModelSerializer.DeserializeContainer(sourceCode);
                    // Each result is assigned only after DeserializeContainer succeeds. If a step
                    // throws an InvalidOperationException partway through, the catch below resets
                    // items, header and lanes.
                    items = ModelSerializer.DeserializeItems(newContainer).ToList();
                    modifiedHeaderData = ModelSerializer.GetHeaderFromContainer(newContainer);
                    swimlanes = ModelSerializer.DeserializeSwimlanes(newContainer);
                    swimlanesPhases = ModelSerializer.DeserializeSwimLanePhases(newContainer);
                    return true;
                }
                catch (InvalidOperationException)
                {
                    // Error info is given when errors are checked.
                    // Restore original items
                    items = ObjectCanvas.Items.ToList();
                    modifiedHeaderData = WorkflowHeader;
                    // The catch reads ObjectCanvas from the worker thread. This means the canvas
                    // can still be read while the task runs.
                    swimlanes = ObjectCanvas.SwimlaneContainer.Swimlanes.ToList();
                    swimlanesPhases = ObjectCanvas.SwimlanePhaseContainer.SwimlanesPhases.ToList();
                    return false;
                }
            });

            // Awaiting the load on the UI thread means that everything below, including canvas
            // changes and message boxes, runs only after the background deserialization has
            // finished writing to items, header and swimlanes.
            bool success = await ProgressService.ExecuteWithProgress(loadTask);
            // The header is compared by serializing it alongside empty item, swimlane and phase
            // lists, so that only header differences are detected. Edits to items or lanes alone
            // never trigger the restore prompt.
            string modelOnly = ModelSerializer.SerializeCore(
                new List<CanvasItem>(),
                modifiedHeaderData,
                new List<Swimlane>(),
                new List<SwimlanePhase>());
            string modelOnlyOriginalHeader = ModelSerializer.SerializeCore(
                new List<CanvasItem>(),
                originalHeaderData,
                new List<Swimlane>(),
                new List<SwimlanePhase>());
            // Outside repair mode, a changed header leads to a prompt. If the user answers No, the
            // edited header is kept.
            if (!InRepairMode && modelOnly != modelOnlyOriginalHeader && MessageBox.Show("The workflow header has been modified. Do you want to restore the original workflow header?", "Modified workflow header", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                modifiedHeaderData = originalHeaderData;
            }

            // The check runs before the header is assigned, so a header without language
            // codes is not applied when false is returned. The canvas itself is not
            // rebuilt in that case.
            if (modifiedHeaderData.LanguageCodes == null)
            {
                MessageBox.Show("The workflow header is missing language codes?", "Corrupt workflow header", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Set the workflow header data and register potential change to it
            WorkflowHeader = modifiedHeaderData;
            SuspendLayout();
            SetupSwimlanes(swimlanes);
            // A new phase container replaces the old one, so phases from the previous load never
            // accumulate alongside the new ones.
            ObjectCanvas.SwimlanePhaseContainer = new SwimlanePhaseContainer(ObjectCanvas);
            foreach (SwimlanePhase swimlanesPhase in swimlanesPhases)
            {
                ObjectCanvas.SwimlanePhaseContainer.AddSwimlanePhase(swimlanesPhase);
            }
            // Swimlanes are enabled only for objects of type Workflow.
            ObjectCanvas.EnableSwimlanes = modifiedHeaderData.Properties.Type == ServerObjectType.Workflow;
            Languages = Presenter.GetLanguages()
                .Select(l => Language.GetLanguage(l.Code)).ToArray();
            var oldAutoAlign = ObjectCanvas.AutoAlign;
            // AutoAlign and revision tracking are switched off during Clear and Add. This stops
            // the bulk reload from realigning items or being recorded as user revisions. AutoAlign
            // is then restored to its previous value.
            ObjectCanvas.AutoAlign = false;
            ObjectCanvas.IsRevisionAware = false;
            ObjectCanvas.Clear();
            ObjectCanvas.Add(items, false);
            ObjectCanvas.IsRevisionAware = true;
            RefreshSwimlaneCrossings();
            ObjectCanvas.AutoAlign = oldAutoAlign;
            ObjectCanvas.IsRevisionAware = true;
            ResumeLayout();

            await UpdateErrorList();
            // IsDirty is set only after the reload, so changes raised while loading do not decide
            // the final dirty state.
            this.IsDirty = isDirty;

            // The editor text is replaced only on success. After a failure, the user's invalid
            // text stays in place for correction.
            if (success)
            {
                // If the content was updated using the raw xml, update the raw xml to
                // reflect the serialized content
                originalSourceCode = ModelSerializer.SerializeCanvas(this);
                // The editor shows the re-serialized canvas, so its text can differ in formatting
                // from what the user typed.
                sourceCodeEditor.Text = originalSourceCode;
            }

            return success;
        }

        /// <summary>
        /// Sets up and shows the source code editor with the given source code.
        /// </summary>
        /// <param name="sourceCode">The serialized source code of the workflow as it we know it from the server</param>
        private void ShowSourceCodeEditor(string sourceCode = "")
        {
            // Set up the source code editor
            sourceCodeEditor = new ScintillaNET.Scintilla();
            sourceCodeEditor.BeginInit();
            {
                sourceCodeEditor.BackColor = SystemColors.ControlLight;
                sourceCodeEditor.ConfigurationManager.CustomLocation = $"Styles";
                sourceCodeEditor.Dock = DockStyle.Fill;
            }
            sourceCodeEditor.EndInit();

            // Configure indentation
            sourceCodeEditor.Indentation.ShowGuides = true;
            sourceCodeEditor.Indentation.IndentWidth = 4;
            sourceCodeEditor.Indentation.TabIndents = true;
            sourceCodeEditor.Indentation.UseTabs = false;
            sourceCodeEditor.Indentation.SmartIndentType = ScintillaNET.SmartIndent.Simple;

            // Configure the appearance of your text indicators.
            sourceCodeEditor.Indicators[0].Style = ScintillaNET.IndicatorStyle.RoundBox;

            // Configure the line number content
            sourceCodeEditor.Margins[0].Type = ScintillaNET.MarginType.Number;
            sourceCodeEditor.Margins[0].Width = 23;

            // Configure the symbol margin, to display marker icons
            sourceCodeEditor.Margins[2].Type = ScintillaNET.MarginType.Symbol;
            sourceCodeEditor.Margins[2].Width = 20;

            // Allow match case when using auto complete
            sourceCodeEditor.AutoComplete.IsCaseSensitive = false;

            // Build a dynamic context menu for right clicks
            ContextMenu cm = new ContextMenu();
            sourceCodeEditorUndoMenuItem = new MenuItem("Undo", (object s, EventArgs ea) => sourceCodeEditor.UndoRedo.Undo());
            sourceCodeEditorRedoMenuItem = new MenuItem("Redo", (object s, EventArgs ea) => sourceCodeEditor.UndoRedo.Redo());
            sourceCodeEditorCutMenuItem = new MenuItem("Cut", (object s, EventArgs ea) => sourceCodeEditor.Clipboard.Cut());
            sourceCodeEditorCopyMenuItem = new MenuItem("Copy", (object s, EventArgs ea) => sourceCodeEditor.Clipboard.Copy());
            sourceCodeEditorPasteMenuItem = new MenuItem("Paste", (object s, EventArgs ea) => sourceCodeEditor.Clipboard.Paste());
            sourceCodeEditorSelectAllMenuItem = new MenuItem("Select All", (object s, EventArgs ea) => sourceCodeEditor.Selection.SelectAll());
            sourceCodeEditorGoToLineMenuItem = new MenuItem("Go to Line", (object s, EventArgs ea) => sourceCodeEditor.GoTo.ShowGoToDialog());
            sourceCodeEditorSearchMenuItem = new MenuItem("Search", (object s, EventArgs ea) => sourceCodeEditor.FindReplace.ShowFind());
            sourceCodeEditorReplaceMenuItem = new MenuItem("Replace", (object s, EventArgs ea) => sourceCodeEditor.FindReplace.ShowReplace());

            cm.MenuItems.Add(sourceCodeEditorUndoMenuItem);
            cm.MenuItems.Add(sourceCodeEditorRedoMenuItem);
            cm.MenuItems.Add(new MenuItem("-"));
            cm.MenuItems.Add(sourceCodeEditorCutMenuItem);
            cm.MenuItems.Add(sourceCodeEditorCopyMenuItem);
            cm.MenuItems.Add(sourceCodeEditorPasteMenuItem);
            cm.MenuItems.Add(new MenuItem("-"));
            cm.MenuItems.Add(sourceCodeEditorSelectAllMenuItem);
            cm.MenuItems.Add(new MenuItem("-"));
            cm.MenuItems.Add(sourceCodeEditorGoToLineMenuItem);
            cm.MenuItems.Add(sourceCodeEditorSearchMenuItem);
            cm.MenuItems.Add(sourceCodeEditorReplaceMenuItem);
            cm.MenuItems.Add(new MenuItem("-"));
            cm.MenuItems.Add(new MenuItem("View Designer (F7)", ViewDesignerContextMenuItem_Click));

            sourceCodeEditor.ContextMenu = cm;

            // Make it look bright and clean
            sourceCodeEditor.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Window);

            try
            {
                // A failure to set the language only loses syntax highlighting, so it is ignored.
                sourceCodeEditor.ConfigurationManager.Language = "xml";
            }
            catch
            {
                // If setting the language fails, the text is only not highlighted,
                // so the editor can still be used
            }

            // Add the source code editor
            sourceCodePanel.Controls.Add(sourceCodeEditor);

            // Setup initial values and configure the editor
            originalSourceCode = sourceCode == string.Empty ? ModelSerializer.SerializeCanvas(this) : sourceCode;
            sourceCodeEditor.Text = originalSourceCode;
            // The undo buffer is cleared so that undo cannot go back to an empty editor or to text
            // from before the load.
            sourceCodeEditor.UndoRedo.EmptyUndoBuffer();
            // The editor always opens read-only. Editing must be enabled explicitly.
            SetSourceCodeEditorMode(true);

            // Set up key handlers
            sourceCodeEditor.KeyDown += SourceCodeEditorKeyDown;
            sourceCodeEditor.KeyUp += SourceCodeEditorKeyUp;
            sourceCodeEditor.TextChanged += SourceCodeEditorTextChanged;
            sourceCodeEditor.SelectionChanged += SourceCodeEditorSelectionChanged;

            // In the source code editor, after changed text, we will wait for a bit, before checking for errors
            // this way we ensure that we shouldn't be checking for errors eg. while typing text
            Action checkErrorCall = () => this.Invoke(CheckForErrors);
            // The error check is debounced by 1000 ms. It runs only after a second without text
            // changes, and it is marshalled back to the UI thread through Invoke.
            var debounceWrapper = checkErrorCall.Debounce(1000);
            // This is a second TextChanged handler, separate from SourceCodeEditorTextChanged
            // above.
            sourceCodeEditor.TextChanged += (_, __) => debounceWrapper();

            UpdateSourceCodeEditorMarginWidth();
            sourceCodeToolbarPanel.Visible = true;
            sourceCodePanel.Visible = true;
            UpdateSourceCodeEditorSize();

            IsSourceCodeEditorOpen = true;
            sourceCodeEditor.Focus();
        }

        internal async void HideSourceCodeEditor()
        {
            // Hiding is cancelled when the user declines to apply changes, or declines to restore
            // after invalid edits.
            if (!await ApplySourceCodeChanges()) { return; }
            // In repair mode the editor stays open even after changes have been applied.
            if (InRepairMode) { return; }
            sourceCodeEditor.FindReplace.Window?.Close();
            sourceCodeToolbarPanel.Visible = false;
            sourceCodePanel.Visible = false;
            sourceCodeEditor.Visible = false;
            // The editor is disposed here, and ShowSourceCodeEditor creates a new one each time it
            // is opened.
            sourceCodeEditor.Dispose();
            IsSourceCodeEditorOpen = false;
            ObjectCanvas.Focus();
        }

        private void SetSourceCodeMessagePanelVisible(bool isVisible)
        {
            if (sourceCodeMessagePanel.Visible == isVisible) { return; }
            sourceCodeMessagePanel.Visible = isVisible;
            this.UpdateSourceCodeEditorSize();
            if (isVisible)
            {
                // The message panel is placed directly below the editor panel, using the bottom
                // edge after the resize above.
                sourceCodeMessagePanel.Location = new Point(0, sourceCodePanel.Bottom);
            }
        }

        /// <summary>
        /// If source code editor has changes, it will ask the user whether the 
        /// changes should be applied or discarded.
        /// </summary>
        /// <returns>true if source code editor has no changes or they have been discarded or applied, else false</returns>
        private async Task<bool> ApplySourceCodeChanges()
        {
            // Changes are detected by plain string comparison with the last text that was loaded
            // or applied.
            bool sourceHasChanged = sourceCodeEditor.Text != originalSourceCode;
            bool editSuccessful = true;
            if (sourceHasChanged)
            {
                if (MessageBox.Show("Are you sure you want to apply your manual changes?", "Apply manual changes", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return false;
                }
                editSuccessful = await SaveManualSourceCodeChanges();
            }

            if (editSuccessful)
            {
                // A successful manual change takes the workflow out of repair mode.
                if (sourceHasChanged) { InRepairMode = false; }
                // The applied text becomes the new baseline for change detection.
                originalSourceCode = sourceCodeEditor.Text;
                SetSourceCodeEditorMode(true);
            }
            else
            {
                if (DialogResult.No == MessageBox.Show("Your edits was invalid. Do you want to restore the original source code?",
                    "Invalid source code", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    return false;
                }
                // Restoring the original text also clears undo, so the invalid edits cannot be
                // redone.
                sourceCodeEditor.Text = originalSourceCode;
                sourceCodeEditor.UndoRedo.EmptyUndoBuffer();
            }
            // This returns false after a restore as well. A caller such as HideSourceCodeEditor
            // therefore stays open showing the restored text.
            return editSuccessful;
        }

        /// <summary>
        /// Will adjust the source code editor mode between readonly and the more advanced edit mode
        /// that provides clipboard and undo/redo support.
        /// </summary>
        private void SetSourceCodeEditorMode(bool enableReadOnly)
        {
            sourceCodeEditor.IsReadOnly = enableReadOnly;
            sourceCodeToolStripBtnCut.Enabled = !enableReadOnly;
            sourceCodeToolStripBtnPaste.Enabled = !enableReadOnly;
            sourceCodeToolStripBtnRedo.Enabled = !enableReadOnly;
            sourceCodeToolStripBtnReplace.Enabled = !enableReadOnly;
            sourceCodeToolStripBtnUndo.Enabled = !enableReadOnly;

            // The apply, revert and enable buttons also depend on IsEditable, so a workflow that
            // is not editable never enters edit mode from the toolbar.
            sourceCodeToolStripBtnApplyChanges.Enabled = !enableReadOnly && IsEditable;
            sourceCodeToolStripBtnRevertChanges.Enabled = !enableReadOnly && IsEditable;
            sourceCodeToolStripBtnEnableEditing.Enabled = enableReadOnly && IsEditable;

            sourceCodeEditorUndoMenuItem.Enabled = !enableReadOnly;
            sourceCodeEditorRedoMenuItem.Enabled = !enableReadOnly;
            sourceCodeEditorCutMenuItem.Enabled = !enableReadOnly;
            sourceCodeEditorPasteMenuItem.Enabled = !enableReadOnly;
            sourceCodeEditorReplaceMenuItem.Enabled = !enableReadOnly;

            if (IsEditable && !enableReadOnly)
            {
                this.UpdateSourceCodeUndoRedoButtonStatuses();
                this.UpdateSourceCodeClipboardButtonStatuses();
            }
        }

        /// <summary>
        /// Used to indicate the heights of the menu panel and the read-only panel.
        /// </summary>
        /// <param name="menuPanelHeight">The height of the menu panel</param>
        /// <param name="readOnlyPanelHeight">The height of the read-only panel</param>
        internal void SetSourceCodeEditorPanelHeights(int menuPanelHeight, int readOnlyPanelHeight)
        {
            this.menuPanelHeight = menuPanelHeight;
            this.readOnlyPanelHeight = readOnlyPanelHeight;
        }

        /// <summary>
        /// Used to indicate the visibility of the read-only panel.
        /// </summary>
        /// <param name="isReadOnlyPanelVisible">True if visible, false is invisible</param>
        internal void SetSourceCodeEditorReadOnlyPanelVisibility(bool isReadOnlyPanelVisible)
        {
            this.isReadOnlyPanelVisible = isReadOnlyPanelVisible;
        }

        /// <summary>
        /// Adjust the size of all components of the source code editor according to
        /// visibility and existing space.
        /// </summary>
        public void UpdateSourceCodeEditorSize()
        {
            // The toolbar height is always taken from menuPanelHeight, and it is zeroed below when
            // the editor is hidden.
            int toolbarPanelHeight = sourceCodeToolbarPanel.Height = menuPanelHeight;
            int scMessagePanelHeight = sourceCodeMessagePanel.Height;
            if (!sourceCodeMessagePanel.Visible)
            {
                scMessagePanelHeight = 0;
            }

            if (!isReadOnlyPanelVisible)
            {
                // This overwrites the stored height. After the panel is hidden once, its height
                // stays 0 until SetSourceCodeEditorPanelHeights is called again.
                readOnlyPanelHeight = 0;
            }

            if (sourceCodeEditor != null && sourceCodePanel.Visible)
            {
                this.SetSourceCodeEditorMode(sourceCodeEditor.IsReadOnly);
                sourceCodeToolbarPanel.Visible = true;
            }
            else
            {
                sourceCodeToolbarPanel.Visible = false;
                sourceCodeMessagePanel.Visible = false;
                toolbarPanelHeight = 0;
            }


            sourceCodeToolbarPanel.Height = toolbarPanelHeight;
            sourceCodeToolbarPanel.Top = ObjectCanvas.Top + menuPanelHeight + readOnlyPanelHeight;

            sourceCodePanel.Top = sourceCodeToolbarPanel.Bottom;
            // As a worked example, a canvas of 600 with a toolbar of 25, a menu of 25, a read-only
            // panel of 30 and a message panel of 40 gives an editor height of 480.
            sourceCodePanel.Height = ObjectCanvas.Height - toolbarPanelHeight - menuPanelHeight - readOnlyPanelHeight - scMessagePanelHeight;
        }

        /// <summary>
        /// Called when a new source code for the selected workflow version is available
        /// so the source code editor can be refreshed.
        /// </summary>
        /// <param name="serverData">The new source code that will be placed in the editor</param>
        public void LoadSourceCode(string serverData)
        {
            ShowSourceCodeEditor(serverData);
        }

        internal async ValueTask HighlightItem(CanvasItem item)
        {
            // An item that is not on this canvas is searched for in subworkflows, one level deep,
            // and highlighted by that subworkflow's editor. If no subworkflow can highlight it,
            // nothing happens.
            if (!ObjectCanvas.Items.Contains(item))
            {
                SubworkflowItem subworkflowItem = ObjectCanvas.Items.OfType<SubworkflowItem>()
                    .FirstOrDefault(i => i.CanHighlightItem(item));
                if (subworkflowItem != null)
                {
                    await this.OpenSubworkflowEditor(subworkflowItem);
                    await this._subworkflowControl.HighlightItem(item);
                }
                return;
            }

            switch (item)
            {
                case BoundedItem boundedItem:
                    if (this._subworkflowControl != null)
                    {
                        // Any open subworkflow editor is closed so that the selected item on this
                        // canvas becomes visible.
                        this.CloseSubworkflowEditor(false);
                    }
                    this.ObjectCanvas.SelectItem(boundedItem, false);
                    this.ObjectCanvas.CenterOnItem(boundedItem);
                    break;

                case ArrowItem arrow:
                    // An arrow is highlighted through its sink item, which is cast to BoundedItem.
                    this.ObjectCanvas.SelectItem(arrow.SinkItem, false);
                    this.ObjectCanvas.CenterOnItem(arrow.SinkItem);
                    break;
            }
        }

        public event EventHandler<OpenObjectEventArgs> TryOpenVersion;

        public bool IsEditable
        {
            get { return ObjectCanvas.IsEditable; }
            set
            {
                if (this.ObjectCanvas.IsEditable != value)
                {
                    // The event is raised before the canvas value changes and with a null sender.
                    // It fires only when the value really differs.
                    EditStatusChanged?.Invoke(null, value);
                }
                this.ObjectCanvas.IsEditable = value;

                if (_subworkflowControl != null)
                {
                    // The subworkflow canvas is kept in sync with the edit state of its parent.
                    _subworkflowControl.ObjectCanvas.IsEditable = value;
                }
            }
        }

        private async void objectCanvas_ReplaceVersionDependency(object sender, ObjectCanvas.CanvasItemReplaceVersionDependencyEventArgs e)
        {
            IVersionDependency versionDependency;
            switch (e.Item)
            {
                case IncludedWorkflowItem includedWorkflowItem:
                    versionDependency = includedWorkflowItem.Configuration;
                    break;
                case SuitcaseItem suitcaseItem:
                    versionDependency = suitcaseItem.Configuration;
                    break;
                default:
                    versionDependency = null;
                    break;
            }
            // Only included workflows and suitcase items have a version dependency. Other items
            // are ignored.
            if (versionDependency == null)
            {
                return;
            }

            // The identifier comes from the editor tag when one is present, and otherwise from
            // SuperiorObjectIdentifier.
            await ReplaceVersionInIncludedWorkflows(e.Item as ImageItem, versionDependency, e.NewVersion, (this.Tag as WorkflowEditorTag)?.Identifier ?? SuperiorObjectIdentifier, e.OldVersion);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public ObjectCanvas GetFrontMostObjectCanvas()
        {
            // This walks down the chain of open subworkflow editors to the innermost one.
            return _subworkflowControl == null ? ObjectCanvas : _subworkflowControl.GetFrontMostObjectCanvas();
        }

        public WorkflowModelControl GetFrontTopMostEditor()
        {
            return _subworkflowControl == null ? this : _subworkflowControl.GetFrontTopMostEditor();
        }

        private async void objectCanvas_ActionMenuPostAction(object sender, EventArgs e)
        {
            await UpdateErrorList();
        }

        private IncludedWorkflowItem CreateIncludedWorkflow(PointF location)
        {
            IncludedWorkflowItem item = new IncludedWorkflowItem {Center = location};
            ObjectCanvas.CreateTextLabel(item, CreateDefaultTextForTextLabel(item));
            ObjectCanvas.AddInContext(item);
            return item;
        }


        /// <summary>
        /// Opens the editor for the workflow's output variables.
        /// </summary>
        public async void EditOutputVariableCollection()
        {
            // Need to run through the project variables
            IVariableSpace projectVars;
            try
            {
                // If the variable universe cannot be built, the editor is not opened at all.
                projectVars = await GetVariableUniverseOrThrow();
            }
            catch
            {
                MessageBox.Show("There are errors in the workflow that need to be fixed before you can edit the output variables.");
                return;
            }

            var variablesEditorForm = new OutputVariablesEditorForm();
            if (Parent is FlowCanvasDockable dockable)
            {
                variablesEditorForm.Owner = dockable;
            }
            variablesEditorForm.SetEditable(IsEditable);

            // A missing collection is created from the stored names before binding, so later
            // updates have a collection to replace.
            if (WorkflowHeader.OutputVariableCollection == null)
            {
                WorkflowHeader.OutputVariableCollection = new SerializableWorkflowVariableCollection(
                    new WorkflowVariableCollection(WorkflowHeader.OutputVariableNames)
                );
            }
            variablesEditorForm.Bind(WorkflowHeader.OutputVariableNames ?? Enumerable.Empty<string>(), true, projectVars);

            if (variablesEditorForm.ShowDialog() == DialogResult.OK)
            {
                // The names are stored first, and the collection is then rebuilt from them. Names
                // that are not found in the universe are dropped from the collection, but they
                // stay in OutputVariableNames.
                WorkflowHeader.OutputVariableNames = variablesEditorForm.SelectedVariables.ToList();
                UpdateOutputVariableCollection(projectVars);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Update the workflow's output variable collection by taking all variable names and querying actual 
        /// variable info. Errors are ignored.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateOutputVariableCollection()
        {
            try
            {
                var variables = await GetVariableUniverseOrThrow();
                UpdateOutputVariableCollection(variables);
            }
            catch 
            { /* ignore */ }
        }

        private void UpdateOutputVariableCollection(IVariableSpace universe)
        {
            // The collection is always replaced with a new instance, never modified in place. A
            // null name list produces an empty collection.
            WorkflowHeader.OutputVariableCollection = new SerializableWorkflowVariableCollection(
                new WorkflowVariableCollection(
                    from name in WorkflowHeader.OutputVariableNames ?? Enumerable.Empty<string>()
                    let v = universe.GetVariableOrNull(name)
                    where v is not null
                    select v
                )
            );
        }

        /// <summary>
        /// Gets all activities that are on the canvas (including activities from subworkflows).
        /// Use sparingly as an enumeration of all items need to be created.
        /// </summary>
        public IEnumerable<CanvasItem> AllCanvasItems => ObjectCanvas.Items.Concat(ObjectCanvas.Items.OfType<SubworkflowItem>().SelectMany(i => i.AllCanvasItems));

        /// <summary>
        /// Returns true if the workflow requires runtime evaluation, that is if
        /// runtime variable replacement or work item replication is used and
        /// false otherwise.
        /// </summary>
        public bool RuntimeEvaluation { get; internal set; }

        public bool IsSourceCodeEditorOpen { get; private set; }

        /// <summary>
        /// Updates the references to connectors used in the workflow based on mappings selected from the specified
        /// DatasourceCollection.
        /// </summary>
        public async void DoConnectorMapping()
        {
            if (!IsEditable)
            {
                MessageBox.Show("The workflow must be in edit mode to change connectors.");
                return;
            }

            // Machine tasks without a configuration are left out, so they are never remapped.
            var machineTasks = AllCanvasItems.OfType<MachineTaskItem>().Where(i => i.Configuration != null).ToList();

            // The error list is refreshed in connector edit mode before the mapping form opens.
            await UpdateErrorList(inConnectorEditMode: true, delayCheck: true);
            using (var mappingForm = await ConnectorsMappingFormFactory.GetWorkflowConnectorsMappingForm(machineTasks, this.ConnectorProvider, this.Presenter.AdminSession.WorkflowAdminSession, this.Presenter.AdminSession.BasicAdminSession))
            {
                if (mappingForm.ShowDialog() != DialogResult.OK) { return; }
                // Mappings are applied only when the user confirms with OK, and only then is the
                // workflow marked dirty.
                mappingForm.ApplyMappings();
                IsDirty = true;
            }
        }

        private void objectCanvas_OpenVersion(object sender, Guid e)
        {
            TryOpenVersion?.Invoke(this, new OpenObjectEventArgs(e) );
        }
    }
}
