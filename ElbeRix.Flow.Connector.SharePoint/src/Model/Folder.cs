/*
 * Wraps a SharePoint client folder and exposes its item count, name, server-relative URL and
 * welcome page read-only. Each getter reads the wrapped folder on every call, so nothing is cached
 * here.
 */
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    public class Folder
    {
        private readonly MSSPClient.Folder folder;

        public Folder(MSSPClient.Folder folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// The count is whatever the client folder reports. Nothing here walks the folder's
        /// contents.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return this.folder.ItemCount;
            }
        }

        public string Name
        {
            get
            {
                return this.folder.Name;
            }
        }

        public string ServerRelativeUrl
        {
            get
            {
                return this.folder.ServerRelativeUrl;
            }
        }

        public string WelcomePage
        {
            get
            {
                return this.folder.WelcomePage;
            }
        }
    }
}
