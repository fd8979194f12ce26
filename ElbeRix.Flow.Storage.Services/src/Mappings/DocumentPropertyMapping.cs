/*
 * Maps DocumentProperty as a key/value row with a unique Id: keys up to 256 characters and values
 * up to 10000, both required.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Flow.Storage.Services.Base.Entities;

namespace ElbeRix.Flow.Storage.Services.Mappings
{
    public class DocumentPropertyMapping : ClassMap<DocumentProperty>
    {
        public DocumentPropertyMapping()
        {
            Id(x => x.Id).Unique();
            Map(x => x.PropertyKey).Length(256).Not.Nullable();
            Map(x => x.PropertyValue).Length(10000).Not.Nullable();
        }
    }
}
