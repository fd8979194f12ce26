/*
 * Lists the versions of one server object. The object id is read from the GET parameters and
 * passed with the sitting to GetAllVersions. The resulting task of an enumerable of
 * SharedFlowServerObjectVersion is returned directly.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Server.Extensions;

    using Communication;
    using Communication.DC;
    using Communication.DC.WorkflowAdministration;

    using Framework.Diagnostic;


    using DC;

    /// <summary>
    /// The result is typed as IEnumerable, and this handler neither orders, filters nor copies it.
    /// Whatever sequence the admin server produces becomes the response content.
    /// </summary>
    public class WorkflowAdminGetAllVersions : AsyncAuthenticatedGetHandler<IEnumerable<SharedFlowServerObjectVersion>>
    {
        public WorkflowAdminGetAllVersions()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedFlowServerObjectVersion>>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            var flowServerObjectId = requestParameters.GetServerObjectId();

            return appContext.MotherShip.WorkflowAdminServer.GetAllVersions(sitting, flowServerObjectId);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetAllVersions";
        }
    }
}
