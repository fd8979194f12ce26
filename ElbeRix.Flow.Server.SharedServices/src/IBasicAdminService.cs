using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Administration operations. A nullable bool result lets a call report neither success nor
    /// failure, separate from true or false.
    /// </summary>
    public interface IBasicAdminService
    {
        /// <summary>
        /// Deletes <see cref="SharedConnectorConfiguration"/>
        /// </summary>
        Task<bool?> DeleteConnectorConfiguration(SharedConnectorConfiguration sharedConnectorConfiguration, string changedBy);

        /// <summary>
        /// Delete a custom property
        /// </summary>
        /// <param name="name">Name of custom property</param>
        bool? DeleteCustomProperty(string name);

        /// <summary>
        /// Delete a custom user property
        /// </summary>
        /// <param name="name">Name of custom user property</param>
        /// <param name="login">Login of the user to delete the property for</param>
        bool? DeleteCustomUserProperty(string name, string login);

        /// <summary>
        /// Deletes an external provider.
        /// </summary>
        /// <param name="sharedExternalProvider"><see cref="SharedExternalProvider"/> profile to delete.</param>
        bool? DeleteExternalProvider(SharedExternalProvider sharedExternalProvider);

        /// <summary>
        /// Delete a role tree.
        /// </summary>
        /// <param name="sharedRoleTree">Contains information about <see cref="SharedRoleTree"/> to be deleted.</param>
        /// <returns>Bool if successful, false if the role tree to be removed has children.</returns>
        bool? DeleteRoleTree(SharedRoleTree sharedRoleTree);

        /// <summary>
        /// Delete user profile and log user removed event.
        /// </summary>
        /// <param name="adminLogin">Admin login.</param>
        /// <param name="sharedUserProfile">Userprofile.</param>
        /// <returns>True if successful</returns>
        bool? DeleteUserProfile(string adminLogin, SharedUserProfile sharedUserProfile);

        /// <summary>
        /// Returns all the <see cref="SharedCustomProperty"/> with the corresponding group id
        /// </summary>
        Dictionary<Guid, List<SharedCustomProperty>> GetAllGlobalCustomProperties();

        /// <summary>
        /// Gets all roles for user.
        /// </summary>
        /// <returns> List of all roles for given user. </returns>
        List<string> GetAllRolesForUser(string userLogin);

        /// <summary>
        /// Creates a list of all roles in Flow. Divides the list with the name of the application and its roles
        /// into seperate <see cref="SharedRoleTree"/>.
        /// </summary>
        /// <returns> IEnumerable of the roles in Flow </returns>
        IEnumerable<SharedRoleTree> GetAllRolesTreesDividedIntoSections();

        /// <summary>
        /// Returns all the roletrees (used in the role management component).
        /// </summary>
        IEnumerable<SharedRoleTree> GetAllRoleTrees();

        /// <summary>
        /// This method makes the list of available roles into a <see cref="SharedRoleTree"/> for each section (for example; application name)
        /// And then adds them to a dictionary with the Guid of the environment/applicationpackage
        /// </summary>
        Dictionary<Guid, List<SharedRoleTree>> GetAllRoleTreesDictionary();

        /// <summary>
        /// Get all custom user properties for user grouped by Group
        /// </summary>
        /// <param name="login">User to get the properties for</param>
        /// <returns>Dictionary of all custom user properties for the user grouped by Group</returns>
        Dictionary<Guid, List<SharedCustomUserProperty>> GetAllUserCustomProperties(string login);

        /// <summary>
        /// Creates a list of all Flow applicationpackages role trees. For every given type of role in Flow it will create a SharedRoleTree.
        /// </summary>
        List<SharedRoleTree> GetApplicationPackagesRolesDividedIntoSections();

        /// <summary>
        /// Returns connector configurations
        /// </summary>
        List<SharedConnectorConfiguration> GetConnectorConfigurations();

        /// <summary>
        /// Get all connector types.
        /// </summary>
        /// <returns>A list with all connector species.</returns>
        List<SharedConnectorSpecies> GetConnectorSpecies();

        /// <summary>
        /// Returns a list of <see cref="SharedConnectorUserSettings"/> for the user
        /// </summary>
        IReadOnlyCollection<SharedConnectorUserSettings> GetConnectorUserSettings(string login);

        /// <summary>
        /// Lists all custom properties
        /// </summary>
        /// <returns>List of <see cref="SharedCustomProperty"/> objects</returns>
        List<SharedCustomProperty> GetCustomProperties();

        /// <summary>
        /// Gets the custom user properties for a specific user
        /// </summary>
        /// <param name="login">The user to get the properties for</param>
        /// <returns>List of <see cref="SharedCustomUserProperty"/> objects</returns>
        List<SharedCustomUserProperty> GetCustomUserProperties(string login);

        /// <summary>
        /// Creates a list of all roles in Flow. For every given type of role in Flow
        /// it will create a SharedRoleTree and divide the roles into seperate environments.
        /// </summary>
        List<SharedRoleTree> GetEnvironmentRoleTrees();

        /// <summary>
        /// Returns a list over <see cref="SharedExternalProvider"/>.
        /// </summary>
        List<SharedExternalProvider> GetExternalProviders();

        /// <summary>
        /// Returns public user information of all users
        /// </summary>
        IEnumerable<SharedPublicUserInformation> GetPublicUserInformation();

        /// <summary>
        /// Get all the schedule configurations in the current ServerWorkflowStore.
        /// </summary>
        IEnumerable<SharedFlowServerObjectScheduleConfiguration> GetScheduleConfigurations();

        /// <summary>
        /// Returns list of <see cref="SharedSystemUser"/> with users which login contains value of the login parameter.
        /// </summary>
        /// <param name="login">Login to users to return.</param>
        List<SharedSystemUser> GetSystemUsers(string login);

        /// <summary>
        /// Returns a list of all available user groups
        /// </summary>
        List<string> GetUserGroups();

        /// <summary>
        /// Returns an IEnumerable of the profiles of all the users in Flow.
        /// </summary>
        /// <returns>The list of the users and their profiles.</returns>
        IEnumerable<SharedUserProfile> GetUserProfiles();

        /// <summary>
        /// Retrieve a user profile based off of a login string.
        /// </summary>
        SharedUserProfile GetUserProfileOrNullWithId(string login);

        /// <summary>
        /// Saves the connector user settings
        /// </summary>
        bool SaveConnectorUserSettings(List<SharedConnectorUserSettings> connectorUserSettings);

        /// <summary>
        /// Adds a global custom property
        /// </summary>
        /// <returns>bool indicating success</returns>
        bool? SaveCustomProperty(SharedCustomProperty property);

        /// <summary>
        /// Update custom user properties
        /// </summary>
        /// <returns>bool indicating success</returns>
        bool? SaveCustomUserProperties(List<SharedCustomUserProperty> properties);

        /// <summary>
        /// Saves an external provider and logs to the event log.
        /// </summary>
        /// <param name="sharedExternalProvider"><see cref="SharedExternalProvider"/> to save.</param>
        bool? SaveExternalProvider(SharedExternalProvider sharedExternalProvider);

        /// <summary>
        /// Save role tree to the ServerRoleStore
        /// </summary>
        /// <param name="tree">An object of the type roleTree which contains rolename, parent node of type roleTree, an int rolelevel
        /// and an array of type roleTree of its children nodes.</param>
        /// <returns>True if saved and no exceptions occoured</returns>
        bool SaveRoleTree(SharedRoleTree tree);

        /// <summary>
        /// Create or update a user profile.
        /// </summary>
        /// <param name="profile">The USerProfile that should be created or updated.</param>
        /// <returns>If the User profile was created or updated.</returns>
        bool SaveUserProfile(SharedUserProfile profile, Server.DC.ServerSitting serverSitting);

        /// <summary>
        /// Sets roles for a given user profile.
        /// </summary>
        bool? SetRoles(string adminLogin, string profile, IEnumerable<SharedRole> roles);

        /// <summary>
        /// Gets all the users that have been assigned a certain role
        /// </summary>
        /// <param name="roles">List of roles</param>
        /// <returns>A list of user with the specified roles</returns>
        IEnumerable<SharedUserProfile> GetUsersByRoles(IEnumerable<string> roles);

        /// <summary>
        /// Gets the profiles of all users together with their roles
        /// </summary>
        IEnumerable<SharedUserProfileWithRoles> GetUserProfilesWithRoles();

        /// <summary>
        /// Ping the <see cref="IFlowConnectorService"/>.
        /// </summary>
        Task<bool?> PingConnectorServiceAsync(Guid connectorServiceId, CancellationToken cancellationToken);

        /// <summary>
        /// Tests the credentials for the <see cref="IFlowConnector"/>.
        /// </summary>
        Task<SharedConnectorTestCredentialsResult> TestCredentialsAsync(Guid connectorIdOrService, Dictionary<Guid, string> configuration, CancellationToken cancellationToken, string overrideUsername = null, string overridePassword = null);

        /// <summary>
        /// Saves the <see cref="SharedConnectorConfiguration"/>.
        /// </summary>
        Task<SharedConnectorValidationResults> SaveConnectorConfiguration(string changedBy, SharedConnectorConfiguration connectorConfiguration);

        /// <summary>
        /// If service is processkit saves all connectors in that service.
        /// </summary>
        void UnregisterConnectorService(SharedConnectorConfiguration sharedConnectorConfiguration, string deletedBy);

        /// <summary>
        /// Get all profile connector user settings.
        /// </summary>
        Dictionary<string, SharedProfileConnectorsUserSettings> GetProfileConnectorsUserSettings();

        /// <summary>
        /// Get connector service by id.
        /// </summary>
        SharedConnectorService GetConnectorService(Guid id);
        /// <summary>
        /// Builds the management UI of one connector for the given user and role.
        /// </summary>
        Task<SharedConnectorTaskUI> GetConnectorManagementUI(Guid connectorId, string user, string role, CancellationToken cancellationToken);

        /// <summary>
        /// Message relayed correctly, but data returned might be an error.
        /// </summary>
        Task<FlowServerResponse<string>> SendConnectorServiceRelayMessage(Guid connectorServiceId, Guid connectorId, string request, string login, CancellationToken cancellationToken);
    }
}
