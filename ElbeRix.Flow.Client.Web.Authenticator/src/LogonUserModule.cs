namespace ElbeRix.Flow.Client.Web.Authenticator
{
    using System;
    using System.Security.Principal;
    using System.Web;

    /// <summary>
    /// Windows authentication belongs to the web server: IIS sets the Windows user itself. A host
    /// without it (Mono) names the signed-in user in the LOGON_USER server variable ("DOMAIN\user"),
    /// which becomes the request's user here; a request without one stays anonymous.
    /// </summary>
    public class LogonUserModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += OnAuthenticateRequest;
        }

        private static void OnAuthenticateRequest(object sender, EventArgs e)
        {
            var context = ((HttpApplication)sender).Context;
            var logonUser = context.Request.ServerVariables["LOGON_USER"];
            if ((context.User == null || !context.User.Identity.IsAuthenticated) && !string.IsNullOrEmpty(logonUser))
            {
                context.User = new GenericPrincipal(new GenericIdentity(logonUser, "Negotiate"), new string[0]);
            }
        }

        public void Dispose()
        {
        }
    }
}
