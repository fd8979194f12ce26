/*
 * Loads connector icons from SVG files embedded in this assembly. The rendered images are cached
 * in a static dictionary keyed by name and width, so each pair is loaded once.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;

namespace ElbeRix.Flow.Connector.Flow
{
    public class FlowConnectorIconService : IconServiceBase
	{
		private readonly object imageCacheLock = "imageCacheLock";

        private static readonly Dictionary<string, Image> ImageCache = new Dictionary<string, Image>();

		public override Image GetIcon(string imageName, int width)
		{
			try
			{
                lock (imageCacheLock)
                {
                    // Empty or whitespace names return null before the cache is checked.
                    if (string.IsNullOrWhiteSpace(imageName))
                    {
                        return null;
                    }

                    // For the name flow and width 32 the key is flow_32, and the resource read is
                    // ElbeRix.Flow.Connector.Flow.Icons.flow.svg. Each width of one icon is cached
                    // separately.
                    var cacheKey = $"{imageName}_{width}";
                    if(ImageCache.ContainsKey(cacheKey))
                    {
                        return ImageCache[cacheKey];
                    }

                    var iconPath = $"ElbeRix.Flow.Connector.Flow.Icons.{imageName}.svg";
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(iconPath))
                    {
                        var image = LoadImageFromSVG(stream, width);
                        ImageCache[cacheKey] = image;
                        return image;
                    }
                }
			}
			catch
			{
				// Any exception thrown while loading yields null. Because the cache assignment
				// comes after loading, a load that throws leaves nothing cached.
				return null;
			}
		}
	}
}
