/*
 * Maps the Role entity with a unique Id and the NodeId and RolePath columns; NodeMapping's Roles
 * collection joins on NodeId.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Flow.Storage.Services.Entities;

namespace ElbeRix.Flow.Storage.Services.Mappings
{
    public class FlowGroupDocManMapping : ClassMap<Role>
    {
        public FlowGroupDocManMapping()
        {
            Id(x => x.Id).Unique();
            Map(x => x.NodeId);
            Map(x => x.RolePath);
        }
    }
}
