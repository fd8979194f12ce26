/*
 * Publishes a server object. The POST body is deserialized into a
 * SharedFlowServerObjectPublication, which is passed whole, with the sitting, to the admin
 * server's PublishServerObject. The nullable-bool task from that call is returned as the response.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Specialized;
    using System.IO;
    using System.Threading.Tasks;

    using Communication;
    using Communication.DC;
    using Communication.DC.WorkflowAdministration;

    using Framework.Diagnostic;
    using Framework.Serialization;


    using DC;

    public class WorkflowAdminPublishServerObject : AsyncAuthenticatedPostHandler<bool?>
    {
        public WorkflowAdminPublishServerObject()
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
            // Every publication detail comes from the body. No request parameter is read, so the
            // body alone decides what is published.
            var sharedFlowServerObjectPublication =
                appContext.MotherShip.Serializer.Deserialize<SharedFlowServerObjectPublication>(body);

            return appContext.MotherShip.WorkflowAdminServer.PublishServerObject(
                sitting, sharedFlowServerObjectPublication);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminPublishServerObject";
        }
    }
}
