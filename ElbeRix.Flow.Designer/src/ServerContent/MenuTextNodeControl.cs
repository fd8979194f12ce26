/*
 * Draws read-only labels for menu rows. Category rows get a fixed 170-pixel band with a thin grey
 * line on each side of the centred text. Other rows use the base text layout, and no editor is
 * ever created.
 */
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Properties;

namespace ElbeRix.Flow.Designer.ServerContent
{
    /// <summary>
    /// Draws the text for the category and workflow items of the control.
    /// </summary>
    internal class MenuTextNodeControl : BaseTextControl
    {
        private const int WIDTH = 170;
        /// <summary>
        /// Static, so every instance shares this one light grey brush for the divider lines.
        /// </summary>
        private static readonly Brush LineBrush = new SolidBrush(Color.FromArgb(222, 222, 222));

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            // If the node is a category we draw a line on both sides of the text.
            if (node.Tag is MenuCategoryNode)
            {
                var textSize = GetLabelSize(node, context);
                // The width is the fixed band plus LeftMargin on each side, and only the height
                // comes from the measured label.
                return new Size(WIDTH + LeftMargin * 2, textSize.Height);
            }

            return base.MeasureSize(node, context);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            // Draw the lines on both sides of the text
            if (node.Tag is MenuCategoryNode)
            {
                var textSize = GetLabelSize(node, context);
                // Each line gets half the space the text leaves in the band. For example, 70-pixel
                // text gives (170 - 70) / 2 = 50-pixel lines, and integer division drops an odd
                // pixel.
                var lineWidth = (WIDTH - textSize.Width) / 2;
                var bounds = context.Bounds;
                // Each line is 1 pixel high and is placed one pixel above the vertical middle of
                // the row.
                var lineDrawBounds = new Rectangle(bounds.X, bounds.Y + bounds.Height / 2 - 1, lineWidth, 1);
                context.Graphics.FillRectangle(LineBrush, lineDrawBounds);

                lineDrawBounds = new Rectangle(bounds.X + textSize.Width + lineWidth + LeftMargin * 2, bounds.Y + bounds.Height / 2 - 1, lineWidth, 1);
                context.Graphics.FillRectangle(LineBrush, lineDrawBounds);

                // Narrowing the bounds by one line width on each side makes base.Draw place the
                // text between the two lines.
                context.Bounds = new Rectangle(context.Bounds.X + lineWidth, context.Bounds.Y, context.Bounds.Width - (lineWidth * 2), context.Bounds.Height);
            }

            base.Draw(node, context);
        }

        protected override Size CalculateEditorSize(EditorContext context)
        {
            // With no editor control and a zero editor size, labels cannot be edited in place.
            return Size.Empty;
        }

        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
        }

        protected override Control CreateEditor(TreeNodeAdv node)
        {
            return null;
        }

        protected override void DisposeEditor(Control editor)
        {
            editor?.Dispose();
        }
    }
}
