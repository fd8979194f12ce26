/*
 * Returns the server's OpenID configuration as one SharedUltimateOpenIdConfiguration object rather
 * than a list. It gets this by passing only the sitting to the admin server's
 * GetOpenIdConfiguration and returning that task.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using Framework.Diagnostic;

    using ElbeRix.Flow.Communication;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Communication.DC.Administration;
    using ElbeRix.Flow.Server.DC;

    public class WorkflowAdminGetOpenIdConfiguration
        : AsyncAuthenticatedGetHandler<SharedUltimateOpenIdConfiguration>
    {
        public WorkflowAdminGetOpenIdConfiguration()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // No parameters are read, so the same sitting always leads to the same call.
            return appContext.MotherShip.WorkflowAdminServer.GetOpenIdConfiguration(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetOpenIdConfiguration";
        }
    }
}
