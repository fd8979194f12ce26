/*
 * Contract for the section tree: role-filtered node lists, the full tree, and creating a node
 * under an optional parent.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Storage.Services.Models;

namespace ElbeRix.Flow.Storage.Services.Services
{
    public interface INodeService
    {
        IEnumerable<TreeNodeResponse> GetNodes(
            List<String> rolePaths,
            Int32? id = null);

        IEnumerable<NodeResponse> GetTree();
        Int32 CreateNode(Int32? parentId, String title);
    }
}
