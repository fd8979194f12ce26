using Mono.Data.Sqlite;
using NHibernate.Driver;

namespace ElbeRix.Flow.Storage.Services.Misc
{
    /// <summary>
    /// NHibernate driver over Mono's own SQLite provider (Mono.Data.Sqlite on the system's libsqlite3),
    /// set up as NHibernate's SQLite20Driver sets up System.Data.SQLite.
    /// </summary>
    public class MonoSqliteDriver : ReflectionBasedDriver
    {
        public MonoSqliteDriver()
            : base("Mono.Data.Sqlite", typeof(SqliteConnection).Assembly.FullName, typeof(SqliteConnection).FullName, typeof(SqliteCommand).FullName)
        {
        }

        public override bool UseNamedPrefixInSql => true;

        public override bool UseNamedPrefixInParameter => true;

        public override string NamedPrefix => "@";

        public override bool SupportsMultipleOpenReaders => false;
    }
}
