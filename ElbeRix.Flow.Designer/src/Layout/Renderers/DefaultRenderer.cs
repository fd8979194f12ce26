/*
 * Draws a placeholder for an instruction inside a dotted border, with an optional faded icon and a
 * one-line ellipsized label. Big mode stacks the icon over the label, and small mode puts the
 * label right of the icon. The instruction constructor derives the label from the prompt and
 * reports Prompt as the property to watch for redraws.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    /// <summary>
    /// Generic renderer for the label+icon layout
    /// </summary>
    internal class DefaultRenderer : IInstructionRenderer
    {
        /// <summary>
        /// Yields "Prompt" when built from an instruction. Built from plain text it yields nothing.
        /// </summary>
        public IEnumerable<string> WatchProperties
        {
            get
            {
                if (_watchPropertyOrNull == null)
                    yield break;
                yield return _watchPropertyOrNull;
            }
        }

        /// <summary>
        /// The alpha is (int)(0.1422f * 255) = 36, giving a faint black.
        /// </summary>
        private static readonly Pen BorderPen = new Pen(Color.FromArgb((int)(0.1422f * 255), Color.Black))
        {
            DashStyle = DashStyle.Dot
        };

        private readonly string _text;
        private readonly string _watchPropertyOrNull;
        private readonly bool _big;
        private readonly Image _icon;

        /// <summary>
        /// Label fallback: the prompt's default text with expressions masked, or else the
        /// instruction type name when that is empty. The chained constructor runs first.
        /// </summary>
        public DefaultRenderer(IInstructionWithPrompt instruction, string languageCode, Image icon, bool big)
            : this(
                RendererTemplateStringHelper.PrepareForRendering(instruction.Prompt.GetDefaultText(languageCode))
                    .IfNullOrEmpty(InstructionBase.GetInstructionTypeName(instruction.GetType())), icon, big)
        {
            // Set after the chained constructor, because that constructor leaves this field null.
            _watchPropertyOrNull = nameof(instruction.Prompt);
        }

        /// <summary>
        /// The icon and big arguments are optional, so a bare text call gives a small renderer with
        /// no icon.
        /// </summary>
        public DefaultRenderer(string text, Image icon = null, bool big=false)
        {
            _text = text;
            // A null icon stays null, which skips all icon drawing in Render.
            _icon = icon?.SetOpacity(0.3f);
            _big = big;
        }

        /// <summary>
        /// Fixed heights: 120 big, 56 small. The width is ignored.
        /// </summary>
        public int CalculateHeight(int width)
        {
            return _big ? 120 : 56;
        }

        public void Render(Graphics g, Rectangle frame)
        {
            // Shrinks the frame by the shared margin on every side before anything is drawn.
            frame.Inflate(-VisualLayoutPaint.InstructionMarginSize, -VisualLayoutPaint.InstructionMarginSize);

            g.DrawRectangle(BorderPen, frame);

            if (_big)
            {
                // Label below icon
                var labelFontHeight = VisualLayoutPaint.LabelFont.Height;
                // Centers the label line vertically. For example, with Top 0, Height 100 and font
                // height 16, y = 50 - 8 = 42.
                var y = frame.Top + frame.Height/2 - labelFontHeight/2;

                if (_icon != null)
                {
                    g.DrawImage(_icon, frame.Left + frame.Width / 2 - _icon.Width / 2, frame.Top + frame.Height / 2 - _icon.Height / 2 - labelFontHeight / 2);
                    // Pushes the label below the icon. With a 32-pixel icon, the icon is drawn at
                    // y = 50 - 16 - 8 = 26 and ends at 58, and the label moves to 42 + 16 + 6 =
                    // 64.
                    y += _icon.Height/2 + 6;
                }

                var rect = new Rectangle(frame.Left, y, frame.Width, labelFontHeight);
                TextRenderer.DrawText(g, _text, VisualLayoutPaint.LabelFont, rect, VisualLayoutPaint.LabelColor,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            else
            {
                // Label right of icon
                var x = frame.Left + 8;
                if (_icon != null)
                {
                    g.DrawImage(_icon, frame.Left + 8, frame.Top + frame.Height / 2 - _icon.Height / 2);
                    // Text starts 8 + icon width + 6 + 8 from the left. With a 24-pixel icon that
                    // is Left + 46.
                    x += _icon.Width + 6 + 8;
                }
                // The width shrinks by the same offset, so the text never runs past the right edge
                // of the frame.
                var rect = new Rectangle(x, frame.Top, frame.Width - (x - frame.Left), frame.Height);
                TextRenderer.DrawText(g, _text, VisualLayoutPaint.LabelFont, rect, VisualLayoutPaint.LabelColor,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
            }
        }

    }
}
