/*
 * Builds the sections of the server content tree's context menu from the selected nodes. Each
 * entry is a view model that pairs a text and an enabled flag with a delegate calling into the
 * picker control. GetToolStripMenuSectionsForNode first uses CheckNodeInLockedPackage to see
 * whether any selected node is, or lies in, a locked package. It then adds sections in a fixed
 * order: creation, object actions, single-object tools, package lock and refresh. The new
 * workflow, menu and folder entries, and the import, subscribe, rename, duplicate, publish, delete
 * and remap entries, are disabled when that check holds; nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Aga.Controls.Tree;
using ElbeRix.Flow.Designer.Controls;
using ElbeRix.Flow.Designer.Model.Nodes;
using ElbeRix.Flow.Designer.Presenter.Interfaces;

namespace ElbeRix.Flow.Designer.ViewModels
{
    /// <summary>An entry of the server content's context menu: a text and what it does (synchronously or awaited).</summary>
    public class ToolStripMenuItemViewModel : IToolStripMenuItem
    {
        /// <summary>
        /// Set by the synchronous constructor only; the other constructor leaves it null, so
        /// HasAction tells the menu which of the two delegates to run.
        /// </summary>
        private readonly Action action;
        /// <summary>
        /// Set by the awaited constructor only; when it is null, DelegatedAction returns an already
        /// completed task instead of throwing.
        /// </summary>
        private readonly Func<Task> delegatedAction;

        public ToolStripMenuItemViewModel(string text, Action action, bool enabled = true)
        {
            // The text doubles as the entry's name, so two entries with the same text in one menu
            // share a name.
            Name = Text = text;
            this.action = action;
            Enabled = enabled;
        }

        public ToolStripMenuItemViewModel(string text, Func<Task> delegatedAction, bool enabled = true)
        {
            Name = Text = text;
            this.delegatedAction = delegatedAction;
            Enabled = enabled;
        }

        public string Name { get; }
        public string Text { get; }
        public bool Enabled { get; }
        public bool HasAction => action != null;
        public void Action() => action?.Invoke();
        public bool HasDelegatedAction => delegatedAction != null;
        public Task DelegatedAction() => delegatedAction?.Invoke() ?? Task.CompletedTask;
        /// <summary>
        /// Starts empty rather than null, so callers can enumerate sub-items of any entry without a
        /// null check.
        /// </summary>
        public IEnumerable<IToolStripMenuItem> SubItems { get; set; } = Enumerable.Empty<IToolStripMenuItem>();
    }

    /// <summary>
    /// The context menu of the server content tree: creating things in a folder, working on the
    /// selected objects (open-ended actions of the picker control), and, for a package, its lock.
    /// Nothing in a locked package can be changed.
    /// </summary>
    public class ServerObjectViewModelFactory : IServerObjectViewModelFactory
    {
        public List<List<IToolStripMenuItem>> GetToolStripMenuSectionsForNode(List<Node> nodes, TreeNodeAdv selectedNode, IServerContentView serverContentView)
        {
            var sections = new List<List<IToolStripMenuItem>>();
            // Any other view gets an empty list, so not even the Refresh entry is offered.
            if (!(serverContentView is ServerContentPickerControl picker))
            {
                return sections;
            }

            // Null stands for both an empty selection and a selection of several nodes, so the
            // single-node sections below are skipped in either case.
            var node = nodes.Count == 1 ? nodes[0] : null;
            // Example: a workflow inside a locked package gets inLocked true from the upward walk,
            // so locked is true. With nothing selected, Any yields false and nothing is locked.
            var locked = nodes.Any(n => { CheckNodeInLockedPackage(n, out var isLocked, out _, out var inLocked, n is ServerApplicationPackageFolderTreeNode); return isLocked || inLocked; });

            // With several nodes selected, node is null here too, so the creation entries receive
            // null as their target, and "New application package" is enabled.
            if (node == null || node is ServerFolderTreeNode)
            {
                sections.Add(new List<IToolStripMenuItem>
                {
                    new ToolStripMenuItemViewModel("New workflow", () => picker.NewWorkflowOnClick(node), !locked),
                    new ToolStripMenuItemViewModel("New menu", () => picker.NewMenuOnClick(node), !locked),
                    new ToolStripMenuItemViewModel("New folder", () => picker.NewFolderOnClick(node), !locked),
                    new ToolStripMenuItemViewModel("New application package", () => picker.NewApplicationPackageFolderOnClick(node), node == null),
                    new ToolStripMenuItemViewModel("Import...", () => picker.ImportMenuItemOnClick(node), !locked),
                    new ToolStripMenuItemViewModel("Subscribe...", () => picker.SubscribeMenuItemOnClick(node), !locked)
                });
            }

            if (nodes.Any())
            {
                var objectSection = new List<IToolStripMenuItem>();
                if (node != null)
                {
                    // Passed as a method group with no node; the picker works out itself which
                    // node to rename.
                    objectSection.Add(new ToolStripMenuItemViewModel("Rename", picker.RenameNodeMenuItemOnClick, !locked));
                    objectSection.Add(new ToolStripMenuItemViewModel("Duplicate", () => picker.DuplicateNodeMenuItemOnClick(node), !locked));
                }

                // Export reads only, so it stays enabled even inside a locked package.
                objectSection.Add(new ToolStripMenuItemViewModel("Export...", () => picker.ExportMenuItemOnClick(nodes)));
                objectSection.Add(new ToolStripMenuItemViewModel("Publish", () => picker.PublishMenuItemOnClick(nodes), !locked));
                objectSection.Add(new ToolStripMenuItemViewModel("Delete", () => picker.DeleteMenuItemOnClick(nodes), !locked));
                sections.Add(objectSection);
            }

            // Scheduling and link generation stay enabled under a lock; only role remapping is
            // blocked.
            if (node is ServerObjectTreeNode objectNode)
            {
                sections.Add(new List<IToolStripMenuItem>
                {
                    new ToolStripMenuItemViewModel("Schedule...", () => picker.ShowScheduleConfiguration(objectNode)),
                    new ToolStripMenuItemViewModel("Generate link...", () => picker.ShowLinkGenerator(objectNode, false, false)),
                    new ToolStripMenuItemViewModel("Generate mobile link...", () => picker.ShowLinkGenerator(objectNode, true, false)),
                    new ToolStripMenuItemViewModel("Generate mobile deep link...", () => picker.ShowLinkGenerator(objectNode, true, true)),
                    new ToolStripMenuItemViewModel("Remap roles...", () => picker.RemapMenuItemOnClick(objectNode), !locked)
                });
            }

            if (node is ServerApplicationPackageFolderTreeNode package)
            {
                // The entry always offers the opposite of the current state and is never disabled,
                // since it is the only way out of a locked package.
                sections.Add(new List<IToolStripMenuItem>
                {
                    new ToolStripMenuItemViewModel(package.Locked ? "Unlock package..." : "Lock package...", () => picker.SetPackageLockStatus(package, !package.Locked))
                });
            }

            // Added last and unconditionally, so the menu always ends with Refresh.
            sections.Add(new List<IToolStripMenuItem> { new ToolStripMenuItemViewModel("Refresh", picker.RefreshMenuItemOnClick) });
            return sections;
        }

        /// <summary>
        /// <paramref name="isLocked"/>: the node is a locked package; <paramref name="isChildOfPackage"/>: the node
        /// lies in (or is) a package; <paramref name="isParentPackageLocked"/>: that package is locked.
        /// </summary>
        public void CheckNodeInLockedPackage(Node node, out bool isLocked, out bool isChildOfPackage, out bool isParentPackageLocked, bool isPackage)
        {
            // True only when the caller marks the node as a package and it is a locked package;
            // otherwise the lock is found through the walk below.
            isLocked = isPackage && node is ServerApplicationPackageFolderTreeNode self && self.Locked;
            var package = (ServerApplicationPackageFolderTreeNode)null;
            // Starts at the node itself, so a package reports itself. Example: workflow → folder →
            // package P stops at P, the nearest package above.
            for (var n = node; n != null && package == null; n = n.Parent)
            {
                package = n as ServerApplicationPackageFolderTreeNode;
            }

            isChildOfPackage = package != null;
            // A node outside every package leaves package null, and the comparison with true then
            // gives false.
            isParentPackageLocked = package?.Locked == true;
        }
    }
}
