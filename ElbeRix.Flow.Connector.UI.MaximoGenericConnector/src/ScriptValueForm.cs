/*
 * Shows an editor for each node of a WsTreeGrid whose value is a script. Bind keeps the grid and
 * adds one TypeValueForScriptControl per script node, bound to its type, enum values, current
 * value and MaximoCurrent.VariableSpace, to a list whose add and remove buttons are hidden.
 */
using System.Windows.Forms;
using ElbeRix.Controls.TypeControls;
using ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector {
	public partial class ScriptValueForm : Form {
		public ScriptValueForm() {
			InitializeComponent();
			scriptList.HideAddRemoveButtons = true;
		}

		public void Bind(WsTreeGrid wsTreeGrid) {
			treeGrid = wsTreeGrid;
			foreach (WsNode node in treeGrid.GetScriptNodes()) {
				TypeValueForScriptControl control = new TypeValueForScriptControl();
				control.Bind(new TypeOrScriptInfo
							 {
								 ControlType = node.WsType.Type, 
								 EnumValues = node.WsType.EnumValues,
								 VariableSpace = MaximoCurrent.VariableSpace,
								 CurrentValue = node.GetValue()
							 });
				scriptList.Controls.Add(control);
			}
		}
	}
}
