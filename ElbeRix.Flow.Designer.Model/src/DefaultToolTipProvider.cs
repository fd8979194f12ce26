/*
 * Returns a tree node's tooltip when its Tag implements IToolTipNode, otherwise an empty string.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace ElbeRix.Flow.Designer.Model
{
	public class DefaultToolTipProvider : IToolTipProvider
	{
		public string GetToolTip(TreeNodeAdv node, NodeControl nodeControl)
		{
			var toolTipNode = node.Tag as IToolTipNode;

			return toolTipNode == null ? string.Empty : toolTipNode.ToolTip;
		}
	}
}
