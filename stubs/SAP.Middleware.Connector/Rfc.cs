// Stand-in for SAP .NET Connector 3 (SAP.Middleware.Connector): the client types the SAP connector
// (ElbeRix.Flow.Connector.SAP) calls, run against RfcInMemorySystem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SAP.Middleware.Connector
{
    public enum RfcDataType
    {
        CHAR, NUM, DATE, TIME, BCD, INT1, INT2, INT4, INT8, FLOAT, BYTE, STRING, XSTRING, STRUCTURE, TABLE
    }

    public enum RfcDirection
    {
        IMPORT, EXPORT, CHANGING, TABLES
    }

    public class RfcElementMetadata
    {
        public RfcElementMetadata(string name, RfcDataType dataType, IList<RfcElementMetadata> fields = null, string description = "", string tabName = "")
        {
            Name = name;
            DataType = dataType;
            Fields = fields ?? new List<RfcElementMetadata>();
            Description = description;
            TabName = tabName;
        }

        public string Name { get; }
        public RfcDataType DataType { get; }
        /// <summary>The fields of a structure, or of a table's line.</summary>
        public IList<RfcElementMetadata> Fields { get; }
        public string Description { get; }
        /// <summary>The dictionary type the element refers to (a structure or table type).</summary>
        public string TabName { get; }
    }

    public class RfcParameterMetadata : RfcElementMetadata
    {
        public RfcParameterMetadata(string name, RfcDirection direction, RfcDataType dataType, IList<RfcElementMetadata> fields = null, string description = "", string tabName = "", bool optional = false)
            : base(name, dataType, fields, description, tabName)
        {
            Direction = direction;
            Optional = optional;
        }

        public RfcDirection Direction { get; }
        public bool Optional { get; }
    }

    public class RfcBaseException : Exception
    {
        public RfcBaseException(string message) : base(message)
        {
        }
    }

    public class RfcLogonException : RfcBaseException
    {
        public RfcLogonException(string message) : base(message)
        {
        }
    }

    public class RfcCommunicationException : RfcBaseException
    {
        public RfcCommunicationException(string message) : base(message)
        {
        }
    }

    /// <summary>An ABAP exception raised by a function module (Key is the exception name).</summary>
    public class RfcAbapException : RfcBaseException
    {
        public RfcAbapException(string key, string message = null) : base(message ?? key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    public class RfcInvalidParameterException : RfcBaseException
    {
        public RfcInvalidParameterException(string message) : base(message)
        {
        }
    }

    public class RfcConfigParameters : Dictionary<string, string>
    {
        public const string Name = "NAME";
        public const string AppServerHost = "ASHOST";
        public const string SystemNumber = "SYSNR";
        public const string SystemID = "SYSID";
        public const string User = "USER";
        public const string Password = "PASSWD";
        public const string Client = "CLIENT";
        public const string Language = "LANG";
        public const string RepositoryUser = "REPOSITORY_USER";
        public const string RepositoryPassword = "REPOSITORY_PASSWD";
        public const string SAPRouter = "SAPROUTER";
        public const string NoCompression = "NO_COMPRESSION";
        public const string OnCharacterConversionError = "ON_CCE";
        public const string PoolSize = "POOL_SIZE";
        public const string ConnectionIdleTimeout = "IDLE_TIMEOUT";
        public const string IdleCheckTime = "IDLE_CHECK_TIME";
        public const string MessageServerHost = "MSHOST";
        public const string MessageServerService = "MSSERV";
        public const string LogonGroup = "GROUP";
        public const string GatewayHost = "GWHOST";
        public const string GatewayService = "GWSERV";
        public const string SncPartnerName = "SNC_PARTNERNAME";
        public const string SncMyName = "SNC_MYNAME";
        public const string SncMode = "SNC_MODE";

        internal string Get(string key) => TryGetValue(key, out var value) ? value : null;
    }

    public static class RfcDestinationManager
    {
        public static RfcDestination GetDestination(RfcConfigParameters parameters)
        {
            if (string.IsNullOrEmpty(parameters.Get(RfcConfigParameters.AppServerHost)) && string.IsNullOrEmpty(parameters.Get(RfcConfigParameters.MessageServerHost)))
            {
                throw new RfcInvalidParameterException("Parameter ASHOST or MSHOST is missing");
            }
            return new RfcDestination(new Dictionary<string, string>(parameters));
        }
    }

    public class RfcDestination
    {
        private readonly IDictionary<string, string> parameters;

        internal RfcDestination(IDictionary<string, string> parameters)
        {
            this.parameters = parameters;
        }

        internal string this[string key] => parameters.TryGetValue(key, out var value) ? value : null;

        /// <summary>The repository logs on with the repository user when one is given, else with the user.</summary>
        public RfcRepository Repository
        {
            get
            {
                var user = this[RfcConfigParameters.RepositoryUser];
                RfcInMemorySystem.Logon(this, user ?? this[RfcConfigParameters.User], user != null ? this[RfcConfigParameters.RepositoryPassword] : this[RfcConfigParameters.Password]);
                // A new repository is made on every read, and CreateFunction looks functions up in
                // RfcInMemorySystem.Functions instead of fetching their metadata from the system
                // as the connector does.
                return new RfcRepository();
            }
        }

        public void Ping() => RfcInMemorySystem.Logon(this, this[RfcConfigParameters.User], this[RfcConfigParameters.Password]);

        /// <summary>The logical unit of work of a stateful context: updates that wait for BAPI_TRANSACTION_COMMIT.</summary>
        internal List<Action> PendingUpdates { get; } = new List<Action>();

        internal bool Stateful { get; set; }

        internal string Key => $"{this[RfcConfigParameters.AppServerHost]}|{this[RfcConfigParameters.SystemNumber]}|{this[RfcConfigParameters.Client]}|{this[RfcConfigParameters.User]}";
    }

    public class RfcRepository
    {
        public IRfcFunction CreateFunction(string name)
        {
            if (!RfcInMemorySystem.Functions.TryGetValue(name ?? "", out var definition))
            {
                throw new RfcAbapException("FU_NOT_FOUND", $"Function module {name} does not exist");
            }
            return new RfcFunction(definition);
        }
    }

    public static class RfcSessionManager
    {
        private static readonly Dictionary<string, List<Action>> Contexts = new Dictionary<string, List<Action>>();

        public static void BeginContext(RfcDestination destination)
        {
            lock (Contexts)
            {
                Contexts[destination.Key] = new List<Action>();
            }
        }

        public static void EndContext(RfcDestination destination)
        {
            lock (Contexts)
            {
                // Updates not committed within the context are rolled back with it.
                Contexts.Remove(destination.Key);
            }
        }

        internal static List<Action> Luw(RfcDestination destination)
        {
            lock (Contexts)
            {
                // Without a context every call runs in a session of its own, whose updates a later commit does not see.
                return Contexts.TryGetValue(destination.Key, out var luw) ? luw : new List<Action>();
            }
        }
    }

    public interface IRfcDataElement
    {
        void SetValue(object value);
        object GetValue();
        string GetString();
        int GetInt();
        decimal GetDecimal();
        double GetDouble();
        IRfcStructure GetStructure();
        IRfcTable GetTable();
    }

    public interface IRfcField : IRfcDataElement
    {
        RfcElementMetadata Metadata { get; }
    }

    public interface IRfcParameter : IRfcDataElement
    {
        RfcParameterMetadata Metadata { get; }
    }

    public interface IRfcDataContainer
    {
        int ElementCount { get; }
        RfcElementMetadata GetElementMetadata(int index);
        string GetString(string name);
        int GetInt(string name);
        decimal GetDecimal(string name);
        double GetDouble(string name);
        void SetValue(string name, object value);
        object GetValue(string name);
        IRfcStructure GetStructure(string name);
        IRfcTable GetTable(string name);
    }

    public interface IRfcStructure : IRfcDataContainer, IEnumerable<IRfcField>
    {
        IRfcField this[string name] { get; }
        IRfcField this[int index] { get; }
    }

    public interface IRfcTable : IRfcDataContainer, IEnumerable<IRfcStructure>
    {
        int RowCount { get; }
        int CurrentIndex { get; set; }
        IRfcStructure CurrentRow { get; }
        IRfcStructure this[int index] { get; }
        void Append();
    }

    public interface IRfcFunction : IRfcDataContainer
    {
        RfcElementMetadata Metadata { get; }
        IRfcParameter this[string name] { get; }
        void Invoke(RfcDestination destination);
    }

    internal class RfcValue : IRfcField, IRfcParameter
    {
        private readonly RfcElementMetadata metadata;
        private object value;

        public RfcValue(RfcElementMetadata metadata)
        {
            this.metadata = metadata;
            value = Initial(metadata);
        }

        RfcElementMetadata IRfcField.Metadata => metadata;

        RfcParameterMetadata IRfcParameter.Metadata => metadata as RfcParameterMetadata ?? new RfcParameterMetadata(metadata.Name, RfcDirection.IMPORT, metadata.DataType, metadata.Fields);

        private static object Initial(RfcElementMetadata m)
        {
            switch (m.DataType)
            {
                case RfcDataType.STRUCTURE: return new RfcStructure(m.Fields);
                case RfcDataType.TABLE: return new RfcTable(m.Fields);
                case RfcDataType.INT1:
                case RfcDataType.INT2:
                case RfcDataType.INT4:
                case RfcDataType.INT8: return 0;
                case RfcDataType.BCD: return 0m;
                case RfcDataType.FLOAT: return 0d;
                case RfcDataType.DATE: return "0000-00-00";
                case RfcDataType.TIME: return "00:00:00";
                default: return "";
            }
        }

        /// <summary>Converts the value to the element's ABAP type, as the connector does; a value that does not fit fails.</summary>
        public void SetValue(object newValue)
        {
            var inv = CultureInfo.InvariantCulture;
            try
            {
                switch (metadata.DataType)
                {
                    case RfcDataType.STRUCTURE:
                    case RfcDataType.TABLE: throw new RfcInvalidParameterException($"{metadata.Name} takes a {metadata.DataType}");
                    case RfcDataType.INT1:
                    case RfcDataType.INT2:
                    case RfcDataType.INT4:
                    // INT8 is converted with Convert.ToInt32 here, so a value beyond the int range
                    // raises an OverflowException, which the catch below does not turn into an RFC
                    // exception; the connector keeps INT8 values as long.
                    case RfcDataType.INT8: value = Convert.ToInt32(newValue is string s && s.Trim() == "" ? 0 : newValue, inv); break;
                    case RfcDataType.BCD: value = Convert.ToDecimal(newValue is string b && b.Trim() == "" ? 0 : newValue, inv); break;
                    case RfcDataType.FLOAT: value = Convert.ToDouble(newValue is string f && f.Trim() == "" ? 0 : newValue, inv); break;
                    case RfcDataType.DATE: value = newValue is DateTime d ? d.ToString("yyyy-MM-dd", inv) : Convert.ToString(newValue, inv) ?? ""; break;
                    case RfcDataType.TIME: value = newValue is DateTime t ? t.ToString("HH:mm:ss", inv) : Convert.ToString(newValue, inv) ?? ""; break;
                    // BYTE and XSTRING also reach this text conversion, so a byte array is stored
                    // as its type name rather than its bytes; the connector holds values of these
                    // types as byte arrays.
                    default: value = Convert.ToString(newValue, inv) ?? ""; break;
                }
            }
            catch (FormatException e)
            {
                throw new RfcInvalidParameterException($"Value '{newValue}' does not fit {metadata.Name} ({metadata.DataType}): {e.Message}");
            }
        }

        public object GetValue() => value;

        public string GetString() => Convert.ToString(value, CultureInfo.InvariantCulture);

        public int GetInt() => Convert.ToInt32(value, CultureInfo.InvariantCulture);

        public decimal GetDecimal() => Convert.ToDecimal(value, CultureInfo.InvariantCulture);

        public double GetDouble() => Convert.ToDouble(value, CultureInfo.InvariantCulture);

        public IRfcStructure GetStructure() => value as IRfcStructure ?? throw new RfcInvalidParameterException($"{metadata.Name} is not a structure");

        public IRfcTable GetTable() => value as IRfcTable ?? throw new RfcInvalidParameterException($"{metadata.Name} is not a table");
    }

    internal abstract class RfcContainer : IRfcDataContainer
    {
        protected abstract IList<RfcElementMetadata> Elements { get; }

        protected abstract RfcValue Element(string name);

        public int ElementCount => Elements.Count;

        public RfcElementMetadata GetElementMetadata(int index) => Elements[index];

        public string GetString(string name) => Element(name).GetString();

        public int GetInt(string name) => Element(name).GetInt();

        public decimal GetDecimal(string name) => Element(name).GetDecimal();

        public double GetDouble(string name) => Element(name).GetDouble();

        public void SetValue(string name, object value) => Element(name).SetValue(value);

        public object GetValue(string name) => Element(name).GetValue();

        public IRfcStructure GetStructure(string name) => Element(name).GetStructure();

        public IRfcTable GetTable(string name) => Element(name).GetTable();
    }

    internal class RfcStructure : RfcContainer, IRfcStructure
    {
        private readonly IList<RfcElementMetadata> fields;
        private readonly List<RfcValue> values;

        public RfcStructure(IList<RfcElementMetadata> fields)
        {
            this.fields = fields;
            values = fields.Select(f => new RfcValue(f)).ToList();
        }

        protected override IList<RfcElementMetadata> Elements => fields;

        protected override RfcValue Element(string name)
        {
            var index = fields.ToList().FindIndex(f => f.Name == name);
            return index >= 0 ? values[index] : throw new RfcInvalidParameterException($"Field {name} does not exist");
        }

        public IRfcField this[string name] => Element(name);

        public IRfcField this[int index] => index >= 0 && index < values.Count ? values[index] : throw new RfcInvalidParameterException($"Field index {index} out of range");

        public IEnumerator<IRfcField> GetEnumerator() => values.Cast<IRfcField>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class RfcTable : RfcContainer, IRfcTable
    {
        private readonly IList<RfcElementMetadata> fields;
        private readonly List<RfcStructure> rows = new List<RfcStructure>();

        public RfcTable(IList<RfcElementMetadata> fields)
        {
            this.fields = fields;
        }

        protected override IList<RfcElementMetadata> Elements => fields;

        protected override RfcValue Element(string name) => (RfcValue)CurrentRow[name];

        public int RowCount => rows.Count;

        public int CurrentIndex { get; set; } = -1;

        public IRfcStructure CurrentRow => CurrentIndex >= 0 && CurrentIndex < rows.Count ? rows[CurrentIndex] : throw new RfcInvalidParameterException("The table has no current row");

        public IRfcStructure this[int index] => rows[index];

        public void Append()
        {
            rows.Add(new RfcStructure(fields));
            CurrentIndex = rows.Count - 1;
        }

        public IEnumerator<IRfcStructure> GetEnumerator() => rows.Cast<IRfcStructure>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class RfcFunction : RfcContainer, IRfcFunction
    {
        private readonly RfcFunctionDefinition definition;
        private readonly List<RfcValue> values;

        public RfcFunction(RfcFunctionDefinition definition)
        {
            this.definition = definition;
            values = definition.Parameters.Select(p => new RfcValue(p)).ToList();
            Metadata = new RfcElementMetadata(definition.Name, RfcDataType.STRUCTURE, definition.Parameters.Cast<RfcElementMetadata>().ToList());
        }

        public RfcElementMetadata Metadata { get; }

        protected override IList<RfcElementMetadata> Elements => Metadata.Fields;

        protected override RfcValue Element(string name)
        {
            var index = definition.Parameters.FindIndex(p => p.Name == name);
            return index >= 0 ? values[index] : throw new RfcInvalidParameterException($"Parameter {name} of {definition.Name} does not exist");
        }

        public IRfcParameter this[string name] => Element(name);

        public void Invoke(RfcDestination destination)
        {
            RfcInMemorySystem.Logon(destination, destination[RfcConfigParameters.User], destination[RfcConfigParameters.Password]);
            definition.Handler(new RfcCall(this, RfcSessionManager.Luw(destination)));
        }
    }
}
