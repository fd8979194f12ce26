/*
 * Handles the workflow designer's canvas operations: placing the initial step, select-all,
 * clipboard copy and paste, arrow adornments, default route text for new connectors,
 * enabled/disabled state, item colour, auto-align and creation of task items. Copying serializes
 * the selected items and arrows into a PasteBucket stored on the clipboard under the
 * "ElbeRix.WMD.App.PasteBucket" format. Pasting reads that bucket back, drops initial steps, moves
 * the items to the mouse position, makes labels and identifiers unique, and adds everything inside
 * one revision. UpdateDisabledItems first disables every connectable item and arrow, then
 * re-enables whatever the walk from the initial step reaches. The Create* methods all go through
 * CreateImageItemDefaults, which adds a text label where needed and places the item in context.
 */
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Framework.Localization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    /// <summary>
    /// A Windows Forms control for modelling workflows visually. 
    /// </summary>
    public partial class WorkflowModelControl : UserControl
    {
        /// <summary>
        /// Places a 48×48 initial step at x = 100, halfway down the canvas. The height is halved in
        /// integer division before conversion, so a height of 501 gives y = 250.
        /// </summary>
        public void AddInitialStep()
        {
            InitialStepItem item = new InitialStepItem()
            {
                Size = new SizeF(48, 48),
                Center = new PointF(100, ObjectCanvas.Height / 2),
                Tag = new InitialStepConfiguration(),
            };
            // Revision awareness is switched off for this one Add and switched back on right after
            // it.
            ObjectCanvas.IsRevisionAware = false;
            ObjectCanvas.Add(item, false);
            ObjectCanvas.IsRevisionAware = true;
        }

        internal event EventHandler<WorkflowProblem[]> ShowErrors;
        internal event EventHandler<HintItemEventArgs> HintItem;

        public void OnRevisionEventLogChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// While a text label is being edited, this selects the label's text instead of canvas
        /// items.
        /// </summary>
        public static void SelectAll(ObjectCanvas objectCanvas)
        {
            if (objectCanvas.IsEditingText)
            {
                objectCanvas.SelectAllInTextLabel();
                return;
            }

            // The bounded items are copied to a list first, so the loop doesn't enumerate Items
            // directly while SelectItem runs.
            foreach (var item in objectCanvas.Items
                .OfType<BoundedItem>().ToList())
            {
                objectCanvas.SelectItem(item, true);
            }
        }

        public static void PasteFromClipBoard(ObjectCanvas objectCanvas)
        {
            // Text is pasted into the label being edited only when the clipboard holds text;
            // otherwise the item paste below is skipped too, because it also requires that no text
            // is being edited.
            if (objectCanvas.IsEditingText && Clipboard.ContainsText())
            {
                objectCanvas.PasteToTextLabel(Clipboard.GetText());
                return;
            }

            // Text that starts with one of the two markers has the marker removed, and the rest is
            // wrapped in a PasteBucket. Because SetData replaces the clipboard contents, the
            // bucket check below then treats it like an item copy made in the designer.
            if (Clipboard.ContainsText())
            {
                var clipboardText = Clipboard.GetText();

                if (clipboardText.StartsWith("[_COPIED_FROM_CONNECTOR_SERVICE_]"))
                {
                    Clipboard.SetData("ElbeRix.WMD.App.PasteBucket", new PasteBucket()
                    {
                        XmlData = clipboardText.Substring("[_COPIED_FROM_CONNECTOR_SERVICE_]".Length)
                    });
                }
                else if (clipboardText.StartsWith("[_COPIED_FROM_DEBUGGER_]"))
                {
                    Clipboard.SetData("ElbeRix.WMD.App.PasteBucket", new PasteBucket()
                    {
                        XmlData = clipboardText.Substring("[_COPIED_FROM_DEBUGGER_]".Length)
                    });
                }

            }

            if (Clipboard.ContainsData("ElbeRix.WMD.App.PasteBucket") 
                && !objectCanvas.IsEditingText)
            {
                // The paste goes ahead only when the bucket can be read back and its XmlData
                // passes IsSerializedItemList.
                if (Clipboard.GetData("ElbeRix.WMD.App.PasteBucket") is PasteBucket pasteBucket && ModelSerializer.IsSerializedItemList(pasteBucket.XmlData))
                {
                    // Initial steps are removed, and so are arrows whose SinkItem is an initial
                    // step, so a paste never adds a second initial step.
                    var items = ModelSerializer.DeserializeItems( ModelSerializer.DeserializeContainer(pasteBucket.XmlData)).Where(item => !(item is CanvasItems.InitialStepItem) && !((item as ArrowItem)?.SinkItem is CanvasItems.InitialStepItem)).ToList();

                    // If nothing is left after filtering, the method returns before the selection
                    // is cleared or a revision is started.
                    if (!items.Any())
                        return;

                    // Picks an anchor item. A later item replaces the current pick only if it is
                    // strictly left of it and strictly above it. For X/Y values of (10,50), (5,40)
                    // and (3,60) in that order, the pick is (5,40), since (3,60) is not higher.
                    // With no bounded items, the anchor is the mouse position, so nothing moves.
                    var oldCenter = items.Where(i => i is BoundedItem).Cast<BoundedItem>().Aggregate((BoundedItem)null, (target, nextItem) => 
                    {
                        if (target != null)
                            if (!(nextItem.X < target.X) || !(nextItem.Y < target.Y))
                                return target;
                        return nextItem;
                    })?.Center ?? objectCanvas.CurrentWorkspaceMousePosition;

                    PointF newCenter = objectCanvas.CurrentWorkspaceMousePosition;

                    objectCanvas.ClearSelection();
                    // Every item is moved by the same offset, so the anchor's center lands on the
                    // mouse. For an anchor center of (5,40) and the mouse at (200,100), the offset
                    // is (195,60), and an item centered at (30,80) moves to (225,140). Arrow
                    // points are moved by that offset as well.
                    foreach (var item in items)
                    {
                        if (item is BoundedItem)
                        {
                            (item as BoundedItem).Center = new PointF((item as BoundedItem).Center.X - oldCenter.X + newCenter.X,
                                (item as BoundedItem).Center.Y - oldCenter.Y + newCenter.Y);
                        }
                        else if (item is ArrowItem)
                        {
                            for (int i = 0; i < (item as ArrowItem).Points.Count; i++)
                            {
                                (item as ArrowItem).Points[i] = new PointF((item as ArrowItem).Points[i].X - oldCenter.X + newCenter.X,
                                    (item as ArrowItem).Points[i].Y - oldCenter.Y + newCenter.Y);
                            }
                        }
                        else
                        {
                            // An item that is neither bounded nor an arrow throws here. This
                            // happens after the selection was cleared but before any revision
                            // starts or any item is added.
                            throw new ArgumentException("Unknown type in paste!");
                        }
                    }

                    // Pasted image items get new Keys, so they never share a Key with the items
                    // they were copied from.
                    foreach (var item in items.OfType<ImageItem>())
                    {
                        item.Key = Guid.NewGuid();
                    }

                    // Text labels are left out of the count, so a single task with its label is
                    // named "Paste Item".
                    objectCanvas.RevisionManager.StartRevision(items.Count(Item => !(Item is TextLabelItem)) == 1 ? "Paste Item" : "Paste Items");

                    SequenceNameGenerator nameGenerator = new SequenceNameGenerator();
                    foreach (var item in items)
                    {
                        if (item is TextLabelItem label)
                        {
                            // Each label's text is made unique against the labels already on the
                            // canvas. A label is disabled when it has no parent or its parent is
                            // disabled.
                            label.Text = nameGenerator.CreateNewUniqueLabelText(((TextLabelItem)item).Text, objectCanvas.Items.TextLabels.Select(l => l.Text));
                            item.Disabled = label.ParentItem == null || label.ParentItem.Disabled;
                        }
                        
                        objectCanvas.Add(item);
                    }

                    // Identifiers are reassigned after the items are added, and before they are
                    // selected and the revision is finished.
                    CreateUniqueVersionIdentifiersForSubWorkflows(items);

                    foreach (var item in items.Where(item => item is BoundedItem))
                    {
                        objectCanvas.SelectItem(item as BoundedItem, true);
                    }

                    objectCanvas.RevisionManager.FinishRevision();
                }
            }
        }
        
        /// <summary>
        /// Gives each subworkflow in the list a new GUID. The search for a matching sub-task
        /// instruction in the list's user tasks uses the old identifier, so it runs before the new
        /// one is assigned. Only the first match is updated to the same GUID. The method then
        /// recurses into the subworkflow's own items, so nested subworkflows are renumbered too.
        /// </summary>
        private static void CreateUniqueVersionIdentifiersForSubWorkflows(List<CanvasItem> items)
        {
            foreach (var subworkflow in items.OfType<SubworkflowItem>())
            {
                var correspondingUserTask = items.OfType<UserTaskItem>()
                    .SelectMany(i => i.Configuration.Instructions)
                    .OfType<ISubTaskItem>()
                    .FirstOrDefault(s =>
                        s.VersionIdentifier == subworkflow.Configuration.SubworkflowIdentifier);
                    
                Guid newVersionIdentifier = Guid.NewGuid();
                    
                if (correspondingUserTask != null)
                {
                    correspondingUserTask.VersionIdentifier = newVersionIdentifier;
                }
                subworkflow.Configuration.SubworkflowIdentifier = newVersionIdentifier;

                CreateUniqueVersionIdentifiersForSubWorkflows(subworkflow.Configuration.Items);
            }
        }

        /// <summary>
        /// Does nothing when no items or arrows are selected, leaving the clipboard unchanged.
        /// </summary>
        public static void CopyItemsToClipBoard(ObjectCanvas objectCanvas)
        {
            var selectedItems = objectCanvas.GetSelectedItemsAndArrows().ToList();

            if (!selectedItems.Any())
                return;

            // The selection list is passed in before serialization, so any items added to it are
            // copied as well.
            AddMissingDependentSubWorkflowItems(selectedItems, objectCanvas);

            string xmlData = ModelSerializer.SerializeItems(selectedItems);

            Clipboard.SetData("ElbeRix.WMD.App.PasteBucket", new PasteBucket() { XmlData = xmlData });
        }

        /// <summary>
        /// Looks up the canvas subworkflow whose SubworkflowIdentifier matches. If there is none,
        /// or it is already in the collection, nothing is added. Otherwise it adds the subworkflow,
        /// its text label if one exists, and only the first association arrow among its
        /// connections.
        /// </summary>
        private static void AddMissingSubworkflow(ObjectCanvas canvas, ICollection<CanvasItem> selectedItems, Guid versionIdentifier)
        {
            var missingSubworkflowItem = canvas.Items.OfType<SubworkflowItem>().FirstOrDefault(x => x.Configuration.SubworkflowIdentifier == versionIdentifier);

            if (missingSubworkflowItem == null || selectedItems.Contains(missingSubworkflowItem))
            {
                return;
            }

            selectedItems.Add(missingSubworkflowItem);

            if (canvas.GetTextLabelOrNull(missingSubworkflowItem) is { } missingTextLabel)
            {
                selectedItems.Add(missingTextLabel);
            }
            
            if (missingSubworkflowItem.Connections.Select(c => c.Arrow).OfType<AssociationArrow>().FirstOrDefault() is { } associationArrow)
            {
                selectedItems.Add(associationArrow);
            }
        }
        
        /// <summary>
        /// Returns an empty sequence, so bounded items get no adornments.
        /// </summary>
        private IEnumerable<BoundedItemAdornment> SetAdornmentsForBoundedItem(BoundedItem item)
        {
            yield break;
        }

        /// <summary>
        /// Only sequence arrows that IsBackableArrow rejects get the no-backing adornment.
        /// </summary>
        private IEnumerable<ArrowItemAdornment> SetAdornmentsForArrowItem(ArrowItem item)
        {
            if (item is CanvasItems.SequenceArrow && !IsBackableArrow(item))
                yield return _adornmentNoBacking;
        }

        /// <summary>
        /// Returns false only when the target is a machine task configured for online use whose
        /// IsReversible is explicitly false. A null IsReversible counts as reversible, and every
        /// other target is backable.
        /// </summary>
        private static bool IsBackableArrow(ArrowItem item)
        {
            if (item.TargetItem != null && item.TargetItem is MachineTaskItem)
            {
                var machineTaskBox = item.TargetItem as MachineTaskItem;
                if (machineTaskBox.ConfiguredForOnline)
                {
                    if(machineTaskBox.Configuration.IsReversible != null)
                    {
                        if(machineTaskBox.Configuration.IsReversible == false)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs only for connectors whose SinkItem is a decision or user task and whose text is
        /// still empty. Text that is already set leaves the connector untouched.
        /// </summary>
        void SetRouteDefaultTextAndConfiguration(ArrowItem connector)
        {
            if (connector.SinkItem is DecisionTaskItem || connector.SinkItem is UserTaskItem)
            {
                var item = connector.SinkItem;

                if (string.IsNullOrEmpty(connector.Text))
                {
                    // Picks the smallest "Route n" that none of the sink's outbound arrows uses.
                    // With "Route 1" and "Route 3" taken, the result is "Route 2".
                    for (int i = 1; true; i++)
                    {
                        if (!item.OutboundConnections.Any(c => c.Arrow.Text == ("Route " + i)))
                        {
                            connector.Text = ("Route " + i);
                            break;
                        }
                    }

                    // Decision tasks get only the route text, without a UserStepExitConfiguration.
                    if (item is DecisionTaskItem)
                        return;

                    // Picks the lowest priority from 1 up to 129873 that no outbound CachedArrow
                    // already has. Other arrow types are ignored, so priorities 1 and 2 in use
                    // give 3. If every value in the range is taken, First throws.
                    int priority = Enumerable.Range(1, 129873).First(x => item.OutboundConnections.All(c => !(c.Arrow is CachedArrow) || ((IEligibleForPriority)c.Arrow).Priority != x));
                    // The exit's localized text starts from the designer's language culture names.
                    connector.Tag = new UserStepExitConfiguration()
                    {
                        Priority = priority,
                        Text = new DesignerLocalizedString(Languages.Select(l => l.CultureInfo.Name)),
                    };
                }
            }
            
        }

        internal void UpdateDisabledItems()
        {
            // we can assume that the initial step is always connected to a valid item
            // so start with it and go forward and mark unconnected things as disabled
            var initialStep = ObjectCanvas.Items.OfType<CanvasItems.InitialStepItem>().FirstOrDefault();

            // Without an initial step, nothing is changed.
            if (initialStep == null)
                return;

            // Every connectable item and arrow starts out disabled, except SuitcaseItems, which
            // stay enabled whether or not they are reached.
            foreach (var item in ObjectCanvas.Items.Where(i => i is ConnectableItem || i is ArrowItem))
            {
                if (item is SuitcaseItem)
                    item.Disabled = false;
                else
                    item.Disabled = true;
            }

            EnableConnectedItems(initialStep);
            // Labels are updated after the walk so they follow their parent's final state.
            foreach (var textLabel in ObjectCanvas.Items.OfType<TextLabelItem>())
            {
                textLabel.Disabled = textLabel.ParentItem == null || textLabel.ParentItem.Disabled;
            }
        }

        /// <summary>
        /// A depth-first walk that uses the Disabled flag as its visited mark. It only recurses
        /// into items that are still disabled, so cycles end, and the recursion gets as deep as the
        /// longest reached path.
        /// </summary>
        private void EnableConnectedItems(ConnectableItem item)
        {
            item.Disabled = false;
            foreach (var connection in item.Connections)
            {
                if (connection.IsOutgoing && connection.Arrow.ValidationDirections.HasFlag(ArrowItem.ValidationDirection.Outbound) && connection.Arrow.TargetItem != null)
                {
                    // Outgoing sequence arrows are followed only from items that have an inbound
                    // sequence arrow, or from the initial step. This way, sequence flow is enabled
                    // only along chains that start at the initial step.
                    if (!(connection.Arrow is CanvasItems.SequenceArrow) || item.InboundConnections.Any(c => c.Arrow is CanvasItems.SequenceArrow) || item is CanvasItems.InitialStepItem)
                    {
                        if (connection.Arrow.TargetItem.Disabled)
                        {
                            connection.Arrow.Disabled = false;
                            EnableConnectedItems(connection.Arrow.TargetItem);
                            continue;
                        }
                    }
                }

                if (connection.IsIncoming && connection.Arrow.ValidationDirections.HasFlag(ArrowItem.ValidationDirection.Inbound) && connection.Arrow.SinkItem != null)
                {
                    // Incoming arrows are followed back to their SinkItem. For sequence arrows,
                    // this happens only when the item itself has an outbound sequence arrow.
                    if (!(connection.Arrow is CanvasItems.SequenceArrow) || item.OutboundConnections.Any(c => c.Arrow is CanvasItems.SequenceArrow))
                    {
                        if (connection.Arrow.SinkItem.Disabled)
                        {
                            connection.Arrow.Disabled = false;
                            EnableConnectedItems(connection.Arrow.SinkItem);
                            // After recursing, the continue skips the check below, since the arrow
                            // was already enabled.
                            continue;
                        }
                    }
                }
                // also enable connections between enabled items
                if (connection.Arrow.TargetItem != null && !connection.Arrow.TargetItem.Disabled && connection.Arrow.SinkItem != null && !connection.Arrow.SinkItem.Disabled)
                {
                    if (connection.Arrow is CanvasItems.SequenceArrow)
                    {
                        if (!item.InboundConnections.Any(c => c.Arrow is CanvasItems.SequenceArrow))
                        {
                            continue;
                        }
                    }

                    connection.Arrow.Disabled = false;
                }
            }
        }

        /// <summary>
        /// All colour changes share one revision. IsDirty is set only when at least one image item
        /// is selected, but the revision is started and finished even when none is.
        /// </summary>
        private void SetSelectedItemColor(ImageItem.ImageItemColor color)
        {
            ObjectCanvas.RevisionManager.StartRevision("Change Item Color");
            
            foreach (ImageItem item in ObjectCanvas.GetSelectedItemsAndArrows().Where(i => i is ImageItem).Cast<ImageItem>())
            {
                item.ItemColor = color;

                ObjectCanvas.Invalidate();
                this.IsDirty = true;
            }
            
            ObjectCanvas.RevisionManager.FinishRevision();
        }

        /// <summary>
        /// While auto-align is on, the "align everything" menu item is disabled, and the checked
        /// state mirrors the setting.
        /// </summary>
        internal void SetAutoAlign(bool align)
        {
            alignAutomaticallyMenuItem.Checked = align;
            alignEverythingMenuItem.Enabled = !align;
            ObjectCanvas.AutoAlign = align;
        }

        /// <summary>
        /// Each Create* method builds an item centered at the given point and passes it through
        /// CreateImageItemDefaults.
        /// </summary>
        private MachineTaskItem CreateMachineTask(PointF location)
        {
            return CreateImageItemDefaults(new MachineTaskItem() { Center = location });
        }

        private AssignmentItem CreateAssignment(PointF location)
        {
            return CreateImageItemDefaults(new AssignmentItem() { Center = location });
        }

        private EventItem CreateEvent(PointF location)
        {
            return CreateImageItemDefaults(new EventItem() { Center = location });
        }

        private TableItem CreateTable(PointF location)
        {
            return CreateImageItemDefaults(new TableItem() { Center = location });
        }

        private CheckpointItem CreateCheckpoint(PointF location)
        {
            return CreateImageItemDefaults(new CheckpointItem() { Center = location });
        }

        private UserTaskItem CreateUserTask(PointF location)
        {
            return CreateImageItemDefaults(new UserTaskItem() { Center = location });
        }

        private ScriptTaskItem CreateScriptTask(PointF location)
        {
            return CreateImageItemDefaults(new ScriptTaskItem() { Center = location });
        }

        private DecisionTaskItem CreateDecisionTask(PointF location)
        {
            return CreateImageItemDefaults(new DecisionTaskItem() { Center = location });
        }

        private AssertTaskItem CreateAssertionTask(PointF location)
        {
            return CreateImageItemDefaults(new AssertTaskItem() { Center = location });
        }

        private LogPointItem CreateLogPointItem(PointF location)
        {
            return CreateImageItemDefaults(new LogPointItem(){ Center = location });
        }
        private SuitcaseItem CreateOfflineResource(PointF location)
        {
            return CreateImageItemDefaults(new SuitcaseItem() { Center = location });
        }

        private SplitTaskItem CreateSplitTask(PointF location)
        {
            return CreateImageItemDefaults(new SplitTaskItem() { Center = location });
        }

        private JoinTaskItem CreateJoinTask(PointF location)
        {
            return CreateImageItemDefaults(new JoinTaskItem() { Center = location });
        }

        private TerminateTaskItem CreateTerminationStep(PointF location)
        {
            return CreateImageItemDefaults(new TerminateTaskItem() { Center = location });
        }

        /// <summary>
        /// Every item except terminate, split and join tasks gets a text label with default text
        /// before being added in context. The same instance is returned for chaining.
        /// </summary>
        private T CreateImageItemDefaults<T>(T item) where T : ImageItem
        {
            if (!(item is TerminateTaskItem || item is SplitTaskItem || item is JoinTaskItem))
            {
                ObjectCanvas.CreateTextLabel(item, CreateDefaultTextForTextLabel(item));
            }
            
            ObjectCanvas.AddInContext(item);

            return item;
        }
    }
}
