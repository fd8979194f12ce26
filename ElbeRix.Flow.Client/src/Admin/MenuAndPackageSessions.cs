/*
 * Keeps client-side copies of the menu configurations and application package lists, and sends
 * changes to their admin endpoints through a shared AdminCaller. Each cached list sits in a
 * volatile field that a reload replaces as a whole, but only when the call returns a non-null
 * result. Writes that report success are followed by a silent reload, so the caches track the
 * server. Menu reordering edits the cached menu objects in place. It treats the root items and
 * then each category's items as an ordered series of containers, then saves the menu. Package
 * changes are wrapped in Reloading, which refreshes the folders and then the basic configurations
 * after a true result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using static ElbeRix.Flow.Client.Admin.AdminCaller;

namespace ElbeRix.Flow.Client.Admin
{
    /// <summary>
    /// The menu operations that MenuConfigurationSession provides.
    /// </summary>
    public interface IMenuConfigurationSession
    {
        IEnumerable<SharedFlowMenuConfiguration> MenuConfigurations { get; }
        Task<bool> ReloadMenuConfigurations(bool silent = false);
        SharedFlowMenuConfiguration GetMenuConfigurationOrNull(Guid menuIdentifier);
        Task<SharedFlowMenuConfiguration> GetMenuConfiguration(Guid menuIdentifier);
        Task<bool> SaveConfiguration(SharedFlowMenuConfiguration configuration);
        Task<bool?> RemoveMenuConfiguration(Guid menuIdentifier);
    }

    /// <summary>
    /// Menus (MenuConfiguration handlers), kept as last loaded, and the moves of their categories and items.
    /// The order shown is the root items, then each category's items.
    /// </summary>
    public class MenuConfigurationSession : IMenuConfigurationSession
    {
        private const string Api = "api/MenuConfiguration/MenuConfig";
        private readonly AdminCaller caller;
        /// <summary>
        /// Starts as an empty list, so reads made before the first reload find nothing rather than
        /// null; a reload swaps in a new list instead of changing this one.
        /// </summary>
        private volatile List<SharedFlowMenuConfiguration> menus = new List<SharedFlowMenuConfiguration>();

        public MenuConfigurationSession(AdminCaller caller)
        {
            this.caller = caller;
        }

        /// <summary>
        /// Returns the list instance current at the time of the read, so an enumerable obtained
        /// before a reload keeps showing the older list.
        /// </summary>
        public IEnumerable<SharedFlowMenuConfiguration> MenuConfigurations => menus;

        public async Task<bool> ReloadMenuConfigurations(bool silent = false)
        {
            // The silent flag is passed straight to the caller.
            var loaded = await caller.Get<IEnumerable<SharedFlowMenuConfiguration>>(Api + "GetMenuConfigurations", silent).ConfigureAwait(false);
            // A null result keeps the previous cache and makes the method return false.
            if (loaded != null)
            {
                menus = loaded.ToList();
            }

            return loaded != null;
        }

        /// <summary>
        /// Searches only the cached list and makes no server call; returns null if the menu has not
        /// been loaded.
        /// </summary>
        public SharedFlowMenuConfiguration GetMenuConfigurationOrNull(Guid menuIdentifier) => menus.FirstOrDefault(m => m.Identifier == menuIdentifier);

        /// <summary>
        /// Fetches a single menu from the server and leaves the cache unchanged.
        /// </summary>
        public Task<SharedFlowMenuConfiguration> GetMenuConfiguration(Guid menuIdentifier)
            => caller.Get<SharedFlowMenuConfiguration>(Api + "GetMenuConfiguration", Param("MENU_CONFIG_ID", menuIdentifier));

        public async Task<bool> SaveConfiguration(SharedFlowMenuConfiguration configuration)
        {
            // A null or false answer both count as not saved, and then no reload happens.
            var saved = await caller.Post<bool?>(Api + "SaveMenuConfiguration", configuration).ConfigureAwait(false) == true;
            if (saved)
            {
                // The result of the reload is ignored, so the method can return true even if the
                // refresh failed.
                await ReloadMenuConfigurations(true).ConfigureAwait(false);
            }

            return saved;
        }

        public async Task<bool?> RemoveMenuConfiguration(Guid menuIdentifier)
        {
            var removed = await caller.Get<bool?>(Api + "RemoveMenuConfiguration", Param("MENU_CONFIG_ID", menuIdentifier)).ConfigureAwait(false);
            // Reloads whatever the removal answered, so the cache is refreshed after a null or
            // false result too.
            await ReloadMenuConfigurations(true).ConfigureAwait(false);
            return removed;
        }

        public IEnumerable<SharedDesignerMenuItem> GetAllItems(Guid menuIdentifier)
        {
            var menu = GetMenuConfigurationOrNull(menuIdentifier);
            // Flattens the containers in order: root items first, then the items of each category
            // in list order.
            return menu == null ? Enumerable.Empty<SharedDesignerMenuItem>() : Containers(menu).SelectMany(c => c);
        }

        /// <summary>The category holding the item; empty for a root item.</summary>
        public Guid GetCategoryIdentifier(SharedFlowMenuConfiguration menu, SharedFlowMenuWorkflowItem item)
            => menu.Categories?.FirstOrDefault(c => c.Items?.Any(i => i.WorkflowItemOrNull == item || i.WorkflowItemOrNull?.ItemIdentifier == item.ItemIdentifier) == true)?.Identifier ?? Guid.Empty;

        public Guid GetCategoryIdentifier(SharedFlowMenuConfiguration menu, SharedInboxConfiguration inbox)
            => menu.Categories?.FirstOrDefault(c => c.Items?.Any(i => i.InboxConfigurationOrNull == inbox || i.InboxConfigurationOrNull?.Identifier == inbox.Identifier) == true)?.Identifier ?? Guid.Empty;

        /// <summary>
        /// Works on the cached menu object. If the save fails there is no reload, so the cache
        /// keeps the new order until the next reload.
        /// </summary>
        public async Task<bool> OffsetCategory(Guid menuIdentifier, Guid categoryIdentifier, int offset)
        {
            var menu = GetMenuConfigurationOrNull(menuIdentifier);
            var category = menu?.FindCategory(categoryIdentifier);
            // Short-circuits: a missing category or a move that fails stops before
            // SaveConfiguration, so nothing is sent.
            return category != null && Move(menu.Categories, category, offset) && await SaveConfiguration(menu).ConfigureAwait(false);
        }

        public async Task<bool> OffsetStartItem(Guid menuIdentifier, Guid itemIdentifier, int offset)
        {
            var menu = GetMenuConfigurationOrNull(menuIdentifier);
            var item = menu == null ? null : FindItem(menu, itemIdentifier);
            // The item moves only within the first container that holds it, whether that is the
            // root list or a category's list.
            var container = item == null ? null : Containers(menu).FirstOrDefault(c => c.Contains(item));
            return container != null && Move(container, item, offset) && await SaveConfiguration(menu).ConfigureAwait(false);
        }

        /// <summary>Moves the item to the end of the category before its own (the root items come before the first category).</summary>
        public Task<bool> MoveItemToPreviousCategory(Guid itemIdentifier, SharedFlowMenuConfiguration menu) => MoveToNeighbour(itemIdentifier, menu, -1);

        /// <summary>Moves the item to the top of the category after its own.</summary>
        public Task<bool> MoveToTopOfNextCategory(Guid itemIdentifier, SharedFlowMenuConfiguration menu) => MoveToNeighbour(itemIdentifier, menu, 1);

        /// <summary>
        /// Works on the menu passed in, which need not be the cached instance. Example: with
        /// containers [root, A, B] and the item in A at index 1, direction -1 appends it to root,
        /// and direction 1 inserts it at the top of B. From B, direction 1 gives target 3, which is
        /// not below the count of 3, so the method returns false.
        /// </summary>
        private async Task<bool> MoveToNeighbour(Guid itemIdentifier, SharedFlowMenuConfiguration menu, int direction)
        {
            var item = menu == null ? null : FindItem(menu, itemIdentifier);
            if (item == null)
            {
                return false;
            }

            var containers = Containers(menu);
            var index = containers.FindIndex(c => c.Contains(item));
            var target = index + direction;
            if (target < 0 || target >= containers.Count)
            {
                return false;
            }

            // The containers are the menu's own lists, so the removal and insertion change the
            // menu itself before it is saved.
            containers[index].Remove(item);
            if (direction < 0)
            {
                containers[target].Add(item);
            }
            else
            {
                containers[target].Insert(0, item);
            }

            return await SaveConfiguration(menu).ConfigureAwait(false);
        }

        /// <summary>
        /// An item matches on its own ItemIdentifier, its workflow item's identifier or its inbox
        /// configuration's identifier; the first match in container order wins.
        /// </summary>
        private static SharedDesignerMenuItem FindItem(SharedFlowMenuConfiguration menu, Guid identifier)
            => Containers(menu).SelectMany(c => c).FirstOrDefault(i => i.ItemIdentifier == identifier
                || i.WorkflowItemOrNull?.ItemIdentifier == identifier || i.InboxConfigurationOrNull?.Identifier == identifier);

        /// <summary>
        /// Has a side effect: null RootItems and null category Items are replaced in the menu by
        /// empty lists, so every returned container is a live list of the menu. Null Categories
        /// yields only the root container.
        /// </summary>
        private static List<List<SharedDesignerMenuItem>> Containers(SharedFlowMenuConfiguration menu)
        {
            menu.RootItems ??= new List<SharedDesignerMenuItem>();
            var containers = new List<List<SharedDesignerMenuItem>> { menu.RootItems };
            foreach (var category in menu.Categories ?? new List<SharedFlowMenuCategory>())
            {
                category.Items ??= new List<SharedDesignerMenuItem>();
                containers.Add(category.Items);
            }

            return containers;
        }

        /// <summary>
        /// Example: with [a, b, c], moving a by 2 gives index 0 and target 2, which is below the
        /// count of 3; after RemoveAt the list is [b, c], and Insert at 2 gives [b, c, a]. An
        /// offset of 0 returns true without any change, so callers still save.
        /// </summary>
        private static bool Move<T>(List<T> list, T item, int offset)
        {
            var index = list.IndexOf(item);
            var target = index + offset;
            if (index < 0 || target < 0 || target >= list.Count)
            {
                return false;
            }

            list.RemoveAt(index);
            list.Insert(target, item);
            return true;
        }
    }

    /// <summary>
    /// Application packages and their folders (ApplicationPackage handlers), kept as last loaded.
    /// </summary>
    public class ApplicationPackageConfigurationSession
    {
        private const string Api = "api/ApplicationPackage/ApplicationPackage";
        private readonly AdminCaller caller;
        /// <summary>
        /// The basic configurations and the folders are reloaded by separate calls, so each can
        /// hold the result of a different moment.
        /// </summary>
        private volatile List<SharedApplicationPackageBasic> basics = new List<SharedApplicationPackageBasic>();
        private volatile List<SharedApplicationPackageFolder> folders = new List<SharedApplicationPackageFolder>();

        public ApplicationPackageConfigurationSession(AdminCaller caller)
        {
            this.caller = caller;
        }

        internal AdminCaller Caller => caller;

        public IEnumerable<SharedApplicationPackageBasic> ApplicationPackageBasicConfigurations => basics;
        public IEnumerable<SharedApplicationPackageFolder> ApplicationPackageFolders => folders;

        /// <summary>
        /// Returns nothing, so a failed load cannot be seen here; a null result keeps the previous
        /// list.
        /// </summary>
        public async Task ReloadApplicationPackageConfigurations(bool silent = false)
        {
            var loaded = await caller.Get<List<SharedApplicationPackageBasic>>(Api + "GetBasicCollection", silent).ConfigureAwait(false);
            if (loaded != null)
            {
                basics = loaded;
            }
        }

        public async Task ReloadApplicationPackageFolders(bool silent = false)
        {
            var loaded = await caller.Get<List<SharedApplicationPackageFolder>>(Api + "GetApplicationPackageFolders", silent).ConfigureAwait(false);
            if (loaded != null)
            {
                folders = loaded;
            }
        }

        /// <summary>
        /// Sends the given identifier under the CURRENT_FOLDER_IDENTIFIER name to the
        /// GetBasicByFolderId route.
        /// </summary>
        public Task<SharedApplicationPackageBasic> GetApplicationPackageBasicById(Guid applicationPackageId)
            => caller.Get<SharedApplicationPackageBasic>(Api + "GetBasicByFolderId", Param("CURRENT_FOLDER_IDENTIFIER", applicationPackageId));

        public Task<SharedApplicationPackageConfiguration> GetApplicationPackageByFolderId(Guid folderIdentifier)
            => caller.Get<SharedApplicationPackageConfiguration>(Api + "GetByFolderId", Param("CURRENT_FOLDER_IDENTIFIER", folderIdentifier));

        public Task<SharedApplicationPackageConfiguration> GetApplicationPackageConfiguration(Guid applicationPackageId)
            => caller.Get<SharedApplicationPackageConfiguration>(Api + "GetConfiguration", Param("APPLICATION_PACKAGE_IDENTITY", applicationPackageId));

        public Task<IEnumerable<SharedApplicationPackageConnector>> GetApplicationPackageConnectors(Guid applicationPackageId)
            => caller.Get<IEnumerable<SharedApplicationPackageConnector>>(Api + "GetConnectors", Param("APPLICATION_PACKAGE_IDENTITY", applicationPackageId));

        public Task<SharedApplicationPackageCustomProperty> GetApplicationPackageProperties(Guid applicationPackageId)
            => caller.Get<SharedApplicationPackageCustomProperty>(Api + "GetCustomProperties", Param("APPLICATION_PACKAGE_IDENTITY", applicationPackageId));

        public Task<IEnumerable<SharedApplicationPackageRoleTrees>> GetApplicationPackageRoleTrees()
            => caller.Get<IEnumerable<SharedApplicationPackageRoleTrees>>(Api + "GetRoleTrees");

        public Task<SharedApplicationPackageUserDetails> GetApplicationPackageUserDetails(string login)
            => caller.Get<SharedApplicationPackageUserDetails>(Api + "GetUserDetails", Param("USER_NAME", login));

        public Task<IEnumerable<TabBaseViewModel>> GetPortalTabs(bool silent) => caller.Get<IEnumerable<TabBaseViewModel>>(Api + "GetPortalTabs", silent);

        /// <summary>
        /// After Reloading, only true becomes true; null and false both become false.
        /// </summary>
        public async Task<bool> SaveConfiguration(SharedApplicationPackageBasic basic) => await Reloading(caller.Post<bool?>(Api + "SaveBasic", basic)).ConfigureAwait(false) == true;
        public Task<bool?> DeleteConfiguration(Guid applicationPackageId) => Reloading(caller.Get<bool?>(Api + "Remove", Param("APPLICATION_PACKAGE_IDENTITY", applicationPackageId)));
        public Task<bool?> SaveApplicationPackageFolder(SharedApplicationPackageFolder folder) => Reloading(caller.Post<bool?>(Api + "SaveApplicationPackageFolder", folder));

        /// <summary>
        /// Connector, portal tab, property, role group and user detail saves skip Reloading, so
        /// neither cache is refreshed after them.
        /// </summary>
        public Task<bool?> SaveApplicationPackageConnectors(Guid applicationPackageId, List<SharedApplicationPackageConnector> connectors)
            => caller.Post<bool?>(Api + "SaveConnectors", connectors, Param("APPLICATION_PACKAGE_IDENTITY", applicationPackageId));

        public Task<bool?> SaveApplicationPackagePortalTabs(Guid applicationPackageId, List<Guid> portalTabsCodes)
            => caller.Post<bool?>(Api + "SavePortalTabs", portalTabsCodes, Param("APPLICATION_PACKAGE_IDENTITY", applicationPackageId));

        public Task<bool?> SaveApplicationPackageProperties(Guid applicationPackageId, List<SharedCustomProperty> properties)
            => caller.Post<bool?>(Api + "SaveProperties", properties, Param("APPLICATION_PACKAGE_IDENTITY", applicationPackageId));

        public Task<bool?> SaveApplicationPackageRoleGroups(Guid applicationPackageId, List<SharedRoleTree> roleGroups)
            => caller.Post<bool?>(Api + "SaveRoleGroups", roleGroups, Param("APPLICATION_PACKAGE_IDENTITY", applicationPackageId));

        public Task<bool?> SaveApplicationPackageUserDetails(SharedApplicationPackageUserDetails details) => caller.Post<bool?>(Api + "SaveUserDetails", details);

        public Task<bool?> SetApplicationPackageLockStatus(Guid applicationPackageId, SharedApplicationPackageLockDetails details)
            => Reloading(caller.Post<bool?>(Api + "SetLockStatus", details, Param("APPLICATION_PACKAGE_IDENTITY", applicationPackageId)));

        /// <summary>Writes the exported package of the folder to <paramref name="packageStream"/>.</summary>
        public async Task<bool?> ExportPackage(Guid applicationPackageFolderId, Action<Stream> packageStream)
            => await caller.GetData(Api + "Export", stream =>
            {
                packageStream(stream);
                return Task.CompletedTask;
            }, Param("KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY", applicationPackageFolderId)).ConfigureAwait(false);

        /// <summary>Sends the package <paramref name="packageWriter"/> writes; <paramref name="createNewPackage"/> imports it as a new package.</summary>
        public Task<bool?> ImportPackage(Func<Stream, ValueTask> packageWriter, bool createNewPackage)
            => Reloading(caller.PostData<bool?>(Api + "Import", async s => await packageWriter(s).ConfigureAwait(false), Param("CREATE_NEW_PACKAGE", createNewPackage)));

        /// <summary>
        /// Awaits the change first. Only a true result reloads, silently, first the folders and
        /// then the basic configurations; their outcomes are not checked, and the original result
        /// is returned unchanged.
        /// </summary>
        private async Task<bool?> Reloading(Task<bool?> change)
        {
            var result = await change.ConfigureAwait(false);
            if (result == true)
            {
                await ReloadApplicationPackageFolders(true).ConfigureAwait(false);
                await ReloadApplicationPackageConfigurations(true).ConfigureAwait(false);
            }

            return result;
        }
    }
}
