#region references

using System.Data;
using Mono.Data.Sqlite;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.NetSQLite.Standard;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Storage;

#endregion

namespace ElbeRix.Flow.Server.SharedServices.Util
{
    /// <summary>
    ///     Server implementation of the SQLite platform; opens SQLite databases at the given disk paths.
    /// </summary>
    /// <seealso cref="ISQLitePlatform" />
    public class ServerSQLitePlatform : ISQLitePlatform
    {
        public async ValueTask<ISQLiteConnection> Connect(IDiskPath diskPath)
        {
            var path = await diskPath.GetPath();
            // Opens the connection before it is wrapped, so callers always get an open connection;
            // an open failure throws here.
            IDbConnection connection = new SqliteConnection("Data Source=" + path + "; Version=3;");
            connection.Open();
            return new NetSQLiteConnection(connection, diskPath);
        }
    }
}
