// Stand-in for an IFS Applications 10 server reached through the access provider: its database, held in a SQLite
// file per server name (so every AppDomain of the process sees the same data).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace Ifs.Fnd
{
    public static class IfsSystem
    {
        private static readonly object Padlock = new object();
        private static bool functionsRegistered;

        /// <summary>The database file behind a server name (the dictionary views are in a second file, attached as "sys").</summary>
        public static string DatabasePath(string server)
        {
            var name = new string((server ?? "").Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
            return Path.Combine(Path.GetTempPath(), "ifs-standin", name + ".db");
        }

        /// <summary>Empties the server's database and creates the IFS base objects: users, the dictionary views and Domain_SYS.</summary>
        public static void Reset(string server)
        {
            var path = DatabasePath(server);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path);
            File.Delete(path + ".sys");
            File.WriteAllBytes(path, new byte[0]);
            Execute(server, @"CREATE TABLE fnd_user (identity TEXT PRIMARY KEY, password TEXT);
CREATE TABLE sys.modules (module TEXT, name TEXT);
CREATE TABLE sys.logical_units (module TEXT, lu_name TEXT, prompt TEXT);
CREATE TABLE sys.methods (lu_name TEXT, package_name TEXT, method_name TEXT, method_type TEXT, version TEXT);
CREATE TABLE sys.user_arguments (package_name TEXT, object_name TEXT, overload TEXT, argument_name TEXT, data_type TEXT, in_out TEXT, sequence INTEGER, position INTEGER, data_level INTEGER, type_name TEXT);
CREATE TABLE sys.user_col_comments (table_name TEXT, column_name TEXT, comments TEXT);
CREATE TABLE sys.plsql_bodies (package_name TEXT, method_name TEXT, body TEXT);
CREATE TABLE sys.domains (name TEXT, db_values TEXT, client_values TEXT)");
            AddMethod(server, "FNDBAS", "Domain", "DOMAIN_SYS", "Get", new[] { ("ENUMERATION_NAME_", "VARCHAR2", "IN") }, "VARCHAR2",
                "SELECT 'NAME=' || name || char(10) || 'DB_VALUES=' || db_values || char(10) || 'CLIENT_VALUES=' || client_values FROM sys.domains WHERE name = :ENUMERATION_NAME_");
        }

        public static void AddUser(string server, string identity, string password) =>
            Execute(server, "INSERT INTO fnd_user VALUES (upper(:p1), :p2)", identity, password);

        /// <summary>
        /// A logical unit with its view (OBJID, OBJVERSION and the columns) and its New__/Modify__/Remove__ methods.
        /// Each column is (name, prompt, datatype e.g. "STRING(20)" or "NUMBER", flags e.g. "KMI-L" key/mandatory/insert/update).
        /// </summary>
        public static void AddLogicalUnit(string server, string module, string moduleName, string luName, params (string Name, string Prompt, string DataType, string Flags)[] columns)
        {
            var view = ViewName(luName);
            if (Scalar(server, "SELECT count(*) FROM sys.modules WHERE module = :p1", module).ToString() == "0")
            {
                Execute(server, "INSERT INTO sys.modules VALUES (:p1, :p2)", module, moduleName);
            }
            Execute(server, "INSERT INTO sys.logical_units VALUES (:p1, :p2, :p2)", module, luName);
            Execute(server, $"CREATE TABLE {view} (OBJID TEXT PRIMARY KEY, OBJVERSION TEXT, {string.Join(", ", columns.Select(c => c.Name + (c.DataType == "NUMBER" ? " NUMERIC" : " TEXT")))})");
            foreach (var c in columns)
            {
                Execute(server, "INSERT INTO sys.user_col_comments VALUES (:p1, :p2, :p3)", view, c.Name, $"PROMPT={c.Prompt}^FLAGS={c.Flags}^DATATYPE={c.DataType}^");
            }
            foreach (var method in new[] { "New__", "Modify__", "Remove__" })
            {
                Execute(server, "INSERT INTO sys.methods VALUES (:p1, :p2, :p3, 'PROCEDURE', '1')", luName, view + "_API", method);
            }
        }

        /// <summary>
        /// A PL/SQL function (returnType given) or procedure of a logical unit's package. The body is SQL over the
        /// arguments (as :NAME); its last SELECT gives the return value (first column) or the OUT arguments (by name).
        /// </summary>
        public static void AddMethod(string server, string luName, string packageLu, string packageName, string methodName,
            (string Name, string DataType, string InOut)[] arguments, string returnType, string body)
        {
            Execute(server, "INSERT INTO sys.methods VALUES (:p1, :p2, :p3, :p4, '1')", luName, packageName, methodName, returnType == null ? "PROCEDURE" : "FUNCTION");
            if (returnType != null)
            {
                Execute(server, "INSERT INTO sys.user_arguments VALUES (:p1, :p2, NULL, NULL, :p3, 'OUT', 1, 0, 0, NULL)", packageName, methodName, returnType);
            }
            for (var i = 0; i < arguments.Length; i++)
            {
                Execute(server, "INSERT INTO sys.user_arguments VALUES (:p1, :p2, NULL, :p3, :p4, :p5, :p6, :p7, 0, NULL)",
                    packageName, methodName, arguments[i].Name, arguments[i].DataType, arguments[i].InOut, i + (returnType == null ? 1 : 2), i + 1);
            }
            Execute(server, "INSERT INTO sys.plsql_bodies VALUES (:p1, :p2, :p3)", packageName, methodName, body);
        }

        public static string ViewName(string luName) =>
            string.Concat(luName.Select((c, i) => i > 0 && char.IsUpper(c) ? "_" + c : c.ToString())).ToUpperInvariant();

        /// <summary>Runs SQL statements (separated by ';') against the server's database, with :p1, :p2 ... bound to the values.</summary>
        public static void Execute(string server, string sql, params object[] values)
        {
            using (var connection = Open(server))
            {
                foreach (var statement in sql.Split(';').Where(s => s.Trim().Length > 0))
                {
                    using (var command = Command(connection, statement, values.Select((v, i) => ("p" + (i + 1), v))))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        public static object Scalar(string server, string sql, params object[] values)
        {
            using (var connection = Open(server))
            using (var command = Command(connection, sql, values.Select((v, i) => ("p" + (i + 1), v))))
            {
                return command.ExecuteScalar();
            }
        }

        internal static SqliteConnection Open(string server)
        {
            lock (Padlock)
            {
                if (!functionsRegistered)
                {
                    SqliteFunction.RegisterFunction(typeof(Nvl));
                    functionsRegistered = true;
                }
            }
            var path = DatabasePath(server);
            if (!File.Exists(path))
            {
                throw new FndSystemException($"Could not connect to {server}.");
            }
            var connection = new SqliteConnection("Data Source=" + path + ";Version=3");
            connection.Open();
            using (var attach = connection.CreateCommand())
            {
                attach.CommandText = "ATTACH DATABASE :path AS sys";
                attach.Parameters.Add(new SqliteParameter("path", path + ".sys"));
                attach.ExecuteNonQuery();
            }
            return connection;
        }

        internal static SqliteCommand Command(SqliteConnection connection, string sql, IEnumerable<(string Name, object Value)> parameters)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in parameters)
            {
                if (sql.IndexOf(":" + name, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    command.Parameters.Add(new SqliteParameter(name, value ?? DBNull.Value));
                }
            }
            return command;
        }

        /// <summary>Checks the user against fnd_user; a wrong one fails as the access provider does, with a security exception inside.</summary>
        internal static void Authenticate(SqliteConnection connection, string user, string password)
        {
            using (var command = Command(connection, "SELECT password FROM fnd_user WHERE identity = upper(:u)", new[] { ("u", (object)user) }))
            {
                if (!(command.ExecuteScalar() is string stored) || stored != password)
                {
                    throw new FndSystemException("Access denied.", new FndSecurityException($"The user {user} could not be authenticated."));
                }
            }
        }

        [SqliteFunction(Name = "nvl", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class Nvl : SqliteFunction
        {
            public override object Invoke(object[] args) => args[0] == null || args[0] is DBNull ? args[1] : args[0];
        }
    }
}
