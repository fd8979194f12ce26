/*
 * Handles an administrator POST that deletes a connector configuration. The request body is
 * deserialized into a SharedConnectorConfiguration and passed with the caller's sitting to the
 * BasicAdmin service. The service's task is returned directly rather than awaited, so no extra
 * async state machine is built here.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminDeleteConnectorConfiguration : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructor

        public BasicAdminDeleteConnectorConfiguration() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.IO.Stream body, System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The whole object read from the body is handed to the delete call, and no field is
            // checked here before the service sees it.
            var state = appContext.MotherShip.Serializer.Deserialize<SharedConnectorConfiguration>(body);
            return appContext.MotherShip.BasicAdmin.DeleteConnectorConfiguration(sitting, state);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminDeleteConnectorConfiguration";
        }

        #endregion ////////////////////////////////////////////////
    }
}
