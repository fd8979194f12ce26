namespace ElbeRix.Flow.Storage.Services.Base.Entities
{
    /// <summary>
    /// A stored row with its id; NHibernate sets the id on save.
    /// </summary>
    public abstract class Entity<TId>
    {
        public virtual TId Id { get; protected set; }
    }
}
