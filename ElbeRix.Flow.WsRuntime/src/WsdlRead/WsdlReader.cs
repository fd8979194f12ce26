/*
 * Builds the runtime's model of a web service from a parsed service description. ReadWsdl compiles
 * the embedded schemas into one set and turns every global element and every named non-XSD complex
 * type into a WsElement. It then builds a WsMethod for each operation of the first port type, and
 * ReadInput turns that operation's input message into a WsClass. ReadClass, AddParticle, AddField
 * and TryCreateField call one another recursively to walk nested complex types, while ReadType
 * maps simple types. The _classes cache and _schemaSet are shared across all of these calls, so
 * the schema must be compiled before any class or input is read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using ElbeRix.Flow.WsRuntime.WsElements;

namespace ElbeRix.Flow.WsRuntime.WsdlRead
{
    /// <summary>
    /// Reads a service description into WsElements (one WsClass per global element and named complex
    /// type, WsTypes for simple values) and one WsMethod per operation of the first port type, whose
    /// Input holds the operation's parameters.
    /// </summary>
    public class WsdlReader
    {
        /// <summary>
        /// Holds one WsClass per complex type, so every reference to the same type shares one
        /// instance and recursive types stop expanding.
        /// </summary>
        private readonly Dictionary<XmlSchemaComplexType, WsClass> _classes = new Dictionary<XmlSchemaComplexType, WsClass>();
        /// <summary>
        /// Filled and compiled by ReadWsdl; ReadInput resolves message parts against it.
        /// </summary>
        private XmlSchemaSet _schemaSet;

        public string ServiceName { get; private set; }

        public List<WsElement> WsElements { get; } = new List<WsElement>();

        public List<WsMethod> WsMethods { get; } = new List<WsMethod>();

        public void ReadWsdl(ServiceDescription serviceDescription)
        {
            // Only the first service is used for the name, and a description with none is rejected
            // before anything is read.
            if (serviceDescription.Services.Count == 0)
            {
                throw new WsdlReadException("The WSDL describes no service.");
            }

            ServiceName = serviceDescription.Services[0].Name;
            // With a null XmlResolver, imports and includes that point outside the description are
            // not fetched, so only schemas embedded in the types section take part.
            _schemaSet = new XmlSchemaSet { XmlResolver = null };
            foreach (XmlSchema schema in serviceDescription.Types.Schemas)
            {
                _schemaSet.Add(schema);
            }
            // Compile resolves references and fills ElementSchemaType, GlobalElements, GlobalTypes
            // and AttributeUses, which every later step reads.
            _schemaSet.Compile();

            foreach (XmlSchemaElement element in _schemaSet.GlobalElements.Values)
            {
                // An element whose type is anonymous gets a class named after the element. An
                // element with a simple type becomes a plain WsType.
                WsElements.Add(element.ElementSchemaType is XmlSchemaComplexType complexType
                    ? ReadClass(complexType, element.Name)
                    : ReadType(element.ElementSchemaType as XmlSchemaSimpleType, element.Name));
            }

            // Types in the XSD namespace are skipped, so built-in types never turn into classes.
            foreach (var complexType in _schemaSet.GlobalTypes.Values.OfType<XmlSchemaComplexType>().Where(t => t.QualifiedName.Namespace != WsType.XsdNameSpace))
            {
                var wsClass = ReadClass(complexType, complexType.Name);
                // The cache returns the same instance for a type that was already reached through
                // an element. For example, an element Order of named type OrderType gives one
                // class, OrderType, which is listed once.
                if (!WsElements.Contains(wsClass))
                {
                    WsElements.Add(wsClass);
                }
            }

            // Without a port type there are no operations, so WsMethods stays empty while the
            // elements remain readable.
            if (serviceDescription.PortTypes.Count == 0)
            {
                return;
            }

            foreach (Operation operation in serviceDescription.PortTypes[0].Operations)
            {
                WsMethods.Add(new WsMethod { Name = operation.Name, Input = ReadInput(serviceDescription, operation) });
            }
        }

        /// <summary>
        /// One field per message part. A single element part named like the operation is the
        /// "wrapped" form, whose children are the client method's parameters.
        /// </summary>
        private WsClass ReadInput(ServiceDescription serviceDescription, Operation operation)
        {
            var input = new WsClass(operation.Name);
            // The input message is looked up by its local name. An operation without input gets an
            // empty class named after the operation.
            var message = operation.Messages.Input == null ? null : serviceDescription.Messages[operation.Messages.Input.Message.Name];
            if (message == null)
            {
                return input;
            }

            foreach (MessagePart part in message.Parts)
            {
                if (!part.Element.IsEmpty)
                {
                    // A part that refers to an element missing from the compiled schemas stops the
                    // whole read with WsdlReadException.
                    var element = (XmlSchemaElement)_schemaSet.GlobalElements[part.Element];
                    if (element == null)
                    {
                        throw new WsdlReadException("Element not found in the WSDL types: " + part.Element);
                    }

                    // This is the wrapped form: exactly one part, whose element carries the
                    // operation's name and is complex. Its child fields become the parameters in
                    // place of a single wrapper field.
                    if (message.Parts.Count == 1 && element.Name == operation.Name && element.ElementSchemaType is XmlSchemaComplexType wrapper)
                    {
                        // Each field is added as its Copy() rather than as the cached wrapper
                        // class's own field objects, which other references to that class share.
                        input.CopyFields(ReadClass(wrapper, operation.Name).WsFields.Select(f => (WsField)f.Copy()).ToList());
                        return input;
                    }

                    AddField(input, element.ElementSchemaType, element.Name, element);
                }
                else
                {
                    // A part given by type looks first among the schema's global types and then
                    // among the built-in XSD simple types, so xsd:int parts work without a schema
                    // entry.
                    AddField(input, _schemaSet.GlobalTypes[part.Type] as XmlSchemaType ?? XmlSchemaType.GetBuiltInSimpleType(part.Type), part.Name, null);
                }
            }

            return input;
        }

        private WsClass ReadClass(XmlSchemaComplexType complexType, string name)
        {
            // Returning the cached class is what stops a type that contains itself from recursing
            // without end.
            if (_classes.TryGetValue(complexType, out var known))
            {
                return known;
            }

            // An anonymous complex type takes the name passed in, which is the element or field
            // name.
            var wsClass = new WsClass(string.IsNullOrEmpty(complexType.Name) ? name : complexType.Name);
            // The class is cached before its content is read, so a recursive reference met below
            // gets this same, still unfinished instance.
            _classes.Add(complexType, wsClass);

            // Simple content, such as text with attributes, is held as one field for the base type
            // under the SimpleContetFieldValue name, followed by the attribute fields.
            if (complexType.ContentModel is XmlSchemaSimpleContent)
            {
                wsClass.IsSimpleContent = true;
                AddField(wsClass, complexType.BaseXmlSchemaType, WsField.SimpleContetFieldValue, null);
            }

            // After compilation, ContentTypeParticle also includes particles inherited through
            // complex content extension.
            AddParticle(wsClass, complexType.ContentTypeParticle);

            // Attributes become fields after the elements and keep their use, such as required or
            // optional. An attribute whose type cannot be mapped is dropped.
            foreach (XmlSchemaAttribute attribute in complexType.AttributeUses.Values)
            {
                var field = TryCreateField(attribute.AttributeSchemaType, attribute.QualifiedName.Name);
                if (field != null)
                {
                    field.Use = attribute.Use;
                    wsClass.WsFields.Add(field);
                }
            }

            return wsClass;
        }

        private void AddParticle(WsClass wsClass, XmlSchemaParticle particle)
        {
            switch (particle)
            {
                case XmlSchemaElement element:
                    AddField(wsClass, element.ElementSchemaType, element.QualifiedName.Name, element);
                    break;
                // Sequence, choice and all groups, including nested ones, are flattened into the
                // same field list, so every choice member becomes a field. Other particles, such
                // as any, add nothing.
                case XmlSchemaGroupBase group:
                    foreach (var item in group.Items.OfType<XmlSchemaParticle>())
                    {
                        AddParticle(wsClass, item);
                    }
                    break;
            }
        }

        private void AddField(WsClass wsClass, XmlSchemaType schemaType, string name, XmlSchemaElement element)
        {
            var field = TryCreateField(schemaType, name);
            if (field == null)
            {
                return;
            }

            // Only element-based fields get the element's own properties. Attributes and message
            // parts given by type have no element here.
            if (element != null)
            {
                field.SetWsFieldProperties(element);
            }

            wsClass.WsFields.Add(field);
        }

        /// <summary>A field of a value type the runtime does not support is left out (null).</summary>
        private WsField TryCreateField(XmlSchemaType schemaType, string name)
        {
            // A complex type always produces a class field, so the nested class is read, or taken
            // from the cache, right away.
            if (schemaType is XmlSchemaComplexType complexType)
            {
                return new WsFieldClass(ReadClass(complexType, name), name);
            }

            // A WsdlReadException while the WsType is being built only drops this one field, and
            // the rest of the class is still read.
            try
            {
                return new WsFieldType(ReadType(schemaType as XmlSchemaSimpleType, name), name);
            }
            catch (WsdlReadException)
            {
                return null;
            }
        }

        /// <summary>
        /// Maps a simple type onto the XSD name WsType knows: enumerations become "token" with their
        /// values, other restrictions their built-in base type.
        /// </summary>
        private static WsType ReadType(XmlSchemaSimpleType simpleType, string name)
        {
            // A missing simple type gives a WsType with an empty type name.
            if (simpleType == null)
            {
                return new WsType(name, string.Empty);
            }

            // Any enumeration facet turns the type into a "token" that carries the facets,
            // whatever its base type is.
            if (simpleType.Content is XmlSchemaSimpleTypeRestriction restriction && restriction.Facets.OfType<XmlSchemaEnumerationFacet>().Any())
            {
                return new WsType(name, "token", restriction.Facets);
            }

            // The loop walks up the base types until it reaches one in the XSD namespace. For
            // example, a Code type restricting a Short type that restricts xs:string ends at
            // "string".
            var builtIn = simpleType;
            while (builtIn != null && builtIn.QualifiedName.Namespace != WsType.XsdNameSpace)
            {
                builtIn = builtIn.BaseXmlSchemaType as XmlSchemaSimpleType;
            }

            // When no XSD base is reached, the type code names the built-in type instead, and if
            // that also fails the name is empty.
            var typeName = builtIn?.QualifiedName.Name ?? XmlSchemaType.GetBuiltInSimpleType(simpleType.TypeCode)?.QualifiedName.Name ?? string.Empty;
            switch (typeName)
            {
                // anySimpleType is treated like a missing type, with an empty type name.
                case "anySimpleType":
                    return new WsType(name, string.Empty);
                case "token":
                case "normalizedString":
                    // Without enumeration facets these are plain strings.
                    return new WsType(name, "string");
                default:
                    return new WsType(name, typeName);
            }
        }
    }
}
