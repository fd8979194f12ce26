/*
 * Returns details of one monitored task, chosen by the execution id and sent along with the
 * language code. Both values are read from the request parameters, and the monitoring server's
 * task is returned as is.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Monitoring
{
    // ReSharper disable once UnusedMember.Global - API method
    public class MonitoringGetTaskDetails : AsyncAuthenticatedGetHandler<SharedMonitoringTaskDetails>
    {
        public MonitoringGetTaskDetails() : base(SharedAccessLevel.Write)
        {
        }

        protected override Task<FlowServerResponse<SharedMonitoringTaskDetails>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // Arguments go in the order sitting, language code, execution id. The other task
            // handlers here pass the execution id second, right after the sitting.
            return appContext.MotherShip.MonitoringServer.GetTaskDetails(sitting, requestParameters.GetLanguageCode(), requestParameters.GetExecutionId());
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MonitoringGetTaskDetails";
        }

    }
}
