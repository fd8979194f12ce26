using System.Drawing;
namespace ElbeRix.Flow.Designer.Canvas.Items
{
    /// <summary>The caption under a step (or a free annotation text when it has no parent).</summary>
    public class TextLabelItem : BoundedItem, IEditableText
    {
        /// <summary>Default largest size of a label; the canvas can override it.</summary>
        public static SizeF MaximumSize = new SizeF(140, 60);
        private string _text = string.Empty;
        private BoundedItem _parentItem;

        public string Text
        {
            get => _text;
            set
            {
                if (Set(ref _text, value ?? string.Empty))
                {
                    UpdateLayout();
                }
            }
        }

        public BoundedItem ParentItem
        {
            get => _parentItem;
            set => Set(ref _parentItem, value);
        }

        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8.25f);

        /// <summary>Sizes the label to its text and puts it under its parent.</summary>
        public void UpdateLayout()
        {
            var max = ObjectCanvas.MaxTextLabelSize;
            if (max.Height <= 0)
            {
                max.Height = float.MaxValue;
            }
            using (var bmp = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bmp))
            {
                var size = g.MeasureString(string.IsNullOrEmpty(Text) ? " " : Text, Font, (int)max.Width);
                Size = new SizeF(System.Math.Min(max.Width, size.Width + 4), System.Math.Min(max.Height, size.Height + 2));
            }
            if (ParentItem != null)
            {
                Center = new PointF(ParentItem.Center.X, ParentItem.Bounds.Bottom + 2 + Size.Height / 2);
            }
        }

        public override void Render(Graphics g, RenderState state)
        {
            var r = Bounds;
            if (state == RenderState.Selected || state == RenderState.Hover)
            {
                using (var pen = new Pen(Color.LightSteelBlue))
                {
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
                }
            }
            using (var format = new StringFormat { Alignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisWord })
            using (var brush = new SolidBrush(Disabled ? Color.Gray : (Color.IsEmpty ? Color.Black : Color)))
            {
                g.DrawString(Text, Font, brush, r, format);
            }
        }
    }

    /// <summary>An item whose text the canvas can edit in place.</summary>
    public interface IEditableText
    {
        string Text { get; set; }
    }

    /// <summary>Something shown on an arrow that the user can double-click (a route name, a lane switch).</summary>
    public abstract class ArrowAttachment
    {
        protected ArrowAttachment(ArrowItem arrow)
        {
            Arrow = arrow;
        }
        public ArrowItem Arrow { get; }
        public abstract RectangleF Bounds { get; }
        public abstract void Render(Graphics g);
    }
}
