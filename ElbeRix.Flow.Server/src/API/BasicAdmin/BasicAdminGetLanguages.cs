/*
 * Returns the languages for the current sitting. They are fetched from the environment
 * configuration server rather than from the basic admin service.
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
    public class BasicAdminGetLanguages : AsyncAuthenticatedGetHandler<List<SharedLanguage>>
    {
        public BasicAdminGetLanguages()
            : base(SharedAccessLevel.Official)
        {

        }

        protected override Task<FlowServerResponse<List<SharedLanguage>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // This is the same server that the language removal handler calls, so both handlers
            // work against one source.
            return appContext.MotherShip.EnvironmentConfigurationServer.GetLanguages(sitting);
        }
        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetLanguages";
        }
    }
}
