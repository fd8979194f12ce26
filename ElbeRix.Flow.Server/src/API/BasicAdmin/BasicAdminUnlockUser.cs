/*
 * Unlocks a user account from an authenticated GET. The user name is read from the USER_NAME
 * parameter and passed with the sitting to BasicAdmin.UnlockUser. The service's string result is
 * awaited and returned.
 */
using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminUnlockUser : AsyncAuthenticatedGetHandler<string>    
    {
        #region Constructors

        public BasicAdminUnlockUser()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminUnlockUser";
        }

        protected async override Task<FlowServerResponse<string>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Uses the raw NameValueCollection indexer, which yields null when USER_NAME is
            // absent. That null is passed on unchanged to UnlockUser.
            string userName = requestParameters["USER_NAME"];            
            return await appContext.MotherShip.BasicAdmin.UnlockUser(userName, sitting).ConfigureAwait(false);
        }
        #endregion
    }
}
