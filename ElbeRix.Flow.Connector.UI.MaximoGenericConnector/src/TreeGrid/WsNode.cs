/*
 * Base for the rows of a WsTreeGrid. Subclasses supply the type, key flag, value access and cell
 * contents; FillCells checks for the two-cell layout and paints the name cell of key fields light
 * blue before handing over to the subclass.
 */
using System;
using System.Drawing;
using ElbeRix.Controls.GridControls.TreeGridControl;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.WsRuntime.WsElements;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid {
	public abstract class WsNode : TreeGridNode {
		public abstract WsType WsType { get; }
		protected abstract bool IsKey { get; }
		public static readonly Color ReadOnlyBackColor = Color.FromArgb(255, 230, 230, 230);
		public static readonly Color ActiveSelectionBackColor = Color.GhostWhite;
		public static readonly Color ActiveSelectionForekColor = Color.SaddleBrown;
		private static readonly Color keyColor = Color.LightBlue;

		public abstract TypeOrScriptValue GetValue();
		protected abstract void UpdateValueImpl(TypeOrScriptValue fieldValue);
		protected abstract void FillCellsImpl();

		public void FillCells() {
			// Subclasses write Cells[0] as the name and Cells[1] as the value, so any other cell
			// count is refused.
			if (Cells.Count != 2) {
				throw new NotSupportedException(@"To use TreeGridWsFieldTypeNode there must be two columns in DataGridView");	
			}
			if (IsKey) {
				Cells[0].Style.BackColor = keyColor;
				Cells[0].Style.SelectionBackColor = keyColor;
			}
			FillCellsImpl();
		}

		public void UpdateValue(TypeOrScriptValue fieldValue) {
			UpdateValueImpl(fieldValue);
		}
	}
}
