/*
 * Saves a language from an authenticated POST. The body is deserialized into a SharedLanguage and
 * passed with the caller's sitting to the environment configuration server, whose nullable bool
 * task is returned.
 */
using System.IO;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminSaveLanguage : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        public BasicAdminSaveLanguage()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            SharedLanguage language = appContext.MotherShip.Serializer.Deserialize<SharedLanguage>(body);
            // Goes to EnvironmentConfigurationServer rather than BasicAdmin, even though the
            // handler sits with the BasicAdmin endpoints, so changes to language saving belong in
            // that service.
            return appContext.MotherShip.EnvironmentConfigurationServer.SaveLanguage(sitting, language);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveLanguage";
        }

        #endregion
    }
}
