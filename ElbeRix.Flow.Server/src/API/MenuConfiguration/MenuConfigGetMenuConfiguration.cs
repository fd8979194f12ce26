/*
 * Returns one menu configuration. Respond reads the menu configuration id with the GetMenuConfigId
 * extension on the request parameters. It passes that id and the sitting to the menu configuration
 * server and returns the server's task unchanged.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Flow.Server.API.MenuConfiguration
{
    public class MenuConfigGetMenuConfiguration : AsyncAuthenticatedGetHandler<SharedFlowMenuConfiguration>
    {
        public MenuConfigGetMenuConfiguration() : base(SharedAccessLevel.Write)
        {
        }

        protected override Task<FlowServerResponse<SharedFlowMenuConfiguration>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The id is read before the server call and passed on exactly as the extension returns
            // it. This handler adds no check of its own.
            var menuConfigId = requestParameters.GetMenuConfigId();
            return appContext.MotherShip.MenuConfigurationServer.GetMenuConfiguration(sitting, menuConfigId);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MenuConfigGetMenuConfiguration";
        }

    }
}
