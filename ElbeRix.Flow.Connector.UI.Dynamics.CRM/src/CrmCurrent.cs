/*
 * Holds state shared by all CRM editor parts: one metadata cache made by the static constructor,
 * and the variable space set by each editor's Bind.
 */
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM
{
    public static class CrmCurrent
    {
        static CrmCurrent()
        {
            Metadata = new CrmMetaInfo();
        }
        public static IVariableSpace VariableSpace { get; set; }
        public static CrmMetaInfo Metadata { get; private set; }
    }
}
