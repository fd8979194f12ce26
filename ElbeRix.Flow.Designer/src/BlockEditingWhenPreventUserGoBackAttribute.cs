/*
 * Marks bool properties that lock when a workflow prevents going back. ShouldPreventEditing is
 * true only for a bool property carrying this attribute, with non-null properties whose
 * PreventUserGoBack is true.
 */
using System;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Flow.Designer
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class BlockEditingWhenPreventUserGoBackAttribute : Attribute
    {
        public BlockEditingWhenPreventUserGoBackAttribute()
        {

        }

        public static bool ShouldPreventEditing(WorkflowProperties properties, PropertyInfo property)
        {
            if (property.PropertyType != typeof (bool))
                return false;

            var attribute = property.GetCustomAttributes().FirstOrDefault(a => a is BlockEditingWhenPreventUserGoBackAttribute);
            if (attribute == null) return false;
            return properties?.PreventUserGoBack ?? false;
        }
    }
}
