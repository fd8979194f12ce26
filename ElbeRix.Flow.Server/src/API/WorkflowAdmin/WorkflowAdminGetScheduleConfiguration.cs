/*
 * Loads the schedule configuration of one server object. The id is read from the request
 * parameters and parsed here, then passed with the sitting to GetScheduleConfiguration, whose task
 * is returned.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using Communication;
    using Communication.DC;
    using Communication.DC.WorkflowAdministration;

    using Framework.Diagnostic;
    using Framework.Util;


    using DC;

    public class WorkflowAdminGetScheduleConfiguration
        : AsyncAuthenticatedGetHandler<SharedFlowServerObjectScheduleConfiguration>
    {
        public WorkflowAdminGetScheduleConfiguration()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<SharedFlowServerObjectScheduleConfiguration>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // Unlike the other handlers, this one reads the parameter by its literal name and
            // parses it with ParseShortGuid instead of using a request-parameter extension.
            // Changing the parameter name elsewhere therefore does not affect this line.
            var flowServerObjectId = requestParameters["ADMIN_SERVER_OBJECT_ID"].ParseShortGuid();

            return appContext.MotherShip.WorkflowAdminServer.GetScheduleConfiguration(sitting, flowServerObjectId);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetScheduleConfiguration";
        }
    }
}
