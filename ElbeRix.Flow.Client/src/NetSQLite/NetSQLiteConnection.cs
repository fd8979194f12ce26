using System;
using System.Data;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.NetSQLite.Standard
{
    /// <summary>
    /// An open ADO.NET SQLite connection (System.Data.SQLite or Mono.Data.Sqlite) to the database file at a disk path.
    /// </summary>
    public class NetSQLiteConnection : ISQLiteConnection
    {
        private readonly Action onDispose;

        /// <param name="onDispose">Runs after the connection is closed (e.g. to release the file); may be null.</param>
        public NetSQLiteConnection(IDbConnection connection, IDiskPath path, Action onDispose = null)
        {
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
            Path = path;
            this.onDispose = onDispose;
        }

        public IDbConnection Connection { get; }
        public IDiskPath Path { get; }

        public void Dispose()
        {
            Connection.Dispose();
            onDispose?.Invoke();
        }
    }
}
