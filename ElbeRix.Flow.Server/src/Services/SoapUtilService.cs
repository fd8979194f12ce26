/*
 * Converts between SOAP XML and engine trinkets. GetTrinketForVariable walks a workflow variable
 * definition recursively, extending a path of element names from the given root. It resolves each
 * path through GetElement, which matches names in any namespace, and reads table rows from "Row"
 * children as records. MakeAnswerClass goes the other way: it wraps each entry of a trinket space
 * in a SOAP envelope body, naming elements in a data-contract namespace built from a flow
 * identifier. The two variable-definition methods build the same fixed set for every identity
 * passed.
 */
namespace ElbeRix.Flow.Server.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using ElbeRix.Flow.Engine.Extensions;
    using ElbeRix.Flow.Engine.Model.Variables;
    using ElbeRix.Flow.Engine.Runtime;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Framework;
    using ElbeRix.Framework.Extensions;

    public static class SoapUtilService
    {
        public static IEnumerable<WorkflowVariable> GetResultVariablesForIdentity(string soapIdentity)
        {
            // Result definition: one simple value, a record with two simple members, and the
            // Persons table.
            var variables = new WorkflowVariableCollection(
                new SimpleVariable("StringValue"),
                new RecordVariable("ObjectOne",
                    new SimpleVariable("BoolValue"),
                    new SimpleVariable("StringValue")),
                new TableVariable("Persons", "Age", "Name"));
            return variables;
        }

        public static IEnumerable<WorkflowVariable> GetArgumentVariablesForIdentity(string soapIdentity)
        {
            // Argument definition nests records three levels below ObjectOne (ObjectThree, then
            // ObjectFour), so reading it drives the record branch of GetTrinketForVariable
            // recursively at each depth.
            var variables = new WorkflowVariableCollection(
                new SimpleVariable("StringValue"),
                new RecordVariable("ObjectOne",
                    new SimpleVariable("BoolValue"),
                    new SimpleVariable("StringValue"),
                    new RecordVariable("ObjectTwo", "BoolValue", "StringValue"),
                    new RecordVariable("ObjectThree",
                        new SimpleVariable("BoolValue"),
                        new SimpleVariable("StringValue"),
                        new RecordVariable("ObjectFour",
                            "BoolValue", "StringValue"))),
                new TableVariable("Persons", "Age", "Name"),
                new RecordVariable("EmptyObject", "BoolValue", "StringValue"),
                new TableVariable("Companies", "Serial", "Name")
            );
            return variables;
        }

        /// <summary>
        /// Converts the XProperty <paramref name="element"/> into the right Trinket based on the <paramref name="variable"/>
        /// </summary>
        /// <param name="element">The xml element to convert</param>
        /// <param name="path">The path of the element. The parent in the XML document. </param>
        /// <param name="variable">The variable of the expected result property</param>
        /// <returns>A Trinket containing all the data of the element</returns>
        public static async Task<Trinket> GetTrinketForVariable(XElement element, List<string> path, WorkflowVariable variable)
        {
            // Each branch copies the path before appending the variable name, because GetElement
            // removes names from the list it receives; sharing one list between siblings would
            // leave later lookups with a consumed path.
            if (variable.AsSimple() != null) // simple variable
            {
                var newPath = new List<string>(path);
                newPath.Add(variable.Name);
                // A missing element becomes an empty string, not null; for example, variable
                // StringValue with an empty path reads the child StringValue of element, or "" if
                // there is none.
                return StringTrinket.Create(GetSimpleValue(element, newPath) ?? string.Empty);
            }
            else if (variable.AsRecord() != null) // complex variable with one or more child
            {
                var newPath = new List<string>(path);
                newPath.Add(variable.Name);
                // Every member is resolved against the same root with the record name appended, so
                // ObjectOne.BoolValue is read from element/ObjectOne/BoolValue. A missing record
                // element is not detected here: its simple members come back as empty strings and
                // its table members as null.
                return new RecordTrinket(await variable.AsRecord().Members.Values
                    .ToDictionaryAsync(
                        newVariable => newVariable.Name,
                        newVariable => GetTrinketForVariable(element, newPath, newVariable))
                    .ConfigureAwait(false));
            }
            else if (variable.AsTable() != null) // table variable
            {
                var newPath = new List<string>(path);
                newPath.Add(variable.Name);
                // An absent table element makes this branch return null instead of an empty table.
                var tableElement = GetElement(element, newPath);
                if (tableElement != null)
                {
                    // The row record has the table's columns as its members, so each row is read
                    // like a record named Row.
                    RecordVariable rowRecordVariable = variable.AsTable().ToRowVariable("Row");
                    IList<RecordTrinket> recordTrinkets = new List<RecordTrinket>();

                    // A table element with no children still yields a table with the column names
                    // and zero rows.
                    if (tableElement.HasElements)
                    {
                        foreach (var row in tableElement.ElementsAnyNS("Row"))
                        {
                            // Placing the row under a temporary root lets the record branch find
                            // it with an empty starting path: each column is then read at
                            // Row/column beneath that root, exactly like a top-level record named
                            // Row.
                            var tempRoot = new XElement("TemporaryRootForRow");
                            tempRoot.Add(row);
                            var trinket = await GetTrinketForVariable(tempRoot, new List<string>(), rowRecordVariable).ConfigureAwait(false);
                            if (trinket != null)
                            {
                                recordTrinkets.Add(trinket.AsRecord());
                            }
                        }
                    }

                    using (var reader = new RecordTrinketEnumerableReader(recordTrinkets, rowRecordVariable.Members.Keys))
                    {
                        return new TableTrinket(await MemoryTableTrinketDataProvider.FromReader(reader, rowRecordVariable.Members.Keys));
                    }
                }
                else
                    return null;
            }

            // Any variable kind other than simple, record or table ends here.
            throw new NotImplementedException("Other variable types not supported.");
        }

        /// <summary>
        /// Gets the simple value of an element by path.
        /// </summary>
        /// <param name="element">A XElement</param>
        /// <param name="path">A list of names to define the path </param>
        /// <returns>The value as string</returns>
        private static string GetSimpleValue(XElement element, IList<string> path)
        {
            // Null when any name along the path has no matching child.
            return GetElement(element, path)?.Value;
        }

        /// <summary>
        /// Gets an element by <paramref name="path"/>.
        /// </summary>
        /// <param name="element">Element in the XML document. </param>
        /// <param name="path">Path of the element. </param>
        private static XElement GetElement(XElement element, IList<string> path)
        {
            // The path must be non-empty, since First throws on an empty list. Each call consumes
            // one name, so ["ObjectOne","BoolValue"] finds ObjectOne, then recurses with
            // ["BoolValue"]. A successful lookup leaves the caller's list empty; a miss leaves it
            // partly consumed.
            var resultElement = element.ElementAnyNS(path.First());
            path.RemoveAt(0);
            
            if (resultElement == null) return null;
            if (path.Count != 0) 
                return GetElement(resultElement, path);
            
            return resultElement;
        }

        public class MakeAnswerClass
        {
            private readonly XNamespace nsDataContract;
            private readonly XNamespace nsEnvelope= "http://schemas.xmlsoap.org/soap/envelope/";

            public MakeAnswerClass(string flowIdentifier)
            {
                // The data-contract namespace is the fixed prefix followed by the flow identifier
                // and the DataContractSchema suffix; every answer element except the envelope,
                // body and response wrapper uses it.
                nsDataContract = $"http://schemas.datacontract.org/2004/07/{flowIdentifier}DataContractSchema";
            }

            /// <summary>
            /// Creates an answer XelementDocument for HTTP POST calls. 
            /// </summary>
            /// <param name="trinketSpace">The answer space of the executed workflow.</param>
            /// <returns>An XElement with the answer based on the trinketSpace.</returns>
            public async ValueTask<XElement> CreateAnswerFromTrinketSpace(ITrinketSpace trinketSpace)
            {
                var envelopeElement = new XElement(nsEnvelope + "Envelope");
                var bodyElement = new XElement(nsEnvelope + "Body");
                envelopeElement.Add(bodyElement);
                // The response wrapper has no namespace, unlike the envelope and body around it.
                var responseElement = new XElement("ExecuteWorkflowResponse");
                bodyElement.Add(responseElement);

                // Each top-level trinket becomes one child of the response, named after its key in
                // the space.
                var trinkets = await trinketSpace.ToReadOnlyDictionary();
                foreach (var item in trinkets)
                {
                    var element = await ElementFromTrinket(item.Key, item.Value);
                    if (element != null)
                        responseElement.Add(element);
                }

                return envelopeElement;
            }

            /// <summary>
            /// Converts an Engine trinket to an XElement for the Soap answer
            /// </summary>
            /// <param name="trinketName">The name of the trinket</param>
            /// <param name="trinket">The trinket to convert</param>
            public async ValueTask<XElement> ElementFromTrinket(string trinketName, Trinket trinket)
            {
                // Records and tables recurse into this method, so nested members carry the same
                // namespace at every depth.
                XElement el = new XElement(nsDataContract + trinketName);
                switch(trinket.VariableType)
                {
                    case WorkflowVariable.VariableType.Simple:
                        // The native value is added as element content, which LINQ to XML writes
                        // out as text.
                        var value = trinket.ToNativeType();
                        el.Add(value);
                        break;
                    case WorkflowVariable.VariableType.Record:
                        var recordTrinket = trinket.AsRecord();
                        // Each record member becomes a child element named by its key.
                        foreach (var keyValuePair in recordTrinket.ToDictionary())
                        {
                            var innerEl = await ElementFromTrinket(keyValuePair.Key, keyValuePair.Value).ConfigureAwait(false);
                            if (innerEl != null)
                            {
                                el.Add(innerEl);
                            }
                        }
                        break;
                    case WorkflowVariable.VariableType.Table:
                        var table = trinket.AsTable();
                        var tableReader = await table.GetReader();
                        // Each table row becomes a Row element with one child per column, the same
                        // shape that GetTrinketForVariable reads for tables.
                        await foreach (var innerElement in tableReader.ToRecordTrinkets(table.FieldNames))
                        {
                            var innerEl = await ElementFromTrinket("Row", innerElement).ConfigureAwait(false);
                            if (innerEl != null)
                            {
                                el.Add(innerEl);
                            }
                        }
                        break;
                    case WorkflowVariable.VariableType.Tuple:
                        throw new NotImplementedException("No support for Tuple");
                    default:
                        // Any variable type not listed above throws.
                        throw new ArgumentOutOfRangeException(); 
                }
                return el;
            }
        }
    }
}
