/*
 * Column whose cells default to TypeOrScriptGridCell.
 */
using System;
using System.Windows.Forms;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid.CustomCellControl {
	public class TypeOrScriptGridColumn : DataGridViewColumn {
		public TypeOrScriptGridColumn()
			: base(new TypeOrScriptGridCell()) {
		}

		public override DataGridViewCell CellTemplate {
			get { return base.CellTemplate; }
			set {
				// A non-null template whose type cannot hold a TypeOrScriptGridCell is rejected;
				// null passes through.
				if (value != null && !value.GetType().IsAssignableFrom(typeof(TypeOrScriptGridCell))) {
					throw new InvalidCastException(@"Must be a TypeOrScriptGridCell");
				}
				base.CellTemplate = value;
			}
		}
	}
}
