/*
 * Fetches the list of SharedConnectorSpecies through the admin server. No request parameter is
 * read, and only the sitting is passed along.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Communication;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Communication.DC.Administration;

    using Framework.Diagnostic;

    using ElbeRix.Flow.Server.DC;

    public class WorkflowAdminGetConnectorSpecies : AsyncAuthenticatedGetHandler<List<SharedConnectorSpecies>>
    {
        public WorkflowAdminGetConnectorSpecies()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<List<SharedConnectorSpecies>>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // The task is returned directly instead of awaited, so this method adds no async state
            // machine of its own. Its result type must stay identical to the admin server's return
            // type.
            return appContext.MotherShip.WorkflowAdminServer.GetConnectorSpecies(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetConnectorSpecies";
        }
    }
}
