/*
 * Maps the Comment entity for the post database: a unique Id, Text nullable up to 10000
 * characters, and required UserName and PostId.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Flow.Storage.Services.Entities;

namespace ElbeRix.Flow.Storage.Services.Mappings
{
    public class CommentMapping : ClassMap<Comment>
    {
        public CommentMapping()
        {
            Id(x => x.Id).Unique();
            Map(x => x.Text).Length(10000).Nullable();
            Map(x => x.UserName).Not.Nullable();
            Map(x => x.PostId).Not.Nullable();
        }
    }
}
