/*
 * Turns the values of a tree of WsFields into one XML string and back again. ReadValues walks the
 * fields recursively, descending into class fields, and writes a Value element for each leaf field
 * that has a value, keyed by its underscore-joined path. Scripts are kept as their text and
 * constants go through ToText. WriteValues parses such a string, finds each path's field with
 * FindField and sets its value, turning constants back with FromText against the field's type.
 * ReadScriptValues returns only the script texts. The XML string is the only state that passes
 * between these calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ElbeRix.Flow.WsRuntime.WsElements;

namespace ElbeRix.Flow.WsRuntime.WsElementOperation
{
    /// <summary>
    /// Keeps the values of a class's fields as one XML text: a "Value" element per field that has a
    /// value, keyed by its path (nested field names joined by "_"), marked when it is a script.
    /// Constants are written invariantly (dates round-trip, bytes Base64) and read back as the field's type.
    /// </summary>
    internal static class ClassValuesTranslator
    {
        private const string RootElement = "ClassValues";
        private const string ValueElement = "Value";
        private const string ClassAttribute = "Class";
        private const string PathAttribute = "Path";
        private const string ScriptAttribute = "Script";
        private const string PathSeparator = "_";

        /// <summary>
        /// parentName is put in front of every path. The Class attribute is written here but
        /// WriteValues never reads it back. The result is a single unindented line of XML.
        /// </summary>
        public static string ReadValues(string parentName, string className, List<WsField> fields)
        {
            var root = new XElement(RootElement, new XAttribute(ClassAttribute, className ?? string.Empty));
            AddValues(root, parentName, fields);
            return root.ToString(SaveOptions.DisableFormatting);
        }

        public static void WriteValues(string className, List<WsField> fields, string classValues)
        {
            if (string.IsNullOrEmpty(classValues))
            {
                return;
            }

            // Each Value element is handled on its own, so one bad element does not affect how the
            // others are found.
            foreach (var value in XElement.Parse(classValues).Elements(ValueElement))
            {
                // A path that no longer matches a leaf field, for example after the class has
                // changed, is skipped. A field that has no Value element keeps whatever value it
                // already had.
                var field = FindField(fields, (string)value.Attribute(PathAttribute), string.Empty);
                if (field == null)
                {
                    continue;
                }

                // A missing Script attribute counts as a constant. Script text is stored as it is,
                // without any type conversion.
                var isScript = (bool?)value.Attribute(ScriptAttribute) ?? false;
                field.Value.Set(isScript ? value.Value : FromText(value.Value, field.WsType.Type), isScript);
            }
        }

        public static IEnumerable<string> ReadScriptValues(string classValues)
        {
            if (string.IsNullOrEmpty(classValues))
            {
                return Enumerable.Empty<string>();
            }

            // ToList parses and filters at call time, so the returned sequence does not parse the
            // XML again each time it is enumerated.
            return XElement.Parse(classValues).Elements(ValueElement)
                .Where(v => (bool?)v.Attribute(ScriptAttribute) ?? false)
                .Select(v => v.Value)
                .ToList();
        }

        private static void AddValues(XElement root, string parentName, List<WsField> fields)
        {
            foreach (var field in fields)
            {
                // Example: a class field Address that holds Street, with an empty parentName,
                // gives the path Address_Street. Each deeper level of nesting adds one more
                // separator.
                var path = parentName + field.Name;
                if (field is WsFieldClass fieldClass)
                {
                    AddValues(root, path + PathSeparator, fieldClass.WsClass.WsFields);
                    continue;
                }

                // A null or absent value writes no element, and that is how WriteValues leaves
                // such fields untouched.
                if (field.Value == null || field.Value.IsNull)
                {
                    continue;
                }

                var isScript = field.Value.IsScriptValue;
                root.Add(new XElement(ValueElement,
                    new XAttribute(PathAttribute, path),
                    new XAttribute(ScriptAttribute, isScript),
                    isScript ? field.Value.GetScriptValue() : ToText(field.Value.GetObjectValue())));
            }
        }

        private static WsFieldType FindField(List<WsField> fields, string path, string parentName)
        {
            foreach (var field in fields)
            {
                var fieldPath = parentName + field.Name;
                // A leaf field matches only on its full path.
                if (field is WsFieldType fieldType && fieldPath == path)
                {
                    return fieldType;
                }

                // A class field is searched only when the path starts with its name plus the
                // separator. A field name may itself contain "_", so both a leaf and a class can
                // fit the same path, and the first match in list order wins.
                if (field is WsFieldClass fieldClass && path.StartsWith(fieldPath + PathSeparator, StringComparison.Ordinal))
                {
                    var found = FindField(fieldClass.WsClass.WsFields, path, fieldPath + PathSeparator);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Byte arrays become Base64 and dates use the round-trip "o" form, which keeps ticks and
        /// Kind. Everything else is written in invariant culture, so 1.5 is always written as "1.5"
        /// with a dot, whatever the machine's culture.
        /// </summary>
        private static string ToText(object value)
        {
            switch (value)
            {
                case byte[] bytes:
                    return Convert.ToBase64String(bytes);
                case DateTime date:
                    return date.ToString("o", CultureInfo.InvariantCulture);
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static object FromText(string text, Type type)
        {
            // Strings, enums and fields without a type keep the raw text.
            if (type == null || type == typeof(string) || type == typeof(Enum))
            {
                return text;
            }

            if (type == typeof(byte[]))
            {
                return Convert.FromBase64String(text);
            }

            if (type == typeof(DateTime))
            {
                // RoundtripKind restores the Kind that the "o" form recorded, so a UTC date reads
                // back as UTC.
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            // Other types, such as int or double, are parsed invariantly. Text that does not fit
            // the type makes Convert.ChangeType throw, and WriteValues does not catch it.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
