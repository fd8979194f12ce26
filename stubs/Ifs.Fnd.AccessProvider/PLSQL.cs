// Stand-in for the IFS access provider's connection, PL/SQL commands and ADO.NET provider, run against IfsSystem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Ifs.Fnd.AccessProvider.PLSQL;
using Ifs.Fnd.Data;
using Mono.Data.Sqlite;

namespace Ifs.Fnd.AccessProvider
{
    public class FndDebugSettings
    {
        public bool WriteTraceLogFile { get; set; }
        public string TraceLogFilePath { get; set; }
        public bool WriteSqlTraceFile { get; set; }
        public bool ServerTraceEnabled { get; set; }
        public bool DebugMode { get; set; }
    }

    public class FndConnection
    {
        public FndConnection(string connectionString, string identity, string password)
        {
            ConnectionString = connectionString;
            Identity = identity;
            Password = password;
        }

        public string ConnectionString { get; }
        public string Identity { get; }
        public string Password { get; }
        public bool InteractiveMode { get; set; } = true;
        public FndDebugSettings DebugSettings { get; } = new FndDebugSettings();

        /// <summary>Opens the server's database as the connection's user; everything the user does happens in it.</summary>
        internal T Run<T>(Func<SqliteConnection, T> work)
        {
            SqliteConnection connection;
            try
            {
                connection = IfsSystem.Open(ConnectionString);
            }
            catch (FndException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new FndSystemException($"Could not connect to {ConnectionString}: {e.Message}", e);
            }
            using (connection)
            {
                IfsSystem.Authenticate(connection, Identity, Password);
                try
                {
                    return work(connection);
                }
                catch (SqliteException e)
                {
                    throw new FndSystemException("ORA-20001: " + e.Message, e);
                }
            }
        }
    }
}

namespace Ifs.Fnd.AccessProvider.PLSQL
{
    public enum FndBindVariableDirection
    {
        FndBindVariableDirectionIn,
        FndBindVariableDirectionOut,
        FndBindVariableDirectionInOut,
        Input = FndBindVariableDirectionIn,
        Output = FndBindVariableDirectionOut,
        InputOutput = FndBindVariableDirectionInOut,
    }

    public enum FndBaseMethodType
    {
        FndBaseMethodTypeNew,
        FndBaseMethodTypeModify,
        FndBaseMethodTypeRemove,
    }

    public class FndBindVariable
    {
        public FndBindVariable(FndBindVariableDirection direction, string name, FndAttribute value)
        {
            Direction = direction;
            Name = name;
            Value = value;
        }

        public FndBindVariableDirection Direction { get; }
        public string Name { get; }
        public FndAttribute Value { get; }
    }

    public class FndBindVariableCollection : IEnumerable<FndBindVariable>
    {
        private readonly List<FndBindVariable> items = new List<FndBindVariable>();

        public void Add(FndBindVariable variable) => items.Add(variable);

        public int Count => items.Count;

        public FndBindVariable this[string name] => items.FirstOrDefault(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<FndBindVariable> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal IEnumerable<(string, object)> Inputs => items.Where(v => v.Direction != FndBindVariableDirection.FndBindVariableDirectionOut).Select(v => (v.Name, v.Value?.Value));
    }

    /// <summary>
    /// A PL/SQL block: "COMMIT", an empty block (logs on only), ":ret := Package.Function(:a, ...)",
    /// "Package.Procedure(:a, ...)", or a DECLARE block assigning a record function's fields to binds. The called
    /// method's body (IfsSystem.AddMethod) runs with its arguments bound by position.
    /// </summary>
    public class FndPLSQLCommand
    {
        private static readonly Regex FunctionCall = new Regex(@"^\s*:(\w+)\s*:=\s*(\w+)\.(\w+)\s*\(([^)]*)\)\s*;?\s*$", RegexOptions.Singleline);
        private static readonly Regex ProcedureCall = new Regex(@"^\s*(\w+)\.(\w+)\s*\(([^)]*)\)\s*;?\s*$", RegexOptions.Singleline);
        private static readonly Regex RecordCall = new Regex(@"retval_\s*:=\s*(\w+)\.(\w+)\s*\(([^)]*)\)\s*;", RegexOptions.Singleline);
        private static readonly Regex RecordField = new Regex(@":(\w+)\s*:=\s*retval_\.(\w+)\s*;");

