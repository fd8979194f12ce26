/*
 * Resolves a server object from one of its version ids. The version id is read from the request
 * parameters and passed to GetServerObjectFromVersionIdentity. The result comes back as a
 * SharedFlowServerObjectWrapper rather than a bare SharedFlowServerObject.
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

    public class WorkflowAdminGetServerObjectFromVersionId
        : AsyncAuthenticatedGetHandler<SharedFlowServerObjectWrapper>
    {
        public WorkflowAdminGetServerObjectFromVersionId()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<SharedFlowServerObjectWrapper>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // Only the version id is needed; no server object id is read. The admin server derives
            // the object from the version.
            var flowServerObjectVersionId = requestParameters.GetServerObjectVersionId();

            return appContext.MotherShip.WorkflowAdminServer
                .GetServerObjectFromVersionIdentity(sitting, flowServerObjectVersionId);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetServerObjectFromVersionId";
        }
    }
}
