using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DC;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Responsible for updating, fetching, storing user objects
  /// </summary>
  public interface IUserService
  {
    /// <summary>
    /// Clears AdUsers from the serverside objectStore
    /// </summary>
    /// <param name="logins">The logins that are to be removed</param>
    /// <returns>true if successful, otherwise false</returns>
    bool ClearAdUsers(IEnumerable<string> logins);

    /// <summary>
    /// The <see cref="ServerUser"/> object containing the specific user information.
    /// </summary>
    /// <param name="login">The clientId for the specific user.</param>
    /// <returns>An <see cref="ServerUser"/> if login is successful, otherwise null.</returns>
    ServerUser Get(string login);

    /// <summary>
    /// Helper method for getting roles environment and application package roles for a user.
    /// </summary>
    /// <param name="user"> Server user to fetch roles for. </param>
    /// <returns> Returns IEnumerable of roles. </returns>
    IEnumerable<string> GetAllRoles(ServerUser user);

    /// <summary>
    /// Get roles for specific user from user's application packages.
    /// </summary>
    /// <param name="roles">List of roles existing on the users environment.</param>
    /// <param name="user">Server user to fetch roles for.</param>
    void GetApplicationPackageRoles(List<string> roles, ServerUser user);

    /// <summary>
    /// Get roles for specific user from all user's environment applications reachable roletrees.
    /// </summary>
    /// <param name="trees">List of roletrees existing on the users environment.</param>
    void GetApplicationPackageRoleTrees(List<SharedRoleTree> trees);

    /// <summary>
    /// Gets the users connector settings
    /// </summary>
    IEnumerable<SharedConnectorUserSettings> GetConnectorUserSettings(string login);

    /// <summary>
    /// Returns a list of <see cref="SharedRole"/> which is associated to the specified user.
    /// </summary>
    List<string> GetEnvironmentRoles(ServerUser user);

    /// <summary>
    /// Returns a list of <see cref="SharedRole"/> which is associated to the specified user.
    /// </summary>
    List<string> GetEnvironmentRoles(string login);

    /// <summary>
    /// Returns a list of existing environment role trees. 
    /// </summary>
    List<SharedRoleTree> GetEnvironmentRoleTrees();

    /// <summary>
    /// Gets logged in user based on clientId.
    /// </summary>
    /// <returns>If not found returns null.</returns>
    ServerUser GetOrNull(string login);

    /// <summary>
    /// Returns the stored options for a login.
    /// </summary>
    SharedUserOptions GetUserOptions(string login);

    /// <summary>
    /// Returns the users holding any of the given roles.
    /// </summary>
    IEnumerable<ServerUser> GetUsersByRoles(IEnumerable<string> roles);

    /// <summary>
    /// Returns true if a user has an application package roll.
    /// Used for determining if the user is allowed to start a procedure separatley.
    /// <see cref="ServerUser"/> user to see if it's allowed to use the application
    /// <see cref="Guid"/> applicationPackageIdOrEmpty  ids of the applications to test.
    /// </summary>
    bool IsAllowedToWorkWithApplicationPackage(ServerUser user, System.Guid applicationPackageIdOrEmpty);

    /// <summary>
    /// Stores or update current user.
    /// </summary>
    void StoreOrUpdateUser(ServerUser user);
  }
}
