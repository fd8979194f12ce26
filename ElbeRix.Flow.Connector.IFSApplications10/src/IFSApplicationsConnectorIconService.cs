/*
 * Loads connector icons from embedded SVG resources, renders them at the requested width, and
 * caches them by name and width in a static dictionary. Lookup and loading both run under a lock,
 * and any failure gives null.
 */
using System.Drawing;
using ElbeRix.Flow.ApiConnector;
using System.Reflection;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.IFSApplications10
{
    public class IFSApplicationsConnectorIconService : IconServiceBase
    {
        private readonly object imageCacheLock = "imageCacheLock";
        public override Image GetIcon(string imageName, int width)
        {
            try
            {
                lock (imageCacheLock)
                {
                    if (string.IsNullOrWhiteSpace(imageName))
                        return null;

                    // For example, the name "add" at width 16 gives the cache key "add_16".
                    var key = $"{imageName}_{width}";
                    if (ImageCache.ContainsKey(key))
                        return ImageCache[key];

                    var resourceName = "ElbeRix.Flow.Connector.IFSApplications.Icons." + imageName + ".svg";
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                    {
                        // If loading throws, the image is not cached, so the next call tries
                        // again.
                        var image = LoadImageFromSVG(stream, width);
                        ImageCache[key] = image;
                        return image;
                    }
                }
            }
            catch
            {
                // Any exception, including a failure to render the resource, gives a null icon.
                return null;
            }
        }

        private static readonly Dictionary<string, Image> ImageCache = new Dictionary<string, Image>();
    }
}
