using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Checks whether a user may start a menu item.
  /// </summary>
  public interface IMenuItemService
  {
    /// <summary>
    /// Checks if user can start a specific menu item.
    /// </summary>
    /// <param name="user">User trying to start a menu item.</param>
    /// <param name="menuItem">Menu item to check.</param>
    /// <returns>Returns true if user can use menu item.</returns>
    bool UserCanStartMenuItem(ServerUser user, SharedMenuItem menuItem);
  }
}
