using ElbeRix.Flow.Connector.Util;

namespace ElbeRix.Flow.Connector.TaskConfig
{
    /// <summary>
    /// An attribute a task reads or writes: its logical name, CRM type (the CrmHelper META_TYPE
    /// names), the entity an owner refers to, and the constant or script value written.
    /// </summary>
    public class CrmAttributeInfo
    {
        public string Name { get; set; }
        public string CrmType { get; set; }
        public string CrmReferenceType { get; set; }
        public TypeOrScriptValue Value { get; set; }
    }
}
