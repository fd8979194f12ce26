using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Dependency
{
    /// <summary>
    /// A factory for creating dependency trees for a set of Guids.
    /// </summary>
    internal interface IDependencyTreeFactory
    {
        /// <summary>
        /// Create a tree of dependencies for a number of Guids.
        /// </summary>
        Task<DependencyTree> CreateDependencyTree(IEnumerable<Guid> objectIdentifiers, Guid currentIdentifier);
    }
}
