/*
 * Holds one choice of an option-set attribute: its integer value and display label.
 */
namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects {
    public class CrmMetaAttributeOption {
        #region Properties
        public int OptionValue { get; set; }
        public string Description { get; set; }
        #endregion
    }
}
