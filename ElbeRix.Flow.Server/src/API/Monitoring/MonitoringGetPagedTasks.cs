/*
 * Returns one page of monitoring tasks. The POST body becomes a SharedMonitoringTasksRequest,
 * which the monitoring server answers with a SharedExtendedQueryResponse of tasks.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Monitoring
{
    // ReSharper disable once UnusedMember.Global - API method
    public class MonitoringGetPagedTasks : AsyncAuthenticatedPostHandler<SharedExtendedQueryResponse<SharedMonitoringTask>>
    {
        public MonitoringGetPagedTasks() : base(SharedAccessLevel.Write)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MonitoringGetPagedTasks";
        }

        protected override Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringTask>>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // The public-property filter handler uses the same request type. There it goes to
            // GetTasksWithPublicPropertyFilter and yields a plain sequence instead of an extended
            // query response.
            var request = appContext.MotherShip.Serializer.Deserialize<SharedMonitoringTasksRequest>(body);
            // Returned unawaited, like the application instances query handler.
            return appContext.MotherShip.MonitoringServer.GetPagedTasks(sitting, request);
        }
    }
}
