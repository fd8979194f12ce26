/*
 * Returns the data field names of a workflow. The workflow identity and custom property name from
 * the request parameters go to the portal data source service. Its synchronous result is wrapped
 * in a completed task.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Portal.DataSource
{
    // ReSharper disable once UnusedMember.Global - API method
    public class PortalDataSourceGetWorkflowDataFieldNames : AsyncPortalAuthenticatedGetHandler<IEnumerable<string>>
    {
        public PortalDataSourceGetWorkflowDataFieldNames() : base(SharedAccessLevel.Read)
        {
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "PortalDataSourceGetWorkflowDataFieldNames";
        }

        protected override Task<FlowServerResponse<IEnumerable<string>>> Respond(IAppContext appContext,
            ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {

            // The sitting is not used. Both values go to the service exactly as the extensions
            // return them, and any exception the service throws leaves Respond before a task is
            // created.
            return Task.FromResult(new FlowServerResponse<IEnumerable<string>>(
                appContext.MotherShip.PortalDataSourceService.GetWorkflowDataFieldNames(
                    requestParameters.GetWorkflowIdentity(), requestParameters.GetCustomPropertyName())));
        }
    }
}
