/*
 * Looks up one database connector by name for a user. The user name and connector name from the
 * request parameters go to the portal connector service. Its synchronous result is wrapped in an
 * already completed task.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Portal.Connectors
{
    // ReSharper disable once UnusedMember.Global - API method
    public class PortalConnectorsGetDatabaseConnectorByName : AsyncPortalAuthenticatedGetHandler<SharedPortalConnectorInfo>
    {
        public PortalConnectorsGetDatabaseConnectorByName() : base(SharedAccessLevel.Read)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "PortalConnectorsGetDatabaseConnectorByName";
        }

        protected override Task<FlowServerResponse<SharedPortalConnectorInfo>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {

            // The sitting is not used, so the lookup depends only on the two request parameters.
            // The service call runs before Task.FromResult, so any exception it throws leaves
            // Respond directly instead of as a faulted task.
            return Task.FromResult(new FlowServerResponse<SharedPortalConnectorInfo>(
                appContext.MotherShip.PortalConnectorService.GetDatabaseConnectorByName(
                    requestParameters.GetUserName(), requestParameters.GetConnectorName())));
        }
    }
}
