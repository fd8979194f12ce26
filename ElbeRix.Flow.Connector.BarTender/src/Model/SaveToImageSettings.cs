/*
 * Settings for saving a label as image previews, edited through property-grid style editors.
 * DisplayName and Description attributes supply the labels and help text. The initializers set the
 * starting values for a new instance.
 */
using System.ComponentModel;
using System.Drawing;
namespace ElbeRix.Flow.Connector.BarTender.Model
{
    class SaveToImageSettings
    {
        [Description("Specifies whether to print label as an image preview")]
        [DefaultValue(false)]
        public bool Enabled { get; set; }

        [DisplayName("Output directory")]
        public string Directory { get; set; }

        /// <summary>
        /// The description tells users to put %PageNumber% in the template so that each page gets
        /// its own file name.
        /// </summary>
        [DisplayName("Filename template")]
        [Description("Defines template for filenames, use %PageNumber% to include page number in filename.")]
        [DefaultValue("Preview%PageNumber%.jpg")]
        public string FileNameTemplate { get; set; } = "Preview%PageNumber%.jpg";

        [DisplayName("Overwrite options")]
        [DefaultValue(OverwriteOptions.Overwrite)]
        public OverwriteOptions OverwriteOptions { get; set; }

        /// <summary>
        /// This resolves to the connector's own ColorDepth enum in this namespace, where
        /// ColorDepth256 has the value 2.
        /// </summary>
        [DefaultValue(ColorDepth.ColorDepth256)]
        [DisplayName("Color depth")]
        public ColorDepth ColorDepth { get; set; } = ColorDepth.ColorDepth256;

        [DisplayName("Resolution")]
        [Description("Resolution of image, in DPI")]
        [DefaultValue(96)]
        public int Resolution { get; set; } = 96;

        /// <summary>
        /// KnownColor comes from System.Drawing, so any named system or web color can be chosen;
        /// the default is White.
        /// </summary>
        [DisplayName("Background color")]
        [DefaultValue(KnownColor.White)]
        public KnownColor BackgroundColor { get; set; } = KnownColor.White;

        [DisplayName("Include margins")]
        [DefaultValue(true)]
        public bool IncludeMargins { get; set; } = true;

        [DisplayName("Include border")]
        [DefaultValue(true)]
        public bool IncludeBorder { get; set; } = true;
    }
}
