/*
 * Base for the fields of a WsClass. It holds the occurrence, nillable, default and annotation
 * facets read from an XSD element, plus the field's current Value. Occurrence bounds stay at -1
 * until SetWsFieldProperties copies them from the schema element. Subclasses call
 * CopyWsFieldProperties from Copy to carry these facets over to the new field.
 */
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.WsRuntime.WsdlRead;
using System.Linq;
using System.Xml.Schema;

namespace ElbeRix.Flow.WsRuntime.WsElements
{
    public abstract class WsField : WsElement
    {
        public const string SimpleContetFieldValue = "Value";
        private const decimal OccurNotDefined = -1;

        public TypeOrScriptValue Value { get; set; }

        public XmlSchemaUse Use { get; set; }

        public decimal MinOccur { get; private set; }

        public decimal MaxOccur { get; private set; }

        public bool Nullable { get; private set; }

        public string Annotation { get; private set; }

        public object DefaultValue { get; set; }

        public bool IsKey
        {
            get
            {
                return Annotation == "Unique Key Component";
            }
        }

        public bool IsArray
        {
            get
            {
                // Unset bounds (-1) and a bound of 1 are not arrays; an unbounded maxOccurs reads
                // as decimal.MaxValue and is.
                return MaxOccur > 1;
            }
        }

        protected WsField()
        {
            Value = new TypeOrScriptValue();
            MinOccur = OccurNotDefined;
            MaxOccur = OccurNotDefined;
            Use = XmlSchemaUse.None;
            Nullable = false;
            Annotation = null;
        }

        public void SetWsFieldProperties(XmlSchemaElement element)
        {
            MinOccur = element.MinOccurs;
            MaxOccur = element.MaxOccurs;
            Nullable = element.IsNillable;
            DefaultValue = element.DefaultValue;
            if (element.Annotation == null)
            {
                return;
            }

            // Only the first documentation item and its first markup node are used, and the
            // annotation text is that node's Value.
            var documentation = element.Annotation.Items.OfType<XmlSchemaDocumentation>().FirstOrDefault();
            if (documentation == null)
            {
                return;
            }

            var markup = documentation.Markup.FirstOrDefault();
            if (markup != null)
            {
                Annotation = markup.Value;
            }
        }

        /// <summary>
        /// Copies from this field into element. Value is not copied, so the copy keeps the fresh
        /// Value its constructor made.
        /// </summary>
        protected void CopyWsFieldProperties(WsField element)
        {
            element.MinOccur = MinOccur;
            element.MaxOccur = MaxOccur;
            element.Annotation = Annotation;
            element.Use = Use;
            element.Nullable = Nullable;
            element.DefaultValue = DefaultValue;
        }
    }
}
