/*
 * Draws a tree column where group header rows become a thin grey rule and all other rows become
 * text labels. The flow version whose VersionIdentifier equals ActiveVersion is shown in bold.
 * MeasureSize, HasCustomFont and GetCustomFont each run the same check against ActiveVersion, so
 * the measured width matches the drawn font. Editing is not supported.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using ElbeRix.Flow.Designer.Model.Nodes;

namespace ElbeRix.Flow.Designer
{
    class LineOrLabelTextControl : BaseTextControl
    {
        /// <summary>
        /// Identifies the one FlowVersionNode to draw in ActiveFont. Compared by value against each
        /// node's VersionIdentifier on every measure and draw.
        /// </summary>
        public Guid ActiveVersion { get; set; }

        private static readonly Brush LineBrush = new SolidBrush(Color.FromArgb(198,198,198));
        private static readonly Font ActiveFont = new Font("Segoe UI", 9.25f, FontStyle.Bold, GraphicsUnit.Point);

        public override Size MeasureSize(TreeNodeAdv node, DrawContext context)
        {
            if (node.Tag is TimeLineGroupHeader)
            {
                // A header row has no text to measure, so it gets a fixed 130 by 16 box that the
                // rule is drawn across.
                return new Size(130, 16);
            }

            if (node.Tag is FlowVersionNode flowVersionNode && flowVersionNode.VersionIdentifier == ActiveVersion)
            {
                // The context's font is switched to the bold one before the label is measured, so
                // the size accounts for the wider bold glyphs.
                context.Font = ActiveFont;
                return base.GetLabelSize(node, context);
            }

            return base.MeasureSize(node, context);
        }

        public override void Draw(TreeNodeAdv node, DrawContext context)
        {
            if (node.Tag is TimeLineGroupHeader)
            {
                var bounds = context.Bounds;
                // A 1-pixel rule just above the vertical middle of the row. For example, with
                // bounds Y = 20 and Height = 16, the rule is drawn at y = 20 + 8 - 1 = 27 across
                // the full width.
                var lineRect = new Rectangle(bounds.X, bounds.Y + (bounds.Height / 2) - 1, bounds.Width, 1);
                context.Graphics.FillRectangle(LineBrush, lineRect);
                return;
            }
            
            base.Draw(node, context);
        }

        /// <summary>
        /// This must pick the same nodes as MeasureSize and GetCustomFont, or the text would be
        /// drawn in a font its measured size did not allow for.
        /// </summary>
        protected override bool HasCustomFont(TreeNodeAdv node)
        {
            return node.Tag is FlowVersionNode flowVersionNode && flowVersionNode.VersionIdentifier == ActiveVersion;
        }

        protected override Font GetCustomFont(TreeNodeAdv node)
        {
            if (node.Tag is FlowVersionNode flowVersionNode && flowVersionNode.VersionIdentifier == ActiveVersion)
            {
                return ActiveFont;
            }

            return base.Font;
        }

        protected override Size CalculateEditorSize(EditorContext context)
        {
            throw new NotSupportedException();
        }

        protected override void DoApplyChanges(TreeNodeAdv node, Control editor)
        {
            throw new NotSupportedException();
        }

        protected override Control CreateEditor(TreeNodeAdv node)
        {
            throw new NotSupportedException();
        }

        protected override void DisposeEditor(Control editor)
        {
            throw new NotSupportedException();
        }
    }
}
