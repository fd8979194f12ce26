/*
 * Commits one server object version with a message. Respond reads the version id and the commit
 * message from the request parameters and passes both, with the caller's sitting, to the workflow
 * admin server. It returns that server's task unchanged. The constructor hands the ADMINISTRATION
 * access level to the base handler.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Server.Extensions;

    using Communication;
    using Communication.DC;
    using Communication.DC.WorkflowAdministration;

    using Framework.Diagnostic;


    using DC;

    public class WorkflowAdminCommitServerObjectVersion
        : AsyncAuthenticatedGetHandler<SharedFlowServerObjectVersion>
    {
        public WorkflowAdminCommitServerObjectVersion()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<SharedFlowServerObjectVersion>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // Both values come from the same parameter collection and are forwarded without being
            // checked here.
            var flowServerObjectVersionId = requestParameters.GetServerObjectVersionId();
            var commitMessage = requestParameters.GetAdminCommitMessage();

            return appContext.MotherShip.WorkflowAdminServer
                .CommitServerObjectVersion(sitting, flowServerObjectVersionId, commitMessage);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            // Fixed key string that matches the class name.
            return "WorkflowAdminCommitServerObjectVersion";
        }
    }
}
