/*
 * Retrieves the event configurations as a List of SharedEventConfiguration. It passes only the
 * sitting to the admin server and returns its task unchanged. No request parameter influences the
 * result here.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using Framework.Diagnostic;

    using ElbeRix.Flow.Communication;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Flow.Communication.DC.Administration;
    using ElbeRix.Flow.Server.DC;

    public class WorkflowAdminGetEventConfigurations
        : AsyncAuthenticatedGetHandler<List<SharedEventConfiguration>>
    {
        /// <summary>
        /// The constructor gives the base handler the ADMINISTRATION access level, like most
        /// handlers in this folder.
        /// </summary>
        public WorkflowAdminGetEventConfigurations()
            : base(SharedAccessLevel.ADMINISTRATION)
        {
        }

        protected override Task<FlowServerResponse<List<SharedEventConfiguration>>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.WorkflowAdminServer.GetEventConfigurations(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetEventConfigurations";
        }
    }
}
