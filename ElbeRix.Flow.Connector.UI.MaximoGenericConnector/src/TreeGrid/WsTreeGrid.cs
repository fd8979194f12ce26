/*
 * Tree grid that shows a WsClass through TreeGridClassPresenter, lists nodes holding script
 * values, and manages the current cell. Scrolling by wheel or scroll bar drops the current cell
 * and remembers its position; a 10 ms timer, restarted on each scroll event, puts it back once
 * scrolling pauses, if that cell is still in range and on screen. Expanding or collapsing a node
 * also drops the current cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.GridControls.TreeGridControl;
using ElbeRix.Flow.WsRuntime.WsElements;

namespace ElbeRix.Flow.Connector.UI.MaximoGenericConnector.TreeGrid {
	public class WsTreeGrid : TreeGridView {
		private readonly TreeGridClassPresenter treeGridClassPresenter;
		private readonly Timer scrollTimer;
		private int rowIndex;
		private int columnIndex;

		public WsTreeGrid()
			: base() {
			scrollTimer = new Timer();
			scrollTimer.Tick += scrollTimer_Tick;
			scrollTimer.Interval = 10;
			treeGridClassPresenter = new TreeGridClassPresenter(this);
			MouseWheel += WsTreeGrid_MouseWheel;
			VerticalScrollBar.Scroll += VerticalScrollBar_Scroll;
			NodeExpanding += WsTreeGrid_NodeExpanding;
			NodeCollapsing += WsTreeGrid_NodeCollapsing;
		}

		public void ShowWsClassOnTree(WsClass wsClass) {
			treeGridClassPresenter.ShowWsClassOnTree(wsClass);
		}

		public void ReadWsClassFromTree(WsClass wsClass) {
			treeGridClassPresenter.ReadWsClassFromTree(wsClass);
		}

		public List<WsNode> GetScriptNodes() {
			List<WsNode> result = new List<WsNode>();
			GetScriptNodes(Nodes, result);
			return result;
		}

		/// <summary>
		/// Depth first, with parents before children; nodes without a WsType are skipped, but their
		/// children are still searched, and IsNull is tested before IsScriptValue.
		/// </summary>
		private static void GetScriptNodes(IEnumerable<TreeGridNode> nodeCollection, ICollection<WsNode> scriptNodes) {
			foreach (WsNode node in nodeCollection.OfType<WsNode>()) {
				if (node.WsType != null && !node.GetValue().IsNull && node.GetValue().IsScriptValue) {
					scriptNodes.Add(node);
				}
				GetScriptNodes(node.Nodes, scriptNodes);
			}
		}

		private void WsTreeGrid_NodeCollapsing(object sender, CollapsingEventArgs e) {
			CurrentCell = null;
		}

		private void WsTreeGrid_NodeExpanding(object sender, ExpandingEventArgs e) {
			CurrentCell = null;
		}

		private void VerticalScrollBar_Scroll(object sender, ScrollEventArgs e) {
			HideCurrentCellForScrollTime();
		}

		private void WsTreeGrid_MouseWheel(object sender, MouseEventArgs e) {
			HideCurrentCellForScrollTime();
		}

		private void HideCurrentCellForScrollTime() {
			// Only a current cell updates the stored position, so the later events of one scroll
			// keep the position taken from the first.
			if (CurrentCell != null) {
				rowIndex = CurrentCell.RowIndex;
				columnIndex = CurrentCell.ColumnIndex;
			}
			CurrentCell = null;
			// Stop then Start restarts the interval, so the tick comes about 10 ms after the last
			// scroll event.
			scrollTimer.Stop();
			scrollTimer.Start();
		}

		private void scrollTimer_Tick(object sender, EventArgs e) {
			// Rows may have been removed, so the indices are checked first, and a cell scrolled
			// out of view is not restored.
			if (rowIndex < Rows.Count && columnIndex < Columns.Count && Rows[rowIndex].Cells[columnIndex].Displayed) {
				CurrentCell = Rows[rowIndex].Cells[columnIndex];
			}
			scrollTimer.Stop();
		}
	}
}
