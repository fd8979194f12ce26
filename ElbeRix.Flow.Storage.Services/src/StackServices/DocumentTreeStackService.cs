/*
 * Serves the node tree over NServiceKit: Post lists nodes visible to the request's role paths for
 * a given node id, Get returns the full tree, and Put creates a node; all work is done by the node
 * service.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Storage.Services.Base.Entities;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Requests;
using ElbeRix.Flow.Storage.Services.Services;
using NServiceKit.ServiceInterface;
using System;
using ElbeRix.Flow.Storage.Services.Misc;

namespace ElbeRix.Flow.Storage.Services.StackServices
{
    public class DocumentTreeStackService : Service
    {
        private readonly INodeService nodeService;

        public DocumentTreeStackService(INodeService nodeService)
        {
            if (nodeService == null)
            {
                throw new ArgumentNullException("nodeService");
            }
            
            this.nodeService = nodeService;
        }

        public IEnumerable<TreeNodeResponse> Post(TreeNodeRequest treeNodeRequest)
        {
            return this.nodeService.GetNodes(treeNodeRequest.RolePaths, treeNodeRequest.Id);
        }

        public IEnumerable<NodeResponse> Get(NodesRequest nodesRequest)
        {
            // ToList makes the tree fully built before the method returns.
            var x = this.nodeService.GetTree().ToList();

            return x;
        }

        public int Put(NodePutRequest nodePutRequest)
        {
            // Returns the int that CreateNode gives for the new node under ParentId.
            return this.nodeService.CreateNode(nodePutRequest.ParentId, nodePutRequest.Title);   
        }
    }
}
