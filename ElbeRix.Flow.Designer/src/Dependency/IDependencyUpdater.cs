/*
 * Asynchronously updates version references for the given server objects against a workflow target
 * under the given options, and returns designer version identifiers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Designer.Model;

namespace ElbeRix.Flow.Designer.Dependency
{
    public interface IDependencyUpdater
    {
        Task<IEnumerable<DesignerVersionIdentifier>> UpdateVersionReferences(IEnumerable<Guid> serverObjectIdsToUpdate, DependencyWorkflowTarget workflowTarget,
                                                                             DependencyUpdateOptions options);
    }
}
