/*
 * Implements the portal's raw SQL and portlet storage services on PortalUnitOfWork. Each method
 * builds a command with CreateCommand and positional @p0, @p1 parameters, runs it and disposes it
 * within the call. ExecuteRawSqlServerService adds a connection type check on top of the plain SQL
 * runner. The property and configuration services read and write the Portlet and PortletProperty
 * tables by SQL, while PortletService goes through the portlet repository.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.Services
{
    /// <summary>Reads an entity of the portal's tree (tabs, portlets) by id.</summary>
    public interface IHierarchicalEntityService<T>
    {
        T Get(int id);
    }

    public class ExecuteRawSqlService : IExecuteRawSqlService
    {
        protected readonly PortalUnitOfWork UnitOfWork;

        public ExecuteRawSqlService(PortalUnitOfWork unitOfWork)
        {
            UnitOfWork = unitOfWork ?? throw new ArgumentNullException(nameof(unitOfWork));
        }

        /// <summary>
        /// Without ignoreErrors, any exception from the statement propagates. With it, the
        /// exception filter lets the catch take the exception, and the command is disposed in both
        /// cases.
        /// </summary>
        public virtual void Execute(string sql, bool ignoreErrors = false)
        {
            using (var command = UnitOfWork.CreateCommand(sql))
            {
                try
                {
                    command.ExecuteNonQuery();
                }
                catch (Exception e) when (ignoreErrors)
                {
                    // The caller is not told of the failure; only this trace of the message and
                    // the SQL records it.
                    Trace.TraceWarning("Portal SQL failed and was skipped: {0}\n{1}", e.Message, sql);
                }
            }
        }
    }

    public class ExecuteRawSqlServerService : ExecuteRawSqlService, IExecuteRawSqlServerService
    {
        public ExecuteRawSqlServerService(PortalUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void Execute(string sql, bool ignoreErrors = false)
        {
            var connection = UnitOfWork.GetSession().Connection;
            // The type name is compared, not the type itself. Every connection with another class
            // name makes the call a traced no-op, even when ignoreErrors is false.
            if (connection.GetType().Name != "SqlConnection")
            {
                Trace.TraceInformation("SQL Server statement skipped on a {0} portal database:\n{1}", connection.GetType().Name, sql);
                return;
            }

            base.Execute(sql, ignoreErrors);
        }
    }

    public class PortletPropertyService : IPortletPropertyService
    {
        private readonly PortalUnitOfWork unitOfWork;

        public PortletPropertyService(PortalUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork ?? throw new ArgumentNullException(nameof(unitOfWork));
        }

        /// <summary>
        /// A NULL Configuration becomes a null value in the pair. When no portlet has the type, the
        /// list is empty.
        /// </summary>
        public List<KeyValuePair<int, string>> GetPortletsConfigurations(string portletType)
        {
            var result = new List<KeyValuePair<int, string>>();
            using (var command = unitOfWork.CreateCommand("SELECT Id, Configuration FROM Portlet WHERE PortletType = @p0", portletType))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(new KeyValuePair<int, string>(Convert.ToInt32(reader[0]), reader[1] == DBNull.Value ? null : reader[1].ToString()));
                }
            }

            return result;
        }

        public KeyValuePair<int, string> GetValueByPortletIdAndPropertyName(int portletId, string propertyName)
        {
            using (var command = unitOfWork.CreateCommand("SELECT Id, PropertyValue FROM PortletProperty WHERE PortletId = @p0 AND PropertyKey = @p1", portletId, propertyName))
            using (var reader = command.ExecuteReader())
            {
                // Only the first matching row is read. With no match the default pair (0, null)
                // comes back, so a caller seeing id 0 has no property to Set or Modify.
                return reader.Read() ? new KeyValuePair<int, string>(Convert.ToInt32(reader[0]), reader[1] == DBNull.Value ? null : reader[1].ToString()) : default;
            }
        }

        /// <summary>
        /// Updates by property id only; an id with no row changes nothing and raises no error.
        /// </summary>
        public void Set(int propertyId, string value)
        {
            using (var command = unitOfWork.CreateCommand("UPDATE PortletProperty SET PropertyValue = @p0 WHERE Id = @p1", value, propertyId))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Renames the property and replaces its value in one statement.
        /// </summary>
        public void Modify(int propertyId, string propertyKey, string value)
        {
            using (var command = unitOfWork.CreateCommand("UPDATE PortletProperty SET PropertyKey = @p0, PropertyValue = @p1 WHERE Id = @p2", propertyKey, value, propertyId))
            {
                command.ExecuteNonQuery();
            }
        }
    }

    public class PortletConfigurationService : IPortletConfigurationService
    {
        private readonly PortalUnitOfWork unitOfWork;

        public PortletConfigurationService(PortalUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork ?? throw new ArgumentNullException(nameof(unitOfWork));
        }

        public string Get(int portletId)
        {
            using (var command = unitOfWork.CreateCommand("SELECT Configuration FROM Portlet WHERE Id = @p0", portletId))
            {
                var value = command.ExecuteScalar();
                // ExecuteScalar gives null when no portlet has the id and DBNull when the column
                // is NULL. Both come back as null, so the caller cannot tell them apart.
                return value == null || value == DBNull.Value ? null : value.ToString();
            }
        }

        public void Set(int portletId, string configuration)
        {
            using (var command = unitOfWork.CreateCommand("UPDATE Portlet SET Configuration = @p0 WHERE Id = @p1", configuration, portletId))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}

namespace ElbeRix.Portal.Services.Portlet
{
    /// <summary>Portlets by id, with their configuration.</summary>
    public class PortletService : IHierarchicalEntityService<PortletDto>
    {
        private readonly PortalUnitOfWork unitOfWork;

        public PortletService(PortalUnitOfWork unitOfWork)
        {
            this.unitOfWork = unitOfWork ?? throw new ArgumentNullException(nameof(unitOfWork));
        }

        /// <summary>The portlet, or null when there is none with <paramref name="id"/>.</summary>
        public PortletDto Get(int id)
        {
            // Only Id and Configuration are copied from the repository entity.
            var portlet = unitOfWork.PortletRepository.GetById(id);
            return portlet == null ? null : new PortletDto { Id = portlet.Id, Configuration = portlet.Configuration };
        }
    }
}
