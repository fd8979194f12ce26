/*
 * Grid row for a typed field: the first cell shows the field name and the second the display form
 * of its value, and updates write to the same WsFieldType object before the cell is refreshed.
 */
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.WsRuntime.WsElements;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid {
	public class WsFieldTypeNode : WsNode {
		public WsFieldType WsField { get; set; }

		public override WsType WsType {
			get { return WsField.WsType; }
		}

		protected override bool IsKey {
			get { return WsField.IsKey; }
		}

		public WsFieldTypeNode(WsFieldType wsFieldType) {
			WsField = wsFieldType;
		}

		public override TypeOrScriptValue GetValue() {
			return WsField.Value;
		}

		protected override void FillCellsImpl() {
			Cells[0].Value = WsField.Name;
			FillValueCell();
			Cells[1].Style.SelectionBackColor = ActiveSelectionBackColor;
			Cells[1].Style.SelectionForeColor = ActiveSelectionForekColor;
		}

		/// <summary>
		/// Writing before refreshing keeps the cell showing the stored value's display text.
		/// </summary>
		protected override void UpdateValueImpl(TypeOrScriptValue fieldValue) {
			WsField.Value = fieldValue;
			FillValueCell();
		}

		private void FillValueCell() {
			Cells[1].Value = WsField.Value.GetDisplayValue();
		}
	}
}
