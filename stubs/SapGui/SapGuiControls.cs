// Stand-in for the SAP GUI ActiveX controls (logon, functions, table factory) as seen through their COM interop
// assemblies: the members the DCOM connector of ElbeRix.Flow.Connector.SAP calls, run against the in-memory ABAP system
// of the SAP .NET Connector stand-in. As in the controls, "Exports" are the values sent to SAP and "Imports" those it
// returns, and rows and columns count from 1.
using System;
using System.Globalization;
using System.Linq;
using SAP.Middleware.Connector;

namespace SAPLogonCtrl
{
    public enum CRfcConnectionStatus
    {
        tloRfcNotConnected = 0,
        tloRfcConnected = 1,
        tloRfcConnectFailed = 2,
    }

    public class SAPLogonControlClass
    {
        /// <summary>
        /// Kept but never read in this stub, so no trace is written whatever the level.
        /// </summary>
        public int TraceLevel { get; set; }
        public string ApplicationServer { get; set; }
        public int SystemNumber { get; set; }
        public string Client { get; set; }
        public string Language { get; set; }
        public string User { get; set; }
        public string Password { get; set; }

        public object NewConnection() => new Connection(this);
    }

    public class Connection
    {
        private readonly SAPLogonControlClass control;
        private string lastError = "";

        internal Connection(SAPLogonControlClass control)
        {
            this.control = control;
        }

        public CRfcConnectionStatus IsConnected { get; private set; } = CRfcConnectionStatus.tloRfcNotConnected;

        internal RfcDestination Destination { get; private set; }

        /// <summary>
        /// Both arguments are ignored: this stub never shows a logon dialog, while the control
        /// prompts when silent is false, so every logon value must already be set on the logon
        /// control.
        /// </summary>
        public bool Logon(object parentWindow, bool silent)
        {
            try
            {
                var destination = RfcDestinationManager.GetDestination(new RfcConfigParameters
                {
                    { RfcConfigParameters.AppServerHost, control.ApplicationServer ?? "" },
                    { RfcConfigParameters.SystemNumber, control.SystemNumber.ToString(CultureInfo.InvariantCulture) },
                    { RfcConfigParameters.Client, control.Client ?? "" },
                    { RfcConfigParameters.Language, control.Language ?? "" },
                    { RfcConfigParameters.User, control.User ?? "" },
                    { RfcConfigParameters.Password, control.Password ?? "" },
                });
                destination.Ping();
                // A logged-on connection is one SAP session: updates wait in it for BAPI_TRANSACTION_COMMIT.
                RfcSessionManager.BeginContext(destination);
                Destination = destination;
                IsConnected = CRfcConnectionStatus.tloRfcConnected;
                return true;
            }
            catch (Exception e)
            {
                SetError(e.Message);
                IsConnected = CRfcConnectionStatus.tloRfcConnectFailed;
                return false;
            }
        }

        public void Logoff()
        {
            if (Destination != null)
            {
                RfcSessionManager.EndContext(Destination);
            }
            Destination = null;
            IsConnected = CRfcConnectionStatus.tloRfcNotConnected;
        }

        public string LastError() => lastError;

        internal void SetError(string message) => lastError = message;
    }
}

namespace SAPFunctionsOCX
{
    public enum RFC_RC
    {
        RFC_OK = 0,
        RFC_FAILURE = 1,
        RFC_EXCEPTION = 2,
        RFC_SYS_EXCEPTION = 3,
        RFC_NOT_FOUND = 17,
    }

    public enum CRFCType
    {
        CRFCTYPE_CHAR = 0,
        CRFCTYPE_DATE = 1,
        CRFCTYPE_BCD = 2,
        CRFCTYPE_TIME = 3,
        CRFCTYPE_HEX = 4,
        CRFCTYPE_NUM = 6,
        CRFCTYPE_FLOAT = 7,
        CRFCTYPE_INT = 8,
        CRFCTYPE_INT2 = 9,
        CRFCTYPE_INT1 = 10,
        CRFCTYPE_STRING = 29,
    }

    public class SAPFunctionsClass
    {
        private readonly System.Collections.Generic.List<Function> functions = new System.Collections.Generic.List<Function>();

        /// <summary>The SAPLogonCtrl.Connection the functions are called on.</summary>
        public object Connection { get; set; }

        public object Add(string functionName)
        {
            var connection = Connection as SAPLogonCtrl.Connection;
            if (connection?.Destination == null)
            {
                throw new InvalidOperationException("Not logged on to SAP");
            }
            var function = new Function(connection, connection.Destination.Repository.CreateFunction(functionName));
            functions.Add(function);
            return function;
        }