        private readonly FndConnection connection;

        public FndPLSQLCommand(FndConnection connection, string commandText)
        {
            this.connection = connection;
            CommandText = commandText;
        }

        public string CommandText { get; set; }

        public FndBindVariableCollection BindVariables { get; set; } = new FndBindVariableCollection();

        public void ExecuteNonQuery()
        {
            var text = (CommandText ?? "").Trim();
            connection.Run(db =>
            {
                Match m;
                if (text.Length == 0 || text.Equals("COMMIT", StringComparison.OrdinalIgnoreCase))
                {
                    // The stand-in writes each method's changes at once; a commit has nothing left to do.
                }
                else if ((m = RecordCall.Match(text)).Success)
                {
                    var row = Call(db, m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);
                    foreach (Match field in RecordField.Matches(text))
                    {
                        BindVariables[field.Groups[1].Value]?.Value.SetFromDatabase(Column(row, field.Groups[2].Value));
                    }
                }
                else if ((m = FunctionCall.Match(text)).Success)
                {
                    var row = Call(db, m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value);
                    BindVariables[m.Groups[1].Value]?.Value.SetFromDatabase(row.Count > 0 ? row.Values.First() : null);
                }
                else if ((m = ProcedureCall.Match(text)).Success)
                {
                    var row = Call(db, m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);
                    foreach (var (bind, argument) in Arguments(db, m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value))
                    {
                        if (bind.Direction != FndBindVariableDirection.FndBindVariableDirectionIn && row.ContainsKey(argument))
                        {
                            bind.Value.SetFromDatabase(row[argument]);
                        }
                    }
                }
                else
                {
                    throw new FndSystemException("ORA-06550: the stand-in runs method calls only: " + text);
                }
                return 0;
            });
        }

        private static object Column(Dictionary<string, object> row, string name) =>
            row.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

        /// <summary>The bind variables of the call paired with the method's argument names, by position.</summary>
        private List<(FndBindVariable Bind, string Argument)> Arguments(SqliteConnection db, string package, string method, string argumentList)
        {
            var names = new List<string>();
            using (var command = IfsSystem.Command(db, "SELECT argument_name FROM sys.user_arguments WHERE upper(package_name) = upper(:pkg) AND upper(object_name) = upper(:obj) AND position > 0 ORDER BY position",
                new[] { ("pkg", (object)package), ("obj", method) }))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read()) names.Add(reader.GetString(0));
            }
            var binds = argumentList.Split(',').Select(a => a.Trim().TrimStart(':')).Where(a => a.Length > 0).ToList();
            if (binds.Count != names.Count)
            {
                throw new FndSystemException($"PLS-00306: wrong number or types of arguments in call to '{method.ToUpperInvariant()}'");
            }
            return binds.Select((b, i) => (BindVariables[b] ?? throw new FndSystemException($"ORA-01008: not all variables bound ({b})"), names[i])).ToList();
        }

