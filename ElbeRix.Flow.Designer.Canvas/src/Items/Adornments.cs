using System.Drawing;
using System.Drawing.Drawing2D;
namespace ElbeRix.Flow.Designer.Canvas.Items
{
    public enum AdornmentLocation
    {
        Source,
        Target,
        Center
    }

    /// <summary>A shape drawn at one end (or the middle) of an arrow, such as the arrow head.</summary>
    public class ArrowItemAdornment
    {
        public ArrowItemAdornment(AdornmentLocation location)
        {
            Location = location;
        }
        public AdornmentLocation Location { get; }
        /// <summary>The shape, drawn with the arrow's end at (0,0) and the line running along the negative X axis.</summary>
        public GraphicsPath Outline { get; set; }
        public bool RotateWithLine { get; set; } = true;
        public bool FillOutline { get; set; } = true;
        /// <summary>Draws a wide translucent band under the whole arrow.</summary>
        public bool Highlight { get; set; }

        public virtual void Render(ArrowItem arrow, Graphics g, CanvasItem.RenderState state)
        {
            var points = arrow.GetRenderPoints();
            if (Outline == null || points.Length < 2)
            {
                return;
            }
            PointF at, from;
            switch (Location)
            {
                case AdornmentLocation.Source:
                    at = points[0];
                    from = points[1];
                    break;
                case AdornmentLocation.Target:
                    at = points[points.Length - 1];
                    from = points[points.Length - 2];
                    break;
                default:
                    var mid = points.Length / 2;
                    at = new PointF((points[mid - 1].X + points[mid].X) / 2, (points[mid - 1].Y + points[mid].Y) / 2);
                    from = points[mid - 1];
                    break;
            }
            var saved = g.Save();
            g.TranslateTransform(at.X, at.Y);
            if (RotateWithLine)
            {
                var angle = (float)(System.Math.Atan2(at.Y - from.Y, at.X - from.X) * 180 / System.Math.PI);
                g.RotateTransform(angle);
            }
            var color = arrow.GetLineColor(state);
            if (FillOutline)
            {
                using (var brush = new SolidBrush(color))
                {
                    g.FillPath(brush, Outline);
                }
            }
            using (var pen = new Pen(color, 1.5f))
            {
                g.DrawPath(pen, Outline);
            }
            g.Restore(saved);
        }

        /// <summary>The usual filled triangle at the target end.</summary>
        public static ArrowItemAdornment CreateArrowHead()
        {
            var path = new GraphicsPath();
            path.AddPolygon(new[] { new PointF(0, 0), new PointF(-10, -5), new PointF(-10, 5) });
            return new ArrowItemAdornment(AdornmentLocation.Target) { Outline = path };
        }
    }

    /// <summary>A small image drawn at a corner of a bounded item (breakpoint, error, transaction marks).</summary>
    public class BoundedItemAdornment
    {
        public BoundedItemAdornment(Image image, ContentAlignment alignment)
        {
            Image = image;
            Alignment = alignment;
        }
        public Image Image { get; set; }
        public ContentAlignment Alignment { get; set; }
        public string ToolTip { get; set; }

        public RectangleF GetBounds(BoundedItem item)
        {
            var r = item.Bounds;
            var w = Image?.Width ?? 16f;
            var h = Image?.Height ?? 16f;
            float x = r.X + (r.Width - w) / 2, y = r.Y + (r.Height - h) / 2;
            switch (Alignment)
            {
                case ContentAlignment.TopLeft: case ContentAlignment.MiddleLeft: case ContentAlignment.BottomLeft: x = r.X - w / 2; break;
                case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight: x = r.Right - w / 2; break;
            }
            switch (Alignment)
            {
                case ContentAlignment.TopLeft: case ContentAlignment.TopCenter: case ContentAlignment.TopRight: y = r.Y - h / 2; break;
                case ContentAlignment.BottomLeft: case ContentAlignment.BottomCenter: case ContentAlignment.BottomRight: y = r.Bottom - h / 2; break;
            }
            return new RectangleF(x, y, w, h);
        }

        public virtual void Render(BoundedItem item, Graphics g, CanvasItem.RenderState state)
        {
            if (Image != null)
            {
                g.DrawImage(Image, GetBounds(item));
            }
        }
    }
}
