// Stand-in for SimpleImpersonation: Windows logon impersonation does not exist under Mono, so a
// logon scope keeps the current user. The logon itself is checked against the users of this machine's
// stand-in domain (Users: "domain\user" -> password, filled from SIMPLEIMPERSONATION_USERS
// "domain\user=password;..."), and fails as LogonUser fails on Windows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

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
        /// <summary>The accounts a logon accepts, keyed "DOMAIN\USER" (upper case; domain empty for a local account).</summary>
        public static readonly Dictionary<string, string> Users = new Dictionary<string, string>();

        // Windows' ERROR_LOGON_FAILURE: "The user name or password is incorrect."
        private const int LogonFailure = 1326;

        static Impersonation()
        {
            foreach (var user in (Environment.GetEnvironmentVariable("SIMPLEIMPERSONATION_USERS") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(u => u.Split(new[] { '=' }, 2)))
            {
                var name = user[0].Split(new[] { '\\' }, 2);
                Users[Key(name.Length > 1 ? name[0] : "", name.Last())] = user.Length > 1 ? user[1] : "";
            }
        }

        public static Impersonation LogonUser(string domain, string username, string password, LogonType logonType)
        {
            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentException("Username cannot be null or empty.", nameof(username));
            }
            // NewCredentials keeps the caller's local identity and uses the credentials only for the network,
            // so Windows takes any password there.
            if (logonType != LogonType.NewCredentials && (!Users.TryGetValue(Key(domain, username), out var stored) || stored != (password ?? "")))
            {
                throw new ApplicationException($"Could not impersonate the elevated user.  LogonUser returned error code {LogonFailure}.");
            }
            return new Impersonation();
        }

        public static Impersonation LogonUser(string domain, string username, System.Security.SecureString password, LogonType logonType)
        {
            return LogonUser(domain, username, password == null ? "" : new NetworkCredential("", password).Password, logonType);
        }

        public void Dispose()
        {
        }

        private static string Key(string domain, string username)
        {
            return ((domain ?? "") + "\\" + username).ToUpperInvariant();
        }
    }
}
