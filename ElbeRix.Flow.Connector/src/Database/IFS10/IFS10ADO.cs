using System.Data;
using Ifs.Fnd.Data;

namespace ElbeRix.Flow.Connector.Database.IFS10
{
    /// <summary>
    /// IFS 10 access through IFS's own ADO.NET provider (Ifs.Fnd.Data): a connection to the server (instance) as the
    /// user, acting as runAs when one is given, or signed on with the OpenID access token. The ISL user name and the
    /// connection timeout are not settings of this provider.
    /// </summary>
    internal static class IFS10ADO
    {
        public static IDbConnection GetFndAPConnection(string connectorInstanceName, string userId, string password, string instance, string islUserName, string runAs, string accessToken, int? connectionTimeout)
        {
            return new FndAPConnection(DatabaseConnectionStringBuilder.CreateConnectionString(DatabaseType.IFS10, userId, password ?? string.Empty, instance, false, connectionTimeout))
            {
                RunAs = string.IsNullOrWhiteSpace(runAs) ? null : runAs,
                AccessToken = accessToken
            };
        }
    }
}
