/*
 * Loads connector icons from PNG resources embedded in this assembly and caches them by name and
 * requested width. A blank name, a missing resource or an unreadable image returns null rather
 * than an exception.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ElbeRix.Flow.Connector.BarTender
{
    public class BarTenderConnectorIconService : IconServiceBase
    {
        private readonly object imageCacheLock = "imageCacheLock";
        private static readonly Dictionary<string, Image> ImageCache = new Dictionary<string, Image>();
        public override Image GetIcon(string imageName, int width)
        {
            try
            {
                lock (imageCacheLock)
                {
                    if (string.IsNullOrWhiteSpace(imageName))
                    {
                        return null;
                    }
                    // Width only separates cache entries. For example, "printer" at 32 becomes
                    // "printer_32", and the same PNG is loaded unscaled for every width.
                    string imageKey = string.Format("{0}_{1}", imageName, width);
                    if (ImageCache.ContainsKey(imageKey))
                    {
                        return ImageCache[imageKey];
                    }
                    string iconResourceName = $"ElbeRix.Flow.Connector.BarTender.Icons.{imageName}.png";
                    using (System.IO.Stream icon = System.Reflection.Assembly.GetExecutingAssembly()
                            .GetManifestResourceStream(iconResourceName)
                    )
                    {
                        Image img;
                        using (Image loaded = Image.FromStream(icon))
                        {
                            // Copying into a new Bitmap lets the cached image outlive the resource
                            // stream and the loaded image, both of which are disposed here. GDI+
                            // images read from a stream need that stream to stay open.
                            img = new Bitmap(loaded);
                        }
                        ImageCache[imageKey] = img;
                        return img;
                    }
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
