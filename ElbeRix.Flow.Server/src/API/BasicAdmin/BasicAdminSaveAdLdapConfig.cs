/*
 * Saves the AdLdap configuration posted in the request body. The body stream is deserialized into
 * a SharedAdLdapConfig and passed to the basic admin service with the current sitting.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminSaveAdLdapConfig : AsyncAuthenticatedPostHandler<bool?>
    {
        public BasicAdminSaveAdLdapConfig()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting,
            NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The body stream is consumed here, before the service call. The deserialized object
            // goes to the service as it is, and no query parameters are consulted.
            SharedAdLdapConfig config = appContext.MotherShip.Serializer.Deserialize<SharedAdLdapConfig>(body);
            return appContext.MotherShip.BasicAdmin.SaveAdLdapConfig(sitting, config);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveAdLdapConfig";
        }
    }
}
