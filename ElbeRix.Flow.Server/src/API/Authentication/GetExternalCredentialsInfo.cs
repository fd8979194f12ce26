/*
 * Answers a GET asking which credentials a user's external login requires. The user name and
 * client type are read from the query string and passed to the authentication server, whose task
 * is returned without awaiting.
 */
using System.Threading.Tasks;
using System.Web;

using ElbeRix.Framework.Diagnostic;

using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Server.Extensions;

namespace ElbeRix.Flow.Server.API.Authentication
{
    public class GetExternalCredentialsInfo : AsyncBaseHandler<SharedRequiredCredentialCollection>
    {
        #region Constructors

        #endregion

        #region Overriders

        /// <summary>
        /// Overrides ProcessRequest directly on the raw HttpContextBase, so no sitting is received
        /// and no access level is set. The client type comes from GetClientType, whereas the login
        /// handlers use GetOperatingSystem.
        /// </summary>
        public override Task<FlowServerResponse<SharedRequiredCredentialCollection>> ProcessRequest(HttpContextBase context, TimeMeasurement timeMeasurement)
        {
            string login = context.Request.QueryString.GetUserName();
            SharedClientType clientType = context.Request.QueryString.GetClientType();

            return context.GetAppContext().MotherShip.AuthenticationServer.GetExternalCredentialsInfo(login, clientType);
        }

        public override string GetExpectedHttpMethodType()
        {
            return "GET";
        }

        protected override string GetPerformanceMeasurementKey()
        {
            return "GetExternalCredentialsInfo";
        }

        #endregion
    }
}
