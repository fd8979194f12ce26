/*
 * Serves the server's administration API for a caller's sitting. Each method passes the request to
 * one of the injected services (basic admin, sync, help, user, device management, OpenID
 * configuration, event registration or lockout) and wraps the answer in a FlowServerResponse. Most
 * services answer synchronously, so their results are wrapped with Task.FromResult rather than
 * awaited. Many methods ignore the sitting; the others pass the caller's login, or the whole
 * sitting, on to the service. Calls that reach a running connector service each build their own
 * cancellation source with a fixed timeout. The only shared state acted on directly is the
 * connector task cache, which is cleared around saving a connector configuration.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.ApiImplementation.Lockout;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    /// <summary>
    /// Keeps no mutable state of its own: every field is readonly and set only in the constructor,
    /// so concurrent calls share nothing here beyond what the injected services and the connector
    /// task cache hold.
    /// </summary>
    public class BasicAdminServer : IBasicAdminServer<ServerSitting>, IFlowServerGateway
    {
        /// <summary>
        /// Read for two flags only: UseDeviceManagement, which is returned as is, and
        /// UseAzureActiveDirectory, which is inverted to decide whether the LDAP configuration is
        /// shown.
        /// </summary>
        private readonly IServerConfiguration _serverConfiguration;
        /// <summary>
        /// Queried and reset by user id for the lockout state; the unlock call also receives the
        /// acting login.
        /// </summary>
        private readonly ILockoutKeyHolder _lockoutKeyHolder;
        /// <summary>
        /// Emptied before and after a connector configuration save so that no cached task outlives
        /// the configuration it was built from.
        /// </summary>
        private readonly IFlowConnectorTaskCache _flowConnectorTaskCache;
        /// <summary>
        /// Used directly for the AD, LDAP and Azure configurations, and also handed to a new
        /// AdSyncService for each sync or group query.
        /// </summary>
        private readonly ISyncService _syncService;
        /// <summary>
        /// Receives most calls: user profiles, role trees, connectors, custom properties, schedules
        /// and external providers.
        /// </summary>
        private readonly IBasicAdminService _basicAdminService;
        private readonly IEventRegistrerService _eventRegistrerService;
        /// <summary>
        /// Injected as the concrete HelpService type rather than an interface. It serves both the
        /// synchronous help request calls and the awaited ones that return a complete response.
        /// </summary>
        private readonly HelpService _helpService;
        private readonly IOpenIdConfigurationService _openIdConfigurationService;
        private readonly IDeviceManagementService _deviceManagementService;
        private readonly IUserService _userService;

        /// <summary>
        /// The parameter order differs from the field order. Each argument is assigned to its field
        /// by name, so reordering parameters changes only how callers or the container supply them.
        /// </summary>
        public BasicAdminServer(
            IServerConfiguration serverConfiguration,
            IBasicAdminService basicAdminService,
            IEventRegistrerService eventRegistrerService,
            HelpService helpService,
            IOpenIdConfigurationService openIdConfigurationService,
            IUserService userService,
            IDeviceManagementService deviceManagementService,
            ILockoutKeyHolder lockoutKeyHolder,
            IFlowConnectorTaskCache flowConnectorTaskCache,
            ISyncService syncService)
        {
            _serverConfiguration = serverConfiguration;
            _lockoutKeyHolder = lockoutKeyHolder;
            _flowConnectorTaskCache = flowConnectorTaskCache;
            _syncService = syncService;
            _basicAdminService = basicAdminService;
            _eventRegistrerService = eventRegistrerService;
            _helpService = helpService;
            _openIdConfigurationService = openIdConfigurationService;
            _userService = userService;
            _deviceManagementService = deviceManagementService;
        }

        /// <summary>
        /// Gets the single user profile or null with specific id. 
        /// </summary>
        /// <param name="session">The sitting.</param>
        /// <param name="id">The guid id.</param>
        /// <returns>A user profile or null.</returns>
        public Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUserProfileOrNullWithId(ServerSitting session, string id)
        {
            // The service may return null. A null result becomes an empty sequence; otherwise
            // Yield wraps the single profile. The client therefore always gets a sequence of zero
            // or one profiles, never null.
            var result = _basicAdminService.GetUserProfileOrNullWithId(id);
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedUserProfile>>(result != null ? result.Yield() : Enumerable.Empty<SharedUserProfile>()));
        }

        /// <summary>
        /// Gets the user profiles with roles.
        /// </summary>
        /// <param name="session">The sitting.</param>
        /// <returns>All user profiles with roles.</returns>
        public Task<FlowServerResponse<IEnumerable<SharedUserProfileWithRoles>>> GetUserProfilesWithRoles(ServerSitting session)
        {
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedUserProfileWithRoles>>(_basicAdminService.GetUserProfilesWithRoles()));
        }

        /// <summary>
        /// Gets the user profiles.
        /// </summary>
        /// <param name="session">The sitting.</param>
        /// <returns>All user profiles.</returns>
        public Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUserProfiles(ServerSitting session)
        {
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedUserProfile>>(_basicAdminService.GetUserProfiles()));
        }


        /// <summary>
        /// Saves the user profile.
        /// </summary>
        /// <param name="sittingKey">The sitting key.</param>
        /// <param name="profile">The profile.</param>
        /// <returns>True if saved.</returns>
        public Task<FlowServerResponse<bool?>> SaveUserProfile(ServerSitting sittingKey, SharedUserProfile profile)
        {
            // The whole sitting goes to the service, not just the login. A false result is not
            // returned as false. It becomes the ServerFailure for data modified by someone else,
            // so every unsuccessful save, whatever its cause, reaches the client as that failure.
            return Task.FromResult(
                _basicAdminService.SaveUserProfile(profile, sittingKey) 
                    ? new FlowServerResponse<bool?>(true) 
                    : new FlowServerResponse<bool?>(ServerFailure.UnableToSaveDataModifiedBySomeoneElse()));
        }

        /// <summary>
        /// Gets the role trees.
        /// </summary>
        /// <param name="session">The sitting.</param>
        /// <returns>All role trees.</returns>
        public Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetRoleTrees(ServerSitting session)
        {
            // Returns every role tree. Compare GetAllRolesTreesDividedIntoSections and
            // GetEnvironmentRoleTrees below, which use other service calls.
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedRoleTree>>(_basicAdminService.GetAllRoleTrees()));
        }

        /// <summary>
        /// Saves the role tree.
        /// </summary>
        /// <param name="sittingKey">The sitting key.</param>
        /// <param name="tree">The tree.</param>
        /// <returns>True if saved.</returns>
        public Task<FlowServerResponse<bool?>> SaveRoleTree(ServerSitting sittingKey, SharedRoleTree tree)
        {
            // Unlike SaveUserProfile, the service's boolean is passed back unchanged, so false
            // reaches the client as a plain false value rather than a failure. No sitting or login
            // is forwarded.
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.SaveRoleTree(tree)));
        }

        public Task<FlowServerResponse<List<SharedConnectorConfiguration>>> GetConnectorConfigurations(ServerSitting sittingKey)
        {
            // Returns the configurations exactly as the service lists them. The connector task
            // cache is not touched when reading.
            return Task.FromResult(new FlowServerResponse<List<SharedConnectorConfiguration>>(_basicAdminService.GetConnectorConfigurations()));
        }

        public async Task<FlowServerResponse<SharedConnectorValidationResults>> SaveConnectorConfiguration(ServerSitting sittingKey, SharedConnectorConfiguration connectorConfiguration)
        {
            // Clear the cached connector tasks before and after saving, so later lookups do not serve tasks
            // built from the configuration being replaced. The clear runs even if the save fails,
            // in which case the cache is only rebuilt.
            _flowConnectorTaskCache.Clear();
            // The caller's login is passed first here, while DeleteConnectorConfiguration passes
            // it second. Argument order follows each service method, not a single convention.
            // ConfigureAwait(false) lets the second cache clear run on any thread.
            var result = await _basicAdminService.SaveConnectorConfiguration(sittingKey.Session.Login, connectorConfiguration).ConfigureAwait(false);
            _flowConnectorTaskCache.Clear();
            return new FlowServerResponse<SharedConnectorValidationResults>(result);
        }

        public async Task<FlowServerResponse<bool?>> DeleteConnectorConfiguration(ServerSitting sittingKey, SharedConnectorConfiguration sharedConnectorConfiguration)
        {
            // The validation and deletion outcome come from the awaited service call. Its boolean
            // is wrapped as is, and the login is the second argument.
            return new FlowServerResponse<bool?>(await _basicAdminService.DeleteConnectorConfiguration(sharedConnectorConfiguration, sittingKey.Session.Login).ConfigureAwait(false));
        }

        public Task<FlowServerVoidResponse> UnregisterConnectorService(ServerSitting sittingKey, SharedConnectorConfiguration sharedConnectorConfiguration)
        {
            // The service call's outcome is not inspected. Once it returns without throwing, the
            // client always receives Okay.
            _basicAdminService.UnregisterConnectorService(sharedConnectorConfiguration, sittingKey.Session.Login);
            return Task.FromResult(FlowServerVoidResponse.Okay());
        }

        /// <summary>
        /// Deletes the user profile.
        /// </summary>
        /// <param name="sittingKey">The sitting key.</param>
        /// <param name="sharedUserProfile">The suser profile.</param>
        /// <returns>True if deleted.</returns>
        public Task<FlowServerResponse<bool?>> DeleteUserProfile(ServerSitting sittingKey, SharedUserProfile sharedUserProfile)
        {
            // The acting login goes first, followed by the profile to delete. The service's
            // boolean is returned unchanged.
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.DeleteUserProfile(sittingKey.Session.Login, sharedUserProfile)));
        }


        /// <summary>
        /// Deletes the role tree.
        /// </summary>
        /// <param name="sittingKey">The sitting key.</param>
        /// <param name="sharedRoleTree">The role tree.</param>
        /// <returns>True if deleted.</returns>
        public Task<FlowServerResponse<bool?>> DeleteRoleTree(ServerSitting sittingKey, SharedRoleTree sharedRoleTree)
        {
            // Only the tree is passed. No sitting or login reaches the service for this deletion.
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.DeleteRoleTree(sharedRoleTree)));
        }

        public Task<FlowServerResponse<bool?>> SetRoles(ServerSitting sittingKey, string profile, IEnumerable<SharedRole> roles)
        {
            // The profile argument is a string that selects the target. The caller's login is
            // passed separately as the acting user, and the boolean result is returned unchanged.
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.SetRoles(sittingKey.Session.Login, profile, roles)));
        }

        public Task<FlowServerResponse<IEnumerable<SharedRole>>> GetUserRoles(ServerSitting sittingKey, string login)
        {
            // The login argument names the user being asked about, not the caller. That user's
            // environment roles from the user service are combined with all role trees through
            // GetSharedRoles to build the returned roles.
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedRole>>(_basicAdminService.GetAllRoleTrees().GetSharedRoles(_userService.GetEnvironmentRoles(login))));
        }

        public Task<FlowServerResponse<List<string>>> GetUserGroups(ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<List<string>>(_basicAdminService.GetUserGroups()));
        }

        public Task<FlowServerResponse<List<SharedCustomProperty>>> GetCustomProperties(ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<List<SharedCustomProperty>>(_basicAdminService.GetCustomProperties()));
        }

        public Task<FlowServerResponse<List<SharedCustomUserProperty>>> GetCustomUserProperties(ServerSitting sittingKey, string login)
        {
            // The login argument selects whose custom property values are read. The sitting is not
            // used.
            return Task.FromResult(new FlowServerResponse<List<SharedCustomUserProperty>>(_basicAdminService.GetCustomUserProperties(login)));
        }

        public Task<FlowServerResponse<bool?>> SaveCustomProperty(ServerSitting sittingKey, SharedCustomProperty property)
        {
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.SaveCustomProperty(property)));
        }

        public Task<FlowServerResponse<bool?>> SaveCustomUserProperties(ServerSitting sittingKey, List<SharedCustomUserProperty> properties)
        {
            // The whole list goes to the service in one call, so the single boolean describes the
            // batch, not each property.
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.SaveCustomUserProperties(properties)));
        }

        public Task<FlowServerResponse<bool?>> DeleteCustomProperty(ServerSitting sittingKey, string name)
        {
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.DeleteCustomProperty(name)));
        }

        public Task<FlowServerResponse<bool?>> DeleteCustomUserProperty(ServerSitting sittingKey, string name, string login)
        {
            // Both the property name and the login identify which user's value is removed.
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.DeleteCustomUserProperty(name, login)));
        }

        public Task<FlowServerResponse<List<SharedConnectorSpecies>>> GetConnectorSpecies(ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<List<SharedConnectorSpecies>>(_basicAdminService.GetConnectorSpecies()));
        }

        public Task<FlowServerResponse<Dictionary<string, SharedProfileConnectorsUserSettings>>> GetProfileConnectorsUserSettings(ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<Dictionary<string, SharedProfileConnectorsUserSettings>>(_basicAdminService.GetProfileConnectorsUserSettings()));
        }

        public Task<FlowServerResponse<SharedConnectorService>> GetConnectorService(ServerSitting sittingKey, System.Guid connectorServiceId)
        {
            // Looks up one connector service by its Guid. Whatever the service returns, including
            // null, is wrapped without a check.
            return Task.FromResult(new FlowServerResponse<SharedConnectorService>(_basicAdminService.GetConnectorService(connectorServiceId)));
        }

        public async Task<FlowServerResponse<string>> SendConnectorServiceRelayMessage(ServerSitting sittingKey, System.Guid connectorServiceId, System.Guid connectorId, string login, string request)
        {
            // The relay gets a 90 second budget. The source is disposed only after the awaited
            // call completes, because the using declaration ends at method exit, which follows the
            // await.
            using var cts = new CancellationTokenSource(System.TimeSpan.FromSeconds(90));

            // The service already returns a complete FlowServerResponse, so it is passed through
            // without wrapping.
            return await _basicAdminService.SendConnectorServiceRelayMessage(connectorServiceId, connectorId, request, login, cts.Token).ConfigureAwait(false);
        }

        public async Task<FlowServerResponse<bool?>> PingConnectorService(ServerSitting sittingKey, System.Guid connectorServiceId)
        {
            // A ping gets 10 seconds, much shorter than the 90 seconds given to relay, credential
            // and UI calls, so an unreachable service is reported quickly.
            using var cts = new CancellationTokenSource(System.TimeSpan.FromSeconds(10));

            return new FlowServerResponse<bool?>(await _basicAdminService.PingConnectorServiceAsync(connectorServiceId, cts.Token).ConfigureAwait(false));
        }

        public async Task<FlowServerResponse<SharedConnectorTestCredentialsResult>> TestConnectorCredentials(ServerSitting sittingKey, System.Guid connectorId, Dictionary<System.Guid, string> configuration)
        {
            // The configuration maps field Guids to string values and goes to the connector
            // unchanged for the credential test, limited to 90 seconds.
            using var cts = new CancellationTokenSource(System.TimeSpan.FromSeconds(90));

            return new FlowServerResponse<SharedConnectorTestCredentialsResult>(await _basicAdminService.TestCredentialsAsync(connectorId, configuration, cts.Token).ConfigureAwait(false));
        }

        public Task<FlowServerResponse<List<SharedConnectorUserSettings>>> GetConnectorUserSettings(ServerSitting sittingKey, string login)
        {
            // ToList turns the service's sequence into a list, so the response holds a concrete
            // List rather than a lazy sequence.
            return Task.FromResult(new FlowServerResponse<List<SharedConnectorUserSettings>>(_basicAdminService.GetConnectorUserSettings(login).ToList()));
        }

        public Task<FlowServerResponse<bool?>> SaveConnectorUserSettings(ServerSitting sittingKey, List<SharedConnectorUserSettings> connectorUserSettings)
        {
            // Saves the whole list in one call and returns the service's single boolean.
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.SaveConnectorUserSettings(connectorUserSettings)));
        }

        public Task<FlowServerResponse<bool?>> SetEventConfiguration(ServerSitting sittingKey, SharedEventConfiguration config)
        {
            // The event registration service handles this, not the basic admin service. Its
            // boolean is returned unchanged.
            return Task.FromResult(new FlowServerResponse<bool?>(_eventRegistrerService.SetEventConfiguration(config)));
        }

        public Task<FlowServerResponse<List<SharedHelpRequest>>> GetHelpRequests(ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<List<SharedHelpRequest>>(_helpService.GetHelpRequests()));
        }

        /// <summary>
        /// Gets the Ad sync configurations.
        /// </summary>
        /// <param name="sittingKey">The sitting key.</param>
        /// <returns>Sync configurations.</returns>
        public Task<FlowServerResponse<List<SharedAdSyncConfig>>> GetAdSyncConfigs(SharedSyncSource sharedSyncSource, ServerSitting sittingKey)
        {
            // The sync source argument selects which configurations are returned. Note that the
            // sitting comes second in this group of methods.
            return Task.FromResult(new FlowServerResponse<List<SharedAdSyncConfig>>(_syncService.GetAdSyncConfigs(sharedSyncSource)));
        }

        /// <summary>
        /// Saves the Ad sync configurations.
        /// </summary>
        /// <param name="sittingKey">The sitting key.</param>
        /// <param name="configs">The configurations.</param>
        /// <returns>True if saved.</returns>
        public Task<FlowServerResponse<bool?>> SaveAdSyncConfigs(SharedSyncSource sharedSyncSource , ServerSitting sittingKey, IEnumerable<SharedAdSyncConfig> configs)
        {
            // The configurations are passed on unchanged with their source, and the service's
            // boolean is returned.
            return Task.FromResult(new FlowServerResponse<bool?>(_syncService.SaveAdSyncConfigs(sharedSyncSource, configs)));
        }
        
        /// <summary>
        /// Syncs the AD with application.
        /// </summary>
        /// <param name="sittingKey">The sittint key.</param>
        /// <returns>True if synced.</returns>
        public async Task<FlowServerResponse<bool?>> SyncAd(SharedSyncSource sharedSyncSource,ServerSitting sittingKey)
        {
            // A new AdSyncService wraps the shared sync service on each call, so no state is kept
            // between syncs. The result is awaited before wrapping.
            return new FlowServerResponse<bool?>(await new AdSyncService(_syncService).Sync(sharedSyncSource).ConfigureAwait(false));
        }

        public Task<FlowServerResponse<bool?>> SaveAdLdapConfig(ServerSitting sittingKey, SharedAdLdapConfig sharedAdLdapConfig)
        {
            return Task.FromResult(new FlowServerResponse<bool?>(_syncService.SaveAdLdapConfig(sharedAdLdapConfig)));
        }
        /// <summary>
        /// Returns the stored LDAP configuration as is. Whether it is shown is decided separately
        /// by GetAdminContentDisplaySettingsGroups.
        /// </summary>
        public Task<FlowServerResponse<SharedAdLdapConfig>> GetAdLdapConfig(ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<SharedAdLdapConfig>(_syncService.GetAdLdapConfig()));
        }

        public Task<FlowServerResponse<List<SharedDevice>>> GetDevices(ServerSitting sittingKey)
        {
            // ToList materialises the device sequence before it is wrapped in the response.
            return Task.FromResult(new FlowServerResponse<List<SharedDevice>>(_deviceManagementService.GetDevices().ToList()));
        }

        public Task<FlowServerResponse<List<SharedDeviceSitting>>> GetDevicesByUserId(ServerSitting sittingKey, string userId)
        {
            // The user id is upper-cased with the current culture before lookup, so "abc" is
            // looked up as "ABC". A null userId would throw here before the service is reached.
            return Task.FromResult(new FlowServerResponse<List<SharedDeviceSitting>>(_deviceManagementService.GetDevicesByUserId(userId.ToUpper())
                .ToList()));
        }

        public Task<FlowServerResponse<bool?>> SaveDevice(ServerSitting sittingKey, SharedDevice device)
        {
            // The caller's login goes to the service along with the device, and the service's
            // boolean is returned.
            return Task.FromResult(new FlowServerResponse<bool?>(_deviceManagementService.SaveDeviceAndKillSittingsIfNeeded(sittingKey.Session.Login, device)));
        }

        public Task<FlowServerResponse<bool?>> IsDeviceManagementEnabled(ServerSitting sittingKey)
        {
            // Answered from configuration alone, with no service call.
            return Task.FromResult(new FlowServerResponse<bool?>(_serverConfiguration.UseDeviceManagement));
        }

        public Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration(ServerSitting sittingKey)
        {
            // A missing stored configuration is replaced by a default
            // ServerUltimateOpenIdConfiguration, so the client always receives a converted
            // configuration object, never null.
            var configuration = _openIdConfigurationService.GetConfiguration() ?? new ServerUltimateOpenIdConfiguration();
            return Task.FromResult(new FlowServerResponse<SharedUltimateOpenIdConfiguration>(configuration.ToSharedUltimateOpenIdConfiguration()));
        }

        public Task<FlowServerResponse<bool?>> SaveOpenIdConfiguration(SharedUltimateOpenIdConfiguration openIdConfiguration, ServerSitting sittingKey)
        {
            // The client's shared model is converted to the server model by a static method before
            // saving.
            return Task.FromResult(new FlowServerResponse<bool?>(_openIdConfigurationService.SaveConfiguration(ServerUltimateOpenIdConfiguration.ToServerUltimateOpenIdConfiguration(openIdConfiguration))));
        }

        public Task<FlowServerResponse<bool?>> DeleteHelpRequest(SharedHelpRequest sharedHelpRequest, ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<bool?>(_helpService.DeleteHelpRequest(sharedHelpRequest)));
        }

        public async Task<FlowServerResponse<bool?>> TakeOverHelpRequest(SharedHelpRequest sharedHelpRequest, ServerSitting sittingKey)
        {
            // The help service receives the whole sitting and builds the full response itself, so
            // the result is returned without wrapping.
            return await _helpService.TakeOverHelpRequest(sittingKey, sharedHelpRequest);
        }

        public async Task<FlowServerResponse<bool?>> SetHelpRequestInProgress(SharedHelpRequest sharedHelpRequest, ServerSitting sittingKey)
        {
            return await _helpService.SetHelpRequestInProgress(sittingKey, sharedHelpRequest);
        }

        public Task<FlowServerResponse<bool?>> DeleteOpenIdConfiguration(ServerSitting sittingKey)
        {
            // Deletion needs no argument. The service's boolean is returned unchanged.
            return Task.FromResult(new FlowServerResponse<bool?>(_openIdConfigurationService.DeleteConfiguration()));
        }

        public async Task<FlowServerResponse<IEnumerable<SharedActiveDirectoryGroups>>> GetActiveDirectoryGroups(SharedSyncSource sharedSyncSource, ServerSitting sitting)
        {
            // As with SyncAd, a fresh AdSyncService is created for the query and the source
            // selects which directory is read.
            return new FlowServerResponse<IEnumerable<SharedActiveDirectoryGroups>>(await new AdSyncService(_syncService).GetActiveDirectoryGroups(sharedSyncSource).ConfigureAwait(false));
        }

        public Task<FlowServerResponse<SharedAdminContentDisplaySettings>> GetAdminContentDisplaySettingsGroups(ServerSitting session)
        {
            // Display is the inverse of the Azure flag. With UseAzureActiveDirectory true,
            // DisplayLDAPConfig is false, and false gives true.
            return Task.FromResult(new FlowServerResponse<SharedAdminContentDisplaySettings>(new SharedAdminContentDisplaySettings { DisplayLDAPConfig = !_serverConfiguration.UseAzureActiveDirectory }));
        }

        public Task<FlowServerResponse<IEnumerable<SharedFlowServerObjectScheduleConfiguration>>> GetScheduleConfigurations(ServerSitting session)
        {
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedFlowServerObjectScheduleConfiguration>>(_basicAdminService.GetScheduleConfigurations()));
        }

        public Task<FlowServerResponse<IEnumerable<SharedExternalProvider>>> GetExternalProviders(ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedExternalProvider>>(_basicAdminService.GetExternalProviders()));
        }

        public Task<FlowServerResponse<bool?>> SaveExternalProvider(ServerSitting sittingKey, SharedExternalProvider sharedExternalProvider)
        {
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.SaveExternalProvider(sharedExternalProvider)));
        }

        public Task<FlowServerResponse<bool?>> DeleteExternalProvider(ServerSitting sittingKey, SharedExternalProvider sharedExternalProvider)
        {
            return Task.FromResult(new FlowServerResponse<bool?>(_basicAdminService.DeleteExternalProvider(sharedExternalProvider)));
        }

        public Task<FlowServerResponse<bool?>> SaveAdAzureConfig(ServerSitting sittingKey, SharedAdAzureConfig sharedAdAzureConfig)
        {
            // Saves the Azure configuration through the sync service and returns its boolean.
            return Task.FromResult(new FlowServerResponse<bool?>(_syncService.SaveAdAzureConfig(sharedAdAzureConfig)));
        }

        public Task<FlowServerResponse<SharedAdAzureConfig>> GetAdAzureConfig(ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<SharedAdAzureConfig>(_syncService.GetAdAzureConfig()));
        }

        public async Task<FlowServerResponse<bool?>> SaveHelpRequest(SharedHelpRequest sharedHelpRequest, ServerSitting sittingKey)
        {
            // Like the other awaited help calls, the full response comes from the help service.
            return await _helpService.SaveHelpRequest(sittingKey, sharedHelpRequest);
        }

        public Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetEnvironmentRoleTrees(ServerSitting sittingKey)
        {
            // Uses the user service rather than the basic admin service, so the trees returned can
            // differ from those of GetRoleTrees.
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedRoleTree>>(_userService.GetEnvironmentRoleTrees()));
        }

        public Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetAllRolesTreesDividedIntoSections(ServerSitting sittingKey)
        {
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedRoleTree>>(_basicAdminService.GetAllRolesTreesDividedIntoSections()));
        }

        public Task<FlowServerResponse<SharedUserLockoutInfo>> GetLockedOutInfo(string userId, ServerSitting session)
        {
            // Only the locked-out flag is filled in, taken from the key holder for the given user
            // id.
            return Task.FromResult(new FlowServerResponse<SharedUserLockoutInfo>(new SharedUserLockoutInfo { IsLockedOut = _lockoutKeyHolder.IsLockedOut(userId) }));
        }

        public Task<FlowServerVoidResponse> UnlockUser(string userId, ServerSitting session)
        {
            // The acting login is passed along with the user id being unlocked.
            _lockoutKeyHolder.UnlockUser(userId, session.Session.Login);
            return Task.FromResult(new FlowServerVoidResponse());
        }

        public Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUsersByRole(string role, ServerSitting session)
        {
            // A single role is wrapped as a one-element sequence to match the service's method,
            // which accepts several roles.
            return Task.FromResult(new FlowServerResponse<IEnumerable<SharedUserProfile>>(_basicAdminService.GetUsersByRoles(role.Yield())));
        }

        public async Task<FlowServerResponse<SharedConnectorTaskUI>> GetConnectorManagementUI(ServerSitting session, System.Guid connectorId, string login, string role)
        {
            using var cts = new CancellationTokenSource(System.TimeSpan.FromSeconds(90));

            // Waits up to 90 seconds for the connector's management UI. The service's response is
            // returned directly.
            return await _basicAdminService.GetConnectorManagementUI(connectorId, login, role, cts.Token).ConfigureAwait(false);
        }
    }
}
