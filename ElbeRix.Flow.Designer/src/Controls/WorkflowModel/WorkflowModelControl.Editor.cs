/*
 * Opens a modal editor dialog for a workflow canvas item and writes the result back to the item
 * only when the dialog ends with OK and the configuration really differs. Most editors follow one
 * sequence: create the form, set its owner, publish a Subscribe message for it, apply IsEditable,
 * bind the current configuration, show it, publish Unsubscribe, then compare old and new with
 * HasConfigChanged. Many editors first await WorkflowAnalysis to get the variable space visible at
 * the item, so the dialog can offer those variables. A detected change replaces the item's
 * configuration and sets IsDirty, which is the state all editors share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Designer.Controls.UserStepProperties;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Interfaces;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Flow.Designer.StepConfiguration;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Flow.Designer.Upgrading;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Designer.VisualEditor;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Framework;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.Json;

namespace ElbeRix.Flow.Designer.Controls.WorkflowModel
{
    public partial class WorkflowModelControl
    {
		/// <summary>
		/// Decides whether an edit changed anything by comparing the JSON text of both
		/// configurations, with an extra column check for table creation configurations.
		/// </summary>
		private bool HasConfigChanged(IStepConfiguration oldConfig, IStepConfiguration newConfig)
        {
		    // Both sides are serialized before the table check, so this cost is paid even when
		    // that check returns early.
		    var jsonSerializer = new JsonDotNetSerializer();
            var oldSerialized = jsonSerializer.Serialize(oldConfig);
            var newSerialized = jsonSerializer.Serialize(newConfig);

            // The pattern match fails when either side is null or of another type, and then only
            // the serialized text decides.
            if (oldConfig is TableCreationConfiguration tableCreationConfiguration&&newConfig is TableCreationConfiguration tableCreationConfigurationNew)
            {
                // A different column count counts as a change without looking at names.
                if (tableCreationConfiguration.Data.Columns.Count != tableCreationConfigurationNew.Data.Columns.Count)
                    return true;
                // Column names are compared in order, so reordering is a change: old [A, B] and
                // new [B, A] have equal counts, but SequenceEqual is false, so the result is true.
                var oldColumns=tableCreationConfiguration.Data.Columns.Cast<System.Data.DataColumn>().Select(x => x.ColumnName).ToList();
                var newColumns = tableCreationConfigurationNew.Data.Columns.Cast<System.Data.DataColumn>().Select(x => x.ColumnName).ToList();
                if (!oldColumns.SequenceEqual(newColumns))
                    return true;
            }
			// Reached when no table check returned early: any difference in the serialized text
			// counts as a change.
			return oldSerialized != newSerialized;
		}

        /// <summary>
        /// Wraps the form and the change type in a message and publishes it on the shared handler;
        /// Subscribe goes out before a dialog is shown and Unsubscribe after it closes.
        /// </summary>
        private void PublishNewRealignableFormMesssage(IRealignableForm form,
            MessageChangeType messageChangeType)
        {
            realignableFormMessageHandler.Publish(new Message<IRealignableForm>(form, messageChangeType));
        }

        /// <summary>
        /// Edits a suitcase item on a deep clone of its configuration, so Cancel leaves item.Tag
        /// exactly as it was.
        /// </summary>
        private void EditSuitcaseItem(SuitcaseItem item)
        {
            var we = new SuitcaseItemEditorForm();
            SetFormOwner(we);
            using (we)
            {
                PublishNewRealignableFormMesssage(we, MessageChangeType.Subscribe);
                // Lets the dialog ask the control to open a version by raising TryOpenVersion with
                // the requested value.
                we.OpenVersion += (s, v) =>
                    {
						TryOpenVersion?.Invoke(this, new ElbeRix.Flow.Designer.Presenter.Helpers.OpenObjectEventArgs(v));
                    };
                // Builds the window icon from the item's image scaled to 16 pixels; the other
                // editors use the same expression.
                we.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());
                we.SetEditable(IsEditable);
                // The object identifier is set only when the control's Tag is a WorkflowEditorTag;
                // otherwise the form keeps its own value.
                if (Tag is WorkflowEditorTag wse)
                {
                    we.ObjectIdentifier = wse.Identifier;
                }
                var oldConfig = item.Tag as SuitcaseConfiguration;
                we.Bind(DeepClone.Clone(oldConfig));
                if (GetDialogResultAndUnSub(we) != DialogResult.OK)
                    return;
                // The clone bound above is compared with the untouched original, so only a real
                // difference replaces the tag and marks the model dirty.
                if (HasConfigChanged(oldConfig, we.Configuration))
                {
                    IsDirty = true;
                    item.Tag = we.Configuration;
                }
            }
        }

        /// <summary>
        /// Edits a table item: the dialog gets item.Configuration, and after OK its result is
        /// compared with item.Tag.
        /// </summary>
        private void EditTableItem(TableItem item)
        {
            using (var te = new TableEditorForm())
            {
                SetFormOwner(te);
                PublishNewRealignableFormMesssage(te, MessageChangeType.Subscribe);
                te.SetEditable(IsEditable);
                te.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());
                te.Text = item.TextLabelItemText;
                te.Bind(item.Configuration);
                if (GetDialogResultAndUnSub(te) != DialogResult.OK)
                    return;
				var oldConfig = item.Tag as TableCreationConfiguration;
                if (HasConfigChanged(oldConfig, te.Configuration))
                {
                    item.Tag = te.Configuration;
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Edits an assignment step with the variables visible at that step; the form is disposed
        /// when the method ends.
        /// </summary>
        private async ValueTask EditAssignmentItem(AssignmentItem item)
        {
            using var we = new AssignmentEditorForm();
            SetFormOwner(we);
            PublishNewRealignableFormMesssage(we, MessageChangeType.Subscribe);
            we.SetEditable(IsEditable);
            // The analysis runs after the form is subscribed and before it is shown, so the dialog
            // only opens once the variable space is ready.
            var wa = await WorkflowAnalysis.MakeAnalysis(this);
            IVariableSpace vs = await wa.GetVariableSpace(item);
            we.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());
            we.Text = item.TextLabelItemText;
            we.Bind(item.Configuration, vs);
            if (GetDialogResultAndUnSub(we) != DialogResult.OK)
                return;
            var oldConfig = item.Tag as AssignmentConfiguration;
			if (HasConfigChanged(oldConfig, we.Configuration))
            {
                IsDirty = true;
                item.Tag = we.Configuration;
            }
        }

        private async ValueTask EditCheckpointItem(CheckpointItem item)
        {

            using var we = new CheckPointEditorForm();
            SetFormOwner(we);
            PublishNewRealignableFormMesssage(we, MessageChangeType.Subscribe);
            we.SetEditable(IsEditable);
            var wa = await WorkflowAnalysis.MakeAnalysis(this);
            IVariableSpace vs = await wa.GetVariableSpace(item);
            // A checkpoint without a configuration starts from a new one built from the codes of
            // all workflow languages.
            CheckpointConfiguration cfg = item.Configuration ??new Designer.StepConfiguration.CheckpointConfiguration(Languages.Select(l => l.Code));
            we.Bind(cfg, UserSettings.Instance.PrimaryLanguageCode, vs,
                Languages.Select(l => l.Code));
            if (GetDialogResultAndUnSub(we) != DialogResult.OK)
                return;
            var oldConfig = item.Tag as CheckpointConfiguration;
            if (HasConfigChanged(oldConfig, we.Configuration))
            {
                item.Tag = we.Configuration;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Shows the form modally and then publishes Unsubscribe whatever the result, so callers
        /// must have published Subscribe before calling this.
        /// </summary>
        private DialogResult GetDialogResultAndUnSub(IRealignableForm form)
        {
            DialogResult result = form.ShowDialog();
            PublishNewRealignableFormMesssage(form, MessageChangeType.Unsubscribe);
            return result;
        }

        /// <summary>
        /// Edits a terminate step; unlike most editors it shows the dialog directly and publishes
        /// no Subscribe or Unsubscribe message for it.
        /// </summary>
        private async ValueTask EditTerminateTaskItem(
            TerminateTaskItem item)
        {
            using var tterm = new TerminatorEditorForm();
            SetFormOwner(tterm);

            var tag = Tag as WorkflowEditorTag;
            // Falls back to SuperiorObjectIdentifier when the control has no WorkflowEditorTag.
            Guid identifier = tag?.Identifier ?? SuperiorObjectIdentifier;
            tterm.ObjectIdentifier = identifier;
            // Linked workflows are offered only when the control has its own WorkflowEditorTag and
            // the workflow header type is Intern.
            bool allowLinkedWorkflow = tag != null && WorkflowHeader.Properties.Type == ServerObjectType.Intern;

            tterm.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());

            tterm.ShowOutputEditorFormAction = EditOutputVariableCollection;
            var wa = await WorkflowAnalysis.MakeAnalysis(this);
            IVariableSpace varEnv = await wa.GetVariableSpace(item);
            tterm.SetEditable(IsEditable);
            // The dialog edits a deep clone, or a new configuration when the item has none, so
            // item.Configuration stays untouched until the comparison below.
            tterm.Bind(DeepClone.Clone(item.Configuration) ?? new TerminateConfiguration(),
                varEnv, OutputVariableCollectionAction, allowLinkedWorkflow);
            if (tterm.ShowDialog() != DialogResult.OK)
                return;
            if (HasConfigChanged(item.Configuration, tterm.TerminateConfiguration))
            {
                item.Configuration = tterm.TerminateConfiguration;
                // Other items that depend on this step are refreshed after the new configuration
                // is stored, before the model is marked dirty.
                UpdateDependentItems(item);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Supplies the output variables to the terminate editor: the header's stored collection if
        /// present, otherwise a new collection built from the output variable names.
        /// </summary>
        private WorkflowVariableCollection OutputVariableCollectionAction()
        {
            return this.WorkflowHeader.OutputVariableCollection?.WorkflowVariableCollection ??
                   new WorkflowVariableCollection(this.WorkflowHeader.OutputVariableNames);
        }

        /// <summary>
        /// Edits a machine step, but first checks that the connector named in its configuration can
        /// be resolved through the provider.
        /// </summary>
        async Task EditMachineTaskItem(MachineTaskItem item, IConnectorProvider connectorProvider)
        {
            IFlowConnector connector = await GetConnector(item, connectorProvider, true);   

            // A configuration that names a connector which cannot be found never opens the editor;
            // the method returns after the message below.
            if (item.Configuration?.ConnectorInstanceName != null && connector == null)
            {
                // In read-only mode the user is only told the connector is missing.
                if (!IsEditable)
                {
                    MessageBox.Show("The connector " + item.Configuration.ConnectorInstanceName + " does not exist.", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // When editable, the user may jump to the connector mapping instead; No is the
                    // default button.
                    var dr = MessageBox.Show(
                        "The connector " + item.Configuration.ConnectorInstanceName +
                        " does not exist. Do you want to change the connector mappings?", "Error", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Error, MessageBoxDefaultButton.Button2);
                    if (dr == DialogResult.Yes)
                    {
                        DoConnectorMapping();
                    }
                }
                return;
            }

            using var we = new MachineStepEditorForm();
            SetFormOwner(we);
            PublishNewRealignableFormMesssage(we, MessageChangeType.Subscribe);

            var wa = await WorkflowAnalysis.MakeAnalysis(this);
            IVariableSpace vs = await wa.GetVariableSpace(item);
            we.SetItem(item);
            we.SetMode(item.SwimlaneMode);
            we.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());
            we.Text = item.TextLabelItemText;
            we.Languages = this.Languages.Select(l => l.Code).ToArray();
            we.DefaultLanguage = UserSettings.Instance.PrimaryLanguageCode;
            // The step is treated as part of an application package whenever ApplicationPackageId
            // is not Guid.Empty.
            var appIdMachineStep = this.ApplicationPackageId != Guid.Empty;
            await we.Editor.Bind(vs, item.Configuration, connectorProvider,
               this.Presenter.AdminSession, appIdMachineStep);
            // Here editability is applied after binding, unlike most other editors, which set it
            // before Bind.
            we.SetEditable(IsEditable);
            
            if (GetDialogResultAndUnSub(we) != DialogResult.OK)
                return;
            var oldConfig = item.Tag as MachineStepConfiguration;
            if (HasConfigChanged(oldConfig, we.Editor.Configuration))
            {
                IsDirty = true;
                item.Tag = we.Editor.Configuration;
            }
        }

        /// <summary>
        /// Edits an event step without workflow analysis; an item without configuration starts from
        /// an empty EventConfiguration.
        /// </summary>
        void EditEventItem(EventItem item)
        {
            using var ee = new EventEditorForm();
            SetFormOwner(ee);
            PublishNewRealignableFormMesssage(ee, MessageChangeType.Subscribe);
            ee.Text = item.TextLabelItemText;
            ee.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());
            ee.Bind(item.Configuration ?? new EventConfiguration());
            ee.SetEditable(IsEditable);
			if (GetDialogResultAndUnSub(ee) != DialogResult.OK)
                return;
            var oldConfig = item.Tag as EventConfiguration;
            if (HasConfigChanged(oldConfig, ee.Configuration))
            {
                item.Tag = ee.Configuration;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Edits a log point; a new configuration takes its name from the item's current label.
        /// </summary>
        async ValueTask EditLogPointItem(LogPointItem item)
        {
            using var we = new LogPointEditorForm();
            SetFormOwner(we);
            PublishNewRealignableFormMesssage(we, MessageChangeType.Subscribe);
            we.Text = item.TextLabelItemText;
            we.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());
            we.SetEditable(IsEditable);
            var wa = await WorkflowAnalysis.MakeAnalysis(this);
            IVariableSpace vs = await wa.GetVariableSpace(item);
            we.Editor.Bind(item.Configuration ?? new LogPointConfiguration() { Name = item.TextLabelItemText }, vs);
            if (GetDialogResultAndUnSub(we) != DialogResult.OK)
                return;
            var oldConfig = item.Tag as LogPointConfiguration;
			if (HasConfigChanged(oldConfig, we.Editor.Configuration))
            {
                item.Tag = we.Editor.Configuration;
                // The canvas label follows the configured name, so renaming the log point from "A"
                // to "B" changes the label to "B".
                item.TextLabelItemText = ((LogPointConfiguration)item.Tag).Name;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Edits an assertion step; the analysis runs before the form exists, and the message
        /// handler is resolved from the dependency resolver instead of the control's field.
        /// </summary>
        private async ValueTask EditAssertTaskItem(AssertTaskItem item)
        {
            var wa = await WorkflowAnalysis.MakeAnalysis(this);
            IVariableSpace vs = await wa.GetVariableSpace(item);

            var messageHandler = NcDependencyResolver.Instance.Resolve<IMessageHandler<IRealignableForm>>();
			var ae = new AssertionEditorForm()
            {
                Text = item.TextLabelItemText,
                Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon())
            };
            SetFormOwner(ae);

            messageHandler.Publish(new Message<IRealignableForm>(ae, MessageChangeType.Subscribe));
			ae.SetEditable(IsEditable);
			ae.Bind(vs, item.Configuration, Languages.Select(l => l.Code),
                UserSettings.Instance.PrimaryLanguageCode);
            // The dialog is shown directly, so no Unsubscribe message is published for this form.
            if (ae.ShowDialog() != DialogResult.OK)
                return;
            var oldConfig = item.Tag as AssertionConfiguration2;
            if (HasConfigChanged(oldConfig, ae.AssertionConfiguration))
            {
                // The accepted assertion is stored through item.Configuration.
                item.Configuration = ae.AssertionConfiguration;
                IsDirty = true;
            }
        }


        /// <summary>
        /// Edits a script step with the variables visible at that step.
        /// </summary>
        private async ValueTask EditScriptTaskItem(ScriptTaskItem item)
        {
            var wa = await WorkflowAnalysis.MakeAnalysis(this);
            IVariableSpace vs = await wa.GetVariableSpace(item);
            using var we = new ScriptEditorForm();
            SetFormOwner(we);
            PublishNewRealignableFormMesssage(we, MessageChangeType.Subscribe);
            we.SetEditable(IsEditable);
			we.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());
            we.Text = item.TextLabelItemText;
            we.Bind(item.Configuration, vs);
            if (GetDialogResultAndUnSub(we) != DialogResult.OK)
                return;
            // Clearing the cached output variables on the current configuration happens before the
            // comparison, so a cached value on the old side is not part of its serialized text.
            if (item.Tag is ScriptTaskConfiguration config)
            {
                config.CachedOutputVariables = null;
            }

            var oldConfig = item.Tag as ScriptTaskConfiguration;
            if (HasConfigChanged(oldConfig, we.Configuration))
            {
                item.Configuration = we.Configuration;
                IsDirty = true;
            }
        }

        /// <summary>
        /// Identifier of the workflow being edited: the own tag's identifier when present,
        /// otherwise the superior object's.
        /// </summary>
        public Guid RootWorkflowIdentifier =>
            MyTagOrNull?.Identifier ?? SuperiorObjectIdentifier;

        /// <summary>
        /// Describes each outbound connection that leads to an image item by its arrow identity,
        /// target label and a 16 pixel icon.
        /// </summary>
        IEnumerable<ConnectedStepInfo> GetConnectedSteps(Canvas.Items.ConnectableItem item)
        {
            // The query is lazy and each bitmap is created only when its Lazy value is first read;
            // the visual editor caller materializes the list before binding.
            return item.OutboundConnections.Where(conn => conn.TargetItem is ImageItem).Select(conn => new ConnectedStepInfo(conn.Arrow.Identity,
                conn.TargetItem.TextLabelItemText,
                new Lazy<Bitmap>(() =>
                    (Bitmap) ((ImageItem) conn.TargetItem).Image.GetImageWithSpecifiedSize(16))));
        }

        /// <summary>
        /// Edits a user step in the visual editor on an upgraded deep clone of its instruction
        /// collection, together with the connected steps and workflow properties.
        /// </summary>
        async Task EditUserTaskItemUsingVisualEditor(UserTaskItem item)
        {
            var wa = await WorkflowAnalysis.MakeAnalysis(this);
            IVariableSpace vs = await wa.GetVariableSpace(item);

            using var we = new VisualUserStepEditorForm { Text = item.TextLabelItemText };
            SetFormOwner(we);
            PublishNewRealignableFormMesssage(we, MessageChangeType.Subscribe);
            we.Icon = Icon.FromHandle(((Bitmap)item.Image.GetImageWithSpecifiedSize(16)).GetHicon());
            var instrCollection = DeepClone.Clone(item.Tag as UserInstructionCollection);
            // Old instruction items are upgraded only when the item already has a collection; null
            // is bound as is.
            if(instrCollection!=null)
                WorkflowUpgrader.UpgradeOldItems(instrCollection, vs, this.Languages);
            await we.Bind(instrCollection, UserSettings.Instance.PrimaryLanguageCode, vs, this.Languages, new SubworkflowHandler(ObjectCanvas, item),
                GetConnectedSteps(item).ToList(), WorkflowHeader.Properties);
            we.SetEditable(IsEditable);
            
            // The item may have left the canvas during the awaits above, so the dialog is not
            // shown for a removed item.
            if (!ObjectCanvas.HasItem(item.Identity))
                return;
            DialogResult res = GetDialogResultAndUnSub(we);
            // It may also be removed while the dialog is open, and then the result is discarded
            // instead of being written to a removed item.
            if (!ObjectCanvas.HasItem(item.Identity))
                return;

            var oldCollection = item.Tag as UserInstructionCollection;
            // Both OK and a real difference are required before the collection is stored,
            // dependent items refreshed and the model marked dirty.
            if (res == DialogResult.OK && HasConfigChanged(oldCollection, we.InstructionCollection))
            {
                item.Tag = we.InstructionCollection;
                UpdateDependentItems(item);
                IsDirty = true;
            }
        }
        
    }
}
