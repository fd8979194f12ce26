/*
 * Saves a user profile from an authenticated POST. The body is deserialized into a
 * SharedUserProfile and passed with the caller's sitting to BasicAdmin.SaveUserProfile. The
 * resulting nullable bool task is returned without awaiting.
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
    public class BasicAdminSaveUserProfile : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        public BasicAdminSaveUserProfile()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters, System.IO.Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Which user the profile belongs to is not read from the query string, so it can come
            // only from the body or the sitting inside the service.
            SharedUserProfile userProfile = appContext.MotherShip.Serializer.Deserialize<SharedUserProfile>(body);
            return appContext.MotherShip.BasicAdmin.SaveUserProfile(sitting, userProfile);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSaveUserProfile";
        }

        #endregion
    }
}
