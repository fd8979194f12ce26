/*
 * Draws short text that word-wraps, in a larger font for headers. The height comes from the
 * wrapped text plus a margin on each side.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    /// <summary>
    /// Renderer for short free text strings
    /// </summary>
    internal class TextItemRenderer : IInstructionRenderer
    {
        private readonly string _text;
        private readonly Font _font;

        public IEnumerable<string> WatchProperties
        {
            get { yield return "Text"; }
        }

        public TextItemRenderer(string text, bool isHeader)
        {
            _text = RendererTemplateStringHelper.PrepareForRendering(text);
            // Each renderer creates its own font: 12 pt for headers, 8.25 pt otherwise.
            _font = isHeader
                ? new Font("Segoe UI", 12f)
                : new Font("Segoe UI", 8.25f);
        }

        public int CalculateHeight(int width)
        {
            // Measures at the frame width minus both margins, capped at 2000 pixels high, then
            // adds both margins back.
            return 2 * VisualLayoutPaint.InstructionMarginSize + TextRenderer.MeasureText(_text, _font, new Size(width - VisualLayoutPaint.InstructionMarginSize * 2, 2000),
                       TextFormatFlags.WordBreak).Height;
        }

        public void Render(Graphics g, Rectangle frame)
        {
            // Shrinking by the same margin that CalculateHeight adds back keeps the drawn wrap
            // width equal to the measured one.
            frame.Inflate(-VisualLayoutPaint.InstructionMarginSize, -VisualLayoutPaint.InstructionMarginSize);
            TextRenderer.DrawText(g, _text, _font, frame,
                VisualLayoutPaint.LabelColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
    }
}
