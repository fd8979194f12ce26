using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Server.DataSource
{
    /// <summary>
    /// What differs between the SQL engines the store runs on: how a connection is made, the
    /// schema statements and the upsert statement.
    /// </summary>
    public abstract class SqlDialect
    {
        public abstract DbConnection CreateConnection();

        /// <summary>Statements that create the schema of version 1 when it is missing.</summary>
        public abstract IEnumerable<string> CreateSchema();

        /// <summary>Insert or replace one row of Documents from @Kind, @Id, @Owner, @Updated, @Json.</summary>
        public abstract string Upsert { get; }
    }

    /// <summary>
    /// The rows of the data source: one table of JSON documents keyed by kind and id, with an owner
    /// key for lookups by parent (a login, a session, a server object ...), the time of the last
    /// write and an archive flag. Every value goes in as a parameter.
    /// </summary>
    public class DocumentStore
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        private readonly SqlDialect _dialect;
        private readonly object _writeLock = new object();

        public DocumentStore(SqlDialect dialect)
        {
            _dialect = dialect;
        }

        public static string Serialize(object? value) => JsonConvert.SerializeObject(value, JsonSettings);

        public static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json, JsonSettings)!;

        /// <summary>A deep copy, so callers never share an instance with each other.</summary>
        public static T Copy<T>(T value) => value == null ? value : Deserialize<T>(Serialize(value));

        private static string Stamp(DateTime time) => time.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

        private DbCommand Command(DbConnection connection, string sql, object?[] args)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (var i = 0; i < args.Length; i += 2)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = (string)args[i]!;
                parameter.Value = args[i + 1] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        /// <summary>Runs a statement; args are name, value pairs ("@Kind", kind, ...).</summary>
        public int Execute(string sql, params object?[] args)
        {
            lock (_writeLock)
            {
                using (var connection = _dialect.CreateConnection())
                {
                    connection.Open();
                    using (var command = Command(connection, sql, args))
                        return command.ExecuteNonQuery();
                }
            }
        }

        public object? Scalar(string sql, params object?[] args)
        {
            using (var connection = _dialect.CreateConnection())
            {
                connection.Open();
                using (var command = Command(connection, sql, args))
                {
                    var value = command.ExecuteScalar();
                    return value == DBNull.Value ? null : value;
                }
            }
        }

        private List<string> Strings(string sql, params object?[] args)
        {
            var result = new List<string>();
            using (var connection = _dialect.CreateConnection())
            {
                connection.Open();
                using (var command = Command(connection, sql, args))
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        result.Add(reader.GetString(0));
            }
            return result;
        }

        public void CreateSchema()
        {
            foreach (var statement in _dialect.CreateSchema())
                Execute(statement);
        }

        public T? Get<T>(string kind, string id) where T : class
        {
            var json = Strings("SELECT Json FROM Documents WHERE Kind = @Kind AND Id = @Id", "@Kind", kind, "@Id", id).FirstOrDefault();
            return json == null ? null : Deserialize<T>(json);
        }

        public bool Contains(string kind, string id)
            => Scalar("SELECT COUNT(*) FROM Documents WHERE Kind = @Kind AND Id = @Id", "@Kind", kind, "@Id", id) is object count && Convert.ToInt32(count) > 0;

        public List<T> All<T>(string kind, bool withArchive = true)
            => Strings("SELECT Json FROM Documents WHERE Kind = @Kind AND (Archived = 0 OR @WithArchive = 1) ORDER BY Updated",
                "@Kind", kind, "@WithArchive", withArchive ? 1 : 0).Select(Deserialize<T>).ToList();

        public List<T> ByOwner<T>(string kind, string owner, bool withArchive = true)
            => Strings("SELECT Json FROM Documents WHERE Kind = @Kind AND Owner = @Owner AND (Archived = 0 OR @WithArchive = 1) ORDER BY Updated",
                "@Kind", kind, "@Owner", owner, "@WithArchive", withArchive ? 1 : 0).Select(Deserialize<T>).ToList();

        public string? OwnerOf(string kind, string id)
            => Scalar("SELECT Owner FROM Documents WHERE Kind = @Kind AND Id = @Id", "@Kind", kind, "@Id", id) as string;

        public bool IsArchived(string kind, string id)
            => Scalar("SELECT Archived FROM Documents WHERE Kind = @Kind AND Id = @Id", "@Kind", kind, "@Id", id) is object flag && Convert.ToInt32(flag) == 1;

        /// <summary>Inserts or replaces the document; a replaced document leaves the archive.</summary>
        public void Put<T>(string kind, string id, T value, string? owner = null)
            => Execute(_dialect.Upsert, "@Kind", kind, "@Id", id, "@Owner", owner, "@Updated", Stamp(DateTime.UtcNow), "@Json", Serialize(value));

        public bool Delete(string kind, string id)
            => Execute("DELETE FROM Documents WHERE Kind = @Kind AND Id = @Id", "@Kind", kind, "@Id", id) > 0;

        public int DeleteByOwner(string kind, string owner)
            => Execute("DELETE FROM Documents WHERE Kind = @Kind AND Owner = @Owner", "@Kind", kind, "@Owner", owner);

        public int DeleteKind(string kind) => Execute("DELETE FROM Documents WHERE Kind = @Kind", "@Kind", kind);

        /// <summary>Deletes the documents of this kind last written before the given time.</summary>
        public int DeleteOlderThan(string kind, DateTime before)
            => Execute("DELETE FROM Documents WHERE Kind = @Kind AND Updated < @Before", "@Kind", kind, "@Before", Stamp(before));

        /// <summary>Marks the given documents archived.</summary>
        public void SetArchived(string kind, IEnumerable<string> ids)
        {
            foreach (var id in ids)
                Execute("UPDATE Documents SET Archived = 1 WHERE Kind = @Kind AND Id = @Id", "@Kind", kind, "@Id", id);
        }

        public int CountSince(string kind, DateTime inclusiveStart, DateTime exclusiveEnd)
            => Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Documents WHERE Kind = @Kind AND Owner >= @From AND Owner < @To",
                "@Kind", kind, "@From", Stamp(inclusiveStart), "@To", Stamp(exclusiveEnd)) ?? 0);

        public static string TimeKey(DateTime time) => Stamp(time);

        public void DeleteAll() => Execute("DELETE FROM Documents");
    }
}
