/*
 * Lists connector configurations for an administrator GET request. The caller's sitting is the
 * only input passed to the BasicAdmin service, and the List it produces is returned through the
 * service's own task without awaiting.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Server.Extensions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetConnectorConfigurations : AsyncAuthenticatedGetHandler<List<SharedConnectorConfiguration>>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BasicAdminGetConnectorConfigurations() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Overrides of AsyncBaseHandler

        protected override Task<FlowServerResponse<List<SharedConnectorConfiguration>>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.BasicAdmin.GetConnectorConfigurations(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            // Fixed key the base handler receives for performance measurement of this endpoint.
            return "BasicAdminGetConnectorConfigurations";
        }

        #endregion ////////////////////////////////////////////////
    }
}
