/*
 * Maps Node rows in the document database, where child nodes, documents and roles hang off a node.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Flow.Storage.Services.Entities;

namespace ElbeRix.Flow.Storage.Services.Mappings
{
    public class NodeMapping : ClassMap<Node>
    {
        public NodeMapping()
        {
            Id(x => x.Id).Unique();
            Map(x => x.Title).Length(256);
            Map(x => x.HierarchyPath);
            Map(x => x.NodeId);

            // A node owns these collections: saving or deleting it cascades, and items dropped
            // from a collection are deleted. Child nodes and roles join on NodeId, documents on
            // ParentId.
            HasMany(x => x.Nodes).Cascade.AllDeleteOrphan().KeyColumn("NodeId");
            HasMany(x => x.Documents).Cascade.AllDeleteOrphan().KeyColumn("ParentId");
            HasMany(x => x.Roles).Cascade.AllDeleteOrphan().KeyColumn("NodeId");
        }
    }
}
