using System.Drawing;
using System.IO;
using Svg;

namespace ElbeRix.Framework.Svg.Extensions
{
    public static class SvgByteArrayExtensions
    {
        /// <summary>
        /// Renders SVG bytes into a square bitmap of the given size.
        /// </summary>
        public static Bitmap SvgBytesAsBitmap(this byte[] svg, int size)
        {
            using (var stream = new MemoryStream(svg))
                return SvgDocument.Open<SvgDocument>(stream).Draw(size, size);
        }
    }
}
