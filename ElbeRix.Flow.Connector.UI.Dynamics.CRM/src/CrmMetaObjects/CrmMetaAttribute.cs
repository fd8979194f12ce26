/*
 * Describes one CRM attribute read from metadata. The CrmType string is the only input to the
 * derived properties, which map it to a .NET type, a reference entity name and option-handling
 * flags, so they change whenever CrmType is set.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Connector.Dynamics.CRM.CrmService;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects {
    public class CrmMetaAttribute {
        public CrmMetaAttribute() {
            // Starts with an empty option list so callers can enumerate it without a null check;
            // attributes without options keep it empty.
            AttributeOptions = new List<CrmMetaAttributeOption>();
        }

        #region Properties

        public string Name { get; set; }
        public string CrmType { get; set; }
        public string DisplayName { get; set; }
        public bool IsCustomField { get; set; }
        public string RequiredLevel { get; set; }
        public bool ValidForCreate { get; set; }
        public bool ValidForRead { get; set; }
        public bool ValidForUpdate { get; set; }
        public string DefualtValue { get; set; }
        public List<CrmMetaAttributeOption> AttributeOptions { get; set; }


        /// <summary>
        /// Only an Owner attribute yields a reference type, the string form of the systemuser
        /// entity name; every other CrmType, Lookup and Customer included, gives null.
        /// </summary>
        public string CrmReferenceType {
            get {
                if (CrmType == "Owner") {
                    return EntityName.systemuser.ToString();
                }

                return null;
            }
        }

        public bool IsPrimaryKey => CrmType == "PrimaryKey";

        /// <summary>
        /// True only for Picklist and Status; State also maps to Enum in Type but is not flagged
        /// here.
        /// </summary>
        public bool OptionSaveAsInt => (CrmType == "Picklist" || CrmType == "Status");

        /// <summary>
        /// Matching is exact and case-sensitive, so any unlisted or null CrmType, for example
        /// "Memo", falls through to string.
        /// </summary>
        public Type Type {
            get {
                switch (CrmType) {
                    case "Picklist":
                    case "Status":
                    case "State":
                        return typeof(Enum);
                    case "Money":
                    case "Decimal":
                        return typeof(decimal);
                    case "Float":
                        return typeof(float);
                    case "Integer":
                        return typeof(int);
                    case "DateTime":
                        return typeof(DateTime);
                    case "Boolean":
                        return typeof(bool);
                    case "Customer":
                    case "Lookup":
                    case "Owner":
                    case "PrimaryKey":
                    case "UniqueIdentifier":
                        return typeof(Guid);
                    default:
                        return typeof(string);
                }
            }
        }

        #endregion
    }
}
