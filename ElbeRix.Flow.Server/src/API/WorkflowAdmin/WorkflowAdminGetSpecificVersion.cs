/*
 * Fetches one specific version of a server object. Both the server object id and the version id
 * are read from the request parameters and passed with the sitting to GetVersionOrNull. The
 * response is that call's task, returned without awaiting.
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

    public class WorkflowAdminGetSpecificVersion : AsyncAuthenticatedGetHandler<SharedFlowServerObjectVersion>
    {
        public WorkflowAdminGetSpecificVersion()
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
            var flowServerObjectId = requestParameters.GetServerObjectId();
            // Both ids are read and forwarded together. The admin server receives the pair, not
            // the version id alone as in the version-data handler.
            var flowServerObjectVersionId = requestParameters.GetServerObjectVersionId();

            return appContext.MotherShip.WorkflowAdminServer
                .GetVersionOrNull(sitting, flowServerObjectId, flowServerObjectVersionId);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetSpecificVersion";
        }
    }
}
