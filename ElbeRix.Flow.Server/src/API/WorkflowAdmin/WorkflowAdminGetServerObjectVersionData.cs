/*
 * Returns the data of one server object version as a string. The version id comes from the request
 * parameters and is passed with the sitting to GetServerObjectVersionData, whose task is returned
 * unchanged.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Server.Extensions;

    using Communication;
    using Communication.DC;

    using Framework.Diagnostic;


    using DC;

    public class WorkflowAdminGetServerObjectVersionData : AsyncAuthenticatedGetHandler<string>
    {
        public WorkflowAdminGetServerObjectVersionData()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<string>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // This is the same parameter reader used by the commit, create and distribute
            // handlers, so all of them expect the version id under one name.
            var flowServerObjectVersionId = requestParameters.GetServerObjectVersionId();

            return appContext.MotherShip.WorkflowAdminServer
                .GetServerObjectVersionData(sitting, flowServerObjectVersionId);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetServerObjectVersionData";
        }
    }
}
