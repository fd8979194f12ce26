// Stand-in for an SAP ABAP system reached through SAP .NET Connector: users, function modules, the
// application component hierarchy and the data dictionary, held in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAP.Middleware.Connector
{
    /// <summary>A function module: its interface, the component it belongs to (BAPIs list there) and its ABAP code.</summary>
    public class RfcFunctionDefinition
    {
        public string Name;
        public string Text = "";
        /// <summary>Application component; a BAPI when set (BAPI_MONITOR_GETLIST lists it).</summary>
        public string Component = "";
        public string ObjectName = "";
        public List<RfcParameterMetadata> Parameters = new List<RfcParameterMetadata>();
        public Action<RfcCall> Handler;
    }

    /// <summary>One call of a function module: its parameters, and the unit of work its updates join.</summary>
    public class RfcCall
    {
        private readonly List<Action> luw;

        internal RfcCall(IRfcFunction function, List<Action> luw)
        {
            Function = function;
            this.luw = luw;
        }

        public IRfcFunction Function { get; }

        /// <summary>Runs the update when BAPI_TRANSACTION_COMMIT is called in the same context.</summary>
        public void InUpdateTask(Action update) => luw.Add(update);

        internal void Commit()
        {
            foreach (var update in luw.ToList())
            {
                update();
            }
            luw.Clear();
        }
    }

    public static class RfcInMemorySystem
    {
        public static string Host = "localhost";
        public static int SystemNumber = 0;
        /// <summary>(client, user) -> password.</summary>
        public static readonly Dictionary<(string Client, string User), string> Users = new Dictionary<(string, string), string>();
        public static readonly Dictionary<string, RfcFunctionDefinition> Functions = new Dictionary<string, RfcFunctionDefinition>();
        /// <summary>Application components: (COMP, NAME, SUPERIOR).</summary>
        public static readonly List<(string Comp, string Name, string Superior)> Components = new List<(string, string, string)>();
        /// <summary>Dictionary tables and structures with their fields.</summary>
        public static readonly Dictionary<string, IList<RfcElementMetadata>> Dictionary = new Dictionary<string, IList<RfcElementMetadata>>();

        static RfcInMemorySystem()
        {
            Reset();
        }

        public static RfcElementMetadata Field(string name, RfcDataType type, string description = "") => new RfcElementMetadata(name, type, null, description);

        public static RfcParameterMetadata Import(string name, RfcDataType type, string description = "") => new RfcParameterMetadata(name, RfcDirection.IMPORT, type, null, description);

        public static RfcParameterMetadata Export(string name, RfcDataType type, string description = "") => new RfcParameterMetadata(name, RfcDirection.EXPORT, type, null, description);

        /// <summary>A structure parameter typed by the dictionary structure of the same name as tabName.</summary>
        public static RfcParameterMetadata Structure(string name, RfcDirection direction, string tabName) =>
            new RfcParameterMetadata(name, direction, RfcDataType.STRUCTURE, Dictionary[tabName], "", tabName);

        public static RfcParameterMetadata Table(string name, string tabName) =>
            new RfcParameterMetadata(name, RfcDirection.TABLES, RfcDataType.TABLE, Dictionary[tabName], "", tabName);

        public static RfcFunctionDefinition Define(string name, Action<RfcCall> handler, params RfcParameterMetadata[] parameters)
        {
            var definition = new RfcFunctionDefinition { Name = name, Handler = handler, Parameters = parameters.ToList() };
            Functions[name] = definition;
            return definition;
        }

        internal static void Logon(RfcDestination destination, string user, string password)
        {
            var host = destination[RfcConfigParameters.AppServerHost];
            if (!(string.Equals(host, Host, StringComparison.OrdinalIgnoreCase) || host == "127.0.0.1" || host == "localhost")
                || !int.TryParse(destination[RfcConfigParameters.SystemNumber], out var number) || number != SystemNumber)
            {
                throw new RfcCommunicationException($"Partner '{host}:sapgw{destination[RfcConfigParameters.SystemNumber]}' not reached");
            }
            if (!Users.TryGetValue((destination[RfcConfigParameters.Client] ?? "", (user ?? "").ToUpperInvariant()), out var stored) || stored != password)
            {
                throw new RfcLogonException("Name or password is incorrect (repeat logon)");
            }
        }

        /// <summary>Forgets users, application functions, components and dictionary types; keeps the system's own function modules.</summary>
        public static void Reset()
        {
            Users.Clear();
            Functions.Clear();
            Components.Clear();
            Dictionary.Clear();
            // A running server has no test to sign users on: it takes them from SAPNCO_USERS ("client/user=password;...").
            foreach (var user in (Environment.GetEnvironmentVariable("SAPNCO_USERS") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(u => u.Split('/', '=')))
            {
                Users[(user[0], user.Length > 1 ? user[1].ToUpperInvariant() : "")] = user.Length > 2 ? user[2] : "";
            }
            Components.Add(("CA", "Cross-Application Components", ""));
            Dictionary["RFC_FUNINT"] = new[] { "PARAMCLASS", "PARAMETER", "TABNAME", "FIELDNAME", "EXID", "OPTIONAL", "PARAMTEXT" }.Select(n => Field(n, RfcDataType.CHAR)).ToList();
            Dictionary["BAPIMONLIST"] = new[] { "ABAPNAME", "BAPINAME", "BAPI_TEXT", "BAPI_AG", "BAPI_REL", "BO_DOCU", "BO_TEXT", "CHANGER", "COMP", "CREA_REL", "CREATOR", "FM_DOCU", "FUNC_REL", "ISINTERFAC", "MESTYPE", "OBJECTNAME", "OBJECTTYPE", "OBSOLETE", "SOURCESYS", "UDATE", "VERB" }.Select(n => Field(n, RfcDataType.CHAR)).ToList();
            Dictionary["DF14VD"] = new[] { "COMP", "NAME", "SUPERIOR" }.Select(n => Field(n, RfcDataType.CHAR)).ToList();
            Dictionary["DFIES"] = new[] { "FIELDNAME", "SCRTEXT_M", "DATATYPE" }.Select(n => Field(n, RfcDataType.CHAR)).ToList();

            // WAIT is ignored here: the queued updates always run inside the commit call itself,
            // whereas in SAP only WAIT = 'X' makes the commit wait for the update task to finish.
            var commit = Define("BAPI_TRANSACTION_COMMIT", call => call.Commit(), Import("WAIT", RfcDataType.CHAR));
            // The system's own BAPI (BapiService.TransactionCommit), so the BAPI tree of a fresh system is not empty.
            commit.Component = "CA";
            commit.ObjectName = "BapiService";
            commit.Text = "Execute external Commit";
            Define("RFC_GET_FUNCTION_INTERFACE", FunctionInterface, Import("FUNCNAME", RfcDataType.CHAR), Table("PARAMS", "RFC_FUNINT"));
            Define("BAPI_MONITOR_GETLIST", BapiList, Table("BAPILIST", "BAPIMONLIST"));
            foreach (var name in new[] { "/ELBERIX/APPLICATION_COMP", "ZNCFLOW_APPLICATION_COMPONENT" })
            {
                Define(name, ComponentList, Import("COMP", RfcDataType.CHAR), Table("COMPONENTS", "DF14VD"));
            }
            foreach (var name in new[] { "/ELBERIX/DDIF_FIELDINFO_GET", "ZNCFLOW_DDIF_FIELDINFO_GET" })
            {
                Define(name, FieldInfo, Import("TABNAME", RfcDataType.CHAR), Table("DFIES_TAB", "DFIES"));
            }
        }

        private static void Append(IRfcTable table, params (string Name, string Value)[] values)
        {
            table.Append();
            foreach (var value in values)
            {
                table.CurrentRow[value.Name].SetValue(value.Value);
            }
        }

        private static void FunctionInterface(RfcCall call)
        {
            var name = call.Function["FUNCNAME"].GetString();
            if (!Functions.TryGetValue(name, out var definition))
            {
                throw new RfcAbapException("FU_NOT_FOUND", $"Function module {name} does not exist");
            }
            var table = call.Function.GetTable("PARAMS");
            foreach (var p in definition.Parameters)
            {
                var paramClass = p.Direction == RfcDirection.IMPORT ? "I" : p.Direction == RfcDirection.EXPORT ? "E" : p.Direction == RfcDirection.TABLES ? "T" : "C";
                var exid = p.DataType == RfcDataType.STRUCTURE ? "u" : p.DataType == RfcDataType.TABLE ? "h" : p.DataType == RfcDataType.INT4 ? "I" : p.DataType == RfcDataType.BCD ? "P" : p.DataType == RfcDataType.DATE ? "D" : "C";
                Append(table, ("PARAMCLASS", paramClass), ("PARAMETER", p.Name), ("TABNAME", p.TabName), ("FIELDNAME", ""), ("EXID", exid),
                    ("OPTIONAL", p.Optional ? "X" : ""), ("PARAMTEXT", p.Description));
            }
        }

        private static void BapiList(RfcCall call)
        {
            var table = call.Function.GetTable("BAPILIST");
            foreach (var f in Functions.Values.Where(f => !string.IsNullOrEmpty(f.Component)).OrderBy(f => f.Name))
            {
                Append(table, ("ABAPNAME", f.Name), ("BAPINAME", f.Name), ("BAPI_TEXT", f.Text), ("COMP", f.Component), ("OBJECTNAME", f.ObjectName), ("OBJECTTYPE", f.ObjectName));
            }
        }

        private static void ComponentList(RfcCall call)
        {
            var pattern = call.Function["COMP"].GetString();
            var table = call.Function.GetTable("COMPONENTS");
            foreach (var c in Components.Where(c => pattern == "*" || pattern == "" || c.Comp == pattern))
            {
                Append(table, ("COMP", c.Comp), ("NAME", c.Name), ("SUPERIOR", c.Superior));
            }
        }

        private static void FieldInfo(RfcCall call)
        {
            var name = call.Function["TABNAME"].GetString();
            if (!Dictionary.TryGetValue(name, out var fields))
            {
                throw new RfcAbapException("NOT_FOUND", $"Table {name} is not in the dictionary");
            }
            var table = call.Function.GetTable("DFIES_TAB");
            foreach (var f in fields)
            {
                var type = f.DataType == RfcDataType.DATE ? "DATS" : f.DataType == RfcDataType.TIME ? "TIMS" : f.DataType == RfcDataType.INT4 ? "INT4" : f.DataType == RfcDataType.BCD ? "DEC" : "CHAR";
                Append(table, ("FIELDNAME", f.Name), ("SCRTEXT_M", f.Description), ("DATATYPE", type));
            }
        }
    }
}
