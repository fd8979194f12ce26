/*
 * Streams a version's data to the admin server. The version id comes from the request parameters.
 * DistributeVersionData receives a callback that copies the POST body into whatever stream it
 * supplies. Respond is async so that the result can be awaited and returned.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Specialized;
    using System.IO;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Server.Extensions;

    using Communication;
    using Communication.DC;

    using Framework.Diagnostic;


    using DC;

    public class WorkflowAdminDistributeVersionData : AsyncAuthenticatedPostHandler<bool?>
    {
        public WorkflowAdminDistributeVersionData()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override async Task<FlowServerResponse<bool?>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            Stream body,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            var flowServerObjectVersionId = requestParameters.GetServerObjectVersionId();

            return await appContext.MotherShip.WorkflowAdminServer.DistributeVersionData(
                sitting,
                flowServerObjectVersionId,
                async s =>
                {
                    await body.CopyToAsync(s);
                });
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminDistributeVersionData";
        }
    }
}
