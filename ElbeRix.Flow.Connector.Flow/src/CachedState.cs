/*
 * Bundles an admin session with a set of credentials as a pair that is fixed once constructed.
 */
using ElbeRix.Flow.Client.Admin;

namespace ElbeRix.Flow.Connector.Flow
{
    internal class CachedState
    {
        /// <summary>
        /// Both arguments are stored as given, without null checks.
        /// </summary>
        public CachedState(IAdminSession adminSession, FlowCredentials credentials)
        {
            AdminSession = adminSession;
            Credentials = credentials;
        }

        public IAdminSession AdminSession { get; }

        public FlowCredentials Credentials { get; }
    }
}
