/*
 * Activates a branding theme through an administrator GET request. The theme id is read from the
 * query parameters and passed with the caller's sitting to the BrandingServer on MotherShip, whose
 * task is returned directly.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Branding
{
    public class BrandingActivateTheme : AsyncAuthenticatedGetHandler<bool?>
    {
        #region Constructor

        public BrandingActivateTheme() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override string GetPerformanceMeasurementKey()
        {
            return "BrandingActivateTheme";
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The id comes from the GetThemeId extension; BrandingDeleteTheme reads its id the
            // same way.
            return appContext.MotherShip.BrandingServer.ActivateTheme(sitting, requestParameters.GetThemeId());
        }

        #endregion ////////////////////////////////////////////////
    }
}
