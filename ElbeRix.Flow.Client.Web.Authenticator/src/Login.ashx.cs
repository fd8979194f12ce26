/*
 * Signs in a user whom IIS has already authenticated against the Flow server and returns the
 * session to the browser. ProcessRequestAsync reads the identity name, referrer and device id from
 * the request and passes them to LoginMethod. LoginMethod maps these to a login and a device type
 * and calls LogInPreAuthenticated with a shared secret taken from settings. A successful session
 * is copied into a WebSharedSessionDto. Server failures and thrown exceptions both become a
 * WebAuthenticationFailure, and BaseHandler serializes either result.
 */
namespace ElbeRix.Flow.Client.Web.Authenticator
{
    using System;
    using System.Threading.Tasks;
    using System.Web;

    using ElbeRix.Flow.Client.Web.Authenticator.RequestCoordinator;
    using ElbeRix.Flow.Communication.Interfaces;
    using ElbeRix.Flow.Client.Remote.Default;
    using ElbeRix.Flow.Client.Remote;
    using ElbeRix.Framework.Json;
    using ElbeRix.Framework.Diagnostic;

    public class Login : BaseHandler
    {
        #region Private Properties
        private IAuthenticationServer authenticationServer { get; }

        private ISingleSignOnRequestCoordinator singelSignOnRequestCoordinator { get; }

        private IWebConfig webConfig { get; }
        #endregion

        #region Constructors
        /// <summary>
        /// ASP.NET uses this parameterless constructor, and because IsReusable is false it builds a
        /// new remote channel for every request.
        /// </summary>
        public Login() {
            var serializer = new JsonDotNetSerializer();
            var channelProvider = new WebChannelProvider();

            singelSignOnRequestCoordinator = new AspNetSsoRequestCoordinator();
            webConfig = new WebConfig();
            // The server address is read once here from the flowServerAddress setting.
            var remoteChannel = channelProvider.CreateRemoteChannel(webConfig.GetAppConfigSetting("flowServerAddress"), false);
            authenticationServer = new RemoteAuthenticationServer(remoteChannel, serializer, new NullDiagnosticConfiguration());
        }
        
        /// <summary>
        /// Lets callers supply all three dependencies instead of the concrete web implementations.
        /// </summary>
        public Login(IAuthenticationServer authenticationServer, ISingleSignOnRequestCoordinator singleSignOnRequestCoordinator, IWebConfig webConfig)
        {
            this.authenticationServer = authenticationServer;
            this.singelSignOnRequestCoordinator = singleSignOnRequestCoordinator;
            this.webConfig = webConfig;
        }
        #endregion

        #region Public Methods
        public override Task<WebAuthenticationResponse> ProcessRequestAsync(HttpContext context)
        {
            string userIdentityName = context.User.Identity.Name;
            var contextReqest = context.Request;
            Uri urlReferrer = contextReqest.UrlReferrer;
            // Yields "UNKNOWN" when the request has no DEVICE_ID header.
            string deviceId = this.singelSignOnRequestCoordinator.GetDeviceId(contextReqest);

            return this.LoginMethod(userIdentityName, urlReferrer, deviceId);
        }

        /// <summary>
        /// Takes plain values instead of an HttpContext, so it can be called without a live
        /// request.
        /// </summary>
        public async Task<WebAuthenticationResponse> LoginMethod(string contextName, Uri uriReferer, string deviceId)
        {
            try
            {
                // For a name without a backslash this is null, and the null login is passed on to
                // the server.
                var userLogin = this.singelSignOnRequestCoordinator.GetFlowLogin(contextName);
                // Throws ArgumentException for an unrecognised referrer, which the catch below
                // turns into a failure carrying that message.
                var deviceType = this.singelSignOnRequestCoordinator.GetDeviceType(uriReferer);                
                var serverResponse = await this.authenticationServer.LogInPreAuthenticated(userLogin, deviceId, deviceType, webConfig.GetAppConfigSetting("ssoCommonSecret"));
                if (serverResponse.IsSuccess)
                {
                    var session = serverResponse.Result;
                    // CustomProperties and CustomUserProperties are not filled here and stay null
                    // in the JSON.
                    var sharedSessionDto = new WebSharedSessionDto
                    {
                        SessionKey = session.SessionKey.ToString(),
                        SittingKey = session.SittingKey.ToString(),
                        UserName = session.UserFullName,
                        User = session.Login,
                        LanguageCode = session.LanguageCode,
                        AccessLevel = session.AccessLevel,
                        IsPublic = session.IsPublic,
                        Roles = session.AllUserRoles,
                        AdSynced = session.AdSynced
                    };
                    return new WebAuthenticationResponse
                    {
                        Result = sharedSessionDto
                    };
                }

                // Failure reports from the server are copied field by field, keeping both the
                // message and the detail text.
                return new WebAuthenticationResponse
                {
                    Failure = new WebAuthenticationFailure
                    {
                        Message = serverResponse.Failure.Message(),
                        DetailText = serverResponse.Failure.DetailText
                    }
                };
            } catch (Exception e)
            {
                // Exceptions carry only their message; DetailText stays null.
                return new WebAuthenticationResponse
                {
                    Failure = new WebAuthenticationFailure
                    {
                        Message = e.Message
                    }
                };
            }            
        }
        #endregion
    }    
}
