/*
 * A folder node that keeps its children in a dictionary keyed by Guid, apart from the base Node's
 * Nodes collection. GetChildNodes returns the dictionary itself, so callers add and remove
 * children directly. IsLeaf is true exactly while the dictionary is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class ServerFolderTreeNode : FolderContentTreeNode
    {
        private readonly IDictionary<Guid, IdentifiableTreeNode> _childNodes = new Dictionary<Guid, IdentifiableTreeNode>();

        public ServerFolderTreeNode(Guid folderIdentifier, Guid identifier, String name) : base(folderIdentifier, identifier, name)
        {
        }

        public IDictionary<Guid, IdentifiableTreeNode> GetChildNodes() => _childNodes;

        public IEnumerable<IdentifiableTreeNode> ChildNodes => _childNodes.Values;

        public override Boolean IsLeaf => !_childNodes.Any();
    }
}
