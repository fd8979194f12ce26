/*
 * Reads and saves which nodes a role path may see, using the Role rows of the document storage
 * unit of work. GetRoles maps each root node into a RoleResponse tree and marks every node granted
 * to the role path as selected. SaveRole makes the role path's Role rows match a given list of
 * node ids by deleting the extra rows and adding the missing ones.
 */
using AutoMapper;
using ElbeRix.Flow.Storage.Services.Entities;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Repositories;
using ElbeRix.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Storage.Services.Services
{
    public class RoleService : IRoleService
    {
        private readonly DocumentStorageUnitOfWork documentStorageUnitOfWork;
        public RoleService(DocumentStorageUnitOfWork documentStorageUnitOfWork)
        {
            if (documentStorageUnitOfWork == null)
                throw new ArgumentNullException("documentStorageUnitOfWork");

            this.documentStorageUnitOfWork = documentStorageUnitOfWork;
        }

        public List<RoleResponse> GetRoles(string rolePath)
        {
            // Root nodes are those with a null parent NodeId.
            var nodes = documentStorageUnitOfWork.NodeRepository.Get().Where(x => x.NodeId == null).ToList();

            var retval = new List<RoleResponse>();

            if (nodes.Count > 0)
            {
                foreach (var node in nodes)
                {
                    var model = Mapper.Map<RoleResponse>(node);

                    // Node ids granted to this role path; the query does not depend on the root,
                    // so every loop pass gets the same list.
                    var nodeIds = documentStorageUnitOfWork.RoleRepository.Get()
                        .Where(x => x.RolePath == rolePath)
                        .Select(x => x.NodeId).ToList();
                    
                    SetTree(nodeIds, model);

                    retval.Add(model);
                }
            }

            return retval;
        }

        /// <summary>
        /// Example: stored nodes {1, 2} and a request of {2, 3} delete 1, keep 2 and add 3; an id
        /// listed twice that is not stored yet is added twice.
        /// </summary>
        public void SaveRole(string rolePath, List<int> nodeIds)
        {
            // delete nodes
            var toDelete = documentStorageUnitOfWork.RoleRepository.Get()
                .Where(x => x.RolePath == rolePath && !nodeIds.Contains(x.NodeId)).ToList();
            documentStorageUnitOfWork.RoleRepository.Delete(toDelete);

            // insert new nodes - we check if exists in db becouse user could send already good ids already

            var toCheck = documentStorageUnitOfWork.RoleRepository.Get()
                .Where(x => x.RolePath == rolePath && nodeIds.Contains(x.NodeId)).Select(x => x.NodeId).ToList();

            foreach (var id in nodeIds.Where(id => !toCheck.Contains(id)))
            {
                documentStorageUnitOfWork.RoleRepository.Add(new Role
                {
                    RolePath = rolePath,
                    NodeId = id
                });
            }

            documentStorageUnitOfWork.Commit();
        }

        /// <summary>
        /// Depth-first: marks a node selected when its Id is granted, then visits every child
        /// whether or not the parent was selected.
        /// </summary>
        private void SetTree(ICollection<int> nodeIds, RoleResponse node)
        {
            if (nodeIds.Contains(node.Id))
            {
                node.IsSelected = true;
            }

            if (node.Nodes == null || node.Nodes.Count == 0)
                return;

            foreach (var subNode in node.Nodes)
            {
                SetTree(nodeIds, subNode);
            }
        }
    }
}
