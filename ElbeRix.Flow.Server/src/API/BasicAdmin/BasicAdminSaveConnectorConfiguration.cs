/*
 * Saves a connector configuration posted in the body. It returns validation results rather than a
 * simple flag, so callers receive what the service reports about the configuration.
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
    public class BasicAdminSaveConnectorConfiguration : AsyncAuthenticatedPostHandler<SharedConnectorValidationResults>
    {
        public BasicAdminSaveConnectorConfiguration()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<SharedConnectorValidationResults>> Respond(IAppContext appContext, ServerSitting sitting,
            NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Only the body is read; no query parameters feed into the save.
            SharedConnectorConfiguration connectorConfiguration = appContext.MotherShip.Serializer.Deserialize<SharedConnectorConfiguration>(body);
            // The validation results are produced by the service and returned unawaited, so any
            // fault also comes straight from the service.
            return appContext.MotherShip.BasicAdmin.SaveConnectorConfiguration(sitting, connectorConfiguration);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveConnectorConfiguration";
        }
    }
}
