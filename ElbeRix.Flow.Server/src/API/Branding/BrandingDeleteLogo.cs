/*
 * Deletes a logo on an administrator POST whose body holds the logo's Guid. The Guid is
 * deserialized from the body and passed with the sitting to the BrandingServer, whose task is
 * returned without awaiting.
 */
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.Branding
{
    public class BrandingDeleteLogo : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BrandingDeleteLogo() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override string GetPerformanceMeasurementKey()
        {
            return "BrandingDeleteLogo";
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.IO.Stream body, System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Theme deletion takes its id from the query, but the logo id is read from the request
            // body.
            var logoId = appContext.MotherShip.Serializer.Deserialize<System.Guid>(body);
            return appContext.MotherShip.BrandingServer.DeleteLogo(sitting, logoId);
        }

        #endregion ////////////////////////////////////////////////
    }
}
