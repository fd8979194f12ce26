/*
 * Handles an administrator POST that deletes a user profile. The body is deserialized into a
 * SharedUserProfile, and the BasicAdmin service receives it with the caller's sitting. The handler
 * awaits that call with ConfigureAwait(false) and returns the result.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminDeleteUserProfile : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructor

        /// <summary>
        /// Hands the Administrator access level to the base handler.
        /// </summary>
        public BasicAdminDeleteUserProfile() : base(SharedAccessLevel.Administrator) { }

        #endregion ////////////////////////////////////////////////

        #region Implementation of AsyncBaseHandler

        protected override async Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting, System.Collections.Specialized.NameValueCollection requestParameters,
            System.IO.Stream body, System.Web.HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // Deserialization finishes before the delete call starts.
            var user = appContext.MotherShip.Serializer.Deserialize<SharedUserProfile>(body);
            return await appContext.MotherShip.BasicAdmin.DeleteUserProfile(sitting, user).ConfigureAwait(false);
        }

        /// <summary>
        /// Fixed key the base handler receives for its performance measurement of this endpoint.
        /// </summary>
        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminDeleteUserProfile";
        }

        #endregion ////////////////////////////////////////////////
    }
}
