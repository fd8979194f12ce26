/*
 * Implements the query and script commands that each run one M3 transaction through an
 * M3Connection. The types differ in how much of the response they keep: every row, one record, or
 * one field's value. Execute runs one call with fields already built, while ExecuteLooped runs one
 * call per input dictionary, turning each into fields with BuildParameters. The looped forms are
 * iterators, so no transaction runs until the caller enumerates them, and each reader is disposed
 * once enumeration moves past its results. Setting HandleErrorsManually stops an empty result from
 * throwing.
 */
using ElbeRix.Flow.Connector.M3.Interface;
using System;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.M3
{
    /// <summary>
    /// Thrown with a fixed message naming the parameter absent from a command's input.
    /// </summary>
    [Serializable]
    class MissingParameterException : Exception
    {
        public MissingParameterException(string parameterName) : base($"The parameter '{parameterName}' is missing from the input")
        {
        }
    }

    /// <summary>
    /// Base for the query kinds; it adds nothing to Command beyond passing constructor arguments
    /// through.
    /// </summary>
    public abstract class Query : Command
    {
        protected Query(XElement commandEl) : base(commandEl)
        {
        }

        protected Query(string name, string description, M3Command.CommandType type, M3Transaction transaction, ElbeRix.Flow.Engine.Model.Variables.VariableUsage iteratorOrNull, bool handleErrorsManually, bool reversableOverride, int rowLimit) : base(name, description, type, transaction, iteratorOrNull, handleErrorsManually, reversableOverride, rowLimit)
        {
        }
    }

    public class TableQuery : Query
    {
        public const string ELEMENT_TAG = "recordSetQuery";

        public TableQuery(string name, string description, M3Transaction transaction, ElbeRix.Flow.Engine.Model.Variables.VariableUsage iteratorOrNull, bool handleErrorsManually, bool reversableOverride, int rowLimit = -1) : base(name, description, M3Command.CommandType.Recordset, transaction, iteratorOrNull, handleErrorsManually, reversableOverride, rowLimit)
        {
        }

        public TableQuery(XElement commandEl) : base(commandEl)
        {
        }

        /// <summary>
        /// Recordsets are produced only through ExecuteLooped; a single call always throws
        /// NotSupportedException.
        /// </summary>
        public override ElbeRix.Flow.Engine.Runtime.Data.Trinket Execute(M3Connection connection, System.Collections.Generic.IEnumerable<M3Field> fields)
        {
            throw new NotSupportedException();
        }

        public override System.Collections.Generic.IEnumerable<System.Collections.Generic.IDictionary<string, object>> ExecuteLooped(M3Connection connection, System.Collections.Generic.IEnumerable<System.Collections.Generic.Dictionary<string, ElbeRix.Flow.Engine.Runtime.Data.Trinket>> inputs)
        {
            foreach (var input in inputs)
            {
                // The limit is set before each input's call, so every query runs with RecordLimit
                // applied on the connection; a negative value leaves the connection's previous
                // limit in place.
                connection.SetRecordLimit(RecordLimit);

                using (var reader = connection.Query(Transaction.Name, BuildParameters(input), OutputFields, !HandleErrorsManually))
                {
                    // Read is asynchronous; it is run on the thread pool and waited for
                    // synchronously, because an iterator method cannot await. Each true result
                    // yields one parsed row.
                    while (System.Threading.Tasks.Task.Run(async () => { return await reader.Read(); }).GetAwaiter().GetResult())
                    {
                        yield return ParseResponse(reader, OutputFields);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs a transaction whose response is parsed into one record, with the same record limit
    /// handling as TableQuery.
    /// </summary>
    public class Script : Command
    {
        public const string ELEMENT_TAG = "script";

        public Script(XElement commandEl) : base(commandEl)
        {
        }

        public Script(string name, string description, M3Transaction transaction, ElbeRix.Flow.Engine.Model.Variables.VariableUsage iteratorOrNull, bool handleErrorsManually, bool reversableOverride, int rowLimit = -1) : base(name, description, M3Command.CommandType.Script, transaction, iteratorOrNull, handleErrorsManually, reversableOverride, rowLimit)
        {
        }

        public override ElbeRix.Flow.Engine.Runtime.Data.Trinket Execute(M3Connection connection, System.Collections.Generic.IEnumerable<M3Field> inputFields)
        {
            connection.SetRecordLimit(RecordLimit);

            // Unlike TableQuery, the reader is parsed once with no Read loop, so only the current
            // response becomes a record.
            using (var reader = connection.Query(Transaction.Name, inputFields, OutputFields, !HandleErrorsManually))
            {
                // Each parsed value is wrapped with ConvertToTrinket and keyed by field name into
                // a RecordTrinket.
                return new ElbeRix.Flow.Engine.Runtime.Data.RecordTrinket(ParseResponse(reader, OutputFields).ToDictionary(kvp => kvp.Key, kvp => ElbeRix.Flow.Engine.Runtime.Data.SimpleTrinket.ConvertToTrinket(kvp.Value)));
            }
        }

        public override System.Collections.Generic.IEnumerable<System.Collections.Generic.IDictionary<string, object>> ExecuteLooped(M3Connection connection, System.Collections.Generic.IEnumerable<System.Collections.Generic.Dictionary<string, ElbeRix.Flow.Engine.Runtime.Data.Trinket>> inputs)
        {
            foreach (var input in inputs)
            {
                connection.SetRecordLimit(RecordLimit);

                using (var reader = connection.Query(Transaction.Name, BuildParameters(input), OutputFields, !HandleErrorsManually))
                {
                    // One record is yielded per input, however many rows the transaction returns.
                    yield return ParseResponse(reader, OutputFields);
                }
            }
        }
    }

    public class SingleRecordQuery : Query
    {
        public const string ELEMENT_TAG = "singleRecordQuery";

        /// <summary>
        /// Passes -1 as rowLimit, and neither method calls SetRecordLimit, so each reader receives
        /// whatever limit the connection last stored.
        /// </summary>
        public SingleRecordQuery(string name, string description, M3Transaction transaction, ElbeRix.Flow.Engine.Model.Variables.VariableUsage iteratorOrNull, bool handleErrorsManually, bool reversableOverride) : base(name, description, M3Command.CommandType.SingleRecord, transaction, iteratorOrNull, handleErrorsManually, reversableOverride, -1)
        {
        }

        public SingleRecordQuery(XElement commandEl) : base(commandEl)
        {
        }

        public override ElbeRix.Flow.Engine.Runtime.Data.Trinket Execute(M3Connection connection, System.Collections.Generic.IEnumerable<M3Field> inputFields)
        {
            using (var reader = connection.Query(Transaction.Name, inputFields, OutputFields, !HandleErrorsManually))
            {
                return new ElbeRix.Flow.Engine.Runtime.Data.RecordTrinket(ParseResponse(reader, OutputFields).ToDictionary(kvp => kvp.Key, kvp => ElbeRix.Flow.Engine.Runtime.Data.SimpleTrinket.ConvertToTrinket(kvp.Value)));
            }
        }

        public override System.Collections.Generic.IEnumerable<System.Collections.Generic.IDictionary<string, object>> ExecuteLooped(M3Connection connection, System.Collections.Generic.IEnumerable<System.Collections.Generic.Dictionary<string, ElbeRix.Flow.Engine.Runtime.Data.Trinket>> inputs)
        {
            foreach (var input in inputs)
            {
                using (var reader = connection.Query(Transaction.Name, BuildParameters(input), OutputFields, !HandleErrorsManually))
                {
                    yield return ParseResponse(reader, OutputFields);
                }
            }
        }
    }

    public class SingleValueQuery : Query
    {
        public const string ELEMENT_TAG = "singleValueQuery";

        private const string DEFAULT_VALUE_TAG = "defaultValue";

        /// <summary>
        /// Null means no default; from XML it holds the attribute's raw string, from code any
        /// object.
        /// </summary>
        private readonly object defaultValueOrNull;

        public SingleValueQuery(XElement commandEl) : base(commandEl)
        {
            // A missing defaultValue attribute leaves the default null, while an empty attribute
            // gives an empty-string default that still counts as set.
            XAttribute attribute = commandEl.Attribute(DEFAULT_VALUE_TAG);
            if (attribute != null)
                defaultValueOrNull = attribute.Value;
        }

        public SingleValueQuery(string name, string description, M3Transaction transaction, object defaultValueorNull, ElbeRix.Flow.Engine.Model.Variables.VariableUsage iteratorOrNull, bool handleErrorsManually, bool reversableOverride) : base(name, description, M3Command.CommandType.SingleValue, transaction, iteratorOrNull, handleErrorsManually, reversableOverride, -1)
        {
            this.defaultValueOrNull = defaultValueorNull;
        }

        public override ElbeRix.Flow.Engine.Runtime.Data.Trinket Execute(M3Connection connection, System.Collections.Generic.IEnumerable<M3Field> parameters)
        {
            // Only the first output field is used; an empty OutputFields makes First throw
            // InvalidOperationException before any call is made.
            var outputField = OutputFields.First();
            using (var reader = connection.Query(Transaction.Name, parameters, OutputFields, !HandleErrorsManually))
            {
                // An empty value gives the default value when one is set. Otherwise the raw value
                // is parsed to its native type here, before it is wrapped.
                if (defaultValueOrNull != null && string.IsNullOrEmpty(Convert.ToString(reader[outputField.Name])))
                    return ElbeRix.Flow.Engine.Runtime.Data.SimpleTrinket.ConvertToTrinket(defaultValueOrNull);
                // Only the reader value goes through GetNativeValue; a default returned above is
                // wrapped as stored, so an XML default of "0" is still a string when it reaches
                // ConvertToTrinket.
                return ElbeRix.Flow.Engine.Runtime.Data.SimpleTrinket.ConvertToTrinket(outputField.GetNativeValue(reader[outputField.Name]));
            }
        }

        public override System.Collections.Generic.IEnumerable<System.Collections.Generic.IDictionary<string, object>> ExecuteLooped(M3Connection connection, System.Collections.Generic.IEnumerable<System.Collections.Generic.Dictionary<string, ElbeRix.Flow.Engine.Runtime.Data.Trinket>> inputs)
        {
            // Looked up once before looping, so every yielded dictionary has the single key of the
            // first output field.
            var outputField = OutputFields.First();
            foreach (var input in inputs)
            {
                using (var reader = connection.Query(Transaction.Name, BuildParameters(input), OutputFields, !HandleErrorsManually))
                {
                    // As in Execute, the reader value is parsed to its native type, or the default
                    // value is given when the reader value is empty.
                    yield return new System.Collections.Generic.Dictionary<string, object> {
                        { outputField.Name, defaultValueOrNull != null && string.IsNullOrEmpty(Convert.ToString(reader[outputField.Name])) ? defaultValueOrNull : outputField.GetNativeValue(reader[outputField.Name]) }
                    };
                }
            }
        }
    }
}
