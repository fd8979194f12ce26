/*
 * A node for an application package inside a folder. It always reports itself a leaf, so it never
 * has a child level of its own.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class ServerApplicationPackageTreeNode : FolderContentTreeNode
    {
        public ServerApplicationPackageTreeNode(Guid folderIdentifier, Guid identifier, String name) : base(folderIdentifier, identifier,name)
        {
        }

        public override Boolean IsLeaf => true;
    }
}
