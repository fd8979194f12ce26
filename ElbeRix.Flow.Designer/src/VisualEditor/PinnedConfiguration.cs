namespace ElbeRix.Flow.Designer.VisualEditor
{
    public class PinnedConfiguration
    {
        /// <summary>
        ///   Gets or sets a value indicating whether the workflow version is pinned.
        /// </summary>
        public bool IsPinned { get; set; }

        /// <summary>
        ///   Gets or sets the icon name used to display a pinned workflow version.
        /// </summary>
        public string IconString { get; set; }

        /// <summary>
        ///   Gets or sets the background color used to display a pinned workflow version.
        /// </summary>
        public int BackgroundColorIndex { get; set; }
    }
}
