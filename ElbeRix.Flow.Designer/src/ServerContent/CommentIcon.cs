/*
 * Shows a pen icon in a tree column for flow version nodes that carry a comment, and no icon for
 * any other node.
 */
using System.Drawing;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Properties;

namespace ElbeRix.Flow.Designer.ServerContent
{
    /// <summary>
    /// Draws a small pen icon if the node has a comment.
    /// </summary>
    public class CommentIcon : NodeIcon
    {
        private readonly Image commentIcon;

        public CommentIcon()
        {
            // The pen resource is scaled once to 10 by 10 pixels, and every commented row reuses
            // that same bitmap.
            commentIcon = new Bitmap(Resources.pen, new Size(10, 10));
            ToolTipProvider = new DefaultToolTipProvider();
        }

        protected override Image GetIcon(TreeNodeAdv node)
        {
            var flowVersionNode = node.Tag as FlowVersionNode;

            // A Tag that is not a FlowVersionNode also gives null here, so it draws no icon, just
            // like a null or empty comment.
            if (!string.IsNullOrEmpty(flowVersionNode?.Comment))
            {
                return commentIcon;
            }

            return null;
        }
    }
}
