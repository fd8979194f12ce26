/*
 * Builds an operation whose result is one record listing the member names of three query-search
 * enums: operators, editor types and logic. A flow can read these names from the record instead of
 * typing them by hand. The class adds no state beyond its base, and each call to
 * GetPredefRecordTrinket builds a new record.
 */
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.TableOperations
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3")]
    public class TableOperationsPredefsMethodDescription : OperationDescription
    {
        /// <summary>
        /// These three values match the outer record keys that GetPredefRecordTrinket writes as
        /// literals, so a change to one must be made in both places.
        /// </summary>
        public const string PREDEF_OPERATOR = "Operator";

        public const string PREDEF_EDITOR = "Editor";

        public const string PREDEF_LOGIC = "Logic";

        public TableOperationsPredefsMethodDescription(string identifier, string displayName) : base(identifier, displayName, makeVoid: false)
        {
        }

        /// <summary>
        /// Builds one record per enum, keyed by member name with the name as value, e.g. Operator
        /// maps each SharedQuerySearchOperator name to itself. ToDictionary throws on duplicate
        /// keys, so enum members sharing a value would fail here.
        /// </summary>
        public Trinket GetPredefRecordTrinket()
        {
            // Enum.GetValues returns an untyped Array, and OfType turns it into a typed sequence.
            // These queries are lazy and only run when ToDictionary enumerates them.
            IEnumerable<StringTrinket> operatorNames = from v in Enum.GetValues(typeof(SharedQuerySearchOperator)).OfType<SharedQuerySearchOperator>()
                                                select StringTrinket.Create(v.ToString());
            IEnumerable<StringTrinket> editorTypeNames = from v in Enum.GetValues(typeof(SharedQuerySearchEditorType)).OfType<SharedQuerySearchEditorType>()
                                                 select StringTrinket.Create(v.ToString());
            IEnumerable<StringTrinket> logicNames = from v in Enum.GetValues(typeof(SharedQuerySearchLogic)).OfType<SharedQuerySearchLogic>()
                                                 select StringTrinket.Create(v.ToString());
            // Enum.GetValues orders members by value, so each inner record follows that order and
            // not the order in the source.
            return new RecordTrinket(new Dictionary<string, Trinket>
            {
                {
                    "Operator",
                    new RecordTrinket(operatorNames.ToDictionary((StringTrinket k) => k.Value, (StringTrinket v) => v))
                },
                {
                    "Editor",
                    new RecordTrinket(editorTypeNames.ToDictionary((StringTrinket k) => k.Value, (StringTrinket v) => v))
                },
                {
                    "Logic",
                    new RecordTrinket(logicNames.ToDictionary((StringTrinket k) => k.Value, (StringTrinket v) => v))
                }
            });
        }
    }
}
