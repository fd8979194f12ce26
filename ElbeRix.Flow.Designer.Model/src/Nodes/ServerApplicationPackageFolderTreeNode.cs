/*
 * A server folder node that also records an application package Guid and a Locked flag. Both can
 * be changed later. It keeps the Guid-keyed child dictionary and the leaf rule of
 * ServerFolderTreeNode.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class ServerApplicationPackageFolderTreeNode : ServerFolderTreeNode
    {
        public ServerApplicationPackageFolderTreeNode(Guid folderIdentifier, Guid identifier, String name, Guid applicationPackageId, Boolean locked) : base(folderIdentifier, identifier, name)
        {
            ApplicationPackageIdentifier = applicationPackageId;
            Locked = locked;
        }

        public Guid ApplicationPackageIdentifier { get; set; }
        public Boolean Locked { get; set; }
    }
}
