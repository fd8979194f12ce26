/*
 * Shows an OPEN label in a 40-pixel strip at the right end of the hovered row when that row is a
 * workflow item. A mouse-up in that strip raises NodeClick for any node whose Tag is an
 * IdentifiableTreeNode. The control also owns an optional component container, which is disposed
 * together with it.
 */
using ElbeRix.Flow.Designer.Model.Nodes;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Designer.Properties;

namespace ElbeRix.Flow.Designer.ServerContent
{
    /// <summary>
    /// Draws a small button indicating the action a user can do with the item.
    /// </summary>
    public class MenuNodeOpenButtonControl : NodeControl
    {
        private const int WIDTH = 40;

        /// <summary>
        /// Assigned only by InitializeComponent, and Dispose releases it only when it has been
        /// created.
        /// </summary>
        private IContainer components;

        public TreeNodeAdv HoverNode { get; set; }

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
                var text = GetButtonText(node.Tag as Node).ToUpper();
                var textSize = context.Graphics.MeasureString(text, font);

                using (var brush = new SolidBrush(node.IsSelected ? Color.White : Color.Gray))
                {
                    // The label starts right at the strip's left edge, with no 15-pixel inset as
                    // in the Edit/Info control, and is centred vertically by half of the leftover
                    // row height.
                    context.Graphics.DrawString(text, font, brush,
                        new RectangleF(context.Bounds.Right - WIDTH, context.Bounds.Y + (context.Bounds.Height - textSize.Height) / 2,
                            textSize.Width, textSize.Height));
                }

                font.Dispose();
            }
        }

        private static string GetButtonText(Node node)
        {
            // Only workflow items get a label. Other nodes, including a null from a non-Node Tag,
            // draw an empty string but still raise NodeClick when clicked in the strip.
            if (node is MenuWorkflowItemNode)
            {
                return "Open";
            }

            return string.Empty;
        }

        public override void MouseUp(TreeNodeAdvMouseEventArgs args)
        {
            // A mouse-up left of the last 40 pixels of ControlBounds is dropped before the event
            // fires and before base handling runs.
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
