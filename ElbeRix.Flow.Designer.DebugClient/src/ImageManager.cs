/*
 * Loads images embedded in the assembly and produces resized bitmaps from them. Raster resources
 * are found by folder and file name, and vector resources are found by name in the Resources.svg
 * folder. GetImageBySize renders an SVG into a square bitmap of the requested width, centring the
 * drawing and caching the result per name and width. The other helpers derive fixed sets of sizes
 * from an existing image or icon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Svg;
using Svg.Transforms;

namespace ElbeRix.Flow.Designer.DebugClient
{
    public static class ImageManager
    {
        private const string RESOURCE_FOLDER = "Resources.svg";

        /// <summary>
        /// Stretches the whole source to width by height, so a different aspect ratio distorts it.
        /// The source's resolution is copied so the result reports the same DPI.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            var destinationImage = new Bitmap(width, height);
            destinationImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphic = Graphics.FromImage(destinationImage))
            {
                graphic.CompositingQuality = CompositingQuality.HighQuality;
                graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphic.SmoothingMode = SmoothingMode.HighQuality;
                graphic.DrawImage(image, 0, 0, destinationImage.Width, destinationImage.Height);
            }

            return destinationImage;
        }

        public static Image GetImage(string folder, string fileName)
        {
            var filePath =
                $"ElbeRix.Flow.Designer.DebugClient.{folder}.{fileName}";

            // The resource name is the namespace followed by the folder and file name, e.g. folder
            // Resources and file a.png give ElbeRix.Flow.Designer.DebugClient.Resources.a.png.
            var stream = typeof(UI.Controls.DebuggerControl).Assembly.GetManifestResourceStream(
                filePath);
            // GetManifestResourceStream returns null for an unknown name. That case is turned into
            // an exception that names the resource it looked for.
            if (stream == null)
            {
                throw new Exception(string.Format(
                    "Unable to load embedded resource '{0}'. The resource is missing.", filePath));
            }
            
            
            return new Bitmap(stream);
        }

        public static SvgDocument GetVectorImage(string imageName)
        {
            var filePath =
                $"ElbeRix.Flow.Designer.DebugClient.Resources.svg.{imageName}.svg";

            return SvgDocument.Open<SvgDocument>(typeof(UI.Controls.DebuggerControl).Assembly.GetManifestResourceStream(
                filePath));
        }

        public static IEnumerable<Image> GenerateAllSizes(Image image)
        {
            // Each size scales the whole image to a square; for example, a 100x50 image becomes
            // 16x16, then 32x32, and so on.
            foreach (var nativeSize in new[] {16, 32, 40, 48, 64, 80})
            {
                yield return new Bitmap(image, new Size(nativeSize, nativeSize));
            }
        }

        /// <summary>
        /// Sizes 16, 32 and 48 are requested from the icon directly, while 64 and 80 are scaled
        /// down from a 256-pixel rendering, giving five bitmaps in all.
        /// </summary>
        public static IEnumerable<Image> GetAllImages(Icon icon)
        {
            foreach (var size in new[] {16, 32, 48})
            {
                yield return new Icon(icon, new Size(size, size)).ToBitmap();
            }

            // The 256-pixel bitmap is disposed when enumeration leaves this block after the second
            // yield, or when the enumerator is disposed early.
            using (var hugeImage = new Icon(icon, new Size(256, 256)).ToBitmap())
            {
                yield return new Bitmap(hugeImage, new Size(64, 64));
                yield return new Bitmap(hugeImage, new Size(80, 80));
            }
        }

        /// <summary>
        /// Keyed by image name and width, for example "logo_32"; nothing here removes entries.
        /// </summary>
        private static Dictionary<string, Image> _imageCache = new Dictionary<string, Image>();
        public static Image GetImageBySize(string imageName, int width)
        {
            var cacheKey = $"{imageName}_{width}";

            if (_imageCache.ContainsKey(cacheKey))
            {
                return _imageCache[cacheKey];
            }
            
            var filePath =
                $"ElbeRix.Flow.Designer.DebugClient.Resources.svg.{imageName}.svg";


            var doc = SvgDocument.Open<SvgDocument>(typeof(UI.Controls.DebuggerControl).Assembly.GetManifestResourceStream(
                    filePath));
            

            // For example, an SVG 20 wide and 10 high gives maxSize 20 and diff -10. The view box
            // becomes 20x20 and every child is shifted down by 5, centring it vertically; a taller
            // image is shifted right instead.
            var maxSize = Math.Max((float)doc.Width, (float)doc.Height);
            var diff = (float)doc.Height - (float)doc.Width;
            doc.ViewBox = new SvgViewBox(0, 0, maxSize, maxSize);
            // Width and height are both set to the requested pixel width, so the output is always
            // square and the square view box scales evenly into it.
            doc.Height = new SvgUnit(SvgUnitType.Pixel, width);
            doc.Width = new SvgUnit(SvgUnitType.Pixel, width);

            foreach (var child in doc.Children)
            {
                // Children without a transform collection get one, so the centring translation can
                // be appended after any existing transforms.
                if (child.Transforms == null)
                {
                    child.Transforms = new SvgTransformCollection();
                }
                child.Transforms.Add(diff > 0
                    ? new SvgTranslate(diff / 2f, 0)
                    : new SvgTranslate(0, -diff / 2f));
            }

            // Rendering happens before the lock, and only the cache write is done inside it.
            var image = doc.Draw();
            lock (_imageCache)
            {
                _imageCache[cacheKey] = image;
            }

            return image;
        }
    }
}
