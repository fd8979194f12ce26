/*
 * Removes a monitored task. The sitting, the execution id and the process id, both ids read from
 * the request parameters, go to the monitoring server, and Respond awaits its string response.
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
    public class MonitoringRemoveTask : AsyncAuthenticatedGetHandler<string>
    {
        public MonitoringRemoveTask() : base(SharedAccessLevel.Write)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MonitoringRemoveTask";
        }

        protected override async Task<FlowServerResponse<string>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // Awaited with ConfigureAwait(false), as in the reassign handler, so the continuation
            // does not resume on the captured request context.
            return await appContext.MotherShip.MonitoringServer.RemoveTask(sitting, requestParameters.GetExecutionId(), requestParameters.GetProcessId()).ConfigureAwait(false);
        }
    }
}
