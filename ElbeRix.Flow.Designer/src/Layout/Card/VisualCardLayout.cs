/*
 * Holds only rectangles. Item and drop-zone entries each carry immutable pixel bounds set at
 * construction, and the card layout type has no state yet.
 */
using System.Drawing;

namespace ElbeRix.Flow.Designer.Layout.Card
{
    internal class VisualCardLayout
    {
        public VisualCardLayout()
        {

        }
    }

    /// <summary>
    /// Bounds is read-only and can only be set in the constructor.
    /// </summary>
    internal class VisualItem
    {
        public VisualItem(Rectangle bounds)
        {
            Bounds = bounds;
        }

        public Rectangle Bounds { get; }
    }

    internal class VisualDropZone
    {
        public VisualDropZone(Rectangle bounds)
        {
            Bounds = bounds;
        }

        public Rectangle Bounds { get; }
    }
}
