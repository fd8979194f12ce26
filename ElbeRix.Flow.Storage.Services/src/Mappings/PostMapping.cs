/*
 * FluentNHibernate mapping for Post that sets column lengths and nullability and maps the
 * one-to-many Comments and Documents collections.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Flow.Storage.Services.Entities;

namespace ElbeRix.Flow.Storage.Services.Mappings
{
    public class PostMapping : ClassMap<Post>
    {
        public PostMapping()
        {
            Id(x => x.Id).Unique();

            Map(x => x.Link).Length(256);

            Map(x => x.Title).Length(10000).Not.Nullable();
            Map(x => x.CreatedAt);
            Map(x => x.BodyTitle).Length(10000).Nullable();
            Map(x => x.Description).Length(10000).Nullable();
            Map(x => x.ExpirationDate).Nullable();

            // AllDeleteOrphan cascades saves and deletes to the child rows and also deletes any
            // child removed from the collection. Children point back by PostId or ParentId.
            HasMany(x => x.Comments).Cascade.AllDeleteOrphan().KeyColumn("PostId");
            HasMany(x => x.Documents).Cascade.AllDeleteOrphan().KeyColumn("ParentId");
        }
    }
}
