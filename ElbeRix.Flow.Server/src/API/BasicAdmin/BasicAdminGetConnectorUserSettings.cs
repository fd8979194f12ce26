/*
 * Returns the connector user settings of one user, named in the request parameters, as a list. It
 * forwards the call to the basic admin service with the current sitting.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetConnectorUserSettings : AsyncAuthenticatedGetHandler<List<SharedConnectorUserSettings>>
    {
        public BasicAdminGetConnectorUserSettings()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<List<SharedConnectorUserSettings>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The user name comes from the GetUserName extension. The service's task is returned
            // without awaiting, so the list and any fault it carries go straight back to the
            // caller of Respond.
            return appContext.MotherShip.BasicAdmin.GetConnectorUserSettings(sitting, requestParameters.GetUserName());
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetConnectorUserSettings";
        }
    }
}
