/*
 * Drives Login.LoginMethod against a fake authentication server and fake web settings. The fake
 * accepts a pre-authenticated login only for one user name, one device id and the configured
 * shared secret, and it records the client type it was given. A successful answer therefore shows
 * that the domain part was removed from the Windows name, that the secret came from the settings,
 * and that the client type came from the request URL. Two more calls, with an unknown user and
 * with another URL path, check that each returns a failure.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Web.Authenticator;
using ElbeRix.Flow.Client.Web.Authenticator.RequestCoordinator;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using Xunit;

namespace ElbeRix.Tests.Storage
{
    /// <summary>The web authenticator (ElbeRix.Flow.Client.Web.Authenticator) signing a Windows user in to the Flow server with the shared SSO secret.</summary>
    public class WebAuthenticatorTests
    {
        private sealed class Settings : IWebConfig
        {
            /// <summary>
            /// Only the shared-secret setting has a value; every other name gives null.
            /// </summary>
            public string GetAppConfigSetting(string name) => name == "ssoCommonSecret" ? "sso-secret" : null;
        }

        /// <summary>The Flow server: knows jane, takes a pre-authenticated login only with the shared secret.</summary>
        private sealed class FlowServer : IAuthenticationServer
        {
            /// <summary>
            /// The client type from the last pre-authenticated call, kept for the assertion.
            /// </summary>
            public SharedClientType? ClientType;

            public Task<FlowServerResponse<SharedSession>> LogInPreAuthenticated(string userName, string deviceId, SharedClientType operatingSystem, string commonSecret)
            {
                ClientType = operatingSystem;
                // Succeeds only when all three inputs match; any mismatch returns a ServerCrush
                // failure.
                return Task.FromResult(userName == "jane" && deviceId == "dev1" && commonSecret == "sso-secret"
                    ? new FlowServerResponse<SharedSession>(new SharedSession { Login = "jane", UserFullName = "Jane Doe", SessionKey = Guid.NewGuid(), SittingKey = Guid.NewGuid() })
                    : new FlowServerResponse<SharedSession>(ElbeRix.Flow.Communication.Failures.ServerFailure.ServerCrush("refused")));
            }

            /// <summary>
            /// The remaining members throw, so the test fails if the login uses any path other than
            /// the pre-authenticated one.
            /// </summary>
            public Task<FlowServerResponse<SharedRequiredCredentialCollection>> GetExternalCredentialsInfo(string userName, SharedClientType clientType) => throw new NotSupportedException();
            public Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration() => throw new NotSupportedException();
            public Task<FlowServerResponse<SharedServerInfo>> GetServerInfo() => throw new NotSupportedException();
            public Task<FlowServerResponse<SharedSession>> LogIn(string userName, string deviceId, string deviceName, SharedClientType operatingSystem, SharedFlowCredential flowCredential, bool slimLogin) => throw new NotSupportedException();
            public Task<FlowServerResponse<SharedSession>> LogInWithOpenid(string idToken, string deviceId, string deviceName, SharedClientType operatingSystem) => throw new NotSupportedException();
            public Task<FlowServerResponse<SharedSession>> LogInWithOpenidWithExternalCredentials(string deviceId, string deviceName, SharedClientType operatingSystem, SharedOpenIdFlowCredential openIdFlowCredential) => throw new NotSupportedException();
            public Task<FlowServerResponse<string>> LogOut(Guid sessionKey, Guid sittingKey) => throw new NotSupportedException();
            public Task<FlowServerResponse<SharedSession>> RestoreSession(Guid sittingKey) => throw new NotSupportedException();
            public Task<FlowServerResponse<bool?>> TakeSession(Guid sessionKey, Guid sittingKey) => throw new NotSupportedException();
            public Task<FlowServerVoidResponse> ValidateSitting(Guid sittingKey) => throw new NotSupportedException();
        }

        [Fact]
        public async Task ReturnsTheServersSessionForADomainUserOfTheWebClient()
        {
            var server = new FlowServer();
            var login = new Login(server, new AspNetSsoRequestCoordinator(), new Settings());

            // "DOMAIN\\jane" succeeds only if the server receives the bare name, since the fake
            // compares the user name exactly.
            var answer = await login.LoginMethod("DOMAIN\\jane", new Uri("http://localhost/webclient/"), "dev1");
            Assert.Null(answer.Failure);
            Assert.Equal("jane", answer.Result.User);
            Assert.Equal("Jane Doe", answer.Result.UserName);
            // The /webclient/ path is expected to map to the web client type.
            Assert.Equal(SharedClientType.ClientWeb, server.ClientType);

            // Unknown user: the server's failure comes back in the answer.
            Assert.NotNull((await login.LoginMethod("DOMAIN\\john", new Uri("http://localhost/webclient/"), "dev1")).Failure);
            // A URL path outside /webclient/ gives this exact failure message.
            Assert.Equal("Cannot determine the client type for this login.", (await login.LoginMethod("DOMAIN\\jane", new Uri("http://localhost/other/"), "dev1")).Failure.Message);
        }
    }
}
