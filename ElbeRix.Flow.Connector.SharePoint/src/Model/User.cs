/*
 * Gives read-only access to a SharePoint user: the basic properties are read live from the wrapped
 * object, and IsSiteAdmin is copied only if that property was loaded.
 */
using Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    public class User
    {
        private readonly Microsoft.SharePoint.Client.User user;

        public int Id => user.Id;
        public string LoginName => user.LoginName;
        public string Email => user.Email;
        public string Title => user.Title;
        internal bool IsHiddenInUI => user.IsHiddenInUI;

        public bool IsSiteAdmin { get; private set; }

        internal User(Microsoft.SharePoint.Client.User user)
        {
            this.user = user;
            // Reading an unloaded property would throw, so IsSiteAdmin stays false when it wasn't
            // requested.
            if (user.IsPropertyAvailable("IsSiteAdmin"))
            {
                IsSiteAdmin = user.IsSiteAdmin;
            }
        }
    }
}
