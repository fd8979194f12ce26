/*
 * Loads connector icons from SVG resources embedded in this assembly and keeps each rendered image
 * in a static cache keyed by name and width. Lookup and loading run under a lock, and blank names
 * or any exception give null instead of an image.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// IconService for OPCUAConnector (decoupling of the icons)
    /// </summary>
    public class OPCUAIconService : IconServiceBase
    {
        /// <summary>
        /// Static, so every instance shares the rendered images.
        /// </summary>
        private static readonly Dictionary<string, Image> ImageCache = new Dictionary<string, Image>();

        private readonly object imageCacheLock = "imageCacheLock";

        /// <summary>Initializes a new instance of the <see cref="OPCUAIconService"/> class.
        ///  Constructor
        /// </summary>
        public OPCUAIconService()
        {
        }
        
        /// <inheritdoc />
        public override Image GetIcon(string imageName, int width)
        {
            try
            {
                // Holds the lock across check, load and store, so two callers sharing it never
                // load the same key at once.
                lock (this.imageCacheLock)
                {
                    if (string.IsNullOrWhiteSpace(imageName))
                    {
                        return null;
                    }

                    // Width is part of the key, so "valve" at 16 and at 32 are cached as
                    // "valve_16" and "valve_32".
                    string key = string.Format("{0}_{1}", imageName, width);
                    if (ImageCache.ContainsKey(key))
                    {
                        return ImageCache[key];
                    }

                    // The name maps to an embedded resource under the Icons folder with an .svg
                    // extension.
                    string imageLocation = "ElbeRix.Flow.Connector.OPCUA.Icons." + imageName + ".svg";
                    using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(imageLocation))
                    {
                        var retImage = this.LoadImageFromSVG(resourceStream, width);
                        ImageCache[key] = retImage;
                        return retImage;
                    }
                }
            }
            catch
            {
                // Missing resources and rendering errors alike give null, which is not cached, so
                // a later call tries again.
                return null;
            }
        }
    }
}
