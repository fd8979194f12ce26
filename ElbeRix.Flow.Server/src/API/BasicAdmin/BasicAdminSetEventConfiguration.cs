/*
 * Stores an event configuration from an authenticated POST. The body is deserialized into a
 * SharedEventConfiguration and passed with the caller's sitting to
 * BasicAdmin.SetEventConfiguration, whose nullable bool task is returned.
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
    public class BasicAdminSetEventConfiguration : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        public BasicAdminSetEventConfiguration()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders
        /// <summary>
        /// This handler lists GetPerformanceMeasurementKey before Respond. Order has no effect on
        /// the overrides.
        /// </summary>
        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSetEventConfiguration";
        }

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, System.IO.Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The configuration is taken entirely from the body, with no request parameters read.
            SharedEventConfiguration eventConfiguration = appContext.MotherShip.Serializer.Deserialize<SharedEventConfiguration>(body);
            return appContext.MotherShip.BasicAdmin.SetEventConfiguration(sitting, eventConfiguration);
        }
        #endregion
    }
}
