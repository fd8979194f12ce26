/*
 * Maps Portlet and PortletProperty rows onto plain classes and reads them through a unit of work
 * that opens its connection lazily. PortletRepository asks PortalUnitOfWork for each command; the
 * first request calls the factory, opens the connection, begins a transaction and caches both in a
 * PortalSession, and every command made after that joins the same transaction. Commit commits and
 * disposes the connection, while Dispose rolls back whatever is still open. Both clear the
 * session, so a later command starts a new connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.DAL.Entities
{
    /// <summary>A [Portlet] row with its [PortletProperty] rows.</summary>
    public class Portlet
    {
        public int Id { get; set; }

        public string PortletType { get; set; }

        public string InternalName { get; set; }

        public string Title { get; set; }

        public string Configuration { get; set; }

        /// <summary>
        /// Starts empty so GetById can add rows without a null check; Read leaves it empty.
        /// </summary>
        public List<PortletProperty> Properties { get; set; } = new List<PortletProperty>();
    }

    public class PortletProperty
    {
        public int Id { get; set; }

        public int PortletId { get; set; }

        public string PropertyKey { get; set; }

        public string PropertyValue { get; set; }
    }
}

namespace ElbeRix.Portal.DAL.Repositories
{
    /// <summary>
    /// One connection and one transaction on the portal database, opened at the first <see cref="GetSession"/>;
    /// <see cref="Commit"/> keeps the work, disposing without it rolls the work back.
    /// </summary>
    public class PortalUnitOfWork : IDisposable
    {
        private readonly Func<DbConnection> connectionFactory;
        private PortalSession session;

        public PortalUnitOfWork(Func<DbConnection> connectionFactory)
        {
            this.connectionFactory = connectionFactory ?? throw new ArgumentNullException(nameof(connectionFactory));
            // The repository only keeps a reference here; no connection is opened until it creates
            // its first command.
            PortletRepository = new PortletRepository(this);
        }

        public PortletRepository PortletRepository { get; }

        public PortalSession GetSession()
        {
            // The session is null before the first call and again after Commit or Dispose, so each
            // of those points leads to a fresh connection.
            if (session == null)
            {
                var connection = connectionFactory();
                // BeginTransaction needs an open connection, so Open must come first.
                connection.Open();
                session = new PortalSession(connection, new PortalTransaction(connection.BeginTransaction()));
            }

            return session;
        }

        /// <summary>A command in the unit of work's transaction; values go in as parameters @p0, @p1, ...</summary>
        public DbCommand CreateCommand(string sql, params object[] values)
        {
            var command = GetSession().Connection.CreateCommand();
            command.CommandText = sql;
            // The session field is set by the GetSession call above. Providers such as SqlClient
            // refuse to run a command on a connection with a pending transaction unless the
            // command's Transaction is set.
            session.Transaction.Enlist(command);
            for (var i = 0; i < values.Length; i++)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                // A null value becomes DBNull.Value so it goes to the database as SQL NULL. For
                // example, CreateCommand("... WHERE Id = @p0", 5) adds a single parameter @p0 with
                // value 5.
                parameter.Value = values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }

            return command;
        }

        public void Commit()
        {
            if (session != null)
            {
                // Commits before the connection is disposed, because disposing with the
                // transaction still pending would lose the work.
                session.Transaction.Commit();
                session.Connection.Dispose();
                session = null;
            }
        }

        public void Dispose()
        {
            if (session != null)
            {
                // Runs only while a session exists, so Dispose after Commit does nothing.
                session.Transaction.Rollback();
                session.Connection.Dispose();
                session = null;
            }
        }
    }

    public class PortalSession
    {
        public PortalSession(DbConnection connection, PortalTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        public DbConnection Connection { get; }

        public PortalTransaction Transaction { get; }
    }

    public class PortalTransaction
    {
        private readonly DbTransaction transaction;

        public PortalTransaction(DbTransaction transaction)
        {
            this.transaction = transaction;
        }

        /// <summary>Runs <paramref name="command"/> in this transaction.</summary>
        public void Enlist(IDbCommand command)
        {
            command.Transaction = transaction;
        }

        public void Commit() => transaction.Commit();

        public void Rollback() => transaction.Rollback();
    }

    public class PortletRepository
    {
        private const string Columns = "SELECT Id, PortletType, InternalName, Title, Configuration FROM Portlet";
        private readonly PortalUnitOfWork unitOfWork;

        public PortletRepository(PortalUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork;
        }

        /// <summary>Every portlet, without its properties.</summary>
        public IQueryable<Portlet> Get()
        {
            // Every row is read into a list here. AsQueryable wraps that list, so later filters
            // run in memory and not in SQL.
            return Read(unitOfWork.CreateCommand(Columns)).AsQueryable();
        }

        /// <summary>The portlet with its properties, or null.</summary>
        public Portlet GetById(int id)
        {
            var portlet = Read(unitOfWork.CreateCommand(Columns + " WHERE Id = @p0", id)).FirstOrDefault();
            if (portlet != null)
            {
                // Runs only when the portlet exists, on the same connection and transaction as the
                // first query.
                using (var command = unitOfWork.CreateCommand("SELECT Id, PortletId, PropertyKey, PropertyValue FROM PortletProperty WHERE PortletId = @p0", id))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        portlet.Properties.Add(new PortletProperty { Id = Convert.ToInt32(reader[0]), PortletId = Convert.ToInt32(reader[1]), PropertyKey = Text(reader[2]), PropertyValue = Text(reader[3]) });
                    }
                }
            }

            return portlet;
        }

        private static List<Portlet> Read(DbCommand command)
        {
            var portlets = new List<Portlet>();
            // Read disposes the command it receives, so each caller must pass a newly created
            // command.
            using (command)
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The reader indexes 0 to 4 follow the column order in the Columns constant,
                    // so a change to one must be matched in the other.
                    portlets.Add(new Portlet { Id = Convert.ToInt32(reader[0]), PortletType = Text(reader[1]), InternalName = Text(reader[2]), Title = Text(reader[3]), Configuration = Text(reader[4]) });
                }
            }

            return portlets;
        }

        /// <summary>
        /// DBNull becomes null, and any other value becomes its ToString.
        /// </summary>
        private static string Text(object value) => value == DBNull.Value ? null : value.ToString();
    }
}
