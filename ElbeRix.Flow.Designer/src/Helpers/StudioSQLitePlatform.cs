/*
 * Opens studio SQLite databases through Mono.Data.Sqlite at the path resolved from an IDiskPath.
 * The connection is opened synchronously and returned wrapped together with that disk path.
 */
using SQLiteConnection = Mono.Data.Sqlite.SqliteConnection;
using ElbeRix.Flow.Client.NetSQLite.Standard;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Storage;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Helpers;

public class StudioSQLitePlatform : ISQLitePlatform
{
    public async ValueTask<ISQLiteConnection> Connect(IDiskPath diskPath)
    {
        var path = await diskPath.GetPath();
        var connection = new SQLiteConnection($"Data Source={path}; Version=3;");
        connection.Open();
        return new NetSQLiteConnection(connection, diskPath, null);
    }
}
