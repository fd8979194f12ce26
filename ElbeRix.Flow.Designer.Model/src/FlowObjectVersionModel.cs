/*
 * Supplies a flat list of version nodes to a tree view, adding a "load all versions" entry at the
 * end while the server reports more versions than are held locally. The list can be replaced with
 * UpdateVersionNodes or emptied with ClearNodes, and each raises StructureChanged so the view
 * reads it again through GetChildren. SetNodeAsShared moves the latest-shared mark within the
 * current nodes in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aga.Controls.Tree;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Designer.Model.Nodes;

namespace ElbeRix.Flow.Designer.Model
{
    public class FlowObjectVersionModel : ITreeModel
    {
        /// <summary>
        /// Root-level items of the tree; GetChildren also locks on this list.
        /// </summary>
        private IList<Node> versionNodes;
        private Guid objectIdentifier;
        private bool loadedAllVersions;

        private readonly IAdminSession adminSession;

        public FlowObjectVersionModel(IList<Node> versionNodes, IAdminSession adminSession)
        {
            this.versionNodes = versionNodes;
            this.adminSession = adminSession;
        }

        public IEnumerable GetChildren(TreePath treePath)
        {
            lock (versionNodes)
            {
                // Only the root has children, so any deeper path gets an empty list.
                if (!treePath.IsEmpty())
                {
                    //no subnodes
                    return new List<Node>();
                }
                if (!loadedAllVersions
                    && HasMoreVersions())
                {
                    // Returns a new list with a LoadMoreNode placed after the version nodes.
                    return versionNodes.Union(new[] {new LoadMoreNode()}).ToList();
                }
                return versionNodes.ToList();
            }
        }

        public bool IsLeaf(TreePath treePath)
        {
            return false;
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;

        public void UpdateVersionNodes(IList<Node> nodes)
        {
            this.versionNodes = nodes;
            StructureChanged?.Invoke(this, new TreePathEventArgs());
        }

        private bool HasMoreVersions()
        {
            // Compares the server's total version count with how many versions it has loaded; for
            // example, 12 in total and 5 loaded means more exist.
            var serverObject = adminSession.WorkflowAdminSession.GetServerObjectOrNull(objectIdentifier);
            if (serverObject == null)
            {
                return false;
            }

            return serverObject.TotalVersionCount != serverObject.Versions.Count;
        }

        public void ClearNodes()
        {
            versionNodes.Clear();
            objectIdentifier = Guid.Empty;
            loadedAllVersions = false;
            StructureChanged?.Invoke(this, new TreePathEventArgs());
        }

        public void SetNodeAsShared(Guid versionIdentifier)
        {
            foreach (var node in versionNodes)
            {
                // Nodes of other types, such as LoadMoreNode, are skipped.
                var versionNode = node as FlowVersionNode;
                if (versionNode != null)
                {
                    // Every version node loses the latest-shared mark first, so only a node with
                    // the matching identifier carries it afterwards, while IsShared on previously
                    // shared versions stays true.
                    versionNode.IsLatestShared = false;
                }
                if (versionNode != null
                    && versionNode.VersionIdentifier == versionIdentifier)
                {
                    versionNode.IsShared = true;
                    versionNode.IsLatestShared = true;
                }
            }
        }
    }
}
