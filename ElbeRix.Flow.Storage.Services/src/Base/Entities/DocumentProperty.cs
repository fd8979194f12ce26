namespace ElbeRix.Flow.Storage.Services.Base.Entities
{
    /// <summary>
    /// One key/value property of a document.
    /// </summary>
    public class DocumentProperty : Entity<int>
    {
        public virtual string PropertyKey { get; set; }

        public virtual string PropertyValue { get; set; }
    }
}
