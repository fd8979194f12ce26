/*
 * Presents one menu configuration as a tree of categories and the items that start workflows or
 * open inbox configurations. At the root, uncategorized items come first and then the categories.
 * Each category's children are the items carrying its identifier. UpdateItems fetches the
 * configuration and role trees from the admin session, builds fresh nodes, diffs them by position
 * against the cached lists, and raises StructureChanged for every difference. The remove and move
 * methods change the configuration through the session and, when that succeeds, call UpdateItems
 * so the cached lists and the view follow.
 */
using Aga.Controls.Tree;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Designer.Model.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Model {
    public class MenuContentModel : ITreeModel {

        private readonly IAdminSession session;
        /// <summary>
        /// Categories in menu order, as built by the last UpdateItems. The nodes are replaced in
        /// place by position, not rebuilt as a new list.
        /// </summary>
        private List<MenuCategoryNode> categories = new List<MenuCategoryNode>();
        /// <summary>
        /// Holds both root items (CategoryIdentifier is Guid.Empty) and categorized items in one
        /// flat list. GetChildren and IsLeaf group them by CategoryIdentifier each time they are
        /// asked.
        /// </summary>
        private List<CategorizedIdentifiableTreeNode> categoryItems = new List<CategorizedIdentifiableTreeNode>();
        /// <summary>
        /// Remembers the language of the last UpdateItems call, so refreshes after remove or move
        /// operations, which pass no language, keep showing the same titles.
        /// </summary>
        private string lastUsedPrimaryLanguage;

        public MenuContentModel(IAdminSession session) {
            this.session = session;
        }

        public System.Collections.IEnumerable GetChildren(TreePath treePath) {
            if (treePath.IsEmpty()) {
                // Union places the root items before the categories and also drops any duplicates
                // by default equality.
                return categoryItems.Where(x => x.CategoryIdentifier == Guid.Empty).Cast<IdentifiableTreeNode>().Union(
                    categories.Cast<IdentifiableTreeNode>());
            }
            var node = treePath.LastNode;
            if (node is MenuCategoryNode categoryNode) {
                return categoryItems.Where(x => x.CategoryIdentifier == categoryNode.Identifier);
            }
            // Item nodes never have children.
            return new List<Node>();
        }

        public bool IsLeaf(TreePath treePath) {
            if (treePath.IsEmpty()) return false;
            var node = treePath.LastNode;
            if (node is MenuCategoryNode categoryNode) {
                // A category is a leaf only while no cached item points to it, so an empty
                // category shows no expander.
                return categoryItems.All(x => x.CategoryIdentifier != categoryNode.Identifier);
            }
            return true;
        }

        /// <summary>
        /// Of these four events, this class only ever raises StructureChanged.
        /// </summary>
        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;

        /// <summary>
        /// Returns false without touching the cache when there is no session, the menu identifier
        /// is empty, or the configuration cannot be fetched. Otherwise it diffs categories and
        /// items and returns true.
        /// </summary>
        public async Task<bool> UpdateItems(Guid selectedMenuIdentifier, string primaryLanguage = null) {
            if (session == null) return false;
            if (selectedMenuIdentifier == Guid.Empty) return false;
            // The first call with no language falls back to "en". Any explicit language replaces
            // the remembered one for later calls.
            if (lastUsedPrimaryLanguage == null) lastUsedPrimaryLanguage = "en";
            if (primaryLanguage == null) primaryLanguage = lastUsedPrimaryLanguage;
            else lastUsedPrimaryLanguage = primaryLanguage;
            var itemsToUpdate = new List<Tuple<Node, TreeViewAction>>();
            var roleTrees = await session.WorkflowAdminSession.GetRoleTrees();
            var menuConfig = await session.MenuConfigurationSession.GetMenuConfiguration(selectedMenuIdentifier);
            if (menuConfig == null) return false;
            var menus = menuConfig.Categories.Select(x => new MenuCategoryNode(x, x.Title.LanguageOrFirstOrEmptyValue(primaryLanguage)));
            itemsToUpdate.AddRange(
                UpdateListIfNeeded(menus, categories, CompareCategories).Select(t => new Tuple<Node, TreeViewAction>(t.Item1, t.Item2)));
            var newItems = session.MenuConfigurationSession.GetAllItems(selectedMenuIdentifier).ToList();
            // Items with a workflow item become workflow nodes, each with its warning. All other
            // items are built as inbox configuration nodes.
            var newMenuItems = newItems.Select(x => x.WorkflowItemOrNull != null ? CreateMenuWorkflowItemNode(x, menuConfig, roleTrees, primaryLanguage)
                        : CreateInboxConfigNode(x, menuConfig));
            // Items are diffed after categories on purpose: FullParentPath looks up an item's
            // parent in the already updated categories list.
            itemsToUpdate.AddRange(UpdateListIfNeeded(newMenuItems, categoryItems, CompareStartItems)
                .Select(t => new Tuple<Node, TreeViewAction>(t.Item1, t.Item2)));
            foreach (var update in itemsToUpdate) {
                var path = FullParentPath(update.Item1).Where(x => x != null).ToArray();
                // For an Update, the last path element is dropped. A changed item in category K
                // yields path [K], which becomes empty, so the whole root is refreshed. An
                // inserted or removed item keeps [K], so only K is refreshed.
                if (update.Item2 == TreeViewAction.Update && path.Any()) path = path.Length > 1 ? path.Take(path.Length - 1).ToArray() : Array.Empty<Node>();
                // One StructureChanged is raised per change, with no batching.
                StructureChanged?.Invoke(this, new TreePathEventArgs(new TreePath(path.ToArray<object>())));
            }
            return true;
        }

        /// <summary>
        /// Yields the parent chain of a node, which holds at most one element. Categories and root
        /// items get an empty path. A categorized item gets its category, or null when that
        /// category is not cached, and the caller filters that null out.
        /// </summary>
        private IEnumerable<Node> FullParentPath(Node node) {
            if (node is MenuCategoryNode categoryNode) {
                return Array.Empty<Node>();
            } else if (node is CategorizedIdentifiableTreeNode inboxConfigNode
              && inboxConfigNode.CategoryIdentifier == Guid.Empty) {
                return Array.Empty<Node>();
            } else if (node is CategorizedIdentifiableTreeNode startNode) {
                return new[] { categories.FirstOrDefault(x => x.Identifier == startNode.CategoryIdentifier) };
            }
            return Array.Empty<Node>();
        }

        /// <summary>
        /// A missing warning gives an empty message and a hard (non-soft) flag.
        /// </summary>
        private CategorizedIdentifiableTreeNode CreateMenuWorkflowItemNode(SharedDesignerMenuItem x, SharedFlowMenuConfiguration menuConfig, List<SharedRoleTree> roleTrees, string primaryLanguage) {
            var menuWarningNode = GetWarningText(x.WorkflowItemOrNull, menuConfig, roleTrees);
            return new MenuWorkflowItemNode(x.WorkflowItemOrNull,
                    session.MenuConfigurationSession.GetCategoryIdentifier(menuConfig, x.WorkflowItemOrNull),
                    session.WorkflowAdminSession.GetWorkflowDefaultTitle(x.WorkflowItemOrNull.ServerObjectIdentifier, primaryLanguage),
                    session.WorkflowAdminSession.GetWorkflowImageString(x.WorkflowItemOrNull.ServerObjectIdentifier),
                    menuWarningNode?.Message ?? string.Empty,
                    menuWarningNode?.SoftWarning ?? false);
        }

        /// <summary>
        /// The title uses the language from UserSettings, not the primaryLanguage passed to
        /// UpdateItems.
        /// </summary>
        private CategorizedIdentifiableTreeNode CreateInboxConfigNode(SharedDesignerMenuItem x, SharedFlowMenuConfiguration menuConfig) {
            return new MenuInboxConfigItemNode(x.InboxConfigurationOrNull,
                    session.MenuConfigurationSession.GetCategoryIdentifier(menuConfig, x.InboxConfigurationOrNull),
                    x.InboxConfigurationOrNull.Title.LanguageOrFirstOrEmptyValue(UserSettings.Instance.PrimaryLanguageCode));
        }

        public class MenuNodeWarning {
            public bool SoftWarning { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Expects the identifier to name a workflow item in the given configuration. Otherwise the
        /// lookup returns null before its properties are read.
        /// </summary>
        public MenuNodeWarning GetWarningTextOrNull(Guid menuWorkflowItemIdentifier, SharedFlowMenuConfiguration menuConfiguration, List<SharedRoleTree> roleTrees) {
            var menuWorkflowItem = GetMenuWorkflowItem(menuConfiguration, menuWorkflowItemIdentifier);
            return GetWarningText(menuWorkflowItem.RolesWhichCanStartWorkflow, menuWorkflowItem.HasSwimlanes, menuConfiguration,
                roleTrees);
        }

        /// <summary>
        /// Searches root items first, then every category's items. Returns null when nothing
        /// matches or the match is not a workflow item.
        /// </summary>
        private SharedFlowMenuWorkflowItem GetMenuWorkflowItem(SharedFlowMenuConfiguration menuConfiguration, Guid menuWorkflowItemIdentifier) {
            var rootItem = menuConfiguration.RootItems.FirstOrDefault(x => x.ItemIdentifier == menuWorkflowItemIdentifier);
            if (rootItem != null) return rootItem.WorkflowItemOrNull;
            var categoryItem = menuConfiguration.Categories.SelectMany(c => c.Items).FirstOrDefault(x => x.ItemIdentifier == menuWorkflowItemIdentifier);
            return categoryItem?.WorkflowItemOrNull;
        }

        private MenuNodeWarning GetWarningText(SharedFlowMenuWorkflowItem menuWorkflowItem,
                SharedFlowMenuConfiguration menuConfiguration,
                List<SharedRoleTree> roleTrees) {
            return GetWarningText(menuWorkflowItem.RolesWhichCanStartWorkflow, menuWorkflowItem.HasSwimlanes, menuConfiguration,
                roleTrees);
        }

        /// <summary>
        /// The rules are checked in order. A null role list or configuration gives a hard "no
        /// published version" warning. A workflow without swimlanes gives no warning. Start roles
        /// that no menu role reaches give a soft warning. An empty start-role list gives a hard
        /// warning.
        /// </summary>
        private MenuNodeWarning GetWarningText(List<string> rolesWhichCanStartWorkflow, bool hasSwimlanes,
                SharedFlowMenuConfiguration menuConfiguration,
                List<SharedRoleTree> roleTrees) {
            if (rolesWhichCanStartWorkflow == null || menuConfiguration == null) {
                return new MenuNodeWarning { Message = "Workflow has no published version" };
            }
            if (!hasSwimlanes) return null;
            if (rolesWhichCanStartWorkflow.Any()) {
                foreach (var roleName in menuConfiguration.RoleNames) {
                    // For a menu role R, a soft warning is returned when every role tree reports
                    // IncludesNodeInSubTree(startRole, R) as false for every start role. For
                    // example, with start roles ["A"] and menu roles ["R1", "R2"], a warning comes
                    // as soon as either R1 or R2 fails this check in all trees.
                    if (roleTrees.All(t => rolesWhichCanStartWorkflow.All(y => !t.IncludesNodeInSubTree(y, roleName)))) {
                        return new MenuNodeWarning { SoftWarning = true, Message = "All users with access to this menu cannot start this workflow." };
                    }
                }
            }
            // Reached with a non-empty list only when no menu role triggered the soft warning, and
            // then null is returned.
            if (!rolesWhichCanStartWorkflow.Any()) {
                return new MenuNodeWarning { Message = "Workflow has no start roles." };
            }
            return null;
        }

        /// <summary>
        /// Nodes count as unchanged only when identifier, text and category identifier all match. A
        /// node moved to another category therefore shows up as an Update.
        /// </summary>
        private bool CompareStartItems(CategorizedIdentifiableTreeNode s1, CategorizedIdentifiableTreeNode s2) {
            if (s1 == null || s2 == null) return false;
            if (s1.Identifier != s2.Identifier || s1.Text != s2.Text) return false;
            return s1.CategoryIdentifier == s2.CategoryIdentifier && s1.Identifier == s2.Identifier;
        }

        /// <summary>
        /// After identifier and text match, it also compares the stored titles, looked up by
        /// identifier. A category that cannot be found in the session's configurations always
        /// counts as changed.
        /// </summary>
        private bool CompareCategories(MenuCategoryNode category1, MenuCategoryNode category2) {
            if (category1 == null || category2 == null) return false;
            if (category1.Identifier != category2.Identifier || category1.Text != category2.Text) return false;
            return CompareMultilanguageStrings(GetMenuCategory(category1.Identifier)?.Title, GetMenuCategory(category2.Identifier)?.Title);
        }

        /// <summary>
        /// Searches every menu configuration held by the session and returns the first category
        /// with this identifier, or null.
        /// </summary>
        public SharedFlowMenuCategory GetMenuCategory(Guid categoryIdentifier) {
            return session.MenuConfigurationSession.MenuConfigurations.SelectMany(m => m.Categories)
                .FirstOrDefault(c => c.Identifier == categoryIdentifier);
        }

        /// <summary>
        /// Root items are searched before category items. Returns null when no inbox configuration
        /// has this identifier.
        /// </summary>
        public SharedInboxConfiguration GetInboxConfig(SharedFlowMenuConfiguration menuConfig, Guid inboxConfiguration) {
            var rootItem = menuConfig.RootItems.FirstOrDefault(i => i.InboxConfigurationOrNull != null 
                    && i.InboxConfigurationOrNull.Identifier == inboxConfiguration);
            if (rootItem != null) return rootItem.InboxConfigurationOrNull;
            var categoryItem = menuConfig.Categories.SelectMany(c => c.Items).FirstOrDefault(i => i.InboxConfigurationOrNull != null
                    && i.InboxConfigurationOrNull.Identifier == inboxConfiguration);
            return categoryItem?.InboxConfigurationOrNull;
        }

        /// <summary>
        /// Compares the translations as sets: same count, and each entry of m1 has an exact
        /// language and value match in m2. {en:"A", de:"B"} equals {de:"B", en:"A"}. A null string
        /// or null list on either side never counts as equal.
        /// </summary>
        private static bool CompareMultilanguageStrings(SharedMultilanguageString m1, SharedMultilanguageString m2) {
            if (m1 == null || m2 == null) return false;
            if (m1.Translations == null || m2.Translations == null) return false;
            if (m1.Translations.Count != m2.Translations.Count) return false;
            return m1.Translations.All(t1 => m2.Translations.Any(t2 => t1.LanguageCode == t2.LanguageCode && t1.Value == t2.Value));
        }

        /// <summary>
        /// Makes oldItems equal to newItems by position and reports each step. For old [A, B, C]
        /// and new [A, D], index 0 is kept, B is replaced by D (Update), and C is removed (Remove).
        /// Extra new entries are appended as Insert.
        /// </summary>
        private static IEnumerable<Tuple<T, TreeViewAction>> UpdateListIfNeeded<T>(IEnumerable<T> newItems, List<T> oldItems,
                Func<T, T, bool> compareFunc) {
            var result = new List<Tuple<T, TreeViewAction>>();
            int i = 0;
            foreach (var newItem in newItems) {
                if (oldItems.Count > i && !compareFunc(oldItems[i], newItem)) {
                    oldItems[i] = newItem;
                    result.Add(new Tuple<T, TreeViewAction>(newItem, TreeViewAction.Update));
                }
                else if (oldItems.Count <= i) {
                    oldItems.Add(newItem);
                    result.Add(new Tuple<T, TreeViewAction>(newItem, TreeViewAction.Insert));
                }
                i++;
            }
            // Extra old entries are removed from the end, one at a time.
            while (oldItems.Count > i) {
                var newNode = oldItems.ElementAt(oldItems.Count - 1);
                result.Add(new Tuple<T, TreeViewAction>(newNode, TreeViewAction.Remove));
                oldItems.Remove(newNode);
            }
            return result;
        }

        /// <summary>
        /// Removes the category from the session's configuration and saves it. The cache is
        /// refreshed only if the save succeeds, using the remembered language.
        /// </summary>
        public async Task<bool> RemoveCategory(Guid identifier, Guid menuIdentifier) {
            var menuConfig = session.MenuConfigurationSession.GetMenuConfigurationOrNull(menuIdentifier);
            menuConfig.Categories.RemoveAll(c => c.Identifier == identifier);
            var success = await session.MenuConfigurationSession.SaveConfiguration(menuConfig);
            if (success) await UpdateItems(menuIdentifier);
            return success;
        }

        public async Task<bool> RemoveWorkflowItem(Guid identifier, Guid menuIdentifier) {
            var menuConfig = session.MenuConfigurationSession.GetMenuConfigurationOrNull(menuIdentifier);
            var menuItem = session.MenuConfigurationSession.GetAllItems(menuIdentifier).FirstOrDefault(i => i.ItemIdentifier == identifier);
            if (menuItem == null) return false;
            // An item not found among the root items is expected to sit in some category. First
            // throws if no category holds it.
            if (menuConfig.RootItems.Contains(menuItem)) {
                menuConfig.RootItems.Remove(menuItem);
            } else {
                menuConfig.Categories.First(c => c.Items.Contains(menuItem)).Items.Remove(menuItem);
            }
            var success = await session.MenuConfigurationSession.SaveConfiguration(menuConfig);
            if (success) await UpdateItems(menuIdentifier);
            return success;
        }

        /// <summary>
        /// Both checks compare references against the cached ends, so they expect at least one
        /// category.
        /// </summary>
        public bool CategoryCanMoveDown(MenuCategoryNode category) {
            return categories.Last() != category;
        }

        public bool CategoryCanMoveUp(MenuCategoryNode category) {
            return categories.First() != category;
        }

        public bool WorkflowItemCanMoveUp(CategorizedIdentifiableTreeNode node) {
            var category = categories.FirstOrDefault(x => x.Identifier == node.CategoryIdentifier);
            // Only a root item that is first among the root items cannot move up. The first item
            // of a category can still move up into the previous category.
            return categoryItems.Where(x => x.CategoryIdentifier == node.CategoryIdentifier).First() != node || category != null;
        }

        public bool WorkflowItemCanMoveDown(CategorizedIdentifiableTreeNode node) {
            var category = categories.FirstOrDefault(x => x.Identifier == node.CategoryIdentifier);
            // The last item of a group can move down unless its category is the last one. A last
            // root item can move down only if some category exists to receive it.
            if (categoryItems.Where(x => x.CategoryIdentifier == node.CategoryIdentifier).Last() == node) {
                if (category != null && category == categories.Last()) return false;
                if (category == null) return categories.Any();
            }
            return true;
        }

        /// <summary>
        /// The offset goes to the session unchanged, and the cache is refreshed only on success.
        /// </summary>
        public async Task MoveCategory(Guid categoryIdentifier, Guid menuIdentifier, int offset) {
            var success = await session.MenuConfigurationSession.OffsetCategory(menuIdentifier, categoryIdentifier, offset);
            if (success) await UpdateItems(menuIdentifier);
        }

        public async Task MoveWorkflowItemUp(CategorizedIdentifiableTreeNode node, Guid menuIdentifier) {
            bool success;
            // The first item of its group moves into the previous category. Any other item shifts
            // one place up within its group.
            if (categoryItems.Where(x => x.CategoryIdentifier == node.CategoryIdentifier).First() == node) {
                success = await MoveItemToPreviousCategory(node, menuIdentifier);
            }
            else {
                success = await session.MenuConfigurationSession.OffsetStartItem(menuIdentifier, node.Identifier, -1);
            }
            if (success) await UpdateItems(menuIdentifier);
        }

        private Task<bool> MoveItemToPreviousCategory(CategorizedIdentifiableTreeNode node, Guid menuIdentifier) {
            var menuConfig = session.MenuConfigurationSession.GetMenuConfigurationOrNull(menuIdentifier);
            return session.MenuConfigurationSession.MoveItemToPreviousCategory(node.Identifier, menuConfig);
        }

        public async Task MoveWorkflowItemDown(CategorizedIdentifiableTreeNode node, Guid menuIdentifier) {
            bool success;
            // The last item of its group moves to the top of the next category. Any other item
            // shifts one place down within its group.
            if (categoryItems.Where(x => x.CategoryIdentifier == node.CategoryIdentifier).Last() == node) {
                success = await MoveToTopOfNextCategory(node, menuIdentifier);
            }
            else {
                success = await session.MenuConfigurationSession.OffsetStartItem(menuIdentifier, node.Identifier, 1);
            }
            if (success) await UpdateItems(menuIdentifier);
        }

        private Task<bool> MoveToTopOfNextCategory(CategorizedIdentifiableTreeNode node, Guid menuIdentifier) {
            var menuConfig = session.MenuConfigurationSession.GetMenuConfigurationOrNull(menuIdentifier);
            return session.MenuConfigurationSession.MoveToTopOfNextCategory(node.Identifier, menuConfig);
        }
    }
}
