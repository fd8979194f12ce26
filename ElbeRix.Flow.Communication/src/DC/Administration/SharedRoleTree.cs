using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedRoleTree
    {
        public string DisplayName { get; set; }
        public bool InheritChildren { get; set; }
        public string Name { get; set; }
        public List<SharedRole> Roles { get; set; }
        private IEnumerable<SharedRole> AllRoles() => Flatten(Roles);

        private static IEnumerable<SharedRole> Flatten(IEnumerable<SharedRole> roles) =>
            (roles ?? Enumerable.Empty<SharedRole>()).SelectMany(r => new[] { r }.Concat(Flatten(r.Children)));

        /// <summary>The roles of this tree that are among the given ones (compared by path).</summary>
        public IEnumerable<SharedRole> GetExplicitRoles(IEnumerable<SharedRole> roles)
        {
            var paths = new HashSet<string>((roles ?? Enumerable.Empty<SharedRole>()).Select(r => r.Path), StringComparer.OrdinalIgnoreCase);
            return AllRoles().Where(r => paths.Contains(r.Path));
        }

        /// <summary>The roles that the given role paths grant in this tree, the roles below them included when the tree inherits.</summary>
        public IEnumerable<SharedRole> GetInheritedRoles(IEnumerable<string> rolePaths)
        {
            var paths = new HashSet<string>((rolePaths ?? Enumerable.Empty<string>()).Where(p => p != null), StringComparer.OrdinalIgnoreCase);
            return AllRoles().Where(r => paths.Contains(r.Path)).SelectMany(r => InheritChildren ? Flatten(new[] { r }) : new[] { r }).Distinct();
        }

        /// <summary>True when the role with path nodePath is the role subTreeRootPath or, when the tree inherits, lies below it.</summary>
        public bool IncludesNodeInSubTree(string nodePath, string subTreeRootPath)
        {
            var root = AllRoles().FirstOrDefault(r => string.Equals(r.Path, subTreeRootPath, StringComparison.OrdinalIgnoreCase));
            if (root == null) return false;
            var candidates = InheritChildren ? Flatten(new[] { root }) : new[] { root };
            return candidates.Any(r => string.Equals(r.Path, nodePath, StringComparison.OrdinalIgnoreCase));
        }
    }
}
