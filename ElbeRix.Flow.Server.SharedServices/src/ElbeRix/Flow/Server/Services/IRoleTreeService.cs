using ElbeRix.Flow.Communication.DC.Administration;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.Services
{
  /// <summary>
  /// This service returns all the available RoleTrees
  /// </summary>
  public interface IRoleTreeService
  {
    /// <summary>
    /// Creates a list of all roles in Flow. All the roles does not belong to any environment.
    /// </summary>
    /// <returns>A list of all the roles in Flow</returns>
    IEnumerable<SharedRoleTree> GetAllRoleTrees();
  }
}
