/*
 * Describes one CRM entity and its attributes; the attribute list starts empty and, when filled by
 * the service reader, is sorted by display name.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects {
    public class CrmMetaEntity {
        #region Constructor
        public CrmMetaEntity() {
            CrmMetaAttributes = new List<CrmMetaAttribute>();
        }
        #endregion

        #region Properties
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool IsCustomEntity { get; set; }
        public bool IsCustomizable { get; set; }
        public string PrimaryKey { get; set; }
        public List<CrmMetaAttribute> CrmMetaAttributes { get; set; }

        #endregion
    }
}