        public void RemoveAll() => functions.Clear();
    }

    /// <summary>Maps the connector types of ABAP to the control's types and values (dates as DateTime).</summary>
    internal static class Values
    {
        public static CRFCType Type(RfcDataType type)
        {
            switch (type)
            {
                case RfcDataType.DATE: return CRFCType.CRFCTYPE_DATE;
                case RfcDataType.TIME: return CRFCType.CRFCTYPE_TIME;
                case RfcDataType.BCD: return CRFCType.CRFCTYPE_BCD;
                case RfcDataType.NUM: return CRFCType.CRFCTYPE_NUM;
                case RfcDataType.FLOAT: return CRFCType.CRFCTYPE_FLOAT;
                case RfcDataType.INT4:
                case RfcDataType.INT8: return CRFCType.CRFCTYPE_INT;
                case RfcDataType.INT2: return CRFCType.CRFCTYPE_INT2;
                case RfcDataType.INT1: return CRFCType.CRFCTYPE_INT1;
                case RfcDataType.STRING: return CRFCType.CRFCTYPE_STRING;
                default: return CRFCType.CRFCTYPE_CHAR;
            }
        }

        public static object Read(IRfcDataElement element, RfcDataType type)
        {
            if (type == RfcDataType.DATE || type == RfcDataType.TIME)
            {
                return DateTime.TryParse(element.GetString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : DateTime.MinValue;
            }
            return element.GetValue();
        }

        public static void Write(IRfcDataElement element, RfcDataType type, object value)
        {
            element.SetValue(value is DateTime date ? date.ToString(type == RfcDataType.TIME ? "HH:mm:ss" : "yyyy-MM-dd", CultureInfo.InvariantCulture) : value);
        }
    }

    public class Function
    {
        private readonly SAPLogonCtrl.Connection connection;
        private readonly IRfcFunction function;

        internal Function(SAPLogonCtrl.Connection connection, IRfcFunction function)
        {
            this.connection = connection;
            this.function = function;
            Exports = new ParameterList(this, RfcDirection.IMPORT);
            Imports = new ParameterList(this, RfcDirection.EXPORT);
            Tables = new SAPTableFactoryCtrl.Tables(name => Has(name, RfcDirection.TABLES) ? function.GetTable(name) : null);
        }

        /// <summary>Values sent to SAP: the function's import parameters (a Parameter, or a Structure for structures).</summary>
        public ParameterList Exports { get; }

        /// <summary>Values SAP returned: the function's export parameters.</summary>
        public ParameterList Imports { get; }

        public object Tables { get; }

        public RFC_RC ReturnCode { get; private set; } = RFC_RC.RFC_OK;

        internal bool Has(string name, RfcDirection direction) =>
            Enumerable.Range(0, function.ElementCount).Select(function.GetElementMetadata).OfType<RfcParameterMetadata>()
                .Any(p => p.Name == name && (p.Direction == direction || p.Direction == RfcDirection.CHANGING));

        internal object Element(string name)
        {
            var parameter = function[name];
            return parameter.Metadata.DataType == RfcDataType.STRUCTURE ? new Structure(parameter.GetStructure()) : new Parameter(parameter);
        }

        public bool Call()
        {
            try
            {
                function.Invoke(connection.Destination);
                ReturnCode = RFC_RC.RFC_OK;
                return true;
            }
            catch (RfcAbapException e)
            {
                connection.SetError(e.Message);
                ReturnCode = RFC_RC.RFC_EXCEPTION;
                return false;
            }
            catch (Exception e)
            {
                connection.SetError(e.Message);
                ReturnCode = RFC_RC.RFC_FAILURE;
                return false;
            }
        }
    }

    public class ParameterList
    {
        private readonly Function function;
        private readonly RfcDirection direction;

        internal ParameterList(Function function, RfcDirection direction)
        {
            this.function = function;
            this.direction = direction;
        }

        /// <summary>Null when the function has no such parameter in this direction.</summary>
        public object this[object name] => function.Has(Convert.ToString(name), direction) ? function.Element(Convert.ToString(name)) : null;
    }

    public class Parameter
    {
        private readonly IRfcParameter parameter;

        internal Parameter(IRfcParameter parameter)
        {
            this.parameter = parameter;
        }

        public string Name => parameter.Metadata.Name;

