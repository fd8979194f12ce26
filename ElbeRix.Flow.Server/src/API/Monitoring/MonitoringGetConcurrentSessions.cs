/*
 * Lists concurrent sessions by passing the caller's sitting to the monitoring server and returning
 * its task directly. Request parameters are not read.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Monitoring
{
    // ReSharper disable once UnusedMember.Global - API method
    public class MonitoringGetConcurrentSessions : AsyncAuthenticatedGetHandler<List<SharedConcurrentSession>>
    {
        /// <summary>
        /// Passes SharedAccessLevel.Write to the base, the level every monitoring handler in this
        /// folder uses.
        /// </summary>
        public MonitoringGetConcurrentSessions() : base(SharedAccessLevel.Write)
        {
        }

        protected override Task<FlowServerResponse<List<SharedConcurrentSession>>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // The task is not awaited here, so its completion and any fault belong to the
            // monitoring server call.
            return appContext.MotherShip.MonitoringServer.GetConcurrentSessions(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MonitoringGetConcurrentSessions";
        }
    }
}
