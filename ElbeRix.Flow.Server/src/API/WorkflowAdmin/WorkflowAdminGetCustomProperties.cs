/*
 * Returns the custom properties as a List of SharedCustomProperty. Only the sitting is handed to
 * the admin server, and that task is returned as it is.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using Communication;
    using Communication.DC;
    using Communication.DC.Administration;

    using Framework.Diagnostic;


    using DC;

    public class WorkflowAdminGetCustomProperties : AsyncAuthenticatedGetHandler<List<SharedCustomProperty>>
    {
        public WorkflowAdminGetCustomProperties()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<List<SharedCustomProperty>>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // There is no await, so the response type here must match what GetCustomProperties
            // returns.
            return appContext.MotherShip.WorkflowAdminServer.GetCustomProperties(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetCustomProperties";
        }
    }
}
