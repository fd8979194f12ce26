/*
 * Handles the workflow designer's canvas context menu and the source code editor's toolbar and
 * keys. When the menu opens, its items are enabled or hidden based on the canvas State and
 * IsEditable. Creation commands all go through CreateItem, which builds the item at the mouse
 * position and then starts text editing on it. Structural edits such as adding or removing phases,
 * removing swimlanes and aligning are each wrapped in StartRevision/FinishRevision and followed by
 * Invalidate. The source code handlers share sourceCodeEditor and originalSourceCode, and they
 * refresh the toolbar and menu buttons whenever the text, selection or read-only mode changes.
 */
using Newtonsoft.Json;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer;
using ElbeRix.Flow.Designer.Canvas;
using static ElbeRix.Flow.Designer.Canvas.States.StateInformation;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Debugging;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Services.Breakpoints;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    public partial class WorkflowModelControl
    {
        /// <summary>
        /// Runs every time the menu opens, so each enabled state is recomputed from the current
        /// canvas state rather than kept from the last opening.
        /// </summary>
        private void canvasContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // Items are matched by their display text, so changing an item's text moves it in or
            // out of this rule. Only top-level ToolStripMenuItems are checked; separators and
            // sub-items are skipped.
            foreach (var createMenuItem in canvasContextMenu.Items.OfType<ToolStripMenuItem>().Where(i => i.Text.StartsWith("Create")))
            {
                // Creation is also allowed in EditingSourceCode, while most other commands below
                // require Normal.
                createMenuItem.Enabled = ObjectCanvas.State.In(States.Normal, States.EditingSourceCode) && ObjectCanvas.IsEditable;
            }
            // Annotations are stricter than the other create commands: they need the Normal state,
            // so this overrides whatever the loop set.
            createAnnotationItemToolStripMenuItem.Enabled = ObjectCanvas.State == States.Normal && ObjectCanvas.IsEditable;
            // The &= only narrows the value the loop set, so procedures never get user tasks or
            // checkpoints. If these items' text did not start with "Create", they would carry over
            // their enabled state from the previous opening.
            createUserTaskToolStripMenuItem.Enabled &= !IsWorkflowType(ServerObjectType.Procedure);
            createCheckpointToolStripMenuItem.Enabled &= !IsWorkflowType(ServerObjectType.Procedure);

            // The chained assignment gives every listed item the same value: enabled only in the
            // Normal state on an editable canvas.
            workflowsToolStripMenuItem.Enabled = checkForErrorsToolStripMenuItem.Enabled = showDebugInformationToolStripMenuItem.Enabled = alignAutomaticallyMenuItem.Enabled = pasteToolStripMenuItem.Enabled = removeSwimlaneMenuItem.Enabled = removePhaseMenuItem.Enabled = addPhaseOnLeftMenuItem.Enabled = addPhaseOnRightMenuItem.Enabled =  ObjectCanvas.State == States.Normal && ObjectCanvas.IsEditable;
            // This sets Visible, not Enabled, so the item is hidden entirely while breakpoints are
            // not shown.
            deleteAllBreakpointsToolStripMenuItem.Visible = BreakpointsService.AreBreakpointsVisible();
            // Zoom ignores IsEditable, so a read-only workflow can still be zoomed.
            ZoomInMenuItem.Enabled = ZoomOutMenuItem.Enabled = ObjectCanvas.State == States.Normal;
        }

        private void CreateMachineTaskMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateMachineTask);
        }

        private void createEventStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateEvent);
        }

        private void CreateUserTaskMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateUserTask);
        }

        private void CreateDecisionTaskMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateDecisionTask);
        }

        private void CreateTerminateStepMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateTerminationStep);
        }

        private void CreateAssertionTaskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateAssertionTask);
        }

        private void createAssignmentItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateAssignment);
        }

        private void createTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateTable);
        }

        private void createCheckpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateCheckpoint);
        }

        private void createLogPointItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateLogPointItem);
        }

        private void CreateAnnotationItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateAnnotationItem);
        }

        private void createScriptStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateScriptTask);
        }

        private void createSplitStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateSplitTask);
        }

        private void createJoinStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateJoinTask);
        }

        private void CreateIncludedWorkflowItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateIncludedWorkflow);
        }

        private void createOfflineResourceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateItem(CreateOfflineResource);
        }

        /// <summary>
        /// Calls the factory at the workspace mouse position and groups the creation into one
        /// revision named "Create Item". The revision is finished before text editing starts, so
        /// typing the label is not part of it.
        /// </summary>
        private void CreateItem(Func<PointF, Canvas.Items.CanvasItem> coreCreateFunc)
        {
            ObjectCanvas.RevisionManager.StartRevision("Create Item", null);
            var item = coreCreateFunc(ObjectCanvas.CurrentWorkspaceMousePosition);
            ObjectCanvas.RevisionManager.FinishRevision();

            // An annotation is edited directly. Any other item is edited through its text label if
            // it has one; items without a label are left as they are.
            if (item is AnnotationItem annotation)
            {
                ObjectCanvas.StartEditingText(annotation);
            }
            else if (ObjectCanvas.GetTextLabelOrNull(item) != null)
            {
                ObjectCanvas.StartEditingText(ObjectCanvas.GetTextLabelOrNull(item));
            }

        }

        private void ZoomInMenuItem_Click(object sender, EventArgs e)
        {
            // Zooms around MouseDownPoint rather than the current mouse position, so the zoom
            // centres on where the mouse was pressed.
            ObjectCanvas.ZoomIn(ObjectCanvas.MouseDownPoint);
        }

        private void ZoomOutMenuItem_Click(object sender, EventArgs e)
        {
            ObjectCanvas.ZoomOut(ObjectCanvas.MouseDownPoint);
        }

        private void AlignAutomaticallyMenuItem_Click(object sender, EventArgs e)
        {
            // Passes the item's Checked state as it stands when the click is handled.
            SetAutoAlign(alignAutomaticallyMenuItem.Checked);
        }

        private void AlignEverythingMenuItem_Click(object sender, EventArgs e)
        {
            // The whole alignment pass is recorded as a single revision.
            ObjectCanvas.RevisionManager.StartRevision("Auto align", null);
            ObjectCanvas.AlignEverything();
            ObjectCanvas.RevisionManager.FinishRevision();
        }

        private void NewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The null-conditional call means nothing happens when no handler is subscribed.
            CreateNewWorkflow?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This is async void because it is an event handler. Only items that are both selected and
        /// under the current mouse position are considered, and the first match wins.
        /// </summary>
        private async void viewContractHereToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var image = ObjectCanvas.GetSelectedItems().OfType<ImageItem>().FirstOrDefault(ii => ii.HitTest(ObjectCanvas.CurrentWorkspaceMousePosition));

            if (image != null)
            {
                var form = new VariablesForm();
                // Binding is awaited before Show, so the form is never shown half-bound.
                await form.Bind(this, image);
                form.Show();
            }
        }

        private void ClearMenuItem_Click(object sender, EventArgs e)
        {
            // Clearing is followed by AddInitialStep, so a cleared workflow still holds its
            // initial step.
            if (MessageBox.Show("Do you want to remove all items in this workflow?", "Clear workflow", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                ObjectCanvas.Clear();
                AddInitialStep();
            }
        }

        private void CopyMenuItem_Click(object sender, EventArgs e)
        {
            CopyItemsToClipBoard(ObjectCanvas);
        }

        private void ShowDebugInformationMenuItem_Click(object sender, EventArgs e)
        {
            // Invalidate forces a repaint so the debug overlay appears or disappears at once.
            ObjectCanvas.ShowDebug = showDebugInformationToolStripMenuItem.Checked;
            ObjectCanvas.Invalidate();
        }

        private void PasteMenuItem_Click(object sender, EventArgs e)
        {
            PasteFromClipBoard(ObjectCanvas);
        }

        private void removeSwimlaneMenuItem_Click(object sender, EventArgs e)
        {
            // The swimlane under the mouse is removed inside its own revision, and the canvas is
            // then repainted.
            ObjectCanvas.RevisionManager.StartRevision("Remove swimlane", null);
            RemoveSwimLane(ObjectCanvas.CurrentWorkspaceMousePosition);
            ObjectCanvas.RevisionManager.FinishRevision();
            ObjectCanvas.Invalidate();
        }

        private void addPhaseOnLeftMenuItem_Click(object sender, EventArgs e)
        {
            ObjectCanvas.RevisionManager.StartRevision("Add phase on left", null);
            // The new phase is placed relative to the phase under the mouse position.
            ObjectCanvas.SwimlanePhaseContainer.AddPhaseOnLeft(ObjectCanvas.CurrentWorkspaceMousePosition);
            ObjectCanvas.RevisionManager.FinishRevision();
            ObjectCanvas.Invalidate();
        }

        private void addPhaseOnRightMenuItem_Click(object sender, EventArgs e)
        {
            ObjectCanvas.RevisionManager.StartRevision("Add phase on right", null);
            ObjectCanvas.SwimlanePhaseContainer.AddPhaseOnRight(ObjectCanvas.CurrentWorkspaceMousePosition);
            ObjectCanvas.RevisionManager.FinishRevision();
            ObjectCanvas.Invalidate();
        }

        private void removePhaseMenuItem_Click(object sender, EventArgs e)
        {
            ObjectCanvas.RevisionManager.StartRevision("Remove phase", null);
            // The phase or phases at the mouse position are removed through RemovePhases inside a
            // single revision.
            RemovePhases(ObjectCanvas.CurrentWorkspaceMousePosition);
            ObjectCanvas.RevisionManager.FinishRevision();
            ObjectCanvas.Invalidate();
        }

        private void deleteAllBreakpointsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.BreakpointsService.DeleteAllBreakpoints(ObjectCanvas);
        }

        private async void checkForErrorsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This is async void because it is an event handler. Exceptions thrown after the first
            // await will not reach the caller.
            await UpdateErrorList(true, true);
        }

        private void viewCodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowSourceCodeEditor("");
        }

        private async void editConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the contract view, this uses the first selected ImageItem regardless of where
            // the mouse is. Arrows are included in the candidates but are filtered out by the type
            // check.
            var item = ObjectCanvas.GetSelectedItemsAndArrows().Where(i => i is ImageItem).Cast<ImageItem>().FirstOrDefault();
            if (item != null)
            {
                await EditItem(item);
            }
        }

        private void addSequenceArrowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The generic argument picks the arrow type the canvas starts drawing. The two
            // handlers below differ only in that type.
            ObjectCanvas.StartArrow<SequenceArrow>();
        }

        private void addBezierSequenceArrowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ObjectCanvas.StartArrow<BezierSequenceArrow>();
        }

        private void addDataArrowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ObjectCanvas.StartArrow<DataArrow>();
        }

        private void deleteItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedItems();
        }

        private void DeleteSelectedItems()
        {
            // The string is passed to the canvas as the label for this operation. The point and
            // arrow handlers below follow the same pattern.
            ObjectCanvas.DeleteSelectedItems("Remove item(s)");
        }

        private void addPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ObjectCanvas.AddPointToArrow("Add point");
        }

        private void addControlPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ObjectCanvas.AddPointToArrow("Add control point");
        }

        private void removePointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ObjectCanvas.RemovePointFromArrow("Remove point");
        }

        private void removeArrowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ObjectCanvas.RemoveArrow("Remove arrow");
        }

        private void selectEverythingEastOfItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The first selected BoundedItem is the reference. Arrows and other unbounded items
            // are skipped, and nothing happens if none is selected.
            var item = ObjectCanvas.GetSelectedItemsAndArrows().FirstOrDefault(i => i is Canvas.Items.BoundedItem) as Canvas.Items.BoundedItem;

            if (item == null) return;

            ObjectCanvas.ClearSelection();

            // The test is inclusive (>=), so the reference item is selected again after
            // ClearSelection. For example, with a reference centre X of 200 and items at 150, 200
            // and 320, the items at 200 and 320 are selected. The matches are copied with ToArray
            // before any selecting starts.
            foreach (var boundedItem in ObjectCanvas.Items.OfType<Canvas.Items.BoundedItem>().Where(i => i.Center.X >= item.Center.X).ToArray())
            {
                ObjectCanvas.SelectItem(boundedItem, true);
            }
        }

        private void selectEverythingWestOfItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var item = ObjectCanvas.GetSelectedItemsAndArrows().FirstOrDefault(i => i is Canvas.Items.BoundedItem) as Canvas.Items.BoundedItem;

            if (item == null) return;

            ObjectCanvas.ClearSelection();
            // This mirrors the east-side handler with <=. An item whose centre X equals the
            // reference's is picked by both commands.
            foreach (var boundedItem in ObjectCanvas.Items.OfType<Canvas.Items.BoundedItem>().Where(i => i.Center.X <= item.Center.X).ToArray())
            {
                ObjectCanvas.SelectItem(boundedItem, true);
            }
        }

        private void toggleBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleBreakpoint();
        }

        private void copyCurrentVariablesMenuItem_Click(object sender, EventArgs e)
        {
            // Works only with a selected BoundedItem and passes it to RequiredVariablesService
            // together with the current DebugSession and the canvas.
            var item = ObjectCanvas.GetSelectedItemsAndArrows().FirstOrDefault(i => i is Canvas.Items.BoundedItem) as Canvas.Items.BoundedItem;

            if (item == null) return;

            RequiredVariablesService.GetRequiredVariables(item, DebugSession, ObjectCanvas);
        }

        private void redMenuItem_Click(object sender, EventArgs e)
        {
            // All colour handlers forward a fixed ImageItemColor to SetSelectedItemColor. None is
            // passed like any other value.
            SetSelectedItemColor(ImageItem.ImageItemColor.Red);
        }

        private void greenMenuItem_Click(object sender, EventArgs e)
        {
            SetSelectedItemColor(ImageItem.ImageItemColor.Green);
        }

        private void blueMenuItem_Click(object sender, EventArgs e)
        {
            SetSelectedItemColor(ImageItem.ImageItemColor.Blue);
        }

        private void yellowMenuItem_Click(object sender, EventArgs e)
        {
            SetSelectedItemColor(ImageItem.ImageItemColor.Yellow);
        }

        private void noneMenuItem_Click(object sender, EventArgs e)
        {
            SetSelectedItemColor(ImageItem.ImageItemColor.None);
        }

        private void sourceCodeToolStripBtnUndo_Click(object sender, EventArgs e)
        {
            // The toolbar buttons below delegate directly to the editor's own undo, clipboard,
            // go-to, find and selection features.
            sourceCodeEditor.UndoRedo.Undo();
        }

        private void sourceCodeToolStripBtnRedo_Click(object sender, EventArgs e)
        {
            sourceCodeEditor.UndoRedo.Redo();
        }

        private void sourceCodeToolStripBtnCopy_Click(object sender, EventArgs e)
        {
            sourceCodeEditor.Clipboard.Copy();
        }

        private void sourceCodeToolStripBtnCut_Click(object sender, EventArgs e)
        {
            sourceCodeEditor.Clipboard.Cut();
        }

        private void sourceCodeToolStripBtnPaste_Click(object sender, EventArgs e)
        {
            sourceCodeEditor.Clipboard.Paste();
        }

        private void sourceCodeToolStripBtnGotoLine_Click(object sender, EventArgs e)
        {
            sourceCodeEditor.GoTo.ShowGoToDialog();
        }

        private void sourceCodeToolStripBtnReplace_Click(object sender, EventArgs e)
        {
            sourceCodeEditor.FindReplace.ShowReplace();
        }

        private void sourceCodeToolStripBtnSelectAll_Click(object sender, EventArgs e)
        {
            sourceCodeEditor.Selection.SelectAll();
        }

        private void sourceCodeToolStripBtnSearch_Click(object sender, EventArgs e)
        {
            sourceCodeEditor.FindReplace.ShowFind();
        }

        private void sourceCodeToolStripBtnEnableEditing_Click(object sender, EventArgs e)
        {
            // Returns without changes unless the user confirms. After leaving read-only mode, both
            // button groups are refreshed because the toolbar Cut button depends on IsReadOnly.
            if (DialogResult.No == MessageBox.Show("You are about to enable source code editing. Are you sure you want to continue?", "Advanced operation", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)) return;
            SetSourceCodeEditorMode(enableReadOnly: false);
            UpdateSourceCodeUndoRedoButtonStatuses();
            UpdateSourceCodeClipboardButtonStatuses();
        }

        private async void sourceCodeToolStripBtnApplyChanges_Click(object sender, EventArgs e)
        {
            // This is async void because it is an event handler. The apply work itself happens in
            // ApplySourceCodeChanges.
            await ApplySourceCodeChanges();
        }

        private void sourceCodeToolStripBtnRevertChanges_Click(object sender, EventArgs e)
        {
            // The text is replaced only when it differs from originalSourceCode. The undo buffer
            // is then emptied so the discarded edits cannot be brought back.
            if (sourceCodeEditor.Text != originalSourceCode)
            {
                sourceCodeEditor.Text = originalSourceCode;
                sourceCodeEditor.UndoRedo.EmptyUndoBuffer();
            }

            // The editor returns to read-only mode in both cases, even when there was nothing to
            // revert.
            SetSourceCodeEditorMode(enableReadOnly: true);
        }

        /// <summary>
        /// Checks the editor text by trying to deserialize it. The result itself is discarded; only
        /// success or failure matters here.
        /// </summary>
        private void CheckForErrors()
        {
            var errorMessage = string.Empty;

            try
            {
                ModelSerializer.DeserializeContainer(sourceCodeEditor.Text);
            }
            catch (Exception ex)
            {
                // The message is the exception's message, plus the inner exception's message on a
                // new line if there is one.
                errorMessage = ex.Message;
                if (ex.InnerException?.Message != null)
                {
                    errorMessage += Environment.NewLine + ex.InnerException?.Message;
                }
            }

            // On success the label is reset to an empty string. The panel is shown only when there
            // is an error and the editor is visible.
            sourceCodeMessageLabel.Text = errorMessage;
            SetSourceCodeMessagePanelVisible(!string.IsNullOrEmpty(errorMessage) && sourceCodeEditor != null && sourceCodeEditor.Visible);
        }

        private void SourceCodeEditorKeyDown(object sender, KeyEventArgs e)
        {
            // Any of Shift, Control or Alt, or an arrow key, sends the event to this control's
            // base OnKeyDown rather than being handled here. For example, Shift+F7 goes to the
            // base handler and does not hide the editor.
            var isShiftMody = (e.Modifiers & Keys.Shift) != 0;
            var isControlMody = (e.Modifiers & Keys.Control) != 0;
            var isAltMody = (e.Modifiers & Keys.Alt) != 0;
            var isCursorKey = e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right;

            if (isShiftMody || isControlMody || isAltMody || isCursorKey)
            {
                // Pass the following keys to the base control
                base.OnKeyDown(e);
            }
            else
            {
                // Without modifiers, only F7 is handled, and it hides the editor. All other keys
                // are ignored by this handler.
                switch (e.KeyCode)
                {
                    case Keys.F7:
                        HideSourceCodeEditor();
                        break;
                }
            }
        }

        private void SourceCodeEditorKeyUp(object sender, KeyEventArgs e)
        {
            // Only Backspace, Enter and Delete trigger a margin update. These are the keys here
            // that can change the line count; other text changes do not resize the margin.
            switch (e.KeyCode)
            {
                case Keys.Back:
                case Keys.Return:
                case Keys.Delete:
                    UpdateSourceCodeEditorMarginWidth();
                    break;
                default:
                    break;
            }
        }

        private void SourceCodeEditorTextChanged(object sender, EventArgs e)
        {
            UpdateSourceCodeUndoRedoButtonStatuses();
        }

        private void SourceCodeEditorSelectionChanged(object sender, EventArgs e)
        {
            UpdateSourceCodeClipboardButtonStatuses();
        }

        private void ViewDesignerContextMenuItem_Click(object sender, EventArgs e)
        {
            HideSourceCodeEditor();
        }

        private void UpdateSourceCodeEditorMarginWidth()
        {
            // The margin fits the number of digits in the line count, with a minimum of two
            // digits, at 10 pixels each plus 3. For example, 9 lines give max(1,2)=2 and a width
            // of 23, while 1234 lines give 4 digits and a width of 43.
            int lineCount = sourceCodeEditor.Lines.Count;
            int padding = Math.Max(lineCount.ToString().Length, 2);

            sourceCodeEditor.Margins[0].Width = padding * 10 + 3;
        }

        /// <summary>
        /// Keeps the toolbar buttons and the context menu items in step with the editor's undo and
        /// redo state.
        /// </summary>
        private void UpdateSourceCodeUndoRedoButtonStatuses()
        {
            bool canUndo = sourceCodeEditor.UndoRedo.CanUndo;
            bool canRedo = sourceCodeEditor.UndoRedo.CanRedo;

            this.sourceCodeToolStripBtnUndo.Enabled = canUndo;
            this.sourceCodeToolStripBtnRedo.Enabled = canRedo;

            this.sourceCodeEditorUndoMenuItem.Enabled = canUndo;
            this.sourceCodeEditorRedoMenuItem.Enabled = canRedo;
        }

        private void UpdateSourceCodeClipboardButtonStatuses()
        {
            bool canCopy = sourceCodeEditor.Clipboard.CanCopy;
            bool canCut = sourceCodeEditor.Clipboard.CanCut;
            bool canPaste = sourceCodeEditor.Clipboard.CanPaste;

            this.sourceCodeToolStripBtnCopy.Enabled = canCopy;
            // The toolbar Cut button also requires the editor to be editable. The context menu Cut
            // item below uses CanCut alone.
            this.sourceCodeToolStripBtnCut.Enabled = canCut && !sourceCodeEditor.IsReadOnly;
            this.sourceCodeToolStripBtnPaste.Enabled = canPaste;

            this.sourceCodeEditorCopyMenuItem.Enabled = canCopy;
            this.sourceCodeEditorCutMenuItem.Enabled = canCut;
            this.sourceCodeEditorPasteMenuItem.Enabled = canPaste;
        }

        /// <summary>
        /// Returns false for empty text without parsing, false when UpdateContentFromSourceCode
        /// reports invalid syntax, and false when any exception is thrown, which is swallowed. It
        /// returns true only after the update succeeds and the canvas has been invalidated.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> SaveManualSourceCodeChanges()
        {
            if (sourceCodeEditor.Text == string.Empty)
            {
                return false;
            }
            try
            {
                // The true argument is passed through to UpdateContentFromSourceCode unchanged,
                // and its boolean result is used as the syntax check.
                var hasValidSyntax = await UpdateContentFromSourceCode(sourceCodeEditor.Text, true);
                if (!hasValidSyntax) return false;
                ObjectCanvas.Invalidate();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
