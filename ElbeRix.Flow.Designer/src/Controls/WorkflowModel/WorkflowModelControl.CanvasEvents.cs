/*
 * Reacts to the workflow canvas's events and menus. It vets deletions, arrow creation and changes,
 * connection attempts while hovering and clicking, undo, selection hints, keys and context-menu
 * item insertion. Many handlers end with UpdateDisabledItems or RefreshSwimlaneCrossings to bring
 * derived canvas state back in line after a structural change. The hovered arrow is kept in
 * _currentArrow, which the transaction menu items read, so those toggles act on the arrow the
 * pointer last entered. Item insertion and swimlane-crossing edits run between StartRevision and
 * FinishRevision, so one undo reverses each as a whole.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.States;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Dockables;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Languages;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.Properties;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Framework;
using ElbeRix.Framework.Localization;
using ElbeRix.Framework.Util;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using WeifenLuo.WinFormsUI.Docking;

using ElbeRix.Flow.Engine.Model.Variables;
using Model = ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Interfaces;

namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    public partial class WorkflowModelControl : UserControl
    {
        /// <summary>
        /// Makes the dockable that hosts this control the dialog's owner, whether it is the direct
        /// parent or one level up when this control sits inside another WorkflowModelControl. In
        /// any other layout the owner is left as it was.
        /// </summary>
        void SetFormOwner(Form form)
        {
            if (Parent is FlowCanvasDockable formParent)
            {
                form.Owner = formParent;
            }
            else if (Parent is WorkflowModelControl workflowModelParent && workflowModelParent.Parent is FlowCanvasDockable parent)
            {
                form.Owner = parent;
            }
        }

        /// <summary>
        /// Has every sequence arrow on the canvas recompute its intersection attachments, so the
        /// swimlane-crossing markers follow the current layout.
        /// </summary>
        public void RefreshSwimlaneCrossings()
        {
            foreach (SequenceArrow sequenceArrow in ObjectCanvas.Items.OfType<SequenceArrow>())
            {
                sequenceArrow.RefreshIntersectionAttachments();
            }
        }

        /// <summary>
        /// Builds the variables visible where the arrow leaves its sink and opens the crossing
        /// editor with them. On OK the new configuration is stored in one revision and the model is
        /// marked dirty.
        /// </summary>
        private async void objectCanvas_SwimlaneSwitchAttachmentDoubleClicked(object sender, ObjectCanvas.ArrowAttachmentDoubleClickedEventArgs e)
        {
            var arrowItem = e.Attachment.Arrow;

            // Only sequence arrows carry a swimlane switch configuration; any other arrow kind is
            // ignored.
            if (!(arrowItem is SequenceArrow arrow))
            {
                return;
            }

            // Tells the dialog the direction of the crossing: true when the arrow's target lies in
            // a machine swimlane.
            bool toMachine = arrow.TargetItem.SwimlaneMode == Canvas.Swimlanes.SwimlaneMode.Machine;

            // The as-cast yields null when the sink is not an ImageItem, and that value is passed
            // on unchanged to the analysis and the step lookup.
            var sink = arrow.SinkItem as ImageItem;

            var analysis = await WorkflowAnalysis.MakeAnalysis(this);
            var space = await analysis.GetVariableSpace(sink);
            var stepConfiguration = sink.GetStepConfigurationOrNull();
            // The step's outputs fall back to an empty collection both when the sink has no step
            // configuration and when GetOutput returns null.
            var variables = stepConfiguration != null
                ? await stepConfiguration.GetOutput(sink, space, ConnectorProvider) ?? Engine.Model.Variables.WorkflowVariableCollection.Empty()
                : Engine.Model.Variables.WorkflowVariableCollection.Empty();

            // The step's outputs are chained onto the analysis space, then any variable whose name
            // matches a global is removed. A name defined as a global never appears in the dialog,
            // even if the step outputs it.
            space = space.Chain(variables).Exclude(analysis.Globals.Select(v => v.Name));

            var dialog = new SwimlaneCrossingForm();
            using (dialog)
            {
                // Only the direct-parent case is checked here, not the nested case that
                // SetFormOwner also handles.
                if (Parent is FlowCanvasDockable formParent)
                {
                    dialog.Owner = formParent;
                }

                // The Opening message goes out before binding and showing. The matching Closed
                // message further down is only reached on the OK path.
                PublishNewRealignableFormMesssage(dialog, MessageChangeType.Opening);
                dialog.SetEditable(IsEditable);
                // The dialog receives the current configuration (possibly null), the filtered
                // variable space, every configured language code and the user's primary language.
                dialog.Bind(arrow.SwimlaneSwitchConfigOrNull, space, Languages.Select(l => l.Code), UserSettings.Instance.PrimaryLanguageCode, toMachine);

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Wrapping the assignment in a revision lets one undo restore the previous
                // crossing configuration.
                ObjectCanvas.RevisionManager.StartRevision("Edit Swimlane Crossing", null);
                arrow.SwimlaneSwitchConfigOrNull = dialog.Configuration;
                ObjectCanvas.RevisionManager.FinishRevision();

                IsDirty = true;
            }

            // This runs only after OK, once the using block has disposed the dialog; cancelling
            // returns earlier and skips both calls.
            await UpdateErrorList();
            PublishNewRealignableFormMesssage(dialog, MessageChangeType.Closed);
        }

        /// <summary>
        /// Vetoes a deletion in three cases, stopping at the first that applies: the canvas is
        /// read-only, the item is the initial step, or the item is a subworkflow whose user step is
        /// not in the same removal batch. Deleting a user step together with its subworkflow
        /// passes; deleting the subworkflow alone is refused.
        /// </summary>
        private void objectCanvas_BeforeItemDelete(object sender, ObjectCanvas.BeforeItemDeleteEventArgs e)
        {
            if (!ObjectCanvas.IsEditable)
            {
                e.Cancel = true;
                return;
            }
            if (e.Item is InitialStepItem)
            {
                MessageBox.Show("You cannot delete the initial step.");
                e.Cancel = true;
                return;
            }
            if (e.Item is SubworkflowItem && !e.ItemsToBeRemoved.Contains(((SubworkflowItem)e.Item).GetUserStepItem()))
            {
                MessageBox.Show("Sub workflows can only be removed from user step.");
                e.Cancel = true;
                return;
            }
        }

        private void objectCanvas_AfterItemDelete(object sender, ObjectCanvas.BeforeItemDeleteEventArgs e)
        {
            RefreshSwimlaneCrossings();
        }


        /// <summary>
        /// A newly drawn arrow gets the default label and route configuration for its sink's kind.
        /// </summary>
        private void objectCanvas_ArrowCreated(object sender, ObjectCanvas.ArrowChangedEventArgs e)
        {
            SetRouteDefaultTextAndConfiguration(e.Arrow);
        }

        /// <summary>
        /// Keeps arrow labels and configuration consistent with the sink's kind. Only decision and
        /// user task sinks keep a label; any other sink clears it. For those two, defaults are
        /// applied when the label is empty or the Tag is not the expected type: FlowRuleCollection
        /// for decisions, UserStepExitConfiguration for user tasks. An arrow moved from a decision
        /// to a user task still holds a rule collection and is therefore reset.
        /// </summary>
        private async void objectCanvas_ArrowModified(object sender, ObjectCanvas.ArrowModifiedEventArgs e)
        {
            UpdateDisabledItems();
            RefreshSwimlaneCrossings();

            if (e.Arrow.SinkItem is not DecisionTaskItem && e.Arrow.SinkItem is not UserTaskItem)
            {
                e.Arrow.Text = string.Empty;
            }
            else if (string.IsNullOrEmpty(e.Arrow.Text) || e.Arrow.SinkItem is DecisionTaskItem && e.Arrow.Tag as FlowRuleCollection == null || e.Arrow.SinkItem is UserTaskItem && e.Arrow.Tag as UserStepExitConfiguration == null)
            {
                SetRouteDefaultTextAndConfiguration(e.Arrow);
            }

            RefreshSwimlaneCrossings();

            // The error list is refreshed only when the arrow now ends at a terminate step that is
            // enabled.
            if (e.Arrow.TargetItem is TerminateTaskItem && !e.Arrow.TargetItem.Disabled)
            {
                await UpdateErrorList();
            }
        }

        /// <summary>
        /// Sets the permission flags while an item is hovered. Moving is always allowed. For
        /// connectable items, CanAddArrow reports whether another outgoing arrow fits. Hovering the
        /// end the dragged arrow already has (its target while retargeting, otherwise its sink)
        /// returns early, leaving CanConnectArrow unset.
        /// </summary>
        private void objectCanvas_BoundedItemEnter(object sender, ObjectCanvas.BoundedItemEnterEventArgs e)
        {
            if (e.EventState == ObjectCanvas.StatefulEventArgs.EventStates.Moving)
            {
                e.CanMove = true;
            }

            if (!(e.Item is ConnectableItem connectableItem))
            {
                return;
            }

            e.CanAddArrow = connectableItem.CanAddOutgoingConnection<ArrowItem>();

            if (e.Arrow != null)
            {
                if (
                    (e.EventState == ObjectCanvas.StatefulEventArgs.EventStates.RetargetingArrow && e.Item == e.Arrow.TargetItem) ||
                    (e.EventState != ObjectCanvas.StatefulEventArgs.EventStates.RetargetingArrow && e.Item == e.Arrow.SinkItem)
                    )
                {
                    return;
                }
            }

            // Retargeting checks the hovered item's outgoing capacity; route changes and bezier
            // adjustment check incoming capacity. Every other state leaves CanConnectArrow
            // untouched.
            switch (e.EventState)
            {
                case ObjectCanvas.StatefulEventArgs.EventStates.RetargetingArrow:
                    e.CanConnectArrow = connectableItem.CanAddOutgoingConnection<ArrowItem>(e.Arrow);
                    break;
                case ObjectCanvas.StatefulEventArgs.EventStates.ChangingArrowRoute:
                case ObjectCanvas.StatefulEventArgs.EventStates.BezierAdjusting:
                    e.CanConnectArrow = connectableItem.CanAddIncomingConnection<ArrowItem>(e.Arrow);
                    break;
            }
        }

        private void objectCanvas_BoundedItemLeave(object sender, ObjectCanvas.BoundedItemLeaveEventArgs e)
        {
        }

        /// <summary>
        /// Records the hovered arrow for the transaction menu items. A horizontal segment may be
        /// dragged north-south and a vertical one west-east; a segment reporting both gets both
        /// flags.
        /// </summary>
        private void objectCanvas_ArrowEnter(object sender, ObjectCanvas.ArrowEventArgs e)
        {
            _currentArrow = e.Arrow;

            if (e.Arrow.IsSegmentHorizontal(e.Segment))
            {
                e.CanMoveNS = true;
            }

            if (e.Arrow.IsSegmentVertical(e.Segment))
            {
                e.CanMoveWE = true;
            }

        }

        /// <summary>
        /// After the pointer leaves, the transaction toggles find no arrow and do nothing.
        /// </summary>
        private void objectCanvas_ArrowLeave(object sender, ObjectCanvas.ArrowEventArgs e)
        {
            _currentArrow = null;
        }

        /// <summary>
        /// Applies the same connection checks as hovering, but a click on either end of the arrow
        /// being edited changes nothing.
        /// </summary>
        private void objectCanvas_ConnectableItemClick(object sender, ObjectCanvas.ConnectableItemClickEventArgs e)
        {
            if (e.Arrow != null && (e.Item == e.Arrow.SinkItem || e.Item == e.Arrow.TargetItem))
            {
                return;
            }

            switch (e.EventState)
            {
                case ObjectCanvas.StatefulEventArgs.EventStates.ChangingArrowRoute:
                case ObjectCanvas.StatefulEventArgs.EventStates.BezierAdjusting:
                    e.CanConnectArrow = e.Item.CanAddIncomingConnection<ArrowItem>(e.Arrow);
                    break;
                case ObjectCanvas.StatefulEventArgs.EventStates.RetargetingArrow:
                    e.CanConnectArrow = e.Item.CanAddOutgoingConnection<ArrowItem>(e.Arrow);
                    break;
            }
        }

        /// <summary>
        /// A horizontal active segment moves north-south; anything else is set to west-east, and
        /// the move is cancelled unless that segment is vertical. A segment that is neither
        /// horizontal nor vertical therefore cannot be dragged.
        /// </summary>
        private void objectCanvas_BeforeArrowSegmentMove(object sender, ObjectCanvas.BeforeArrowSegmentMoveEventArgs e)
        {
            e.Direction = e.Arrow.IsSegmentHorizontal(e.Arrow.ActiveSegment) ? ObjectCanvas.BeforeArrowSegmentMoveEventArgs.Directions.NS : ObjectCanvas.BeforeArrowSegmentMoveEventArgs.Directions.WE;
            e.Cancel = e.Direction != ObjectCanvas.BeforeArrowSegmentMoveEventArgs.Directions.NS && !e.Arrow.IsSegmentVertical(e.Arrow.ActiveSegment);
        }

        private void objectCanvas_BeforeUndo(object sender, ObjectCanvas.BeforeUndoEventArgs e)
        {
            // Only revisions that change an item's configuration ask for confirmation; all other
            // undos proceed silently. Choosing Cancel keeps the change.
            if (!(e.RevisionIdentifier is ConfigurationChangeRevisionIdentifier)) return;

            var change = e.RevisionIdentifier as ConfigurationChangeRevisionIdentifier;
            e.Cancel = MessageBox.Show("Undo Item Configuration change?", change.ItemText, MessageBoxButtons.OKCancel) == DialogResult.Cancel;
        }

        /// <summary>
        /// Disabled states are recomputed only when the added items include connectables. Item tags
        /// that own multilanguage strings get entries for every configured language code.
        /// </summary>
        private void objectCanvas_CanvasItemsAdded(object sender, ObjectCanvas.CanvasItemsAddedEventArgs e)
        {
            if (e.CanvasItems.OfType<ConnectableItem>().Any())
            {
                UpdateDisabledItems();
            }

            var multilanguageStringOwners = e.CanvasItems.Select(item => item.Tag).OfType<IMultilanguageStringOwner>();

            foreach (var item in multilanguageStringOwners)
            {
                item.InitializeAllMultilanguageStrings(Languages.Select(l => l.Code));
            }
        }

        private void objectCanvas_ChangesRedone(object sender, EventArgs e)
        {
            UpdateDisabledItems();
        }

        /// <summary>
        /// Removing a user task also removes the subworkflow items tied to its instructions, before
        /// disabled states are recomputed.
        /// </summary>
        private void objectCanvas_CanvasItemRemoved(object sender, ObjectCanvas.CanvasItemRemovedEventArgs e)
        {
            if (e.CanvasItem is UserTaskItem userTaskItem)
            {
                RemoveConnectedSubworkflows(userTaskItem);
            }

            UpdateDisabledItems();
        }

        /// <summary>
        /// Refreshes the subworkflow variable mappings of all canvas items, but only while the
        /// canvas is editable.
        /// </summary>
        public async ValueTask UpdateSubworkflows()
        {
            if (ObjectCanvas.IsEditable)
            {
                await AllUpdateSubworkflowVariableMappings(ObjectCanvas.Items);
            }
        }
        /// <summary>
        /// Finds subworkflow items whose SubworkflowIdentifier equals the VersionIdentifier of one
        /// of the user step's sub-task instructions. A user step without configuration removes
        /// nothing. ToArray fixes the matches first, so the canvas items are not enumerated while
        /// RemoveSubworkflow changes them.
        /// </summary>
        private void RemoveConnectedSubworkflows(UserTaskItem userTaskItem)
        {
            if (userTaskItem.Configuration == null)
            {
                return;
            }
            var identifiers = userTaskItem.Configuration.Instructions.OfType<ISubTaskItem>().Select(x => x.VersionIdentifier);
            ObjectCanvas.Items.OfType<SubworkflowItem>()
                        .Where(x => identifiers.Contains(x.Configuration.SubworkflowIdentifier))
                        .ToArray()
                        .ForEach(RemoveSubworkflow);
        }

        private void objectCanvas_ChangesUndone(object sender, ObjectCanvas.ChangesUndoneEventArgs e)
        {
            UpdateDisabledItems();
        }

        private void objectCanvas_SelectionChanged(object sender, EventArgs e)
        {
            // The first selected bounded item, or null when there is none, is published as the
            // hint item.
            var item = ObjectCanvas.GetSelectedItemsAndArrows().FirstOrDefault(i => i is BoundedItem) as BoundedItem;
            HintItem?.Invoke(this, new HintItemEventArgs { HintItem = item });
        }

        private void objectCanvas_EscapePressed(object sender, EventArgs e)
        {
            UpdateDisabledItems();
        }

        private void objectCanvas_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete removes the selection only when the canvas is idle and the control is
            // editable.
            if (e.KeyCode == Keys.Delete && ObjectCanvas.State == StateInformation.States.NoState && IsEditable)
            {
                DeleteSelectedItems();
            }
        }

        /// <summary>
        /// While a live source code editor exists, the listed Ctrl shortcuts go to it and are
        /// consumed; other keys fall through to the base class. Without the editor, Ctrl+F opens
        /// the workflow area's search. That area is found through a MainForm top-level control or
        /// the MainForm owning a floating window.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (sourceCodeEditor != null && !sourceCodeEditor.IsDisposed)
            {
                switch (keyData)
                {
                    case Keys.Control | Keys.A:
                        sourceCodeEditor.Selection.SelectAll();
                        return true;
                    case Keys.Control | Keys.C:
                        sourceCodeEditor.Clipboard.Copy();
                        return true;
                    case Keys.Control | Keys.F:
                        sourceCodeEditor.FindReplace.ShowFind();
                        return true;
                    case Keys.Control | Keys.H:
                        sourceCodeEditor.FindReplace.ShowReplace();
                        return true;
                    case Keys.Control | Keys.V:
                        sourceCodeEditor.Clipboard.Paste();
                        return true;
                    case Keys.Control | Keys.X:
                        sourceCodeEditor.Clipboard.Cut();
                        return true;
                    case Keys.Control | Keys.Y:
                        sourceCodeEditor.UndoRedo.Redo();
                        return true;
                    case Keys.Control | Keys.Z:
                        sourceCodeEditor.UndoRedo.Undo();
                        return true;
                }
            }
            else if (keyData == (Keys.Control | Keys.F))
            {
                WorkflowArea workflowArea = (TopLevelControl as MainForm)?.WorkflowArea ?? (((TopLevelControl as FloatWindow)?.Owner as MainForm)?.WorkflowArea);
                workflowArea?.ShowSearch();
                // The key counts as handled even when no workflow area was found.
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Arrow menu items are enabled only on an editable canvas that is idle or has a bounded
        /// item focused. Checkpoints are unavailable in sub-workflows. The &amp;= on the user task
        /// item keeps any earlier disabling and adds the sub-workflow restriction.
        /// </summary>
        private void connectorContextMenu_Opening(object sender, CancelEventArgs e)
        {
            foreach (var toolStripMenuItem in arrowItemContextMenu.Items.OfType<ToolStripMenuItem>())
            {
                toolStripMenuItem.Enabled = (ObjectCanvas.State.In(StateInformation.States.NoState, StateInformation.States.BoundedItemHasFocus)) && ObjectCanvas.IsEditable;
            }
            addToolStripMenuItem.Enabled = ObjectCanvas.IsEditable && ObjectCanvas.InEditMode;

            checkpointToolStripMenuItem.Enabled = !IsWorkflowType(ServerObjectType.SubWorkflow);
            userTaskToolStripMenuItem.Enabled &= !IsWorkflowType(ServerObjectType.SubWorkflow);
        }

        private void AddMachineTaskMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateMachineTask);
        }

        private void AddUserTaskMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateUserTask);
        }

        private void AddDecisionTaskMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateDecisionTask);
        }

        private void logPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateLogPointItem);
        }

        private void scriptStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateScriptTask);
        }

        private void assignmentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateAssignment);
        }

        private void terminateStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateTerminationStep);
        }

        private void assertionTaskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateAssertionTask);
        }

        private void tableItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateTable);
        }

        private void checkpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateCheckpoint);
        }

        private void includedWorkflowHereToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateIncludedWorkflow);
        }

        private void splitStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateSplitTask);
        }

        private void joinStepToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CreateMenuItem(CreateJoinTask);
        }

        /// <summary>
        /// Creates the item at the current workspace mouse position and inserts it in one revision,
        /// so one undo removes it. Afterwards its text label is opened for editing, except for
        /// included workflow, split and join items.
        /// </summary>
        private void CreateMenuItem(Func<System.Drawing.PointF, ConnectableItem> coreCreateFunc)
        {
            ObjectCanvas.RevisionManager.StartRevision("Insert Item", null);
            var item = coreCreateFunc(ObjectCanvas.CurrentWorkspaceMousePosition);
            ObjectCanvas.InsertConnectable(item);
            ObjectCanvas.RevisionManager.FinishRevision();
            if (item is not IncludedWorkflowItem && item is not SplitTaskItem && item is not JoinTaskItem)
            {
                ObjectCanvas.StartEditingText(ObjectCanvas.GetTextLabelOrNull(item));
            }
        }

        /// <summary>
        /// Flips the flag on the hovered sequence arrow, so a second click undoes the first.
        /// Without a hovered sequence arrow nothing happens.
        /// </summary>
        private void startTransactionHereToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_currentArrow is SequenceArrow currentArrow)
            {
                currentArrow.StartsTransaction = !currentArrow.StartsTransaction;
            }
        }

        private void endTransactionHereToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_currentArrow is SequenceArrow currentArrow)
            {
                currentArrow.EndsTransaction = !currentArrow.EndsTransaction;
            }
        }

    }
}
