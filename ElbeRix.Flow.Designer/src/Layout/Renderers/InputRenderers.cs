/*
 * Draws previews of user-step inputs in the layout editor: a check box, a button and a two-option
 * choice. Each is an IInstructionRenderer with a fixed height that ignores the width, plus a list
 * of the instruction properties its text comes from. Each renderer takes its text once, in its
 * constructor, so a changed instruction needs a new renderer before the change shows. Render
 * insets its drawing by VisualLayoutPaint.InstructionMarginSize and draws text with EndEllipsis,
 * so long text is cut off rather than overflowing. Two small extension classes follow: rectangle
 * and opacity helpers for rendering, and a save-dialog shortcut.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Extensions;
using ElbeRix.Flow.Designer.StepConfiguration.User;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    /// <summary>A check box with its prompt.</summary>
    internal class CheckBoxRenderer : IInstructionRenderer
    {
        private readonly string label;

        public CheckBoxRenderer(string prompt)
        {
            label = prompt.PrepareForRendering().IfNullOrEmpty("Check box");
        }

        /// <summary>
        /// Fixed at 32 pixels whatever the width, so a long prompt is cut by the ellipsis in Render
        /// instead of wrapping.
        /// </summary>
        public int CalculateHeight(int width) => 32;

        public IEnumerable<string> WatchProperties
        {
            get { yield return nameof(CheckboxInstruction.Prompt); }
        }

        public void Render(Graphics g, Rectangle frame)
        {
            // A 14-pixel square at the left margin, centred vertically. In a frame with Top 100
            // and Height 32, it starts at y = 100 + (32 - 14) / 2 = 109.
            var box = new Rectangle(frame.Left + VisualLayoutPaint.InstructionMarginSize, frame.Top + (frame.Height - 14) / 2, 14, 14);
            g.DrawRectangle(Pens.DimGray, box);
            // The text starts 6 pixels right of the box and is frame.Width - 24 pixels wide, so it
            // ends at the frame's right edge; a 200-pixel frame gives 176 pixels of text.
            TextRenderer.DrawText(g, label, VisualLayoutPaint.TextFont, new Rectangle(box.Right + 6, frame.Top, frame.Width - box.Width - 10, frame.Height), Color.Black,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>A button with its text.</summary>
    internal class ButtonRenderer : IInstructionRenderer
    {
        private readonly string text;

        public ButtonRenderer(ButtonInstruction instruction, string defaultLanguageCode)
        {
            // When the instruction has no Text, the null-conditional passes null on to
            // PrepareForRendering instead of calling GetDefaultText.
            text = (instruction.Text?.GetDefaultText(defaultLanguageCode)).PrepareForRendering().IfNullOrEmpty("Button");
        }

        public int CalculateHeight(int width) => 40;

        public IEnumerable<string> WatchProperties
        {
            get { yield return nameof(ButtonInstruction.Text); }
        }

        public void Render(Graphics g, Rectangle frame)
        {
            // Negative inflation shrinks each side by the margin: a 200 by 40 frame becomes a 192
            // by 32 button.
            var button = Rectangle.Inflate(frame, -VisualLayoutPaint.InstructionMarginSize, -VisualLayoutPaint.InstructionMarginSize);
            g.FillRectangle(Brushes.Gainsboro, button);
            g.DrawRectangle(Pens.DimGray, button);
            TextRenderer.DrawText(g, text, VisualLayoutPaint.TextFont, button, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }

    /// <summary>The two options of a binary choice, side by side.</summary>
    internal class BinaryOptionInputRenderer : IInstructionRenderer
    {
        private readonly string option1;
        private readonly string option2;

        public BinaryOptionInputRenderer(BinaryOptionInstruction instruction, string defaultLanguageCode)
        {
            option1 = (instruction.Option1Text?.GetDefaultText(defaultLanguageCode)).PrepareForRendering().IfNullOrEmpty("Yes");
            option2 = (instruction.Option2Text?.GetDefaultText(defaultLanguageCode)).PrepareForRendering().IfNullOrEmpty("No");
        }

        public int CalculateHeight(int width) => 40;

        public IEnumerable<string> WatchProperties
        {
            get
            {
                yield return nameof(BinaryOptionInstruction.Option1Text);
                yield return nameof(BinaryOptionInstruction.Option2Text);
            }
        }

        public void Render(Graphics g, Rectangle frame)
        {
            var inner = Rectangle.Inflate(frame, -VisualLayoutPaint.InstructionMarginSize, -VisualLayoutPaint.InstructionMarginSize);
            // Each option box is half the inner width less 2 pixels. For an inner width of 192,
            // the boxes are 94 wide at Left and Left + 96, with a 2-pixel gap between them. The
            // right edge falls 2 pixels short of the inner width, or 3 pixels for an odd width.
            var half = inner.Width / 2;
            foreach (var (text, left) in new[] { (option1, inner.Left), (option2, inner.Left + half) })
            {
                var box = new Rectangle(left, inner.Top, half - 2, inner.Height);
                g.DrawRectangle(Pens.DimGray, box);
                TextRenderer.DrawText(g, text, VisualLayoutPaint.TextFont, box, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }
}

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    /// <summary>
    /// For example, MoveOrigin on (10, 10, 100, 50) by (5, 5) gives (15, 15, 95, 45), so the right
    /// and bottom edges stay at 110 and 60.
    /// </summary>
    internal static class RenderingExtensions
    {
        /// <summary>The rectangle with its top left corner moved in by (dx, dy); the bottom right corner stays.</summary>
        public static Rectangle MoveOrigin(this Rectangle rectangle, int dx, int dy)
            => new Rectangle(rectangle.X + dx, rectangle.Y + dy, rectangle.Width - dx, rectangle.Height - dy);

        /// <summary>A copy of the image drawn with the given opacity (0 transparent, 1 opaque).</summary>
        public static Image SetOpacity(this Image image, float opacity)
        {
            // The new bitmap starts fully transparent, so any pixels the drawing leaves untouched
            // stay clear.
            var result = new Bitmap(image.Width, image.Height);
            using (var graphics = Graphics.FromImage(result))
            using (var attributes = new System.Drawing.Imaging.ImageAttributes())
            {
                // A new ColorMatrix is the identity, and Matrix33 scales alpha. An opacity of 0.5
                // halves every pixel's alpha and leaves the colours unchanged.
                attributes.SetColorMatrix(new System.Drawing.Imaging.ColorMatrix { Matrix33 = opacity });
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }

            // The source image is left as it was; the caller owns and disposes the returned
            // bitmap.
            return result;
        }
    }
}

namespace ElbeRix.Flow.Designer.Helpers
{
    public static class SaveFileDialogExtensions
    {
        /// <summary>
        /// Forwards the arguments unchanged to ExportImportHelper.SetupSaveFileDialog, so it can be
        /// called on the dialog itself.
        /// </summary>
        public static void SetupSaveFileDialog(this System.Windows.Forms.SaveFileDialog dialog, string name, string filter, string extension, string title)
            => ExportImportHelper.SetupSaveFileDialog(dialog, name, filter, extension, title);
    }
}
