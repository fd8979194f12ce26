/*
 * Provides a synchronous HTTP handler base whose derived classes implement ProcessRequest and call
 * IsAuthorized to check HTTP Basic credentials before acting. Only users of the connector type or
 * with administrator access or higher can pass the check.
 */
using System;
using System.Net.Http.Headers;
using System.Text;
using System.Web;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.API.Connector
{
    public abstract class ConnectorBaseHandler : IHttpHandler
    {
        public abstract void ProcessRequest(HttpContext context);

        /// <summary>
        /// Returns true only when an Authorization header uses the Basic scheme, names an existing
        /// user with a stored password hash and an allowed type or access level, and the password
        /// matches that hash. Any exception along the way, such as a missing header parameter,
        /// invalid Base64 or a missing colon, makes the result false.
        /// </summary>
        protected bool IsAuthorized(HttpContext context)
        {
            try
            {
                var authHeader = context.Request.Headers["Authorization"];

                if (authHeader != null)
                {
                    var authHeaderVal = AuthenticationHeaderValue.Parse(authHeader);

                    // RFC 2617 sec 1.2, "scheme" name is case-insensitive
                    if (string.Equals(authHeaderVal.Scheme, "Basic", StringComparison.OrdinalIgnoreCase))
                    {
                        var decoded = Encoding.UTF8.GetString(Convert.FromBase64String(authHeaderVal.Parameter));
                        // The limit of 2 splits only at the first colon, so "svc:p:w" gives user
                        // "svc" and password "p:w". Without a colon only one element exists, and
                        // splits[1] below throws into the catch.
                        var splits = decoded.Split(new[] { ':' }, 2);

                        //The server user presenting its connector service credentials through Basic Authentication
                        var serverUser = context.GetAppContext().MotherShip.UserService.Get(splits[0]);

                        // A user without a stored hash is rejected before verification is
                        // attempted.
                        if (string.IsNullOrEmpty(serverUser.PasswordHash))
                        {
                            return false;
                        }

                        // Only a connector user or an administrator may act for a connector service.
                        if (serverUser.Type != SharedUserType.ApiConnector && serverUser.AccessLevel < SharedAccessLevel.Administrator)
                        {
                            return false;
                        }

                        var verified = HashProvider.VerifyHash(splits[1], serverUser.PasswordHash);

                        if (!verified)
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
            catch {
                return false;
            }
            return false;
        }

        /// <summary>
        /// False makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
    }
}
