/*
 * Returns the device list that the basic admin service reports for the current sitting, ignoring
 * all query parameters.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetDevices : AsyncAuthenticatedGetHandler<List<SharedDevice>>
    {
        /// <summary>
        /// Official is the access level handed to the base handler, the same as for the per-user
        /// device lookup.
        /// </summary>
        public BasicAdminGetDevices()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<List<SharedDevice>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The task is returned unawaited; the whole list is produced by the service.
            return appContext.MotherShip.BasicAdmin.GetDevices(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetDevices";
        }
    }
}
