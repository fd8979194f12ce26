using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    /// <summary>Conversions of role trees into the roles of an application package.</summary>
    /// <summary>The roles, their children included, as roles of the given application package.</summary>
    public static class SharedRoleExtensions
    {
        public static IEnumerable<SharedApplicationPackageRole> ToSharedApplicationPackageRoles(this IEnumerable<SharedRole> roles, Guid applicationPackageId) =>
            (roles ?? Enumerable.Empty<SharedRole>()).Select(r => new SharedApplicationPackageRole
            {
                DisplayName = r.DisplayName,
                Path = r.Path,
                ApplicationPackageID = applicationPackageId,
                Children = r.Children?.ToSharedApplicationPackageRoles(applicationPackageId).Cast<SharedRole>().ToList()
            });

        /// <summary>The roles with every role below them taking the package of its parent.</summary>
        public static IEnumerable<SharedApplicationPackageRole> RemapRoles(this IEnumerable<SharedApplicationPackageRole> roles) =>
            roles.Select(r =>
            {
                r.Children = r.Children?.ToSharedApplicationPackageRoles(r.ApplicationPackageID).RemapRoles().Cast<SharedRole>().ToList();
                return r;
            }).ToList();

        /// <summary>The roles and all roles below them, as one list.</summary>
        public static IEnumerable<SharedApplicationPackageRole> GetFlattenRoles(this IEnumerable<SharedApplicationPackageRole> roles) =>
            roles.SelectMany(r => new[] { r }.Concat((r.Children ?? new List<SharedRole>()).ToSharedApplicationPackageRoles(r.ApplicationPackageID).GetFlattenRoles()));

        /// <summary>The roles of all trees whose paths are among the given ones.</summary>
        public static IEnumerable<SharedRole> GetSharedRoles(this IEnumerable<SharedRoleTree> trees, IEnumerable<string> rolePaths)
        {
            var paths = new HashSet<string>((rolePaths ?? Enumerable.Empty<string>()).Where(p => p != null), StringComparer.OrdinalIgnoreCase);
            return (trees ?? Enumerable.Empty<SharedRoleTree>()).SelectMany(t => t.GetExplicitRoles(paths.Select(p => new SharedRole { Path = p })));
        }
    }
}
