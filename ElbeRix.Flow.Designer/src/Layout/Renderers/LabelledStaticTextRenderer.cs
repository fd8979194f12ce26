/*
 * Draws a prompt line with word-wrapped text below it. The height is measured from the wrapped
 * text, and rendering uses the same 26-pixel offset and side margins.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    /// <summary>
    /// Renders a label + free text as rows.
    /// </summary>
    internal class LabelledStaticTextRenderer : IInstructionRenderer
    {
        private readonly string _prompt;
        private readonly string _text;

        /// <summary>
        /// Both strings are masked once here. Empty inputs show as "Label" and "Text".
        /// </summary>
        public LabelledStaticTextRenderer(string prompt, string text)
        {
            _prompt = RendererTemplateStringHelper.PrepareForRendering(prompt.IfNullOrEmpty("Label"));
            _text = RendererTemplateStringHelper.PrepareForRendering(text.IfNullOrEmpty("Text"));
        }

        /// <summary>
        /// Literal property names, not taken through nameof.
        /// </summary>
        public IEnumerable<string> WatchProperties
        {
            get
            {
                yield return "Label";
                yield return "Text";
            }
        }

        public int CalculateHeight(int width)
        {
            // Wraps to the frame width minus both margins, with an effectively unbounded height of
            // 100000.
            var textArea = TextRenderer.MeasureText(_text, VisualLayoutPaint.TextFont, new Size(width - 2 * VisualLayoutPaint.InstructionMarginSize, 100000), TextFormatFlags.WordBreak);
            // 26 pixels for the prompt row, plus the wrapped text, plus one bottom margin. For a
            // margin of 4 and 45 pixels of text, that gives 75.
            return 26 + textArea.Height + VisualLayoutPaint.InstructionMarginSize;
        }

        public void Render(Graphics g, Rectangle frame)
        {
            // Render prompt
            TextRenderer.DrawText(g, _prompt, VisualLayoutPaint.LabelFont, frame.MoveOrigin(VisualLayoutPaint.InstructionMarginSize, VisualLayoutPaint.InstructionMarginSize), VisualLayoutPaint.LabelColor,
                TextFormatFlags.EndEllipsis);

            // Render box
            var textWindow = new Rectangle(frame.Left + VisualLayoutPaint.InstructionMarginSize, frame.Top + 26, frame.Width - 2 * VisualLayoutPaint.InstructionMarginSize, frame.Height - 26);

            // The window starts 26 below the top, matching the offset in CalculateHeight, so
            // measured and drawn text agree.
            TextRenderer.DrawText(g, _text, VisualLayoutPaint.TextFont, textWindow, VisualLayoutPaint.LabelColor,
                TextFormatFlags.WordBreak);
        }
    }
}
