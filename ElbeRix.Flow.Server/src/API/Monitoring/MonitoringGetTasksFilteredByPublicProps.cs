/*
 * Filters monitoring tasks by public properties. The POST body is read through a StreamReader into
 * a SharedMonitoringTasksRequest. That request and the sitting go to the monitoring server's
 * GetTasksWithPublicPropertyFilter.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Monitoring
{
    // ReSharper disable once UnusedMember.Global - API method
    public class MonitoringGetTasksFilteredByPublicProps : AsyncAuthenticatedPostHandler<IEnumerable<SharedMonitoringTask>>
    {
        public MonitoringGetTasksFilteredByPublicProps() : base(SharedAccessLevel.Write)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MonitoringGetTasksFilteredByPublicProps";
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedMonitoringTask>>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // Disposing the StreamReader at the end of the using block also disposes the body
            // stream it wraps.
            using (var reader = new StreamReader(body))
            {
                var request = appContext.MotherShip.Serializer.Deserialize<SharedMonitoringTasksRequest>(reader);
                // Deserialization has finished before this return, so the body is fully read
                // before the reader is disposed. The server's task is returned unawaited and may
                // still be running after that disposal.
                return appContext.MotherShip.MonitoringServer.GetTasksWithPublicPropertyFilter(sitting, request);
            }
        }
    }
}
