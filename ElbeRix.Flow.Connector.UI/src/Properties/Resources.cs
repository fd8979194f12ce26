using System.Drawing;

namespace ElbeRix.Flow.Connector.UI.Properties
{
    /// <summary>
    /// The SQL editor's button images. The original images are not part of the code base: each is a blank, transparent
    /// 16x16 placeholder.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Blank() => new Bitmap(16, 16);

        internal static Bitmap wand => Blank();
        internal static Bitmap br_prev => Blank();
        internal static Bitmap br_next => Blank();
        internal static Bitmap delete => Blank();
    }
}
