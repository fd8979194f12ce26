using System;
using System.Data;

namespace ElbeRix.Flow.Connector.Database.IFS9
{
    /// <summary>
    /// Stand-in for the IFS 9 access through IFS's own ADO.NET provider (Ifs.Fnd.Data, FndAPConnection): that provider
    /// is not part of this build and no IFS server can be reached here, so a connection cannot be made.
    /// </summary>
    internal static class IFS9ADO
    {
        public static IDbConnection GetFndAPConnection(string connectorInstanceName, string userId, string password, string instance, string islUserName, string runAs, int? connectionTimeout)
        {
            throw new NotSupportedException($"Connector '{connectorInstanceName}': the IFS Applications 9 access provider (Ifs.Fnd.Data) is not available on this platform; IFS databases cannot be reached.");
        }
    }
}
