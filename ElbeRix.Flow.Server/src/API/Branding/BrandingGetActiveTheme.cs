/*
 * Returns the active branding theme on a GET request. This handler gives the base the Any access
 * level, the only handler in these files to do so, and asks the BrandingServer with the caller's
 * sitting alone.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Branding
{
    public class BrandingGetActiveTheme : AsyncAuthenticatedGetHandler<SharedTheme>
    {
        #region Constructor

        public BrandingGetActiveTheme() : base(SharedAccessLevel.Any) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override string GetPerformanceMeasurementKey()
        {
            // The performance key string is the same one BrandingActivateTheme returns.
            return "BrandingActivateTheme";
        }

        protected override Task<FlowServerResponse<SharedTheme>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The service task is returned directly, with no query parameter read.
            return appContext.MotherShip.BrandingServer.GetActiveTheme(sitting);
        }

        #endregion ////////////////////////////////////////////////
    }
}
