/*
 * Holds a user account's login, name, access level, type, group, password hash, language, culture,
 * email, directory flags, creation date, login count and a version identifier.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>A user account as administration shows and edits it.</summary>
    public class SharedUserProfile
    {
        public SharedUserProfile()
        {
        }

        /// <summary>
        /// Stores the login as given; it is not upper-cased or stripped of its domain as
        /// UserLoginSchemer.GetSchemedUserLogin would do.
        /// </summary>
        public SharedUserProfile(string login)
        {
            Login = login;
        }

        public string Login { get; set; }
        public string FullName { get; set; }
        public bool Active { get; set; }
        public SharedAccessLevel AccessLevel { get; set; }
        public SharedUserType Type { get; set; }
        public string Group { get; set; }
        public string PasswordHash { get; set; }
        public string Language { get; set; }
        public string Culture { get; set; }
        public string Email { get; set; }
        public bool AdSynced { get; set; }
        public bool AdAuthenticate { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue when never set.
        /// </summary>
        public DateTime CreationDate { get; set; }
        public int NumberOfLogins { get; set; }
        public Guid VersionIdentifier { get; set; }
    }
}
