using System;
using System.Collections.Generic;
using System.Drawing;
using Svg;

namespace ElbeRix.Flow.Designer
{
    /// <summary>
    /// The Studio's embedded images, by folder and file name or (SVG icons) by name and size. The
    /// original images are not part of the code base: a name without an embedded image gives the
    /// blank placeholder.
    /// </summary>
    public static class ImageManager
    {
        private static readonly Dictionary<string, Image> imageCache = new Dictionary<string, Image>();

        /// <summary>The image "ElbeRix.Flow.Designer.{folder}.{fileName}" embedded in this assembly.</summary>
        public static Image GetImage(string folder, string fileName)
        {
            using (var stream = typeof(ImageManager).Assembly.GetManifestResourceStream($"ElbeRix.Flow.Designer.{folder}.{fileName}")
                ?? typeof(ImageManager).Assembly.GetManifestResourceStream("ElbeRix.Flow.Designer.Resources.blank.png"))
            {
                return new Bitmap(stream);
            }
        }

        /// <summary>
        /// The SVG icon "Resources.svg.{imageName}.svg" drawn as a square of the given width. The
        /// images are cached by name and width and shared: callers must not dispose them.
        /// </summary>
        public static Image GetImageBySize(string imageName, int width)
        {
            var cacheKey = $"{imageName}_{width}";
            lock (imageCache)
            {
                if (imageCache.TryGetValue(cacheKey, out var cached))
                    return cached;
            }

            Image image;
            using (var stream = typeof(ImageManager).Assembly.GetManifestResourceStream($"ElbeRix.Flow.Designer.Resources.svg.{imageName}.svg"))
            {
                if (stream == null)
                {
                    image = new Bitmap(Math.Max(1, width), Math.Max(1, width));
                }
                else
                {
                    var doc = SvgDocument.Open<SvgDocument>(stream);
                    var maxSize = Math.Max((float)doc.Width, (float)doc.Height);
                    doc.ViewBox = new SvgViewBox(0, 0, maxSize, maxSize);
                    doc.Height = new SvgUnit(SvgUnitType.Pixel, width);
                    doc.Width = new SvgUnit(SvgUnitType.Pixel, width);
                    image = doc.Draw();
                }
            }

            lock (imageCache)
            {
                imageCache[cacheKey] = image;
            }
            return image;
        }
    }
}
