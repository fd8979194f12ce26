/*
 * Reassigns a monitored task by passing the sitting, the execution id and the user name from the
 * request parameters to the monitoring server. Respond awaits the call and passes on its string
 * response.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Monitoring
{
    // ReSharper disable once UnusedMember.Global - API method
    public class MonitoringReassignTask : AsyncAuthenticatedGetHandler<string>
    {
        public MonitoringReassignTask() : base(SharedAccessLevel.Write)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MonitoringReassignTask";
        }

        protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // Unlike most handlers here, the call is awaited. ConfigureAwait(false) lets the
            // continuation run without resuming on the captured request context.
            return await appContext.MotherShip.MonitoringServer.ReassignTask(sitting, requestParameters.GetExecutionId(), requestParameters.GetUserName()).ConfigureAwait(false);
        }
    }
}
