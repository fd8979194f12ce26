/*
 * Read-only queries over the shared metadata cache in CrmCurrent, used to fill entity and
 * attribute lists. Entity names must match exactly; an unknown name gives an empty attribute
 * sequence, and attributes displayed as "[NONE]" are left out of every query built on
 * GetMetaAttributes.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM
{
    public static class CrmUtil
    {

        public static List<CrmMetaEntity> GetMetaEntities()
        {
            // Only customizable entities are offered.
            return CrmCurrent.Metadata.CrmMetaEntities.Where(e => e.IsCustomizable).ToList();  
        }

        public static IEnumerable<CrmMetaAttribute> GetMetaAttributes(string entityName)
        {
            var entity = CrmCurrent.Metadata.CrmMetaEntities.FirstOrDefault(e => e.Name == entityName);
            return entity?.CrmMetaAttributes.Where(a => a.DisplayName != "[NONE]") ?? new List<CrmMetaAttribute>();
        }

        public static CrmMetaAttribute GetKeyMetaAttribute(string entityName)
        {
            var entity = CrmCurrent.Metadata.CrmMetaEntities.FirstOrDefault(e => e.Name == entityName);
            // An unknown entity gives null, but a known entity with no primary-key attribute makes
            // First throw InvalidOperationException.
            return entity?.CrmMetaAttributes.First(a => a.IsPrimaryKey);
        }

        public static IEnumerable<CrmMetaAttribute> GetCreateMetaAttributes(string entityName)
        {
            return GetMetaAttributes(entityName).Where(a => a.ValidForCreate);
        }

        public static IEnumerable<CrmMetaAttribute> GetUpdateMetaAttributes(string entityName)
        {
            return GetMetaAttributes(entityName).Where(a => a.ValidForUpdate);
        }

        public static Dictionary<string, string> GetPickListDictionary(string entityName)
        {
            // ToDictionary throws ArgumentException if two attributes share a name.
            return GetMetaAttributes(entityName).Where(a => a.CrmType == "Picklist").ToDictionary(e => e.Name, GetDisplayMember);
        }

        public static Dictionary<string,string> GetAttributesDictionary(string entityName)
        {
            return GetMetaAttributes(entityName).ToDictionary(e => e.Name, GetDisplayMember);
        }

        /// <summary>
        /// Formats an entry as the display name followed by the name in parentheses; DisplayName
        /// "Status" with Name "statuscode" gives "Status (statuscode)".
        /// </summary>
        private static string GetDisplayMember(CrmMetaAttribute attribute)
        {
            return attribute.DisplayName + @" (" + attribute.Name + @")";
        }

    }
}
