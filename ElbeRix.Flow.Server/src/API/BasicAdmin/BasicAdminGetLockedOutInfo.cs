/*
 * Reports lockout information for one user by asking the basic admin service. The user's name is
 * read from the raw USER_NAME query parameter.
 */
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
    public class BasicAdminGetLockedOutInfo: AsyncAuthenticatedGetHandler<SharedUserLockoutInfo>
    {
        public BasicAdminGetLockedOutInfo()
            : base(SharedAccessLevel.Official) { }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetLockedOutInfo";
        }

        protected override Task<FlowServerResponse<SharedUserLockoutInfo>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // A missing USER_NAME gives null from the collection, and that null is forwarded as it
            // is.
            var userName = requestParameters["USER_NAME"];
            // The user name comes first and the sitting second here, the reverse of most service
            // calls shown.
            return appContext.MotherShip.BasicAdmin.GetLockedOutInfo(userName,sitting);
        }
    }
}