        /// <summary>Runs the method's body with its arguments bound and returns the last row it selected (empty when none).</summary>
        private Dictionary<string, object> Call(SqliteConnection db, string package, string method, string argumentList)
        {
            string body;
            using (var command = IfsSystem.Command(db, "SELECT body FROM sys.plsql_bodies WHERE upper(package_name) = upper(:pkg) AND upper(method_name) = upper(:obj)", new[] { ("pkg", (object)package), ("obj", method) }))
            {
                body = command.ExecuteScalar() as string ?? throw new FndSystemException($"PLS-00302: component '{method.ToUpperInvariant()}' must be declared in {package.ToUpperInvariant()}");
            }
            var parameters = Arguments(db, package, method, argumentList).Select(a => (a.Argument, a.Bind.Value?.Value)).ToList();
            var row = new Dictionary<string, object>();
            foreach (var statement in body.Split(';').Where(s => s.Trim().Length > 0))
            {
                using (var command = IfsSystem.Command(db, statement, parameters))
                {
                    if (!statement.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase))
                    {
                        command.ExecuteNonQuery();
                        continue;
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        row = new Dictionary<string, object>();
                        if (!reader.Read())
                        {
                            throw new FndSystemException("ORA-01403: no data found");
                        }
                        for (var i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.GetValue(i);
                    }
                }
            }
            return row;
        }
    }

    /// <summary>A SELECT on the views, with the bind variables as its parameters.</summary>
    public class FndPLSQLSelectCommand
    {
        private readonly FndConnection connection;

        public FndPLSQLSelectCommand(FndConnection connection)
        {
            this.connection = connection;
        }

        public string CommandText { get; set; }

        public FndBindVariableCollection BindVariables { get; } = new FndBindVariableCollection();

        public FndDataTable ExecuteReader() => connection.Run(db =>
        {
            var table = new FndDataTable();
            using (var command = IfsSystem.Command(db, CommandText, BindVariables.Inputs))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new FndDataRow();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        row.Columns.Add(reader.GetName(i), FndAttributeType.FndTextAttribute);
                        row[i].SetFromDatabase(reader.GetValue(i));
                    }
                    table.Rows.Add(row);
                }
            }
            return table;
        });
    }

    /// <summary>
    /// A logical unit's base method on a row: New__ inserts the set columns, Modify__ updates them on the record
    /// with the row's OBJID (if its OBJVERSION is current), Remove__ deletes it. The row then holds the stored record.
    /// </summary>
    public class FndPLSQLBaseMethodCommand
    {
        private readonly FndConnection connection;
        private readonly FndBaseMethodType type;
        private readonly string view;
        private readonly FndDataRow row;

        public FndPLSQLBaseMethodCommand(FndConnection connection, FndBaseMethodType type, string package, string method, FndDataRow row)
        {
            this.connection = connection;
            this.type = type;
            view = Regex.Replace(package ?? "", "_API$", "", RegexOptions.IgnoreCase);
            this.row = row;
        }

        public void ExecuteNonQuery() => connection.Run(db =>
        {
            var columns = ViewColumns(db);
            var set = Enumerable.Range(0, row.Count).Select(i => row[i])
                .Where(a => a.IsSet && a.Name != "OBJID" && a.Name != "OBJVERSION" && columns.ContainsKey(a.Name.ToUpperInvariant())).ToList();
            var version = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
            string objId;
            switch (type)
            {
                case FndBaseMethodType.FndBaseMethodTypeNew:
                    var missing = columns.Where(c => c.Value.Length > 1 && c.Value[1] == 'M' && !set.Any(a => a.Name.Equals(c.Key, StringComparison.OrdinalIgnoreCase) && a.Value != null)).Select(c => c.Key).FirstOrDefault();
                    if (missing != null)
                    {
                        throw new FndSystemException($"ORA-20110: {view}.{missing} must have a value.");
                    }
                    objId = Guid.NewGuid().ToString("N").Substring(0, 18).ToUpperInvariant();
                    Execute(db, $"INSERT INTO {view} (OBJID, OBJVERSION{string.Concat(set.Select(a => ", " + a.Name))}) VALUES (:objid, :objversion{string.Concat(set.Select((a, i) => ", :v" + i))})", objId, version, set);
                    break;
                case FndBaseMethodType.FndBaseMethodTypeModify:
                    objId = Current(db);
                    Execute(db, $"UPDATE {view} SET OBJVERSION = :objversion{string.Concat(set.Select((a, i) => $", {a.Name} = :v{i}"))} WHERE OBJID = :objid", objId, version, set);
                    break;
                default:
                    objId = Current(db);
                    Execute(db, $"DELETE FROM {view} WHERE OBJID = :objid", objId, version, new List<FndAttribute>());
                    return 0;
            }
            using (var command = IfsSystem.Command(db, $"SELECT * FROM {view} WHERE OBJID = :objid", new[] { ("objid", (object)objId) }))
            using (var reader = command.ExecuteReader())
            {
                reader.Read();
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    if (row.Columns[reader.GetName(i)] != null)
                    {
                        row[reader.GetName(i)].SetFromDatabase(reader.GetValue(i));
                    }
                }
            }
            if (row.Columns["INFO_"] != null)
            {
                row["INFO_"].Value = "";
            }
            return 0;
        });

        /// <summary>Column name -> FLAGS of the view's columns (from the dictionary).</summary>
        private Dictionary<string, string> ViewColumns(SqliteConnection db)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var command = IfsSystem.Command(db, "SELECT column_name, comments FROM sys.user_col_comments WHERE table_name = :v", new[] { ("v", (object)view) }))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var flags = Regex.Match(reader.GetString(1), @"FLAGS=([^\^]*)").Groups[1].Value;
                    result[reader.GetString(0).ToUpperInvariant()] = flags;
                }
            }
            if (result.Count == 0)
            {
                throw new FndSystemException($"ORA-00942: view {view} does not exist");
            }
            return result;
        }

        /// <summary>The row's OBJID, when its record exists and its OBJVERSION is the stored one.</summary>
        private string Current(SqliteConnection db)
        {
            var objId = row["OBJID"].ToString();
            using (var command = IfsSystem.Command(db, $"SELECT OBJVERSION FROM {view} WHERE OBJID = :objid", new[] { ("objid", (object)objId) }))
            {
                var stored = command.ExecuteScalar();
                if (stored == null)
                {
                    throw new FndSystemException($"ORA-20111: The {view} object does not exist.");
                }
                if (!Equals(Convert.ToString(stored, CultureInfo.InvariantCulture), row["OBJVERSION"].ToString()))
                {
                    throw new FndSystemException($"ORA-20112: The {view} object has been modified by another user.");
                }
            }
            return objId;
        }

        private static void Execute(SqliteConnection db, string sql, string objId, string version, List<FndAttribute> set)
        {
            var parameters = new List<(string, object)> { ("objid", objId), ("objversion", version) };
            parameters.AddRange(set.Select((a, i) => ("v" + i, a.Value)));
            using (var command = IfsSystem.Command(db, sql, parameters))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}

namespace Ifs.Fnd.Data.ADONetProvider
{
    /// <summary>The ADO.NET connection of the access provider ("server=...;User Id=...;Password=..."), on the server's database.</summary>
    public class FndAPConnection : DbConnection
    {
        private SqliteConnection inner;
        private string connectionString = "";

        public override string ConnectionString
        {
            get => connectionString;
            set => connectionString = value ?? "";
        }

        private string Setting(string key) =>
            connectionString.Split(';').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2 && p[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase)).Select(p => p[1].Trim()).FirstOrDefault();

        public override string Database => "IFS";
        public override string DataSource => Setting("server");
        public override string ServerVersion => "10";
        public override ConnectionState State => inner?.State ?? ConnectionState.Closed;

        public override void ChangeDatabase(string databaseName)
        {
        }

        public override void Open()
        {
            inner = IfsSystem.Open(Setting("server"));
            IfsSystem.Authenticate(inner, Setting("User Id"), Setting("Password"));
        }

        public override void Close()
        {
            inner?.Close();
            inner = null;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => inner.BeginTransaction(isolationLevel);

        protected override DbCommand CreateDbCommand() => (inner ?? throw new InvalidOperationException("The connection is not open.")).CreateCommand();
    }
}
