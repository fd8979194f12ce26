/*
 * Describes the portal variant of the paging operation and reads its runtime inputs. Input lookup
 * and parameter upkeep are delegated to a TableOperationsMethodHelper built from this
 * description's Inputs and Outputs; this class adds the PreSearch list on top. When the input
 * table's runtime value changes, the helper updates the parameters and calls back here, so the
 * PreSearch parameter's key follows the newly mapped table variable.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using static ElbeRix.Flow.ApiConnector.AssemblyApi.AssemblyCaller;

namespace ElbeRix.Flow.Connector.TableOperations
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class PortalTableOperationsMethodDescription : OperationDescription
    {
        /// <summary>
        /// The helper is created on first access, after MetadataService's object initializer has
        /// assigned Inputs and Outputs. It keeps the lists it was given, so it does not see Inputs
        /// or Outputs replaced afterwards.
        /// </summary>
        private TableOperationsMethodHelper methodHelper;
        private TableOperationsMethodHelper MethodHelper
        {
            get { return methodHelper ?? (methodHelper = new TableOperationsMethodHelper(Inputs, Outputs)); }
        }

        public PortalTableOperationsMethodDescription(string identifier, string displayName) :base(identifier, displayName, false)
        {

        }

        /// <summary>
        /// Does nothing when the helper finds no input data parameter. Otherwise each runtime
        /// change of that parameter's value reruns the helper's update, passing
        /// UpdatePreSearchKeyParameter as the callback.
        /// </summary>
        public override void AttachInputsEvents()
        {
            var inputData = MethodHelper.GetInputDataParameter();
            if (inputData == null)
            {
                return;
            }

            inputData.RuntimeValueChanged += new Action<IVariableSpace>((variableSpace) =>
            {
                MethodHelper.UpdateParameters(variableSpace, UpdatePreSearchKeyParameter);
            });
        }

        public SharedQuerySettings GetQuerySettings(ITrinketSpace trinkets)
        {
            return MethodHelper.GetQuerySettings(trinkets);
        }

        public TableTrinket GetInputTableTrinket(ITrinketSpace trinkets)
        {
            return MethodHelper.GetInputTableTrinket(trinkets);
        }

        /// <summary>
        /// Turns the trinket space into a dictionary by blocking on the async ToTrinketDictionary
        /// inside a thread-pool task. It then reads the PreSearch parameter's runtime value from
        /// that dictionary as a List&lt;SharedQuerySearchPredicate&gt;, and throws if the PreSearch
        /// input is missing.
        /// </summary>
        public List<SharedQuerySearchPredicate> GetPreSearchOrNull(ITrinketSpace trinkets)
        {
            return (List<SharedQuerySearchPredicate>)GetRuntimeObject(GetPreSearchParameter(), typeof(List<SharedQuerySearchPredicate>), Task.Run(async () => await trinkets.ToTrinketDictionary()).GetAwaiter().GetResult(), null);
        }

        private void UpdatePreSearchKeyParameter(TableVariable inputTableMappedVariable)
        {
            var preSearchParameter = GetPreSearchParameter();
            MethodHelper.UpdateKeyInSearchParameter(preSearchParameter, inputTableMappedVariable);
        }

        /// <summary>
        /// Matches the identifier exactly, case included, so it must agree with the name
        /// MetadataService gives the input.
        /// </summary>
        private InputParameterDescription GetPreSearchParameter()
        {
            var preSearch = Inputs.FirstOrDefault(input => input.Identifier == "PreSearch");
            if (preSearch == null)
            {
                throw new Exception("Unable to find parameter PreSearch");
            }

            return preSearch;
        }
    }
}
