/*
 * Moves references in stored workflows onto new versions of the given server objects, then commits
 * those versions and can publish them. Each id that is not excluded gets a newly started version,
 * or reuses one already started earlier in the same run. Its content is deserialized, and matching
 * included-workflow, linked terminate-task and suitcase items (including those nested in
 * subworkflow items) are repointed at the target version. The changed content is saved, and the
 * same pass can recurse into reverse dependencies so that their dependents point at the new
 * version. One UpdateDependencyContext per call records every started version; the records are
 * committed after all ids are processed, and the non-fragment ones are optionally published.
 */
using ElbeRix.Flow.Designer.Canvas.Items;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Data;
using ElbeRix.Flow.Designer.Helpers;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Dependency
{
    /// <summary>
    /// Coordinates the presenter, serializer, dependency calculator and publish service; it keeps
    /// no state between calls apart from these injected services.
    /// </summary>
    public class DependencyUpdater : IDependencyUpdater
    {
        private readonly IWorkflowDocumentPresenter workflowDocumentPresenter;
        private readonly IOperationProgressInfo operationProgressInfo;
        private readonly IWorkflowSerializer workflowSerializer;
        private readonly IPublishService publishService;
        private readonly IDependencyCalculator dependencyCalculator;

        public DependencyUpdater(IWorkflowDocumentPresenter workflowDocumentPresenter, IOperationProgressInfo operationProgressInfo,
            IWorkflowSerializer workflowSerializer, IPublishService publishService, IDependencyCalculator dependencyCalculator)
        {
            this.workflowDocumentPresenter = workflowDocumentPresenter;
            this.operationProgressInfo = operationProgressInfo;
            this.workflowSerializer = workflowSerializer;
            this.publishService = publishService;
            this.dependencyCalculator = dependencyCalculator;
        }

        /// <summary>
        /// Every id is handled one after another against the same target, and only afterwards are
        /// versions committed and then published, so publishing always works on committed versions.
        /// The result lists the versions still recorded, which leaves out those reverted because
        /// nothing changed.
        /// </summary>
        public async Task<IEnumerable<DesignerVersionIdentifier>> UpdateVersionReferences(IEnumerable<Guid> serverObjectIdsToUpdate,
          DependencyWorkflowTarget workflowTarget, DependencyUpdateOptions options)
        {
            // A fresh context per call means duplicate detection and version reuse only span this
            // one update run.
            var context = new UpdateDependencyContext();
            foreach (var serverObjectIdToUpdate in serverObjectIdsToUpdate)
                await CreateVersionAndItemItems(serverObjectIdToUpdate, workflowTarget, options, context);

            await CommitAllCreatedVersions(options, context);
            await PublishAllCommittedVersions(options, context);

            return context.CreatedVersions;
        }

        /// <summary>
        /// Fragments are filtered out and never published. A failed publish is logged as an error
        /// and the loop goes on with the next version. Server objects are reloaded afterwards so
        /// the presenter reflects the published state.
        /// </summary>
        private async Task PublishAllCommittedVersions(DependencyUpdateOptions options, UpdateDependencyContext context)
        {
            if (options.PublishWorkflows)
            {
                operationProgressInfo.AddLog(OperationProgressSourceLevels.Information, "Start publishing workflows.");
                foreach (var createdVersion in context.CreatedVersions.Where(v => !workflowDocumentPresenter.IsFragment(v.ServerObjectIdentifier)))
                {
                    if (await publishService.CompileAndPublishUnopenVersion(workflowDocumentPresenter.GetDisplayName(createdVersion.ServerObjectIdentifier),
                       createdVersion.ServerObjectIdentifier, createdVersion.VersionIdentifier,
                       true, false))
                        operationProgressInfo.AddLog(OperationProgressSourceLevels.Information, $"Publish '{workflowDocumentPresenter.GetDisplayName(createdVersion.ServerObjectIdentifier)}' done.");
                    else
                        operationProgressInfo.AddLog(OperationProgressSourceLevels.Error, $"Publish '{workflowDocumentPresenter.GetDisplayName(createdVersion.ServerObjectIdentifier)}' failed. Check workflow for errors.");
                }
                operationProgressInfo.AddLog(OperationProgressSourceLevels.Information, "Fetching latest state from server.");
                await workflowDocumentPresenter.ReloadOnlyServerObjects();
            }
        }

        /// <summary>
        /// Versions are committed in registration order, all with the same comment, followed by one
        /// reload of server objects.
        /// </summary>
        private async Task CommitAllCreatedVersions(DependencyUpdateOptions options, UpdateDependencyContext context)
        {
            foreach (var createdVersion in context.CreatedVersions)
            {
                operationProgressInfo.AddLog(OperationProgressSourceLevels.Information, $"Commit '{workflowDocumentPresenter.GetDisplayName(createdVersion.ServerObjectIdentifier)}'");
                await workflowDocumentPresenter.CommitCurrentVersionAsync(createdVersion.VersionIdentifier, options.CommitComment, false);
            }
            await workflowDocumentPresenter.ReloadOnlyServerObjects();
        }

        private async Task CreateVersionAndItemItems(Guid serverObjectIdToUpdate, DependencyWorkflowTarget workflowTarget,
          DependencyUpdateOptions options, UpdateDependencyContext context)
        {
            // Excluded objects are neither changed nor recursed into, so their dependents are not
            // reached through them either.
            if (options.ExcludedServerObjects.Contains(serverObjectIdToUpdate))
                return;
            var versionCreated = false;
            operationProgressInfo.AddLog(OperationProgressSourceLevels.Information, $"Checking dependency '{workflowDocumentPresenter.GetDisplayName(serverObjectIdToUpdate)}'");
            Guid versionIdentifier = workflowDocumentPresenter.GetCreatedVersionIdentifier(serverObjectIdToUpdate);
            // A non-empty id that is not in the context is an uncommitted version that this run
            // did not start, so the object is skipped rather than written over. If the id is in
            // the context, for example because the object was reached again through a second
            // reverse dependency, that version is reused without starting another.
            if (versionIdentifier != Guid.Empty && context.CreatedVersions.All(v => v.VersionIdentifier != versionIdentifier))
            {
                operationProgressInfo.AddLog(OperationProgressSourceLevels.Warning, $"Uncommitted version detected, skipping '{workflowDocumentPresenter.GetDisplayName(serverObjectIdToUpdate)}'");
                return;
            }
            else if (versionIdentifier == Guid.Empty)
            {
                // Registering throws UpdateDependencyException if the context already holds a
                // version for this server object.
                versionIdentifier = await workflowDocumentPresenter.StartNewVersionFromLatestAsync(serverObjectIdToUpdate);
                context.RegisterCreatedVersion(serverObjectIdToUpdate, versionIdentifier);
                versionCreated = true;
            }
            var container = await LoadAndDeserializeContainer(versionIdentifier);
            // The returned items are the ones changed in place inside container.Items, so the list
            // only signals whether anything changed.
            var canvasItems  = (await ReconfigureItemsToNewVersion(workflowTarget, container.Items, options)).ToList();
            // A version started in this call that changed nothing is reverted and unregistered, so
            // it is neither committed nor returned. A reused version with no changes is left
            // untouched.
            if (!canvasItems.Any() && versionCreated)
            {
                await workflowDocumentPresenter.RevertCurrentVersionAsync(serverObjectIdToUpdate,  versionIdentifier, false);
                context.UnRegisterCreatedVersion(serverObjectIdToUpdate, versionIdentifier);
            }
            else if (canvasItems.Any())
            {
                // The whole item list is saved, not just the changed items, because the changes
                // were made on the objects inside container.Items.
                await SaveAdjustedItems(container.Items, container, versionIdentifier);
                if (options.UpdateTransitiveDependencies)
                {
                    // Reverse dependencies are the objects that reference this one. Each is
                    // updated against this object's new version, with this container supplying
                    // start parameters, outputs and type. Example: updating A to A2 gives B, which
                    // includes A, a new version B2; objects that include B are then pointed at B2.
                    var reverseDependencies = await dependencyCalculator.GetReverseDependencies(serverObjectIdToUpdate, false);
                    var target = new DependencyWorkflowTarget(serverObjectIdToUpdate, versionIdentifier, container.Container);
                    foreach (var relevantRevDepId in reverseDependencies)
                        await CreateVersionAndItemItems(relevantRevDepId, target, options, context);
                }
            }
        }

        /// <summary>
        /// Dependencies are computed twice from the same items, with the flag true for the version
        /// dependency list and false for the direct dependency list. Header, swimlanes and phases
        /// come unchanged from the loaded container.
        /// </summary>
        private async Task SaveAdjustedItems(IEnumerable<CanvasItem> canvasItems,
         DeserializedContainer container, Guid createdVersionId)
        {
            var canvasItemsArray = canvasItems.ToArray();
            var versionDependencies = await dependencyCalculator.GetDependencies(canvasItemsArray, true);
            var directDependencies = await dependencyCalculator.GetDependencies(canvasItemsArray, false);
            var data = new ElbeRix.Flow.Communication.DC.WorkflowAdministration.SharedFlowServerVersionData()
            {
                Data = workflowSerializer.SerializeContent(canvasItemsArray, container.Container.Header, container.Swimlanes, container.SwimlanePhases),
                VersionDependencies = versionDependencies.ToList(),
                DirectDependenciesOrNull = directDependencies.ToList(),
                VersionIdentifier = createdVersionId
            };

            await workflowDocumentPresenter.SaveVersionContentAsync(data);
        }

        /// <summary>
        /// Each item kind is only considered when its option is set. Included and suitcase items
        /// resolve their referenced version to a server object through the presenter, and are
        /// updated only when that object is the target and the version differs. Example: an item on
        /// A1 with target (A, A2) moves to A2, while items already on A2 or pointing at object B
        /// are left alone. Terminate items are matched on their stored linked workflow id without a
        /// lookup.
        /// </summary>
        private async Task<IEnumerable<CanvasItem>> ReconfigureItemsToNewVersion(DependencyWorkflowTarget workflowTarget,
            IEnumerable<CanvasItem> allCanvasItems, DependencyUpdateOptions options)
        {
            var changedItems = new List<CanvasItem>();
            if (options.UpdateIncludedWorkflows)
            {
                var includedWorkflowItems = allCanvasItems.OfType<IncludedWorkflowItem>().Where(x => x.Configuration != null && x.Configuration.VersionIdentifier != Guid.Empty);
                foreach (var includedWorkflowItem in includedWorkflowItems)
                {
                    if (workflowTarget.ServerObjectId == await workflowDocumentPresenter.GetObjectIdentifierAsync(includedWorkflowItem.Configuration.VersionIdentifier))
                    {
                        if (workflowTarget.VersionId != includedWorkflowItem.Configuration.VersionIdentifier)
                        {
                            includedWorkflowItem.Configuration.UpdateConfiguration(workflowTarget.VersionId, await workflowDocumentPresenter.GetVersionInformationAsync(workflowTarget.VersionId),
                                workflowTarget.OutputVariableCollection, workflowTarget.StartParameters, workflowTarget.IsMachineWorkflow);
                            changedItems.Add(includedWorkflowItem);
                        }
                    }
                }
            }
            if (options.UpdateLinkedWorkflows)
            {
                var terminateTaskItems = allCanvasItems.OfType<TerminateTaskItem>().Where(t => t.Configuration != null &&
                t.Configuration.LinkedVersionIdentifier != Guid.Empty &&
                t.Configuration.LinkedWorkflowIdentifier == workflowTarget.ServerObjectId &&
                t.Configuration.LinkedVersionIdentifier != workflowTarget.VersionId);

                foreach (var item in terminateTaskItems)
                {
                    ConfigureTerminationWorkflowItem(workflowTarget, item);
                    changedItems.Add(item);
                }
            }

            if (options.UpdateSuitcaseItems)
            {
                var suiteCaseItems = allCanvasItems.OfType<SuitcaseItem>().Where(x => x.Configuration != null && x.Configuration.VersionIdentifier != Guid.Empty);
                foreach (var suiteCaseItem in suiteCaseItems)
                {
                    if (workflowTarget.ServerObjectId == await workflowDocumentPresenter.GetObjectIdentifierAsync(suiteCaseItem.Configuration.VersionIdentifier))
                    {
                        if (workflowTarget.VersionId != suiteCaseItem.Configuration.VersionIdentifier)
                        {
                            suiteCaseItem.Configuration.UpdateConfiguration(workflowTarget.VersionId, await workflowDocumentPresenter.GetVersionInformationAsync(workflowTarget.VersionId),
                               workflowTarget.OutputVariableCollection, workflowTarget.StartParameters, workflowTarget.IsMachineWorkflow);
                            changedItems.Add(suiteCaseItem);
                        }
                    }
                }

            }

            // Subworkflow items are always searched, whatever the options. Their nested items are
            // changed in place and are counted in this result, so they are saved along with the
            // parent's items.
            foreach (var subWorkItem in allCanvasItems.OfType<SubworkflowItem>())
                changedItems.AddRange(await ReconfigureItemsToNewVersion(workflowTarget, subWorkItem.Configuration.Items, options));

            return changedItems;
        }

        /// <summary>
        /// The variable mappings are rebuilt from the target's start parameters, and then the
        /// linked version and workflow ids are set to the target.
        /// </summary>
        private void ConfigureTerminationWorkflowItem(DependencyWorkflowTarget workflowTarget, TerminateTaskItem item)
        {
            item.Configuration.UpdateLinkedWorkflowVariableMappings(workflowTarget.StartParameters.WorkflowVariableCollection);
            item.Configuration.LinkedVersionIdentifier = workflowTarget.VersionId;
            item.Configuration.LinkedWorkflowIdentifier = workflowTarget.ServerObjectId;
        }

        /// <summary>
        /// Loads the stored data of the given version and deserializes it into its items, container
        /// header, swimlanes and phases.
        /// </summary>
        private async Task<DeserializedContainer> LoadAndDeserializeContainer(Guid createdVersionId)
        {
            var createdContent = await workflowDocumentPresenter.GetVersionDataAsync(createdVersionId);
            return workflowSerializer.DeserializeContainer(createdContent);
        }
    }

    /// <summary>
    /// Immutable object, should be used when updating version references.
    /// </summary>
    [Immutable]
    public class DependencyWorkflowTarget
    {
        public DependencyWorkflowTarget(Guid serverObjectId, Guid versionId, Data.Container originalContainer)
        {
            ServerObjectId = serverObjectId;
            VersionId = versionId;
            OriginalContainer = originalContainer;
        }

        public Guid ServerObjectId { get; }
        public Guid VersionId { get; }
        public Data.Container OriginalContainer { get; }
        /// <summary>
        /// This and the following properties read the original container's header on every access
        /// instead of being stored.
        /// </summary>
        public StepConfiguration.SerializableWorkflowVariableCollection StartParameters { get { return OriginalContainer.Header.StartParameters; } }
        public StepConfiguration.SerializableWorkflowVariableCollection OutputVariableCollection { get { return OriginalContainer.Header.OutputVariableCollection; } }
        public ElbeRix.Flow.Communication.DC.WorkflowAdministration.ServerObjectType Type { get { return OriginalContainer.Header.Properties.Type; } }
        /// <summary>
        /// True only when the header's server object type is MachineWorkflow; it is passed on to
        /// the configuration updates of included and suitcase items.
        /// </summary>
        public bool IsMachineWorkflow { get { return Type == ElbeRix.Flow.Communication.DC.WorkflowAdministration.ServerObjectType.MachineWorkflow; } }
    }


    /// <summary>
    /// A marker attribute with no members; nothing in this code reads it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ImmutableAttribute : Attribute { }

}
