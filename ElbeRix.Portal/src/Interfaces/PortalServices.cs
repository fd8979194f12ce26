using System.Collections.Generic;

namespace ElbeRix.Portal.Interfaces
{
    /// <summary>Runs SQL on the portal database, in the current unit of work.</summary>
    public interface IExecuteRawSqlService
    {
        /// <param name="ignoreErrors">True: a failing statement is logged and skipped instead of thrown.</param>
        void Execute(string sql, bool ignoreErrors = false);
    }

    /// <summary>Runs SQL written for SQL Server; on a portal database of another kind the statement is skipped.</summary>
    public interface IExecuteRawSqlServerService : IExecuteRawSqlService
    {
    }

    /// <summary>Portlet properties ([PortletProperty] rows) and the configurations of portlets of one type.</summary>
    public interface IPortletPropertyService
    {
        /// <summary>Portlet id to configuration JSON, for every portlet of <paramref name="portletType"/>.</summary>
        List<KeyValuePair<int, string>> GetPortletsConfigurations(string portletType);

        /// <summary>Property id and value; a default pair (0, null) when the portlet has no such property.</summary>
        KeyValuePair<int, string> GetValueByPortletIdAndPropertyName(int portletId, string propertyName);

        void Set(int propertyId, string value);

        void Modify(int propertyId, string propertyKey, string value);
    }

    /// <summary>The configuration JSON of one portlet.</summary>
    public interface IPortletConfigurationService
    {
        string Get(int portletId);

        void Set(int portletId, string configuration);
    }
}
