/*
 * Lists menu configurations for the caller's sitting by delegating to the menu configuration
 * server and returning its task directly. No request parameter is read, so the list cannot be
 * filtered through this handler.
 */
using System.Collections.Generic;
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
    public class MenuConfigGetMenuConfigurations : AsyncAuthenticatedGetHandler<IEnumerable<SharedFlowMenuConfiguration>>
    {
        /// <summary>
        /// Passes SharedAccessLevel.Write to the base. The single-item, save and remove handlers in
        /// this folder pass the same level.
        /// </summary>
        public MenuConfigGetMenuConfigurations() : base(SharedAccessLevel.Write)
        {
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedFlowMenuConfiguration>>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.MenuConfigurationServer.GetMenuConfigurations(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MenuConfigGetMenuConfigurations";
        }

    }
}
