/*
 * Keeps a table operation's parameter descriptions in step with the flow table variable mapped to
 * its InputTable parameter, and reads runtime values from those parameters. UpdateParameters
 * resolves that mapping, rebuilds the column lists of the input and output table parameters,
 * notifies the caller and then limits the key choices under QuerySettings.Search to the table's
 * columns. GetQuerySettings and GetInputTableTrinket read mapped values from a trinket space at
 * run time, blocking on its asynchronous calls. Every parameter lookup goes by identifier and
 * throws when the parameter is missing.
 */
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.TableOperations
{
    /// <summary>
    /// Works in place on the description objects inside the lists given to the constructor, so
    /// anyone holding those lists sees each update.
    /// </summary>
    public class TableOperationsMethodHelper
    {
        /// <summary>
        /// Identifier values of the operation's parameters; INPUT_DATA, QUERY_SETTINGS and
        /// OUTPUT_DATA equal the literals used by the lookup methods below.
        /// </summary>
        public const string PRE_SEARCH = "PreSearch";

        public const string QUERY_SETTINGS = "QuerySettings";

        public const string INPUT_DATA = "InputTable";

        public const string OUTPUT_DATA = "OutputTable";

        public const string OUTPUT_TOTAL_COUNT = "TotalCount";

        public IList<InputParameterDescription> Inputs { get; }

        public IList<OutputParamterDescription> Outputs { get; }

        public TableOperationsMethodHelper(IList<InputParameterDescription> inputs, IList<OutputParamterDescription> outputs)
        {
            this.Inputs = inputs;
            this.Outputs = outputs;
        }

        /// <summary>
        /// The callback may be null; when set, it receives the resolved table variable, or null
        /// when InputTable is not mapped.
        /// </summary>
        public void UpdateParameters(IVariableSpace variableSpace, Action<TableVariable> inputTableMappedVariableChanged)
        {
            InputParameterDescription inputDataParameter = GetInputDataParameter();
            OutputParamterDescription outputDataParameter = GetOutputDataParameter();
            string expression = GetMappedTrinketExpressionOrNull(inputDataParameter);
            // Unmapped input clears the columns of both table parameters and empties the key
            // choices, so no columns from an earlier mapping remain.
            if (expression == null)
            {
                inputDataParameter.ComplexContents = new List<MethodParameterDescription>();
                outputDataParameter.ComplexContents = new List<MethodParameterDescription>();
                if (inputTableMappedVariableChanged != null)
                {
                    inputTableMappedVariableChanged(null);
                }
                UpdateKeyInQuerySettingsParameter(null);
                return;
            }
            TableVariable tableVariable = variableSpace.GetVariableFromExpressionOrNull(expression) as TableVariable;
            // An expression that does not resolve to a TableVariable leaves every parameter
            // unchanged, unlike the unmapped case above.
            if (tableVariable == null)
            {
                return;
            }
            // One writable input parameter per table field, typed object and mapped to that field
            // by name; a field Price gets the mapping expression {Price}.
            List<MethodParameterDescription> columnParameters = (from n in tableVariable.FieldNames().Select(delegate (string n)
            {
                InputParameterDescription columnParameter = new InputParameterDescription(n, n, WorkflowVariable.VariableType.Variable, new MethodParameterDescription[0], writable: true)
                {
                    DotNetType = typeof(object)
                };
                RuntimeConfiguration runtimeValue = new RuntimeConfiguration
                {
                    MappingExpression = "{" + n + "}",
                    Mode = RuntimeMode.Mapped
                };
                columnParameter.RuntimeValue = runtimeValue;
                return columnParameter;
            })
                                            select n).Cast<MethodParameterDescription>().ToList();
            // Both table parameters get the same list instance, so input and output share one set
            // of column descriptions.
            inputDataParameter.ComplexContents = columnParameters;
            outputDataParameter.ComplexContents = columnParameters;
            // The callback runs after the columns are set and before the key choices are updated.
            if (inputTableMappedVariableChanged != null)
            {
                inputTableMappedVariableChanged(tableVariable);
            }
            UpdateKeyInQuerySettingsParameter(tableVariable);
        }

        /// <summary>
        /// Builds a SharedQuerySettings from the QuerySettings parameter against the trinket space
        /// turned into a dictionary; the conversion runs on the thread pool and this call blocks
        /// until it finishes.
        /// </summary>
        public SharedQuerySettings GetQuerySettings(ITrinketSpace trinkets)
        {
            return (SharedQuerySettings)AssemblyCaller.GetRuntimeObject(GetQuerySettingsParameter(), typeof(SharedQuerySettings), Task.Run(async () => await trinkets.ToTrinketDictionary()).GetAwaiter().GetResult(), null);
        }

        /// <summary>
        /// Throws when InputTable is not mapped or when its expression reads as something other
        /// than a TableTrinket.
        /// </summary>
        public TableTrinket GetInputTableTrinket(ITrinketSpace trinkets)
        {
            InputParameterDescription inputDataParameter = GetInputDataParameter();
            string trinketExpression = GetMappedTrinketExpressionOrNull(inputDataParameter);
            if (trinketExpression == null)
            {
                throw new Exception("Parameter " + inputDataParameter.DisplayName + " must be mapped to flow variable.");
            }
            // The read runs on the thread pool and the caller blocks until it completes.
            Trinket trinket = Task.Run(() => trinkets.ReadFromExpressionOrThrow(trinketExpression)).GetAwaiter().GetResult();
            TableTrinket tableTrinket = trinket as TableTrinket;
            if (tableTrinket == null)
            {
                throw new Exception("Parameter " + inputDataParameter.DisplayName + " is not mapped to TableTrinket");
            }
            return tableTrinket;
        }

        /// <summary>
        /// A null table variable yields an empty list, which clears both key choices. If Key,
        /// Predicates or Predicates.Key is missing it throws before anything is changed.
        /// </summary>
        public void UpdateKeyInSearchParameter(InputParameterDescription searchParameter, TableVariable inputTableMappedVariable)
        {
            string[] columnNames = inputTableMappedVariable?.FieldNames().ToArray() ?? Array.Empty<string>();
            InputParameterDescription keyParameter = searchParameter.InputParameterDescriptions.FirstOrDefault((InputParameterDescription input) => input.Identifier == "Key");
            if (keyParameter == null)
            {
                throw new Exception("Unable to find parameter Search.Key");
            }
            InputParameterDescription predicatesParameter = searchParameter.InputParameterDescriptions.FirstOrDefault((InputParameterDescription input) => input.Identifier == "Predicates");
            if (predicatesParameter == null)
            {
                throw new Exception("Unable to find parameter Search.Predicates");
            }
            InputParameterDescription predicateKeyParameter = predicatesParameter.InputParameterDescriptions.FirstOrDefault((InputParameterDescription input) => input.Identifier == "Key");
            if (predicateKeyParameter == null)
            {
                throw new Exception("Unable to find parameter Search.Predicates.Key");
            }
            keyParameter.AllowedValues = columnNames;
            predicateKeyParameter.AllowedValues = columnNames;
            // Change events are raised only once both lists are assigned, so a listener on either
            // key already sees the other updated.
            keyParameter.RaiseAllowedValuesChanged();
            predicateKeyParameter.RaiseAllowedValuesChanged();
        }

        public InputParameterDescription GetInputDataParameter()
        {
            InputParameterDescription inputParameterDescription = Inputs.FirstOrDefault((InputParameterDescription input) => input.Identifier == "InputTable");
            if (inputParameterDescription == null)
            {
                throw new Exception("Unable to find parameter InputTable");
            }
            return inputParameterDescription;
        }

        private InputParameterDescription GetQuerySettingsParameter()
        {
            InputParameterDescription inputParameterDescription = Inputs.FirstOrDefault((InputParameterDescription input) => input.Identifier == "QuerySettings");
            if (inputParameterDescription == null)
            {
                throw new Exception("Unable to find parameter QuerySettings");
            }
            return inputParameterDescription;
        }

        private OutputParamterDescription GetOutputDataParameter()
        {
            OutputParamterDescription outputParamterDescription = Outputs.FirstOrDefault((OutputParamterDescription input) => input.Identifier == "OutputTable");
            if (outputParamterDescription == null)
            {
                throw new Exception("Unable to find parameter OutputTable");
            }
            return outputParamterDescription;
        }

        /// <summary>
        /// Used by UpdateParameters in both the mapped and unmapped cases; a null variable empties
        /// the key choices.
        /// </summary>
        private void UpdateKeyInQuerySettingsParameter(TableVariable inputTableMappedVariable)
        {
            InputParameterDescription searchParameter = GetQuerySettingsParameter().InputParameterDescriptions.FirstOrDefault((InputParameterDescription input) => input.Identifier == "Search");
            if (searchParameter == null)
            {
                throw new Exception("Unable to find parameter QuerySettings.Search");
            }
            UpdateKeyInSearchParameter(searchParameter, inputTableMappedVariable);
        }

        /// <summary>
        /// Only Mapped and ComputedMapping modes with a non-empty expression count as mapped; any
        /// other mode, or an empty expression, returns null.
        /// </summary>
        private static string GetMappedTrinketExpressionOrNull(InputParameterDescription parameterDescription)
        {
            if ((parameterDescription.RuntimeValue.Mode != RuntimeMode.Mapped && parameterDescription.RuntimeValue.Mode != RuntimeMode.ComputedMapping) || string.IsNullOrEmpty(parameterDescription.RuntimeValue.MappingExpression))
            {
                return null;
            }
            return parameterDescription.RuntimeValue.MappingExpression;
        }
    }
}
