/*
 * Builds a tree of reverse dependencies for display. The root stands for currentIdentifier, and
 * each supplied object becomes a child of the root. Every child is then expanded recursively with
 * the objects that directly depend on it. At each level only direct reverse dependencies are
 * fetched, and the recursion supplies the transitive depth. When ContainsParent reports that an
 * identifier is already in the chain, the recursion ends with a placeholder leaf. Calls are
 * awaited one after another, so the tree is filled depth-first in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Presenter.Interfaces;

namespace ElbeRix.Flow.Designer.Dependency
{
    internal class DependencyTreeFactory : IDependencyTreeFactory
    {
        private readonly IWorkflowDocumentPresenter presenter;
        private readonly IDependencyCalculator dependencyCalculator;

        public DependencyTreeFactory(IWorkflowDocumentPresenter presenter, IDependencyCalculator dependencyCalculator)
        {
            this.presenter = presenter;
            this.dependencyCalculator = dependencyCalculator;
        }

        public async Task<DependencyTree> CreateDependencyTree(IEnumerable<Guid> objectIdentifiers, Guid currentIdentifier)
        {
            var metaData = this.presenter.GetMetaData(currentIdentifier);
            var type = metaData.Type;
            var name = this.presenter.GetDisplayName(currentIdentifier);
            // The root has no parent. Its children list is filled by the loop below.
            var dependencyTree = new DependencyTree(currentIdentifier, type, name, new List<DependencyTree>(), null);

            foreach (var objectIdentifier in objectIdentifiers)
            {
                var elementMetaData = this.presenter.GetMetaData(objectIdentifier);
                var elementType = elementMetaData.Type;
                string elementName = presenter.GetDisplayName(objectIdentifier);
                var node = new DependencyTree(objectIdentifier, elementType, elementName, new List<DependencyTree>(), dependencyTree);
                dependencyTree.Children.Add(node);
                // Each top-level node is fully expanded before the next one is added.
                await this.FillDependencyTree(objectIdentifier, node);
            }

            return dependencyTree;
        }

        private async Task FillDependencyTree(Guid objectIdentifier, DependencyTree dependencyTree)
        {
            var dependencies = await dependencyCalculator.GetReverseDependencies(objectIdentifier, false);

            if (!dependencies.Any())
            {
                return;
            }
            foreach (Guid dependency in dependencies)
            {
                var metaData = this.presenter.GetMetaData(dependency);
                var type = metaData.Type;
                string name = presenter.GetDisplayName(dependency);
                // This node is used only when no cycle is found. Otherwise a placeholder replaces
                // it.
                var node = new DependencyTree(dependency, type, name, new List<DependencyTree>(), dependencyTree);

                if (dependencyTree.ContainsParent(dependency))
                {
                    // The placeholder has a null type and an empty children list and is never
                    // expanded, which keeps a cycle from recursing forever.
                    dependencyTree.Children.Add(new DependencyTree(dependency, null, $"(Linkes back to '{name}')", new List<DependencyTree>(), dependencyTree));
                }
                else
                {
                    dependencyTree.Children.Add(node);
                    await FillDependencyTree(dependency, node);
                }
            }
        }
    }
}
