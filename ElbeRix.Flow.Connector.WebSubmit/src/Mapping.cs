using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.WebSubmit
{
    /// <summary>
    /// Abstract mapping class, publicly construct using the <see cref="Mapping.Create(XElement)"/> factory methods
    /// or the public constructors of the inheritors.
    /// </summary>
    public abstract class Mapping
    {
        public abstract XElement ToXElement(XNamespace ns);

        public VariableUsage VariableReference { get; protected set; }

        protected Mapping()
        {
        }

        /// <summary>
        /// The attribute decides the type: "variable" wins over "record", which wins over
        /// "recordSet"; an element with none of them throws.
        /// </summary>
        public static Mapping Create(XElement el)
        {
            if (el.Attribute("variable") != null)
                return new SimpleMapping(el);
            else if (el.Attribute("record") != null)
                return new RecordMapping(el);
            else if (el.Attribute("recordSet") != null)
                return new RecordSetMapping(el);
            throw new ArgumentException("Unable to test for mapping type when creating mapping");
        }

        public static Mapping Create(VariableUsage reference, string formField)
        {
            // Only simple and record usages are accepted here; record sets need the overload
            // taking field mappings.
            if (reference.ExpectedType == WorkflowVariable.VariableType.Simple)
                return new SimpleMapping(reference, formField);
            else if (reference.ExpectedType == WorkflowVariable.VariableType.Record)
                return new RecordMapping(reference, formField);
            throw new ArgumentException("Unable to instanciate a Mapping from type " + reference.GetType().Name);
        }

        public static Mapping Create(VariableUsage reference, IDictionary<string, string> fieldMappings)
        {
            if (reference.ExpectedType == WorkflowVariable.VariableType.RecordSet)
                return new RecordSetMapping(reference, fieldMappings);
            throw new ArgumentException("Unable to instanciate a Mapping from type " + reference.GetType().Name);
        }
    }

    #region SimpleMapping

    /// <summary>
    /// Simple mapping of variableName to a string form field
    /// </summary>
    public class SimpleMapping : Mapping
    {
        internal SimpleMapping()
        {
        }

        /// <summary>
        /// Construct by xml.
        /// </summary>
        /// <param name="el">Mapping element</param>
        public SimpleMapping(XElement el)
        {
            var variableAttr = el.Attribute("variable");
            var formFieldAttr = el.Attribute("formField");

            // Only formField is checked; a missing "variable" attribute fails when its value is
            // read.
            if (formFieldAttr == null)
                throw new ArgumentException("Mapping element is missing 'formField' attribute");

            VariableReference = new VariableUsage(WorkflowVariable.VariableType.Simple, variableAttr.Value);
            FormField = formFieldAttr.Value;
        }

        /// <summary>
        /// Construct by variable reference and formfield.
        /// </summary>
        /// <param name="reference">Variable reference</param>
        /// <param name="formField">Name of form field</param>
        public SimpleMapping(VariableUsage reference, string formField)
        {
            VariableReference = reference;
            FormField = formField;
        }

        /// <summary>
        /// The name of the form field being mapped from.
        /// </summary>
        public string FormField { get; internal set; }

        /// <summary>
        /// Serialize this mapping.
        /// </summary>
        public override XElement ToXElement(XNamespace ns)
        {
            return new XElement(ns + "mapping",
                new XAttribute("variable", VariableReference.RootName),
                new XAttribute("formField", FormField)
            );
        }

        public override string ToString()
        {
            return string.Format("{0} → {1}", VariableReference, FormField);
        }
    }

    #endregion

    #region RecordMapping

    /// <summary>
    /// Inherits the <see cref="SimpleMapping"/> but implicitly adds a 'recordField' attribute to the xml mapping.
    /// </summary>
    public class RecordMapping : SimpleMapping
    {
        /// <summary>
        /// Construct by xml
        /// </summary>
        /// <param name="el">Mapping element</param>
        public RecordMapping(XElement el)
        {
            // Without a "record" attribute the constructor returns early, leaving
            // VariableReference and FormField unset.
            var recordAttr = el.Attribute("record");

            // record name might be in the instantiating XML so use that if specified
            if (recordAttr == null)
                return;

            var recordFieldAttr = el.Attribute("recordField");
            var formFieldAttr = el.Attribute("formField");

            if (recordFieldAttr == null)
                throw new ArgumentException("Mapping element is missing 'recordField' attribute");
            if (formFieldAttr == null)
                throw new ArgumentException("Mapping element is missing 'formField' attribute");

            // The path holds the record name then the field name; ToXElement reads them back from
            // indexes 0 and 1.
            VariableReference = new VariableUsage(WorkflowVariable.VariableType.Record,
                new List<string> {recordAttr.Value, recordFieldAttr.Value});
            FormField = formFieldAttr.Value;
        }

        /// <summary>
        /// Construct by variable reference and formfield.
        /// </summary>
        /// <param name="reference">Variable reference</param>
        /// <param name="formField">Name of form field</param>
        public RecordMapping(VariableUsage reference, string formField) : base(reference, formField)
        {
        }


        public override XElement ToXElement(XNamespace ns)
        {
            // Expects a two-element path, as built from XML; a shorter path throws when
            // serialized.
            return new XElement(ns + "mapping",
                new XAttribute("record", VariableReference.Path[0]),
                new XAttribute("recordField", VariableReference.Path[1]),
                new XAttribute("formField", FormField)
            );
        }
    }

    #endregion

    #region RecordSetMapping

    /// <summary>
    /// Maps a variable to form fields.
    /// </summary>
    public class RecordSetMapping : Mapping
    {
        public RecordSetMapping(XElement el)
        {
            var recordAttr = el.Attribute("recordSet");

            // find all field elements with a valid column and formField attribute
            // then turn them into a column:formField dictionary
            FieldMappings = el.Elements().Where(fEl => fEl.Name.LocalName == "field"
                                                       && fEl.Attribute("column") != null
                                                       && fEl.Attribute("formField") != null)
                .ToDictionary(fEl => fEl.Attribute("formField").Value, fEl => fEl.Attribute("column").Value);

            // A record set mapping needs at least one valid field element.
            if (!FieldMappings.Any())
                throw new ArgumentException("Mapping element is missing valid 'field' sub elements.");

            // create the actual variable usage
            VariableReference = new VariableUsage(WorkflowVariable.VariableType.RecordSet, recordAttr.Value);
        }

        public RecordSetMapping(VariableUsage reference, IDictionary<string, string> fieldMappings)
        {
            // Copies the given mappings so later changes to the caller's dictionary do not affect
            // this mapping.
            FieldMappings = new Dictionary<string, string>(fieldMappings);
            VariableReference = reference;
        }

        public IReadOnlyDictionary<string, string> FieldMappings { get; private set; }

        public override XElement ToXElement(XNamespace ns)
        {
            var usage = VariableReference;
            var root = new XElement(ns + "mapping",
                new XAttribute("recordSet", usage.RootName)
            );

            foreach (var fieldMapping in FieldMappings)
            {
                // Key and value swap back into column and formField so serialized XML matches what
                // the XML constructor reads.
                root.Add(new XElement(ns + "field",
                    new XAttribute("column", fieldMapping.Value),
                    new XAttribute("formField", fieldMapping.Key)));
            }

            return root;
        }

        public override string ToString()
        {
            var usage = VariableReference;
            // Lists form fields comma-separated, e.g. keys "a" and "b" give "*Rows → [a, b]".
            return string.Format("*{0} → [{1}]", usage.RootName, FieldMappings.Keys.Aggregate(string.Empty,
                (result, current) =>
                    result + string.Format(string.IsNullOrEmpty(result) == true ? "{0}" : ", {0}", current)));
        }

        /// <summary>
        /// Throws if formFieldName is not a mapped form field.
        /// </summary>
        public string ToString(string formFieldName)
        {
            return string.Format("*{0}.{1} → {2}", VariableReference.RootName,
                FieldMappings[formFieldName],
                formFieldName);
        }
    }

    #endregion
}
