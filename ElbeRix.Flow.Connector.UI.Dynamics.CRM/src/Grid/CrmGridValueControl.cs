/*
 * Shows a grid cell's value as read-only text and shows a TypeOrScriptControl editor only while
 * the control has focus. Bind stores the value, displays it, and binds the editor with the
 * attribute's type and option list. Each edit flows from the editor's ValueChangedAction into
 * CurrentValue and the text box, then leaves through this control's own ValueChangedAction event.
 */
using ElbeRix.Controls.SplitButtonControls;
using ElbeRix.Controls.TypeControls;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.Grid
{
	public partial class CrmGridValueControl : UserControl
	{

		#region Events
		public event EventHandler<TypeOrScriptValueChangedEventArgs> ValueChangedAction;
		#endregion

		#region Constructors
		public CrmGridValueControl()
		{
			InitializeComponent();
			typeOrScriptControl.ValueChangedAction += typeOrScriptControl_ValueChangedAction;
			Enter += GridValueControl_Enter;
			Leave += GridValueControl_Leave;
			// The text box only displays the value; all edits go through typeOrScriptControl.
			valueTextBox.Enabled = false;
		}
		#endregion

		#region Methods
		/// <summary>
		/// The editor stays hidden until Enter. The option descriptions are passed in metadata
		/// order as the enum choices. The text box is refreshed on bind and whenever the editor
		/// reports a change.
		/// </summary>
		public void Bind(TypeOrScriptValue currentValue, CrmMetaAttribute metaAttribute)
		{
			CurrentValue = currentValue;
			MetaAttribute = metaAttribute;

			typeOrScriptControl.Visible = false;
			valueTextBox.BackColor = Color.Beige;
			// The text box is filled from the given value before the editor is bound, so the
			// display does not depend on the editor raising a change.
			UpdateValueTextBox();

			typeOrScriptControl.Bind(
				new TypeOrScriptInfo
					{
						ControlType = metaAttribute.Type,
						EnumValues = metaAttribute.AttributeOptions.Select(o => o.Description).ToList(),
						VariableSpace = CrmCurrent.VariableSpace,
						CurrentValue = currentValue,

					});

		}
		#endregion

		#region Events handlers

		private void GridValueControl_Leave(object sender, EventArgs e)
		{
			typeOrScriptControl.Visible = false;
		}

		private void GridValueControl_Enter(object sender, EventArgs e)
		{
			typeOrScriptControl.Visible = true;
		}

		private void typeOrScriptControl_ValueChangedAction()
		{
			CurrentValue = typeOrScriptControl.TypeOrScriptInfo.CurrentValue;
			UpdateValueTextBox();

			// The event fires only when it has subscribers, and it carries the same value just
			// stored in CurrentValue.
			if (ValueChangedAction != null)
				ValueChangedAction(this, new TypeOrScriptValueChangedEventArgs { ChangedValue = typeOrScriptControl.TypeOrScriptInfo.CurrentValue });
		}

		#endregion

		#region Helpers

		private void UpdateValueTextBox()
		{
			// A missing value and a value whose IsNull is true both display as an empty string.
			valueTextBox.Text = CurrentValue == null || CurrentValue.IsNull ? string.Empty : CurrentValue.GetDisplayValue();
		}

		#endregion

		#region Properties

		private TypeOrScriptValue CurrentValue { get; set; }

		private CrmMetaAttribute MetaAttribute { get; set; }

		#endregion

	    public class TypeOrScriptValueChangedEventArgs : EventArgs
	    {
	        public TypeOrScriptValue ChangedValue { get; set; }
	    }
	}
}
