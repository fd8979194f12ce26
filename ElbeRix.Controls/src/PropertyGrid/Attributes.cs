using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Controls.PropertyGrid
{
    /// <summary>A category shown exactly as written (no resource lookup).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class UnlocalizedCategoryAttribute : CategoryAttribute
    {
        public UnlocalizedCategoryAttribute(string category)
            : base(category)
        {
        }

        protected override string GetLocalizedString(string value)
        {
            return value;
        }
    }

    /// <summary>Marks a string property that is edited as a template string (text with {variables}).</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class EditAsTemplateStringAttribute : Attribute
    {
    }

    public static class PropertyInfoExtensions
    {
        public static bool ShouldEditAsTemplateString(this PropertyInfo propertyInfo)
        {
            return propertyInfo.GetCustomAttributes(true).Any(a => a is EditAsTemplateStringAttribute);
        }
    }
}
