/*
 * Extension methods that read child elements and attributes of XML. Each either throws a
 * FormatException naming the element when a required part is missing, or falls back to a default
 * value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Linq;

namespace ElbeRix.Framework.DotNet.Extensions
{
    public static class XElementExtensions
    {
        /// <summary>
        /// The child element; a missing one throws.
        /// </summary>
        public static XElement GetElement(this XElement element, string name)
            => element.Element(name) ?? throw new FormatException($"Element <{element.Name}> has no child <{name}>.");

        public static string GetAttributeValueOrNull(this XElement element, string name) => element.Attribute(name)?.Value;

        public static string GetAttributeValueOrThrow(this XElement element, string name)
            => element.Attribute(name)?.Value ?? throw new FormatException($"Element <{element.Name}> has no attribute '{name}'.");

        /// <summary>
        /// A present but empty attribute returns "", not the default.
        /// </summary>
        public static string GetAttributeValueOrDefault(this XElement element, string name, string defaultValue) => element.Attribute(name)?.Value ?? defaultValue;

        /// <summary>
        /// The attribute converted to T (invariant culture), or the default when it is missing or does not convert.
        /// </summary>
        public static T GetAttributeValueOrDefault<T>(this XElement element, string name, T defaultValue)
        {
            var value = element.Attribute(name)?.Value;
            if (value == null)
                return defaultValue;
            try
            {
                // Converts with the invariant culture, so "1.5" reads as 1.5 for a double whatever
                // the thread's culture.
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, value);
            }
            catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex.InnerException is FormatException)
            {
                // Numeric converters wrap a bad number in an exception whose inner exception is a
                // FormatException, hence the third test; other failures propagate.
                return defaultValue;
            }
        }

        /// <summary>
        /// A missing or unconvertible attribute gives 0 for int and null for string.
        /// </summary>
        public static T GetAttributeValueOrTypeDefault<T>(this XElement element, string name) => element.GetAttributeValueOrDefault(name, default(T));
    }
}
