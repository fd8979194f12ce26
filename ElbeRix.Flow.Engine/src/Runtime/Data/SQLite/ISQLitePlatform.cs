using System;
using System.Data;
using System.Threading.Tasks;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform
{
    /// <summary>Opens SQLite databases on the host (server or Studio) for tables kept on disk.</summary>
    public interface ISQLitePlatform
    {
        /// <summary>An open connection to the database file at <paramref name="diskPath"/>.</summary>
        ValueTask<ISQLiteConnection> Connect(IDiskPath diskPath);
    }

    /// <summary>An open connection to a SQLite database file.</summary>
    public interface ISQLiteConnection : IDisposable
    {
        IDbConnection Connection { get; }

        IDiskPath Path { get; }
    }
}
