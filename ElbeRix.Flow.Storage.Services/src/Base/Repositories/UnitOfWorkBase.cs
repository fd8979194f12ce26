using System;
using NHibernate;

namespace ElbeRix.Flow.Storage.Services.Base.Repositories
{
    /// <summary>
    /// Owns the session the derived unit opens with its transaction; it is disposed at the end of
    /// the request.
    /// </summary>
    public abstract class UnitOfWorkBase : IDisposable
    {
        protected ISession Session { get; set; }

        public void Flush()
        {
            Session.Flush();
        }

        /// <summary>
        /// Commits the open transaction and begins the next one with the same isolation.
        /// </summary>
        public void Commit()
        {
            Session.GetCurrentTransaction().Commit();
            Session.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// Closing the session rolls back its uncommitted transaction.
        /// </summary>
        public void Dispose()
        {
            Session.Dispose();
        }
    }
}
