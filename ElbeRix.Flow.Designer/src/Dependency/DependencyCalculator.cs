/*
 * Resolves workflow dependencies in both directions and runs each query on the thread pool through
 * Task.Run. GetDependencies goes from canvas items to the versions they use, and can expand that
 * set transitively through the presenter. GetReverseDependencies goes from a server object to the
 * objects whose versions use it. A superior version that carries no stored dependency list is
 * downloaded and deserialized. Its items are then passed back through GetDependencies to find out
 * whether it uses the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Presenter.Interfaces;

namespace ElbeRix.Flow.Designer.Dependency
{
    public class DependencyCalculator : IDependencyCalculator
    {
        private readonly ICoreOperationBasePresenter coreOperationBasePresenter;
        private readonly IWorkflowSerializer workflowSerializer;
        private readonly ICanvasItemDependencyCalculator canvasItemDependencyCalculator;

        public DependencyCalculator(ICoreOperationBasePresenter coreOperationBasePresenter, IWorkflowSerializer workflowSerializer, ICanvasItemDependencyCalculator canvasItemDependencyCalculator)
        {
            this.coreOperationBasePresenter = coreOperationBasePresenter;
            this.workflowSerializer = workflowSerializer;
            this.canvasItemDependencyCalculator = canvasItemDependencyCalculator;
        }

        /// <summary>
        /// Direct dependencies come from the canvas item calculator. The transitive closure is
        /// computed by the presenter from that direct set.
        /// </summary>
        public Task<IEnumerable<Guid>> GetDependencies(IEnumerable<Canvas.Items.CanvasItem> canvasItems, bool includeTransitiveDependencies)
        {
            return Task.Run(async () =>
                                {
                                    IEnumerable<Guid> result = canvasItemDependencyCalculator.GetDirectDependentVersions(canvasItems);

                                    if (!includeTransitiveDependencies)
                                    {
                                        return result;
                                    }


                                    return await coreOperationBasePresenter.GetAllVersionDependenciesAsync(result);
                                });
        }

        public Task<IEnumerable<Guid>> GetReverseDependencies(Guid serverObjectId, bool includeTransitiveDependencies)
        {
            return Task.Run(async () =>
            {
                if (includeTransitiveDependencies)
                {
                    // The transitive case is answered entirely by the presenter's superior-object
                    // lookup. The version-level checks below are skipped.
                    return coreOperationBasePresenter.GetSuperiorObjectIdentifiers(serverObjectId);
                }

                SharedFlowServerObject serverObject = coreOperationBasePresenter.GetServerObject(serverObjectId);
                List<SharedFlowServerObjectVersion> superiorVersions = coreOperationBasePresenter.GetSuperiorVersions(serverObjectId).ToList();
                // A superior version counts at once when its stored direct dependencies contain
                // any version of the target object. For example, if the target has versions A and
                // B, a superior version listing [B, X] qualifies.
                List<SharedFlowServerObjectVersion> directDependentVersions = new List<SharedFlowServerObjectVersion>(superiorVersions.Where(g => g.DirectDependenciesOrNull != null && g.DirectDependenciesOrNull.Any(g1 => serverObject.Versions.Any(v2 => v2.VersionIdentifier == g1))));

                // Only versions with no stored dependency list are inspected here. Versions whose
                // stored list lacks every target version stay excluded.
                foreach (var version in superiorVersions.Where(i => i.DirectDependenciesOrNull == null))
                {

                    string versionData = await coreOperationBasePresenter.GetVersionDataAsync(version.VersionIdentifier);

                    var container = workflowSerializer.DeserializeContainer(versionData);
                    // The dependency check is non-transitive, so only versions this superior
                    // version references directly are compared.
                    IEnumerable<Guid> dependencies = await this.GetDependencies(container.Items, false);

                    foreach (var dependency in dependencies)
                    {
                        var serverObjectFromVersionIdentifier = await coreOperationBasePresenter.GetServerObjectFromVersionIdentifier(dependency);
                        // A referenced version that maps to no server object aborts the whole
                        // query. The exception names the flow that contains the reference.
                        if (serverObjectFromVersionIdentifier == null)
                        {
                            SharedFlowServerObject superiorServerObject = coreOperationBasePresenter.GetServerObject(version.ServerObjectIdentifier);
                            throw new Exception($"Unable to resolve flow of version: {dependency} - inside of: {superiorServerObject.MetaData.Name}");
                        }
                        if (serverObjectFromVersionIdentifier.Identifier != serverObjectId)
                            continue;

                        directDependentVersions.Add(version);
                        // One matching dependency is enough, so each superior version is added at
                        // most once.
                        break;
                    }
                }

                // The result holds server object identifiers. Two matching versions of the same
                // superior object yield that identifier twice.
                return directDependentVersions.Select(k => k.ServerObjectIdentifier);
            });

        }
    }
}
