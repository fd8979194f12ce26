/*
 * Returns the Name of a property's SharedFriendlyCategoryAttribute. When the attribute is absent,
 * it falls back to the property's own name.
 */
using ElbeRix.Flow.Communication.DC;
using System.Reflection;

namespace ElbeRix.Flow.Designer.Attributes
{
    public static class SharedFriendlyCategoryAttributeHelper
    {
        public static string GetPropertyValue(PropertyInfo propertyInfo)
        {
            var attr = propertyInfo.GetCustomAttribute(typeof(SharedFriendlyCategoryAttribute)) as SharedFriendlyCategoryAttribute;
            return attr != null ? attr.Name : propertyInfo.Name;
        }
    }
}
