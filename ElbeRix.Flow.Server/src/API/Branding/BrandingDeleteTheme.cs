/*
 * Deletes a branding theme on an administrator GET request. The theme id is taken from the query
 * parameters and passed with the caller's sitting to the BrandingServer.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Branding
{
    public class BrandingDeleteTheme : AsyncAuthenticatedGetHandler<bool?>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BrandingDeleteTheme() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override string GetPerformanceMeasurementKey()
        {
            return "BrandingDeleteTheme";
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // GetThemeId reads the id exactly as BrandingActivateTheme does, and the service task
            // is returned unawaited.
            return appContext.MotherShip.BrandingServer.DeleteTheme(sitting, requestParameters.GetThemeId());
        }

        #endregion ////////////////////////////////////////////////
    }
}
