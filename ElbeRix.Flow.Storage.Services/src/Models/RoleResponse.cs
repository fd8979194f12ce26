/*
 * Recursive role tree entry: id, title and selection flag, with child entries of the same type in
 * Nodes.
 */
using System.Collections.Generic;
namespace ElbeRix.Flow.Storage.Services.Models
{
    public class RoleResponse
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public bool IsSelected { get; set; }

        public IList<RoleResponse> Nodes { get; set; }
    }
}
