/*
 * Validates an Azure AD bearer token by asking Microsoft Graph for the token owner's profile. It
 * then maps that user principal name to a local login and checks that the login matches the
 * claimed user name. AzureAuthenticationProvider adds the token to every Graph request as a Bearer
 * Authorization header.
 */
#region references

using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Graph;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;

#endregion

namespace ElbeRix.Flow.Server.SharedServices.TokenEndpoints
{
    public class AzureActiveDirectoryEndpoint : ITokenEndpoint
    {
        private readonly bool IncludeDomain;
        private readonly IUserService userService;

        public AzureActiveDirectoryEndpoint(IUserService userService, bool includeDomain, ILoggingService loggingService)
        {
            IncludeDomain = includeDomain;
            LoggingService = loggingService;
            this.userService = userService;
        }

        public ILoggingService LoggingService { get; }

        /// <summary>
        /// Returns true only if Graph accepts the token, the schemed login is found in the user
        /// service and that user's Login equals userName exactly, case included. Any failure comes
        /// back as false, never as an exception.
        /// </summary>
        public async Task<bool> ValidateCredentials(string userName, SharedFlowCredential flowCredential)
        {
            var valid = false;
            var graphClient = new GraphServiceClient(new AzureAuthenticationProvider(flowCredential.BearerToken));

            try
            {
                // IncludeDomain decides whether the domain part of the principal name is kept when
                // it is turned into a local login.
                var currentAzureUser =
                    new SharedActiveDirectoryUsers(
                        UserLoginSchemer.GetSchemedUserLogin((await graphClient.Me.Request().GetAsync())
                            .UserPrincipalName, IncludeDomain));

                var u = userService.GetOrNull(currentAzureUser.FlowLogin);
                if (u != null && u.Login.Equals(userName))
                {
                    valid = true;
                }
            }
            catch (ServiceException e)
            {
                LoggingService.LogContextError(e.Message);
            }
            catch (Exception)
            {
                LoggingService.LogContextInfo("Azure login of " + userName +
                                              " failed, invalid access token or none user found registered in the system of the user.");
            }

            return valid;
        }
    }

    internal class AzureAuthenticationProvider : IAuthenticationProvider
    {
        private string BearerToken { get; set; }

        public AzureAuthenticationProvider(string bearerToken)
        {
            BearerToken = bearerToken;
        }

        /// <summary>
        /// Adding the header needs no I/O, but it still runs on a started task to fit the
        /// asynchronous interface.
        /// </summary>
        public Task AuthenticateRequestAsync(HttpRequestMessage request)
        {
            return new TaskFactory().StartNew(() => { SetBearerHeader(request); });
        }

        private void SetBearerHeader(HttpRequestMessage request)
        {
            request.Headers.Add("Authorization", "Bearer " + BearerToken);
        }
    }
}
