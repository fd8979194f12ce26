/*
 * Returns the OpenID configuration through the BasicAdmin service for an authenticated GET. The
 * caller's sitting is passed along so the service can act for that session.
 */
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminOpenIdGetConfiguration : AsyncAuthenticatedGetHandler<SharedUltimateOpenIdConfiguration>
    {
        #region Constructors

        /// <summary>
        /// Requires SharedAccessLevelNormalUser, where the unauthenticated GetOpenIdConfiguration
        /// handler requires no level.
        /// </summary>
        public BasicAdminOpenIdGetConfiguration()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.BasicAdmin.GetOpenIdConfiguration(sitting);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            // The key word order, "GetOpenId", differs from the class name "OpenIdGet", so a
            // search by class name will not find these measurements.
            return "BasicAdminGetOpenIdConfiguration";
        }

        #endregion
    }

}
