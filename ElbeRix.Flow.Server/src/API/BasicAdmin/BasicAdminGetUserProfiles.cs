/*
 * Returns user profiles from the basic admin service: either one profile looked up by id, or the
 * full list. The REQUEST_USER_ID query parameter chooses which.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetUserProfiles : AsyncAuthenticatedGetHandler<IEnumerable<SharedUserProfile>>
    {
        public BasicAdminGetUserProfiles()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> Respond(IAppContext appContext, ServerSitting sitting,
            NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // An absent parameter gives null, and an empty value such as REQUEST_USER_ID= gives an
            // empty string. Both fall through to the full list.
            string userId = requestParameters["REQUEST_USER_ID"];
            if(!string.IsNullOrEmpty(userId))
            {
                // With REQUEST_USER_ID=42 only this lookup runs and its task is returned, so
                // GetUserProfiles is never called.
                return appContext.MotherShip.BasicAdmin.GetUserProfileOrNullWithId(sitting, userId);                
            }
            return appContext.MotherShip.BasicAdmin.GetUserProfiles(sitting);

        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetUserProfiles";
        }
    }
}
