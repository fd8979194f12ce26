/*
 * Reads a property's SharedMultilineAttribute and returns its Multiline flag. It returns false
 * when the property has no such attribute.
 */
using ElbeRix.Flow.Communication.DC;
using System.Reflection;

namespace ElbeRix.Flow.Designer.Attributes
{
    public static class SharedMultilineAttributeHelper
    {
        public static bool GetPropertyValue(PropertyInfo propertyInfo)
        {
            var attr = propertyInfo.GetCustomAttribute(typeof(SharedMultilineAttribute)) as SharedMultilineAttribute;
            return attr?.Multiline ?? false;
        }
    }
}
