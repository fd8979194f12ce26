/*
 * Runs a configured SAP call as a workflow task through an injected ISAPApiSource, and describes
 * the task's inputs and outputs to the designer. Input template strings come from import
 * parameters, import structure values, input table property values and table iterator paths. The
 * same enumerator feeds parameter discovery, error checking and search. Execute copies the inputs,
 * runs the query either on a dedicated STA thread or inline, turns an "error" entry in a record
 * result into an exception, and returns the result. Output variables are built from the configured
 * output tables and export structures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Connector.SAP
{
    internal class SAPConnectorTask : FlowConnectorTask, IFlowConnectorTask
    {
        /// <summary>
        /// GetParameterTemplates and GetOutputVariable check this for null; the other members read
        /// it directly.
        /// </summary>
        private readonly SAPConnectorTaskConfiguration configuration;
        private readonly ISAPApiSource sapApi;

        public SAPConnectorTask(SAPConnectorTaskConfiguration configuration, ISAPApiSource sapApi)
        {
            this.configuration = configuration;
            this.sapApi = sapApi;
        }

        /// <summary>
        /// With no configuration this is empty. Otherwise each template string is resolved to the
        /// variables it uses, duplicates are removed, and each variable usage text p becomes a
        /// template parsed from "{p}".
        /// </summary>
        public async Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace) =>
            configuration == null
                ? Enumerable.Empty<TaskParameterTemplate>()
                : (
                        await GetInputTemplateStringWithScope().SelectManyAsync(
                            async vs =>
                            {
                                try
                                {
                                    // An unscoped template is resolved directly against the
                                    // variable space.
                                    if (vs.Item2 == null)
                                    {
                                        return await vs.Item1.TryGetResolvedVariablesOrEmpty(variableSpace);
                                    }

                                    // A scoped template is first checked for string output within
                                    // its list scope; if the check throws, the catch below yields
                                    // no variables for this string only, and the other strings
                                    // still contribute.
                                    await vs.Item1.CheckExpressionsForStringOutput(variableSpace, vs.Item2);
                                    return await vs.Item1.TryGetResolvedVariablesOrEmpty(variableSpace);
                                }
                                catch
                                {
                                    return Enumerable.Empty<WorkflowVariable>();
                                }
                            }))
                    .Distinct()
                    .Select(b => new VariableUsage(b.Type, b.Name))
                    .Select(v => v.ToString())
                    .Select(p => new TaskParameterTemplate(p, TemplateString.Parse($"{{{p}}}")));

        /// <summary>
        /// Yields (template, scope) pairs in a fixed order: import parameters, structure values,
        /// table property values, then one iterator-path expression per table. The scope is null
        /// except for values of a table that has an iterator path.
        /// </summary>
        private IEnumerable<Tuple<TemplateString, VariableUsage>> GetInputTemplateStringWithScope()
        {
            foreach (var parameter in configuration.ImportParams.Values)
            {
                yield return Tuple.Create((TemplateString) parameter, (VariableUsage) null);
            }

            foreach (var structure in configuration.ImportStructs.Values)
            {
                foreach (var value in structure.Values)
                {
                    yield return Tuple.Create((TemplateString) value, (VariableUsage) null);
                }
            }

            foreach (var table in configuration.InputTables.Values)
            {
                foreach (var value in table.PropertyValues.Values)
                {
                    // The scope is a list usage whose path segments come from splitting the
                    // iterator path at PathSeparator; for example "a" + separator + "b" gives two
                    // segments. A null or empty path gives no scope.
                    var scope = table.IteratorPath?.Length > 0
                        ? new VariableUsage(WorkflowVariable.VariableType.List,
                            table.IteratorPath.Split(VariableUsage.PathSeparator))
                        : null;
                    yield return new Tuple<TemplateString, VariableUsage>((TemplateString) value, scope);
                }
            }

            foreach (var table in configuration.InputTables.Values.Where(t => !string.IsNullOrWhiteSpace(t.IteratorPath)))
            {
                // Wrapping the path in braces makes the iterated list itself show up as a used
                // variable and get checked.
                yield return new Tuple<TemplateString, VariableUsage>((TemplateString) $"{{{table.IteratorPath}}}", null);
            }
        }

        /// <summary>
        /// Lazily yields one error per template whose check throws, so checks run only as the
        /// caller enumerates. Unscoped templates are checked for trinket output, scoped ones for
        /// string output within their scope.
        /// </summary>
        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            foreach (var vs in GetInputTemplateStringWithScope())
            {
                var expressionError = "";
                try
                {
                    if (vs.Item2 == null)
                    {
                        // Runs the async check on a pool thread and blocks until it finishes, so
                        // the iterator can stay synchronous and any failure surfaces in the catch
                        // below.
                        Task.Run(async () =>
                        {
                            return await vs.Item1.CheckExpressionsForTrinketOutput(variableSpace);
                        }).GetAwaiter().GetResult();
                    }
                    else
                    {
                        Task.Run(async () =>
                        {
                            await vs.Item1.CheckExpressionsForStringOutput(variableSpace, vs.Item2);
                        }).GetAwaiter().GetResult();
                    }
                }
                catch (Exception e)
                {
                    expressionError = e.Message;
                }

                // An exception with an empty message produces no error.
                if (!string.IsNullOrEmpty(expressionError))
                {
                    yield return new TaskConfigurationError("Expression Error: " + expressionError, true, null);
                }
            }
        }

        public bool IsReversible => configuration.IsReversible;

        public Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password,
            IEnumerable<ITaskAuthorization> taskAuthorization, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory,
            TimeMeasurement timeMeasurement)
        {
            // The work is synchronous and the result is wrapped in a completed task, all inside
            // the timed span.
            using (timeMeasurement.Spawn("SAP_CONNECTOR_TASK_EXECUTE"))
            {
                // The query takes a mutable Dictionary, so the read-only input is copied into one.
                var trinketDictionary = input.ToDictionary(pair => pair.Key, pair => pair.Value);
                Trinket conOutput = null;


                // When the API needs an STA, a new STA thread runs the query while this thread
                // waits in Join. An exception from that thread is captured and rethrown here with
                // its original stack trace.
                if (sapApi.MustRunOnSingleThreadedApartmentThread)
                {
                    Exception failure = null;
                    var thread = new Thread(() => { try { ExecuteQuery(trinketDictionary, treasurer, packingKit, userName, password); } catch (Exception e) { failure = e; } });
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    thread.Join();
                    if (failure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
                }
                else
                {
                    ExecuteQuery(trinketDictionary, treasurer, packingKit, userName, password);
                }

                // Both paths call this local function, which stores the result in the captured
                // conOutput.
                void ExecuteQuery(Dictionary<string, Trinket> dictionary, ITreasurer innerTreasurer,
                    IPackingKit innerPackingKit, string innerUserName, string innerPassword)
                {
                    conOutput = sapApi.ExecuteQuery(configuration, dictionary, innerTreasurer, innerPackingKit,
                        innerUserName, innerPassword);
                }

                // A record result that carries an "error" key is treated as failure, and its
                // value, converted to a string, becomes the exception message.
                if (conOutput.IsRecord() && conOutput.AsRecord().ContainsKey("error"))
                {
                    throw new Exception(conOutput.AsRecord()["error"].ConvertToStringTrinket().Value);
                }

                // This log line is reached only when no exception was thrown above.
                sapApi.Log(";NC07;Disconnected from SAP");
                return Task.FromResult(conOutput);
            }
        }

        /// <summary>
        /// Tries the text of each input template in enumeration order, then the BAPI name. The
        /// first match wins; with no match, searchMatch is null.
        /// </summary>
        public bool TrySearch(Framework.Search.SearchCondition searchCondition,
            out Framework.Search.SearchMatch searchMatch)
        {
            foreach (var templateString in GetInputTemplateStringWithScope())
            {
                if (Framework.Search.WorkflowSearch.TryMatchString(templateString.Item1.ToString(), searchCondition, false, true, out searchMatch))
                {
                    return true;
                }
            }

            if (Framework.Search.WorkflowSearch.TryMatchString(configuration.BapiName, searchCondition, false, true, out searchMatch))
            {
                return true;
            }

            searchMatch = null;
            return false;
        }

        /// <summary>
        /// Builds a record variable named target whose members are the configured outputs; without
        /// a configuration it throws.
        /// </summary>
        public WorkflowVariable GetOutputVariable(string target)
        {
            if (configuration != null)
            {
                var variables = new List<WorkflowVariable>();
                variables.AddRange(GetOutputVariables(configuration.OutputTables, configuration.ExportStructures)
                    .ToList());
                return new RecordVariable(target, variables);
            }

            throw new InvalidOperationException("Unable to get output variable '" + target +
                                                "' since the command has no elements");
        }

        /// <summary>
        /// Yields one table variable per output table, named after the table and listing its column
        /// names, then one record variable per export structure built the same way.
        /// </summary>
        private static IEnumerable<WorkflowVariable> GetOutputVariables(IEnumerable<System.Data.DataTable> outputTables,
            IEnumerable<System.Data.DataTable> exports)
        {
            foreach (var t in outputTables.Select(t =>
                new TableVariable(t.TableName, t.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName))))
            {
                yield return t;
            }

            foreach (var t in exports)
            {
                yield return new RecordVariable(t.TableName,
                    t.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            }
        }

        public string DesignerDescription => "SAP";
    }
}
