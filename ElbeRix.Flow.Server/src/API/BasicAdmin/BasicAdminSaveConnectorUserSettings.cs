/*
 * Saves a list of connector user settings posted in the body. The body is deserialized into a list
 * and handed to the basic admin service with the current sitting.
 */
using System.Collections.Generic;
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
    public class BasicAdminSaveConnectorUserSettings: AsyncAuthenticatedPostHandler<bool?>
    {
        public BasicAdminSaveConnectorUserSettings()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting,
            NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The body must be a list of SharedConnectorUserSettings. That is the same element
            // type the per-user get handler returns, so its output has the shape this handler
            // reads.
            List<SharedConnectorUserSettings> connectorUserSettings = appContext.MotherShip.Serializer.Deserialize<List<SharedConnectorUserSettings>>(body);
            // The sitting and the whole list go in one call, and the nullable boolean result is
            // returned unawaited.
            return appContext.MotherShip.BasicAdmin.SaveConnectorUserSettings(sitting, connectorUserSettings);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveConnectorUserSettings";
        }
    }
}
