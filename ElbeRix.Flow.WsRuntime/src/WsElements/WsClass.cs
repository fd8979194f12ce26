/*
 * Describes one complex schema type as a named list of fields, each either a simple-typed
 * WsFieldType or a nested WsFieldClass. A class marked IsSimpleContent carries its text in the
 * field named by WsField.SimpleContetFieldValue, which SimpleContetField returns.
 */
using ElbeRix.Flow.WsRuntime.WsElementOperation;
using System.Collections.Generic;

namespace ElbeRix.Flow.WsRuntime.WsElements
{
    public class WsClass : WsElement
    {
        public List<WsField> WsFields { get; set; }

        public bool IsSimpleContent = false;

        public WsFieldType SimpleContetField
        {
            get
            {
                // Throws NotSupportedException if that field is missing or is a nested class
                // rather than a simple field.
                WsField simpleContetField = WsFields.Find(p => p.Name == WsField.SimpleContetFieldValue);
                if (simpleContetField == null)
                {
                   throw new System.NotSupportedException("SimpleContetField not exist for class " + Name);
                }

                if (simpleContetField is WsFieldType)
                {
                    return simpleContetField as WsFieldType;
                }

                throw new System.NotSupportedException("SimpleContetField is not a WsFieldType " + Name);
            }
        }

        public WsClass(string className)
        {
            Name = className;
            WsFields = new List<WsField>();
        }

        /// <summary>
        /// Each field is copied through its own Copy, so nested classes are copied too.
        /// </summary>
        public override WsElement Copy()
        {
            WsClass result = new WsClass(Name);
            foreach (var wsField in WsFields)
            {
                result.WsFields.Add(wsField.Copy() as WsField);
            }

            result.IsSimpleContent = IsSimpleContent;
            return result;
        }

        public void CopyFields(List<WsField> fields)
        {
            // Adds the given instances themselves, so both lists share the same field objects.
            fields.ForEach(p => WsFields.Add(p));
        }

        public string ReadValues()
        {
            return ClassValuesTranslator.ReadValues(string.Empty, Name, WsFields);
        }

        public void WriteValues(string classValues)
        {
            ClassValuesTranslator.WriteValues(Name, WsFields, classValues);
        }
    }
}
