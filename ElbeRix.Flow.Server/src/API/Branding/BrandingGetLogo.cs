/*
 * Returns a SharedLogo from the BrandingServer for the caller's sitting on an administrator GET
 * request. BrandingGetLogoContent streams raw bytes, whereas this result goes through the base
 * handler's own SendSuccess.
 */
using ElbeRix.Flow.Server.DC;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Branding
{
    public class BrandingGetLogo : AsyncAuthenticatedGetHandler<SharedLogo>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BrandingGetLogo() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override string GetPerformanceMeasurementKey()
        {
            return "BrandingGetLogo";
        }

        protected override Task<FlowServerResponse<SharedLogo>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.BrandingServer.GetLogo(sitting);
        }

        #endregion ////////////////////////////////////////////////
    }
}
