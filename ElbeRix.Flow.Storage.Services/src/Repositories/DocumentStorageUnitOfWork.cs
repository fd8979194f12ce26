/*
 * Unit of work over the document database. The constructor opens one session from the
 * documentStorage factory and begins a read-committed transaction on it. Repositories for
 * documents, nodes and roles are created lazily and all share that session, so changes through any
 * of them fall within the same transaction.
 */
using System;
using System.Data;
using Autofac.Features.AttributeFilters;
using ElbeRix.Flow.Storage.Services.Base.Entities;
using ElbeRix.Flow.Storage.Services.Base.Repositories;
using ElbeRix.Flow.Storage.Services.Entities;
using NHibernate;

namespace ElbeRix.Flow.Storage.Services.Repositories
{
    public class DocumentStorageUnitOfWork : UnitOfWorkBase
    {
        private RepositoryBase<Document> documentRepository;

        private RepositoryBase<Node> nodeRepository;

        private RepositoryBase<Role> flowGroupDocManRepository;

        /// <summary>
        /// Both the KeyFilter attribute and the Bootstrapper parameter rule select the
        /// documentStorage factory. A null factory throws ArgumentNullException before any session
        /// is opened.
        /// </summary>
        public DocumentStorageUnitOfWork([KeyFilter("documentStorage")] ISessionFactory sessionFactory)
        {
            if (sessionFactory == null)
            {
                throw new ArgumentNullException("sessionFactory");
            }

            Session = sessionFactory.OpenSession();
            // Auto flush writes pending changes before queries that could see them, so reads
            // inside the transaction reflect earlier saves.
            Session.FlushMode = FlushMode.Auto;
            if (!Session.Transaction.IsActive)
            {
                Session.BeginTransaction(IsolationLevel.ReadCommitted);
            }
        }

        public RepositoryBase<Document> DocumentRepository
        {
            get
            {
                // Created on first access and cached, so every call returns the same repository
                // bound to this session.
                return documentRepository ?? (documentRepository = new RepositoryBase<Document>(Session));
            }
        }

        public RepositoryBase<Node> NodeRepository
        {
            get
            {
                return nodeRepository ?? (nodeRepository = new RepositoryBase<Node>(Session));
            }
        }


        public RepositoryBase<Role> RoleRepository
        {
            get
            {
                return flowGroupDocManRepository ?? (flowGroupDocManRepository = new RepositoryBase<Role>(Session));
            }
        }
    }
}
