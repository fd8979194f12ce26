using System.Drawing;
namespace ElbeRix.Flow.Designer.Canvas.Extensions
{
    public static class GeometryExtensions
    {
        public static PointF BottomCenterPoint(this RectangleF rect) => new PointF(rect.X + rect.Width / 2, rect.Bottom);
        public static Point ToPoint(this PointF point) => Point.Round(point);
    }
}
