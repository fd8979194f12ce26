/*
 * Pings one connector service through the basic admin service and returns a nullable boolean
 * result. The service is identified by the GetConnectorServiceId parameter extension.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminPingConnectorService : AsyncAuthenticatedGetHandler<bool?>
    {
        public BasicAdminPingConnectorService() : base(SharedAccessLevel.Official){}

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The ping itself happens inside the service call; this handler adds no timeout or
            // retry of its own.
            return appContext.MotherShip.BasicAdmin.PingConnectorService(sitting, requestParameters.GetConnectorServiceId());
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminPingConnectorService";
        }
    }
}
