/*
 * Maps each user, role, device, connector, help request and directory-sync operation onto one
 * server route reached through the shared AdminCaller. Every route is the Api prefix followed by a
 * method name, and extra values travel as named parameters built with Param. Reads use GET and
 * most changes POST the object itself as the body; the sitting key, error reporting and unwrapping
 * of the server response all happen in AdminCaller. Only GetConnectorSpecies can run silently, so
 * its failures return the empty result instead of being reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using static ElbeRix.Flow.Client.Admin.AdminCaller;

namespace ElbeRix.Flow.Client.Admin
{
    /// <summary>
    /// Lets callers depend on the operations instead of on AdminCaller; AdminSession exposes only
    /// this interface.
    /// </summary>
    public interface IBasicAdminSession
    {
        Task<IEnumerable<SharedUserProfile>> GetUserProfiles();
        /// <summary>
        /// Same server route as GetUserProfiles, narrowed by the id sent as REQUEST_USER_ID.
        /// </summary>
        Task<IEnumerable<SharedUserProfile>> GetUserProfilesWithId(string id);
        Task<IEnumerable<SharedUserProfileWithRoles>> GetUserProfilesWithRoles();
        Task<IEnumerable<SharedUserProfile>> GetUsersByRole(string role);
        Task<bool?> SaveUserProfile(SharedUserProfile profile);
        Task<bool?> DeleteUserProfile(SharedUserProfile profile);
        Task<SharedUserLockoutInfo> GetLockedOutInfo(string login);
        Task<string> UnlockUser(string login);
        Task<IEnumerable<SharedRole>> GetUserRoles(string login);
        Task<bool?> SetRoles(SharedUserProfile profile, IEnumerable<SharedRole> roles);
        Task<List<string>> GetUserGroups();
        Task<IEnumerable<SharedRoleTree>> GetRoleTrees();
        Task<IEnumerable<SharedRoleTree>> GetEnvironmentRoleTrees();
        Task<bool?> SaveRoleTree(SharedRoleTree tree);
        Task<bool?> DeleteRoleTree(SharedRoleTree tree);
        Task<List<SharedCustomProperty>> GetCustomProperties();
        Task<bool?> SaveCustomProperty(SharedCustomProperty property);
        Task<bool?> DeleteCustomProperty(SharedCustomProperty property);
        Task<List<SharedCustomUserProperty>> GetCustomUserProperties(string login);
        Task<bool?> SaveCustomUserProperties(List<SharedCustomUserProperty> properties);
        Task<List<SharedDevice>> GetDevices();
        /// <summary>
        /// Overloaded by login; the two GetDevices results have different element types.
        /// </summary>
        Task<List<SharedDeviceSitting>> GetDevices(string login);
        Task<bool?> SaveDevice(SharedDevice device);
        Task<bool?> IsDeviceManagementEnabled();
        Task<List<SharedConnectorConfiguration>> GetConnectorConfigurations();
        Task<SharedConnectorValidationResults> SaveConnectorConfiguration(SharedConnectorConfiguration configuration);
        Task<bool?> DeleteConnectorConfiguration(SharedConnectorConfiguration configuration);
        Task<string> UnregisterConnectorService(SharedConnectorConfiguration configuration);
        /// <summary>
        /// True makes failures return null instead of reaching ServerBusState.
        /// </summary>
        Task<List<SharedConnectorSpecies>> GetConnectorSpecies(bool silent);
        Task<SharedConnectorTestCredentialsResult> TestCredentials(Guid connectorId, Dictionary<Guid, string> configuration);
        Task<List<SharedConnectorUserSettings>> GetConnectorUserSettings(string login);
        Task<bool?> SaveConnectorUserSettings(List<SharedConnectorUserSettings> settings);
        Task<Dictionary<string, SharedProfileConnectorsUserSettings>> GetProfileConnectorsUserSettings();
        Task<SharedConnectorService> GetConnectorService(Guid connectorServiceId);
        Task<bool?> PingConnectorService(Guid connectorServiceId);
        Task<SharedConnectorTaskUI> GetConnectorManagementUI(Guid connectorId);
        /// <summary>
        /// The message travels as a plain text body, the two ids as parameters.
        /// </summary>
        Task<string> SendConnectorServiceRelayMessage(Guid connectorServiceId, Guid connectorId, string message);
        Task<List<SharedHelpRequest>> GetHelpRequests();
        Task<bool?> SaveHelpRequest(SharedHelpRequest request);
        Task<bool?> DeleteHelpRequest(SharedHelpRequest request);
        Task<bool?> SetHelpRequestInProgress(SharedHelpRequest request);
        Task<bool?> TakeOverHelpRequest(SharedHelpRequest request);
        Task<bool?> SetEventConfiguration(SharedEventConfiguration configuration);
        Task<IEnumerable<SharedFlowServerObjectScheduleConfiguration>> GetScheduleConfigurations();
        Task<IEnumerable<SharedExternalProvider>> GetExternalProviders();
        Task<bool?> SaveExternalProvider(SharedExternalProvider provider);
        Task<bool?> DeleteExternalProvider(SharedExternalProvider provider);
        Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration();
        Task<bool?> SaveOpenIdConfiguration(SharedUltimateOpenIdConfiguration configuration);
        Task<SharedAdLdapConfig> GetAdLdapConfig();
        Task<bool?> SaveAdLdapConfig(SharedAdLdapConfig config);
        Task<SharedAdAzureConfig> GetAdAzureConfig();
        Task<bool?> SaveAdAzureConfig(SharedAdAzureConfig config);
        Task<List<SharedAdSyncConfig>> GetAdSyncConfigs(SharedSyncSource source);
        Task<bool?> SaveAdSyncConfigs(SharedSyncSource source, IEnumerable<SharedAdSyncConfig> configs);
        Task<IEnumerable<SharedActiveDirectoryGroups>> GetActiveDirectoryGroups(SharedSyncSource source);
        Task<bool?> SyncAd(SharedSyncSource source);
    }

    /// <summary>
    /// Users, roles, properties, devices, connectors, help requests and directory settings: the server's BasicAdmin handlers.
    /// </summary>
    public class BasicAdminSession : IBasicAdminSession
    {
        /// <summary>
        /// Route prefix with no trailing separator: appending "GetUserProfiles" gives
        /// "api/BasicAdmin/BasicAdminGetUserProfiles", so each method name is appended exactly as
        /// the server expects it.
        /// </summary>
        private const string Api = "api/BasicAdmin/BasicAdmin";
        /// <summary>
        /// Shared with the other admin sessions of the same AdminSession, so all of them use one
        /// sitting and one ServerBusState.
        /// </summary>
        private readonly AdminCaller caller;

        public BasicAdminSession(AdminCaller caller)
        {
            this.caller = caller;
        }

        public Task<IEnumerable<SharedUserProfile>> GetUserProfiles() => caller.Get<IEnumerable<SharedUserProfile>>(Api + "GetUserProfiles");
        public Task<IEnumerable<SharedUserProfile>> GetUserProfilesWithId(string id) => caller.Get<IEnumerable<SharedUserProfile>>(Api + "GetUserProfiles", Param("REQUEST_USER_ID", id));
        public Task<IEnumerable<SharedUserProfileWithRoles>> GetUserProfilesWithRoles() => caller.Get<IEnumerable<SharedUserProfileWithRoles>>(Api + "GetUserProfilesWithRoles");
        /// <summary>
        /// Selects users by a role name sent as ROLE.
        /// </summary>
        public Task<IEnumerable<SharedUserProfile>> GetUsersByRole(string role) => caller.Get<IEnumerable<SharedUserProfile>>(Api + "GetUsersByRole", Param("ROLE", role));
        public Task<bool?> SaveUserProfile(SharedUserProfile profile) => caller.Post<bool?>(Api + "SaveUserProfile", profile);
        public Task<bool?> DeleteUserProfile(SharedUserProfile profile) => caller.Post<bool?>(Api + "DeleteUserProfile", profile);
        /// <summary>
        /// USER_NAME carries the login in every call of this class that takes a login.
        /// </summary>
        public Task<SharedUserLockoutInfo> GetLockedOutInfo(string login) => caller.Get<SharedUserLockoutInfo>(Api + "GetLockedOutInfo", Param("USER_NAME", login));
        /// <summary>
        /// An unlock is requested with GET and answered with a string.
        /// </summary>
        public Task<string> UnlockUser(string login) => caller.Get<string>(Api + "UnlockUser", Param("USER_NAME", login));
        public Task<IEnumerable<SharedRole>> GetUserRoles(string login) => caller.Get<IEnumerable<SharedRole>>(Api + "GetUserRoles", Param("USER_NAME", login));
        /// <summary>
        /// The roles are copied into a list for the body and the profile's login goes as USER_NAME,
        /// so profile must not be null; null roles send a null body.
        /// </summary>
        public Task<bool?> SetRoles(SharedUserProfile profile, IEnumerable<SharedRole> roles) => caller.Post<bool?>(Api + "SetRoles", roles?.ToList(), Param("USER_NAME", profile.Login));
        public Task<List<string>> GetUserGroups() => caller.Get<List<string>>(Api + "GetUserGroups");
        public Task<IEnumerable<SharedRoleTree>> GetRoleTrees() => caller.Get<IEnumerable<SharedRoleTree>>(Api + "GetRoleTrees");
        public Task<IEnumerable<SharedRoleTree>> GetEnvironmentRoleTrees() => caller.Get<IEnumerable<SharedRoleTree>>(Api + "GetEnvironmentRoleTrees");
        /// <summary>
        /// Role trees are saved and deleted by posting the whole tree.
        /// </summary>
        public Task<bool?> SaveRoleTree(SharedRoleTree tree) => caller.Post<bool?>(Api + "SaveRoleTree", tree);
        public Task<bool?> DeleteRoleTree(SharedRoleTree tree) => caller.Post<bool?>(Api + "DeleteRoleTree", tree);
        public Task<List<SharedCustomProperty>> GetCustomProperties() => caller.Get<List<SharedCustomProperty>>(Api + "GetCustomProperties");
        public Task<bool?> SaveCustomProperty(SharedCustomProperty property) => caller.Post<bool?>(Api + "SaveCustomProperty", property);
        /// <summary>
        /// Unlike the other deletes, this one is a GET carrying only the property's name as
        /// CUSTOM_PROPERTY_NAME, so property must not be null.
        /// </summary>
        public Task<bool?> DeleteCustomProperty(SharedCustomProperty property) => caller.Get<bool?>(Api + "DeleteCustomProperty", Param("CUSTOM_PROPERTY_NAME", property.Name));
        public Task<List<SharedCustomUserProperty>> GetCustomUserProperties(string login) => caller.Get<List<SharedCustomUserProperty>>(Api + "GetCustomUserProperties", Param("USER_NAME", login));
        /// <summary>
        /// Posts the whole list in one request.
        /// </summary>
        public Task<bool?> SaveCustomUserProperties(List<SharedCustomUserProperty> properties) => caller.Post<bool?>(Api + "SaveCustomUserProperties", properties);
        public Task<List<SharedDevice>> GetDevices() => caller.Get<List<SharedDevice>>(Api + "GetDevices");
        /// <summary>
        /// Route GetDevicesByUserId, although the value sent is the login as USER_NAME.
        /// </summary>
        public Task<List<SharedDeviceSitting>> GetDevices(string login) => caller.Get<List<SharedDeviceSitting>>(Api + "GetDevicesByUserId", Param("USER_NAME", login));
        public Task<bool?> SaveDevice(SharedDevice device) => caller.Post<bool?>(Api + "SaveDevice", device);
        public Task<bool?> IsDeviceManagementEnabled() => caller.Get<bool?>(Api + "IsDeviceManagementEnabled");
        public Task<List<SharedConnectorConfiguration>> GetConnectorConfigurations() => caller.Get<List<SharedConnectorConfiguration>>(Api + "GetConnectorConfigurations");
        /// <summary>
        /// Returns the server's validation results for the configuration, not a bool.
        /// </summary>
        public Task<SharedConnectorValidationResults> SaveConnectorConfiguration(SharedConnectorConfiguration configuration) => caller.Post<SharedConnectorValidationResults>(Api + "SaveConnectorConfiguration", configuration);
        public Task<bool?> DeleteConnectorConfiguration(SharedConnectorConfiguration configuration) => caller.Post<bool?>(Api + "DeleteConnectorConfiguration", configuration);
        /// <summary>
        /// Posts the configuration and gets a string answer.
        /// </summary>
        public Task<string> UnregisterConnectorService(SharedConnectorConfiguration configuration) => caller.Post<string>(Api + "UnregisterConnectorService", configuration);
        /// <summary>
        /// The flag goes to AdminCaller's silent overload: a failed answer or a channel error gives
        /// null instead of a report.
        /// </summary>
        public Task<List<SharedConnectorSpecies>> GetConnectorSpecies(bool silent) => caller.Get<List<SharedConnectorSpecies>>(Api + "GetConnectorSpecies", silent);
        /// <summary>
        /// The configuration values travel as the body, keyed by Guid, and the connector id as
        /// CONNECTOR_ID.
        /// </summary>
        public Task<SharedConnectorTestCredentialsResult> TestCredentials(Guid connectorId, Dictionary<Guid, string> configuration)
            => caller.Post<SharedConnectorTestCredentialsResult>(Api + "TestConnectorCredentials", configuration, Param("CONNECTOR_ID", connectorId));
        public Task<List<SharedConnectorUserSettings>> GetConnectorUserSettings(string login) => caller.Get<List<SharedConnectorUserSettings>>(Api + "GetConnectorUserSettings", Param("USER_NAME", login));
        public Task<bool?> SaveConnectorUserSettings(List<SharedConnectorUserSettings> settings) => caller.Post<bool?>(Api + "SaveConnectorUserSettings", settings);
        public Task<Dictionary<string, SharedProfileConnectorsUserSettings>> GetProfileConnectorsUserSettings()
            => caller.Get<Dictionary<string, SharedProfileConnectorsUserSettings>>(Api + "GetProfileConnectorsUserSettings");
        public Task<SharedConnectorService> GetConnectorService(Guid connectorServiceId) => caller.Get<SharedConnectorService>(Api + "GetConnectorService", Param("CONNECTOR_SERVICE_ID", connectorServiceId));
        /// <summary>
        /// Like GetConnectorService, keyed by CONNECTOR_SERVICE_ID.
        /// </summary>
        public Task<bool?> PingConnectorService(Guid connectorServiceId) => caller.Get<bool?>(Api + "PingConnectorService", Param("CONNECTOR_SERVICE_ID", connectorServiceId));
        public Task<SharedConnectorTaskUI> GetConnectorManagementUI(Guid connectorId) => caller.Get<SharedConnectorTaskUI>(Api + "GetConnectorManagementUI", Param("CONNECTOR_ID", connectorId));
        public Task<string> SendConnectorServiceRelayMessage(Guid connectorServiceId, Guid connectorId, string message)
            => caller.PostText<string>(Api + "SendConnectorServiceRelayMessage", message, Param("CONNECTOR_SERVICE_ID", connectorServiceId), Param("CONNECTOR_ID", connectorId));
        public Task<List<SharedHelpRequest>> GetHelpRequests() => caller.Get<List<SharedHelpRequest>>(Api + "GetHelpRequests");
        /// <summary>
        /// The four help request changes each post the whole request object to their own route.
        /// </summary>
        public Task<bool?> SaveHelpRequest(SharedHelpRequest request) => caller.Post<bool?>(Api + "SaveHelpRequest", request);
        public Task<bool?> DeleteHelpRequest(SharedHelpRequest request) => caller.Post<bool?>(Api + "DeleteHelpRequest", request);
        public Task<bool?> SetHelpRequestInProgress(SharedHelpRequest request) => caller.Post<bool?>(Api + "SetHelpRequestInProgress", request);
        public Task<bool?> TakeOverHelpRequest(SharedHelpRequest request) => caller.Post<bool?>(Api + "TakeOverHelpRequest", request);
        public Task<bool?> SetEventConfiguration(SharedEventConfiguration configuration) => caller.Post<bool?>(Api + "SetEventConfiguration", configuration);
        /// <summary>
        /// The method name differs from its route, GetWorkflowSchedule.
        /// </summary>
        public Task<IEnumerable<SharedFlowServerObjectScheduleConfiguration>> GetScheduleConfigurations()
            => caller.Get<IEnumerable<SharedFlowServerObjectScheduleConfiguration>>(Api + "GetWorkflowSchedule");
        public Task<IEnumerable<SharedExternalProvider>> GetExternalProviders() => caller.Get<IEnumerable<SharedExternalProvider>>(Api + "GetExternalProviders");
        public Task<bool?> SaveExternalProvider(SharedExternalProvider provider) => caller.Post<bool?>(Api + "SaveExternalProvider", provider);
        public Task<bool?> DeleteExternalProvider(SharedExternalProvider provider) => caller.Post<bool?>(Api + "DeleteExternalProvider", provider);
        /// <summary>
        /// The OpenID, LDAP and Azure settings each come as one object and are saved by posting it
        /// back.
        /// </summary>
        public Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration() => caller.Get<SharedUltimateOpenIdConfiguration>(Api + "GetOpenIdConfiguration");
        public Task<bool?> SaveOpenIdConfiguration(SharedUltimateOpenIdConfiguration configuration) => caller.Post<bool?>(Api + "SaveOpenIdConfiguration", configuration);
        public Task<SharedAdLdapConfig> GetAdLdapConfig() => caller.Get<SharedAdLdapConfig>(Api + "GetAdLdapConfig");
        public Task<bool?> SaveAdLdapConfig(SharedAdLdapConfig config) => caller.Post<bool?>(Api + "SaveAdLdapConfig", config);
        public Task<SharedAdAzureConfig> GetAdAzureConfig() => caller.Get<SharedAdAzureConfig>(Api + "GetAdAzureConfig");
        public Task<bool?> SaveAdAzureConfig(SharedAdAzureConfig config) => caller.Post<bool?>(Api + "SaveAdAzureConfig", config);
        /// <summary>
        /// The sync source goes as SHARED_SYNC_SOURCE, here and in the three calls below.
        /// </summary>
        public Task<List<SharedAdSyncConfig>> GetAdSyncConfigs(SharedSyncSource source) => caller.Get<List<SharedAdSyncConfig>>(Api + "GetAdSyncConfigs", Param("SHARED_SYNC_SOURCE", source));
        /// <summary>
        /// Configs are copied into a list for the body; null configs send a null body.
        /// </summary>
        public Task<bool?> SaveAdSyncConfigs(SharedSyncSource source, IEnumerable<SharedAdSyncConfig> configs)
            => caller.Post<bool?>(Api + "SaveAdSyncConfigs", configs?.ToList(), Param("SHARED_SYNC_SOURCE", source));
        /// <summary>
        /// Route AdGetDirectoryGroups, named differently from the method.
        /// </summary>
        public Task<IEnumerable<SharedActiveDirectoryGroups>> GetActiveDirectoryGroups(SharedSyncSource source)
            => caller.Get<IEnumerable<SharedActiveDirectoryGroups>>(Api + "AdGetDirectoryGroups", Param("SHARED_SYNC_SOURCE", source));
        /// <summary>
        /// Starts a sync with a GET and the source as its only parameter.
        /// </summary>
        public Task<bool?> SyncAd(SharedSyncSource source) => caller.Get<bool?>(Api + "SyncAd", Param("SHARED_SYNC_SOURCE", source));
    }
}
