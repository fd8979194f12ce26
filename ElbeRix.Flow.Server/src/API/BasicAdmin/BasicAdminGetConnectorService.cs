/*
 * Returns one connector service, picked by the id in the query parameters, for a GET request. This
 * handler gives the base the Regular access level instead of Administrator. The BasicAdmin service
 * does the lookup with the caller's sitting, and its task is returned unawaited.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using System.Web;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetConnectorService : AsyncAuthenticatedGetHandler<SharedConnectorService>
    {
        #region Constructor

        public BasicAdminGetConnectorService() : base(SharedAccessLevel.Regular) { }

        #endregion ////////////////////////////////////////////////

        #region Overrides of AsyncBaseHandler

        protected override Task<FlowServerResponse<SharedConnectorService>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The id comes from the GetConnectorServiceId extension on the parameter collection.
            return appContext.MotherShip.BasicAdmin.GetConnectorService(sitting, requestParameters.GetConnectorServiceId());
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetConnectorService";
        }

        #endregion ////////////////////////////////////////////////
    }
}
