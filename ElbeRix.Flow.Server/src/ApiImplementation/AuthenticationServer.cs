/*
 * Handles the server side of authentication: it reports server info, tells clients which
 * credentials a user needs, logs users in by Flow credential, OpenID token or a shared
 * pre-authentication secret, and restores, takes over or ends sessions. Every login path first
 * checks the client-type license, then resolves the user, then validates credentials where the
 * path requires it. Each then hands off to LogInCommonValidation, which applies the account,
 * client-type and device rules. Only then does it update login statistics, create the sitting and
 * build the SharedSession. The one piece of mutable instance state is the cached server-info
 * object, which is refreshed in part on each request.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.Util;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    public class AuthenticationServer : IAuthenticationServer
    {
        /// <summary>
        /// Built on the first GetServerInfo call and reused afterwards. The same instance is
        /// returned to every caller, and its dynamic fields are overwritten on each call.
        /// </summary>
        private SharedServerInfo _serverInfo;

        private readonly IAuthenticateService _authenticateService;
        private readonly IBasicAdminService _basicAdminService;
        private readonly IClientTypeLicenseValidationService _clientTypeLicenseValidationService;

        private readonly IRsaKeyProvider _rsaKeyProvider;

        private readonly IServerConfiguration _serverConfiguration;
        private readonly IEnvironmentConfigurationSource _environmentConfigurationSource;
        private readonly IAdSyncSource _adSyncSource;
        private readonly IOpenIdConfigurationSource _openIdConfigurationSource;
        private readonly IUserService _userService;
        private readonly ISessionService _sessionService;
        private readonly ISystemEventService _systemEventService;
        private readonly IOpenIdConfigurationService _openIdConfigurationService;
        private readonly IDeviceManagementService _deviceManagementService;

        public AuthenticationServer(IServerConfiguration serverConfiguration,
            IEnvironmentConfigurationSource environmentConfigurationSource,
            IAdSyncSource adSyncSource,
            IOpenIdConfigurationSource openIdConfigurationSource,
            IBasicAdminService basicAdminService,
            IUserService userService,
            ISessionService sessionService,
            IDeviceManagementService deviceManagementService,
            IAuthenticateService authenticateService,
            ISystemEventService systemEventService,
            IOpenIdConfigurationService openIdConfigurationService,
            IClientTypeLicenseValidationService clientTypeLicenseValidationService,
            IRsaKeyProvider rsaKeyProvider)
        {
            _serverConfiguration = serverConfiguration;
            _environmentConfigurationSource = environmentConfigurationSource;
            _adSyncSource = adSyncSource;
            _openIdConfigurationSource = openIdConfigurationSource;
            _userService = userService;
            _sessionService = sessionService;
            _basicAdminService = basicAdminService;
            _deviceManagementService = deviceManagementService;
            _authenticateService = authenticateService;
            _systemEventService = systemEventService;
            _openIdConfigurationService = openIdConfigurationService;
            _clientTypeLicenseValidationService = clientTypeLicenseValidationService;
            _rsaKeyProvider = rsaKeyProvider;
        }

        public Task<FlowServerResponse<SharedServerInfo>> GetServerInfo()
        {
            // Installation name, addresses, help e-mail and assembly version are read only once.
            // Later configuration changes to these values are not seen for the lifetime of this
            // instance.
            if (_serverInfo == null)
            {
                var name = _serverConfiguration.InstallationName;
                var baseAddress = _serverConfiguration.PublicServerAddress;
                var webAuthenticatorAddress = _serverConfiguration.WebAuthenticatorAddress;
                var helpEmailAddress = _serverConfiguration.HelpEmailAddress;

                _serverInfo = new SharedServerInfo
                {
                    InstallationName = name,
                    ServerAddress = baseAddress,
                    WebAuthenticatorAddress = webAuthenticatorAddress,
                    NcAssemblyVersion = this.GetType().GetAssemblyVersion().ToShared(),
                    HelpEmailAddress = helpEmailAddress
                };
            }

            // Languages, OpenID settings and Azure settings are reassigned on every call. Changes
            // in those sources therefore show up without rebuilding the cached object.
            _serverInfo.Languages = _environmentConfigurationSource.GetLanguages().ToList();
            _serverInfo.OpenIdConfiguration = _openIdConfigurationService.GetConfiguration()
                .ToSharedUltimateOpenIdConfiguration();
            var azureConfig = _adSyncSource.GetAdAzureConfigOrNull();
            // With no Azure configuration, the client id and tenant become empty strings and
            // IncludeDomain becomes false, so clients never receive nulls here.
            _serverInfo.AzureClientId = azureConfig?.ClientId.ToString() ?? string.Empty;
            _serverInfo.AzureTenant = azureConfig?.Tenant ?? string.Empty;
            _serverInfo.AzureIncludeDomain = azureConfig?.IncludeDomain ?? false;
            return Task.FromResult((FlowServerResponse<SharedServerInfo>)_serverInfo);
        }

        /// <summary>
        /// Used by GetExternalCredentialsInfo for both of its lookups. It is virtual so derived
        /// types can change how a user is resolved.
        /// </summary>
        public virtual ServerUser GetUserOrNull(string userName)
        {
            return _userService.Get(userName);
        }

        public Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration()
        {
            return
                Task.FromResult(new FlowServerResponse<SharedUltimateOpenIdConfiguration>(_openIdConfigurationService
                    .GetConfiguration().ToSharedUltimateOpenIdConfiguration()));
        }

        public Task<FlowServerResponse<SharedRequiredCredentialCollection>> GetExternalCredentialsInfo(
            string userName,
            SharedClientType clientType)
        {
            // Any exception while resolving the user or building the collection goes to the catch
            // block. That includes dereferencing a null user for an unknown name.
            try
            {
                var user = GetUserOrNull(userName);
                // The starting rule is that a Flow password is needed exactly when the user has a
                // stored password hash.
                var collection = new SharedRequiredCredentialCollection
                {
                    FlowPasswordRequired = !string.IsNullOrEmpty(user.PasswordHash)
                };
                // AD flags override the hash rule. An AD-synced user with AdAuthenticate needs no
                // Flow password, even with a hash. A non-AD user with AdAuthenticate always needs
                // one, even without a hash. Users without AdAuthenticate keep the hash-based
                // answer.
                if (user.SyncSource == SharedSyncSource.ActiveDirectory && user.AdAuthenticate)
                {
                    collection.FlowPasswordRequired = false;
                }
                else if (user.SyncSource != SharedSyncSource.ActiveDirectory && user.AdAuthenticate)
                {
                    collection.FlowPasswordRequired = true;
                }


                // The user is looked up a second time here rather than reusing the earlier result.
                collection.ExternalCredentials =
                    _authenticateService.GetRequiredCredentials(GetUserOrNull(userName), clientType);
                return Task.FromResult(new FlowServerResponse<SharedRequiredCredentialCollection>(collection));
            }
            catch
            {
                // On failure the answer is "password required, no external credentials". Unknown
                // or broken accounts therefore get a generic response.
                return Task.FromResult(new FlowServerResponse<SharedRequiredCredentialCollection>(
                    new SharedRequiredCredentialCollection
                    {
                        FlowPasswordRequired = true,
                        ExternalCredentials = Enumerable.Empty<SharedExternalCredential>()
                    }));
            }
        }

        /// <summary>
        /// The checks run in a fixed order: license, user existence, credential validation, and
        /// then the shared rules. Each failure returns immediately, so later checks never run for a
        /// rejected request.
        /// </summary>
        public async Task<FlowServerResponse<SharedSession>> LogIn(string userName, string deviceId,
            string deviceName,
            SharedClientType operatingSystem,
            SharedFlowCredential flowCredential, bool slimLogin)
        {
            var licenseValidation = _clientTypeLicenseValidationService.ValidateLicense(operatingSystem);
            if (!string.IsNullOrEmpty(licenseValidation))
            {
                return new FlowServerResponse<SharedSession>(ServerFailure.InvalidServerLicense(licenseValidation));
            }

            var user = _userService.GetOrNull(userName);
            if (user == null)
            {
                // An unknown user name gets the same failure as a wrong password, so the response
                // does not reveal whether the account exists.
                return new FlowServerResponse<SharedSession>(AuthenticationFailure.InvalidUserNameOrPassword());
            }

            // ValidateFlowCredential yields null on success, or the failure to send back.
            var credentialFailure = await _authenticateService
                .ValidateFlowCredential(flowCredential, user, operatingSystem).ConfigureAwait(false);

            if (credentialFailure != null)
            {
                return new FlowServerResponse<SharedSession>(credentialFailure);
            }

            return LogInCommonValidation(userName, deviceId, deviceName, operatingSystem, user, flowCredential,
                slimLogin);
        }

        /// <summary>
        /// This mirrors LogIn but passes false as the extra fourth argument to
        /// ValidateFlowCredential and never uses slim login. Its only caller is
        /// LogInWithOpenidWithExternalCredentials.
        /// </summary>
        private async Task<FlowServerResponse<SharedSession>> LogInWithOpenId(string userName, string deviceId,
            string deviceName,
            SharedClientType operatingSystem,
            SharedFlowCredential flowCredential)
        {
            var licenseValidation = _clientTypeLicenseValidationService.ValidateLicense(operatingSystem);
            if (!string.IsNullOrEmpty(licenseValidation))
            {
                return new FlowServerResponse<SharedSession>(ServerFailure.InvalidServerLicense(licenseValidation));
            }

            var user = _userService.GetOrNull(userName);
            if (user == null)
            {
                return new FlowServerResponse<SharedSession>(AuthenticationFailure.InvalidUserNameOrPassword());
            }

            var credentialFailure = await _authenticateService
                .ValidateFlowCredential(flowCredential, user, operatingSystem, false).ConfigureAwait(false);

            if (credentialFailure != null)
            {
                return new FlowServerResponse<SharedSession>(credentialFailure);
            }

            return LogInCommonValidation(userName, deviceId, deviceName, operatingSystem, user, flowCredential, false);
        }

        /// <summary>
        /// Login without ActiveDirectory-check but commonsecret as pre-authentication. For use with "Remember me" cookie functionality
        /// </summary>
        public Task<FlowServerResponse<SharedSession>> LogInPreAuthenticated(
            string userName, string deviceId,
            SharedClientType operatingSystem,
            string commonSecret)
        {
            // An empty secret is rejected before any comparison. If the ssoCommonSecret setting is
            // absent, FixedTimeEquals receives null and returns false, so the request fails with
            // InvalidAuthenticatorToken.
            if (string.IsNullOrEmpty(commonSecret) ||
                !FixedTimeEquals(commonSecret, ConfigurationManager.AppSettings["ssoCommonSecret"]))
            {
                return Task.FromResult(
                    new FlowServerResponse<SharedSession>(ServerFailure.InvalidAuthenticatorToken()));
            }

            var licenseValidation = _clientTypeLicenseValidationService.ValidateLicense(operatingSystem);
            if (!string.IsNullOrEmpty(licenseValidation))
            {
                return Task.FromResult(
                    new FlowServerResponse<SharedSession>(ServerFailure.InvalidServerLicense(licenseValidation)));
            }

            // A domain-qualified name keeps only its second backslash segment. For example,
            // "CORP\\jdoe" becomes "jdoe", and "A\\B\\C" becomes "B".
            if (userName.Contains('\\'))
            {
                userName = userName.Split('\\')[1];
            }

            var user = _userService.GetOrNull(userName);
            if (user == null)
            {
                return Task.FromResult(
                    new FlowServerResponse<SharedSession>(AuthenticationFailure.InvalidUserNameOrPassword()));
            }

            // No credential validation happens on this path, because the shared secret stands in
            // for it. The device name and the credential passed on are both empty.
            return Task.FromResult(LogInCommonValidation(userName, deviceId, "", operatingSystem, user,
                new SharedFlowCredential(), false));
        }

        /// <summary>
        /// Compares two strings with a loop whose work does not depend on where the first mismatch
        /// is. Null on either side returns false.
        /// </summary>
        private static bool FixedTimeEquals(string left, string right)
        {
            if (left == null || right == null)
            {
                return false;
            }

            // The length difference is folded into the result first, so inputs of unequal length
            // never match. For example, "ab" against "abc" gives 2 ^ 3 = 1, so the result is
            // false.
            var diff = left.Length ^ right.Length;
            for (var i = 0; i < left.Length && i < right.Length; i++)
            {
                // Character differences are OR-ed in across the common prefix without exiting
                // early. For example, "abc" against "abd" gives 'c' ^ 'd' = 7, so diff is non-zero
                // and the result is false.
                diff |= left[i] ^ right[i];
            }

            return diff == 0;
        }

        public Task<FlowServerResponse<SharedSession>> RestoreSession(
            Guid sittingKey)
        {
            // The sitting's session login drives both the user lookup and the options lookup
            // below.
            var sitting = _sessionService.RestoreSittingOrThrow(sittingKey);

            var user = _userService.Get(sitting.Session.Login);
            var options = _userService.GetUserOptions(sitting.Session.Login);
            // This rebuilds the full session payload. Unlike a fresh login, Roles come from the
            // user service and no ExternalCredentials are included.
            return Task.FromResult(new FlowServerResponse<SharedSession>(new SharedSession
            {
                SessionKey = sitting.Session.SessionKey,
                SittingKey = sitting.SittingKey,
                Login = user.Login,
                UserFullName = user.FullName,
                Culture = user.Culture,
                LanguageCode = options.LanguageCode,
                AllUserRoles = _basicAdminService.GetAllRolesForUser(user?.Login),
                AllGlobalCustomProperties = _basicAdminService.GetAllGlobalCustomProperties(),
                AllUserCustomProperties = _basicAdminService.GetAllUserCustomProperties(user.Login),
                CustomProperties = _basicAdminService.GetCustomProperties(),
                CustomUserProperties = _basicAdminService.GetCustomUserProperties(user.Login),
                AllRoleTrees = _basicAdminService.GetAllRoleTreesDictionary(),
                RoleTrees = _basicAdminService.GetEnvironmentRoleTrees().ToList(),
                Roles = _userService.GetAllRoles(user).ToList(),
                UserOptions = options,
                SystemUsers = _basicAdminService.GetSystemUsers(user.Login),
                PublicUserInformation = _basicAdminService.GetPublicUserInformation().ToList(),
                IsPublic = user.Type == SharedUserType.Public,
                AccessLevel = user.AccessLevel,
                AdSynced = user.AdSynced
            }));
        }

        public async Task<FlowServerResponse<string>> LogOut(
            Guid sessionKey, Guid sittingKey)
        {
            // Only the sitting key is handed to the session service.
            await _sessionService.LogOut(sittingKey);

            // The string is returned through an implicit conversion to FlowServerResponse<string>.
            return "OK";
        }

        public Task<FlowServerResponse<bool?>> TakeSession(Guid sessionKey,
            Guid sittingKey)
        {
            // If the session service refuses the takeover, the caller gets InvalidSittingFailure
            // instead of true.
            if (!_sessionService.TryTakeSession(sessionKey, sittingKey))
            {
                return Task.FromResult(
                    new FlowServerResponse<bool?>(ServerFailure.InvalidSittingFailure()));
            }

            return Task.FromResult(new FlowServerResponse<bool?>(true));
        }

        public Task<FlowServerVoidResponse> ValidateSitting(Guid sittingKey)
        {
            return Task.FromResult(FlowServerVoidResponse.Okay());
        }

        /// <summary>
        /// Decides whether a user type may log in from a client type. A blocked access level on
        /// MiddleTier is denied before the user type is considered. User types not listed in the
        /// switch are always allowed.
        /// </summary>
        private static bool ValidateUserTypeAndAccessLevelToClientType(SharedUserType userType,
            SharedAccessLevel accessLevel, SharedClientType clientType)
        {
            if (clientType == SharedClientType.MiddleTier && accessLevel == SharedAccessLevel.Blocked)
            {
                return false;
            }

            switch (userType)
            {
                case SharedUserType.Kiosk:
                    // Kiosk users may use any client except MiddleTier, Mobile or Server.
                    return clientType != SharedClientType.MiddleTier && clientType != SharedClientType.Mobile &&
                           clientType != SharedClientType.Server;
                case SharedUserType.Public:
                    return clientType == SharedClientType.FlowApi || clientType == SharedClientType.IowApi;
                case SharedUserType.BuiltIn:
                    return clientType == SharedClientType.IowApi;
                case SharedUserType.Default:
                    return clientType != SharedClientType.Server;
                case SharedUserType.ApiConnector:
                    return clientType == SharedClientType.ApiConnector || clientType == SharedClientType.Server;
                case SharedUserType.Normal:
                case SharedUserType.Integration:
                    // Normal and Integration users are refused on MiddleTier, ApiConnector and
                    // Mobile. For example, a Normal user on Mobile reaches the default branch and
                    // gets false.
                    switch (clientType)
                    {
                        case SharedClientType.MiddleTier:
                        case SharedClientType.ApiConnector:
                            return false;
                        default:
                            return clientType != SharedClientType.Mobile;
                    }
                default:
                    return true;
            }
        }

        /// <summary>
        /// Shared final stage of every login path. The user record is only touched and the sitting
        /// only created after the active, client-type and device checks have all passed. Rejected
        /// attempts therefore do not change LastLogin or NumberOfLogins.
        /// </summary>
        private FlowServerResponse<SharedSession> LogInCommonValidation(string userName, string deviceId,
            string deviceName,
            SharedClientType operatingSystem, ServerUser user, SharedFlowCredential flowCredential, bool slimLogin)
        {
            // An inactive account gets the same failure as a bad password.
            if (!user.Active)
            {
                return new FlowServerResponse<SharedSession>(AuthenticationFailure.InvalidUserNameOrPassword());
            }

            if (!ValidateUserTypeAndAccessLevelToClientType(user.Type, user.AccessLevel, operatingSystem))
            {
                // The denial is recorded as a user action event before the failure is returned.
                _systemEventService.LogUserActionEvent(SystemEventService.AccessDenied, user.Login);
                return new FlowServerResponse<SharedSession>(AuthenticationFailure.AccessDenied(user.Login));
            }

            // Device rules are checked only when device management is enabled in the server
            // configuration.
            if (_serverConfiguration.UseDeviceManagement)
            {
                var deviceFailure =
                    _deviceManagementService.GetFailureForDeviceOrNull(operatingSystem, deviceName, deviceId,
                        userName);
                if (deviceFailure != null)
                {
                    return new FlowServerResponse<SharedSession>(deviceFailure);
                }
            }

            user.LastLogin = DateTime.Now;
            user.NumberOfLogins++;
            // The updated login time and count are stored before the sitting is created.
            _userService.StoreOrUpdateUser(user);

            var sitting = _sessionService.CreateSittingAndSessionIfNeeded(user.Login, deviceId, operatingSystem);
            var options = _userService.GetUserOptions(userName);

            // The login event is logged for slim and full logins alike.
            _systemEventService.LogUserActionEvent(SystemEventService.UserLoggedIn, user.Login);

            // A slim login returns only the sitting key. All other session fields keep their
            // default values.
            if (slimLogin)
            {
                return new FlowServerResponse<SharedSession>(new SharedSession
                {
                    SittingKey = sitting.SittingKey
                });
            }

            // Login is filled from the requested user name rather than from user.Login. Roles and
            // AllUserRoles come from the same admin-service call.
            return new FlowServerResponse<SharedSession>(new SharedSession
            {
                SessionKey = sitting.Session.SessionKey,
                SittingKey = sitting.SittingKey,
                Login = userName,
                UserFullName = user.FullName,
                Culture = user.Culture,
                LanguageCode = options.LanguageCode,
                AllUserRoles = _basicAdminService.GetAllRolesForUser(user.Login),
                AllRoleTrees = _basicAdminService.GetAllRoleTreesDictionary(),
                AllGlobalCustomProperties = _basicAdminService.GetAllGlobalCustomProperties(),
                AllUserCustomProperties = _basicAdminService.GetAllUserCustomProperties(userName),
                ExternalCredentials = FlowCredentialExtension.EncryptCredentials(flowCredential, _rsaKeyProvider).ToList(),
                CustomProperties = _basicAdminService.GetCustomProperties(),
                CustomUserProperties = _basicAdminService.GetCustomUserProperties(user.Login),
                RoleTrees = _basicAdminService.GetEnvironmentRoleTrees(),
                Roles = _basicAdminService.GetAllRolesForUser(user.Login),
                UserOptions = options,
                SystemUsers = _basicAdminService.GetSystemUsers(userName),
                PublicUserInformation = _basicAdminService.GetPublicUserInformation().ToList(),
                AccessLevel = user.AccessLevel,
                IsPublic = user.Type == SharedUserType.Public,
                AdSynced = user.AdSynced
            });
        }

        /// <summary>
        /// A missing OpenID configuration counts as inactive. The user is resolved from the ID
        /// token, and the session is created without any Flow credential check.
        /// </summary>
        public Task<FlowServerResponse<SharedSession>> LogInWithOpenid(string idToken, string deviceId, string deviceName,
            SharedClientType operatingSystem)
        {
            return TryLoginWithOpenId(_openIdConfigurationSource.GetConfigurationOrNull()?.IsActive ?? false,
                () => _authenticateService.GetOpenIdUserOrNull(idToken),
                user => Task.FromResult(LogInCommonValidation(user.Login, deviceId, deviceName,
                    operatingSystem,
                    user,
                    new SharedFlowCredential(), false)));
        }

        /// <summary>
        /// Runs the shared OpenID login sequence using caller-supplied delegates. The active flag
        /// is checked before getUser runs, so no token is examined while OpenID is disabled. A null
        /// user maps to InvalidUserNameOrPassword.
        /// </summary>
        public static async Task<FlowServerResponse<SharedSession>> TryLoginWithOpenId(bool isConfigurationActive,
            Func<Task<ServerUser>> getUser, Func<ServerUser, Task<FlowServerResponse<SharedSession>>> createSession)

        {
            if (!isConfigurationActive)
            {
                return new FlowServerResponse<SharedSession>(AuthenticationFailure.NotActive());
            }

            var user = await getUser();

            if (user == null)
            {
                return new FlowServerResponse<SharedSession>(AuthenticationFailure.InvalidUserNameOrPassword());
            }

            return await createSession(user).ConfigureAwait(false);
        }

        public Task<FlowServerResponse<SharedSession>> LogInWithOpenidWithExternalCredentials(
            string deviceId, string deviceName,
            SharedClientType operatingSystem,
            SharedOpenIdFlowCredential openIdFlowCredential)
        {
            // Unlike LogInWithOpenid, this path goes through LogInWithOpenId, so the license is
            // checked and the accompanying Flow credential is validated before the common login
            // stage.
            return TryLoginWithOpenId(_openIdConfigurationSource.GetConfigurationOrNull()?.IsActive ?? false,
                () => _authenticateService.GetOpenIdUserOrNull(openIdFlowCredential.IdToken),
                user => LogInWithOpenId(user.Login, deviceId, deviceName,
                    operatingSystem,
                    openIdFlowCredential
                        .FlowCredential));
        }
    }
}
