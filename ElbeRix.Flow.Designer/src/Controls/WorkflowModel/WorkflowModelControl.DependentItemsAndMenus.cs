/*
 * Partial class methods for the workflow designer canvas. They keep helper items in step with a
 * step's configuration: subworkflow items hang off a user task and a linked-workflow item hangs
 * off a terminate task, each joined by an AssociationArrow. They also handle Home/End navigation,
 * set up context menus from the clicked item and edit state, and open route editors when arrow
 * attachments are double-clicked. Add and remove always touch the helper item, its
 * AssociationArrow and its text label together.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Rules;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Localization;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Framework;
using ElbeRix.Framework.Extensions;
using ElbeRix.Flow.Designer.Services;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Extensions;
using Newtonsoft.Json;
using ElbeRix.Flow.Designer.Controls;

namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
	public partial class WorkflowModelControl
	{
		/// <summary>
		/// Reconciles the subworkflow items joined to a user task with the sub-task instructions in
		/// its configuration. For example, if the instructions hold identifiers {A, B} and the
		/// connected items carry {B, C}, then C is removed, A is added and B is left alone.
		/// currentIdentifiers is a lazy query, so it is re-evaluated on each Contains and All call.
		/// currentSubWorkflowItems is materialised before any removal happens.
		/// </summary>
		private void UpdateDependentItems(UserTaskItem item)
		{
			var currentIdentifiers = item.Configuration.Instructions.OfType<ISubTaskItem>().Select(x => x.VersionIdentifier);
			var currentSubWorkflowItems = item.Connections.Select(c => c.Arrow.SinkItem).OfType<SubworkflowItem>().ToList();

			currentSubWorkflowItems.Where(s => !currentIdentifiers.Contains(s.Configuration.SubworkflowIdentifier))
				.ForEach(RemoveSubworkflow);
			currentIdentifiers.Where(i => currentSubWorkflowItems.All(s => s.Configuration.SubworkflowIdentifier != i)).ForEach(i => {
				var subworkflowTask = item.Configuration.Instructions.OfType<ISubTaskItem>().FirstOrDefault(x => x.VersionIdentifier == i);
				// The instruction's label in the primary language becomes the new item's caption.
				// If that label is null or whitespace, the caption is "Subworkflow".
				AddSubworkflow(item, i, string.IsNullOrWhiteSpace(subworkflowTask?.GetTextLabel(UserSettings.Instance.PrimaryLanguageCode)) ? "Subworkflow" : subworkflowTask.GetTextLabel(UserSettings.Instance.PrimaryLanguageCode));
			});
		}

		/// <summary>
		/// Manages the single linked-workflow item of a terminate task. The association arrow found
		/// here is the first one whose TargetItem is this task.
		/// </summary>
		private void UpdateDependentItems(TerminateTaskItem item)
		{
			var assosiateArrow = ObjectCanvas.Items.OfType<AssociationArrow>().FirstOrDefault(a => a.TargetItem.Equals(item));

			// Removal is checked against LinkedVersionIdentifier, and it acts only when the
			// arrow's sink is a LinkedworkflowItem.
			if (item.Configuration.LinkedVersionIdentifier.Equals(Guid.Empty) && assosiateArrow != null)
			{
				if (assosiateArrow.SinkItem is LinkedworkflowItem linkedworkflowItem)
				{
					RemoveSubworkflow(linkedworkflowItem);
				}
			}

			var workflowName = Presenter.GetDisplayName(item.Configuration.LinkedWorkflowIdentifier) ?? "Linked workflow";

			// Adding is checked against LinkedWorkflowIdentifier and happens only when no
			// association arrow exists yet. This keeps a second linked item from being created on
			// repeated updates.
			if (!item.Configuration.LinkedWorkflowIdentifier.Equals(Guid.Empty) && assosiateArrow == null)
			{
				AddLinkedWorkflowItem(item, workflowName);
			}
		}

		/// <summary>
		/// Creates the helper item and then the arrow that ties it to the task. The arrow gets two
		/// placeholder points at the origin. The item is positioned only after the arrow is on the
		/// canvas, so the suggested location is computed with the arrow already in
		/// ObjectCanvas.Items.
		/// </summary>
		private void AddLinkedWorkflowItem(TerminateTaskItem item, string label)
		{
			var citem = new LinkedworkflowItem();
			ObjectCanvas.AddInContext(citem);
			var arrow = new AssociationArrow();
			arrow.Points.Add(new Point(0, 0));
			arrow.Points.Add(new Point(0, 0));
			arrow.SinkItem = citem;
			arrow.TargetItem = item;
			ObjectCanvas.Add(arrow, false);

			citem.Center = SubworkflowHandler.SuggestedLocationNearItem(item, true, ObjectCanvas.Items);
			ObjectCanvas.CreateTextLabel(citem, label);

			UpdateDisabledItems();
		}

		/// <summary>
		/// Builds a subworkflow item whose nested configuration starts with its own initial step.
		/// That step is 48×48, sits at x = 100 and is centred vertically at half the current canvas
		/// height; for a 600-pixel canvas it lands at (100, 300). Wiring and placement then follow
		/// the same order as AddLinkedWorkflowItem.
		/// </summary>
		private void AddSubworkflow(ImageItem item, Guid subworkflowIdentifier, string label)
		{
			var citem = new SubworkflowItem()
			{
				Configuration = new SubworkflowConfiguration()
				{
					SubworkflowIdentifier = subworkflowIdentifier
				}
			};
			citem.Configuration.Items.Add(new InitialStepItem()
			{
				Size = new SizeF(48, 48),
				Center = new PointF(100, ObjectCanvas.Height / 2f),
				Tag = new InitialStepConfiguration()
			});

			ObjectCanvas.AddInContext(citem);
			var arrow = new AssociationArrow();
			arrow.Points.Add(new Point(0, 0));
			arrow.Points.Add(new Point(0, 0));
			arrow.SinkItem = citem;
			arrow.TargetItem = item;
			ObjectCanvas.Add(arrow, false);

			citem.Center = SubworkflowHandler.SuggestedLocationNearItem(item, false, ObjectCanvas.Items);
			ObjectCanvas.CreateTextLabel(citem, label);

			UpdateDisabledItems();
		}

		/// <summary>
		/// Undoes the Add methods. It removes the first association arrow whose SinkItem is the
		/// item, then the item's text label if it has one, then the item itself, so no dangling
		/// arrow or label is left behind.
		/// </summary>
		private void RemoveSubworkflow(ConnectableItem item)
		{
			var arrow = ObjectCanvas.Items.OfType<AssociationArrow>().FirstOrDefault(x => x.SinkItem.Equals(item));
			if (arrow != null)
			{
				ObjectCanvas.Remove(arrow, false);
			}
			if (item.TextLabelItem != null)
			{
				ObjectCanvas.Remove(item.TextLabelItem, false);
			}
			ObjectCanvas.Remove(item, false);
		}

		private void objectCanvas_HomeKeyDown(object sender, EventArgs e)
		{
			var initalStepItem = ObjectCanvas.Items.First((CanvasItem i) => i is InitialStepItem) as InitialStepItem;
			ObjectCanvas.SelectItem(initalStepItem, false);
			ObjectCanvas.HomeOnInitialStepItem(initalStepItem);
		}

		private void ObjectCanvas_EndKeyDown(object sender, EventArgs e)
		{
			// Identity values must parse as integers, or int.Parse throws a FormatException here
			// and on the later lines.
			var endSteps = ObjectCanvas?.Items.OfType<TerminateTaskItem>().OrderBy(x => int.Parse(x.Identity));
			if (endSteps != null && endSteps.Any())
			{
				var maxEndStepValue = endSteps.OfType<TerminateTaskItem>().Select(x => int.Parse(x.Identity)).Max();
				TerminateTaskItem endStep = new TerminateTaskItem();
				// Cycles through end steps in numeric order on each End press. With identities 2,
				// 5 and 9, the presses select 2, then 5, then 9, and then wrap back to 2.
				// currentEndStep is reset to 0 once the largest identity is reached.
				if (currentEndStep < 1)
				{
					endStep = endSteps.First();
				}
				else
				{
					// If no identity is larger than the remembered one, for example after a step
					// was deleted, selection falls back to the lowest.
					endStep = endSteps.FirstOrDefault(x => int.Parse(x.Identity) > currentEndStep) ?? endSteps.First();
				}

				if (maxEndStepValue.ToString() == endStep.Identity)
				{
					currentEndStep = 0;
				}
				else
				{
					currentEndStep = int.Parse(endStep.Identity);
				}

				ObjectCanvas.SelectItem(endStep, false);
				ObjectCanvas.CenterOnItem(endStep);
			}
		}

		private void objectCanvas_ItemContextMenu(object sender, ObjectCanvas.ItemContextMenuEventArgs e)
		{
			// Menu availability is recomputed on every opening because the same menu item
			// instances are shared across items and edit states.
			removeArrowToolStripMenuItem.Enabled = ObjectCanvas.IsEditable;

			stateMenuItem.Enabled = e.Item is ImageItem && ObjectCanvas.IsEditable;
			// The configuration editor needs an image item other than the initial step, and the
			// canvas must be both in edit mode and editable.
			editConfigurationToolStripMenuItem.Enabled = e.Item is ImageItem && !(e.Item is InitialStepItem) &&
				ObjectCanvas.InEditMode && ObjectCanvas.IsEditable;

			if (e.Item is ImageItem imageItem)
			{
				if (e.Item is DecisionTaskItem)
				{
					editConfigurationToolStripMenuItem.Enabled = false;
				}

				// The revert and the later Merge come as a pair around the updates below. This way
				// each opening merges itemContextMenu into connectableItemContextMenu only once.
				ToolStripManager.RevertMerge(connectableItemContextMenu, itemContextMenu); // with its source: Mono throws on a strip not yet merged

				var connectableItem = e.Item as ImageItem;

				// Each arrow command depends on whether the item still accepts another outgoing
				// connection of that arrow type. Both the straight and the Bezier sequence entries
				// use the SequenceArrow limit.
				addSequenceArrowToolStripMenuItem.Enabled = connectableItem.CanAddOutgoingConnection<SequenceArrow>() && ObjectCanvas.IsEditable;
				addDataArrowToolStripMenuItem.Enabled = connectableItem.CanAddOutgoingConnection<DataArrow>() && ObjectCanvas.IsEditable;
				addBezierSequenceArrowToolStripMenuItem.Enabled = connectableItem.CanAddOutgoingConnection<SequenceArrow>() && ObjectCanvas.IsEditable;
				deleteItemToolStripMenuItem.Enabled = !(connectableItem is InitialStepItem) && ObjectCanvas.IsEditable;

				// The breakpoint entry appears only while breakpoints are visible. Its caption
				// reflects whether the item already has one, and it is disabled for included
				// workflow items.
				if (BreakpointsService.AreBreakpointsVisible())
				{
					if (BreakpointsService.ContainsBreakpoint(connectableItem))
					{
						toggleBreakpointToolStripMenuItem.Text = "Remove breakpoint (F9)";
					}
					else
					{
						toggleBreakpointToolStripMenuItem.Text = "Add breakpoint (F9)";
					}
					toggleBreakpointToolStripMenuItem.Visible = true;

					var isIncludedItem = e.Item is IncludedWorkflowItem;
					var toolTipText = isIncludedItem ? "You can not add breakpoint on included workflow item, add it inside included workflow" : string.Empty;
					toggleBreakpointToolStripMenuItem.Enabled = !isIncludedItem;
					toggleBreakpointToolStripMenuItem.ToolTipText = toolTipText;
				}
				else
				{
					toggleBreakpointToolStripMenuItem.Visible = false;
				}

				copyCurrentVariablesMenuItem.Enabled = RequiredVariablesService.IsAvailable(imageItem, DebugSession, ObjectCanvas);

				ToolStripManager.Merge(itemContextMenu, connectableItemContextMenu);

				// Show the Context Menu here to avoid skipping of selected item if the context menu was triggered by RightMouseDown
				connectableItemContextMenu.Show(ObjectCanvas.PointToScreen(e.Location));
			}
			else if (e.Item is ArrowItem arrowItem)
			{
				// On arrows, the point commands depend on the arrow's active point. Bezier arrows
				// get the "Add control point" caption instead.
				removePointToolStripMenuItem.Enabled = arrowItem.CanRemoveActivePoint;
				removeArrowToolStripMenuItem.Enabled = arrowItem.CanBeRemoved && IsEditable;

				if (arrowItem is BezierSequenceArrow)
				{
					addPointToolStripMenuItem.Text = "Add control point";
				}
				else
				{
					addPointToolStripMenuItem.Text = "Add point";
				}

				addPointToolStripMenuItem.Enabled = arrowItem.CanAddPoint;

				// Show the Context Menu here to avoid skipping of selected item if the context menu was triggered by RightMouseDown
				arrowItemContextMenu.Show(ObjectCanvas.PointToScreen(e.Location));
			}
		}

		private void objectCanvas_CanvasContextMenu(object sender, ObjectCanvas.CanvasContextMenuEventArgs e)
		{
			// With no pending arrow every create command is enabled. With a pending arrow, each
			// command is enabled only if the arrow can connect to that step type.
			var hasNoArrow = e.EventState == ObjectCanvas.StatefulEventArgs.EventStates.Normal;
			var hasArrow = e.EventState == ObjectCanvas.StatefulEventArgs.EventStates.HasArrow;

			createMachineTaskMenuItem.Enabled = hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<MachineTaskItem>());
			// Subworkflows cannot hold user tasks, checkpoints or event steps. Event steps are
			// also never offered while an arrow is pending.
			createUserTaskToolStripMenuItem.Enabled = !this.IsWorkflowType(ServerObjectType.Subworkflow) && (hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<UserTaskItem>()));
			createDecisionTaskToolStripMenuItem.Enabled = hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<DecisionTaskItem>());
			createAssertionTaskToolStripMenuItem.Enabled = hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<AssertTaskItem>());
			createAssignmentItemToolStripMenuItem.Enabled = hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<AssignmentItem>());
			createAnnotationItemToolStripMenuItem.Enabled = hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<AnnotationItem>());
			createTerminateItemToolStripMenuItem.Enabled = hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<TerminateTaskItem>());
			createSplitStepToolStripMenuItem.Enabled = hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<SplitTaskItem>());
			createJoinStepToolStripMenuItem.Enabled = hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<JoinTaskItem>());
			createScriptStepToolStripMenuItem.Enabled = hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<ScriptTaskItem>());
			createIncludedWorkflowItemToolStripMenuItem.Enabled = hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<IncludedWorkflowItem>());
			createCheckpointToolStripMenuItem.Enabled = !this.IsWorkflowType(ServerObjectType.Subworkflow) && (hasNoArrow || (hasArrow && e.Arrow.CanConnectToType<CheckpointItem>()));
			createEventStepToolStripMenuItem.Enabled = !this.IsWorkflowType(ServerObjectType.Subworkflow) && hasNoArrow;

			// The debug entry shows only when Ctrl alone is held; Ctrl+Shift, for example, hides
			// it.
			showDebugInformationToolStripMenuItem.Visible = (ModifierKeys == Keys.Control);

			canvasContextMenu.Show(ObjectCanvas.PointToScreen(e.Location));
			e.CanPaste = true;
		}

		/// <summary>
		/// Returns false when the control's Tag is not a WorkflowEditorTag. In that case the
		/// subworkflow restrictions in the canvas menu do not apply.
		/// </summary>
		protected bool IsWorkflowType(ServerObjectType type)
		{
			var tag = Tag as WorkflowEditorTag;

			if (tag == null)
			{
				return false;
			}

			return Presenter.IsWorkflowType(tag.Identifier, type);
		}

		private void objectCanvas_BecameDirty(object sender, EventArgs e)
		{
			BecameDirty?.Invoke(this, e);
		}

		private async void objectCanvas_ItemDoubleClicked(object sender, ObjectCanvas.ItemDoubleClickedEventArgs e)
		{
			await EditItem(e.Item);
		}

		private void objectCanvas_ArrowAttachmentDoubleClicked(object sender, ObjectCanvas.ArrowAttachmentDoubleClickedEventArgs e)
		{
			// The lookup matches the exact runtime type of the attachment. Subclasses and other
			// attachment types find no entry, so the double-click is ignored for them.
			var dispatchTable = new Dictionary<Type, Action<object, ObjectCanvas.ArrowAttachmentDoubleClickedEventArgs>>()
			{
				[typeof(NamedRouteAttachment)] = objectCanvas_NamedRouteAttachmentDoubleClicked,
				[typeof(SwimlaneSwitchAttachment)] = objectCanvas_SwimlaneSwitchAttachmentDoubleClicked
			};

			dispatchTable.FirstOrDefault(x => x.Key == e.Attachment.GetType()).Value?.Invoke(sender, e);
		}

		private async void objectCanvas_NamedRouteAttachmentDoubleClicked(object sender, ObjectCanvas.ArrowAttachmentDoubleClickedEventArgs e)
		{
			// The revision is opened before the variable analysis is awaited and closed after the
			// dialog. Any edit made through the dialog therefore lands in one "Edit Route"
			// revision.
			ObjectCanvas.RevisionManager.StartRevision("Edit Route");
			var arrow = e.Attachment.Arrow;
			// Variables are taken at the arrow's SinkItem, which must be an ImageItem for the
			// analysis to get a value.
			var variableSpace = await (await WorkflowAnalysis.MakeAnalysis(this)).GetVariableSpace(arrow.SinkItem as ImageItem);
			var isDecisionItem = false;
			if (arrow.SinkItem is DecisionTaskItem)
			{
				using (DecisionPathEditorForm frm = new DecisionPathEditorForm())
				{
					SetFormOwner(frm);
					frm.SetEditable(IsEditable);
					frm.Bind(variableSpace, arrow.Text, arrow.Tag as FlowRuleCollection, (ImageItem)arrow.TargetItem);

					// Changes are applied only when the dialog returns OK and the route text or
					// the rule collection actually differs. Cancelling, or confirming with nothing
					// changed, leaves IsDirty as it was.
					var oldRuleCollection = arrow.Tag as FlowRuleCollection;
					if (frm.ShowDialog() == DialogResult.OK)
					{
						if (arrow.Text != frm.RouteText || HasFlowRuleCollectionConfigChanged(oldRuleCollection, frm.RuleCollection))
						{
							arrow.Text = frm.RouteText;
							arrow.Tag = frm.RuleCollection;

							IsDirty = true;
							isDecisionItem = true;
							ObjectCanvas.Invalidate();
						}
					}
				}
			}

			else if (arrow.SinkItem is UserTaskItem)
			{
				using (var frm = new UserStepExitEditorForm())
				{
					SetFormOwner(frm);
					frm.SetEditable(IsEditable);
					frm.Bind(
						(UserStepExitConfiguration)arrow.Tag,
						variableSpace,
						Languages.Select(l => l.Code),
						UserSettings.Instance.PrimaryLanguageCode);

					var oldUserStepExitConfig = arrow.Tag as UserStepExitConfiguration;

					if (frm.ShowDialog() == DialogResult.OK)
					{
						if (HasUserStepExitConfigChanged(oldUserStepExitConfig, frm.Configuration))
						{
							var userStepExitConfiguration = frm.Configuration;
							// The route caption is the exit text in the primary language, wrapped
							// in typographic quotes.
							arrow.Text = "“" + userStepExitConfiguration.Text.GetDefaultText(UserSettings.Instance.PrimaryLanguageCode) + "”";
							arrow.Tag = userStepExitConfiguration;

							IsDirty = true;
							isDecisionItem = true;
							ObjectCanvas.Invalidate();
						}
					}
				}
			}
			else
			{
				throw new NotImplementedException("Call class Marlowe!!!!!");
			}

			ObjectCanvas.RevisionManager.FinishRevision();
			// The error list is refreshed only after a change was applied, and only once the
			// revision has been finished.
			if (isDecisionItem)
			{
				// Show arrow changes in error list and canvas
				await UpdateErrorList();
				ObjectCanvas.Invalidate();
			}
		}

		/// <summary>
		/// Two configurations count as equal when their JSON serialisations are identical strings.
		/// Members the serializer skips never register as a change.
		/// </summary>
		private bool HasFlowRuleCollectionConfigChanged(FlowRuleCollection oldConfig, FlowRuleCollection newConfig)
		{
			var serializer = new JsonDotNetSerializer();
			var oldConfigJson = serializer.Serialize(oldConfig);
			var newConfigJson = serializer.Serialize(newConfig);

			return oldConfigJson != newConfigJson;
		}

		/// <summary>
		/// Uses the same JSON string comparison for user step exit configurations.
		/// </summary>
		private bool HasUserStepExitConfigChanged(UserStepExitConfiguration oldConfig, UserStepExitConfiguration newConfig)
		{
			var serializer = new JsonDotNetSerializer();
			var oldConfigJson = serializer.Serialize(oldConfig);
			var newConfigJson = serializer.Serialize(newConfig);

			return oldConfigJson != newConfigJson;
		}
	}
}
