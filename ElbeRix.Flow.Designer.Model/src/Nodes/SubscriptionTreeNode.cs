/*
 * A folder node for a subscription that also records whether it is the latest version. Its leaf
 * test over ChildNodes gives the same answer as the base test: true when it holds no children.
 */
using System;
using System.Linq;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class SubscriptionTreeNode : ServerFolderTreeNode
    {
        public SubscriptionTreeNode(Guid folderIdentifier, Guid identifier, String name, Boolean isLatestVersion) : base(folderIdentifier, identifier, name)
        {
            IsLatestVersion = isLatestVersion;
        }

        public override Boolean IsLeaf => !ChildNodes.Any();

        public Boolean IsLatestVersion { get; private set; }
    }
}
