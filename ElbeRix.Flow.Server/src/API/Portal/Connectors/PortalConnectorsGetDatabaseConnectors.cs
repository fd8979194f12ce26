/*
 * Lists the database connectors for the user named in the request parameters. It calls the portal
 * connector service synchronously and wraps the result in an already completed task via
 * Task.FromResult.
 */
using System.Collections.Generic;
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
    public class PortalConnectorsGetDatabaseConnectors : AsyncPortalAuthenticatedGetHandler<IEnumerable<SharedPortalConnectorInfo>>
    {
        public PortalConnectorsGetDatabaseConnectors() : base(SharedAccessLevel.Read)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "PortalConnectorsGetDatabaseConnectors";
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedPortalConnectorInfo>>> Respond(
            IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters,
            HttpResponseBase response, TimeMeasurement timeMeasurement)
        {

            // Only the user name parameter is read and the sitting is not used. An exception from
            // the service escapes Respond synchronously instead of faulting the returned task.
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedPortalConnectorInfo>>(
                appContext.MotherShip.PortalConnectorService.GetDatabaseConnectors(requestParameters.GetUserName())));
        }
    }
}
