/*
 * Checks a user name and password against the Active Directory domain named in the installation's
 * LDAP configuration, doing the blocking directory work on a background task.
 */
#region references

using System.DirectoryServices.AccountManagement;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Authentication;

#endregion

namespace ElbeRix.Flow.Server.SharedServices.TokenEndpoints
{
    public class ActiveDirectoryEndpoint : ITokenEndpoint
    {
        private readonly ISyncService SyncService;

        public ActiveDirectoryEndpoint(ISyncService syncService)
        {
            SyncService = syncService;
        }

        /// <summary>
        /// Validate runs on a task started through Task.Factory, so its exceptions, including the
        /// missing-configuration one, fault the returned task and only show up when it is awaited.
        /// </summary>
        public Task<bool> ValidateCredentials(string userName, SharedFlowCredential flowCredential)
        {
            return Task.Factory.StartNew(() => Validate(userName, flowCredential));
        }

        private bool Validate(string userName, SharedFlowCredential flowCredential)
        {
            // The configuration is read again on every call, so a change to it takes effect at the
            // next validation.
            var ldapConfig = SyncService.GetAdLdapConfigForContext();
            if (!ldapConfig.IsConfigured)
            {
                throw new System.Security.Authentication.AuthenticationException("This Elberix Flow installation has no LDAP Configuration.");
            }

            // The context is built from the configured service account; the using block closes the
            // connection on every path out.
            using (var context = new PrincipalContext(ContextType.Domain, ldapConfig.Domain, ldapConfig.User,
                ldapConfig.Password))
            {
                // When no domain controller is connected, the check falls through and returns
                // false, never an exception.
                if (!string.IsNullOrEmpty(context.ConnectedServer))
                {
                    // validate the credentials against the connected domain
                    return context.ValidateCredentials(userName, flowCredential.FlowPassword);
                }
            }

            return false;
        }
    }
}
