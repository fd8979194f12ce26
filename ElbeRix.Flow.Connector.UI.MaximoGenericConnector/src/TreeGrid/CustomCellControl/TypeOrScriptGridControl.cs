/*
 * Hosts a TypeOrScriptControl as a DataGridView editing control. Its formatted value is the
 * display value of the current TypeOrScriptInfo value. Each value change marks the cell dirty, and
 * when the grid is a WsTreeGrid it writes the new value into the current row's WsNode.
 */
using System.Windows.Forms;
using ElbeRix.Flow.WsRuntime;
using ElbeRix.Controls.SplitButtonControls;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid.CustomCellControl
{ 
	public class TypeOrScriptGridControl: TypeOrScriptControl, IDataGridViewEditingControl  
	{
		public TypeOrScriptGridControl()
		{

			// Subscribes in the constructor so every value change reaches the grid.
			ValueChangedAction += ValueChanged;
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
		}

		public DataGridView EditingControlDataGridView { get; set; }

		public object EditingControlFormattedValue
		{
			get
			{
				return TypeOrScriptInfo?.CurrentValue.GetDisplayValue();
			}
			set
			{
			}
		}

		public int EditingControlRowIndex { get; set; }

		public bool EditingControlValueChanged { get; set; }

		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			// Returning true keeps all keys, including arrows and Enter, in this control instead
			// of letting the grid handle them.
			return true;
		}

		public Cursor EditingPanelCursor => Cursor;

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}

		public bool RepositionEditingControlOnValueChange => false;

		private void ValueChanged()
		{
			// Marking the change and notifying the grid makes it treat the cell as having
			// uncommitted changes.
			EditingControlValueChanged = true;
			EditingControlDataGridView.NotifyCurrentCellDirty(true);

			// Dirty marking runs before these checks, so it happens even when no node is updated.
			if (TypeOrScriptInfo == null)
				return;

			if (!(EditingControlDataGridView is WsTreeGrid WSTreeGrid))
				return;

			if (!(WSTreeGrid.CurrentRow is WsNode wsNode))
				return;

			wsNode.UpdateValue(TypeOrScriptInfo.CurrentValue);
		}
	}
}
