/*
 * Declares the asynchronous administration calls for user profiles and roles, custom properties,
 * connector configurations and services, directory synchronization, devices, OpenID, help
 * requests, external providers, lockouts and schedules. Every call takes a sitting of the generic
 * type TSitting, named session in some signatures. Each wraps its answer in FlowServerResponse, so
 * a failure comes back in Failure while Result holds the data. Argument order is not uniform: most
 * calls take the sitting first, but OpenID saving, help requests, directory sync, lockout, unlock
 * and users-by-role put it later.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the basic administration (users, roles, devices, connectors, directory sync) calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IBasicAdminServer <TSitting>
    {
        /// <summary>
        /// Answers with a sequence of profiles for the id, not with a single profile.
        /// </summary>
        Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUserProfileOrNullWithId(TSitting session, string id);
        Task<FlowServerResponse<IEnumerable<SharedUserProfileWithRoles>>> GetUserProfilesWithRoles(TSitting session);
        Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUserProfiles(TSitting session);
        /// <summary>
        /// Saves and deletes mostly answer with a nullable bool, while the reason a call failed
        /// travels in the response's Failure.
        /// </summary>
        Task<FlowServerResponse<bool?>> SaveUserProfile(TSitting sittingKey, SharedUserProfile profile);
        Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetRoleTrees(TSitting session);
        Task<FlowServerResponse<bool?>> SaveRoleTree(TSitting sittingKey, SharedRoleTree tree);
        Task<FlowServerResponse<List<SharedConnectorConfiguration>>> GetConnectorConfigurations(TSitting sittingKey);
        /// <summary>
        /// Saving a connector configuration answers with validation results instead of a bool.
        /// </summary>
        Task<FlowServerResponse<SharedConnectorValidationResults>> SaveConnectorConfiguration(TSitting sittingKey, SharedConnectorConfiguration connectorConfiguration);
        Task<FlowServerResponse<bool?>> DeleteConnectorConfiguration(TSitting sittingKey, SharedConnectorConfiguration sharedConnectorConfiguration);
        /// <summary>
        /// Unregistering answers with FlowServerVoidResponse, so only its Failure tells the
        /// outcome.
        /// </summary>
        Task<FlowServerVoidResponse> UnregisterConnectorService(TSitting sittingKey, SharedConnectorConfiguration sharedConnectorConfiguration);
        Task<FlowServerResponse<bool?>> DeleteUserProfile(TSitting sittingKey, SharedUserProfile sharedUserProfile);
        Task<FlowServerResponse<bool?>> DeleteRoleTree(TSitting sittingKey, SharedRoleTree sharedRoleTree);
        /// <summary>
        /// Roles are set for a profile passed as a string and are read back per login through
        /// GetUserRoles.
        /// </summary>
        Task<FlowServerResponse<bool?>> SetRoles(TSitting sittingKey, string profile, IEnumerable<SharedRole> roles);
        Task<FlowServerResponse<IEnumerable<SharedRole>>> GetUserRoles(TSitting sittingKey, string login);
        Task<FlowServerResponse<List<string>>> GetUserGroups(TSitting sittingKey);
        Task<FlowServerResponse<List<SharedCustomProperty>>> GetCustomProperties(TSitting sittingKey);
        Task<FlowServerResponse<List<SharedCustomUserProperty>>> GetCustomUserProperties(TSitting sittingKey, string login);
        Task<FlowServerResponse<bool?>> SaveCustomProperty(TSitting sittingKey, SharedCustomProperty property);
        Task<FlowServerResponse<bool?>> SaveCustomUserProperties(TSitting sittingKey, List<SharedCustomUserProperty> properties);
        Task<FlowServerResponse<bool?>> DeleteCustomProperty(TSitting sittingKey, string name);
        Task<FlowServerResponse<bool?>> DeleteCustomUserProperty(TSitting sittingKey, string name, string login);
        Task<FlowServerResponse<List<SharedConnectorSpecies>>> GetConnectorSpecies(TSitting sittingKey);
        /// <summary>
        /// Answers with connector user settings keyed by string.
        /// </summary>
        Task<FlowServerResponse<Dictionary<string, SharedProfileConnectorsUserSettings>>> GetProfileConnectorsUserSettings(TSitting sittingKey);
        Task<FlowServerResponse<SharedConnectorService>> GetConnectorService(TSitting sittingKey, System.Guid connectorServiceId);
        /// <summary>
        /// Sends a string request for a given connector and login through the connector service,
        /// and answers with a string.
        /// </summary>
        Task<FlowServerResponse<string>> SendConnectorServiceRelayMessage(TSitting sittingKey, System.Guid connectorServiceId, System.Guid connectorId, string login, string request);
        Task<FlowServerResponse<bool?>> PingConnectorService(TSitting sittingKey, System.Guid connectorServiceId);
        /// <summary>
        /// Configuration values are keyed by Guid, and the answer is a test result object rather
        /// than a bool.
        /// </summary>
        Task<FlowServerResponse<SharedConnectorTestCredentialsResult>> TestConnectorCredentials(TSitting sittingKey, System.Guid connectorId, Dictionary<System.Guid, string> configuration);
        Task<FlowServerResponse<List<SharedConnectorUserSettings>>> GetConnectorUserSettings(TSitting sittingKey, string login);
        Task<FlowServerResponse<bool?>> SaveConnectorUserSettings(TSitting sittingKey, List<SharedConnectorUserSettings> connectorUserSettings);
        Task<FlowServerResponse<bool?>> SetEventConfiguration(TSitting sittingKey, SharedEventConfiguration config);
        Task<FlowServerResponse<List<SharedHelpRequest>>> GetHelpRequests(TSitting sittingKey);
        /// <summary>
        /// The directory sync calls take the sync source first and the sitting after it, and saving
        /// passes the configs as a sequence.
        /// </summary>
        Task<FlowServerResponse<List<SharedAdSyncConfig>>> GetAdSyncConfigs(SharedSyncSource sharedSyncSource, TSitting sittingKey);
        Task<FlowServerResponse<bool?>> SaveAdSyncConfigs(SharedSyncSource sharedSyncSource , TSitting sittingKey, IEnumerable<SharedAdSyncConfig> configs);
        Task<FlowServerResponse<bool?>> SyncAd(SharedSyncSource sharedSyncSource,TSitting sittingKey);
        Task<FlowServerResponse<bool?>> SaveAdLdapConfig(TSitting sittingKey, SharedAdLdapConfig sharedAdLdapConfig);
        Task<FlowServerResponse<SharedAdLdapConfig>> GetAdLdapConfig(TSitting sittingKey);
        Task<FlowServerResponse<List<SharedDevice>>> GetDevices(TSitting sittingKey);
        Task<FlowServerResponse<List<SharedDeviceSitting>>> GetDevicesByUserId(TSitting sittingKey, string userId);
        Task<FlowServerResponse<bool?>> SaveDevice(TSitting sittingKey, SharedDevice device);
        Task<FlowServerResponse<bool?>> IsDeviceManagementEnabled(TSitting sittingKey);
        /// <summary>
        /// OpenID configuration is read, saved and deleted here with a sitting, while
        /// IAuthenticationServer reads it without one.
        /// </summary>
        Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration(TSitting sittingKey);
        Task<FlowServerResponse<bool?>> SaveOpenIdConfiguration(SharedUltimateOpenIdConfiguration openIdConfiguration, TSitting sittingKey);
        /// <summary>
        /// Help request calls, including SaveHelpRequest further down, take the request before the
        /// sitting.
        /// </summary>
        Task<FlowServerResponse<bool?>> DeleteHelpRequest(SharedHelpRequest sharedHelpRequest, TSitting sittingKey);
        Task<FlowServerResponse<bool?>> TakeOverHelpRequest(SharedHelpRequest sharedHelpRequest, TSitting sittingKey);
        Task<FlowServerResponse<bool?>> SetHelpRequestInProgress(SharedHelpRequest sharedHelpRequest, TSitting sittingKey);
        Task<FlowServerResponse<bool?>> DeleteOpenIdConfiguration(TSitting sittingKey);
        Task<FlowServerResponse<IEnumerable<SharedActiveDirectoryGroups>>> GetActiveDirectoryGroups(SharedSyncSource sharedSyncSource, TSitting sitting);
        Task<FlowServerResponse<SharedAdminContentDisplaySettings>> GetAdminContentDisplaySettingsGroups(TSitting session);
        /// <summary>
        /// Answers with schedule configurations, whose NextStart and IsUpcoming can be evaluated on
        /// the receiving side without a further call.
        /// </summary>
        Task<FlowServerResponse<IEnumerable<SharedFlowServerObjectScheduleConfiguration>>> GetScheduleConfigurations(TSitting session);
        Task<FlowServerResponse<IEnumerable<SharedExternalProvider>>> GetExternalProviders(TSitting sittingKey);
        Task<FlowServerResponse<bool?>> SaveExternalProvider(TSitting sittingKey, SharedExternalProvider sharedExternalProvider);
        Task<FlowServerResponse<bool?>> DeleteExternalProvider(TSitting sittingKey, SharedExternalProvider sharedExternalProvider);
        Task<FlowServerResponse<bool?>> SaveAdAzureConfig(TSitting sittingKey, SharedAdAzureConfig sharedAdAzureConfig);
        Task<FlowServerResponse<SharedAdAzureConfig>> GetAdAzureConfig(TSitting sittingKey);
        Task<FlowServerResponse<bool?>> SaveHelpRequest(SharedHelpRequest sharedHelpRequest, TSitting sittingKey);
        /// <summary>
        /// Environment role trees and role trees divided into sections come from calls separate
        /// from GetRoleTrees, each taking only a sitting.
        /// </summary>
        Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetEnvironmentRoleTrees(TSitting sittingKey);
        Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetAllRolesTreesDividedIntoSections(TSitting sittingKey);
        /// <summary>
        /// Lockout info, unlock and users-by-role take their string argument before the sitting,
        /// and unlock answers with FlowServerVoidResponse.
        /// </summary>
        Task<FlowServerResponse<SharedUserLockoutInfo>> GetLockedOutInfo(string userId, TSitting session);
        Task<FlowServerVoidResponse> UnlockUser(string userId, TSitting session);
        Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUsersByRole(string role, TSitting session);
        /// <summary>
        /// Takes a connector id, login and role beside the sitting, and answers with a connector
        /// task UI object.
        /// </summary>
        Task<FlowServerResponse<SharedConnectorTaskUI>> GetConnectorManagementUI(TSitting session, System.Guid connectorId, string login, string role);
    }
}
