/*
 * Returns schedule configurations for flow server objects from the basic admin service for the
 * current sitting. No query parameters are read.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetWorkflowSchedule : AsyncAuthenticatedGetHandler<IEnumerable<SharedFlowServerObjectScheduleConfiguration>>
    {
        public BasicAdminGetWorkflowSchedule()
            : base(SharedAccessLevel.Official)
        {
        }

        protected override Task<FlowServerResponse<IEnumerable<SharedFlowServerObjectScheduleConfiguration>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The call is GetScheduleConfigurations, and the whole enumerable comes back in one
            // unawaited task.
            return appContext.MotherShip.BasicAdmin.GetScheduleConfigurations(sitting);
        }
        
        protected override string GetPerformanceMeasurementKey()
        {
            // The measurement key is WorkflowAdminGetScheduleConfiguration rather than the class
            // name, so search for that string when looking for this endpoint's timings.
            return "WorkflowAdminGetScheduleConfiguration";
        }
    }
}
