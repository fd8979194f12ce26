/*
 * Removes every reference to a given workflow from all stored flow menu configurations, and
 * decides whether a user may use a menu. For each configuration, CheckAndRemove drops inbox sieves
 * that filter on the workflow and reports menu items that open it, from the root list and from
 * every category. Those items are then taken out of the root list and all categories, and the
 * configuration is written back. Menu access is decided by the user service from the
 * configuration's application package.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class MenuConfigurationService : IMenuConfigurationService
    {
        /// <summary>
        /// Gets the menu configuration source.
        /// </summary>
        /// <value>The menu configuration source.</value>
        private readonly IMenuConfigurationSource _menuConfigurationSource;

        /// <summary>
        /// Gets the user service.
        /// </summary>
        /// <value>The user service.</value>
        private readonly IUserService _userService;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:ElbeRix.Flow.Server.SharedServices.MenuConfigurationService" /> class.
        /// </summary>
        /// <param name="menuConfigurationSource">The menu configuration source.</param>
        /// <param name="userService">The user service.</param>
        public MenuConfigurationService(IMenuConfigurationSource menuConfigurationSource, IUserService userService)
        {
            _menuConfigurationSource = menuConfigurationSource;
            _userService = userService;
        }

        /// <summary>
        /// Removes the workflow references.
        /// </summary>
        /// <param name="serverWorkflowIdentifier">The server workflow identifier.</param>
        public void RemoveWorkflowReferences(Guid serverWorkflowIdentifier)
        {
            // Every stored configuration is loaded and inspected; only those with matching menu
            // items are saved by the block below.
            IEnumerable<SharedFlowMenuConfiguration> current = _menuConfigurationSource.GetFlowMenuConfigurations();

            foreach (SharedFlowMenuConfiguration configuration in current)
            {
                // Items are collected rather than removed here because removing from a List while
                // a foreach walks it throws InvalidOperationException.
                List<SharedDesignerMenuItem> toRemove = CheckAndRemove(configuration, configuration.RootItems, serverWorkflowIdentifier);

                foreach (SharedFlowMenuCategory sharedFlowMenuCategory in configuration.Categories)
                {
                    toRemove.AddRange(CheckAndRemove(configuration, sharedFlowMenuCategory.Items, serverWorkflowIdentifier));
                }

                if (toRemove.Count > 0)
                {
                    // Each collected item is removed from the root list and from every category,
                    // since List.Remove simply returns false where the item is absent, so an item
                    // is cleared wherever it appears.
                    foreach (SharedDesignerMenuItem sharedDesignerMenuItem in toRemove)
                    {
                        configuration.RootItems.Remove(sharedDesignerMenuItem);

                        foreach (SharedFlowMenuCategory sharedFlowMenuCategory in configuration.Categories)
                        {
                            sharedFlowMenuCategory.Items.Remove(sharedDesignerMenuItem);
                        }
                    }

                    // Saved once per configuration after all removals; configurations whose only
                    // change was a removed sieve were already saved inside CheckAndRemove.
                    _menuConfigurationSource.InsertOrReplaceFlowMenuConfiguration(configuration);
                }
            }
        }

        /// <summary>
        /// Checks the and remove from a menu.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="menuItems">The menu items.</param>
        /// <param name="serverWorkflowIdentifier">The server workflow identifier.</param>
        /// <returns>List&lt;SharedDesignerMenuItem&gt;.</returns>
        private List<SharedDesignerMenuItem> CheckAndRemove(SharedFlowMenuConfiguration configuration, List<SharedDesignerMenuItem> menuItems, Guid serverWorkflowIdentifier)
        {
            // Returns the items whose workflow item points at the given server object identifier,
            // without removing them, but removes matching inbox sieves at once.
            List<SharedDesignerMenuItem> toRemove = new List<SharedDesignerMenuItem>();

            foreach (SharedDesignerMenuItem menuItem in menuItems)
            {
                if (menuItem.WorkflowItemOrNull != null && menuItem.WorkflowItemOrNull.ServerObjectIdentifier == serverWorkflowIdentifier)
                {
                    toRemove.Add(menuItem);
                }

                // An item can both match above and carry an inbox configuration; its sieves are
                // still cleaned.
                if (menuItem.InboxConfigurationOrNull != null)
                {
                    // Sieves are gathered first, for the same reason as items, so the collection
                    // is not altered during its own enumeration.
                    List<SharedInboxWorkflowSieve> toRemoveSieve = new List<SharedInboxWorkflowSieve>();
                    foreach (SharedInboxWorkflowSieve sharedInboxWorkflowSieve in menuItem.InboxConfigurationOrNull.Sieves)
                    {
                        if (sharedInboxWorkflowSieve.WorkflowIdentity == serverWorkflowIdentifier)
                        {
                            toRemoveSieve.Add(sharedInboxWorkflowSieve);
                        }
                    }

                    if (toRemoveSieve.Count > 0)
                    {
                        foreach (SharedInboxWorkflowSieve sharedInboxWorkflowSieve in toRemoveSieve)
                        {
                            menuItem.InboxConfigurationOrNull.Sieves.Remove(sharedInboxWorkflowSieve);
                            // The whole configuration is written once per removed sieve; e.g. two
                            // matching sieves on one item give two writes of the same
                            // configuration.
                            _menuConfigurationSource.InsertOrReplaceFlowMenuConfiguration(configuration);
                        }
                    }
                }
            }

            return toRemove;
        }

        /// <summary>
        /// Users the can use menu.
        /// </summary>
        /// <param name="menuConfiguration">The menu configuration.</param>
        /// <param name="user">The user.</param>
        /// <returns><c>true</c> if [is menu allowed] [the specified menu]; otherwise, <c>false</c>.</returns>
        public bool UserCanUseMenu(SharedFlowMenuConfiguration menuConfiguration, ServerUser user)
        {
            // A missing configuration or user denies access rather than throwing.
            if (menuConfiguration == null || user == null)
            {
                return false;
            }

            // The decision rests only on the configuration's application package.
            return _userService.IsAllowedToWorkWithApplicationPackage(user, menuConfiguration.ApplicationPackageId);
        }
    }
}
