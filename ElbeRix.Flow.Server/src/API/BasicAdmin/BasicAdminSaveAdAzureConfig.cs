/*
 * Saves the AdAzure configuration posted in the request body. The body stream is deserialized into
 * a SharedAdAzureConfig and handed to the basic admin service with the current sitting.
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
    public class BasicAdminSaveAdAzureConfig : AsyncAuthenticatedPostHandler<bool?>
    {
        public BasicAdminSaveAdAzureConfig()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting,
            NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The serializer reads the body stream here, before any service call. The resulting
            // object is passed on exactly as deserialized, and no query parameters are consulted.
            SharedAdAzureConfig config = appContext.MotherShip.Serializer.Deserialize<SharedAdAzureConfig>(body);
            return appContext.MotherShip.BasicAdmin.SaveAdAzureConfig(sitting, config);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveAdAzureConfig";
        }
    }
}
