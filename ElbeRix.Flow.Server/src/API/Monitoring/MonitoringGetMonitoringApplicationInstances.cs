/*
 * Answers a paged query for monitored application instances. The POST body is deserialized into a
 * SharedMonitoredApplicationInstancesRequest and passed with the sitting to the monitoring server.
 * The server's task yields a SharedExtendedQueryResponse of instances.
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
    public class MonitoringGetMonitoringApplicationInstances : AsyncAuthenticatedPostHandler<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>
    {
        public MonitoringGetMonitoringApplicationInstances() : base(SharedAccessLevel.Write)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MonitoringGetMonitoringApplicationInstances";
        }

        protected override Task<FlowServerResponse<SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // The serializer reads the raw body stream directly. This differs from the
            // public-property filter handler, which wraps the body in a StreamReader that it
            // disposes.
            var request = appContext.MotherShip.Serializer.Deserialize<SharedMonitoredApplicationInstancesRequest>(body);
            // The server's task is returned without awaiting, so this method returns as soon as
            // the call has been started.
            return appContext.MotherShip.MonitoringServer.GetMonitoringApplicationInstances(sitting, request);
        }
    }
}
