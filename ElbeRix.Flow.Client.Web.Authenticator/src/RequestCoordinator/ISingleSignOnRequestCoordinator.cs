/*
 * Declares the three lookups Login uses to turn a request into pre-authenticated sign-in inputs.
 */
namespace ElbeRix.Flow.Client.Web.Authenticator.RequestCoordinator
{
    using System;
    using System.Web;

    using ElbeRix.Flow.Communication.DC;

    public interface ISingleSignOnRequestCoordinator
    {
        SharedClientType GetDeviceType(Uri urlReferrer);

        string GetFlowLogin(string userIdentityName);

        string GetDeviceId(HttpRequest request);
    }
}
