/*
 * Looks up the device sittings of one user through the basic admin service. The user is taken from
 * the raw USER_NAME query parameter rather than through a parameter extension.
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
    public class BasicAdminGetDevicesByUserId : AsyncAuthenticatedGetHandler<List<SharedDeviceSitting>>
    {
        public BasicAdminGetDevicesByUserId()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<List<SharedDeviceSitting>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // NameValueCollection yields null when USER_NAME is absent. When the key appears twice
            // it yields a comma-joined string, e.g. USER_NAME=a&USER_NAME=b gives "a,b". Either
            // value is passed on unchanged.
            var userName = requestParameters["USER_NAME"];
            return appContext.MotherShip.BasicAdmin.GetDevicesByUserId(sitting, userName);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetDevicesByUserId";
        }
    }
}
