/*
 * Saves a logo sent as the POST body on an administrator request. The body is deserialized into a
 * SharedLogo and handed with the caller's sitting to the BrandingServer, whose task is returned
 * without awaiting.
 */
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Branding
{
    public class BrandingSaveLogo : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BrandingSaveLogo() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override string GetPerformanceMeasurementKey()
        {
            return "BrandingSaveLogo";
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.IO.Stream body, System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The body must deserialize into the same SharedLogo type that BrandingGetLogo
            // returns.
            var logo = appContext.MotherShip.Serializer.Deserialize<SharedLogo>(body);
            return appContext.MotherShip.BrandingServer.SaveLogo(sitting, logo);
        }

        #endregion ////////////////////////////////////////////////
    }
}
