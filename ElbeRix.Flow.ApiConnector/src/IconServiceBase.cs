using System.Drawing;
using System.IO;

namespace ElbeRix.Flow.Connector
{
    /// <summary>Gives the images of the icon names a connector puts on its API tree.</summary>
    public interface IIconService
    {
        /// <summary>The image for the name, or null when there is none.</summary>
        Image GetIcon(string imageName, int width = 16);
    }

    public abstract class IconServiceBase : IIconService
    {
        public abstract Image GetIcon(string imageName, int width = 16);

        /// <summary>Renders an SVG document to a square bitmap of the given width; null for a missing stream.</summary>
        protected Image LoadImageFromSVG(Stream stream, int width)
        {
            if (stream == null)
            {
                return null;
            }

            var document = Svg.SvgDocument.Open<Svg.SvgDocument>(stream);
            return document.Draw(width, width);
        }
    }
}
