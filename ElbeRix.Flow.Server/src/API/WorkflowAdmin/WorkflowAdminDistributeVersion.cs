/*
 * Distributes one version of a server object. The POST body carries a distribution note, while the
 * server object id and version id travel as request parameters. All three, with the sitting, go to
 * DistributeVersion, and its nullable-bool task is returned directly.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Threading.Tasks;
    using ElbeRix.Flow.Server.Extensions;

    using Communication;
    using Communication.DC;

    using Framework.Diagnostic;
    using Framework.Serialization;


    using DC;

    public class WorkflowAdminDistributeVersion
        : AsyncAuthenticatedPostHandler<bool?>
    {
        public WorkflowAdminDistributeVersion()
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
            // The body holds only the note. A client must therefore send the ids as parameters and
            // the note as the body for the call to get all three values.
            var distributionNote = appContext.MotherShip.Serializer.Deserialize<String>(body);
            var flowServerObjectId = requestParameters.GetServerObjectId();
            var flowServerObjectVersionId = requestParameters.GetServerObjectVersionId();

            return appContext.MotherShip.WorkflowAdminServer.DistributeVersion(
                sitting, flowServerObjectId, flowServerObjectVersionId, distributionNote);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminDistributeVersion";
        }
    }
}
