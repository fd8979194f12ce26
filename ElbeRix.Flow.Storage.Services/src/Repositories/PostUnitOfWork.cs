/*
 * Unit of work over the post database, built like the document one: a session from the postStorage
 * factory, auto flush, a read-committed transaction begun at construction, and lazily cached post
 * and comment repositories sharing that session.
 */
using System;
using System.Data;
using Autofac.Features.AttributeFilters;
using ElbeRix.Flow.Storage.Services.Base.Repositories;
using ElbeRix.Flow.Storage.Services.Entities;
using NHibernate;

namespace ElbeRix.Flow.Storage.Services.Repositories
{
    public class PostUnitOfWork : UnitOfWorkBase
    {
        private RepositoryBase<Post> postRepository;

        private RepositoryBase<Comment> commentRepository;

        public PostUnitOfWork([KeyFilter("postStorage")]  ISessionFactory sessionFactory)
        {
            // A null factory fails fast with ArgumentNullException.
            if (sessionFactory == null) 
            {
                throw new ArgumentNullException("sessionFactory"); 
            }

            Session = sessionFactory.OpenSession();
            Session.FlushMode = FlushMode.Auto;
            if (!Session.Transaction.IsActive)
            {
                Session.BeginTransaction(IsolationLevel.ReadCommitted);
            }
        }

        public RepositoryBase<Post> PostRepository
        {
            get
            {
                // Built on first use and reused for the lifetime of this unit of work.
                return postRepository ?? (postRepository = new RepositoryBase<Post>(Session));
            }
        }

        public RepositoryBase<Comment> CommentRepository
        {
            get
            {
                return commentRepository ?? (commentRepository = new RepositoryBase<Comment>(Session));
            }
        }
    }
}
