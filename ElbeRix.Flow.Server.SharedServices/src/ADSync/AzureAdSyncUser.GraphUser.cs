using Microsoft.Graph;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Server.SharedServices.ADSync
{
    public partial class AzureAdSyncUser
    {
        /// <summary>
        /// The Flow login is the schemed user principal name; an account Graph reports as disabled
        /// is inactive, one without the flag counts as active.
        /// </summary>
        public AzureAdSyncUser(User user, bool includeDomain)
            : base(UserLoginSchemer.GetSchemedUserLogin(user.UserPrincipalName, includeDomain), user.AccountEnabled ?? true)
        {
            _user = user;
        }
    }
}
