/*
 * Derives single sign-on inputs from an HTTP request: a device id from a header, a client type
 * from the referrer URL, and a login from the identity name.
 */
namespace ElbeRix.Flow.Client.Web.Authenticator.RequestCoordinator
{
    using System;
    using System.Linq;
    using System.Web;

    using ElbeRix.Flow.Communication.DC;

    public class AspNetSsoRequestCoordinator : ISingleSignOnRequestCoordinator
    {
        public string GetDeviceId(HttpRequest request)
        {
            const string DEVICE_ID_HEADER_KEY = "DEVICE_ID";

            if (request.Headers.AllKeys.Contains(DEVICE_ID_HEADER_KEY))
            {
                return request.Headers[DEVICE_ID_HEADER_KEY];
            }

            // Used as the device id whenever the header is absent.
            return "UNKNOWN";
        }

        public SharedClientType GetDeviceType(Uri urlReferrerOrNull)
        {
            if (urlReferrerOrNull == null) {
                return SharedClientType.ClientUnknown;
            }

            var urlReferrerAbsolutePathLower = urlReferrerOrNull.AbsolutePath.ToLower();
            // For example, a referrer path "/Flow.Client.Web/login" lowercases to
            // "/flow.client.web/login", which contains "client.web" and gives ClientWeb. These web
            // checks run first, so a path that matches both web and portal text counts as
            // ClientWeb.
            if (urlReferrerAbsolutePathLower.Contains("client.web") || urlReferrerAbsolutePathLower.Contains(".webclient") || urlReferrerAbsolutePathLower.Contains("/webclient"))
            {
                return SharedClientType.ClientWeb;
            }

            if (urlReferrerAbsolutePathLower.Contains("client.portal") || urlReferrerAbsolutePathLower.Contains(".portal"))
            {
                return SharedClientType.ClientPortal;
            }

            // The localhost:4200 test reads the full absolute URI, including host and port, not
            // just the path.
            if (urlReferrerOrNull.AbsoluteUri.Contains("localhost:4200") || urlReferrerAbsolutePathLower.Contains(".portal2") || urlReferrerAbsolutePathLower.Contains(".Portal2"))
            {
                return SharedClientType.ClientPortal;
            }

            // Any other non-null referrer is rejected rather than mapped to ClientUnknown.
            throw new ArgumentException("Cannot determine the client type for this login.");
        }

        public string GetFlowLogin(string userIdentityName)
        {
            var backslashLocation = userIdentityName.IndexOf("\\");
            if (backslashLocation > -1)
            {
                // For "CORP\jdoe" the backslash is at index 4, so this returns Substring(5, 9 - 4
                // - 1), which is "jdoe". Only the first backslash splits the name.
                return userIdentityName.Substring(backslashLocation + 1, userIdentityName.Length - backslashLocation - 1);
            }

            return null;
        }
    }
}
