/*
 * Collects CRM attribute metadata type names as public string constants, such as Picklist, Lookup
 * and PartyList, grouped in one region. The class declares no fields, methods or instance state.
 */
namespace ElbeRix.Flow.Connector.Dynamics.CRM.CRM {
    public class CrmHelper {
        #region Definitions of metadatatype

        public const string META_TYPE_GUID = "UniqueIdentifier";
        public const string META_TYPE_STRING = "String";
        public const string META_TYPE_STATUS = "Status";
        public const string META_TYPE_STATE = "State";
        public const string META_TYPE_PICK_LIST = "Picklist";
        public const string META_TYPE_OWNER = "Owner";
        public const string META_TYPE_LOOKUP = "Lookup";
        public const string META_TYPE_KEY = "PrimaryKey";
        public const string META_TYPE_CUSTOMER = "Customer";
        public const string META_TYPE_INT = "Integer";
        public const string META_TYPE_MONEY = "Money";
        public const string META_TYPE_FLOAT = "Float";
        public const string META_TYPE_DECIMAL = "Decimal";
        public const string META_TYPE_DATE = "DateTime";
        public const string META_TYPE_BOOL = "Boolean";
        public const string META_TYPE_MEMO = "Memo";
        public const string META_TYPE_PARTY_LIST = "PartyList";
        #endregion
    }
}
