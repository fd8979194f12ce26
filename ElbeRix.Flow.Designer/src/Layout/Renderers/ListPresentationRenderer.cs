/*
 * Draws a list placeholder: an ellipsized prompt label over dotted horizontal lines spaced 20
 * pixels apart, starting 32 below the top, inside a fixed 120-pixel height.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    /// <summary>
    /// Renderer for the list presentation layout
    /// </summary>
    internal class ListPresentationRenderer : IInstructionRenderer
    {
        /// <summary>
        /// The alpha is (int)(0.22f * 255) = 56.
        /// </summary>
        private static readonly Pen _linePen = new Pen(Color.FromArgb((int)(0.22f * 255), Color.Black))
        {
            DashStyle = DashStyle.Dot
        };

        private readonly string _label;

        public IEnumerable<string> WatchProperties
        {
            get { yield return nameof(ListPresentationInstruction.Prompt); }
            
        }


        public ListPresentationRenderer(ListPresentationInstruction item, string lang)
        {
            // Uses the type name when the prompt's default text is empty. Expression masking waits
            // until Render.
            _label = item.Prompt.GetDefaultText(lang).IfNullOrEmpty(item.GetTypeName());
        }

        public int CalculateHeight(int width)
        {
            return 120;
        }

        public void Render(Graphics g, Rectangle frame)
        {
            // Masks expressions on every paint.
            var label = RendererTemplateStringHelper.PrepareForRendering(_label);

            // Render label
            var labelArea = new Rectangle(frame.Left + VisualLayoutPaint.InstructionMarginSize, frame.Top + VisualLayoutPaint.InstructionMarginSize, frame.Width - 2 * VisualLayoutPaint.InstructionMarginSize, frame.Height);
            TextRenderer.DrawText(g, label, VisualLayoutPaint.LabelFont, labelArea, VisualLayoutPaint.LabelColor,
                TextFormatFlags.EndEllipsis);

            // Render lines
            var y = 32 + frame.Top;
            // Lines are drawn while they stay above the bottom. For Height 120 they fall at Top +
            // 32, 52, 72, 92 and 112, and each ends two margins short of the right edge.
            while (y < frame.Bottom)
            {
                g.DrawLine(_linePen, frame.Left + VisualLayoutPaint.InstructionMarginSize, y, frame.Right - 2 * VisualLayoutPaint.InstructionMarginSize, y);
                y += 20;
            }
        }
    }
}
