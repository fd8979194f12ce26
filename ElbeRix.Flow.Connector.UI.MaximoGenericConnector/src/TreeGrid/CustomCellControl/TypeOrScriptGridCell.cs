/*
 * Text cell whose editor is a TypeOrScriptGridControl bound to the WsNode of the grid's current
 * row.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid.CustomCellControl {
	public class TypeOrScriptGridCell : DataGridViewTextBoxCell {
		/// <summary>
		/// Runs the base setup first, then rebinds the editor to the current row's node; outside a
		/// WsTreeGrid, with another editor type, or for a node without a WsType, such as a class
		/// node without simple content, the base setup is all that happens.
		/// </summary>
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle) {
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			WsTreeGrid dataGridView = DataGridView as WsTreeGrid;
			TypeOrScriptGridControl control = DataGridView.EditingControl as TypeOrScriptGridControl;
			if (dataGridView == null || control == null) {
				return;
			}
			WsNode wsNode = dataGridView.CurrentRow as WsNode;
			if (wsNode == null || wsNode.WsType == null) {
				return;
			}
			control.Bind(new TypeOrScriptInfo {
				ControlType = wsNode.WsType.Type, 
				EnumValues = wsNode.WsType.EnumValues,
				VariableSpace = MaximoCurrent.VariableSpace,
				CurrentValue = wsNode.GetValue() 
			});
		}

		public override Type EditType {
			get { return typeof(TypeOrScriptGridControl); }
		}

		public override Type ValueType {
			get { return typeof(object); }
		}

		public override object DefaultNewRowValue {
			get { return null; }
		}

		/// <summary>
		/// Returns the editor's value unchanged, so any object it produces is stored as is, which
		/// the object ValueType allows.
		/// </summary>
		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
		                                           TypeConverter formattedValueTypeConverter,
		                                           TypeConverter valueTypeConverter) {
			return formattedValue;
		}
	}
}
