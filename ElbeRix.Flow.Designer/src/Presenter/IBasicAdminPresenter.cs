/*
 * Declares what a designer admin presenter offers. One part handles administration data: users,
 * roles and role trees, external providers and OpenID, connectors, custom properties, languages,
 * devices, event configuration, directory sync, branding and logo. The other part works on
 * versioned server objects: committing, publishing, importing, exporting, subscribing and
 * resolving dependencies. Most members return a Task to await, and many saves and deletes return
 * Task<bool?>, so callers must handle null as well as true and false. A smaller group of
 * synchronous members returns without awaiting. The admin session and client context are exposed
 * read-only.
 */
using Elberix.FlowHome.Flow.Contract;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.DC.Environment;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Presenter
{
    public interface IBasicAdminPresenter
    {
        Task<bool?> SetRolesAsync(SharedUserProfile profile, IEnumerable<SharedRole> roles);

        /// <summary>
        /// Returns profiles alone; the next member returns them bundled with roles, an alternative
        /// to calling GetUserRolesAsync for each login.
        /// </summary>
        Task<IEnumerable<SharedUserProfile>> GetUserProfilesAsync();

        Task<IEnumerable<SharedUserProfileWithRoles>> GetUserProfilesWithRolesAsync();

        /// <summary>
        /// Saves a profile with its roles, custom property values, connector settings and package
        /// user details in one call. These match the types returned by GetUserRolesAsync,
        /// GetCustomUserPropertiesAsync, GetConnectorUserSettingsAsync and
        /// GetApplicationPackageUserDetails, so an editor can load with those and save here.
        /// </summary>
        Task<bool> SaveUserProfileAsync(SharedUserProfile profile, IEnumerable<SharedRole> roles, List<SharedCustomUserProperty> properties,
            List<SharedConnectorUserSettings> connectorUserSettings, ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration.SharedApplicationPackageUserDetails packageUserDetails);

        /// <summary>
        /// The parameter named roles carries SharedScope values, which are saved together with the
        /// provider.
        /// </summary>
        Task<bool> SaveExternalProvidersAsync(SharedExternalProvider sharedExternalProvider, IEnumerable<SharedScope> roles);

        /// <summary>
        /// Counterpart of GetOpenIdConfigurationAsync; unlike most saves here it returns a plain
        /// bool.
        /// </summary>
        Task<bool> SaveOpenIdConfigurationAsync(SharedUltimateOpenIdConfiguration configuration);

        Task<IEnumerable<SharedExternalProvider>> GetExternalProvidersAsync();

        Task<IEnumerable<SharedRoleTree>> GetRoleTreesAsync();

        /// <summary>
        /// Returns the same element type as GetRoleTreesAsync and is awaitable despite lacking the
        /// Async suffix.
        /// </summary>
        Task<IEnumerable<SharedRoleTree>> GetEnvironmentRoleTrees();

        /// <summary>
        /// Keyed by a SharedSyncSource, the same key taken by GetAdSyncConfigs, SaveAdSyncConfigs
        /// and SyncAd.
        /// </summary>
        Task<IEnumerable<SharedActiveDirectoryGroups>> GetActiveDirectoryGroupsAsync(SharedSyncSource sharedSyncSource);

        Task<bool?> SaveRoleTreeAsync(SharedRoleTree tree);

        Task<List<SharedConnectorConfiguration>> GetConnectorConfigurationsAsync();

        /// <summary>
        /// The save result is a validation result object rather than a bool, so callers read the
        /// outcome from it.
        /// </summary>
        Task<SharedConnectorValidationResults> SaveConnectorConfigurationAsync(SharedConnectorConfiguration sharedConnectorConfiguration);

        Task<bool?> DeleteConnectorConfigurationAsync(SharedConnectorConfiguration sharedConnectorConfiguration);

        /// <summary>
        /// Returns a bare Task, so there is no success value to check.
        /// </summary>
        Task UnregisterConnectorService(SharedConnectorConfiguration sharedConnectorConfiguration);

        Task<bool?> DeleteExternalProviderAsync(SharedExternalProvider sharedExternalProvider);

        Task<bool?> DeleteUserProfileAsync(SharedUserProfile sharedUserProfile);

        Task<bool?> DeleteRoleTreeAsync(SharedRoleTree sharedRoleTree);

        Task<IEnumerable<SharedRole>> GetUserRolesAsync(string login);

        Task<List<SharedCustomProperty>> GetCustomPropertiesAsync();

        Task<bool?> SaveCustomPropertyAsync(SharedCustomProperty property);

        /// <summary>
        /// Definitions come from GetCustomPropertiesAsync; this returns the per-login values of
        /// those properties.
        /// </summary>
        Task<List<SharedCustomUserProperty>> GetCustomUserPropertiesAsync(string login);

        Task<bool?> DeleteCustomPropertyAsync(SharedCustomProperty sharedCustomProperty);

        Task<List<SharedConnectorSpecies>> GetConnectorSpecies();

        Task<SharedConnectorService> GetConnectorServiceAsync(Guid connectorService);

        Task<bool?> PingConnectorService(Guid connectorService);

        /// <summary>
        /// The configuration maps Guid keys to string values for the connector identified by
        /// connectorId.
        /// </summary>
        Task<SharedConnectorTestCredentialsResult> TestCredentials(Guid connectorId, Dictionary<Guid, string> configuration);

        Task<List<SharedLanguage>> GetLanguagesAsync();

        Task<List<SharedDevice>> GetDevicesAsync();

        /// <summary>
        /// This overload takes a user id and returns SharedDeviceSitting entries, not the
        /// SharedDevice list of the parameterless overload.
        /// </summary>
        Task<List<SharedDeviceSitting>> GetDevicesAsync(string userId);

        /// <summary>
        /// Lockout is checked by user id, and UnlockUser clears it with no result returned.
        /// </summary>
        Task<bool> IsLockedOut(string userId);

        Task UnlockUser(string userId);

        Task<List<string>> GetUserGroupsAsync();

        Task<bool?> SaveLanguageAsync(SharedLanguage language);

        /// <summary>
        /// Removes a language by its code string rather than by the SharedLanguage object that
        /// SaveLanguageAsync takes.
        /// </summary>
        Task<bool?> RemoveLanguageAsync(string code);

        Task<List<SharedConnectorUserSettings>> GetConnectorUserSettingsAsync(string login);

        /// <summary>
        /// Returns settings keyed by string for all profiles, whereas GetConnectorUserSettingsAsync
        /// works on a single login.
        /// </summary>
        Task<Dictionary<string, SharedProfileConnectorsUserSettings>> GetProfileConnectorsUserSettingsAsync();

        Task<List<SharedEventConfiguration>> GetEventConfigurations();

        Task<bool?> SetEventConfiguration(SharedEventConfiguration config);

        Task<List<SharedAdSyncConfig>> GetAdSyncConfigs(SharedSyncSource sharedSyncSource);

        Task<bool?> SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, IEnumerable<SharedAdSyncConfig> configs);

        /// <summary>
        /// SyncAd and the config pair before it all operate on one SharedSyncSource at a time.
        /// </summary>
        Task<bool?> SyncAd(SharedSyncSource sharedSyncSource);

        Task ReloadConnectorsAsync();

        /// <summary>
        /// LDAP and Azure AD settings have separate get and save pairs, and their saves return a
        /// plain bool.
        /// </summary>
        Task<bool> SaveAdLdapConfigAsync(DesignerAdConfiguration config);

        Task<bool> SaveAdAzureConfigAsync(DesignerAzureAdConfiguration config);

        Task<DesignerAdConfiguration> GetAdLdapConfig();

        Task<DesignerAzureAdConfiguration> GetAdAzureConfig();

        Task<bool?> SaveDevice(SharedDevice sharedDevice);

        Task<bool> ShowDeviceManagementAsync();

        /// <summary>
        /// Returns a SharedLicenseInfo.
        /// </summary>
        Task<SharedLicenseInfo> ShowBranding();

        Task<bool?> SaveLogo(SharedLogo sharedLogo);

        Task<SharedLogo> GetLogo();

        /// <summary>
        /// Logo bytes are passed to the callback as a Stream rather than returned, so the caller
        /// reads them inside the action.
        /// </summary>
        Task<bool> GetLogoContent(Action<Stream> logoContentAction);

        Task<bool?> DeleteLogo(Guid identifier);

        Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfigurationAsync();

        Task<IEnumerable<SharedUserProfile>> GetUsersByRoleAsync(string role);

        IAdminSession AdminSession { get; }

        FlowClientContext ClientContext { get; }

        #region WorkflowAdministrationPackage manager

        /// <summary>
        /// Removes version data, allowed only for local content.
        /// </summary>
        void RemoveFileIfExists(SharedFlowServerVersionData versionData);

        /// <summary>
        /// Synchronous lookup that returns a Guid; the next member returns the whole version object
        /// instead.
        /// </summary>
        Guid GetLatestVersionIdentifier(Guid serverObjectIdentifier);

        SharedFlowServerObjectVersion GetLatestVersionOrNull(Guid serverObjectIdentifier);

        Task<bool> IsPublishedWorkflowAsync(Guid versionIdentifier);

        Task<Guid> GetObjectIdentifierAsync(Guid versionIdentifier);

        /// <summary>
        /// Takes a set of version identifiers and returns their dependencies and prerequisites as
        /// one DependencyCollection.
        /// </summary>
        Task<DependencyCollection> GetVersionDependenciesAndPrerequisitesAsync(IEnumerable<Guid> versionDependencies);

        IEnumerable<Guid> GetSuperiorObjectIdentifiers(Guid identifier);

        /// <summary>
        /// The generic overload keeps each caller-supplied key paired with its Guid through the
        /// expansion.
        /// </summary>
        Task<IEnumerable<KeyValuePair<T, Guid>>> GetAllVersionDependenciesAsync<T>(IEnumerable<KeyValuePair<T, Guid>> versionDependencies);

        Task<IEnumerable<Guid>> GetAllVersionDependenciesAsync(IEnumerable<Guid> versionDependencies);

        /// <summary>
        /// Same signature as the Guid overload above, but without the Async suffix.
        /// </summary>
        Task<IEnumerable<Guid>> GetAllVersionDependencies(IEnumerable<Guid> versionDependencies);

        /// <summary>
        /// Gets all server versions that depend on the provided set (and their dependencies).
        /// Dependencies are only loaded if they exist in session and this method does not load any versions from server.
        /// Hence this method is synchronous.
        /// </summary>
        List<Guid> GetAllLoadedVersionDependencies(List<Guid> versionDependencies);

        /// <summary>
        /// Takes direct dependencies, transitive dependencies, prerequisites, an error object and a
        /// commitDependencies flag together with the data and message for one version.
        /// </summary>
        Task<bool> CommitDataAndCurrentVersionAsync(Guid versionIdentifier, string data, string message, List<Guid> versionDependencies, SharedFlowServerVersionPrerequisites prerequisites, bool commitDependencies, ServerObjectVersionError errors, List<Guid> transitiveDependencies);

        /// <summary>
        /// environmentRemap maps a string and a Guid to an awaited string for the duplicated node.
        /// </summary>
        Task<bool> DuplicateNode(Aga.Controls.Tree.Node node, Func<string, Guid, Task<string>> environmentRemap);

        Task<bool> CommitCurrentVersionAsync(Guid versionIdentifier, string message);

        /// <summary>
        /// Same as the overload above, with an explicit reloadServerObjects flag.
        /// </summary>
        Task<bool> CommitCurrentVersionAsync(Guid versionIdentifier, string message, bool reloadServerObjects);

        /// <summary>
        /// Loads the server object structure.
        /// </summary>
        Task ReloadOnlyServerObjects();

        /// <summary>
        /// targetNodeOrNull may be null; publishAction receives the publishable objects.
        /// </summary>
        Task<bool> AddFromSubscriptionLinkAsync(string link, Aga.Controls.Tree.Node targetNodeOrNull, Action<IEnumerable<PublishableObjectInformation>> publishAction);

        Task<bool> UpdateSubscriptionToLatestVersionAsync(Model.Nodes.SubscriptionTreeNode subscriptionNode, Action publishAction);

        Task<bool> UpdateFromSubscriptionLinkAsync(string link, ElbeRix.Flow.Designer.Model.Nodes.SubscriptionTreeNode targetNode, Action finishedAction);

        /// <summary>
        /// remappingFunc builds version data from identifier mappings, export information and a
        /// Guid. environmentRemap maps an array of strings asynchronously.
        /// </summary>
        Task<bool> ImportPackageAsync(string filename, Aga.Controls.Tree.Node targetNodeOrNull,
            Func<List<IdentifierMapping>, ExportInformation, Guid, SharedFlowServerVersionData> remappingFunc, Func<string[], Task<IEnumerable<string>>> environmentRemap);

        /// <summary>
        /// Saves server object version content. It will represent a transient server object version.
        /// </summary>
        /// <returns>identifier of the newly created version.</returns>
        Task<Guid> SaveVersionContentAsync(Guid objectIdentifier, Guid versionIdentifier, string data, IEnumerable<Guid> versionDependencies, List<Guid> directDependencies, SharedFlowServerVersionPrerequisites prerequisites);

        /// <summary>
        /// Same shape as the overload above, but it takes an isApplicationPackageInvolved flag
        /// instead of prerequisites.
        /// </summary>
        Task<Guid> SaveVersionContentAsync(Guid objectIdentifier, Guid versionIdentifier, string data, IEnumerable<Guid> versionDependencies, List<Guid> directDependencies, bool isApplicationPackageInvolved);

        /// <summary>
        /// Saves a transient flow server object at the server.
        /// Its version identifier will be changed by the server at which it is saved.
        /// </summary>
        Task<Guid> SaveVersionContentAsync(SharedFlowServerVersionData versionData);

        /// <summary>
        /// Checks whether an object version may be replaced with a specific version.
        /// </summary>
        Task<bool> AcceptableVersionAsync(Guid currentObjectIdentifier, Guid versionIdentifier, bool silentFailure);

        /// <summary>
        /// Takes the header plus workflow and connector task data as strings, and a flag for
        /// reloading server objects afterwards.
        /// </summary>
        Task<bool> PublishAsync(SharedDesignerWorkflowHeader designerWorkflowHeader, string workflowData, string connectorTaskData, bool reloadServerObjects);

        /// <summary>
        /// CanBePublishedAsync and CanShareVersionAsync both check an object and version pair
        /// before acting.
        /// </summary>
        Task<bool> CanBePublishedAsync(Guid objectIdentifier, Guid versionIdentifier);

        Task<bool> CanShareVersionAsync(Guid objectIdentifier, Guid versionIdentifier);

        /// <summary>
        /// OBS! Only for Workflow types and MenuFragment and ApplicationMetaDataStorage!
        /// </summary>
        bool IsFragment(Guid objectIdentifier);

        /// <summary>
        /// Checks a version identifier against a given ServerObjectType.
        /// </summary>
        Task<bool> IsWorkflowType(Guid versionIdentifier, ServerObjectType type);

        Task<string> GetVersionDataAsync(Guid versionIdentifier);

        Task<SharedDesignerWorkflowHeader> GetSharedDesignerWorkflowHeaderAsync(Guid versionIdentifier);

        /// <summary>
        /// Returns the same header type as the Async variant above, under a name without the
        /// suffix.
        /// </summary>
        Task<SharedDesignerWorkflowHeader> GetSharedDesignerWorkflowHeader(Guid versionIdentifier);

        /// <summary>
        /// This name should be used to denote the server object Guid when the server object is referenced within the system.
        /// </summary>
        string GetDisplayName(Guid objectIdentifier);

        /// <summary>
        /// This name should be used to denote the server object Guid when the server object is referenced to the user.
        /// </summary>
        string GetDisplayNameWithLockedByInfo(Guid objectIdentifier);

        Task<bool> ExportServerObjectVersionToFileAsync(string fileName, Guid objectIdentifier, Guid versionIdentifier, string data);

        Task<bool> ExportLatestServerObjectVersionToFileAsync(string fileName, Model.Nodes.ServerObjectTreeNode node);

        Task<bool> ExportServerNodesToPackageAsync(string fileName, List<Aga.Controls.Tree.Node> nodes);

        /// <summary>
        /// Writes to a stream the caller supplies; subscriptionLinkOrNull may be null.
        /// </summary>
        Task<bool> ExportVersionsToPackageAsync(Stream fs, IEnumerable<Guid> versions, string subscriptionLinkOrNull);

        Task<bool> ContainsUncommittedVersionsAsync(List<Guid> versionIdentifiers);

        /// <summary>
        /// Synchronous node-based check, alongside the asynchronous version-identifier check above.
        /// </summary>
        bool ContainsUncommittedVersions(List<Aga.Controls.Tree.Node> nodes);

        IEnumerable<Guid> GetMenuObjectDependencies(IEnumerable<SharedFlowMenuConfiguration> serverMenus);

        /// <summary>
        /// These node-based members turn a selection of tree nodes into menus, server objects or
        /// version identifiers for export and publishing.
        /// </summary>
        List<SharedFlowMenuConfiguration> GetServerMenusFromNodes(List<Aga.Controls.Tree.Node> nodes);

        List<SharedFlowServerObject> GetServerObjectsFromNodes(List<Aga.Controls.Tree.Node> nodes);

        IEnumerable<PublishableObjectInformation> GetPublishableObjectVersionIdentifiers(List<Aga.Controls.Tree.Node> nodes);

        List<Guid> GetExportableObjectVersionIdentifiers(List<Aga.Controls.Tree.Node> nodes);

        /// <summary>
        /// mapRoles is awaited with a pair of Guids during a menu import.
        /// </summary>
        Task<bool> ImportSingleServerMenuAsync(string fileName, Aga.Controls.Tree.Node targetNodeOrNull, Func<Guid, Guid, Task> mapRoles);

        Task<bool> ImportSingleServerObjectVersionAsync(string fileName, Aga.Controls.Tree.Node targetNodeOrNull, Func<string, Guid, Task<string>> environmentRemap);

        #endregion

        #region WorkflowAdministrationPackage helpers

        Task<string> GetVersionInformationAsync(Guid versionIdentifier);

        /// <summary>
        /// Returns one Guid, while CreateNewServerObjectAsync below returns a pair of Guids as a
        /// Tuple.
        /// </summary>
        Task<Guid> CreateServerObjectFromTemplateAsync(string name, ServerObjectType type, SharedPredefinedWorkflowInput predefinedWorkflowInput,
            SharedWorkflowOutputType workflowOutputType, Guid folder, int backgroundColorIndex, string iconString, string userDefaultLanguageName, bool isOfflineResource, string templateContent, Guid applicationPackageId);

        Task<Tuple<Guid, Guid>> CreateNewServerObjectAsync(string name, ServerObjectType type, Guid folder, int backgroundColorIndex, string iconString, string userDefaultLanguageName, bool isOfflineResource);

        /// <summary>
        /// Synchronous lookup from an object identifier to a version identifier.
        /// </summary>
        Guid GetCreatedVersionIdentifier(Guid objectIdentifier);

        /// <summary>
        /// Exports a server menu to file.
        /// </summary>
        Task<bool> ExportServerMenuToFile(string fileName, SharedFlowMenuConfiguration serverMenu);

        bool IsSeedWorkflow(Guid serverObjectIdentifier);

        /// <summary>
        /// Determines if a specific version identifier belongs to a version in this session.
        /// </summary>
        bool HasVersion(Guid versionIdentifier);

        Task<SharedFlowServerObject> GetServerObjectFromVersionIdentifier(Guid versionIdentifier);

        string GetAccessUrlForDistribution(Guid identifier);

        /// <summary>
        /// Determines whether a subscription link fulfills structure requirements.
        /// </summary>
        bool IsValidSubscriptionUrl(string subscriptionLink);

        /// <summary>
        /// Parsing helpers for subscription links; the Try form returns success as a bool and hands
        /// the Guid out through an out parameter.
        /// </summary>
        Uri GetServerUrlFromSubscriptionUrlOrNull(string subscriptionLink);

        Guid GetServerObjectIdFromSubscriptionUrlOrNull(string subscriptionLink);

        bool TryGetServerObjectIdFromSubscriptionUrlOrNull(string link, out Guid value);

        Task<bool> IsVersionsAvailableForSubscriptionUrlAsync(string subscriptionLink);

        bool IsDistributedFromMyOwnServer(string subscriptionLink);

        /// <summary>
        /// Checks a subscription link against an NcAssemblyVersion.
        /// </summary>
        Task<bool> IsVersionForSubscriptionSupportedAsync(string subscriptionLink, Framework.NcAssemblyVersion version);

        SharedFlowServerObject GetServerObject(Guid serverObjectIdentifier);

        /// <summary>
        /// Synchronous, like GetServerObject above.
        /// </summary>
        IEnumerable<SharedFlowServerObjectVersion> GetSuperiorVersions(Guid serverObjectIdentifier);
        #endregion
    }
}
