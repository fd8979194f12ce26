/*
 * Stores a new OpenID configuration from an authenticated POST. The body is deserialized into a
 * SharedUltimateOpenIdConfiguration and handed to BasicAdmin.SaveOpenIdConfiguration, whose task
 * is returned unawaited.
 */
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminSaveOpenIdConfiguration : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        public BasicAdminSaveOpenIdConfiguration()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveOpenIdConfiguration";
        }

        /// <summary>
        /// Uses the same configuration type that GetOpenIdConfiguration and
        /// BasicAdminOpenIdGetConfiguration return, so a client can send back the object it
        /// fetched.
        /// </summary>
        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, System.IO.Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            SharedUltimateOpenIdConfiguration configuration = appContext.MotherShip.Serializer.Deserialize<SharedUltimateOpenIdConfiguration>(body);
            // The configuration comes before the sitting here, while the matching getter takes
            // only the sitting.
            return appContext.MotherShip.BasicAdmin.SaveOpenIdConfiguration(configuration, sitting);
        }

        #endregion
    }

}
