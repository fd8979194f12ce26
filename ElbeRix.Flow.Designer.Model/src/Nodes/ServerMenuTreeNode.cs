/*
 * A leaf node for a menu object in a folder that caches the non-blank translations of its title as
 * a set. The constructor and Update both go through SetMenuNames, so passing a new title rebuilds
 * the set.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class ServerMenuTreeNode : FolderContentTreeNode
    {
        public ServerMenuTreeNode(Guid folderIdentifier, Guid identifier, String name, SharedMultilanguageString menuObjectTitle) : base(folderIdentifier, identifier, name)
        {
            SetMenuNames(menuObjectTitle);
        }

        public HashSet<String>? MenuNamesOrNull { get; private set; }

        public override Boolean IsLeaf => true;

        public void Update(SharedMultilanguageString menuObjectTitle)
        {
            SetMenuNames(menuObjectTitle);
        }

        private void SetMenuNames(SharedMultilanguageString? names)
        {
            // A null title leaves the property null rather than empty. Duplicates collapse, so the
            // translations "Orders", "Orders" and " " give {"Orders"}.
            MenuNamesOrNull = names != null ? names.Translations.Where(t => !String.IsNullOrWhiteSpace(t.Value)).Select(t => t.Value).ToHashSet() : null;
        }
    }
}
