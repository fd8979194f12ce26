// Stand-in for SimpleImpersonation: Windows logon impersonation does not exist under Mono, so a
// logon scope keeps the current user; the credentials are only checked for a user name.
using System;

namespace SimpleImpersonation
{
    /// <summary>
    /// The Windows logon types, with their LOGON32_LOGON_* values.
    /// </summary>
    public enum LogonType
    {
        Interactive = 2,
        Network = 3,
        Batch = 4,
        Service = 5,
        NetworkCleartext = 8,
        NewCredentials = 9
    }

    /// <summary>
    /// A logon scope: code inside the using block runs as the logged-on user (here: the current
    /// user) until the scope is disposed.
    /// </summary>
    public sealed class Impersonation : IDisposable
    {
        public static Impersonation LogonUser(string domain, string username, string password, LogonType logonType)
        {
            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentException("Username cannot be null or empty.", nameof(username));
            }
            return new Impersonation();
        }

        public static Impersonation LogonUser(string domain, string username, System.Security.SecureString password, LogonType logonType) =>
            LogonUser(domain, username, string.Empty, logonType);

        public void Dispose()
        {
        }
    }
}
