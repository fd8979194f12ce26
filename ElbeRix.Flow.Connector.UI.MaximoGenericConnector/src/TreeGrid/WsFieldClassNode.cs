/*
 * Grid row for a field whose type is a class. Only a simple-content class shows and edits a value,
 * which lives in the class's SimpleContetField; any other class becomes a grey, read-only heading
 * whose child rows hold its fields.
 */
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.WsRuntime.WsElements;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid {
	internal class WsFieldClassNode : WsNode {
		public WsFieldClass ClassField { get; set; }

		public override WsType WsType {
			get {
				// Null unless the class is simple content with a WsFieldType content field; nodes
				// with a null WsType get no type-aware editor and are never listed as script
				// nodes.
				if (ClassField.WsClass.IsSimpleContent && SimpleContetField is WsFieldType) {
					return (SimpleContetField as WsFieldType).WsType;
				}
				return null;
			}
		}

		protected override bool IsKey {
			get {
				return ClassField.IsKey; 
			}
		}

		private WsField SimpleContetField {
			get { return ClassField.WsClass.SimpleContetField; }
		}

		public WsFieldClassNode(ElbeRix.Flow.WsRuntime.WsElements.WsFieldClass wsFieldClass) {
			ClassField = wsFieldClass;
		}

		public override TypeOrScriptValue GetValue() {
			if (!ClassField.WsClass.IsSimpleContent) {
				return null;
			}
			return SimpleContetField.Value;
		}

		protected override void FillCellsImpl() {
			Cells[0].Value = ClassField.Name;
			FillValueCell();
			if (ClassField.WsClass.IsSimpleContent) {
				Cells[1].Style.SelectionBackColor = ActiveSelectionBackColor;
				Cells[1].Style.SelectionForeColor = ActiveSelectionForekColor;
			} else {
				Cells[1].Style.BackColor = ReadOnlyBackColor;
				Cells[1].Style.SelectionBackColor = ReadOnlyBackColor;
				Cells[1].ReadOnly = true;
			}
		}

		/// <summary>
		/// Updates to a class without simple content are ignored.
		/// </summary>
		protected override void UpdateValueImpl(TypeOrScriptValue fieldValue) {
			if (!ClassField.WsClass.IsSimpleContent) {
				return;
			}
			SimpleContetField.Value = fieldValue;
			FillValueCell();
		}

		private void FillValueCell() {
			if (ClassField.WsClass.IsSimpleContent) {
				Cells[1].Value = SimpleContetField.Value.GetDisplayValue();
			}
		}
	}
}
