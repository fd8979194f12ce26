/*
 * Saves a branding theme sent as the POST body on an administrator request. The body is
 * deserialized into a SharedTheme, the type that BrandingGetThemes lists and
 * BrandingGetActiveTheme returns. It is then passed with the caller's sitting to the
 * BrandingServer.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Branding
{
    public class BrandingSaveTheme : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BrandingSaveTheme() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override string GetPerformanceMeasurementKey()
        {
            return "BrandingSaveTheme";
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.IO.Stream body, System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            var theme = appContext.MotherShip.Serializer.Deserialize<SharedTheme>(body);
            // The service task is returned directly, so its result is the handler's response.
            return appContext.MotherShip.BrandingServer.SaveTheme(sitting, theme);
        }

        #endregion ////////////////////////////////////////////////
    }
}
