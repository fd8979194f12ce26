/*
 * Serves a request for a connector task's configuration UI. It reads a connector id and a flag
 * from the query parameters, awaits the workflow admin server's answer and returns it.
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
    public class BasicAdminGetConnectorTaskConfigurationUI : AsyncAuthenticatedGetHandler<SharedConnectorTaskUI>
    {
        /// <summary>
        /// Administrator is handed to the base handler here. Of the other handlers shown, only the
        /// help request handler does the same; the rest pass Official.
        /// </summary>
        public BasicAdminGetConnectorTaskConfigurationUI()
            : base(SharedAccessLevel.Administrator)
        {

        }

        protected override async Task<FlowServerResponse<SharedConnectorTaskUI>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The caller's own session login is sent, and the value read by GetIsWithArchive goes
            // in as informationOnly. ConfigureAwait(false) lets the continuation resume off the
            // request's captured context.
            return await appContext.MotherShip.WorkflowAdminServer.GetConnectorTaskConfigurationUI(sitting, requestParameters.GetConnectorId(), sitting.Session.Login, role: "", informationOnly: requestParameters.GetIsWithArchive()).ConfigureAwait(false);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetConnectorTaskConfigurationUI";
        }
    }
}
