/*
 * Provides an image at several pixel widths, with a base width that stands for scale 1. Built from
 * a name, every lookup goes to ImageManager by name and width. Built from a list of images, the
 * instance keeps its own cache. A missing width is scaled from the widest source image, added to
 * the cache and returned from then on. Size, Width and Height always describe the base-width
 * image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace ElbeRix.Flow.Designer
{
    public class MultiScaleImage
    {
        private readonly List<Image> _images;
        private readonly int _baseImageSize;
        private readonly Image _largestImage;

        public MultiScaleImage(string imageName, int baseImageSize)
        {
            Name = imageName;
            _baseImageSize = baseImageSize;
            BaseSizeImage = GetImageWithSpecifiedSize(baseImageSize);
        }

        public MultiScaleImage(IEnumerable<Image> images, int baseImageSize)
        {
            _images = new List<Image>(images);
            _baseImageSize = baseImageSize;

            // Scaling is needed only when no supplied image is exactly the base width.
            var needsScaling = _images.FirstOrDefault(i => i.Size.Width == _baseImageSize) == null;
            // Single throws if the list is empty or if two images share the largest width. This
            // image is the source for every scaled copy.
            _largestImage = _images.Single(img => img.Width == _images.Max(i => i.Width));

            if (needsScaling)
            {
                var scaledImage = Scale(_largestImage, baseImageSize);
                _images.Add(scaledImage);
            }

            BaseSizeImage = _images.First(i => i.Size.Width == _baseImageSize);
        }

        public Size Size => BaseSizeImage.Size;
        public int Width => Size.Width;
        public int Height => Size.Height;

        public Image BaseSizeImage { get; }
        public string Name { get; }

        private static Image Scale(Image source, int width)
        {
            // Keeps the aspect ratio. For example, a 64x48 source scaled to width 32 gives 64 / 32
            // = 2, then 48 / 2 = 24, so the result is 32x24.
            return Scale(source, width, (int)(source.Height / (source.Width / (float)width)));
        }

        private static Image Scale(Image source, int width, int height)
        {
            var destImage = new Bitmap(width, height);

            using (var graphics = Graphics.FromImage(destImage))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

                graphics.DrawImage(source, 0, 0, destImage.Width, destImage.Height);
            }

            return destImage;
        }

        public Image GetImageWithSpecifiedSize(int width) => ImageManager.GetImageBySize(Name, width);

        public Image GetImage(float scaleFactor)
        {
            // The list is null only when the name constructor was used, and then ImageManager
            // supplies every size.
            if (_images == null)
            {
                return ImageManager.GetImageBySize(Name, (int)(_baseImageSize * scaleFactor));
            }
            // The wanted width is truncated. For example, a base of 16 at scale 1.5 gives 24, and
            // at 1.3 gives 20.
            var wantedSize = (int)(scaleFactor * _baseImageSize);
            
            var image = _images.FirstOrDefault(i => i.Size.Width == wantedSize);
            if (image == null)
            {
                image = Scale(_largestImage, (int)(_baseImageSize * scaleFactor));
                // The scaled copy is cached, so later calls for the same width return this same
                // instance.
                _images.Add(image);
            }

            return image;
        }

        public Image GetImage() => GetImage(1);
    }
}
