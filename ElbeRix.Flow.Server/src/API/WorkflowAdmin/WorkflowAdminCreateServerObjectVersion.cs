/*
 * Reads four values from the GET request parameters: a server object id, a version id, a source
 * version id and a force flag. It passes them with the sitting to CreateServerObjectVersion and
 * returns that task as it is. Most handlers in this folder share this shape: the constructor fixes
 * the access level for the base class, Respond gathers parameters and delegates, and
 * GetPerformanceMeasurementKey returns a constant.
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

    public class WorkflowAdminCreateServerObjectVersion
        : AsyncAuthenticatedGetHandler<SharedFlowServerObjectVersion>
    {
        public WorkflowAdminCreateServerObjectVersion()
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
            var flowServerObjectVersionId = requestParameters.GetServerObjectVersionId();
            var flowServerObjectVersionSourceId = requestParameters.GetServerObjectVersionSourceId();
            // The flag is forwarded exactly as read. What it changes is decided inside
            // CreateServerObjectVersion, not here.
            var forceCreateVersion = requestParameters.GetForceCreateVersion();

            return appContext.MotherShip.WorkflowAdminServer.CreateServerObjectVersion(
                sitting, flowServerObjectId, flowServerObjectVersionId, flowServerObjectVersionSourceId, forceCreateVersion);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminCreateServerObjectVersion";
        }
    }
}
