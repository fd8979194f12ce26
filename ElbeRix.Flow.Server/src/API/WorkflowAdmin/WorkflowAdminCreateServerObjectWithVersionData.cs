/*
 * Creates a server object together with its version data from a POST body. The body is
 * deserialized with the shared serializer into one SharedFlowServerObjectWithData. Its
 * SharedFlowServerObject and Data members then go to the admin server as separate arguments. The
 * admin server's task of a nullable bool is returned as the response.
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

    public class WorkflowAdminCreateServerObjectWithVersionData
        : AsyncAuthenticatedPostHandler<bool?>
    {
        public WorkflowAdminCreateServerObjectWithVersionData() 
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
            // The body is consumed here, before the admin server is reached. Both arguments of the
            // next call are taken from this one deserialized object.
            var flowServerObjectWithData =
                appContext.MotherShip.Serializer.Deserialize<SharedFlowServerObjectWithData>(body);

            return appContext.MotherShip.WorkflowAdminServer.CreateServerObjectWithVersionData(
                sitting, flowServerObjectWithData.SharedFlowServerObject, flowServerObjectWithData.Data);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminCreateServerObjectWithVersionData";
        }
    }
}
