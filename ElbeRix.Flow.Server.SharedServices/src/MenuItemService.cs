using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
    /// <summary>
    /// Decides whether a user may start a menu item based on its workflow's application package.
    /// </summary>
    public  class MenuItemService : IMenuItemService
    {
        /// <summary>
        /// Gets the user service.
        /// </summary>
        /// <value>The user service.</value>
        private IUserService UserService { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemService"/> class.
        /// </summary>
        /// <param name="userService">The user service.</param>
        public MenuItemService(IUserService userService)
        {
            UserService = userService;
        }

        /// <summary>
        /// Users the can start menu item.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="menuItem">The menu item.</param>
        /// <returns>A bool.</returns>
        public bool UserCanStartMenuItem(ServerUser user, SharedMenuItem menuItem)
        {
            if (menuItem == null || user == null)
            {
                return false;
            }
            // Items with no workflow header, such as non-workflow entries, are always allowed.
            if (menuItem.WorkflowHeaderOrNull == null)
            {
                return true;
            }

            return this.UserService.IsAllowedToWorkWithApplicationPackage(user, menuItem.WorkflowHeaderOrNull.ApplicationPackageID);
        }
    }
}
