/*
 * Reads and creates folder nodes through the document storage unit of work. GetNodes returns one
 * level of the tree, limited to nodes that a role under the given role paths grants, and flags
 * whether each has visible children. GetTree flattens every node into id, title and parent id with
 * no role filter. CreateNode inserts a node and builds its backslash-separated HierarchyPath from
 * ids, so it flushes before reading the new id and commits afterwards.
 */
using AutoMapper;
using ElbeRix.Flow.Storage.Services.Entities;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Storage.Services.Services
{
    public class NodeService : INodeService
    {
        private readonly DocumentStorageUnitOfWork documentStorageUnitOfWork;

        public NodeService(DocumentStorageUnitOfWork documentStorageUnitOfWork)
        {
            if (documentStorageUnitOfWork == null)
                throw new ArgumentNullException("documentStorageUnitOfWork");

            this.documentStorageUnitOfWork = documentStorageUnitOfWork;
        }

        public IEnumerable<TreeNodeResponse> GetNodes(List<string> rolePaths, int? id = null)
        {
            // Node ids granted to any of the caller's role paths; Distinct collapses a node
            // granted by several roles into one entry.
            var validNodes = documentStorageUnitOfWork.RoleRepository.Get()
                .Where(x => rolePaths.Contains(x.RolePath)).Select(x => x.NodeId).Distinct().ToList();

            var nodes = new List<Node>();

            // With an id, the direct children of that node that are in validNodes; without one,
            // the granted nodes whose parent NodeId is null, which are the roots.
            if (id != null)
            {
                // get nodes by parent id                
                nodes = documentStorageUnitOfWork.NodeRepository.GetById(id.Value).Nodes.Where(x => validNodes.Contains(x.Id)).ToList();
            }
            else
            {
                // get root nodes
                var rootNodes = documentStorageUnitOfWork.NodeRepository.Get()
                    .Where(x => x.NodeId == null && validNodes.Contains(x.Id)).ToList();

                if (rootNodes.Count > 0)
                {
                    nodes.AddRange(rootNodes);
                }
            }

            var nodeViewModels = nodes.Select(Mapper.Map<TreeNodeResponse>).ToList();

            if (nodeViewModels.Count > 0)
            {
                // The view models keep the order of nodes, so index i pairs each response with its
                // entity. HasChildren counts only granted children: a node with children 5 and 6
                // where only 6 is granted gets true, and one whose children are all ungranted gets
                // false.
                for (int i = 0; i < nodeViewModels.Count; i++)
                {
                    nodeViewModels[i].HasChildren = nodes[i].Nodes.Count(x => validNodes.Contains(x.Id)) > 0;
                }
            }
            
            return nodeViewModels;
        }

        /// <summary>
        /// As an iterator, the ToList query runs once, on first enumeration, not when GetTree is
        /// called.
        /// </summary>
        public IEnumerable<NodeResponse> GetTree()
        {
            var nodes = documentStorageUnitOfWork.NodeRepository.Get().ToList();

            foreach (var node in nodes)
            {
                yield return new NodeResponse
                {
                    Id = node.Id,
                    Title = node.Title,
                    ParentId = node.NodeId
                };
            }
        }

        /// <summary>
        /// Returns the new node's id; the node's NodeId holds its parent id, or stays null for a
        /// root.
        /// </summary>
        public int CreateNode(int? parentId, string title)
        {
            var node = new Node { Title = title };

            if (parentId != null)
            {
                var parentNode = documentStorageUnitOfWork.NodeRepository.GetById(parentId.Value);

                parentNode.Nodes.Add(node);

                // Flush before reading node.Id so the store has assigned the id the path is built
                // from.
                documentStorageUnitOfWork.Flush();

                // Example: a parent path of "3" and a new id of 7 give "3\7"; the path and NodeId
                // are saved by the Commit below.
                node.HierarchyPath = parentNode.HierarchyPath + "\\" + node.Id;

                node.NodeId = parentId.Value;
            }
            else
            {
                documentStorageUnitOfWork.NodeRepository.Add(node);

                documentStorageUnitOfWork.Flush();

                // A root's path is just its own id, such as "7".
                node.HierarchyPath = node.Id.ToString();
            }

            documentStorageUnitOfWork.Commit();

            return node.Id;
        }
    }
}
