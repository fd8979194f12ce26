// Stand-in for Infor M3's MvxSock API: SERVER_ID and the MvxSock calls, served by the in-memory M3System below.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infor.M3.MvxSock
{
    /// <summary>One socket session: the program connected to, the fields set for the next call and the records of the last one.</summary>
    public class SERVER_ID
    {
        internal M3Program Program;
        internal Dictionary<string, string> Input = new Dictionary<string, string>();
        internal List<IDictionary<string, string>> Records = new List<IDictionary<string, string>>();
        internal int Index;
        internal int MaxRecords;
        internal string LastError = "";
    }

    public static class MvxSock
    {
        /// <summary>Returns 0 when the user signs on and the program exists, else 7 with the reason in GetLastError.</summary>
        public static uint Connect(ref SERVER_ID sid, string host, int port, string user, string password, string program)
        {
            sid ??= new SERVER_ID();
            if (!M3System.Accepts(host, port))
            {
                return Fail(sid, 1, $"Could not connect to {host}:{port}");
            }
            if (!M3System.Users.TryGetValue(user ?? "", out var stored) || stored != password)
            {
                return Fail(sid, 7, "NOK Incorrect user or password");
            }
            if (!M3System.Programs.TryGetValue(program ?? "", out sid.Program))
            {
                return Fail(sid, 7, $"NOK Program {program} does not exist");
            }
            return 0;
        }

        public static void SetField(ref SERVER_ID sid, string name, string value) => sid.Input[name] = value ?? "";

        public static void SetFieldW(ref SERVER_ID sid, string name, string value) => SetField(ref sid, name, value);

        /// <summary>With a transaction name: runs it on the fields set since the last call. With null: moves to the next record.</summary>
        public static uint Access(ref SERVER_ID sid, string transaction)
        {
            if (sid.Program == null)
            {
                return Fail(sid, 1, "Not connected");
            }
            if (transaction == null)
            {
                sid.Index++;
                return 0;
            }
            var input = sid.Input;
            sid.Input = new Dictionary<string, string>();
            sid.Records = new List<IDictionary<string, string>>();
            sid.Index = 0;
            if (transaction == "SetLstMaxRec")
            {
                sid.MaxRecords = int.TryParse(input.TryGetValue("MRCD", out var m) ? m : "0", out var max) ? max : 0;
                return 0;
            }
            if (!sid.Program.Transactions.TryGetValue(transaction, out var trn))
            {
                return Fail(sid, 7, $"NOK Transaction {transaction} does not exist");
            }
            var missing = trn.Inputs.FirstOrDefault(f => f.Mandatory && string.IsNullOrWhiteSpace(input.TryGetValue(f.Name, out var v) ? v : null));
            if (missing != null)
            {
                return Fail(sid, 7, $"NOK {missing.Name} must be entered");
            }
            try
            {
                var records = trn.Handler(input).ToList();
                if (sid.MaxRecords > 0 && trn.Type == "M")
                {
                    records = records.Take(sid.MaxRecords).ToList();
                }
                if (records.Count == 0 && trn.Type != "U" && trn.Type != "I")
                {
                    return Fail(sid, 8, "NOK Record does not exist");
                }
                sid.Records = records;
                sid.LastError = "";
                return 0;
            }
            catch (M3Error e)
            {
                return Fail(sid, 7, "NOK " + e.Message);
            }
        }

        /// <summary>True while the session stands on a record of the last answer.</summary>
        public static bool More(ref SERVER_ID sid) => sid.Index < sid.Records.Count;

        public static string GetField(ref SERVER_ID sid, string name) =>
            sid.Index < sid.Records.Count && sid.Records[sid.Index].TryGetValue(name, out var value) ? value ?? "" : "";

        public static string GetFieldW(ref SERVER_ID sid, string name) => GetField(ref sid, name);

        public static string GetLastError(ref SERVER_ID sid) => sid?.LastError ?? "";

        public static string GetLastErrorW(ref SERVER_ID sid) => GetLastError(ref sid);

        public static uint Close(ref SERVER_ID sid)
        {
            sid.Program = null;
            return 0;
        }

        private static uint Fail(SERVER_ID sid, uint code, string message)
        {
            sid.LastError = message;
            return code;
        }
    }

    /// <summary>Thrown by a transaction handler to answer NOK with its message.</summary>
    public class M3Error : Exception
    {
        public M3Error(string message) : base(message)
        {
        }
    }

    /// <summary>One MI field: name, description, type (A, N or D) and whether it must be given.</summary>
    public class M3FieldDefinition
    {
        public M3FieldDefinition(string name, string description, string type = "A", bool mandatory = false)
        {
            Name = name;
            Description = description;
            Type = type;
            Mandatory = mandatory;
        }

        public string Name { get; }
        public string Description { get; }
        public string Type { get; }
        public bool Mandatory { get; }
    }

    public class M3TransactionDefinition
    {
        public string Name;
        public string Description;
        /// <summary>S single, M multiple (list), U update, I insert.</summary>
        public string Type;
        public M3FieldDefinition[] Inputs;
        public M3FieldDefinition[] Outputs;
        public Func<IReadOnlyDictionary<string, string>, IEnumerable<IDictionary<string, string>>> Handler;
    }

    public class M3Program
    {
        public string Name;
        public string Description;
        public Dictionary<string, M3TransactionDefinition> Transactions = new Dictionary<string, M3TransactionDefinition>();

        public M3Program AddTransaction(string name, string description, string type, M3FieldDefinition[] inputs, M3FieldDefinition[] outputs,
            Func<IReadOnlyDictionary<string, string>, IEnumerable<IDictionary<string, string>>> handler)
        {
            Transactions[name] = new M3TransactionDefinition { Name = name, Description = description, Type = type, Inputs = inputs, Outputs = outputs, Handler = handler };
            return this;
        }
    }

    /// <summary>
    /// The in-memory M3 server: its users, its MI programs and the MRS001MI program that lists programs,
    /// transactions and fields from what is registered.
    /// </summary>
    public static class M3System
    {
        public static readonly Dictionary<string, string> Users = new Dictionary<string, string>();
        public static readonly Dictionary<string, M3Program> Programs = new Dictionary<string, M3Program>();
        public static string Host = "localhost";
        public static int Port = 16205;

        static M3System()
        {
            Reset();
        }

        internal static bool Accepts(string host, int port) =>
            port == Port && (string.Equals(host, Host, StringComparison.OrdinalIgnoreCase) || host == "127.0.0.1" || host == "localhost");

        public static void Reset()
        {
            Users.Clear();
            Programs.Clear();
            // A running server has no test to sign users on: it takes them from MVXSOCK_USERS ("user=password;...").
            foreach (var user in (Environment.GetEnvironmentVariable("MVXSOCK_USERS") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(u => u.Split(new[] { '=' }, 2)))
            {
                Users[user[0]] = user.Length > 1 ? user[1] : "";
            }
            AddProgram("MRS001MI", "MI Repository")
                .AddTransaction("LstPrograms", "List programs", "M", new M3FieldDefinition[0],
                    new[] { F("MINM", "Program"), F("OBNM", "Object"), F("MIDS", "Description") },
                    i => Programs.Values.OrderBy(p => p.Name).Select(p => Rec("MINM", p.Name, "OBNM", p.Name, "MIDS", p.Description)))
                .AddTransaction("LstTransactions", "List transactions", "M", new[] { F("MINM", "Program", "A", true) },
                    new[] { F("TRNM", "Transaction"), F("TRDS", "Description"), F("SIMU", "Single/multiple") },
                    i => Find(i["MINM"]).Transactions.Values.Select(t => Rec("TRNM", t.Name, "TRDS", t.Description, "SIMU", t.Type)))
                .AddTransaction("LstFields", "List fields", "M", new[] { F("MINM", "Program", "A", true), F("TRNM", "Transaction", "A", true), F("TRTP", "Direction") },
                    new[] { F("TRTP", "Direction"), F("FLNM", "Field"), F("FLDS", "Description"), F("TYPE", "Type"), F("MAND", "Mandatory") },
                    ListFields);
        }

        public static M3Program AddProgram(string name, string description)
        {
            var program = new M3Program { Name = name, Description = description };
            Programs[name] = program;
            return program;
        }

        public static M3FieldDefinition F(string name, string description, string type = "A", bool mandatory = false) =>
            new M3FieldDefinition(name, description, type, mandatory);

        public static IDictionary<string, string> Rec(params string[] pairs)
        {
            var record = new Dictionary<string, string>();
            for (var i = 0; i + 1 < pairs.Length; i += 2)
            {
                record[pairs[i]] = pairs[i + 1];
            }
            return record;
        }

        private static M3Program Find(string name) =>
            Programs.TryGetValue(name, out var program) ? program : throw new M3Error($"Program {name} does not exist");

        private static IEnumerable<IDictionary<string, string>> ListFields(IReadOnlyDictionary<string, string> input)
        {
            if (!Find(input["MINM"]).Transactions.TryGetValue(input["TRNM"], out var trn))
            {
                throw new M3Error($"Transaction {input["TRNM"]} does not exist");
            }
            input.TryGetValue("TRTP", out var direction);
            var fields = trn.Inputs.Select(f => ("I", f)).Concat(trn.Outputs.Select(f => ("O", f)));
            return fields.Where(d => string.IsNullOrEmpty(direction) || d.Item1 == direction)
                .Select(d => Rec("TRTP", d.Item1, "FLNM", d.f.Name, "FLDS", d.f.Description, "TYPE", d.f.Type, "MAND", d.f.Mandatory ? "1" : "0"));
        }
    }
}
