/*
 * Saves a menu configuration sent as the POST body. The body is deserialized into a
 * SharedFlowMenuConfiguration with the mother ship's serializer, then handed with the sitting to
 * the menu configuration server. The server's nullable bool task is returned as is.
 */
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Flow.Server.API.MenuConfiguration
{
    public class MenuConfigSaveMenuConfiguration : AsyncAuthenticatedPostHandler<bool?>
    {
        public MenuConfigSaveMenuConfiguration() : base(SharedAccessLevel.Write)
        {
        }
        
        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The whole object is built from the body before the save call starts. Nothing runs
            // between deserialization and the hand-off to the server.
            var flowConfiguration =
                appContext.MotherShip.Serializer.Deserialize<SharedFlowMenuConfiguration>(body);
            return appContext.MotherShip.MenuConfigurationServer.SaveMenuConfiguration(sitting, flowConfiguration);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "MenuConfigSaveMenuConfiguration";
        }

    }
}
