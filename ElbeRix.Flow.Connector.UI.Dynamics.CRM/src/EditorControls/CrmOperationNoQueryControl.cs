/*
 * Edits the per-operation attributes of a CRM task for Create, Update and Delete, with a property
 * grid for field values and a separate key control for the record identifier. Bind fills the grid
 * and the key control from the task config and the entity metadata, then shows or hides them to
 * suit the operation. ReadOparationAttributes later copies the edited values back by appending
 * them to the config's attribute list. Edits in any grid item or in the key control raise
 * AcceptableChanged, so the host can ask IsControlAcceptable again. Create uses only the grid,
 * Delete only the key, and Update uses both.
 */
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;
using ElbeRix.Flow.Connector.TaskConfig;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.Grid;
using ElbeRix.Flow.Connector.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.EditorControls
{
    public partial class CrmOperationNoQueryControl : UserControl
    {
        /// <summary>
        /// Designer position of the grid, captured before any docking, so that UpdateControls can
        /// put the grid back there for the Update layout.
        /// </summary>
        private Point gridBasicLocation;

        public CrmOperationNoQueryControl()
        {
            this.InitializeComponent();

            // Subscribed once here, so key edits raise AcceptableChanged no matter how many times
            // Bind runs.
            keyControl.ValueChangedAction += this.keyControl_ValueChangedAction;
            gridBasicLocation = this.crmGrid.Location;
        }

        public event EventHandler AcceptableChanged;

        /// <summary>
        /// Appends the edited values to taskConfig.OparationAttributes: grid values for Create and
        /// Update, the key for Update and Delete. For Update the field attributes are added first
        /// and the key last. Other operations add nothing. Entries already in the list are not
        /// removed.
        /// </summary>
        public void ReadOparationAttributes(CrmTaskConfig taskConfig)
        {
            if (taskConfig.Operation == CrmOperation.Create ||
                taskConfig.Operation == CrmOperation.Update)
            {
                this.ReadGridAttributes(taskConfig);
            }

            if (taskConfig.Operation == CrmOperation.Update ||
                taskConfig.Operation == CrmOperation.Delete)
            {
                this.ReadKeyAttribute(taskConfig);
            }
        }

        public void Bind(CrmTaskConfig taskConfig)
        {
            // This entity name marks that no entity is chosen, so nothing is loaded and visibility
            // is left as it was.
            if (taskConfig.EntityName == "not set")
            {
                return;
            }

            // Operations other than these three load nothing but still pass through
            // UpdateControls.
            switch (taskConfig.Operation)
            {
                case CrmOperation.Create:
                    this.LoadGridAttributes(taskConfig);
                    break;
                case CrmOperation.Update:
                    this.LoadGridAttributes(taskConfig);
                    this.LoadKeyAttribute(taskConfig);
                    break;
                case CrmOperation.Delete:
                    this.LoadKeyAttribute(taskConfig);
                    break;
            }

            this.UpdateControls(taskConfig);
        }

        public void Clear()
        {
            // Without an adapter the grid is empty, and IsControlAcceptable returns false for
            // Create and Update until Bind reloads it.
            this.crmGrid.PropertyGridAdapter = null;
        }

        public void Select()
        {
            this.crmGrid.Select();
        }

        /// <summary>
        /// Create needs at least one grid item with a value, Delete needs a key, and Update needs
        /// both; any other operation is accepted. The adapter null test comes before
        /// GetItemsWithValue, which reads the adapter. For example, Update with a key set but every
        /// grid value empty returns false.
        /// </summary>
        public bool IsControlAcceptable(CrmTaskConfig taskConfig)
        {
            switch (taskConfig.Operation)
            {
                case CrmOperation.Create:
                    return this.crmGrid.PropertyGridAdapter != null && this.GetItemsWithValue().Any();
                case CrmOperation.Update:
                    return this.IsKeySet() && this.crmGrid.PropertyGridAdapter != null && this.GetItemsWithValue().Any();
                case CrmOperation.Delete:
                    return this.IsKeySet();
                default:
                    return true;
            }
        }

        /// <summary>
        /// A fresh adapter is built on each call, from different metadata sets for Create and
        /// Update. Each metadata attribute reuses the stored value with the same name, or gets an
        /// empty TypeOrScriptValue. Stored attributes with no metadata match are not shown.
        /// </summary>
        private void LoadGridAttributes(CrmTaskConfig taskConfig)
        {
            var gridAdapter = new CrmGridAdapter();

            var metaAttributes = taskConfig.Operation == CrmOperation.Create ?
                CrmUtil.GetCreateMetaAttributes(taskConfig.EntityName) :
                CrmUtil.GetUpdateMetaAttributes(taskConfig.EntityName);

            foreach (var metaAttribute in metaAttributes)
            {
                var taskAttribute = taskConfig.OparationAttributes
                    .FirstOrDefault(a => a.Name == metaAttribute.Name);

                var gridItem = new CrmGridItem(taskAttribute != null ? taskAttribute.Value : new TypeOrScriptValue(), metaAttribute);

                gridItem.GridItemChange += gridItem_GridItemChange;

                gridAdapter.GridItems.Add(gridItem);
            }

            // Replacing the adapter drops the items bound before.
            this.crmGrid.PropertyGridAdapter = gridAdapter;
            this.crmGrid.Refresh();
        }

        private void gridItem_GridItemChange(object sender, EventArgs e)
        {
            this.AcceptableChanged?.Invoke(this, EventArgs.Empty);
        }

        private void LoadKeyAttribute(CrmTaskConfig taskConfig)
        {
            var keyMetaAtribute = CrmUtil.GetKeyMetaAttribute(taskConfig.EntityName);
            // Without key metadata the key control keeps whatever it was bound to before.
            if (keyMetaAtribute == null)
            {
                return;
            }

            var keyAttribute = taskConfig.OparationAttributes
                .FirstOrDefault(a => a.Name == keyMetaAtribute.Name);

            // The stored value whose name matches the key metadata is used; otherwise an empty
            // value is bound, so IsKeySet stays false until the user fills it in.
            keyControl.Bind(new TypeOrScriptInfo()
            {
                ControlType = keyMetaAtribute.Type,
                VariableSpace = CrmCurrent.VariableSpace,
                CurrentValue = keyAttribute != null ? keyAttribute.Value : new TypeOrScriptValue()
            });
        }

        private void keyControl_ValueChangedAction()
        {
            this.AcceptableChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ReadGridAttributes(CrmTaskConfig taskConfig)
        {
            // Only items with a non-null value become attributes, so empty fields are left out of
            // the config.
            foreach (var createAttribute in this.GetItemsWithValue()
                .Select(gridItem => gridItem.CreateCrmAttributeInfo()))
            {
                taskConfig.OparationAttributes.Add(createAttribute);
            }
        }

        private void ReadKeyAttribute(CrmTaskConfig taskConfig)
        {
            if (!this.IsKeySet())
            {
                return;
            }

            // The key's name and CRM type come from the metadata, looked up again by entity name,
            // because the key control holds only the value.
            var keyMetaAttribute = CrmUtil.GetKeyMetaAttribute(taskConfig.EntityName);
            if (keyMetaAttribute == null)
            {
                return;
            }

            taskConfig.OparationAttributes.Add(new CrmAttributeInfo()
            {
                Name = keyMetaAttribute.Name,
                Value = keyControl.TypeOrScriptInfo.CurrentValue,
                CrmType = keyMetaAttribute.CrmType,
                CrmReferenceType = keyMetaAttribute.CrmReferenceType
            });
        }

        private IEnumerable<CrmGridItem> GetItemsWithValue()
        {
            // The cast expects every grid item to be a CrmGridItem, as LoadGridAttributes builds
            // them. An item whose current value IsNull counts as unfilled.
            return this.crmGrid.PropertyGridAdapter.AllItems
                .Cast<CrmGridItem>()
                .Where(item => !item.CurrentValue.IsNull);
        }

        private bool IsKeySet()
        {
            // The null test covers a key control that has no info bound yet.
            return this.keyControl.TypeOrScriptInfo != null && !this.keyControl.TypeOrScriptInfo.CurrentValue.IsNull;
        }

        private void UpdateControls(CrmTaskConfig taskConfig)
        {
            // Create hides the key row and docks the grid to fill the control; Delete hides the
            // grid.
            this.keyLabel.Visible = this.keyControl.Visible = taskConfig.Operation != CrmOperation.Create;
            this.crmGrid.Visible = taskConfig.Operation != CrmOperation.Delete;
            this.crmGrid.Dock = taskConfig.Operation == CrmOperation.Create ? DockStyle.Fill : DockStyle.None;

            // Update undocks the grid and puts it back at the stored location below the key row,
            // sized to the control's width and to the height below that point. For example, a
            // 520x330 control with the grid at Y 30 gives a 520x300 grid.
            if (taskConfig.Operation == CrmOperation.Update)
            {
                this.crmGrid.Size = new Size(this.Width, this.Height - this.gridBasicLocation.Y);
                this.crmGrid.Location = this.gridBasicLocation;
                this.crmGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }
        }
    }
}
