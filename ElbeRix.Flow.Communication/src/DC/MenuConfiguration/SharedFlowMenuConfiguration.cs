/*
 * Holds one menu: its display flags, roles, root entries and categories of entries, and the
 * operations that look up, remove and rewrite those entries. Lookups and rewrites of entries go
 * through one private enumeration that walks the root entries and then each category's entries,
 * treating null lists as empty. Removal and inbox updates change the entries in place, and an
 * import rewrites the folder and the menu's identifiers through one mapping dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.MenuConfiguration
{
    public class SharedFlowMenuConfiguration
    {
        public Guid ApplicationPackageId { get; set; }
        public bool DontShowInClient { get; set; }
        public bool DontShowInPortal { get; set; }
        public Guid FolderIdentifier { get; set; }
        public Guid Identifier { get; set; }
        public string Name { get; set; }
        public int Priority { get; set; }
        public List<string> RoleNames { get; set; } = new List<string>();
        public SharedMultilanguageString Title { get; set; }
        public List<SharedFlowMenuCategory> Categories { get; set; } = new List<SharedFlowMenuCategory>();
        public List<SharedDesignerMenuItem> RootItems { get; set; } = new List<SharedDesignerMenuItem>();

        /// <summary>
        /// Root entries come first, then each category's entries in category order, so a root entry
        /// wins over a category entry with the same identifier.
        /// </summary>
        private IEnumerable<SharedDesignerMenuItem> AllItems() =>
            (RootItems ?? Enumerable.Empty<SharedDesignerMenuItem>()).Concat((Categories ?? Enumerable.Empty<SharedFlowMenuCategory>()).SelectMany(c => c.Items ?? Enumerable.Empty<SharedDesignerMenuItem>()));

        public SharedFlowMenuCategory FindCategory(Guid identifier) => Categories?.FirstOrDefault(c => c.Identifier == identifier);

        /// <summary>
        /// Compares the computed ItemIdentifier, so an entry without its own identifier is found
        /// through its workflow item's or inbox's identifier.
        /// </summary>
        public SharedDesignerMenuItem FindMenuItemOrNull(Guid itemIdentifier) => AllItems().FirstOrDefault(i => i.ItemIdentifier == itemIdentifier);

        /// <summary>
        /// Entries without a workflow item yield null, which the predicate skips.
        /// </summary>
        public SharedFlowMenuWorkflowItem FindWorkflowItemOrNull(Guid itemIdentifier) =>
            AllItems().Select(i => i.WorkflowItemOrNull).FirstOrDefault(w => w != null && w.ItemIdentifier == itemIdentifier);

        /// <summary>Removes the item from the root or from its category; returns it, or null when it was not there.</summary>
        public SharedDesignerMenuItem RemoveMenuItemOrNull(SharedDesignerMenuItem item)
        {
            if (item == null) return null;
            if (RootItems != null && RootItems.Remove(item)) return item;
            // Stops at the first category whose list held the item; List.Remove drops only the
            // first occurrence, so a duplicate elsewhere stays.
            return Categories?.FirstOrDefault(c => c.Items != null && c.Items.Remove(item)) != null ? item : null;
        }
        /// <summary>The category holding the item, or null when the item sits among the root items.</summary>
        public SharedFlowMenuCategory FindCategory(SharedDesignerMenuItem item) => Categories?.FirstOrDefault(c => c.Items != null && c.Items.Contains(item));
        /// <summary>Sets the workflows (sieves), texts, icon and colour of the inbox item with the given identifier.</summary>
        public void UpdateInbox(Guid inboxIdentifier, List<SharedInboxWorkflowSieve> sieves, SharedMultilanguageString title, SharedMultilanguageString description,
            string iconString, int colorIndex)
        {
            // Only the first inbox with this identifier is changed; an unknown identifier leaves
            // the menu as it was.
            var inbox = AllItems().Select(i => i.InboxConfigurationOrNull).FirstOrDefault(c => c != null && c.Identifier == inboxIdentifier);
            if (inbox == null) return;
            inbox.Sieves = sieves;
            inbox.Title = title;
            inbox.Description = description;
            inbox.IconString = iconString;
            inbox.ColorIndex = colorIndex;
        }
        /// <summary>Moves the imported menu into its new folder and points its identifiers (menu, items, started objects) at their new ones.</summary>
        public void UpdateMenuConfigurationsWithNewIds(Guid newFolderIdentifier, IDictionary<Guid, Guid> newIdentifiers)
        {
            // Identifiers missing from the dictionary, or every identifier when it is null, keep
            // their value; with {A→B}, A becomes B and C stays C.
            Guid Map(Guid id) => newIdentifiers != null && newIdentifiers.TryGetValue(id, out var mapped) ? mapped : id;
            FolderIdentifier = newFolderIdentifier;
            Identifier = Map(Identifier);
            foreach (var category in Categories ?? new List<SharedFlowMenuCategory>())
            {
                category.Identifier = Map(category.Identifier);
            }
            foreach (var item in AllItems())
            {
                // Assigning the computed value stores it in the entry's own field, so an entry
                // that borrowed its workflow item's identifier now holds the mapped one itself.
                item.ItemIdentifier = Map(item.ItemIdentifier);
                if (item.WorkflowItemOrNull != null)
                {
                    item.WorkflowItemOrNull.ItemIdentifier = Map(item.WorkflowItemOrNull.ItemIdentifier);
                    item.WorkflowItemOrNull.ServerObjectIdentifier = Map(item.WorkflowItemOrNull.ServerObjectIdentifier);
                }
                // An inbox's sieves point at workflows, so their identities follow the same
                // mapping.
                foreach (var sieve in item.InboxConfigurationOrNull?.Sieves ?? new List<SharedInboxWorkflowSieve>())
                {
                    sieve.WorkflowIdentity = Map(sieve.WorkflowIdentity);
                }
            }
        }
    }
}
