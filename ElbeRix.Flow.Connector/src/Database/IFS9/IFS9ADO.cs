using System.Data;
using Ifs.Fnd.Data;

namespace ElbeRix.Flow.Connector.Database.IFS9
{
    /// <summary>
    /// IFS 9 access through IFS's own ADO.NET provider (Ifs.Fnd.Data): a connection to the server (instance) as the
    /// user, acting as runAs when one is given. The ISL user name and the connection timeout are not settings of this
    /// provider.
    /// </summary>
    internal static class IFS9ADO
    {
        public static IDbConnection GetFndAPConnection(string connectorInstanceName, string userId, string password, string instance, string islUserName, string runAs, int? connectionTimeout)
        {
            return new FndAPConnection(DatabaseConnectionStringBuilder.CreateConnectionString(DatabaseType.IFS, userId, password ?? string.Empty, instance, false, connectionTimeout))
            {
                RunAs = string.IsNullOrWhiteSpace(runAs) ? null : runAs
            };
        }
    }
}
