/*
 * Asks the monitoring server whether a user is allowed for a task, passing the sitting plus the
 * execution id and user name read from the request parameters. The server's nullable bool task is
 * returned unchanged.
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
    public class MonitoringIsUserAllowedForTask : AsyncAuthenticatedGetHandler<bool?>
    {
        public MonitoringIsUserAllowedForTask() : base(SharedAccessLevel.Write)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MonitoringIsUserAllowedForTask";
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The user checked is the one named in the request parameters, not one taken from the
            // sitting.
            return appContext.MotherShip.MonitoringServer.IsUserAllowedForTask(sitting, requestParameters.GetExecutionId(), requestParameters.GetUserName());
        }
    }
}
