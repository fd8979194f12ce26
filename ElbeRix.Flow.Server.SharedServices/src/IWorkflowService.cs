using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Server.DC;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Workflow access for the server, covering the global publish cache, menus, headers, folders
    /// and connector tasks.
    /// </summary>
    public interface IWorkflowService : IWorkflowSupplier
    {
        /// <summary>
        /// Gets the instance serialized workflow.
        /// </summary>
        /// <param name="versionIdentifier">The version identifier.</param>
        /// <returns></returns>
        ValueTask<string> GetInstanceSerializedWorkflow(System.Guid versionIdentifier);

        /// <summary>
        /// Gets the instance of serialized connector tasks of a workflow of specific version.
        /// </summary>
        /// <param name="versionIdentifier">The version.</param>
        /// <returns></returns>
        ValueTask<string> GetInstanceSerializedConnectorTasks(System.Guid versionIdentifier);

        #region publish / unpublish version (global cache)

        /// <summary>
        /// Updates the global workflow cache (adds new workflow OR changes parameters of an existing one)
        /// </summary>
        /// <param name="serverObjectPublication">The server object publication.</param>
        ValueTask<bool> PublishWorkflow(SharedFlowServerObjectPublication serverObjectPublication);

        /// <summary>
        /// Updates the global cache - removes workflow from cache
        /// </summary>
        /// <param name="versionIdentifier">The version identifier.</param>
        void UnpublishWorkflow(System.Guid versionIdentifier);

        /// <summary>
        /// If workflowVersion is not active returns <see cref="Guid.Empty"/> else returns <see cref="SharedFlowServerObject.ApplicationPackageId"/>
        /// </summary>
        System.Guid GetApplicationPackageIdFromWorkflowVersion(System.Guid workflowVersion);

        #endregion

        #region Menus

        /// <summary>
        /// Gets the menus list complete.
        /// </summary>
        /// <returns></returns>
        IEnumerable<SharedFlowMenuConfiguration> GetAllMenus();

        /// <summary>
        /// Gets web client menus.
        /// </summary>
        /// <returns></returns>
        IEnumerable<SharedFlowMenuConfiguration> GetAllPortalMenus();

        /// <summary>
        /// Gets the menus for the defined user.
        /// </summary>
        /// <param name="login">The login.</param>
        /// <param name="menus">Menus list</param>
        /// <returns></returns>
        IEnumerable<SharedMenuConfiguration> GetMenusByUserRoles(string login, IEnumerable<SharedFlowMenuConfiguration> menus);

        /// <summary>
        /// Gets the menu list for the user.
        /// </summary>
        /// <param name="sitting">The sitting.</param>
        /// <returns></returns>
        IEnumerable<SharedMenuConfiguration> GetMenuList(ServerSitting sitting);

        /// <summary>
        /// Gets the workflow list for the defined user.
        /// </summary>
        /// <param name="sitting">The sitting.</param>
        /// <returns></returns>
        IEnumerable<SharedDesignerWorkflowHeader> GetWorkflowList(ServerSitting sitting);

        /// <summary>
        /// Gets the menu list for the defined user.
        /// </summary>
        /// <param name="login">The login.</param>
        /// <param name="menus">The menus.</param>
        /// <param name="roleTrees">The defined user roles.</param>
        /// <returns></returns>
        IEnumerable<SharedMenuConfiguration> GetMenuList(string login, IEnumerable<SharedFlowMenuConfiguration> menus, IEnumerable<Communication.DC.Administration.SharedRoleTree> roleTrees);

        #endregion

        #region Workflow settings

        /// <summary>
        /// Gets the serialized workflow.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Argument empty:  + nameof(version), nameof(version))</exception>
        ValueTask<string> GetSerializedWorkflow(System.Guid version);

        /// <summary>
        /// Gets the serialized tasks.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Argument empty:  + nameof(version), nameof(version))</exception>
        ValueTask<string> GetSerializedTasks(System.Guid version);

        /// <summary>
        /// Gets the Workflow Header corresponding to the published version of the defined workflowModel.
        /// The operation will throw an error.
        /// </summary>
        /// <param name="serverObjectIdentifier">The identifier.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Argument can't be empty:  + nameof(versionId), nameof(version))</exception>
        /// <exception cref="ServerApplicationException"/>
        SharedWorkflowHeader GetPublishedWorkflowHeaderOrThrow(Guid serverObjectIdentifier);

        /// <summary>
        /// Gets the designer workflow header for the defined workflow version.
        /// </summary>
        /// <param name="versionId">The version id.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Argument can't be empty: + nameof(versionId)</exception>
        /// <exception cref="ServerApplicationException"/>
        SharedDesignerWorkflowHeader GetDesignerWorkflowHeader(Guid versionId);

        /// <summary>
        /// Gets the Workflow Header corresponding to the published version of the defined workflowModel
        /// In case when the workflow or the version doesn't exist it returns NULL.
        /// </summary>
        /// <param name="serverObjectIdentifier">The identifier.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Argument can't be empty: + nameof(versionId),  nameof(version))</exception>
        /// <exception cref="ServerApplicationException"></exception>
        SharedWorkflowHeader GetPublishedWorkflowHeaderOrNull(Guid serverObjectIdentifier);


        /// <summary>
        /// Gets the designer workflow header corresponding to the published version of the defined workflow.
        /// </summary>
        /// <param name="serverObjectIdentifier">The server object identifier.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Argument can't be empty: + nameof(versionId), nameof(version))</exception>
        /// <exception cref="ServerApplicationException"></exception>
        SharedDesignerWorkflowHeader GetPublishedDesignerWorkflowHeaderOrThrow(Guid serverObjectIdentifier);

        #endregion

        #region Flow server folders

        /// <summary>
        /// Gets the list of workflows that are located in machine flows folder.
        /// </summary>
        /// <returns></returns>
        List<ServerFlowObject> GetMachineWorkflowList();

        /// <summary>
        /// Gets list of workflows for data source.
        /// <remarks>Filter: excludes data source items</remarks>
        /// </summary>
        /// <param name="includeDataSourceItems"> Determines is Data source items should also be retrieved or not.</param>
        /// <returns></returns>
        List<ServerFlowObject> GetDataSourceWorkflowList(bool includeDataSourceItems);

        /// <summary>
        /// Gets list of workflows for data source.
        /// <remarks>Filter: includes data source items</remarks>
        /// </summary>
        /// <returns></returns>
        List<ServerFlowObject> GetDataSourceWorkflowList();

        #endregion

        #region Flow server Application Packages

        /// <summary>
        /// Updates the application package property of provided flow server object
        /// (if it exists, otherwise inserts a new version)
        /// </summary>        
        /// <param name="applicationPackageId">Application package identifier.</param>
        /// <param name="sharedFlowServerObject">The defined Flow Server object.</param>
        /// <returns></returns>
        bool? UpdateApplicationPackageId(Guid applicationPackageId, SharedFlowServerObject sharedFlowServerObject);

        #endregion

        #region Flow server connector tasks

        /// <summary>
        /// Gets the connector Task UI.
        /// </summary>
        /// <param name="connectorId">The connector id.</param>
        /// <param name="user">The user.</param>
        /// <param name="role">The role.</param>
        /// <param name="informationOnly">if set to <c>true</c> [information only].</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>        
        Task<SharedConnectorTaskUI> GetConnectorTaskConfigurationUI(Guid connectorId, string user, string role, bool informationOnly, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Gets the connector service operation metadata.
        /// </summary>
        /// <param name="connectorServiceId">The connector service id.</param>
        /// <param name="connectorId">The connector id.</param>
        /// <param name="login">The login.</param>
        /// <param name="role">The role.</param>
        /// <param name="request">The request.</param>        
        /// <param name="ctsToken"></param>
        /// <returns></returns>
        Task<string> GetConnectorServiceOperationMetadata(Guid connectorServiceId, Guid connectorId, string login, string role, string request, System.Threading.CancellationToken ctsToken);

        /// <summary>
        /// Migrates the connector task config.
        /// </summary>
        /// <param name="toConnectorId">Connector that we wish to migrate to.</param>
        /// <param name="fromTaskConfig">The task configuration we have now.</param>
        /// <param name="fromVersion">The version the task configuration is in.</param>
        /// <param name="login">The login.</param>        
        /// <param name="cancellationToken"></param>
        /// <returns></returns>        
        Task<SharedConnectorTaskMigrationResults> MigrateConnectorTask(Guid toConnectorId, string fromTaskConfig, string fromVersion, string login, System.Threading.CancellationToken cancellationToken);

        #endregion
    }
}
