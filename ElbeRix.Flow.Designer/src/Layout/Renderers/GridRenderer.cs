/*
 * Draws a data grid placeholder: an ellipsized prompt label, then a dotted grid of 20-pixel rows
 * and 40-pixel columns starting 32 pixels below the top. The height is fixed.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.StepConfiguration.User.DataGrid;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    /// <summary>
    /// Renderer for the data grid layout
    /// </summary>
    internal class GridRenderer : IInstructionRenderer
    {
        private static readonly Pen _linePen = new Pen(Color.FromArgb(56, Color.Black))
        {
            DashStyle = DashStyle.Dot
        };

        /// <summary>
        /// Kept raw, with expression masking done in Render. Falls back to the instruction's type
        /// name when the prompt's default text is empty.
        /// </summary>
        private readonly string _label;

        public IEnumerable<string> WatchProperties
        {
            get { yield return nameof(GridInstruction.Prompt); }
            
        }


        public GridRenderer(GridInstruction item, string lang)
        {
            _label = item.Prompt.GetDefaultText(lang).IfNullOrEmpty(item.GetTypeName());
        }

        public int CalculateHeight(int width)
        {
            return 120;
        }

        public void Render(Graphics g, Rectangle frame)
        {
            // Masking runs on every paint, not once at construction.
            var label = RendererTemplateStringHelper.PrepareForRendering(_label);

            // Render label
            var labelArea = new Rectangle(frame.Left + VisualLayoutPaint.InstructionMarginSize, frame.Top + VisualLayoutPaint.InstructionMarginSize, frame.Width - 2 * VisualLayoutPaint.InstructionMarginSize, frame.Height);
            TextRenderer.DrawText(g, label, VisualLayoutPaint.LabelFont, labelArea, VisualLayoutPaint.LabelColor,
                TextFormatFlags.EndEllipsis);

            // Render lines
            var y = 32 + frame.Top;
            // Row lines are drawn every 20 pixels while they are above the bottom. For Top 0 and
            // Height 120, they fall at 32, 52, 72, 92 and 112, and the loop exits with y = 132.
            while (y < frame.Bottom)
            {
                g.DrawLine(_linePen, frame.Left + VisualLayoutPaint.InstructionMarginSize, y, frame.Right - VisualLayoutPaint.InstructionMarginSize, y);
                y += 20;
            }
            // Steps back to the last drawn row, for example 112, so the vertical lines end on it.
            var lastLineY = y - 20;

            // Column lines are drawn every 40 pixels from the left margin. The last one is always
            // left of the right margin.
            for (int x = frame.Left + VisualLayoutPaint.InstructionMarginSize; x < frame.Right - VisualLayoutPaint.InstructionMarginSize; x += 40)
            {
                g.DrawLine(_linePen, x, 32 + frame.Top, x, lastLineY);
            }
            // Closes the grid with a line exactly at the right margin, since the column loop stops
            // short of it.
            g.DrawLine(_linePen, frame.Right - VisualLayoutPaint.InstructionMarginSize, 32 + frame.Top, frame.Right - VisualLayoutPaint.InstructionMarginSize, lastLineY);
        }
    }
}
