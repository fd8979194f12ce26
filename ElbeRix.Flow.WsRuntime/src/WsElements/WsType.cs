/*
 * Maps an XSD built-in type name to the CLR type used when converting field values and typing
 * response columns. Unknown names throw WsdlReadException and an empty name leaves Type null. Copy
 * returns the same instance, so WsType objects are shared between copied fields.
 */
using ElbeRix.Flow.WsRuntime.WsdlRead;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;

namespace ElbeRix.Flow.WsRuntime.WsElements
{
    public class WsType : WsElement
    {
        public const string XsdNameSpace = "http://www.w3.org/2001/XMLSchema";
        public const string XsdSpecifiedPostfix = "Specified";
        public const string XsdBoolean = "boolean";

        public Type Type { get; private set; }
        public List<string> EnumValues { get; private set; }

        public override WsElement Copy()
        {
            return this;
        }

        public WsType(string name, string schemaTypeName, XmlSchemaObjectCollection enumValues = null)
        {
            Name = name;
            switch (schemaTypeName)
            {
                case "token":
                    {
                        // token is the only name read as an enumeration. Type is the Enum base
                        // type itself, and the allowed values go to EnumValues.
                        Type = typeof(Enum);
                        ReadEnumValues(enumValues);
                        break;
                    }
                case "string":
                // positiveInteger and integer are carried as text, not as a numeric CLR type.
                case "positiveInteger":
                case "integer":
                    { Type = typeof(string); break; }
                case XsdBoolean:
                    { Type = typeof(bool); break; }
                case "double":
                    { Type = typeof(double); break; }
                case "float":
                    { Type = typeof(float); break; }
                case "long":
                    { Type = typeof(long); break; }
                case "int":
                    { Type = typeof(int); break; }
                case "dateTime":
                    { Type = typeof(DateTime); break; }
                case "base64Binary":
                    { Type = typeof(byte[]); break; }
                case "":
                    break;
                default: throw new WsdlReadException("Unsupported wsType" + Name);
            }
        }

        private void ReadEnumValues(XmlSchemaObjectCollection enumValues)
        {
            // A token type with no restriction facets cannot be built; other names never read
            // EnumValues and leave it null.
            if (enumValues == null)
            {
                throw new WsdlReadException("Error reading restriction for wsdl type " + Name);
            }

            EnumValues = new List<string>();
            // Other facets in the restriction, such as length or pattern, are skipped.
            foreach (var item in enumValues.OfType<XmlSchemaEnumerationFacet>())
            {
                EnumValues.Add(item.Value);
            }
        }
    }
}
