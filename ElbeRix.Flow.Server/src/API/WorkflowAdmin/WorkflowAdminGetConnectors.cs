/*
 * Returns the designer connectors as a List of SharedDesignerConnector. Only the sitting is passed
 * to the admin server.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using Communication;
    using Communication.DC;

    using Framework.Diagnostic;


    using DC;

    public class WorkflowAdminGetConnectors : AsyncAuthenticatedGetHandler<List<SharedDesignerConnector>>
    {
        public WorkflowAdminGetConnectors()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<List<SharedDesignerConnector>>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            // Nothing is read from the request here, so every call with the same sitting reaches
            // GetConnectors with the same argument.
            return appContext.MotherShip.WorkflowAdminServer.GetConnectors(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetConnectors";
        }
    }
}
