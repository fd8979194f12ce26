/*
 * Draws a text-input placeholder: an ellipsized label and, below it, a shaded 22-pixel box at a
 * fixed offset within a fixed 56-pixel height.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    internal class TextBoxRenderer : IInstructionRenderer
    {
        private readonly string _label;
        /// <summary>
        /// Each renderer creates its own brush and pen, unlike the static pens of the other
        /// renderers. The fill alpha is 18 and the border alpha is (int)(0.35f * 255) = 89.
        /// </summary>
        private readonly Brush _boxFillBrush = new SolidBrush(Color.FromArgb(18, Color.Black));
        private readonly Pen _borderPen = new Pen(Color.FromArgb((int)(0.35f * 255), Color.Black));

        public TextBoxRenderer(IInstructionWithPrompt instruction, string defaultLanguageCode)
        {
            // Masks expressions once, then falls back to "Label" if the result is empty.
            _label = instruction.Prompt.GetDefaultText(defaultLanguageCode).PrepareForRendering().IfNullOrEmpty("Label");
        }

        /// <summary>
        /// Fixed height. The box runs from 26 to 48, leaving 8 pixels below it.
        /// </summary>
        public int CalculateHeight(int width)
        {
            return 56;
        }

        public IEnumerable<string> WatchProperties
        {
            get { yield return nameof(TextInputInstruction.Prompt); }
        }

        public void Render(Graphics g, Rectangle frame)
        {
            // Render label
            TextRenderer.DrawText(g, _label, VisualLayoutPaint.LabelFont, frame.MoveOrigin(VisualLayoutPaint.InstructionMarginSize, VisualLayoutPaint.InstructionMarginSize), VisualLayoutPaint.LabelColor,
                TextFormatFlags.EndEllipsis);

            // Render box
            var rect = new Rectangle(frame.Left + VisualLayoutPaint.InstructionMarginSize, frame.Top + 26, frame.Width - 2 * VisualLayoutPaint.InstructionMarginSize, 22);
            // The border is drawn after the fill, so it stays visible over the shaded box.
            g.FillRectangle(_boxFillBrush, rect);
            g.DrawRectangle(_borderPen, rect);
        }
    }
}
