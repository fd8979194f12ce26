/*
 * Returns per-profile connector user settings as a dictionary keyed by string, taken from the
 * basic admin service for the current sitting. No query parameters are read, so every entry the
 * service returns comes back in one response.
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
    public class BasicAdminGetProfileConnectorsUserSettings: AsyncAuthenticatedGetHandler<Dictionary<string, SharedProfileConnectorsUserSettings>>
    {
        public BasicAdminGetProfileConnectorsUserSettings()
            : base(SharedAccessLevel.Official)
        {
        }

        protected override Task<FlowServerResponse<Dictionary<string, SharedProfileConnectorsUserSettings>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Unlike the per-user connector settings handler, no user name is passed here; the
            // sitting is the only input.
            return appContext.MotherShip.BasicAdmin.GetProfileConnectorsUserSettings(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetProfileConnectorsUserSettings";
        }
    }
}
