/*
 * Returns the application package Guid for the workflow version named in the request parameters,
 * by delegating to the admin server with the sitting.
 */
namespace ElbeRix.Flow.Server.API.WorkflowAdmin
{
    using System;
    using System.Collections.Specialized;
    using System.Threading.Tasks;

    using ElbeRix.Flow.Server.Extensions;

    using Communication;
    using Communication.DC;

    using Framework.Diagnostic;


    using DC;

    public class WorkflowAdminGetApplicationPackageId : AsyncAuthenticatedGetHandler<Guid>
    {
        public WorkflowAdminGetApplicationPackageId()
            : base(SharedAccessLevel.GUEST)
        {
        }

        protected override Task<FlowServerResponse<Guid>> Respond(
            IAppContext appContext,
            ServerSitting sitting,
            NameValueCollection requestParameters,
            System.Web.HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.WorkflowAdminServer
                .GetApplicationPackageId(sitting, requestParameters.GetWorkflowVersion());
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "WorkflowAdminGetApplicationPackageId";
        }
    }
}
