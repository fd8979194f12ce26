namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    /// <summary>
    /// Sharepoint Attachment
    /// </summary>
    public class Attachment
    {
        /// <summary>
        /// File name
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Relative url
        /// </summary>

        public string ServerRelativeUrl { get; set; }
    }
}
