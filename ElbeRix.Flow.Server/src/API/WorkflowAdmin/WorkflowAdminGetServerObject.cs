/*
 * Looks up one server object by id. The object id and an archive flag are read from the GET
 * parameters, and both go with the sitting to GetServerObjectOrNull. The task from that call is
 * returned as the response.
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

    public class WorkflowAdminGetServerObject : AsyncAuthenticatedGetHandler<SharedFlowServerObject>
    {
        public WorkflowAdminGetServerObject()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<SharedFlowServerObject>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            var flowServerObjectId = requestParameters.GetServerObjectId();
            // The archive flag is forwarded as read. Its effect on the lookup is decided by the
            // admin server, not here.
            var isWithArchive = requestParameters.GetIsWithArchive();

            return appContext.MotherShip.WorkflowAdminServer
                .GetServerObjectOrNull(sitting, flowServerObjectId, isWithArchive);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetServerObject";
        }
    }
}
