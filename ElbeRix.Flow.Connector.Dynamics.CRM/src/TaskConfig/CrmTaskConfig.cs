/*
 * Holds the settings for one CRM task: the operation, the target entity, its attributes, filter
 * conditions and sort order, read from XML by Parse. Helper methods pick out attributes and
 * conditions whose values are scripts and list the result column names.
 */
namespace ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig {
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Framework.DotNet;
    using ElbeRix.Flow.Connector.Util;
    using ElbeRix.Flow.Connector.TaskConfig;

    public class CrmTaskConfig {
		
		private const string PICK_LIST_KEY_POSFTX = "_id";
        
        /// <summary>
        /// The lists start empty so callers can enumerate them without null checks.
        /// </summary>
        public CrmTaskConfig() {
            Operation = CrmOperation.NotSet;
            OparationAttributes = new List<CrmAttributeInfo>();
            OperationConditions = new List<CrmConditionExpression>();
            OperationOrders = new List<CrmOrderExpression>(); 
        }

        /// <summary>
        /// Operation type (Create, Update, Delete, Query).
        /// </summary>
        public CrmOperation Operation { get; set; }

        /// <summary>
        /// Entity name in CRM/
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// Operation attributes. 
        /// </summary>
        public List<CrmAttributeInfo> OparationAttributes { get; set; }
        
        /// <summary>
        /// Operation expressions. 
        /// </summary>
        public List<CrmConditionExpression> OperationConditions { get; set; }

        /// <summary>
        /// Attributes to ORDER BY the query. 
        /// </summary>
        public List<CrmOrderExpression> OperationOrders { get; set; }

        /// <summary>
        /// A config counts as empty when any one of the three parts is missing, so an operation
        /// with no attributes is empty even if it names an entity.
        /// </summary>
        public bool IsEmpty => Operation == CrmOperation.NotSet || string.IsNullOrEmpty(EntityName) || !OparationAttributes.Any();

		// helper functions for script attributes
		public IEnumerable<CrmAttributeInfo> ScriptOparationAttributes() {
		    // Null values and values flagged IsNull are filtered out before IsScriptValue is read.
		    return OparationAttributes.Where(a => a.Value != null && !a.Value.IsNull && a.Value.IsScriptValue);
		}

        public IEnumerable<CrmConditionExpression> ScriptOperationConditions() {
            return OperationConditions.Where(c => c.CurrentValue != null && !c.CurrentValue.IsNull && c.CurrentValue.IsScriptValue);
        }

        /// <summary>
        /// Attribute scripts come first, then condition scripts, each in list order.
        /// </summary>
        public IEnumerable<string> GetScriptValues() {
            var values = ScriptOparationAttributes().Select(a => a.Value.GetScriptValue()).ToList();
            values.AddRange(ScriptOperationConditions().Select(c => c.CurrentValue.GetScriptValue()));
            return values;
        }
        
        public List<string> ResponseColumns() {
            //for Picklist the columns are the first in list + additional with modified name
            if (Operation == CrmOperation.PickList) {
                // PickList gives two columns from the first attribute only: its name plus "_id",
                // then the name itself, so statuscode gives statuscode_id and statuscode. First
                // throws when there are no attributes.
                return new List<string>
                    { OparationAttributes.First().Name + PICK_LIST_KEY_POSFTX,
                      OparationAttributes.First().Name};
            }
            return OparationAttributes.Select(a => a.Name).ToList();
        }
        
        /// <summary>
        /// A missing element and a null deserialization result both give a default config with
        /// Operation NotSet, so callers always get an object that IsEmpty reports as empty.
        /// </summary>
        public static CrmTaskConfig Parse(XElement element) {
            if (element == null)
                return new CrmTaskConfig();

            var crmTaskConfig = XmlSerializerFactory<CrmTaskConfig>.Deserialize(new StringReader(element.ToString()));
            return crmTaskConfig ?? new CrmTaskConfig();
        }
    }
}
