/*
 * Dialog for filling in the values of scripted conditions and attributes of a CRM task. Bind
 * stores the config and adds one value row for each scripted condition, then one for each scripted
 * attribute, each typed by the entity's metadata. Clicking Ok checks the config's operation
 * conditions and keeps the dialog open, with a message, while any of them has no value.
 */
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;
using ElbeRix.Flow.Connector.TaskConfig;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects;
using ElbeRix.Flow.Connector.Util;
using System;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.EditorControls
{
    public partial class CrmScriptValueForm : Form
    {
        private CrmTaskConfig TaskConfig { get; set; }

        private CrmMetaAttribute GetMetaAttribute(string attributeName)
        {
            // First throws if the entity has no attribute with this name, so every name Bind
            // passes in must exist in the metadata.
            return CrmUtil.GetMetaAttributes(this.TaskConfig.EntityName)
                .First(a => a.Name == attributeName);
        }

        public CrmScriptValueForm()
        {
            this.InitializeComponent();

            // Rows come only from Bind, so the add and remove buttons are hidden.
            this.scriptList.HideAddRemoveButtons = true;
        }

        public void Bind(CrmTaskConfig taskConfig)
        {
            this.TaskConfig = taskConfig;

            foreach (var condition in this.TaskConfig.ScriptOperationConditions())
            {
                this.AddRowToScriptList(this.GetMetaAttribute(condition.AttributeName), condition.CurrentValue);
            }

            foreach (var attribute in this.TaskConfig.ScriptOparationAttributes())
            {
                this.AddRowToScriptList(this.GetMetaAttribute(attribute.Name), attribute.Value);
            }
        }

        private void AddRowToScriptList(CrmMetaAttribute metaAttribute, TypeOrScriptValue scriptValue)
        {
            var control = new TypeValueForScriptControl();

            // The metadata's option descriptions become the row's enum values, and the variable
            // space comes from the current CRM context.
            control.Bind(new TypeOrScriptInfo()
            {
                ControlType = metaAttribute.Type,
                EnumValues = metaAttribute.AttributeOptions.Select(o => o.Description).ToList(),
                VariableSpace = CrmCurrent.VariableSpace,
                CurrentValue = scriptValue
            });

            this.scriptList.Controls.Add(control);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // The Ok button has a DialogResult of OK, so setting None here stops the form from
            // closing. A single condition whose GetObjectValue returns null is enough to block it.
            if (!this.TaskConfig.OperationConditions.All(c => c.CurrentValue.GetObjectValue() != null))
            {
                this.ValidateInfo.Text = "All values \u200B\u200Bmust be filled in";

                this.DialogResult = DialogResult.None;
            }
        }
    }
}
