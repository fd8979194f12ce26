/*
 * Reads and writes one user's per-package role trees and custom user properties. On reading, every
 * package from the source yields one role entry and one property entry. These are filled from
 * per-user lookups keyed by package identifier and fall back to empty lists. Stored properties are
 * reconciled against each package's current User-scoped property definitions, so missing ones are
 * added and ones no longer defined are dropped. Saving writes properties first and roles second,
 * each as one batch to the package source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    public class ApplicationPackageUserDetailsService : IApplicationPackageUserDetailsService
    {

        private readonly IApplicationPackageSource _applicationPackageSource;

        public ApplicationPackageUserDetailsService(IApplicationPackageSource applicationPackageSource)
        {
            _applicationPackageSource = applicationPackageSource;
        }

        /// <summary>
        /// The returned login is upper-cased, but both lookups use the login exactly as passed. A
        /// null login throws at ToUpper before any lookup runs. A null package list from the source
        /// gives empty role and property lists rather than failing.
        /// </summary>
        public SharedApplicationPackageUserDetails GetApplicationPackageUserDetails(string userLogin)
        {
            var applicationPackagesIdName = _applicationPackageSource.GetApplicationPackages() ??
                                            new List<ServerApplicationPackage>();
            return new SharedApplicationPackageUserDetails
            {
                UserLogin = userLogin.ToUpper(),
                ApplicationPackagesRoleGroups = GetApplicationPackagesRoleGroupsForUser(applicationPackagesIdName, userLogin),
                ApplicationPackagesWithUserProperties = GetApplicationPackagesWithUserProperties(applicationPackagesIdName, userLogin)
            };
        }

        /// <summary>
        /// Returns false only for a null argument. Otherwise both saves run and true is returned,
        /// since neither save reports a result.
        /// </summary>
        public bool SaveApplicationPackageUserDetails(SharedApplicationPackageUserDetails packageUserDetails)
        {
            if (packageUserDetails == null)
            {
                return false;
            }
            SaveApplicationPackageProperties(packageUserDetails);
            SaveApplicationPackageRoles(packageUserDetails);
            return true;
        }

        private void SaveApplicationPackageRoles(SharedApplicationPackageUserDetails packageUserDetails)
        {
            var serverItems = new List<ServerApplicationPackageUserRoles>();
            foreach (var packageRoleTrees in packageUserDetails.ApplicationPackagesRoleGroups ??
                                             new List<SharedApplicationPackageRoleTrees>())
            {
                // The login comes from the details object, not the package entry, so it is the
                // same on every iteration. If it is null, no entry is added, yet the save below
                // still runs with an empty list and a null login.
                var userLogin = packageUserDetails.UserLogin;
                if (userLogin != null)
                {
                    serverItems.Add(new ServerApplicationPackageUserRoles
                    {
                        ApplicationPackageIdentifier = packageRoleTrees.ApplicationPackageId,
                        UserLogin = userLogin,
                        UserRoles = packageRoleTrees.SharedRoleTrees
                    });
                }
            }
            _applicationPackageSource.SaveApplicationPackageUserRoles(serverItems, packageUserDetails.UserLogin);
        }

        private void SaveApplicationPackageProperties(SharedApplicationPackageUserDetails packageUserDetails)
        {
            var serverItems = new List<ServerApplicationPackageUserProperties>();
            foreach (var packageProperties in packageUserDetails.ApplicationPackagesWithUserProperties ??
                                              new List<SharedApplicationPackageUserProperties>())
            {
                // Each package entry supplies its own login from its first property. An entry
                // whose property list is null or empty, or whose first property has a null login,
                // is left out of the batch.
                var userLogin = packageProperties.UserProperties?.FirstOrDefault()?.Login;
                if (userLogin != null)
                {
                    serverItems.Add(new ServerApplicationPackageUserProperties
                    {
                        ApplicationPackageIdentifier = packageProperties.ApplicationPackageId,
                        UserLogin = userLogin,
                        UserProperties = packageProperties.UserProperties
                    });
                }
            }
            _applicationPackageSource.SaveApplicationPackagesUserProperties(serverItems);
        }

        private List<SharedApplicationPackageRoleTrees> GetApplicationPackagesRoleGroupsForUser(
            IEnumerable<ServerApplicationPackage> applicationPackages, string userLogin)
        {
            var applicationPackagesRoleGroups = new List<SharedApplicationPackageRoleTrees>();
            // Fetched once for the user, then looked up per package inside the loop.
            var userRolesPerApplicationPackage = GetUserRolesPerApplicationPackage(userLogin);
            foreach (var applicationPackage in applicationPackages)
            {
                var packageRoleGroups = new SharedApplicationPackageRoleTrees
                {
                    ApplicationPackageId = applicationPackage.Identifier,
                    ApplicationPackageName = applicationPackage.Name,
                    SharedRoleTrees = GetUserRolesForApplicationPackage(applicationPackage,
                        userRolesPerApplicationPackage)
                };
                applicationPackagesRoleGroups.Add(packageRoleGroups);
            }
            return applicationPackagesRoleGroups;
        }


        private List<SharedApplicationPackageUserProperties> GetApplicationPackagesWithUserProperties(
            IEnumerable<ServerApplicationPackage> applicationPackages, string userLogin)
        {
            var applicationPackagesUserPropertiesIdName =
                new List<SharedApplicationPackageUserProperties>();
            var userPropertiesPerApplicationPackage = GetUserPropertiesPerApplicationPackage(userLogin);
            foreach (var applicationPackage in applicationPackages)
            {
                applicationPackagesUserPropertiesIdName.Add(new SharedApplicationPackageUserProperties
                {
                    ApplicationPackageId = applicationPackage.Identifier,
                    ApplicationPackageName = applicationPackage.Name,
                    UserProperties = GetUserPropertiesForApplicationPackage(applicationPackage,
                        userPropertiesPerApplicationPackage,
                        userLogin)
                });
            }
            return applicationPackagesUserPropertiesIdName;
        }

        /// <summary>
        /// ToDictionary throws if the source returns two records for the same package identifier.
        /// The lists become the dictionary values as they are, and
        /// GetUserPropertiesForApplicationPackage later adds to and removes from them in place.
        /// </summary>
        public Dictionary<Guid, List<SharedCustomUserProperty>> GetUserPropertiesPerApplicationPackage(string userLogin)
        {
            return _applicationPackageSource.GetApplicationPackagesUserPropertiesByUser(userLogin)
                .ToDictionary(s => s.ApplicationPackageIdentifier, s => s.UserProperties);
        }

        private static List<SharedCustomUserProperty> GetUserPropertiesForApplicationPackage(
            ServerApplicationPackage applicationPackage,
            IReadOnlyDictionary<Guid, List<SharedCustomUserProperty>> userPropertiesPerApplicationPackage,
            string userLogin)
        {
            // Takes the stored values for this package, or an empty list when none are saved yet.
            // A found list is the dictionary's own list, so the edits below change it.
            var userProperties = userPropertiesPerApplicationPackage.ContainsKey(applicationPackage.Identifier)
                ? userPropertiesPerApplicationPackage[applicationPackage.Identifier]
                : new List<SharedCustomUserProperty>();
            var customProperties = (applicationPackage.Properties ?? new List<SharedCustomProperty>())
                .Where(p => p.Scope == SharedCustomPropertyScope.User).ToList();
            foreach (var customProperty in customProperties)
            {
                // A definition counts as present only when a stored property's linked
                // CustomProperty has the same name and the login matches. Otherwise a blank entry
                // carrying the definition's name and type is added.
                if (userProperties.FirstOrDefault(u => u.CustomProperty?.Name == customProperty.Name && u.Login == userLogin) == null)
                {
                    userProperties.Add(new SharedCustomUserProperty
                    {
                        Name = customProperty.Name,
                        Login = userLogin,
                        Type = customProperty.Type,
                        CustomProperty = customProperty
                    });
                }

                
            }
            // Drops stored properties whose Name matches no current User-scoped definition.
            // Example: stored A and B, and the package defines B and C with User scope. C is added
            // above, A is removed here, and B and C remain.
            userProperties.RemoveAll(p => customProperties.All(c => c.Name != p.Name));
            return userProperties;
        }


        private Dictionary<Guid, List<SharedRoleTree>> GetUserRolesPerApplicationPackage(string userLogin)
        {
            return _applicationPackageSource.GetApplicationPackageUserRolesByUser(userLogin)
                .ToDictionary(s => s.ApplicationPackageIdentifier, s => s.UserRoles);
        }

        /// <summary>
        /// Packages with no saved roles for the user get a new empty list; otherwise the stored
        /// list is returned as is.
        /// </summary>
        private static List<SharedRoleTree> GetUserRolesForApplicationPackage(ServerApplicationPackage applicationPackage,
            IReadOnlyDictionary<Guid, List<SharedRoleTree>> userRolesPerApplicationPackage)
        {
            if (!userRolesPerApplicationPackage.ContainsKey(applicationPackage.Identifier))
            {
                return new List<SharedRoleTree>();
            }
            return userRolesPerApplicationPackage[applicationPackage.Identifier];
        }
    }
}
