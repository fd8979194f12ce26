/*
 * Authenticates flow server users and decides whether a client's sitting may be used. Sitting
 * validation resolves the sitting and its session, lets the timeout service end a stale sitting or
 * refresh its timestamp, and loads the user. It then enforces the one-active-sitting rule, under
 * which a Portal and WebClient pair with the same device id stem counts as one. Credential
 * validation checks a bearer token or password depending on the user's AD flag. It then tests each
 * external connector credential that GetRequiredCredentials says the user must supply. The class
 * also compares an SSO common secret and resolves an OpenID id token to a user.
 */
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.TokenEndpoints;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework.Util;
using Elberix.Connector.Shared;
using Newtonsoft.Json;
using System.Security.Authentication;
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Flow.Server.Services
{
    public class AuthenticateService : IAuthenticateService
    {
        private readonly ISessionSource _sessionSource;
        private readonly IUserSource _userSource;
        private readonly IConnectorSource _connectorSource;
        private readonly ITestConnectorCredentialsService _testConnectorCredentialsService;
        private readonly ITokenEndpointFactory _tokenEndpointFactory;
        private readonly ISessionTimeoutService _timeoutService;
        /// <summary>
        /// Shared secret that ValidateCommonSecret compares against verbatim.
        /// </summary>
        private readonly string _sSOCommonSecret;

        public AuthenticateService(ISessionSource sessionSource, IUserSource userSource, IConnectorSource connectorSource,
            ITokenEndpointFactory tokenEndPointFactory, ITestConnectorCredentialsService testConnectorCredentialsService, ISessionTimeoutService timeoutService,
            string SSOCommonSecret)
        {
            _sessionSource = sessionSource;
            _userSource = userSource;
            _connectorSource = connectorSource;
            _testConnectorCredentialsService = testConnectorCredentialsService;
            _tokenEndpointFactory = tokenEndPointFactory;
            _sSOCommonSecret = SSOCommonSecret;
            _timeoutService = timeoutService;
        }

        /// <summary>
        /// Returns InvalidSitting for an unknown sitting, a missing session or an expired sitting;
        /// in the expired case the sitting out value is reset to null. Returns ValidSitting when
        /// the client needs no active sitting, when this sitting is the active one, or when it
        /// pairs with an active Portal/WebClient sitting. Returns InactiveSitting otherwise. The
        /// user out value stays null on the early returns, and an ArgumentException is thrown when
        /// the session's login has no user.
        /// </summary>
        public SittingValidationResult ValidateSittingKey(Guid sittingKey, out ServerSitting sitting, out ServerUser user)
        {
            sitting = _sessionSource.GetSittingOrNull(sittingKey);
            user = null;
            if (sitting == null)
            {
                return SittingValidationResult.InvalidSitting;
            }

            var session = _sessionSource.GetSessionOrNull(sitting.Session.SessionKey);
            if (session == null)
            {
                return SittingValidationResult.InvalidSitting;
            }

            // Expiry runs before the user lookup, so a stale sitting is ended even if later checks
            // would fail, and a live one gets its timestamp refreshed.
            var sittingExpirationDecision = EndSittingIfExpired(sitting);
            if (sittingExpirationDecision == SittingExpirationDecision.Expired)
            {
                sitting = null;
                return SittingValidationResult.InvalidSitting;
            }

            user = _userSource.GetUserOrNull(session.Login);
            if (user == null)
            {
                throw new ArgumentException("Unknown user.");
            }

            // The sitting's OperatingSystem serves as the client type for this rule.
            if (!RequiredActiveSitting(user.Type, sitting.OperatingSystem))
            {
                return SittingValidationResult.ValidSitting;
            }

            // An empty key means the session currently has no active sitting at all.
            if (session.ActiveSittingKey == Guid.Empty)
            {
                return SittingValidationResult.InactiveSitting;
            }

            if (session.ActiveSittingKey != sitting.SittingKey)
            {
                var activeSitting = _sessionSource.GetSittingOrNull(session.ActiveSittingKey);
                if (activeSitting == null)
                {
                    return SittingValidationResult.InactiveSitting;
                }

                if (ValidateWebAndPortalSittings(sitting, activeSitting))
                {
                    return SittingValidationResult.ValidSitting;
                }

                return SittingValidationResult.InactiveSitting;
            }

            return SittingValidationResult.ValidSitting;
        }

        /// <summary>
        /// A sitting that is too old is ended and reported expired. Otherwise its timestamp may be
        /// moved to UtcNow when the timeout service says it is due. The thresholds for both
        /// decisions live in the timeout service.
        /// </summary>
        private SittingExpirationDecision EndSittingIfExpired(ServerSitting sitting)
        {
            if (_timeoutService.IsSessionTooOld(sitting.TimestampUtc))
            {
                _sessionSource.EndSitting(sitting);
                return SittingExpirationDecision.Expired;
            }

            if (_timeoutService.IsSessionDueForTimestampUpdate(sitting.TimestampUtc))
            {
                _sessionSource.UpdateSittingTimestamp(sitting.SittingKey, DateTime.UtcNow);
            }

            return SittingExpirationDecision.NotExpired;
        }

        /// <summary>
        /// Validate if Web and Portal client are the same.
        /// Required sitting for clients with different ID's (Portal and WebClient).
        /// Portal -> WebClient / WebClient -> Portal
        /// </summary>
        private bool ValidateWebAndPortalSittings(ServerSitting sitting, ServerSitting activeSitting)
        {
            // Both sittings must be Portal or WebClient in any combination, including two of the
            // same type.
            if ((activeSitting.OperatingSystem == SharedClientType.Portal || activeSitting.OperatingSystem == SharedClientType.WebClient) &&
                (sitting.OperatingSystem == SharedClientType.Portal || sitting.OperatingSystem == SharedClientType.WebClient))
            {
                // Every occurrence of either word is stripped, so "PortalABC" and "WebClientABC"
                // both become "ABC" and match.
                var activeId = activeSitting.DeviceId.Replace("Portal", string.Empty).Replace("WebClient", string.Empty);
                var sittingId = sitting.DeviceId.Replace("Portal", string.Empty).Replace("WebClient", string.Empty);

                if (activeId == sittingId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null on success and a failure otherwise. It throws for a null credential. AD
        /// users are checked by the token endpoint chosen for the client type and sync source.
        /// Non-AD users with a stored hash have their password verified. In every other case,
        /// including validateFlowPassword false, any supplied FlowPassword is rejected. For
        /// example, a non-AD user without a hash passes only when no password is sent.
        /// </summary>
        public virtual async Task<FlowServerFailure> ValidateFlowCredential(SharedFlowCredential flowCredential, ServerUser serverUser, SharedClientType clientType, bool validateFlowPassword)
        {
            if (flowCredential == null)
            {
                throw new AuthenticationException("Empty flow credential");
            }
            //a user that is not AD authenticated may not log in with a bearer token
            if (!serverUser.AdAuthenticate && !string.IsNullOrEmpty(flowCredential.BearerToken))
            {
                return AuthenticationFailure.AccessDenied(serverUser.Login);
            }

            if (serverUser.AdAuthenticate && validateFlowPassword)
            {
                //if ad authenticated and bearer token or password wrong -> fail.
                if (!await _tokenEndpointFactory.GetEndpoint(clientType, serverUser.SyncSource).ValidateCredentials(serverUser.Login, flowCredential))
                {
                    return AuthenticationFailure.InvalidUserNameOrPassword();
                }
            }
            else if (!String.IsNullOrEmpty(serverUser.PasswordHash) && validateFlowPassword)
            {
                if (!HashProvider.VerifyHash(flowCredential.FlowPassword, serverUser.PasswordHash))
                {
                    return AuthenticationFailure.InvalidUserNameOrPassword();
                }
            }
            //if flow password is not validated but a password is sent -> fail.
            else if (!String.IsNullOrEmpty(flowCredential.FlowPassword))
            {
                return AuthenticationFailure.InvalidUserNameOrPassword();
            }

            // Each required connector needs a credential with the same Domain. The first missing
            // or failing one ends the check with its failure.
            var externalCredentials = GetRequiredCredentials(serverUser, clientType);
            foreach (var requiredCredential in externalCredentials)
            {
                var matchingCredential = flowCredential.ExternalCredentialInfos?.FirstOrDefault(c => c.Domain == requiredCredential.Domain);

                if (matchingCredential == null)
                {
                    return AuthenticationFailure.InvalidExternalCredentials(requiredCredential.Domain);
                }

                var loginResult = await _testConnectorCredentialsService.TestLogin(requiredCredential.Domain, requiredCredential.UserName, matchingCredential.Password);
                // A present result carries the failure to report; it is unwrapped and returned.
                if (loginResult.IsSome)
                {
                    return loginResult.Otherwise(() => null);
                }
            }

            return null;
        }

        /// <summary>
        /// Lazily yields the connector logins the user must supply at sign-in, so both sources are
        /// queried only when the result is enumerated. Local clients need none. A connector counts
        /// only when RequiresAuthentication is true (a null flag counts as false) and the user's
        /// setting for it has a username but neither a plain nor an encrypted password stored. The
        /// yielded Password is always empty.
        /// </summary>
        public IEnumerable<SharedExternalCredential> GetRequiredCredentials(ServerUser user, SharedClientType clientType)
        {
            if (clientType == SharedClientType.Local)
            {
                yield break;
            }

            var connectorUserSettings = _userSource.GetConnectorUserSettings(user.Login);
            var connectors = _connectorSource.GetConnectors();

            foreach (var serverConnector in connectors)
            {
                if (serverConnector.RequiresAuthentication == true)
                {
                    // Settings are matched by ConnectorInstance equal to the connector Name; the
                    // first match wins.
                    var connectorUserSetting = connectorUserSettings.FirstOrDefault(c => c.ConnectorInstance == serverConnector.Name);
                    if (connectorUserSetting != null && String.IsNullOrEmpty(connectorUserSetting.Password) &&
                        String.IsNullOrEmpty(connectorUserSetting.PasswordEncrypted) &&
                        !String.IsNullOrEmpty(connectorUserSetting.Username))
                    {
                        yield return new SharedExternalCredential
                        {
                            Domain = serverConnector.Name,
                            UserName = connectorUserSetting.Username,
                            Password = ""
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Validates if the login from said user type/device type requires an active sitting or not.
        /// </summary>
        public static bool RequiredActiveSitting(SharedUserType userType, SharedClientType clientType)
        {
            // Uses the same condition as AllowUseMultipleDeviceWithTheSameId with the opposite
            // result. Impersonation users and RA or RegisterAddin clients need no active sitting
            // and may share device ids.
            if (userType == SharedUserType.ImpersonationSystem ||
                    clientType == SharedClientType.RA ||
                    clientType == SharedClientType.RegisterAddin)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates if said user type/device type may use multiple devices with the same id.
        /// </summary>
        public static bool AllowUseMultipleDeviceWithTheSameId(SharedUserType userType, SharedClientType clientType)
        {
            if (userType == SharedUserType.ImpersonationSystem ||
                    clientType == SharedClientType.RA ||
                    clientType == SharedClientType.RegisterAddin)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses an ordinal, case-sensitive comparison; a null input matches only when the
        /// configured secret is also null.
        /// </summary>
        public bool ValidateCommonSecret(string commonSecret)
        {
            return string.Equals(commonSecret, _sSOCommonSecret);
        }

        /// <summary>
        /// Returns null when the discovery document cannot be obtained or the id token fails
        /// validation against it. Otherwise the endpoint maps the validated token to a user, which
        /// may itself be null.
        /// </summary>
        public async Task<ServerUser> GetOpenIdUserOrNull(string idToken)
        {
            var openIdEndpoint = _tokenEndpointFactory.GetOpenIdEndpoint();

            var discoveryDocument = await openIdEndpoint.GetDiscoveryDocument();
            if (discoveryDocument == null)
            {
                return null;
            }
            var securityToken = openIdEndpoint.GetValidatedSecurityTokenOrNull(idToken, discoveryDocument);
            if (securityToken == null)
            {
                return null;
            }
            return openIdEndpoint.GetServerUserOrNull(securityToken);
        }

        /// <summary>
        /// Outcome of EndSittingIfExpired, letting ValidateSittingKey tell an ended sitting from a
        /// live one.
        /// </summary>
        private enum SittingExpirationDecision { Expired, NotExpired };
    }
}
