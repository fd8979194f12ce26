/*
 * Removes a server folder. The POST body is deserialized into a SharedFlowServerFolder, and that
 * object, not just an id, is passed with the sitting to RemoveServerObjectFolder. The resulting
 * nullable-bool task becomes the response.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Specialized;
    using System.IO;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Server.Extensions;

    using Communication;
    using Communication.DC;
    using Communication.DC.WorkflowAdministration;

    using Framework.Diagnostic;
    using Framework.Serialization;


    using DC;

    public class WorkflowAdminRemoveServerFolder : AsyncAuthenticatedPostHandler<bool?>
    {
        public WorkflowAdminRemoveServerFolder()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<bool?>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            Stream body,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            var sharedFlowServerFolder =
                appContext.MotherShip.Serializer.Deserialize<SharedFlowServerFolder>(body);

            // The handler's name says folder, while the called method is RemoveServerObjectFolder.
            // The deserialized folder is handed over exactly as received.
            return appContext.MotherShip.WorkflowAdminServer.RemoveServerObjectFolder(sitting, sharedFlowServerFolder);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminRemoveServerFolder";
        }
    }
}
