/*
 * Remaps workflow content into the environment of a target application package: connector
 * configurations on machine tasks, role names on swimlanes or menus, and version references
 * between exported workflows. The EnvironmentRemap overloads deserialize workflow container
 * strings, run EnvironmentRemapCore (connectors first, then swimlane roles) on the deserialized
 * items and swimlanes, and serialize the container again. RemapComponents wraps that path with
 * loading and saving the latest version of a server object. RemappingFunc works apart from the
 * dialogs, rewriting old version identifiers to new ones from a mapping list. Whenever a connector
 * or role gap is found, a dialog is shown on ProgressService.Executor so the user can pick
 * replacements.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Canvas.CanvasProviders;
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.DataContainers;
using ElbeRix.Flow.Designer.Forms;
using ElbeRix.Flow.Designer.Forms.ConnectorsMapping;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter;
using ElbeRix.Flow.Designer.Presenter.ApplicationPackage;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Framework.Util;
using Elberix.Flow.Studio.Common;
using Elberix.FlowHome.Flow.Contract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.Services
{
    /// <summary>
    /// Holds no state of its own beyond the injected collaborators; each call deserializes, edits
    /// and reserializes its own copy of the data.
    /// </summary>
    public class RemappingService
    {
        /// <summary>
        /// All collaborators are stored as given, with no null checks, so a missing one only fails
        /// when the method that uses it runs.
        /// </summary>
        public RemappingService(CoreOperationBasePresenter presenter, RolesService userRolesService, ApplicationPackageService applicationPackageService, IProgressService progressService, ApplicationPackageConfigurationPresenter applicationPackagePresenter)
        {
            Presenter = presenter;
            UserRolesService = userRolesService;
            ApplicationPackageService = applicationPackageService;
            ProgressService = progressService;
            ApplicationPackagePresenter = applicationPackagePresenter;
        }

        public CoreOperationBasePresenter Presenter { get; }
        public RolesService UserRolesService { get; }
        public ApplicationPackageService ApplicationPackageService { get; }
        public IProgressService ProgressService { get; }
        /// <summary>
        /// Its admin sessions are passed to the connectors mapping form in MapConnectors.
        /// </summary>
        public ApplicationPackageConfigurationPresenter ApplicationPackagePresenter { get; private set; }

        /// <summary>
        /// Returns only the remapped container string and drops the connector mapping dictionary
        /// that EnvironmentRemap also produces.
        /// </summary>
        public async Task<string> SingleServerObjectEnvironmentRemap(string data, Guid applicationPackageIdentifier)
        {
            return (await EnvironmentRemap(data, applicationPackageIdentifier)).WorkflowContainerData;
        }

        /// <summary>
        /// Loads the latest version's data, remaps it against the given package, and writes it back
        /// into the same version identifier with its dependency lists unchanged. Any failure,
        /// including a declined save, is shown in a message box and not rethrown, so callers cannot
        /// tell success from failure.
        /// </summary>
        public async Task RemapComponents(ServerObjectTreeNode nodeToMove, Guid applicationPackageId)
        {
            try
            {
                SharedFlowServerObjectVersion version = Presenter.GetLatestVersionOrNull(nodeToMove.Identifier);

                // A node without any version stops here after telling the user, and nothing is
                // saved.
                if (version == null)
                {
                    MessageBox.Show("Can not find version for object", "Connectors mapping error", MessageBoxButtons.OK);
                    return;
                }

                var projectVersionData = await Presenter.GetVersionDataAsync(version.VersionIdentifier);

                // The null-conditional means a null result from EnvironmentRemap would be saved as
                // null data.
                projectVersionData = (await EnvironmentRemap(projectVersionData, applicationPackageId))?.WorkflowContainerData;

                await Presenter.SaveVersionContentAsync(nodeToMove.Identifier, version.VersionIdentifier, projectVersionData, version.VersionDependencies, version.DirectDependenciesOrNull, true);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Connectors mapping error", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Items and swimlanes are read from one container, and EnvironmentRemapCore changes them
        /// in place. The container is serialized only after that core step has finished, so the
        /// returned data comes from the same container the items and swimlanes were read from. The
        /// connector mapping dictionary is handed back next to the data for callers that need it.
        /// </summary>
        public async Task<EnvironmentRemapResult> EnvironmentRemap(string data, Guid applicationPackageId)
        {
            try
            {
                var container = ModelSerializer.DeserializeContainer(data);
                var items = ModelSerializer.DeserializeItems(container);
                var swimlanes = ModelSerializer.DeserializeSwimlanes(container);

                var connectorsMappingResult = await EnvironmentRemapCore(items, swimlanes, applicationPackageId);

                var remappedContainerData = ModelSerializer.SerializeContainer(container);

                return new EnvironmentRemapResult
                {
                    WorkflowContainerData = remappedContainerData,
                    ConnectorMappingsResult = connectorsMappingResult
                };
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Remaps several containers together against Guid.Empty, so connector and role lookups use
        /// whatever the services return for an empty package identifier. Items from all containers
        /// go through one connectors dialog and one roles dialog rather than one per container.
        /// </summary>
        public async Task<IEnumerable<string>> EnvironmentRemap(IEnumerable<string> datas)
        {
            try
            {
                var containers = datas.Select(ModelSerializer.DeserializeContainer).ToList();
                var items = containers.SelectMany(ModelSerializer.DeserializeItems);
                var swimlanes = containers.SelectMany(ModelSerializer.DeserializeSwimlanes).ToList();

                await EnvironmentRemapCore(items,
                                           swimlanes,
                                           Guid.Empty);

                // Select is deferred, so each container is serialized only when the caller
                // enumerates the result, and again on every further enumeration.
                return containers.Select(ModelSerializer.SerializeContainer);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Connectors are mapped before roles, so the connectors dialog, if shown, is closed before
        /// the roles dialog appears. The returned dictionary comes only from the connector step.
        /// </summary>
        public async Task<Dictionary<string, string>> EnvironmentRemapCore(IEnumerable<CanvasItem> items, List<Swimlane> swimlanes, Guid applicationPackageId)
        {
            try
            {
                var connectorsMapping = await MapConnectors(items, applicationPackageId);

                await MapRoles(swimlanes, applicationPackageId);

                return connectorsMapping;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Rewrites version references in exported workflow data using the mapping list and returns
        /// it as data for currentVersionId. No dialogs or server calls are involved; the header and
        /// phases are serialized back unchanged.
        /// </summary>
        public SharedFlowServerVersionData RemappingFunc(List<IdentifierMapping> mappings, ExportInformation exportInformation, Guid currentVersionId)
        {
            var container = ModelSerializer.DeserializeContainer(exportInformation.WorkflowData);

            var header = ModelSerializer.GetHeaderFromContainer(container);
            var processItems = ModelSerializer.DeserializeItems(container).ToList();
            var swimlanes = ModelSerializer.DeserializeSwimlanes(container);
            var phases = ModelSerializer.DeserializeSwimLanePhases(container);

            // Process case objects get a ProcessCase canvas; every other object type gets
            // SwimlaneMode.Both.
            var mode = header.Properties.Type == Flow.Communication.DC.WorkflowAdministration.ServerObjectType.ProcessCase
                ? SwimlaneMode.ProcessCase
                : SwimlaneMode.Both;

            // The offscreen provider gives the deserialized items a canvas to attach to, since
            // RemapItems sets it on every item before changing configurations.
            var offscreenCanvasProvider = new OffscreenCanvasProvider(swimlanes, processItems, null, mode);

            RemapItems(mappings, processItems, offscreenCanvasProvider);

            // Each old dependency is swapped for the first mapping whose OldVersion matches it,
            // and dependencies without a mapping are dropped. For example, dependencies [A, B]
            // with only A→A2 mapped give [A2].
            var pureWorkflowDepedencies = exportInformation.VersionDependencies.Select(depVer => mappings.FirstOrDefault(m => m.OldVersion == depVer)).Where(m => m != null).Select(m => m.NewVersion).ToList();

            // The same lookup runs on the direct dependencies, but a null list stays null instead
            // of becoming empty.
            List<Guid> dependenciesOrNull = exportInformation.DirectDependenciesOrNull == null ? null :
                exportInformation.DirectDependenciesOrNull.Select(depVer => mappings.FirstOrDefault(m => m.OldVersion == depVer)).Where(m => m != null).Select(m => m.NewVersion).ToList();

            return new SharedFlowServerVersionData
            {
                Data = ModelSerializer.SerializeCore(processItems, header, swimlanes, phases),
                VersionDependencies = pureWorkflowDepedencies,
                DirectDependenciesOrNull = dependenciesOrNull,
                VersionIdentifier = currentVersionId
            };
        }

        /// <summary>
        /// Updates item configurations in place; the first mapping whose OldVersion matches wins,
        /// and items without a match keep their old references. Items with a null Configuration are
        /// skipped in every loop.
        /// </summary>
        private void RemapItems(List<IdentifierMapping> mappings, List<CanvasItem> items, OffscreenCanvasProvider offscreenCanvasProvider)
        {
            foreach (var item in items)
            {
                // Every item is attached to the provider before any configuration is touched, at
                // this level and in each nested subworkflow.
                item.SetCanvasProvider(offscreenCanvasProvider);
            }

            foreach (var includedWorkflow in items.OfType<IncludedWorkflowItem>().Where(i => i.Configuration != null))
            {
                var workflowMapping = mappings.FirstOrDefault(m => m.OldVersion == includedWorkflow.Configuration.VersionIdentifier);

                if (workflowMapping != null)
                {
                    includedWorkflow.Configuration.VersionIdentifier = workflowMapping.NewVersion;
                }
            }

            foreach (var suitcase in items.OfType<SuitcaseItem>().Where(i => i.Configuration != null))
            {
                var suitcaseMapping = mappings.FirstOrDefault(m => m.OldVersion == suitcase.Configuration.VersionIdentifier);

                if (suitcaseMapping != null)
                {
                    suitcase.Configuration.VersionIdentifier = suitcaseMapping.NewVersion;
                }
            }

            // Terminate steps also get the new object identifier, not just the new version,
            // because they store both links.
            foreach (var terminateStep in items.OfType<TerminateTaskItem>().Where(i => i.Configuration != null))
            {
                var versionMapping = mappings.FirstOrDefault(m => m.OldVersion == terminateStep.Configuration.LinkedVersionIdentifier);

                if (versionMapping != null)
                {
                    terminateStep.Configuration.LinkedVersionIdentifier = versionMapping.NewVersion;
                    terminateStep.Configuration.LinkedWorkflowIdentifier = versionMapping.NewObject;
                }
            }

            // Subworkflows hold their own item lists, so they are handled by recursion with a
            // provider built from a copy of the parent's swimlanes and the subworkflow's own items
            // and mode. Each nested level repeats all three version lookups.
            foreach (var subWorkflow in items.OfType<SubworkflowItem>().Where(i => i.Configuration != null))
            {
                OffscreenCanvasProvider subworkflowProvider = new OffscreenCanvasProvider(offscreenCanvasProvider.Swimlanes.ToList(), subWorkflow.Configuration.Items, subWorkflow.SwimlaneMode);
                RemapItems(mappings, subWorkflow.Configuration.Items, subworkflowProvider);
            }
        }

        /// <summary>
        /// Checks a menu's role names against the roles available for the package and lets the user
        /// replace the missing ones. The menu is saved even when no roles were missing or the
        /// dialog was cancelled.
        /// </summary>
        public async Task MapRoles(Guid menuId, Guid applicationPackageId)
        {
            // Either session being null yields a null menu, and the method then returns without
            // saving anything.
            SharedFlowMenuConfiguration menu = await Task.Run(() => Presenter.AdminSession?.MenuConfigurationSession?.GetMenuConfiguration(menuId));

            if (menu == null)
            {
                return;
            }

            var menuRoles = menu.RoleNames;
            // Role trees come from every role domain returned for the menu and are flattened
            // together, so a role path found in any domain counts as present.
            var trees = (await UserRolesService.GetSharedRoleDomainsForMenu(applicationPackageId)).SelectMany(x => x.RoleTrees).ToList();
            var flattenRoles = GetFlattenRoles(trees);

            // Except returns distinct values, so a role name used twice in the menu appears once
            // in the dialog.
            var absentRoles = menuRoles.Except(flattenRoles.Select(r => r.Path))?.ToList();

            if (absentRoles.Any())
            {
                // The dialog runs through the executor so it can be owned by that window. The form
                // edits the menu in place before the save below runs.
                ProgressService.Executor.Invoke(new Action(() =>
                {
                    try
                    {
                        using (var form = new RemapRolesForm())
                        {
                            form.Bind(absentRoles, flattenRoles.Select(r => r.Path));

                            if (form.ShowDialog(ProgressService.Executor) == DialogResult.OK)
                            {
                                form.Remap(menu, menuRoles);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        throw new Exception("Roles mapping excpetion: " + exception.Message);
                    }
                }));
            }

            // Falls back to a completed task when the presenter or admin session is null, so the
            // method still finishes without saving.
            await Task.Run(() => Presenter?.AdminSession?.MenuConfigurationSession.SaveConfiguration(menu) ?? Task.CompletedTask);
        }

        /// <summary>
        /// Same check as the menu overload, but over the roles of all swimlanes. The form edits the
        /// swimlanes in place and nothing is saved here; the change reaches storage when the caller
        /// serializes the container.
        /// </summary>
        private async Task MapRoles(List<Swimlane> swimlanes, Guid applicationPackageId)
        {
            var trees = await UserRolesService.GetSharedRoleTreesByApplicationPackage(applicationPackageId);
            var flattenRoles = GetFlattenRoles(trees);

            // Example: swimlane roles [A/B, A/B, C] with available paths [A/B] give [C].
            var absentRoles = swimlanes?.SelectMany(s => s.Roles)?.Except(flattenRoles.Select(r => r.Path))?.ToList();

            if (absentRoles.Any())
            {
                ProgressService.Executor.Invoke(new Action(() =>
                {
                    try
                    {
                        using (var form = new RemapRolesForm())
                        {
                            form.Bind(absentRoles, flattenRoles.Select(r => r.Path));

                            if (form.ShowDialog(ProgressService.Executor) == DialogResult.OK)
                            {
                                form.Remap(swimlanes);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        throw new Exception("Roles mapping excpetion: " + exception.Message);
                    }
                }));
            }
        }

        /// <summary>
        /// Hands the root roles of every tree to SelectLeafs, with Children as the child selector.
        /// Callers compare only the Path of the returned roles.
        /// </summary>
        private List<SharedRole> GetFlattenRoles(List<SharedRoleTree> roleTrees)
        {
            return roleTrees.SelectMany(t => t.Roles).SelectLeafs(r => r.Children).ToList();
        }

        /// <summary>
        /// Returns a dictionary built by the connectors mapping form, or an empty one when there is
        /// no provider, no configuration, no matching task, or the user presses Skip. Any failure,
        /// including one inside the dialog, reaches the caller wrapped in a single exception with
        /// the original as its inner exception.
        /// </summary>
        private async Task<Dictionary<string, string>> MapConnectors(IEnumerable<CanvasItem> items, Guid applicationPackageId)
        {
            try
            {
                var connectorProvider = ApplicationPackageService.GetConnectorProvider(applicationPackageId);
                if (connectorProvider == null)
                {
                    return new Dictionary<string, string>();
                }

                // Configurations are read only after this call, so they are checked after the
                // provider has loaded its missing connectors.
                await connectorProvider.GetMissingConnectorsAsync();

                if (connectorProvider.Configurations == null)
                {
                    return new Dictionary<string, string>();
                }

                if (!connectorProvider.Configurations.Any())
                {
                    return new Dictionary<string, string>();
                }

                // Machine tasks are collected from the top level and from nested subworkflows, and
                // only those configured for online use are kept.
                var tasks = GetAllMachineTaskItems(items.OfType<ImageItem>())
                    .Where(t => t.ConfiguredForOnline)
                    .Where(t => connectorProvider.InstanceNames.All(n => t.Configuration != null))
                    .ToList();

                var result = new Dictionary<string, string>();
                Exception mappingException = null;

                // Starts at zero, so the WaitAsync below blocks until one of the two Release calls
                // runs.
                var semaphoreSlim = new SemaphoreSlim(0);

                if (tasks.Any())
                {
                    // The async lambda is passed as an Action, so Invoke returns at its first
                    // await and the dialog runs later; completion is signalled only through the
                    // semaphore, and an exception raised inside it is stored and rethrown here
                    // after the wait.
                    ProgressService.Executor.Invoke(new Action(async () =>
                    {
                        try
                        {
                            using (var form = await ConnectorsMappingFormFactory.GetWorkflowConnectorsMappingForm(tasks, connectorProvider, ApplicationPackagePresenter.AdminSession.WorkflowAdminSession, ApplicationPackagePresenter.AdminSession.BasicAdminSession))
                            {
                                form.SetCancelText("Skip");

                                if (form.ShowDialog(ProgressService.Executor) == DialogResult.OK)
                                {
                                    result = form.ApplyMappings();
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            mappingException = new Exception($"Connectors mapping failed: {exception.Message}");
                        }
                        finally
                        {
                            semaphoreSlim.Release();
                        }
                    }));
                }
                else
                {
                    // With no tasks to map, the semaphore is released right away so the wait below
                    // returns at once with the empty result.
                    semaphoreSlim.Release();
                }

                await semaphoreSlim.WaitAsync();
                if (mappingException != null)
                {
                    throw mappingException;
                }
                return result;
            }
            catch (Exception exception)
            {
                // The wrapping also covers the stored dialog exception, so that message ends up as
                // the inner exception.
                throw new Exception("An error occured while mapping connectors.", exception);
            }
        }

        /// <summary>
        /// A lazy, depth-first iterator: the contents of a subworkflow are yielded before the
        /// subworkflow itself if it is also a machine task. Nesting of any depth is followed
        /// through recursion over AllCanvasItems.
        /// </summary>
        private static IEnumerable<MachineTaskItem> GetAllMachineTaskItems(IEnumerable<ImageItem> items)
        {
            foreach (var imageItem in items)
            {
                if (imageItem is SubworkflowItem subworkflowItem)
                {
                    foreach (var machineTaskItem in GetAllMachineTaskItems(subworkflowItem.AllCanvasItems.OfType<ImageItem>()))
                    {
                        yield return machineTaskItem;
                    }
                }

                if (imageItem is MachineTaskItem machineItem)
                {
                    yield return machineItem;
                }
            }
        }
    }
}
