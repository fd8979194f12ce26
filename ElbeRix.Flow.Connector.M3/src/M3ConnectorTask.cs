/*
 * Builds an M3 connector task from one XML command element and runs it against an M3 server. The
 * constructor keeps the connection configuration and parses the element into a Command. The
 * command's type (script, single value, single record or record set) then decides the parameter
 * templates, the output variable and the execution path. Execute opens a connection with the
 * caller's credentials and fills the command's input fields from the input dictionary. It then
 * runs once, or, when an iterator table is configured, once per iterator row, gathering the
 * results into a table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.M3.Interface;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.DotNet.Extensions;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Connector.M3;

public class M3ConnectorTask : FlowConnectorTask, IFlowConnectorTask
{
    /// <summary>
    /// Kept only so Execute can open a new server connection on each run.
    /// </summary>
    private readonly M3ConnectorConfiguration configuration;

    public M3ConnectorTask(XElement element, M3ConnectorConfiguration connectionParameters)
    {
        configuration = connectionParameters;
        // ParseCommand throws when no usable command element is present, so a constructed task
        // always has a Command.
        Command = ParseCommand(element);
    }

    public Command Command { get; }

    private static Command ParseCommand(XElement commandEl)
    {
        string[] validElementNames = { "script", "singleValueQuery", "singleRecordQuery", "recordSetQuery" };
        // Takes the first child whose local name is one of the four command kinds; any later
        // matching children are ignored.
        var inputEl = commandEl.Elements().FirstOrDefault(tmpEl => validElementNames.Contains(tmpEl.Name.LocalName));
        if (inputEl == null)
        {
            throw new InvalidDataException("M3 connector: Unable to find a command element in the configuration XML!");
        }
        var transactionEl = inputEl.GetElement("transaction");
        var commandName = inputEl.GetAttributeValueOrThrow("name");
        var description = inputEl.GetAttributeValueOrThrow("description");
        var m3Transaction = new M3Transaction(transactionEl);
        var iterator = inputEl.GetAttributeValueOrNull("iterator");
        // The iterator attribute is split on the variable path separator into segments and treated
        // as a table variable; without the attribute the command has no iterator.
        var iteratorVariable = iterator == null
            ? null
            : new VariableUsage(WorkflowVariable.VariableType.Table, iterator.Split(VariableUsage.PathSeparator));
        var handleErrors = inputEl.GetAttributeValueOrTypeDefault<bool>("handleErrorsManually");
        var recordLimit = inputEl.GetAttributeValueOrDefault<int>("recordLimit", -1);
        // A record limit counts only when recordLimitEnabled is true, e.g. recordLimit="50" with
        // recordLimitEnabled absent or false ends up as -1.
        if (!inputEl.GetAttributeValueOrDefault<bool>("recordLimitEnabled", false))
        {
            recordLimit = -1;
        }
        var reversableOverride = inputEl.GetAttributeValueOrTypeDefault<bool>("reversableOverride");

        // The constructors take handleErrors and reversableOverride in different orders
        // (SingleValueQuery puts reversableOverride first), and only Script and TableQuery receive
        // recordLimit.
        switch (inputEl.Name.LocalName)
        {
            case "script":
                {
                    return new Script(commandName, description, m3Transaction, iteratorVariable, handleErrors, reversableOverride, recordLimit);
                }
            case "singleValueQuery":
                {
                    var defaultValue = inputEl.GetAttributeValueOrNull("defaultValue");
                    return new SingleValueQuery(commandName, description, m3Transaction, defaultValue, iteratorVariable, reversableOverride, handleErrors);
                }
            case "singleRecordQuery":
                {
                    return new SingleRecordQuery(commandName, description, m3Transaction, iteratorVariable, handleErrors, reversableOverride);
                }
            case "recordSetQuery":
                {
                    return new TableQuery(commandName, description, m3Transaction, iteratorVariable, handleErrors, reversableOverride, recordLimit);
                }
            default:
                throw new NotSupportedException($"M3 connector: Unknown element '{inputEl.Name.LocalName}' in configuration");
        }
    }

    /// <summary>
    /// Yields one input dictionary per iterator row: the row's columns plus every input entry whose
    /// key is not a column, so row values win on a name clash. Example: row {A:1} and input {A:9,
    /// B:2} give {A:1, B:2}.
    /// </summary>
    private async IAsyncEnumerable<Dictionary<string, Trinket>> GenerateInputs(TableTrinket iterator, IReadOnlyDictionary<string, Trinket> input)
    {
        // The reader is disposed when enumeration finishes or is abandoned early.
        using (ITableTrinketReader stream = await iterator.GetReader())
        {
            while (await stream.Read())
            {
                var rowTrinkets = stream.ToRecordTrinket(iterator.FieldNames).ToDictionary();
                var nonIteratorTrinkets = input.Where(i => !rowTrinkets.ContainsKey(i.Key));
                var totalInput = rowTrinkets.Concat(nonIteratorTrinkets).ToDictionary(p => p.Key, p => p.Value);
                yield return totalInput;
            }
        }
    }

    /// <summary>
    /// Lazy: each field's Value is set to the string form of the matching input value only as the
    /// sequence is enumerated, and the indexer requires an input entry for every field name.
    /// </summary>
    private static IEnumerable<M3Field> ProcessFields(
        IEnumerable<M3Field> fields,
        IReadOnlyDictionary<string, Trinket> input)
    {
        foreach (var field in fields)
        {
            field.Value = input[field.Name].ToNativeType().ToString();
            yield return field;
        }
    }

    /// <summary>
    /// Queries are always reversible; a script is reversible only when reversableOverride was set
    /// in the configuration.
    /// </summary>
    public bool IsReversible => Command.Type != M3Command.CommandType.Script || Command.ReversableOverride;
    /// <summary>
    /// With an iterator, a single "_iterator" parameter maps each iterator row to a record of all
    /// input field expressions, e.g. fields A and B give "{map &lt;iterator&gt; as [A: &lt;code of
    /// A&gt;, B: &lt;code of B&gt;]}". Without one, each input field becomes its own parameter
    /// holding its raw value.
    /// </summary>
    public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
    {
        var outputs = new List<TaskParameterTemplate>();
        if (Command.HasIterator)
        {
            var fields = Command.InputFields.Select(f => f.Name + ": " + TemplateString.Parse(f.Value).ToSingleExpression().Code);
            // Doubled braces produce literal braces around the map expression.
            var mapExpression = $"{{map {Command.Iterator} as [{string.Join(", ", fields)}]}}";
            outputs.Add(new TaskParameterTemplate("_iterator", mapExpression));
        }
        else
        {
            foreach (var o in Command.InputFields.Select(f => new TaskParameterTemplate(f.Name, f.Value)))
            {
                outputs.Add(o);
            }
        }
        return Task.FromResult((IEnumerable<TaskParameterTemplate>) outputs);
    }

    /// <summary>
    /// Omitted output fields are left out of the record and table shapes. Scripts return null, so
    /// they declare no output variable.
    /// </summary>
    public WorkflowVariable GetOutputVariable(string targetName)
    {
        switch (Command.Type)
        {
            case M3Command.CommandType.SingleValue:
                return new SimpleVariable(targetName);
            case M3Command.CommandType.SingleRecord:
                return new RecordVariable(
                    targetName,
                    from f in Command.OutputFields where !f.Omitted select f.VariableName
                );
            case M3Command.CommandType.Script:
                return null;
            case M3Command.CommandType.Recordset:
                return new TableVariable(
                    targetName,
                    from f in Command.OutputFields where !f.Omitted select f.VariableName
                );
            default:
                throw new InvalidOperationException($"Unknown command type: '{Command.Type}'");
        }
    }
    public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
    {
        // When the iterator cannot be resolved, only that error is reported and the field checks
        // are skipped.
        if (Command.Iterator != null && !Command.Iterator.CanResolveVariable(variableSpace))
        {
            yield return new TaskConfigurationError($"Unable to resolve the iterator '{Command.Iterator}'");
            yield break;
        }
        foreach (var f in Command.InputFields)
        {
            // An empty mandatory field gives one error, and its expression is not parsed.
            if (f.Mandatory && string.IsNullOrWhiteSpace(f.Value))
            {
                yield return new TaskConfigurationError($"The field '{f.VariableName}' is required");
                continue;
            }
            // Field values are parsed as FlowScript V82 templates and checked for string output,
            // with the iterator available to them.
            var expression = new TemplateString(f.Value, FlowScriptVersion.V82);
            foreach (var error in expression.FindErrorsForStringOutput(variableSpace, Command.Iterator))
            {
                yield return error;
            }
        }
    }

    public async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
    {
        // A child measurement for this run; it is disposed in the finally block, even when
        // execution throws.
        var executeTimeMeasurement = timeMeasurement.Spawn("M3_CONNECTOR_TASK_EXECUTE");

        try
        {
            executeTimeMeasurement.LogContextDebug("Execute start.");
            // The connection lives until Execute returns, so every branch below must finish using
            // it before that.
            using var connection = configuration.ConnectServer(userName, password, Command.Name);
            // Nothing is assigned yet; values are written into the fields only when the single-run
            // paths enumerate this sequence.
            var validInput = ProcessFields(Command.InputFields, input);
            // Non-omitted output variable names serve as the column list for both the result
            // reader and its complex contents.
            var fields = Command.OutputFields.Where(f => !f.Omitted).Select(f => f.VariableName).ToList();
            var outputComplexContents = new DirectComplexContents(fields.Select(f => new SimpleVariable(f)));
            timeMeasurement.LogContextDebug($"Execute {Command.Type}");
            switch (Command.Type)
            {
                // unary commands that only output one value
                case M3Command.CommandType.SingleValue:
                case M3Command.CommandType.SingleRecord:
                    {
                        if (!Command.HasIterator)
                        {
                            // A single run returns whatever Trinket the command produces, without
                            // wrapping it in a table.
                            return Command.Execute(connection, validInput);
                        }
                        var iteratorInput = input["_iterator"] as TableTrinket;
                        // Every iterator row is read into a list first; each result dictionary
                        // from ExecuteLooped then becomes one record, with values converted by
                        // SimpleTrinket.ConvertToTrinket, in a table with the output columns.
                        return await tableFactory.CreateTableTrinket(
                            new RecordTrinketEnumerableReader(
                                Command
                                    .ExecuteLooped(connection,
                                        await GenerateInputs(iteratorInput!, input).ToListAsync())
                                    .Select(
                                        d => new RecordTrinket(
                                            d.ToDictionary(
                                                pair => pair.Key,
                                                pair => SimpleTrinket.ConvertToTrinket(pair.Value)))),
                                fields),
                            outputComplexContents);
                    }
                case M3Command.CommandType.Script:
                case M3Command.CommandType.Recordset:
                    {
                        // Scripts share the record-set query path, so a script run also yields a
                        // table, although GetOutputVariable declares none for it.
                        if (!Command.HasIterator)
                        {
                            // The limit is set on the connection before querying; -1 is the value
                            // ParseCommand stores when the limit is disabled.
                            connection.SetRecordLimit(Command.RecordLimit);
                            // The last argument is true unless the command is configured to handle
                            // errors manually.
                            return await tableFactory.CreateTableTrinket(
                                connection.Query(
                                    Command.Transaction.Name,
                                    validInput,
                                    Command.OutputFields, !Command.HandleErrorsManually),
                                outputComplexContents);
                        }
                        var iteratorInput = input["_iterator"] as TableTrinket;
                        // The message shows the iterator path joined with the variable path
                        // separator.
                        if (iteratorInput is null)
                            throw new Exception($"Couldn't find iterator '{string.Join(VariableUsage.PathSeparator.ToString(), Command.Iterator!.Path)}'");
                        return await tableFactory.CreateTableTrinket(
                            new RecordTrinketEnumerableReader(
                                Command
                                    .ExecuteLooped(connection,
                                        await GenerateInputs(iteratorInput!, input).ToListAsync())
                                    .Select(
                                        d => new RecordTrinket(
                                            d.ToDictionary(
                                                pair => pair.Key,
                                                pair => SimpleTrinket.ConvertToTrinket(pair.Value)))),
                                fields),
                            outputComplexContents);
                    }
                default:
                    {
                        var errorMsg = $"Unknown command type: {Command.Type}";
                        // Logged on the parent measurement before throwing.
                        timeMeasurement.LogContextError(errorMsg);
                        throw new InvalidOperationException(errorMsg);
                    }
            }
        }
        finally
        {
            // The null-conditional operator skips Dispose when Spawn returned null.
            executeTimeMeasurement?.Dispose();
        }
    }

    /// <summary>
    /// Checks input field variable names and values (substring, case-insensitive), then output
    /// field names (exact), then the command name; the first match returns true.
    /// </summary>
    public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
    {
        searchMatch = null;
        foreach (var i in Command.InputFields)
        {
            if (WorkflowSearch.TryMatchString(i.VariableName, searchCondition, matchExactly: false, ignoreCase: true, ref searchMatch)
                || WorkflowSearch.TryMatchString(i.Value, searchCondition, matchExactly: false, ignoreCase: true, ref searchMatch))
            {
                return true;
            }
        }
        foreach (var i in Command.OutputFields)
        {
            if (WorkflowSearch.TryMatchString(i.Name, searchCondition, matchExactly: true, ref searchMatch))
            {
                return true;
            }
        }

        if (WorkflowSearch.TryMatchString(Command.Name, searchCondition, ref searchMatch))
        {
            return true;
        }

        // Ensures callers always see null when no match was found.
        searchMatch = null;
        return false;
    }
}