        public CRFCType SAPType => Values.Type(parameter.Metadata.DataType);

        public object Value
        {
            get => Values.Read(parameter, parameter.Metadata.DataType);
            set => Values.Write(parameter, parameter.Metadata.DataType, value);
        }
    }

    public class Structure
    {
        internal Structure(IRfcStructure structure)
        {
            Value = new FieldValues(structure);
        }

        /// <summary>Field values by position, from 1.</summary>
        public FieldValues Value { get; }

        public class FieldValues
        {
            private readonly IRfcStructure structure;

            internal FieldValues(IRfcStructure structure)
            {
                this.structure = structure;
            }

            public object this[object index]
            {
                get => Values.Read(Field(index), Type(index));
                set => Values.Write(Field(index), Type(index), value);
            }

            private IRfcField Field(object index) => index is string name ? structure[name] : structure[Convert.ToInt32(index) - 1];

            private RfcDataType Type(object index) => Field(index).Metadata.DataType;
        }
    }
}

namespace SAPTableFactoryCtrl
{
    public enum CRFCType
    {
        CRFCTYPE_CHAR = 0,
        CRFCTYPE_DATE = 1,
        CRFCTYPE_BCD = 2,
        CRFCTYPE_TIME = 3,
        CRFCTYPE_HEX = 4,
        CRFCTYPE_NUM = 6,
        CRFCTYPE_FLOAT = 7,
        CRFCTYPE_INT = 8,
        CRFCTYPE_INT2 = 9,
        CRFCTYPE_INT1 = 10,
        CRFCTYPE_STRING = 29,
    }

    public class Tables
    {
        private readonly Func<string, IRfcTable> find;

        internal Tables(Func<string, IRfcTable> find)
        {
            this.find = find;
            Item = new TableItems(this);
        }

        /// <summary>Null when the function has no such table.</summary>
        [System.Runtime.CompilerServices.IndexerName("Get")]
        public object this[object name] => find(Convert.ToString(name)) is IRfcTable table ? new Table(Convert.ToString(name), table) : null;

        public TableItems Item { get; }

        public class TableItems
        {
            private readonly Tables tables;

            internal TableItems(Tables tables)
            {
                this.tables = tables;
            }

            public object this[object name] => tables[name];
        }
    }

    public class Table
    {
        private readonly IRfcTable table;

        internal Table(string name, IRfcTable table)
        {
            Name = name;
            this.table = table;
            Value = new Cells(table);
        }

        public string Name { get; }

        public int RowCount => table.RowCount;

        public object Columns => new Columns(table);

        /// <summary>Cell values by row (from 1) and column name.</summary>
        public Cells Value { get; }

        public object AppendRow()
        {
            table.Append();
            return new Row(table.CurrentRow);
        }

        public class Cells
        {
            private readonly IRfcTable table;

            internal Cells(IRfcTable table)
            {
                this.table = table;
            }

            /// <summary>
            /// Unlike the control, whose cells can also be written, this stub only reads them. The
            /// column is always looked up by name: a number is turned into its text, so a column
            /// index such as 2 finds no field "2".
            /// </summary>
            public object this[int row, object column]
            {
                get
                {
                    var field = table[row - 1][Convert.ToString(column)];
                    return SAPFunctionsOCX.Values.Read(field, field.Metadata.DataType);
                }
            }
        }
    }

    public class Columns
    {
        private readonly IRfcTable table;

        internal Columns(IRfcTable table)
        {
            this.table = table;
        }

        public int Count => table.ElementCount;

        public object this[object index] => new Column(table.GetElementMetadata(Convert.ToInt32(index) - 1));
    }

    public class Column
    {
        private readonly RfcElementMetadata metadata;

        internal Column(RfcElementMetadata metadata)
        {
            this.metadata = metadata;
        }

        public string Name => metadata.Name;

        public CRFCType Type => (CRFCType)(int)SAPFunctionsOCX.Values.Type(metadata.DataType);
    }

    public class Row
    {
        private readonly IRfcStructure row;

        internal Row(IRfcStructure row)
        {
            this.row = row;
        }

        public object this[object column]
        {
            get
            {
                var field = column is string name ? row[name] : row[Convert.ToInt32(column) - 1];
                return SAPFunctionsOCX.Values.Read(field, field.Metadata.DataType);
            }
            set
            {
                var field = column is string name ? row[name] : row[Convert.ToInt32(column) - 1];
                SAPFunctionsOCX.Values.Write(field, field.Metadata.DataType, value);
            }
        }
    }
}
