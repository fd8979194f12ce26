/*
 * Lists branding themes for an administrator GET request by asking the BrandingServer with the
 * caller's sitting. No query parameter is read, and the service task is returned directly.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Server.API.Branding
{
    public class BrandingGetThemes : AsyncAuthenticatedGetHandler<List<SharedTheme>>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BrandingGetThemes() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override string GetPerformanceMeasurementKey()
        {
            // Fixed key the base handler receives for performance measurement of this endpoint.
            return "BrandingGetThemes";
        }

        protected override Task<FlowServerResponse<List<SharedTheme>>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            return appContext.MotherShip.BrandingServer.GetThemes(sitting);
        }

        #endregion ////////////////////////////////////////////////
    }
}
