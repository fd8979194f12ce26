/*
 * Lists help requests from the basic admin service for the current sitting. Administrator is the
 * access level given to the base handler.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetHelpRequests : AsyncAuthenticatedGetHandler<List<SharedHelpRequest>>
    {
        /// <summary>
        /// This is one of two handlers shown that hand Administrator rather than Official to the
        /// base handler.
        /// </summary>
        public BasicAdminGetHelpRequests()
            : base(SharedAccessLevel.Administrator)
        {

        }

        protected override Task<FlowServerResponse<List<SharedHelpRequest>>> Respond(IAppContext appContext, ServerSitting sitting, NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // No request parameters are read, and the list is not filtered here.
            return appContext.MotherShip.BasicAdmin.GetHelpRequests(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetHelpRequests";
        }
    }
}
