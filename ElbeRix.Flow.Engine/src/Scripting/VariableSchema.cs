/*
 * Converts variable shapes to XML text and back: one element per variable, named by its kind, with
 * members nested inside records and tables. ToElement and FromElement recurse through the members
 * and undo each other for each of the three kinds, so Create followed by Parse gives back the same
 * names and nesting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>
    /// Writes variables (names and shapes) as XML text and reads them back, e.g. the start
    /// parameters and outputs of a published workflow:
    /// &lt;Variables&gt;&lt;Simple Name="a"/&gt;&lt;Record Name="r"&gt;...&lt;/Record&gt;&lt;Table Name="t"&gt;...&lt;/Table&gt;&lt;/Variables&gt;
    /// </summary>
    public static class VariableSchema
    {
        private const string RootElement = "Variables", NameAttribute = "Name";

        public static string Create(IEnumerable<WorkflowVariable> variables) =>
            new XElement(RootElement, (variables ?? Enumerable.Empty<WorkflowVariable>()).Select(ToElement)).ToString(SaveOptions.DisableFormatting);

        /// <summary>The variables of <paramref name="schema"/>; none for null or empty text.</summary>
        public static IEnumerable<WorkflowVariable> Parse(string schema)
        {
            if (string.IsNullOrWhiteSpace(schema))
            {
                return Enumerable.Empty<WorkflowVariable>();
            }
            // Only the root's direct child elements are read. ToList runs the conversion, and any
            // error it throws, here instead of on later enumeration.
            return XElement.Parse(schema).Elements().Select(FromElement).ToList();
        }

        private static XElement ToElement(WorkflowVariable variable)
        {
            // The TableVariable test comes first, so it wins over the RecordVariable test.
            var kind = variable is TableVariable ? "Table" : variable is RecordVariable ? "Record" : "Simple";
            var element = new XElement(kind, new XAttribute(NameAttribute, variable.Name));
            if (variable is ComplexVariable complex)
            {
                element.Add(complex.Members.Values.Select(ToElement));
            }
            return element;
        }

        private static WorkflowVariable FromElement(XElement element)
        {
            // A missing Name attribute fails with a FormatException, as does an unknown element
            // name in the switch below.
            var name = (string)element.Attribute(NameAttribute) ?? throw new FormatException("Variable without a name in schema");
            switch (element.Name.LocalName)
            {
                case "Simple":
                    return new SimpleVariable(name);
                case "Record":
                    return new RecordVariable(name, element.Elements().Select(FromElement));
                case "Table":
                    return new TableVariable(name, element.Elements().Select(FromElement));
                default:
                    throw new FormatException("Unknown variable kind " + element.Name.LocalName + " in schema");
            }
        }
    }
}
