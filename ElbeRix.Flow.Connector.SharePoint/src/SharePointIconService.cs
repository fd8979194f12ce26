/*
 * Returns PNG icons embedded in this assembly by name, caching each loaded bitmap under its name
 * and requested width. Cache access is serialized by a lock, and any failure yields null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

using ElbeRix.Flow.ApiConnector;

namespace ElbeRix.Flow.Connector.SharePoint
{
	using System.Drawing;
	using System.Reflection;

	using ElbeRix.Flow.ApiConnector;

	public class SharePointIconService : IconServiceBase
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

					// Width is only part of the key; the image is not scaled. Requests for sizes
					// 16 and 32 of one icon therefore cache two equal copies.
					string key = $"{imageName}_{width}";
					if (ImageCache.TryGetValue(key, out var image))
					{
						return image;
					}

					string resourceLocation = "ElbeRix.Flow.Connector.SharePoint.Icons." + imageName + ".png";
					using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceLocation))
					{
						// The cached image is a copy, so it does not need the stream, which is disposed
						// after loading.
						using (var loaded = Image.FromStream(stream))
						{
							var result = new Bitmap(loaded);
							ImageCache[key] = result;
							return result;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Failures, such as a name with no matching embedded PNG, are not cached, so the
				// same request attempts the load again next time.
				return null;
			}
		}
	}
}
