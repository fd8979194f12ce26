using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage
{
    /// <summary>
    /// Reads and saves per-package user details and custom properties.
    /// </summary>
    public interface IApplicationPackageUserDetailsService
    {
        /// <summary>
        /// Gets details about users within individual application package
        /// </summary>
        /// <param name="userLogin">The user login.</param>
        /// <returns></returns>
        SharedApplicationPackageUserDetails GetApplicationPackageUserDetails(string userLogin);

        /// <summary>
        /// Gets the user properties per application package.
        /// </summary>
        /// <param name="userLogin">The user login.</param>
        /// <returns></returns>
        Dictionary<Guid, List<SharedCustomUserProperty>> GetUserPropertiesPerApplicationPackage(string userLogin);
        
        /// <summary>
        /// Saves the application package user details to the database
        /// </summary>
        /// <param name="packageUserDetails">Model to save </param>
        /// <returns></returns>
        bool SaveApplicationPackageUserDetails(SharedApplicationPackageUserDetails packageUserDetails);
    }
}
