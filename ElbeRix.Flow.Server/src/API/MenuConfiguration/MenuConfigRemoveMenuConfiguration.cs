/*
 * Removes a menu configuration through a GET handler. The id comes from the request parameters via
 * GetMenuConfigId and goes with the sitting to the menu configuration server. The server's
 * nullable bool task is returned unchanged.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Flow.Server.API.MenuConfiguration
{
    public class MenuConfigRemoveMenuConfiguration : AsyncAuthenticatedGetHandler<bool?>
    {
        public MenuConfigRemoveMenuConfiguration() : base(SharedAccessLevel.Write)
        {
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Uses the same id extraction as the single-configuration read handler, so both take
            // the id from the same request parameter.
            var menuConfigId = requestParameters.GetMenuConfigId();
            return appContext.MotherShip.MenuConfigurationServer.RemoveMenuConfiguration(sitting, menuConfigId);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MenuConfigRemoveMenuConfiguration";
        }

    }
}
