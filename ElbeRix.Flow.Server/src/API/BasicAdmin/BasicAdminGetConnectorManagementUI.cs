/*
 * Fetches a connector's management UI description for an administrator GET request. It passes the
 * connector id from the query and the session's login to the BasicAdmin service.
 */
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetConnectorManagementUI : AsyncAuthenticatedGetHandler<SharedConnectorTaskUI>
    {
        #region Constructor

        public BasicAdminGetConnectorManagementUI() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetConnectorManagementUI";
        }

        protected override async Task<FlowServerResponse<SharedConnectorTaskUI>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The connector id comes from the GetConnectorId extension, the login comes from the
            // sitting's session, and an empty string fills the last argument. The call is awaited
            // with ConfigureAwait(false).
            return await appContext.MotherShip.BasicAdmin.GetConnectorManagementUI(sitting, requestParameters.GetConnectorId(), sitting.Session.Login, "").ConfigureAwait(false);
        }
    }
}
