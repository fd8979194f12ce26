/*
 * Wraps a SharePoint client user. Identity and state properties forward to the wrapped user on
 * each read. IsSiteAdmin and UserId are captured once in the constructor, and only when the client
 * has loaded them. Groups builds a new list of SPGroup wrappers on every read.
 */
using System.Collections.Generic;
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    /// <summary>
    /// Class wrapping SharePoint's User class.
    /// </summary>
    public class SPUser : IProvidesImplementation<MSSPClient.User>
    {
        private readonly MSSPClient.User _user;

        public int Id { get { return this._user.Id; } }
        public string LoginName { get { return this._user.LoginName; } }
        public string Email { get { return this._user.Email; } }
        public string Title { get { return this._user.Title; } }
        /// <summary>
        /// A new list on each read, holding one SPGroup per client group. When Groups was not
        /// loaded the list is empty, so an empty result does not tell "no groups" apart from "not
        /// loaded".
        /// </summary>
        public List<SPGroup> Groups
        {
            get
            {
                List<SPGroup> g = new List<SPGroup>();
                if (_user.IsPropertyAvailable("Groups"))
                {
                    foreach (MSSPClient.Group p in this._user.Groups)
                    {
                        g.Add(new SPGroup(p));
                    }
                }
                return g;
            }
        }
        public bool IsHiddenInUI
        {
            get { return _user.IsHiddenInUI; }
        }
        public object Tag
        {
            get { return _user.Tag; }
        }
        public string ObjectVersion
        {
            get { return _user.ObjectVersion; }
        }
        public bool? ServerObjectIsNull
        {
            get { return this._user.ServerObjectIsNull; }
        }

        /// <summary>
        /// Captured once by the constructor. It stays false when IsSiteAdmin was not loaded, which
        /// looks the same as a loaded false.
        /// </summary>
        public bool IsSiteAdmin { get; private set; }
        /// <summary>
        /// Internal and set only by the constructor. It stays null when UserId was not loaded.
        /// </summary>
        internal SPUserIdInfo UserId { get; private set; }

        /// <summary>
        /// Internal, so users are wrapped only inside this assembly. The availability checks keep
        /// the constructor from reading properties the client has not loaded.
        /// </summary>
        internal SPUser(MSSPClient.User user)
        {
            this._user = user;
            if (user.IsPropertyAvailable("IsSiteAdmin"))
            {
                this.IsSiteAdmin = user.IsSiteAdmin;
            }
            if (user.IsPropertyAvailable("UserId"))
            {
                this.UserId = new SPUserIdInfo(user.UserId);
            }
        }

        public MSSPClient.User GetImplementation()
        {
            return this._user;
        }
    }
}
