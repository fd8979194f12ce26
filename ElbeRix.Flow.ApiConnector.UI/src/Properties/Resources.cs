using System.Collections.Generic;
using System.Drawing;

namespace ElbeRix.Flow.ApiConnector.UI
{
    /// <summary>
    /// Images of the method tree. The original icon files are missing: each is a blank 16x16 placeholder.
    /// </summary>
    internal static class Resources
    {
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        internal static Bitmap Blank(string name)
        {
            lock (images)
            {
                if (!images.TryGetValue(name, out var image))
                {
                    images[name] = image = new Bitmap(16, 16);
                }
                return image;
            }
        }

        internal static Bitmap Event_16x => Blank(nameof(Event_16x));

        internal static Bitmap FolderError_16x => Blank(nameof(FolderError_16x));

        internal static Bitmap method => Blank(nameof(method));

        internal static Bitmap Folder_16x => Blank(nameof(Folder_16x));
    }
}

namespace ElbeRix.Resource.Properties
{
    /// <summary>
    /// Shared images of the value editors (the shared resource assembly is missing, only this assembly uses them):
    /// blank 16x16 placeholders.
    /// </summary>
    internal static class NcResources
    {
        internal static Bitmap error => ElbeRix.Flow.ApiConnector.UI.Resources.Blank(nameof(error));

        internal static Bitmap novariable => ElbeRix.Flow.ApiConnector.UI.Resources.Blank(nameof(novariable));

        internal static Bitmap Letter_V => ElbeRix.Flow.ApiConnector.UI.Resources.Blank(nameof(Letter_V));

        internal static Bitmap Letter_I => ElbeRix.Flow.ApiConnector.UI.Resources.Blank(nameof(Letter_I));

        internal static Bitmap Letter_C => ElbeRix.Flow.ApiConnector.UI.Resources.Blank(nameof(Letter_C));

        internal static Bitmap Letter_N => ElbeRix.Flow.ApiConnector.UI.Resources.Blank(nameof(Letter_N));

        internal static Bitmap Letter_R => ElbeRix.Flow.ApiConnector.UI.Resources.Blank(nameof(Letter_R));
    }
}
