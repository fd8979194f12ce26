/*
 * Returns the LDAP directory configuration for an administrator GET request. The BasicAdmin
 * service is asked with the caller's sitting alone, and its task is returned unawaited, so no
 * query parameter affects the result.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{   
    public class BasicAdminGetAdLdapConfig : AsyncAuthenticatedGetHandler<SharedAdLdapConfig>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BasicAdminGetAdLdapConfig() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Overrides of AsyncBaseHandler

        protected override Task<FlowServerResponse<SharedAdLdapConfig>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.BasicAdmin.GetAdLdapConfig(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            // Key string for performance measurement; BasicAdminGetAdAzureConfig returns the same
            // string.
            return "BasicAdminGetAdLdapConfig";
        }

        #endregion ////////////////////////////////////////////////
    }
}
