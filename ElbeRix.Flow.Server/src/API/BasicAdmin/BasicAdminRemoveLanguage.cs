/*
 * Removes a language by code through the environment configuration server. The code is read by the
 * GetLanguageCode parameter extension.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminRemoveLanguage : AsyncAuthenticatedGetHandler<bool?>
    {
        public BasicAdminRemoveLanguage()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The language code is the only request input. The nullable boolean result comes from
            // the server and is passed through unchanged.
            return appContext.MotherShip.EnvironmentConfigurationServer.RemoveLanguage(sitting, requestParameters.GetLanguageCode());
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminRemoveLanguage";
        }
    }
}
