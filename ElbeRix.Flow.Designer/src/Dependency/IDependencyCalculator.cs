/*
 * Resolves dependencies asynchronously in both directions: what a set of canvas items depends on,
 * and what depends on one server object, each optionally transitive.
 */
using ElbeRix.Flow.Designer.Canvas.Items;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Dependency
{
    public interface IDependencyCalculator
    {
         Task<IEnumerable<Guid>> GetDependencies(IEnumerable<CanvasItem> canvasItems, bool includeTransitiveDependencies);

         Task<IEnumerable<Guid>> GetReverseDependencies(Guid serverObjectId, bool includeTransitiveDependencies);
    }
}
