/*
 * Answers an authenticated GET by asking MotherShip's ApplicationPackageServer whether the menu
 * configuration named in the request is an application package, passing PerformWorkflows as the
 * access level to the base handler.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

namespace ElbeRix.Flow.Server.API.ApplicationPackage
{
    public class MenuIsApplicationPackage : AsyncAuthenticatedGetHandler<bool?>
    {
        public MenuIsApplicationPackage() : base(SharedAccessLevel.PerformWorkflows)
        {

        }

        protected override string GetPerformanceMeasurementKey()
        {
            // Key for this handler's performance measurement, matching the class name.
            return "MenuIsApplicationPackage";
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting,
           NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The task is returned without awaiting, so the result and any fault come straight
            // from the server call.
            return appContext.MotherShip.ApplicationPackageServer.MenuIsApplicationPackage(requestParameters.GetMenuConfigId(), sitting);
        }
    }
}
