/*
 * Lets a view edit one menu configuration at a time. The presenter stores the identifier of the
 * loaded menu and looks the menu up again through the admin session on every CurrentMenu access.
 * Each edit (adding workflow items, inboxes and categories, moving or removing nodes, titles,
 * roles, inbox settings) changes that menu, saves it through the session or the model, and usually
 * calls UpdateWorkflowItems, which reloads the configurations and rebuilds the model's content
 * items. OnLoadConfigurationAsync sets the identifier, so it should run first: while the
 * identifier is Guid.Empty, item refreshes only disable the view's item control. Most public
 * methods run their work on Task.Run. Opening a workflow raises OpenServerObject with a
 * workflow-data task that is still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Aga.Controls.Tree;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter.Extensions;
using ElbeRix.Flow.Designer.Presenter.Helpers;
using ElbeRix.Flow.Designer.Presenter.Interfaces;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Presenter
{
    /// <summary>
    /// Implements presenter for menu configuration view.
    /// </summary>
    public class MenuConfigurationMainPresenter
    {
        /// <summary>
        /// Default menu name.
        /// </summary>
        public const string DEFAULT_MENU_NAME = "Menu";
        /// <summary>
        /// Icon string given to every inbox created by AddInboxToMenuAsync.
        /// </summary>
        private const string DEFAULT_INBOX_ICON = "box";

        /// <summary>
        /// Receives bound data, the external-workflow confirmation prompt and the call to disable
        /// the items control.
        /// </summary>
        private readonly IMenuConfigurationView view;
        private readonly IAdminSession session;

        /// <summary>
        /// Built on the same session as the presenter. Its MenuContentModel holds the item tree
        /// that the view binds to, and the remove, move and move-check calls go to it.
        /// </summary>
        private readonly MenuConfigurationModel model;
        /// <summary>
        /// Assigned only in OnLoadConfigurationAsync. It stays Guid.Empty until then, and every
        /// CurrentMenu lookup and every content-model call uses it.
        /// </summary>
        private Guid currentMenuConfigurationIdentifier;

        /// <summary>
        /// Raised when a server object should be opened.
        /// </summary>
        public event Action<OpenObjectEventArgs> OpenServerObject;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="view">MenuConfigurationView.</param>
        /// <param name="session">AdminSession.</param>
        public MenuConfigurationMainPresenter(IMenuConfigurationView view, IAdminSession session)
        {
            this.view = view;
            this.session = session;

            // The model gets the presenter's session, so both read the same menu configurations.
            model = new MenuConfigurationModel(this.session);
        }

        /// <summary>
        /// Async method for loading menu configuration.
        /// </summary>
        public Task OnLoadConfigurationAsync(Guid identifier, string primaryLanguage)
        {
            return Task.Run(async () =>
            {
                // The identifier is stored before validation, so it stays set even when the check
                // below throws.
                currentMenuConfigurationIdentifier = identifier;

                // Rejects identifiers that have no configuration in the session, and
                // configurations whose Identifier is empty. The exception reaches the caller
                // through the returned task.
                if (CurrentMenu == null || CurrentMenu.Identifier == Guid.Empty)
                {
                    throw new ArgumentException("Invalid menu identifier");
                }

                // The view gets the server's language list together with the menu, for example for
                // editing titles per language.
                var languages = session.FlowSession.FlowServerContact.Languages;
                view.BindConfiguration(CurrentMenu, languages);
                // The primary language is passed on to MenuContentModel.UpdateItems. Items are
                // bound only after this refresh, so the view sees the reloaded content.
                await UpdateWorkflowItems(primaryLanguage);

                view.BindWorkflowItems(model.MenuContentModel);
            });
        }

        /// <summary>
        /// Returns the role names of the menu configuration, null if the configuration is not found.
        /// </summary>
        /// <param name="identifier">Menu configuration identifier.</param>
        public IEnumerable<string> GetSelectedRoles(Guid identifier)
        {
            // Returns null, not an empty sequence, when the model has no configuration with this
            // identifier.
            return model.GetMenuConfigurationOrNull(identifier)?.RoleNames;
        }

        /// <summary>
        /// Async method for loading menu configurations.
        /// </summary>
        public Task<bool> ReloadContentAsync()
        {
            // Runs the model's reload on the thread pool and returns its success flag.
            return Task.Run(() => model.ReloadMenuConfigurations(false));
        }

        public Task<bool> ReloadAndUpdateContentAsync()
        {
            return Task.Run(async () =>
            {
                // UpdateWorkflowItems reloads the configurations again before it updates the
                // items, so this path reloads twice.
                var reloadResult = await model.ReloadMenuConfigurations(false);
                var updateResult = await UpdateWorkflowItems();

                // The update runs even when the first reload failed. The result is true only when
                // both steps succeed.
                return reloadResult && updateResult;
            });
        }

        public string GetMenuName()
        {
            // Throws a NullReferenceException when no menu is loaded, because CurrentMenu is then
            // null.
            return CurrentMenu.Name;
        }

        public async Task SaveMenuClientAccess(bool dontShowInPortal, bool dontShowInClient)
        {
            // Both flags are set on the looked-up menu and saved at once. No item refresh follows.
            CurrentMenu.DontShowInPortal = dontShowInPortal;
            CurrentMenu.DontShowInClient = dontShowInClient;
            await SaveCurrentMenuConfigAsync();
        }

        public Task SaveCurrentMenuConfigWithReloadAsync(string primaryLanguageCode)
        {
            return Task.Run(async () =>
            {
                // The menu is saved first, unchanged. It may then be renamed and is saved a second
                // time through the model.
                await SaveCurrentMenuConfig();

                var menuConfiguration = CurrentMenu;

                // Null when the title has no translation for the primary language. The name is
                // then left as it is.
                var defaultMenuName = menuConfiguration.Title.GetTranslationOrNull(primaryLanguageCode);

                // Example: Name "menu" (the comparison ignores case) and an English title "Sales"
                // with primaryLanguageCode "en" make the name "Sales". A menu already named
                // "Sales" keeps its name even if the title changes.
                if (menuConfiguration.Name.Equals(DEFAULT_MENU_NAME, StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrEmpty(defaultMenuName))
                {
                    // Name shouldn't always match the title, however. If it's just the default name it can be updated. 
                    menuConfiguration.Name = defaultMenuName;
                }

                // The configurations are reloaded only when the second save succeeds. Content
                // items are not rebuilt here.
                if (await model.SaveMenuConfiguration(menuConfiguration))
                {
                    await ReloadContentAsync();
                }
            });
        }

        /// <summary>
        /// Async method for adding object "objectIdentifier" to current menu configuration in dictionary "Categories" by key "categoryIdentifier" or to current menu if not available.
        /// </summary>
        public Task<bool> AddObjectToMenuAsync(Guid objectIdentifier, IdentifiableTreeNode selectedNode, bool isExternal)
        {
            return Task.Run(async () =>
            {
                // External objects need the user's confirmation. Answering No returns true, so the
                // caller does not treat the cancel as a failed save.
                if (isExternal && !view.ShowYesNo("Add external workflow to package menu?", "External Workflow"))
                {
                    return true; // return true to ignore cancellation
                }

                var success = true;

                // A selected category node gives its own identifier, and a workflow item node
                // gives the category it sits in. Anything else gives Guid.Empty, which means the
                // root level.
                var categoryIdentifier = GetCategoryIdentifierFromSelectedNode(selectedNode);

                // Every add gets a new ItemIdentifier, so adding the same server object twice
                // makes two separate menu items. No duplicate check is made here.
                var workflowItem = new SharedFlowMenuWorkflowItem
                {
                    ItemIdentifier = Guid.NewGuid(),
                    ServerObjectIdentifier = objectIdentifier,
                };

                // The menu is checked only after the confirmation prompt, so the user may be asked
                // even when no menu is loaded.
                var menu = CurrentMenu;

                if (menu == null)
                {
                    return false; // can't save, return false
                }

                if (categoryIdentifier != Guid.Empty)
                {
                    // First throws InvalidOperationException if the category identifier is not
                    // among the menu's categories.
                    menu.Categories.First(c => c.Identifier == categoryIdentifier).Items.Add(new SharedDesignerMenuItem { WorkflowItemOrNull = workflowItem });
                }
                else
                {
                    menu.RootItems.Add(new SharedDesignerMenuItem { WorkflowItemOrNull = workflowItem });
                }

                // This path saves through the model, not directly through the session. The content
                // is refreshed only after a successful save.
                success = await model.SaveMenuConfiguration(menu);
                if (success)
                {
                    await UpdateWorkflowItems();
                }

                return success;
            });
        }

        /// <summary>
        /// Get title of menu category.
        /// </summary>
        /// <param name="categoryIdentifier">Category identifier.</param>
        /// <returns>Title of the category.</returns>
        public SharedMultilanguageString GetCategoryTitle(Guid categoryIdentifier)
        {
            // Null when the content model has no category with this identifier.
            return model.MenuContentModel.GetMenuCategory(categoryIdentifier)?.Title;
        }

        /// <summary>
        /// Asynchronously gets the role trees.
        /// </summary>
        /// <returns>List of sharedRoleTrees.</returns>
        private async Task<IEnumerable<SharedRoleTree>> GetRoleTrees()
        {
            return await session.WorkflowAdminSession.GetRoleTrees();
        }

        public Task<IEnumerable<SharedRoleTree>> GetRoleTreesAsync()
        {
            // Runs the role-tree fetch on the thread pool. The private GetRoleTrees is also
            // awaited directly by SetSelectedRolesAsync.
            return Task.Run(GetRoleTrees);
        }

        public Task SaveRoleSelectionAsync(Guid menuIdentifier, IEnumerable<SharedRole> selectedRoles)
        {
            return Task.Run(async () =>
            {
                // Looks the configuration up by the passed identifier, not the current one. The
                // next line throws if no configuration is found.
                var item = session.MenuConfigurationSession.GetMenuConfigurationOrNull(menuIdentifier);
                // Stores each selected role's Path, in selection order, and replaces the previous
                // role list.
                item.RoleNames = selectedRoles.Select(x => x.Path).ToList();
                await session.MenuConfigurationSession.SaveConfiguration(item);
            });
        }

        public Task SetSelectedRolesAsync(IEnumerable<SharedRole> selectedRoles)
        {
            return Task.Run(async () =>
            {
                // Does nothing while no menu is loaded.
                if (currentMenuConfigurationIdentifier != Guid.Empty)
                {
                    var roleTreeList = await GetRoleTrees();
                    var menuConfiguration = session.MenuConfigurationSession.GetMenuConfigurationOrNull(currentMenuConfigurationIdentifier);
                    // Collects hirarchical structure into flat list, due to old menu_config role structure (on purpose)
                    menuConfiguration.RoleNames = roleTreeList.SelectMany(x => x.GetExplicitRoles(selectedRoles)).Select(x => x.Path).ToList();

                    // Rebuilds the content items for the current menu after the role names are
                    // replaced, so they reflect the new roles.
                    await model.MenuContentModel.UpdateItems(currentMenuConfigurationIdentifier);
                }
            });
        }

        public Task AddMenuCategoryAsync()
        {
            return Task.Run(async () =>
            {
                // Adding a category needs a loaded menu, and the call returns silently when there
                // is none.
                if (currentMenuConfigurationIdentifier == Guid.Empty)
                {
                    return;
                }

                // The new category gets a fresh identifier and the title "Category" in every
                // language the server knows.
                var category = new SharedFlowMenuCategory()
                {
                    Identifier = Guid.NewGuid(),
                    Title = GetEmptyMultilanguageString("Category"),
                };

                var menuConfiguration = session.MenuConfigurationSession.GetMenuConfigurationOrNull(currentMenuConfigurationIdentifier);

                // The category is appended after all existing categories.
                menuConfiguration.Categories.Add(category);

                // The content is refreshed only when the session reports a successful save.
                if (await session.MenuConfigurationSession.SaveConfiguration(menuConfiguration))
                {
                    await UpdateWorkflowItems();
                }
            });
        }

        private async Task SaveCurrentMenuConfig()
        {
            // Does nothing when no menu is loaded. The save result is discarded.
            if (CurrentMenu != null)
            {
                await session.MenuConfigurationSession.SaveConfiguration(CurrentMenu);
            }
        }

        public Task SaveCurrentMenuConfigAsync()
        {
            // Public thread-pool wrapper around the private save. SaveMenuClientAccess awaits this
            // wrapper, while the move helpers await the private method directly.
            return Task.Run(SaveCurrentMenuConfig);
        }

        public Task RemoveMenuContentNodeAsync(IdentifiableTreeNode selectedNode)
        {
            return Task.Run(async () =>
            {
                // Category nodes remove the whole category, categorized item nodes remove a single
                // item, and other node types do nothing. Both changes go through the content model
                // for the current menu.
                if (selectedNode is MenuCategoryNode categoryNode)
                {
                    await model.MenuContentModel.RemoveCategory(categoryNode.Identifier, currentMenuConfigurationIdentifier);
                }

                if (selectedNode is CategorizedIdentifiableTreeNode itemNode)
                {
                    await model.MenuContentModel.RemoveWorkflowItem(itemNode.Identifier, currentMenuConfigurationIdentifier);
                }
            });
        }

        public Task MoveUpMenuContentNodeAsync(IdentifiableTreeNode selectedNode)
        {
            return Task.Run(async () =>
            {
                if (selectedNode is MenuCategoryNode categoryNode)
                {
                    // An offset of -1 moves the category one place toward the start.
                    await model.MenuContentModel.MoveCategory(categoryNode.Identifier, currentMenuConfigurationIdentifier, -1);
                }

                if (selectedNode is CategorizedIdentifiableTreeNode itemNode)
                {
                    // Item nodes have their own up and down calls in the content model, which take
                    // the node rather than an offset.
                    await model.MenuContentModel.MoveWorkflowItemUp(itemNode, currentMenuConfigurationIdentifier);
                }
            });
        }

        public Task MoveDownMenuContentNodeAsync(IdentifiableTreeNode selectedNode)
        {
            return Task.Run(async () =>
            {
                if (selectedNode is MenuCategoryNode categoryNode)
                {
                    // An offset of +1 moves the category one place toward the end.
                    await model.MenuContentModel.MoveCategory(categoryNode.Identifier, currentMenuConfigurationIdentifier, 1);
                }

                if (selectedNode is CategorizedIdentifiableTreeNode itemNode)
                {
                    await model.MenuContentModel.MoveWorkflowItemDown(itemNode, currentMenuConfigurationIdentifier);
                }
            });
        }

        /// <summary>
        /// Returns false for node types other than categories and categorized items.
        /// </summary>
        public bool NodeCanMoveDown(IdentifiableTreeNode node)
        {
            if (node is MenuCategoryNode categoryNode)
            {
                return model.MenuContentModel.CategoryCanMoveDown(categoryNode);
            }

            if (node is CategorizedIdentifiableTreeNode itemNode)
            {
                return model.MenuContentModel.WorkflowItemCanMoveDown(itemNode);
            }

            return false;
        }

        public bool NodeCanMoveUp(IdentifiableTreeNode node)
        {
            // Same dispatch as NodeCanMoveDown, asking the content model about the upward
            // direction.
            if (node is MenuCategoryNode categoryNode)
            {
                return model.MenuContentModel.CategoryCanMoveUp(categoryNode);
            }

            if (node is CategorizedIdentifiableTreeNode itemNode)
            {
                return model.MenuContentModel.WorkflowItemCanMoveUp(itemNode);
            }

            return false;
        }

        /// <summary>
        /// Language codes are matched ignoring case. True is returned only when an existing
        /// translation changes. Example: with "de" = "Menü", the value "Menü" returns false and
        /// "Menu" returns true. A missing "fr" is added, and that call returns false. Nothing is
        /// saved here.
        /// </summary>
        public bool UpdateTitle(string languageCode, string value)
        {
            var configuration = session.MenuConfigurationSession.GetMenuConfigurationOrNull(currentMenuConfigurationIdentifier);
            // Throws if no menu is loaded, because configuration is then null.
            var translation = configuration.Title.Translations.FirstOrDefault(x => x.LanguageCode.Equals(languageCode, StringComparison.InvariantCultureIgnoreCase));

            if (translation != null)
            {
                if (translation.Value != value)
                {
                    translation.Value = value;

                    return true;
                }
            }
            else
            {
                configuration.Title.Translations.Add(new SharedTranslation
                {
                    LanguageCode = languageCode,
                    Value = value
                });
            }

            return false;
        }

        /// <summary>
        /// Async method for adding menu inbox "Inbox" to current menu configuration in dictionary "Categories" by key "categoryIdentifier" or to current menu if not available.
        /// </summary>
        public Task<bool> AddInboxToMenuAsync(IdentifiableTreeNode selectedNode)
        {
            return Task.Run(async () =>
            {
                var menu = CurrentMenu;
                // Returns false when no menu is loaded, so the caller can tell that nothing was
                // saved.
                if (menu == null)
                {
                    return false;
                }

                var categoryIdentifier = GetCategoryIdentifierFromSelectedNode(selectedNode);

                // The new inbox gets a fresh identifier, the default icon, the title "Inbox" in
                // every server language and an empty sieve list. Description and color are left at
                // their defaults.
                var inboxConfig = new SharedInboxConfiguration
                {
                    Identifier = Guid.NewGuid(),
                    IconString = DEFAULT_INBOX_ICON,
                    Title = GetEmptyMultilanguageString("Inbox"),
                    Sieves = new List<SharedInboxWorkflowSieve>()
                };

                if (categoryIdentifier != Guid.Empty)
                {
                    // As with workflow items, First throws when the category identifier is not in
                    // the menu.
                    menu.Categories.First(c => c.Identifier == categoryIdentifier).Items.Add(new SharedDesignerMenuItem { InboxConfigurationOrNull = inboxConfig });
                }
                else
                {
                    menu.RootItems.Add(new SharedDesignerMenuItem { InboxConfigurationOrNull = inboxConfig });
                }

                // Unlike AddObjectToMenuAsync, this path saves directly through the session.
                var success = await session.MenuConfigurationSession.SaveConfiguration(menu);
                if (success)
                {
                    await UpdateWorkflowItems();
                }

                return success;
            });
        }

        /// <summary>
        /// With no menu loaded, it disables the view's items control and still reports success.
        /// Otherwise it reloads the configurations and updates the content items only when the
        /// reload succeeded. primaryLanguage stays null unless the caller is loading a menu.
        /// </summary>
        private async Task<bool> UpdateWorkflowItems(string primaryLanguage = null)
        {
            if (currentMenuConfigurationIdentifier == Guid.Empty)
            {
                view.DisableItemsControl();
                return true;
            }
            else
            {
                var success = await ReloadContentAsync();
                if (success)
                {
                    success = await model.MenuContentModel.UpdateItems(currentMenuConfigurationIdentifier, primaryLanguage);
                }

                return success;
            }
        }

        /// <summary>
        /// Evaluated again on every access by looking up the stored identifier. It is null when no
        /// configuration matches, which includes Guid.Empty before any load.
        /// </summary>
        private SharedFlowMenuConfiguration CurrentMenu => session.MenuConfigurationSession.GetMenuConfigurationOrNull(currentMenuConfigurationIdentifier);

        public SharedMultilanguageString GetInboxConfigTitle(Guid inboxConfigIdentifier)
        {
            // Null when the inbox is not found in the current menu.
            return model.MenuContentModel.GetInboxConfig(CurrentMenu, inboxConfigIdentifier)?.Title;
        }

        public SharedMultilanguageString GetInboxConfigDescription(Guid inboxConfigIdentifier)
        {
            // A missing inbox gives a new empty multilanguage string rather than null.
            return model.MenuContentModel.GetInboxConfig(CurrentMenu, inboxConfigIdentifier)?.Description ?? new SharedMultilanguageString();
        }

        public int GetInboxConfigBackgroundColorIndex(Guid inboxConfigIdentifier)
        {
            // -1 is returned when the inbox is not found.
            return model.MenuContentModel.GetInboxConfig(CurrentMenu, inboxConfigIdentifier)?.ColorIndex ?? -1;
        }

        public string GetInboxConfigIconString(Guid inboxConfigIdentifier)
        {
            // Null when the inbox is not found.
            return model.MenuContentModel.GetInboxConfig(CurrentMenu, inboxConfigIdentifier)?.IconString;
        }

        /// <summary>
        /// Get a multilanguage string with all the languages from the flow server
        /// </summary>
        /// <param name="defaultText">The default text to set the empty multilanguage string to.</param>
        public SharedMultilanguageString GetEmptyMultilanguageString(string defaultText)
        {
            // Adds one translation for each server language code, all with the same text. Example:
            // codes "en" and "de" with "Inbox" give two translations, both "Inbox".
            var multilanguageString = new SharedMultilanguageString();

            foreach (var languageCode in session.FlowSession.FlowServerContact.LanguageCodes)
            {
                multilanguageString.Translations.Add(new SharedTranslation
                {
                    LanguageCode = languageCode,
                    Value = defaultText
                });
            }

            return multilanguageString;
        }

        /// <summary>
        /// Used to decide where new items go: inside a category, or at the root when Guid.Empty is
        /// returned.
        /// </summary>
        private static Guid GetCategoryIdentifierFromSelectedNode(IdentifiableTreeNode selectedNode)
        {
            if (selectedNode is MenuCategoryNode cNode)
            {
                return cNode.Identifier;
            }

            return selectedNode is MenuWorkflowItemNode iNode
                ? iNode.CategoryIdentifier
                : Guid.Empty;
        }

        public Task UpdateTooltipAsync(IEnumerable<MenuWorkflowItemNode> nodes)
        {
            return Task.Run(async () =>
            {
                // The role trees are fetched once and reused for every node.
                var roleTreeList = await session.WorkflowAdminSession.GetRoleTrees();
                foreach (var node in nodes)
                {
                    var warning = model.MenuContentModel.GetWarningTextOrNull(node.Identifier, CurrentMenu, roleTreeList);

                    // A node without a warning gets an empty tooltip and no soft-warning flag, so
                    // stale warnings are cleared.
                    node.ToolTip = warning?.Message ?? string.Empty;
                    node.SoftWarning = warning?.SoftWarning ?? false;
                }
            });
        }

        public bool IsMenuAttached(Guid identifier)
        {
            // True when the model knows a configuration with this identifier.
            return model.GetMenuConfigurationOrNull(identifier) != null;
        }

        public Task SaveCategoryTitleAsync(Guid menuIdentifier, Guid categoryIdentifier, SharedMultilanguageString categoryTitle)
        {
            return Task.Run(async () =>
            {
                // Looks up the current menu rather than the passed menu identifier. Nothing is
                // saved when the menu or the category is missing.
                var menu = session.MenuConfigurationSession.GetMenuConfigurationOrNull(currentMenuConfigurationIdentifier);
                var category = menu?.Categories.FirstOrDefault(c => c.Identifier == categoryIdentifier);

                if (category != null)
                {
                    category.Title = categoryTitle;

                    // The content is refreshed only after a successful save.
                    if (await session.MenuConfigurationSession.SaveConfiguration(menu))
                    {
                        await UpdateWorkflowItems();
                    }
                }
            });
        }

        public IEnumerable<SharedInboxWorkflowSieve> GetInboxConfigItems(Guid inboxConfigIdentifier)
        {
            // Requires the inbox to exist in the current menu. Otherwise reading Sieves throws.
            return model.MenuContentModel.GetInboxConfig(CurrentMenu, inboxConfigIdentifier).Sieves;
        }

        /// <summary>
        /// Async method for getting <see cref="SharedFlowServerObjectMetaData"/> of <see cref="SharedFlowServerObject"/> with <paramref name="workflowIdentity"/>.
        /// </summary>
        /// <param name="workflowIdentity">Identity of workflow.</param>
        public Task<SharedFlowServerObjectMetaData> GetServerObjectMetaDataOrNull(Guid workflowIdentity)
        {
            // The result is null when the server object is not found.
            return Task.Run(() => session.WorkflowAdminSession.GetServerObjectOrNull(workflowIdentity)?.MetaData);
        }

        public Task<string> GetServerDataAsync(Guid workflowIdentity)
        {
            // Wraps a blocking session call so that the caller can await it.
            return Task.Run(() => session.WorkflowAdminSession.GetLatestWorkflowData(workflowIdentity));
        }

        public Task SaveInboxAsync(Guid menuIdentifier, Guid inboxIdentifier, List<SharedInboxWorkflowSieve> items, 
            SharedMultilanguageString title, SharedMultilanguageString description, string iconStringName, int backgroundColorIndex)
        {
            return Task.Run(async () =>
            {
                var menuConfiguration = session.MenuConfigurationSession.GetMenuConfigurationOrNull(currentMenuConfigurationIdentifier);
                // The current menu must be loaded, because UpdateInbox is called on the looked-up
                // configuration. The given values are passed through to that inbox.
                menuConfiguration.UpdateInbox(inboxIdentifier, items, title, description, iconStringName, backgroundColorIndex);
                
                // The content is refreshed only after a successful save.
                if (await session.MenuConfigurationSession.SaveConfiguration(menuConfiguration))
                {
                    await UpdateWorkflowItems();
                }
            });
        }

        public string GetWorkflowIconString(Guid workflowIdentity)
        {
            return session.WorkflowAdminSession.GetWorkflowImageString(workflowIdentity);
        }

        public string GetWorkflowTitle(Guid workflowIdentity, string primaryLanguageCode)
        {
            return session.WorkflowAdminSession.GetWorkflowDefaultTitle(workflowIdentity, primaryLanguageCode);
        }

        public IEnumerable<string> GetWorkflowItemStartRoles(Guid tag, MenuWorkflowItemNode identifiableTreeNode)
        {
            var menuConfiguration = session.MenuConfigurationSession.GetMenuConfigurationOrNull(currentMenuConfigurationIdentifier);
            // Returns an empty sequence when no menu is loaded or the item is not found. The tag
            // argument is not read.
            return menuConfiguration?.FindWorkflowItemOrNull(identifiableTreeNode.Identifier)?.RolesWhichCanStartWorkflow ?? Enumerable.Empty<string>();
        }

        public bool WorkflowItemIsMissingSwimlanes(Guid tag, MenuWorkflowItemNode identifiableTreeNode)
        {
            var menuConfiguration = session.MenuConfigurationSession.GetMenuConfigurationOrNull(currentMenuConfigurationIdentifier);
            var menuItem = menuConfiguration?.FindWorkflowItemOrNull(identifiableTreeNode.Identifier);

            if (menuItem == null)
            {
                return false;
            }

            // A missing item counts as not missing swimlanes. True is returned only for a found
            // item without swimlanes.
            return !menuItem.HasSwimlanes;
        }

        public Task MoveCategoryNextToCategory(MenuCategoryNode categoryToMove, MenuCategoryNode nextToCategory, bool before)
        {
            return PerformMoveAction(() =>
            {
                // The guard skips unknown categories and also skips moving a category next to
                // itself.
                var movingCategory = CurrentMenu.FindCategory(categoryToMove.Identifier);
                var staticCategory = CurrentMenu.FindCategory(nextToCategory.Identifier);
                
                if (movingCategory != null && staticCategory != null && movingCategory != staticCategory)
                {
                    // The category is removed before the anchor's index is read, so the index
                    // refers to the shortened list. Example: [A,B,C], moving A after C: removing A
                    // gives [B,C], C's index is 1, and inserting at 2 gives [B,C,A]. Moving A
                    // before C instead gives [B,A,C].
                    CurrentMenu.Categories.Remove(movingCategory);
                    var toIndex = CurrentMenu.Categories.IndexOf(staticCategory);
                    CurrentMenu.Categories.Insert(before ? toIndex : toIndex + 1, movingCategory);
                }
            });
        }

        public Task MoveCategoryToFirst(MenuCategoryNode menuCategoryNode)
        {
            return PerformMoveAction(() =>
            {
                var categoryFromIdentifier = CurrentMenu.FindCategory(menuCategoryNode.Identifier);
                if (categoryFromIdentifier != null)
                {
                    // Remove then Insert(0) puts the category first. An unknown category leaves
                    // the order unchanged.
                    CurrentMenu.Categories.Remove(categoryFromIdentifier);
                    CurrentMenu.Categories.Insert(0, categoryFromIdentifier);
                }
            });
        }

        public Task MoveItemToCategory(Node nodeToMove, MenuCategoryNode menuCategoryNode)
        {
            return PerformMoveAction(() =>
            {
                // The node must be an IdentifiableTreeNode, or the cast throws
                // InvalidCastException.
                var menuItemFromIdentifier = CurrentMenu.FindMenuItemOrNull(((IdentifiableTreeNode)nodeToMove).Identifier);
                var menuCategoryByIdentifier = CurrentMenu.FindCategory(menuCategoryNode.Identifier);

                if (menuItemFromIdentifier != null && menuCategoryByIdentifier != null)
                {
                    // The item is taken from wherever it sits in the menu and appended to the end
                    // of the target category.
                    CurrentMenu.RemoveMenuItemOrNull(menuItemFromIdentifier);
                    menuCategoryByIdentifier.Items.Add(menuItemFromIdentifier);
                }
            });
        }

        public Task MoveItemNextToItem(Node nodeToMove, Node nextToNode, bool before)
        {
            return PerformMoveAction(() =>
            {
                var menuItemFromIdentifier = CurrentMenu.FindMenuItemOrNull(((IdentifiableTreeNode)nodeToMove).Identifier);
                var menuItemByIdentifier = CurrentMenu.FindMenuItemOrNull(((IdentifiableTreeNode)nextToNode).Identifier);
                // The category that contains the anchor item. Null means the anchor is at the root
                // level.
                var menuCategoryByIdentifier = CurrentMenu.FindCategory(menuItemByIdentifier);

                if (menuItemFromIdentifier != null && menuItemByIdentifier != null)
                {
                    // The moved item is removed before the anchor's index is read, so before and
                    // after refer to the list without it, as in MoveCategoryNextToCategory.
                    CurrentMenu.RemoveMenuItemOrNull(menuItemFromIdentifier);

                    if (menuCategoryByIdentifier == null)
                    {
                        var toIndex = CurrentMenu.RootItems.IndexOf(menuItemByIdentifier);
                        if (toIndex >= 0)
                        {
                            CurrentMenu.RootItems.Insert(before ? toIndex : toIndex + 1, menuItemFromIdentifier);
                        }
                    }
                    else
                    {
                        var toIndex = menuCategoryByIdentifier.Items.IndexOf(menuItemByIdentifier);
                        menuCategoryByIdentifier.Items.Insert(before ? toIndex : toIndex + 1, menuItemFromIdentifier);
                    }
                }
            });
        }

        public Task<SharedFlowMenuConfiguration> GetMenuConfiguration(Guid menuId)
        {
            // Runs a blocking session lookup on the thread pool.
            return Task.Run(() => { return session.MenuConfigurationSession.GetMenuConfiguration(menuId); });
        }

        public Task MoveItemToRootAsync(Node nodeToMove)
        {
            return PerformMoveAction(() =>
            {
                // The item is taken from its current place and appended to the end of the root
                // items.
                var item = CurrentMenu.FindMenuItemOrNull(((IdentifiableTreeNode)nodeToMove).Identifier);
                CurrentMenu.RemoveMenuItemOrNull(item);
                CurrentMenu.RootItems.Add(item);
            });
        }

        /// <summary>
        /// Shared by every drag-and-drop move. The change is applied to the menu first, then the
        /// menu is saved, then UpdateWorkflowItems reloads the configurations and rebuilds the
        /// items, so the save comes before the reload.
        /// </summary>
        private Task PerformMoveAction(Action moveAction)
        {
            return Task.Run(async () =>
            {
                moveAction.Invoke();
                await SaveCurrentMenuConfig();
                await UpdateWorkflowItems();
            });
        }

        public Task SetPriorityAsync(int prio)
        {
            return Task.Run(async () =>
            {
                // The priority is saved, but the content items are not refreshed.
                CurrentMenu.Priority = prio;
                await SaveCurrentMenuConfig();
            });
        }

        public Task TryOpenNodeAsync(Node node)
        {
            return Task.Run(() =>
            {
                // Nodes that are not workflow items, and items missing from the current menu, are
                // ignored.
                var wfNode = node as MenuWorkflowItemNode;
                if (wfNode == null)
                {
                    return;
                }
                var item = CurrentMenu.FindWorkflowItemOrNull(wfNode.Identifier);
                if (item == null)
                {
                    return;
                }
                var serverObjIdentity = item.ServerObjectIdentifier;
                Opener(serverObjIdentity);
            });
        }

        public Task TryOpenNodeAsync(SharedInboxWorkflowSieve sieve)
        {
            return Task.Run(() =>
            {
                // A null sieve is ignored. Otherwise the workflow it points to is opened.
                if (sieve == null)
                {
                    return;
                }
                var serverObjIdentity = sieve.WorkflowIdentity;
                Opener(serverObjIdentity);
            });
        }

        private void Opener(Guid serverObjectIdentifier)
        {
            // Both lookups are blocking session calls. They run on the thread-pool thread of the
            // calling TryOpenNodeAsync.
            var name = session.WorkflowAdminSession.GetWorkflowName(serverObjectIdentifier);
            var version = session.WorkflowAdminSession.GetLatestVersionOrNull(serverObjectIdentifier);
            // A workflow without any version throws ProgrammerSanityException, which faults the
            // caller's task.
            if (version == null)
            {
                throw new ProgrammerSanityException("Object without any version was caught while trying to open!");
            }
            try
            {
                // The workflow data is fetched in the background and not awaited here. The running
                // task is handed to event subscribers, who decide when to wait for it.
                var task = Task.Run(() => session.WorkflowAdminSession.GetWorkflowData(version, false));
                // Raised on a thread-pool thread, so subscribers run there. Nothing happens when
                // no handler is attached.
                OpenServerObject?.Invoke(new OpenObjectEventArgs(serverObjectIdentifier, version.VersionIdentifier, name, version.VersionNumber, task, false));
            }
            catch (Exception)
            {
            }
        }
    }
}
