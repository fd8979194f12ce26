using System.Collections.Generic;
using System.Drawing;

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    interface IInstructionRenderer
    {
        /// <summary>
        /// Called to draw the renderer inside the frame.
        /// </summary>
        void Render(Graphics g, Rectangle frame);

        /// <summary>
        /// How many pixels will the renderer require when rendering at given width.
        /// </summary>
        int CalculateHeight(int width);

        /// <summary>
        /// Returns a list of dependent properties.
        /// </summary>
        IEnumerable<string> WatchProperties { get; }
    }
}
