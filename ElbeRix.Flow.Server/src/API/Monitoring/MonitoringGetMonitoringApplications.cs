/*
 * Lists monitoring applications for the caller's sitting, along with the language code read from
 * the request parameters through GetLanguageCode. The monitoring server's task is returned
 * unchanged.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Monitoring
{
    // ReSharper disable once UnusedMember.Global - API method
    public class MonitoringGetMonitoringApplications : AsyncAuthenticatedGetHandler<IEnumerable<SharedMonitoringApplication>>
    {
        public MonitoringGetMonitoringApplications() : base(SharedAccessLevel.Write)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MonitoringGetMonitoringApplications";
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedMonitoringApplication>>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // The language code is the only request parameter read. It is passed next to the
            // sitting exactly as GetLanguageCode returns it.
            return appContext.MotherShip.MonitoringServer.GetMonitoringApplications(sitting, requestParameters.GetLanguageCode());
        }
    }
}
