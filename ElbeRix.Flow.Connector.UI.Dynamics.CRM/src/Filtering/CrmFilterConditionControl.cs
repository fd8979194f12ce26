/*
 * Edits one filter condition: an attribute, a comparison operator, a value, and the logical
 * operator that joins it to the next condition. Bind creates a new CrmConditionExpression and then
 * sets the controls, and their change handlers copy each selection into that expression. The
 * handlers therefore depend on Bind having run first, both for the expression and for EntityName,
 * which the attribute metadata lookup uses. While the attribute is still "not set",
 * ConditionExpression returns null, so CrmFilterListEditor drops the row.
 */
using ElbeRix.Controls.SplitButtonControls;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.Connector.Dynamics.CRM;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.ListAndCombo;
using ElbeRix.Flow.Connector.Util;
using System;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects;
using ConditionOperator = ElbeRix.Flow.Connector.Dynamics.CRM.CrmService.ConditionOperator;
using LogicalOperator = ElbeRix.Flow.Connector.Dynamics.CRM.CrmService.LogicalOperator;
namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Filtering
{
	public partial class CrmFilterConditionControl : UserControl
	{
		private CrmConditionExpression conditionExpression;

		public CrmConditionExpression ConditionExpression
		{
			// "not set" is the attribute combo box's initial value, so an untouched row reports no
			// condition at all.
			get { return attributesComboBox.SelectedAttribute == "not set" ? null : conditionExpression; }
		}

		public CrmFilterConditionControl()
		{
			InitializeComponent();
			// The next-operator list holds enum names as strings, and its handler parses them back
			// with Enum.Parse. That handler is attached only after DataSource is set, while
			// conditionExpression is still null.
			var values = Enum.GetValues(typeof(LogicalOperator)).Cast<LogicalOperator>().Select(v => v.ToString()).ToList();

			nextConditionOperatorComboBox.DataSource = values;

			nextConditionOperatorComboBox.SelectedIndexChanged += nextConditionOperatorComboBox_SelectedIndexChanged;

			valueControl.ValueChangedAction += valueControl_ValueChangedAction;
		}

		public void Bind(string entityName, CrmConditionExpression condition)
		{
			EntityName = entityName;
			// Each Bind starts a new expression. Its fields are filled by the change handlers as the
			// controls below are set; the value editor takes its value silently, so the value is
			// copied at the end.
			conditionExpression = new CrmConditionExpression();
			attributesComboBox.Bind(entityName);

			if (condition == null)
				return;

			// The attribute is set first. Its change handler rebinds the value editor with an
			// empty value, and the second valueControl.Bind below then replaces that empty value
			// with the saved one.
			attributesComboBox.SelectedAttribute = condition.AttributeName;
			operatorComboBox.SelectedItem = condition.ConditionOperator;
			// The combo box holds strings, so the enum is matched by its name.
			nextConditionOperatorComboBox.SelectedItem = condition.NextConditionOperator.ToString();
			valueControl.Bind(
				new TypeOrScriptInfo
				{
					ControlType = CurrentMetaAttribute.Type,
					EnumValues = CurrentMetaAttribute.AttributeOptions.Select(o => o.Description).ToList(),
					VariableSpace = CrmCurrent.VariableSpace,
					CurrentValue = condition.CurrentValue

				});
			conditionExpression.CurrentValue = condition.CurrentValue;
		}

		private void attributesComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The other three controls are shown only once an attribute is chosen, because the
			// operators and the value editor depend on that attribute's metadata.
			var componentsVisibility = attributesComboBox.SelectedAttribute != "not set";

			operatorComboBox.Visible = componentsVisibility;
			valueControl.Visible = componentsVisibility;
			nextConditionOperatorComboBox.Visible = componentsVisibility;

			if (!componentsVisibility)
				return;

			conditionExpression.AttributeName = attributesComboBox.SelectedAttribute;
			ReloadOperatorComboBox();

			// Each change of attribute gives the editor a new empty value, typed for the newly
			// chosen attribute.
			valueControl.Bind(
				new TypeOrScriptInfo
				{
					ControlType = CurrentMetaAttribute.Type,
					EnumValues = CurrentMetaAttribute.AttributeOptions.Select(o => o.Description).ToList(),
					VariableSpace = CrmCurrent.VariableSpace,
					CurrentValue = new TypeOrScriptValue()

				});
		}

		private void valueControl_ValueChangedAction()
		{
			conditionExpression.CurrentValue = valueControl.TypeOrScriptInfo.CurrentValue;
		}
		private void operatorComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			conditionExpression.ConditionOperator = (ConditionOperator)operatorComboBox.SelectedItem;

			// Null and NotNull compare against no value, so the value editor is disabled. Any
			// stored CurrentValue is left in place.
			valueControl.Enabled = conditionExpression.ConditionOperator != ConditionOperator.Null
				&& conditionExpression.ConditionOperator != ConditionOperator.NotNull;
		}

		private void nextConditionOperatorComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			var selected = (LogicalOperator)Enum.Parse(typeof(LogicalOperator), nextConditionOperatorComboBox.SelectedItem.ToString());
			conditionExpression.NextConditionOperator = selected;
		}

		private string EntityName { get; set; }

		private CrmMetaAttribute CurrentMetaAttribute
		{
			get
			{
				// This expects the selected name to be one of the entity's metadata attributes,
				// and First throws if none matches. The handlers call it only after checking for
				// "not set".
				return CrmUtil.GetMetaAttributes(EntityName)
				.First(a => a.Name == attributesComboBox.SelectedAttribute);
			}
		}
	}
}
