/*
 * Draws a small text button in the last 40 pixels of a row, but only for the row the host marks as
 * hovered. A mouse-up inside that strip raises NodeClick for nodes whose Tag is an
 * IdentifiableTreeNode. The label depends on the node type, and rows with an empty label still
 * react to clicks.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Designer.Model.Nodes;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.ServerContent
{
    /// <summary>
    /// Draws a small button indicating the action a user can do with the item.
    /// </summary>
    public class MenuNodeButtonControl : NodeControl
    {
        private const int WIDTH = 40;

        /// <summary>
        /// Set by the host. Draw paints a label only on the row equal to this node, so a hover
        /// change needs only the old and new rows repainted.
        /// </summary>
        public TreeNodeAdv HoverNode { get; set; }

        public override bool FillWidth => true;

        public event EventHandler<IdentifiableTreeNode> NodeClick;

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            return new Size(WIDTH, node.Tree.RowHeight);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            // With this setup we don't need to redraw the whole treeview if we hover over another node.
            if (node.Equals(HoverNode))
            {
                var font = new Font("Segoe UI", 6.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
                // A Tag that is not a Node reaches GetButtonText as null, which matches no case
                // and gives an empty label.
                var text = GetButtonText(node.Tag as Node).ToUpper();
                var textSize = context.Graphics.MeasureString(text, font);

                using (var brush = new SolidBrush(node.IsSelected ? Color.White : Color.Gray))
                {
                    // The label starts 15 pixels into the 40-pixel strip and is centred
                    // vertically. For example, a 24-pixel row with 12-pixel-high text gives a top
                    // offset of (24 - 12) / 2 = 6.
                    context.Graphics.DrawString(text, font, brush,
                        new RectangleF(context.Bounds.Right - WIDTH + 15, context.Bounds.Y + (context.Bounds.Height - textSize.Height) / 2,
                            textSize.Width, textSize.Height));
                }

                font.Dispose();
            }
        }

        private static string GetButtonText(Node node)
        {
            if (node is MenuCategoryNode || node is MenuInboxConfigItemNode)
            {
                return "Edit";
            }

            if (node is MenuWorkflowItemNode)
            {
                return "Info";
            }

            return string.Empty;
        }

        public override void MouseUp(TreeNodeAdvMouseEventArgs args)
        {
            // Clicks left of the strip return early and skip base.MouseUp. For example, with
            // ControlBounds.Right at 300, X = 250 is ignored and X = 270 is handled.
            if(args.X < args.ControlBounds.Right - WIDTH)
            {
                return;
            }
            if (args.Node?.Tag is IdentifiableTreeNode treeNode)
            {
                NodeClick?.Invoke(this, treeNode);
            }

            base.MouseUp(args);
        }
    }
}
