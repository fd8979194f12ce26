/*
 * Serves published workflows, the menus that start them, and design-time connector-service
 * operations on the flow server. Publishing stores a workflow header, a publication record and the
 * serialized workflow and connector-task data, all keyed by version id, and then marks that
 * version active. A workflow counts as published when its object has an active version with a
 * stored header. Menu requests filter configurations by client type, role trees and per-user
 * checks, then turn each designer menu item into a client item that carries a full published
 * header; items whose workflow has no published version are dropped. Connector operations (task
 * UI, metadata relay, task migration) resolve a connector service, require a registered
 * synchronization service for it, open a design session, await the reply and map it.
 */
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Misc;
using Elberix.Connector.Shared.Misc.Model;
using Elberix.Connector.Shared.Misc.Requests;
using Elberix.Connector.Shared.Misc.Responses;
using ElbeRix.Cryptography;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Flow.Server.SharedServices.ConnectorService;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Keeps no mutable state of its own: every field is an injected dependency set once in the
    /// constructor, and all persistence goes through the sources and services.
    /// </summary>
    public class WorkflowService:IWorkflowService, IWorkflowSupplier
    {
        /// <summary>
        /// Holds workflow headers, publication records and serialized workflow and connector-task
        /// data, each keyed by a workflow version id.
        /// </summary>
        private readonly IWorkflowSource _workflowSource;
        /// <summary>
        /// Provides server objects by object identifier and their versions by version identifier,
        /// including the currently active version of an object.
        /// </summary>
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IMenuConfigurationSource _menuConfigurationSource;
        private readonly IConnectorSource _connectorSource;
        /// <summary>
        /// Toggles the active flag of object versions; PublishWorkflow uses it to move the active
        /// version to the one just published.
        /// </summary>
        private readonly IServerObjectVersionService _versionService;
        private readonly IBrandingService _brandingService;
        private readonly IMenuItemService _menuItemService;
        private readonly IMenuConfigurationService _menuConfigurationService;
        private readonly ISerializer _serializer;
        private readonly IPackingKit _packingKit;
        private readonly IUserService _userService;
        private readonly IRoleTreeService _roleTreeService;
        /// <summary>
        /// Turns a header's connector instances into client authentication definitions when a
        /// published header is built.
        /// </summary>
        private readonly IConnectorAuthenticationDefinitionProvider _connectorAuthDefProvider;

        /// <summary>
        /// Stores each dependency as given; no argument is checked for null here.
        /// </summary>
        public WorkflowService(
            IWorkflowSource workflowSource, IFlowServerObjectSource flowServerObjectSource, IMenuConfigurationSource menuConfigurationSource, IConnectorSource connectorSource,
            IPackingKit packingKit,
            ISerializer serializer, IRoleTreeService roleTreeService, IUserService userService, IMenuItemService menuItemService, IBrandingService brandingService, IMenuConfigurationService menuConfigurationService,
            IServerObjectVersionService serverObjectVersionService, IConnectorAuthenticationDefinitionProvider connectorAuthenticationDefinitionProvider)
        {
            _workflowSource = workflowSource;
            _flowServerObjectSource = flowServerObjectSource;
            _menuConfigurationSource = menuConfigurationSource;
            _connectorSource = connectorSource;
            _versionService = serverObjectVersionService;
            _brandingService = brandingService;
            _userService = userService;
            _menuItemService = menuItemService;
            _menuConfigurationService = menuConfigurationService;
            _packingKit = packingKit;
            _serializer = serializer;
            _roleTreeService = roleTreeService;
            _connectorAuthDefProvider = connectorAuthenticationDefinitionProvider;
        }

        /// <summary>
        /// Always yields an empty sequence; published headers are built on demand by
        /// GetPublishedWorkflowHeaderOrNull instead.
        /// </summary>
        public IEnumerable<SharedWorkflowHeader> SharedWorkflowHeaders { get { return Enumerable.Empty<SharedWorkflowHeader>(); } }

        /// <summary>
        /// Returns every workflow object not flagged deleted, whatever its predefined input, so the
        /// result includes the data-source workflows listed by the methods below.
        /// </summary>
        public List<ServerFlowObject> GetMachineWorkflowList()
        {
            return _flowServerObjectSource.GetFlowServerObjects(false).Where(x => x.Metadata.Type == ServerObjectType.Workflow && !x.Metadata.Deleted).ToList();
        }

        /// <summary>
        /// With the flag set, the result holds workflows whose predefined input is DataSource or
        /// DataSourceItem; without it, only DataSourceItem. For example, a DataSource workflow
        /// appears for true but not for false. Deleted objects are excluded in both branches.
        /// </summary>
        public List<ServerFlowObject> GetDataSourceWorkflowList(bool includeDataSourceItems)
        {
                if (includeDataSourceItems)
                {
                    return _flowServerObjectSource.GetFlowServerObjects(false)
                        .Where(x => (x.Metadata.Type == ServerObjectType.Workflow))
                        .Where(x => (
                            x.Metadata.PredefinedWorkflowInput == SharedPredefinedWorkflowInput.DataSource ||
                            x.Metadata.PredefinedWorkflowInput == SharedPredefinedWorkflowInput.DataSourceItem)
                       ).Where(x => !x.Metadata.Deleted).ToList();
                }


            return
                  _flowServerObjectSource.GetFlowServerObjects(false).Where(x =>
                   (x.Metadata.Type == ServerObjectType.Workflow) &&
                   (x.Metadata.PredefinedWorkflowInput == SharedPredefinedWorkflowInput.DataSourceItem)
                   ).Where(x => !x.Metadata.Deleted).ToList();
            }

        /// <summary>
        /// Returns only DataSource-input workflows, the set that the flag in the overload above
        /// adds to the DataSourceItem ones.
        /// </summary>
        public List<ServerFlowObject> GetDataSourceWorkflowList()
        {
            return _flowServerObjectSource.GetFlowServerObjects(false)
                .Where(x => (x.Metadata.Type == ServerObjectType.Workflow) 
                && (x.Metadata.PredefinedWorkflowInput == SharedPredefinedWorkflowInput.DataSource))
               .Where(x => !x.Metadata.Deleted)
               .ToList();
        }

        /// <summary>
        /// Browser clients hide menus flagged DontShowInPortal, and every other client type hides
        /// those flagged DontShowInClient; role trees are loaded once here and reused for every
        /// menu checked in the overload.
        /// </summary>
        public IEnumerable<SharedMenuConfiguration> GetMenuList(ServerSitting sitting)
        {
            IEnumerable<SharedFlowMenuConfiguration> menus = this.GetAllMenus();
            if (sitting.OperatingSystem == SharedClientType.Browser)
                menus = menus.Where((m =>
                {
                    return !m.DontShowInPortal;
                }));
            else
                menus = menus.Where((m =>
                {
                    return !m.DontShowInClient;
                }));
            IEnumerable<SharedRoleTree> allRoleTrees = this._roleTreeService.GetAllRoleTrees();
            return this.GetMenuList(sitting.Session.Login, menus, allRoleTrees);
        }

        /// <summary>
        /// The user's roles are read into a list once so the per-menu check does not query them
        /// again. A menu with null RoleNames is treated as having none, and because the role-tree
        /// test needs at least one allowed role, such a menu is never shown. Ordering is by
        /// Priority, with ties broken by Identifier. The result is deferred: each enumeration
        /// reruns every check and conversion, including the published-header lookups made for each
        /// menu item.
        /// </summary>
        public IEnumerable<SharedMenuConfiguration> GetMenuList(
          string login,
          IEnumerable<SharedFlowMenuConfiguration> menus,
          IEnumerable<SharedRoleTree> roleTrees)
        {
            ServerUser spUser = this._userService.Get(login);
            List<string> userRoles = this._userService.GetAllRoles(spUser).ToList<string>();
            return menus.Where<SharedFlowMenuConfiguration>((h => this.UserCanStartWorkflow(userRoles, roleTrees, h.RoleNames ?? Enumerable.Empty<string>()))).OrderBy<SharedFlowMenuConfiguration, int>((h => h.Priority)).ThenBy<SharedFlowMenuConfiguration, Guid>((h => h.Identifier)).Where<SharedFlowMenuConfiguration>((m => this._menuConfigurationService.UserCanUseMenu(m, spUser))).Select<SharedFlowMenuConfiguration, SharedMenuConfiguration>((m => this.ConvertFlowMenuToSharedMenu(m, spUser)));
        }

        public IEnumerable<SharedFlowMenuConfiguration> GetAllMenus() => this._menuConfigurationSource.GetFlowMenuConfigurations();

        /// <summary>
        /// Applies only the portal visibility flag, without the role-tree and per-user filtering
        /// that GetMenuList adds.
        /// </summary>
        public IEnumerable<SharedFlowMenuConfiguration> GetAllPortalMenus() => this._menuConfigurationSource.GetFlowMenuConfigurations().Where<SharedFlowMenuConfiguration>(m => !m.DontShowInPortal);

        /// <summary>
        /// Validates the publication, requires the server object and its version to exist already,
        /// then writes header, publication record and serialized data under the header's version id
        /// before changing which version is active.
        /// </summary>
        public async ValueTask<bool> PublishWorkflow(
          SharedFlowServerObjectPublication serverObjectPublication)
        {
            if (serverObjectPublication == null)
                throw new ArgumentException("Unable to publish workflow. Empty workflow publication.");
            if (serverObjectPublication.WorkflowHeader == null)
                throw new ArgumentException("Unable to publish workflow. Empty workflow header.");
            if (string.IsNullOrEmpty(serverObjectPublication.SerializedWorkflow))
                throw new ArgumentException("Unable to publish workflow. Empty workflow data.");
            // Publishing never creates the object or the version; both must already be registered,
            // otherwise NotSupportedException is thrown and nothing is written.
            if (this._flowServerObjectSource.GetFlowServerObjectOrNull(serverObjectPublication.WorkflowHeader.Identity) == null)
                throw new NotSupportedException("Unable to publish workflow. Flow server object with the same identity doesn't exist");
            if (this._flowServerObjectSource.GetFlowServerObjectVersionOrNull(serverObjectPublication.WorkflowHeader.Version) == null)
                throw new NotSupportedException("Unable to publish workflow. Flow server object version with the same version identity doesn't exist");
            // Overwrites whatever package id the incoming header carried with the owning object's
            // package id, or Guid.Empty when the version, object or package id is missing; the
            // caller's header object is changed in place.
            serverObjectPublication.WorkflowHeader.ApplicationPackageId = this.GetApplicationPackageIdFromWorkflowVersion(serverObjectPublication.WorkflowHeader.Version);
            this._workflowSource.InsertOrReplaceWorkflowHeader(serverObjectPublication.WorkflowHeader);
            this._workflowSource.InsertOrReplaceWorkflowPublication(new ElbeRix.Flow.Server.DC.ServerWorkflowPublication()
            {
                Version = serverObjectPublication.WorkflowHeader.Version,
                Identity = serverObjectPublication.WorkflowHeader.Identity
            });
            // Both payloads are stored under the version id, the same key that
            // GetSerializedWorkflow and GetSerializedTasks later read.
            await this._workflowSource.SaveSerializedWorkflowData(serverObjectPublication.WorkflowHeader.Version, serverObjectPublication.SerializedWorkflow);
            await this._workflowSource.SaveSerializedConnectorTasks(serverObjectPublication.WorkflowHeader.Version, serverObjectPublication.SerializedConnectorTaskCollection);
            // The flag is cleared for the object first and set for this version second, so the
            // call by object identity does not undo the flag just set and this version ends
            // active.
            this._versionService.SetVersionActiveByObjectIdentity(serverObjectPublication.WorkflowHeader.Identity, false);
            this._versionService.SetVersionActiveByVersionIdentity(serverObjectPublication.WorkflowHeader.Version, true);
            return true;
        }

        /// <summary>
        /// Does nothing when no header exists for the version. Only the header is deleted; the
        /// publication record, serialized data and active flag are left as they are. If this was
        /// the active version, GetPublishedDesignerWorkflowHeaderOrNull then returns null for the
        /// object, so its menu items drop out.
        /// </summary>
        public void UnpublishWorkflow(Guid versionIdentifier)
        {
            if (this._workflowSource.GetSharedWorkflowHeaderByVersionOrNull(versionIdentifier) == null)
                return;
            this._workflowSource.DeleteWorkflowHeader(versionIdentifier);
        }

        /// <summary>
        /// Headers are indexed by Identity, and ToDictionary throws if two stored headers share
        /// one. The visible menus' workflow identities are mapped to headers, and identities
        /// without a header are skipped. A workflow referenced by two menus appears twice in the
        /// result.
        /// </summary>
        public IEnumerable<SharedDesignerWorkflowHeader> GetWorkflowList(ServerSitting sitting)
        {
            Dictionary<Guid, SharedDesignerWorkflowHeader> headers = this._workflowSource.GetSharedWorkflowHeaders().ToDictionary<SharedDesignerWorkflowHeader, Guid, SharedDesignerWorkflowHeader>(h => h.Identity, h => h);
            return this.GetMenuList(sitting).SelectMany<SharedMenuConfiguration, Guid>(m => m.AllWorkflowIdentities()).Select<Guid, SharedDesignerWorkflowHeader>(i => headers.TryGetValue(i, out SharedDesignerWorkflowHeader header) ? header : null).Where<SharedDesignerWorkflowHeader>(h => h != null);
        }

        /// <summary>
        /// Same lookup as the OrNull variant, but a workflow with no active published version
        /// raises ProgrammerSanityException instead of returning null.
        /// </summary>
        public SharedDesignerWorkflowHeader GetPublishedDesignerWorkflowHeaderOrThrow(Guid serverObjectIdentifier)
        {
            SharedDesignerWorkflowHeader designerWorkflowHeader = this.GetPublishedDesignerWorkflowHeaderOrNull(serverObjectIdentifier);
            return designerWorkflowHeader != null ? designerWorkflowHeader : throw new ProgrammerSanityException("Workflow has not been published.");
        }

        public SharedWorkflowHeader GetPublishedWorkflowHeaderOrThrow(Guid serverObjectIdentifier)
        {
            SharedWorkflowHeader workflowHeaderOrNull = this.GetPublishedWorkflowHeaderOrNull(serverObjectIdentifier);
            return workflowHeaderOrNull != null ? workflowHeaderOrNull : throw new ProgrammerSanityException("Workflow has not been published.");
        }

        /// <summary>
        /// Combines three sources: the designer header of the object's active version,
        /// authentication definitions for its run-time and seed connector instances (a null
        /// instance list counts as empty), and the server object's metadata for branding colour,
        /// icon, title, description and output type. The result is null when there is no active
        /// version, no header for it, or no server object.
        /// </summary>
        public SharedWorkflowHeader GetPublishedWorkflowHeaderOrNull(Guid serverObjectIdentifier)
        {
            SharedDesignerWorkflowHeader designerWorkflowHeader = this.GetPublishedDesignerWorkflowHeaderOrNull(serverObjectIdentifier);
            if (designerWorkflowHeader == null)
                return null;
            List<SharedClientAuthenticationDefinition> runTimeAuthenticationDefinitions = this._connectorAuthDefProvider.GetAuthDefinitions(designerWorkflowHeader.RunTimeConnectorInstances ?? Enumerable.Empty<SharedConnectorInstance>()).ToList<SharedClientAuthenticationDefinition>();
            List<SharedClientAuthenticationDefinition> seedAuthenticationDefinitions = this._connectorAuthDefProvider.GetAuthDefinitions(designerWorkflowHeader.SeedConnectorInstances ?? Enumerable.Empty<SharedConnectorInstance>()).ToList<SharedClientAuthenticationDefinition>();
            ServerFlowObject flowServerObjectOrNull = this._flowServerObjectSource.GetFlowServerObjectOrNull(serverObjectIdentifier);
            if (flowServerObjectOrNull == null)
                return null;
            // Parse may return null, which leaves the start-parameter list empty. Only Input-type
            // variables count: a schema with an input "a" and an output "b" gives the names ["a"].
            IEnumerable<WorkflowVariable> workflowVariables = VariableSchema.Parse(designerWorkflowHeader.StartParametersSchemaVariable);
            List<string> startParameterNames = new List<string>();
            if (workflowVariables != null)
                startParameterNames.AddRange(workflowVariables.Where<WorkflowVariable>(v => v.Type == WorkflowVariable.VariableType.Input).Select<WorkflowVariable, string>(parameter => parameter.Name));
            return new SharedWorkflowHeader(serverObjectIdentifier, designerWorkflowHeader.Version, designerWorkflowHeader.SeedWorkflowVersionOrEmpty, designerWorkflowHeader.SeedKeyName, this._brandingService.GetBackgroundColorOrDefault(flowServerObjectOrNull), flowServerObjectOrNull.Metadata.GetIconOrStringEmpty(), flowServerObjectOrNull.Metadata.GetTitleOrNull(), flowServerObjectOrNull.Metadata.GetDescriptionOrNull(), designerWorkflowHeader.RolesWhichCanStartWorkflow, designerWorkflowHeader.HasSwimlanes, designerWorkflowHeader.SuitcaseVersionIdentifiers, designerWorkflowHeader.CanBeStartedWithoutParameters, designerWorkflowHeader.StartsInOfflineLane, designerWorkflowHeader.StartsInMachineLane, designerWorkflowHeader.UseSQLiteTables, designerWorkflowHeader.ApplicationPackageId, startParameterNames, flowServerObjectOrNull.Metadata.WorkflowOutputType, runTimeAuthenticationDefinitions, seedAuthenticationDefinitions);
        }

        /// <summary>
        /// Looks a header up by version id directly, whether or not that version is the active one.
        /// </summary>
        public SharedDesignerWorkflowHeader GetDesignerWorkflowHeader(
          Guid versionId)
        {
            return this._workflowSource.GetSharedWorkflowHeaderByVersionOrNull(versionId);
        }

        /// <summary>
        /// Published means the header stored for the object's active version; when no version is
        /// active, the header store is not queried.
        /// </summary>
        public virtual SharedDesignerWorkflowHeader GetPublishedDesignerWorkflowHeaderOrNull(
          Guid serverObjectIdentifier)
        {
            SharedFlowServerObjectVersion objectVersionOrNull = this._flowServerObjectSource.GetActiveServerObjectVersionOrNull(serverObjectIdentifier);
            return objectVersionOrNull != null ? this._workflowSource.GetSharedWorkflowHeaderByVersionOrNull(objectVersionOrNull.VersionIdentifier) : null;
        }

        /// <summary>
        /// Fails with NotSupportedException from GetSerializedWorkflow when no data is stored for
        /// the version, before any unpacking is tried.
        /// </summary>
        public async ValueTask<Workflow> SupplyWorkflowAsync(Guid version)
        {
            string workflowString = await this.GetSerializedWorkflow(version);
            return await this._packingKit.ReadAndUnpack<Workflow>(workflowString);
        }

        /// <summary>
        /// A missing task collection is reported with the version's short guid form, not returned
        /// as null.
        /// </summary>
        public async ValueTask<string> GetSerializedTasks(Guid version)
        {
            string connectorTasksOrNull = await this._workflowSource.GetSerializedConnectorTasksOrNull(version);
            return connectorTasksOrNull != null ? connectorTasksOrNull : throw new NotSupportedException("Unknown workflow version " + version.ToShortGuid());
        }

        /// <summary>
        /// Follows version to owning object to the object's package id; a missing version, missing
        /// object or empty package id all give Guid.Empty.
        /// </summary>
        public Guid GetApplicationPackageIdFromWorkflowVersion(Guid workflowVersion)
        {
            Guid packageIdFromWorkflowVersion = Guid.Empty;
            SharedFlowServerObjectVersion objectVersionOrNull = this._flowServerObjectSource.GetFlowServerObjectVersionOrNull(workflowVersion);
            if (objectVersionOrNull == null)
                return Guid.Empty;
            ServerFlowObject objectOrNull = this._flowServerObjectSource.GetFlowServerObjectOrNull(objectVersionOrNull.ServerObjectIdentifier);
            if (objectOrNull == null)
                return Guid.Empty;
            if (objectOrNull.ApplicationPackageId != Guid.Empty)
                packageIdFromWorkflowVersion = objectOrNull.ApplicationPackageId;
            return packageIdFromWorkflowVersion;
        }

        /// <summary>
        /// True when some role tree, user role x and allowed role y satisfy
        /// IncludesNodeInSubTree(y, x), so the allowed role is passed first and the user's role
        /// second. An empty role-tree list, an empty user-role list or an empty allowed-role list
        /// each make the result false.
        /// </summary>
        private bool UserCanStartWorkflow(
          IReadOnlyCollection<string> userRoles,
          IEnumerable<SharedRoleTree> roleTrees,
          IEnumerable<string> rolesWhichCanStartWorkflow)
        {
            return roleTrees.Any<SharedRoleTree>(z => userRoles.Any<string>(x => rolesWhichCanStartWorkflow.Any<string>(y => z.IncludesNodeInSubTree(y, x))));
        }

        /// <summary>
        /// Unknown versions raise NotSupportedException rather than returning null.
        /// </summary>
        public async ValueTask<string> GetSerializedWorkflow(Guid version)
        {
            string workflowDataOrNull = await this._workflowSource.GetSerializedWorkflowDataOrNull(version);
            return workflowDataOrNull != null ? workflowDataOrNull : throw new NotSupportedException("Unknown workflow version " + version.ToShortGuid());
        }

        /// <summary>
        /// Instance requests read the same stored data as design requests.
        /// </summary>
        public ValueTask<string> GetInstanceSerializedWorkflow(Guid version) => this.GetSerializedWorkflow(version);

        /// <summary>
        /// The server object is replaced by a new instance built with only package id, identifier
        /// and metadata, so any other property of the stored object takes its default in what is
        /// passed to UpdateServerObject. The active version's header is then updated to match. The
        /// method returns true whenever it completes.
        /// </summary>
        public bool? UpdateApplicationPackageId(Guid applicationPackageId, SharedFlowServerObject sharedFlowServerObject)
        {
            ServerFlowObject serverObject = new ServerFlowObject()
            {
                ApplicationPackageId = applicationPackageId,
                Identifier = sharedFlowServerObject.Identifier,
                Metadata = sharedFlowServerObject.MetaData
            };
            this._flowServerObjectSource.UpdateServerObject(serverObject);
            this.UpdateWorkflowHeader(sharedFlowServerObject.Identifier, applicationPackageId);
            return new bool?(true);
        }

        /// <summary>
        /// Only the header of the active version is changed; headers of other versions keep their
        /// old package id, though PublishWorkflow recomputes it from the object when such a version
        /// is published again.
        /// </summary>
        private void UpdateWorkflowHeader(Guid identifier, Guid applicationPackageId)
        {
            SharedFlowServerObjectVersion objectVersionOrNull = this._flowServerObjectSource.GetActiveServerObjectVersionOrNull(identifier);
            if (objectVersionOrNull == null)
                return;
            SharedDesignerWorkflowHeader headerByVersionOrNull = this._workflowSource.GetSharedWorkflowHeaderByVersionOrNull(objectVersionOrNull.VersionIdentifier);
            if (headerByVersionOrNull == null)
                return;
            headerByVersionOrNull.ApplicationPackageId = applicationPackageId;
            this._workflowSource.InsertOrReplaceWorkflowHeader(headerByVersionOrNull);
        }

        /// <summary>
        /// Same lookup as GetSerializedTasks, under the name used for instance requests.
        /// </summary>
        public async ValueTask<string> GetInstanceSerializedConnectorTasks(
          Guid versionIdentifier)
        {
            string connectorTasksOrNull = await this._workflowSource.GetSerializedConnectorTasksOrNull(versionIdentifier);
            return connectorTasksOrNull != null ? connectorTasksOrNull : throw new NotSupportedException("Unknown workflow version " + versionIdentifier.ToShortGuid());
        }

        /// <summary>
        /// Matches roles by plain string equality between the user's roles and each menu's
        /// RoleNames, without role trees, priority ordering or client-type visibility flags. A menu
        /// with null RoleNames matches no one.
        /// </summary>
        public virtual IEnumerable<SharedMenuConfiguration> GetMenusByUserRoles(
          string login,
          IEnumerable<SharedFlowMenuConfiguration> menus)
        {
            ServerUser spUser = this._userService.Get(login);
            string[] array = this._userService.GetAllRoles(spUser).ToArray<string>();
            return menus.Where<SharedFlowMenuConfiguration>((h => array.Any<string>(x => (h.RoleNames ?? Enumerable.Empty<string>()).Contains<string>(x)))).Where<SharedFlowMenuConfiguration>((m => this._menuConfigurationService.UserCanUseMenu(m, spUser))).Select<SharedFlowMenuConfiguration, SharedMenuConfiguration>((m => this.ConvertFlowMenuToSharedMenu(m, spUser)));
        }

        /// <summary>
        /// Returns null when no connector service can be resolved or no synchronization service is
        /// registered for it; otherwise sends a GetTaskUI request carrying the flow user, role and
        /// information-only flag, and maps the reply into a client task UI description.
        /// </summary>
        public async Task<SharedConnectorTaskUI> GetConnectorTaskConfigurationUI(
          Guid connectorId,
          string user,
          string role,
          bool informationOnly,
          CancellationToken cancellationToken)
        {
            // The id may name a connector or a connector service: when a connector is found, its
            // ConnectorService id is used; otherwise the id itself is taken as the service id.
            Guid guid = this._connectorSource.GetConnectorOrNull("", new Guid?(connectorId))?.ConnectorService ?? connectorId;
            ServerConnectorService connectorServiceOrNull = this._connectorSource.GetConnectorServiceOrNull(guid);
            if (connectorServiceOrNull == null)
                return null;
            // The service is only contacted when a registered synchronization service points at
            // its Id.
            if (SynchronizationServiceProvider.SynchronizationServices.FirstOrDefault<SynchronizationService>(cse => cse.ConnectorService == connectorServiceOrNull.Id) == null)
                return null;
            MiscOperationRequestMessage operationRequestMessage = new MiscOperationRequestMessage();
            // The same correlation id is copied into the inner request below so the reply can be
            // matched to this message.
            operationRequestMessage.CorrelationId = Guid.NewGuid();
            operationRequestMessage.Operation = MiscOperation.GetTaskUI;
            MiscOperationRequestMessage message = operationRequestMessage;
            message.Request = new GetTaskUIRequest()
            {
                CorrelationId = message.CorrelationId,
                FlowUser = user,
                FlowRole = role,
                InformationOnly = informationOnly
            };
            IMessageSession session = ConnectorServiceSessionFactory.GetDesignSession<MiscOperationRequestMessage>(connectorServiceOrNull, message);
            await session.WaitForResponseOrThrowAsync(cancellationToken);
            // The reply is cast with as, so a reply of another response type gives null here.
            GetTaskUIResponse getTaskUiResponse = session.GetResponseMessageOfExpectedType<MiscOperationResponseMessage>().Response as GetTaskUIResponse;
            return new SharedConnectorTaskUI()
            {
                Assembly = getTaskUiResponse.UIData,
                Version = getTaskUiResponse.Version,
                IsCompressed = getTaskUiResponse.IsCompressed,
                FileName = getTaskUiResponse.FileName,
                EditorName = getTaskUiResponse.Editor.Name,
                EditorVersion = getTaskUiResponse.Editor.Version,
                AdditionalFiles = getTaskUiResponse.AdditionalFiles.Select<AdditionalFile, SharedConnectorTaskUI>(af => new SharedConnectorTaskUI()
                {
                    Assembly = af.Data,
                    FileName = af.FileName,
                    Version = af.Version
                }).ToArray<SharedConnectorTaskUI>(),
                EditorAssemblyName = getTaskUiResponse.Editor.Assembly,
                EditorAssemblyVersion = getTaskUiResponse.Editor.AssemblyVersion,
                Settings = getTaskUiResponse.Editor.Settings
            };
        }

        /// <summary>
        /// Root items are converted, items whose workflow is unpublished are dropped as nulls, and
        /// the rest must pass the per-user start check. Category items are converted without that
        /// per-user check, and categories left with no items are removed. Both sequences are
        /// materialized into lists here.
        /// </summary>
        private SharedMenuConfiguration ConvertFlowMenuToSharedMenu(
          SharedFlowMenuConfiguration sharedFlowMenuConfiguration,
          ServerUser user)
        {
            IEnumerable<SharedMenuItem> rootItems = sharedFlowMenuConfiguration.RootItems.Select<SharedDesignerMenuItem, SharedMenuItem>(new Func<SharedDesignerMenuItem, SharedMenuItem>(this.ConvertMenuItemOrNull)).Where<SharedMenuItem>(item => item != null).Where<SharedMenuItem>(item => this._menuItemService.UserCanStartMenuItem(user, item));
            IEnumerable<SharedMenuCategory> categories = sharedFlowMenuConfiguration.Categories.Select<SharedFlowMenuCategory, SharedMenuCategory>(new Func<SharedFlowMenuCategory, SharedMenuCategory>(this.ConvertCategory)).Where<SharedMenuCategory>(c => c.Items.Any<SharedMenuItem>());
            return new SharedMenuConfiguration()
            {
                RootItems = rootItems.ToList<SharedMenuItem>(),
                Identifier = sharedFlowMenuConfiguration.Identifier,
                Categories = categories.ToList<SharedMenuCategory>(),
                Title = sharedFlowMenuConfiguration.Title
            };
        }

        /// <summary>
        /// A category is returned even if every item converts to null; the caller drops empty
        /// categories.
        /// </summary>
        private SharedMenuCategory ConvertCategory(
          SharedFlowMenuCategory sharedFlowMenuCategory)
        {
            IEnumerable<SharedMenuItem> source = sharedFlowMenuCategory.Items.Select<SharedDesignerMenuItem, SharedMenuItem>(new Func<SharedDesignerMenuItem, SharedMenuItem>(this.ConvertMenuItemOrNull)).Where<SharedMenuItem>(item => item != null);
            return new SharedMenuCategory()
            {
                Title = sharedFlowMenuCategory.Title,
                Items = source.ToList<SharedMenuItem>()
            };
        }

        /// <summary>
        /// A workflow item takes precedence over an inbox item. An unpublished workflow gives null,
        /// which callers filter out; an item with neither part throws InvalidOperationException,
        /// which surfaces while the menu sequence is enumerated.
        /// </summary>
        private SharedMenuItem ConvertMenuItemOrNull(SharedDesignerMenuItem item)
        {
            if (item.WorkflowItemOrNull != null)
            {
                SharedWorkflowHeader publishedWorkflowHeaderOrNull = this.GetPublishedWorkflowHeaderOrNull(item.WorkflowItemOrNull.ServerObjectIdentifier);
                if (publishedWorkflowHeaderOrNull != null)
                    return new SharedMenuItem()
                    {
                        WorkflowHeaderOrNull = publishedWorkflowHeaderOrNull
                    };
                return null;
            }
            if (item.InboxConfigurationOrNull != null)
                return new SharedMenuItem()
                {
                    InboxOrNull = this.ConvertInboxConfiguration(item.InboxConfigurationOrNull)
                };
            throw new InvalidOperationException("Invalid menu item.");
        }

        /// <summary>
        /// The inbox is deep-cloned before each sieve gets its current published header (or null),
        /// so the configuration passed in is left unchanged.
        /// </summary>
        private SharedInboxConfiguration ConvertInboxConfiguration(
          SharedInboxConfiguration inbox)
        {
            SharedInboxConfiguration inboxConfiguration = this._serializer.DeepClone<SharedInboxConfiguration>(inbox);
            foreach (SharedInboxWorkflowSieve sieve in inboxConfiguration.Sieves)
                sieve.CurrentVersionHeaderOrNull = this.GetPublishedWorkflowHeaderOrNull(sieve.WorkflowIdentity);
            return inboxConfiguration;
        }

        /// <summary>
        /// The request is AES-encrypted with the connector-service shared secret and holds a base64
        /// relay message. It is decrypted and parsed, its FlowUser is replaced with the login, and
        /// it is relayed to the service. The reply is encoded and encrypted the same way with the
        /// same secret before being returned.
        /// </summary>
        public async Task<string> GetConnectorServiceOperationMetadata(
          Guid connectorServiceId,
          Guid connectorId,
          string login,
          string role,
          string request,
          CancellationToken ctsToken)
        {
            RelayMessage requestMessage = RelayMessage.FromBase64String(Crypto.DecryptStringAES(request, Crypto.GetSharedSecret(Crypto.SharedSecret.ConnectorService)));
            requestMessage.FlowUser = login;
            RelayMessage responseMessage = await this.GetMetadataResponseMessageFromService(requestMessage, connectorServiceId, ctsToken);
            return Crypto.EncryptStringAES(responseMessage.ToBase64String(), Crypto.GetSharedSecret(Crypto.SharedSecret.ConnectorService));
        }

        /// <summary>
        /// Unlike the task UI and migration paths, the id is used directly as a service id, and a
        /// missing service or synchronization registration throws a plain Exception instead of
        /// returning a result.
        /// </summary>
        private async Task<RelayMessage> GetMetadataResponseMessageFromService(
          RelayMessage requestMessage,
          Guid connectorServiceId,
          CancellationToken token)
        {
            ServerConnectorService connectorServiceOrNull = this._connectorSource.GetConnectorServiceOrNull(connectorServiceId);
            if (connectorServiceOrNull == null)
            {
                Guid guid = connectorServiceId;
                throw new Exception(guid.ToString() + " does not exist");
            }
            if (SynchronizationServiceProvider.SynchronizationServices.FirstOrDefault<SynchronizationService>(cse => cse.ConnectorService == connectorServiceId) == null)
            {
                Guid guid = connectorServiceId;
                throw new Exception(guid.ToString() + " not registered");
            }
            IMessageSession session = ConnectorServiceSessionFactory.GetDesignSession<RelayMessage>(connectorServiceOrNull, requestMessage);
            await session.WaitForResponseOrThrowAsync(token).ConfigureAwait(false);
            return session.GetResponseMessageOfExpectedType<RelayMessage>();
        }

        /// <summary>
        /// The connector id is resolved to a service the same way as in
        /// GetConnectorTaskConfigurationUI. Lookup failures, failed replies, exceptions while
        /// waiting and unusable responses are all returned as results with MigrationFailed set and
        /// a message. A successful migration is returned as task XML.
        /// </summary>
        public async Task<SharedConnectorTaskMigrationResults> MigrateConnectorTask(
          Guid toConnectorId,
          string fromTaskConfig,
          string fromVersion,
          string login,
          CancellationToken cancellationToken)
        {
            Guid guid = this._connectorSource.GetConnectorOrNull("", new Guid?(toConnectorId))?.ConnectorService ?? toConnectorId;
            ServerConnectorService connectorServiceOrNull = this._connectorSource.GetConnectorServiceOrNull(guid);
            if (connectorServiceOrNull == null)
                return new SharedConnectorTaskMigrationResults()
                {
                    MigrationFailed = true,
                    ErrorMessage = "Connector service not found"
                };
            if (SynchronizationServiceProvider.SynchronizationServices.FirstOrDefault<SynchronizationService>(cse => cse.ConnectorService == connectorServiceOrNull.Id) == null)
                return new SharedConnectorTaskMigrationResults()
                {
                    MigrationFailed = true,
                    ErrorMessage = "Synchronization service not found"
                };
            MiscOperationRequestMessage messageData = new MiscOperationRequestMessage();
            messageData.CorrelationId = Guid.NewGuid();
            messageData.Operation = MiscOperation.MigrateTask;
            messageData.FlowUser = login;
            // A blank version or "legacy" passes the configuration through unchanged; any other
            // version means the input is full task XML, from which only the inner TaskConfig is
            // sent.
            if (!string.IsNullOrWhiteSpace(fromVersion) && fromVersion != "legacy")
                fromTaskConfig = ConnectorServiceTask.ParseTask(XElement.Parse(fromTaskConfig), false).TaskConfig;
            messageData.Request = new TaskMigrationRequest()
            {
                CorrelationId = messageData.CorrelationId,
                TaskConfig = fromTaskConfig,
                FromVersion = fromVersion,
                ToConnectorId = toConnectorId
            };
            // Stays null when the reply carries something other than a TaskMigrationResponse; the
            // check after the try handles that case.
            TaskMigrationResponse migrationResponse = null;
            // The session is opened outside the try, so exceptions from opening it propagate
            // instead of becoming a failed result.
            IMessageSession session = ConnectorServiceSessionFactory.GetDesignSession<MiscOperationRequestMessage>(connectorServiceOrNull, messageData);
            try
            {
                await session.WaitForResponseOrThrowAsync(cancellationToken).ConfigureAwait(false);
                MiscOperationResponseMessage responseOfExpectedType = session.GetResponseMessageOfExpectedType<MiscOperationResponseMessage>();
                if (responseOfExpectedType.HasFailed)
                    return new SharedConnectorTaskMigrationResults()
                    {
                        MigrationFailed = true,
                        ErrorMessage = responseOfExpectedType.ErrorMessage
                    };
                migrationResponse = responseOfExpectedType.Response as TaskMigrationResponse;
            }
            catch (Exception ex)
            {
                // Any exception while waiting or reading the response, including cancellation,
                // gives a failed results object with the exception message instead of propagating.
                return new SharedConnectorTaskMigrationResults()
                {
                    MigrationFailed = true,
                    ErrorMessage = ex.Message
                };
            }
            // A missing response gives the message "Invalid response"; a failed one carries the
            // service's own message, falling back to "Invalid response" when that is null.
            if (migrationResponse == null || migrationResponse.MigrationFailed)
                return new SharedConnectorTaskMigrationResults()
                {
                    MigrationFailed = true,
                    ErrorMessage = migrationResponse?.ErrorMessage ?? "Invalid response"
                };
            // Wraps the migrated fields back into a task and serializes it to XML, the same form
            // that the input was unwrapped from for non-legacy versions; MigrationFailed stays at
            // its default in the success result.
            ConnectorServiceTask connectorServiceTask = new ConnectorServiceTask()
            {
                OutputVariable = migrationResponse.MigratedTaskConfig.OutputVariable,
                Issues = migrationResponse.MigratedTaskConfig.Issues,
                IsReversible = migrationResponse.MigratedTaskConfig.IsReversible,
                VariableMappings = migrationResponse.MigratedTaskConfig.VariableMappings,
                SearchBasis = migrationResponse.MigratedTaskConfig.SearchBasis,
                TaskConfig = migrationResponse.MigratedTaskConfig.TaskConfig
            };
            return new SharedConnectorTaskMigrationResults()
            {
                MigratedTaskConfig = connectorServiceTask.ToXml().ToString()
            };
        }
    }
}
