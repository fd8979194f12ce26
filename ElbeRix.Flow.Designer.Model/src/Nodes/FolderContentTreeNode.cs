/*
 * Base class for nodes that sit inside a server folder. It keeps the Guid of the containing folder
 * beside the node's own identifier. Only subclasses can construct it.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class FolderContentTreeNode : IdentifiableTreeNode
    {
        protected FolderContentTreeNode(Guid folderIdentifier, Guid identifier, String name) : base(identifier, name)
        {
            FolderIdentifier = folderIdentifier;

        }

        public Guid FolderIdentifier { get; }
    }
}
