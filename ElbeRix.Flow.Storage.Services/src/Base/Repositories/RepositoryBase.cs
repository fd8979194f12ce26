using System.Collections.Generic;
using System.Linq;
using NHibernate;

namespace ElbeRix.Flow.Storage.Services.Base.Repositories
{
    /// <summary>
    /// Queries and changes entities of one type over the unit of work's session.
    /// </summary>
    public class RepositoryBase<T> where T : class
    {
        private readonly ISession session;

        public RepositoryBase(ISession session)
        {
            this.session = session;
        }

        public IQueryable<T> Get()
        {
            return session.Query<T>();
        }

        /// <summary>
        /// The entity with the id, or null.
        /// </summary>
        public T GetById(object id)
        {
            return session.Get<T>(id);
        }

        public void Add(T entity)
        {
            session.Save(entity);
        }

        public void Delete(T entity)
        {
            session.Delete(entity);
        }

        public void Delete(IEnumerable<T> entities)
        {
            foreach (var entity in entities)
            {
                session.Delete(entity);
            }
        }
    }
}
