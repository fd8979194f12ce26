/*
 * Describes the table operations connector method and passes its work to a
 * TableOperationsMethodHelper built from the description's Inputs and Outputs. The helper reads
 * query settings and the input table from a trinket space, and it refreshes parameters whenever
 * the input data parameter's runtime value changes.
 */
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.TableOperations
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class TableOperationsMethodDescription : OperationDescription
    {
        private TableOperationsMethodHelper methodHelper;

        /// <summary>
        /// Created on first use, so Inputs and Outputs must already be set by then; later calls
        /// reuse the same helper.
        /// </summary>
        private TableOperationsMethodHelper MethodHelper => methodHelper ?? (methodHelper = new TableOperationsMethodHelper(Inputs, Outputs));

        public TableOperationsMethodDescription(string identifier, string displayName) : base(identifier, displayName, false)
        {
        }

        public override void AttachInputsEvents()
        {
            var inputDataParameter = MethodHelper.GetInputDataParameter();
            if (inputDataParameter == null) return;

            // Each call adds another handler. When there is no input data parameter, nothing is
            // attached.
            inputDataParameter.RuntimeValueChanged += variableSpace => MethodHelper.UpdateParameters(variableSpace, null);
        }

        public SharedQuerySettings GetQuerySettings(ITrinketSpace trinkets)
        {
            return MethodHelper.GetQuerySettings(trinkets);
        }

        public TableTrinket GetInputTableTrinket(ITrinketSpace trinkets)
        {
            return MethodHelper.GetInputTableTrinket(trinkets);
        }
    }
}
