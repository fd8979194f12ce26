/*
 * Exposes the Studio's images and document icon as properties, each reading an embedded resource
 * under the prefix ElbeRix.Flow.Designer.Resources. Every read builds a new Bitmap or Icon from
 * blank.png or blank.ico, and nothing is cached. Two reads of the same property therefore give two
 * separate objects, and each caller owns the one it gets.
 */
using System.Drawing;
using System.IO;

namespace ElbeRix.Flow.Designer.Properties
{
    /// <summary>
    /// The Studio's images. The original images are not part of the code base: every image is the
    /// same blank, transparent placeholder (Resources/blank.png, Resources/blank.ico), embedded in
    /// the assembly.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// GetManifestResourceStream returns null when no resource has that full name, and the
        /// Bitmap or Icon constructor then throws on first use.
        /// </summary>
        private static Stream Open(string name) =>
            typeof(Resources).Assembly.GetManifestResourceStream("ElbeRix.Flow.Designer.Resources." + name);

        private static Bitmap Image()
        {
            // The stream is disposed as soon as the Bitmap has been built from it.
            using (var stream = Open("blank.png"))
                return new Bitmap(stream);
        }

        internal static Icon Document
        {
            get
            {
                // Document reads blank.ico rather than blank.png, because Icon needs icon-format
                // data.
                using (var stream = Open("blank.ico"))
                    return new Icon(stream);
            }
        }

        /// <summary>
        /// Every property below makes the same call to Image, so the property name changes nothing
        /// about the result. Each read decodes blank.png again.
        /// </summary>
        internal static Bitmap action_menu_commit => Image();
        internal static Bitmap arrowdown => Image();
        internal static Bitmap arrowup => Image();
        internal static Bitmap check => Image();
        internal static Bitmap claim => Image();
        internal static Bitmap clientPhoneGray => Image();
        internal static Bitmap clientPhoneWhite => Image();
        internal static Bitmap clientScannerGray => Image();
        internal static Bitmap clientScannerWhite => Image();
        internal static Bitmap clientWebGray => Image();
        internal static Bitmap clientWebWhite => Image();
        internal static Bitmap flow_logo_gray => Image();
        internal static Bitmap folder_open => Image();
        internal static Bitmap icon_lock => Image();
        internal static Bitmap icon_published_workflow => Image();
        internal static Bitmap icon_timeline_break => Image();
        internal static Bitmap locked_package => Image();
        internal static Bitmap minus => Image();
        internal static Bitmap novariable => Image();
        internal static Bitmap open_menu => Image();
        internal static Bitmap pen => Image();
        internal static Bitmap plus => Image();
        internal static Bitmap revert => Image();
        /// <summary>
        /// Reading one of these properties in a paint handler or a loop allocates a new Bitmap each
        /// time. A caller that needs the image repeatedly can keep the one it got.
        /// </summary>
        internal static Bitmap schedule_clock => Image();
        internal static Bitmap share => Image();
        internal static Bitmap sharedVersion_light_gray => Image();
        internal static Bitmap ship => Image();
        internal static Bitmap ship_small_dimmed => Image();
        internal static Bitmap soft_warning => Image();
        internal static Bitmap subworkflow_relink => Image();
        internal static Bitmap timeline_abandoned => Image();
        internal static Bitmap timeline_abandoned_top => Image();
        /// <summary>
        /// The twelve timeline dot properties, four per colour, all return equal but separate
        /// bitmaps, so comparing them by reference never finds two that are the same.
        /// </summary>
        internal static Bitmap timeline_dot_blue_both => Image();
        internal static Bitmap timeline_dot_blue_bottom => Image();
        internal static Bitmap timeline_dot_blue_single => Image();
        internal static Bitmap timeline_dot_blue_top => Image();
        internal static Bitmap timeline_dot_green_both => Image();
        internal static Bitmap timeline_dot_green_bottom => Image();
        internal static Bitmap timeline_dot_green_single => Image();
        internal static Bitmap timeline_dot_green_top => Image();
        internal static Bitmap timeline_dot_grey_both => Image();
        internal static Bitmap timeline_dot_grey_bottom => Image();
        internal static Bitmap timeline_dot_grey_single => Image();
        internal static Bitmap timeline_dot_grey_top => Image();
        internal static Bitmap timeline_line => Image();
        internal static Bitmap update => Image();
        internal static Bitmap warning => Image();
    }
}
