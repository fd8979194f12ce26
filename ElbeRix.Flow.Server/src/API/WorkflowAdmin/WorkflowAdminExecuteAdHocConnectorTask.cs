/*
 * Runs a connector task on demand. The POST body is deserialized into a SharedAdHocConnectorTask
 * and passed to ExecuteAdHocConnectorTaskAsync. The PackedContent response from that call is
 * awaited and returned.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Specialized;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Server.Extensions;

    using Communication;
    using Communication.DC;
    using Communication.DC.WorkflowAdministration;

    using Framework.Diagnostic;
    using Framework.Serialization;


    using DC;

    public class WorkflowAdminExecuteAdHocConnectorTask : AsyncAuthenticatedPostHandler<PackedContent>
    {
        public WorkflowAdminExecuteAdHocConnectorTask()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override async Task<FlowServerResponse<PackedContent>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            Stream body,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            var sharedAdHocConnectorTask = appContext.MotherShip.Serializer.Deserialize<SharedAdHocConnectorTask>(body);

            return await appContext.MotherShip.WorkflowAdminServer.ExecuteAdHocConnectorTaskAsync(
                sitting, sharedAdHocConnectorTask, CancellationToken.None).ConfigureAwait(false);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminExecuteAdHocConnectorTask";
        }
    }
}
