/*
 * Returns the Azure directory configuration for an administrator GET request by asking the
 * BasicAdmin service with the caller's sitting. No request parameter is read, and the service's
 * task is returned directly.
 */
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminGetAdAzureConfig : AsyncAuthenticatedGetHandler<SharedAdAzureConfig>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BasicAdminGetAdAzureConfig() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Overrides of AsyncBaseHandler

        protected override Task<FlowServerResponse<SharedAdAzureConfig>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, HttpResponseBase response,
            TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.BasicAdmin.GetAdAzureConfig(sitting);
        }

        /// <summary>
        /// Key string handed to the base handler for performance measurement; it is the same string
        /// that BasicAdminGetAdLdapConfig returns.
        /// </summary>
        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminGetAdLdapConfig";
        }

        #endregion ////////////////////////////////////////////////
    }
}
