/*
 * Replaces a user's roles from an authenticated POST. The role list comes from the body, the
 * target user name comes from the request parameters, and both go with the caller's sitting to
 * BasicAdmin.SetRoles.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.BasicAdmin
{
    public class BasicAdminSetRoles : AsyncAuthenticatedPostHandler<bool?>
    {
        #region Constructors

        public BasicAdminSetRoles()
            : base(Communication.DC.SharedAccessLevel.SharedAccessLevelNormalUser)
        { }

        #endregion

        #region Overriders

        protected override Task<FlowServerResponse<bool?>> Respond(IAppContext appContext, ServerSitting sitting,System.Collections.Specialized.NameValueCollection requestParameters,Stream body, HttpResponseBase response, TimeMeasurement timeMeasurement)
        {
            // The body is deserialized as IEnumerable<SharedRole>, so the concrete collection type
            // depends on the serializer.
            IEnumerable<SharedRole> roles = appContext.MotherShip.Serializer.Deserialize<IEnumerable<SharedRole>>(body);
            // The target user is named by the request, not taken from the sitting, so one caller
            // can set another user's roles if the service allows it.
            return appContext.MotherShip.BasicAdmin.SetRoles(sitting, requestParameters.GetUserName(), roles);
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "BasicAdminSetRoles";
        }

        #endregion
    }
}
