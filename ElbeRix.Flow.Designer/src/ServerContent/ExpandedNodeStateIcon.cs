using System.Drawing;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

namespace ElbeRix.Flow.Designer.ServerContent
{
    /// <summary>
    /// The expand state of a server content node: a "-" for an expanded node, a "+" for a
    /// collapsed one that has children, nothing for a leaf.
    /// </summary>
    public class ExpandedNodeStateIcon : NodeStateIcon
    {
        private readonly Image expandedIcon = ImageManager.GetImage("Controls.ListEditorInternals", "minus.png");
        private readonly Image collapsedIcon = ImageManager.GetImage("Controls.ListEditorInternals", "plus.png");

        protected override Image GetIcon(TreeNodeAdv node)
        {
            if (node.IsLeaf || node.Children.Count == 0 && node.IsExpanded)
                return null;
            return node.IsExpanded ? expandedIcon : collapsedIcon;
        }
    }
}
