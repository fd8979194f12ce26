/*
 * Builds a WSDL document, returned as a string, that describes one SOAP operation for a workflow.
 * The request and response shapes come from the workflow's input and output variable collections.
 * The static entry point creates a fresh GeneratorInstance for each call. That instance derives
 * every name and namespace from the service identifier in its constructor, then assembles the
 * definitions element in this order: types, messages, portType, binding, service. The types
 * section holds a fixed serialization schema plus a generated contract schema. Variables are
 * walked recursively, and each record or table gets a named complex type and a matching global
 * element, named by its path from "input" or "output".
 */
using ElbeRix.Flow.Engine.Model.Variables;
using System;
using System.Xml.Linq;

namespace ElbeRix.Flow.Server.Services
{
	public static class WsdlGeneratorService
	{
		/// <summary>
		/// Each call builds a new generator, so nothing, including the random prefix source,
		/// carries over between calls. A Binary or unrecognised variable type anywhere in either
		/// collection makes the call throw instead of returning partial WSDL.
		/// </summary>
		public static string WsdlForFlow(
			string workflowServiceIdentifier,
			WorkflowVariableCollection input,
			WorkflowVariableCollection output)
		{
			var generator = new GeneratorInstance(workflowServiceIdentifier, input, output);
			return generator.Generate();
		}

		#region GeneratorInstance

		/// <summary>
		/// Holds the names derived from one service identifier and the two variable collections.
		/// Its private methods append sections to a shared definitions element, and the variable
		/// walkers append type definitions to a shared contract schema element passed down as
		/// rootElement.
		/// </summary>
		private class GeneratorInstance
		{
			/// <summary>
			/// Fixed XML Schema for the serialization namespace: nillable global elements for
			/// primitive XSD types, char, duration and guid simple types, and the FactoryType, Id
			/// and Ref attributes. It is placed first under types so that the contract schema's
			/// import of that namespace has a matching schema in the same document.
			/// </summary>
			private const string serializationSchemaString =
				@"<xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"" xmlns:tns=""http://schemas.microsoft.com/2003/10/Serialization/"" attributeFormDefault=""qualified"" elementFormDefault=""qualified"" targetNamespace=""http://schemas.microsoft.com/2003/10/Serialization/""><xs:element name=""anyType"" nillable=""true"" type=""xs:anyType""/><xs:element name=""anyURI"" nillable=""true"" type=""xs:anyURI""/><xs:element name=""base64Binary"" nillable=""true"" type=""xs:base64Binary""/><xs:element name=""boolean"" nillable=""true"" type=""xs:boolean""/><xs:element name=""byte"" nillable=""true"" type=""xs:byte""/><xs:element name=""dateTime"" nillable=""true"" type=""xs:dateTime""/><xs:element name=""decimal"" nillable=""true"" type=""xs:decimal""/><xs:element name=""double"" nillable=""true"" type=""xs:double""/><xs:element name=""float"" nillable=""true"" type=""xs:float""/><xs:element name=""int"" nillable=""true"" type=""xs:int""/><xs:element name=""long"" nillable=""true"" type=""xs:long""/><xs:element name=""QName"" nillable=""true"" type=""xs:QName""/><xs:element name=""short"" nillable=""true"" type=""xs:short""/><xs:element name=""string"" nillable=""true"" type=""xs:string""/><xs:element name=""unsignedByte"" nillable=""true"" type=""xs:unsignedByte""/><xs:element name=""unsignedInt"" nillable=""true"" type=""xs:unsignedInt""/><xs:element name=""unsignedLong"" nillable=""true"" type=""xs:unsignedLong""/><xs:element name=""unsignedShort"" nillable=""true"" type=""xs:unsignedShort""/><xs:element name=""char"" nillable=""true"" type=""tns:char""/><xs:simpleType name=""char""><xs:restriction base=""xs:int""/></xs:simpleType><xs:element name=""duration"" nillable=""true"" type=""tns:duration""/><xs:simpleType name=""duration""><xs:restriction base=""xs:duration""><xs:pattern value=""\-?P(\d*D)?(T(\d*H)?(\d*M)?(\d*(\.\d*)?S)?)?""/><xs:minInclusive value=""-P10675199DT2H48M5.4775808S""/><xs:maxInclusive value=""P10675199DT2H48M5.4775807S""/></xs:restriction></xs:simpleType><xs:element name=""guid"" nillable=""true"" type=""tns:guid""/><xs:simpleType name=""guid""><xs:restriction base=""xs:string""><xs:pattern value=""[\da-fA-F]{8}-[\da-fA-F]{4}-[\da-fA-F]{4}-[\da-fA-F]{4}-[\da-fA-F]{12}""/></xs:restriction></xs:simpleType><xs:attribute name=""FactoryType"" type=""xs:QName""/><xs:attribute name=""Id"" type=""xs:ID""/><xs:attribute name=""Ref"" type=""xs:IDREF""/></xs:schema>";

			private readonly string _executeWorkflowRequestName;
			private readonly string _executeWorkflowResponseName;
			private readonly string _portTypeName;
			private readonly string _bindingName;
			private readonly string _operationName;
			private readonly WorkflowVariableCollection _input;
			private readonly WorkflowVariableCollection _output;
			private readonly string _workflowServiceIdentifier;
			private readonly string _targetNameSpace;
			private readonly string _contractNameSpace;
			private readonly NameSpace _namespaces;
			readonly Random _random;

			public GeneratorInstance(
				string workflowServiceIdentifier,
				WorkflowVariableCollection input,
				WorkflowVariableCollection output)
			{
				// Parsed here rather than shared statically, so each generator owns its own
				// element tree to attach under its types element.
				_serializationSchemaElement = XElement.Parse(serializationSchemaString);
				_workflowServiceIdentifier = workflowServiceIdentifier;
				_output = output;
				_input = input;
				_executeWorkflowRequestName = "ExecuteWorkflowRequest";
				_executeWorkflowResponseName = "ExecuteWorkflowResponse";
				// For identifier "Order" these become "Order_PortType" and "Order_Binding". Later
				// attribute values refer to them as "tns:Order_PortType" and "tns:Order_Binding",
				// which resolve through the tns prefix bound to the target namespace on the root.
				_portTypeName = workflowServiceIdentifier + "_PortType";
				_bindingName = workflowServiceIdentifier + "_Binding";
				_operationName = "ExecuteWorkflow";
				// Both namespaces embed the identifier, so WSDLs for different workflows do not
				// share type namespaces. The contract namespace becomes the generated schema's
				// targetNamespace and is bound to the ctr prefix on the root.
				_targetNameSpace = "http://www.elberix.se/" + _workflowServiceIdentifier + "Service.wsdl";
				_contractNameSpace = "http://schemas.datacontract.org/2004/07/" + _workflowServiceIdentifier +
									 "DataContractSchema";
				_random = new Random();

				// Holding XNamespace values lets elements be named as namespace plus local name,
				// e.g. _namespaces.wsdl + "binding".
				_namespaces = new NameSpace
				{
					soap = "http://schemas.xmlsoap.org/wsdl/soap/",
					wsdlTns = _targetNameSpace,
					xs = "http://www.w3.org/2001/XMLSchema",
					wsdl = "http://schemas.xmlsoap.org/wsdl/",
				};
			}

			public string Generate()
			{
				var definitionsElement = new XElement(_namespaces.wsdl + "definitions");
				definitionsElement.Add(new XAttribute("name", _workflowServiceIdentifier + "Service"));
				definitionsElement.Add(new XAttribute("targetNamespace", _targetNameSpace));
				// These declarations matter because several attribute values, such as "tns:..."
				// and "ctr:ExecuteFlow", are plain strings that a reader resolves only through the
				// prefixes declared here.
				definitionsElement.Add(new XAttribute(XNamespace.Xmlns + "wsdl", "http://schemas.xmlsoap.org/wsdl/"));
				definitionsElement.Add(new XAttribute(XNamespace.Xmlns + "soap", "http://schemas.xmlsoap.org/wsdl/soap/"));
				definitionsElement.Add(new XAttribute(XNamespace.Xmlns + "tns", _targetNameSpace));
				definitionsElement.Add(new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
				definitionsElement.Add(new XAttribute(XNamespace.Xmlns + "ctr", _contractNameSpace));

				// The call order fixes the order of sections in the output: types, then messages,
				// then portType, with binding and service appended below.
				AddTypesElement(definitionsElement);
				AddMessageElements(definitionsElement);
				AddPortTypesElement(definitionsElement);

				var bindingElement = new XElement(_namespaces.wsdl + "binding");
				bindingElement.Add(new XAttribute("name", _bindingName));
				bindingElement.Add(new XAttribute("type", "tns:" + _portTypeName));
				var bindingSoapBindingElement = new XElement(_namespaces.soap + "binding");
				// Declares rpc style over SOAP-over-HTTP transport; the input and output bodies
				// below are then marked literal.
				bindingSoapBindingElement.Add(new XAttribute("style", "rpc"));
				bindingSoapBindingElement.Add(new XAttribute("transport", "http://schemas.xmlsoap.org/soap/http"));
				bindingElement.Add(bindingSoapBindingElement);

				var operationBindingElement = new XElement(_namespaces.wsdl + "operation");
				operationBindingElement.Add(new XAttribute("name", _operationName));
				var operationSoapOperationElement = new XElement(_namespaces.soap + "operation");
				// The soapAction value is simply the operation name, "ExecuteWorkflow".
				operationSoapOperationElement.Add(new XAttribute("soapAction", _operationName));
				operationBindingElement.Add(operationSoapOperationElement);
				var inputElement = new XElement(_namespaces.wsdl + "input");
				ApplySoapBody(inputElement);
				operationBindingElement.Add(inputElement);
				var outputElement = new XElement(_namespaces.wsdl + "output");
				ApplySoapBody(outputElement);
				operationBindingElement.Add(outputElement);
				bindingElement.Add(operationBindingElement);

				definitionsElement.Add(bindingElement);

				var serviceElement = new XElement(_namespaces.wsdl + "service");
				serviceElement.Add(new XAttribute("name", _workflowServiceIdentifier + "_Service"));
				// Adds a readable label such as "WSDL File for OrderService" inside the service
				// element.
				serviceElement.Add(new XElement("documentation", "WSDL File for " + _workflowServiceIdentifier + "Service"));
				var portElement = new XElement(_namespaces.wsdl + "port");
				portElement.Add(new XAttribute("binding", "tns:" + _bindingName));
				portElement.Add(new XAttribute("name", _workflowServiceIdentifier + "_Port"));
				var soapAddressElement = new XElement(_namespaces.soap + "address");
				// The endpoint is a fixed local-host path with the identifier appended as its last
				// segment, so a client sees that address unless it overrides the location.
				soapAddressElement.Add(new XAttribute("location",
					"http://localhost/ElbeRix.Flow.Server/rpc/soap/" + _workflowServiceIdentifier + "/"));
				portElement.Add(soapAddressElement);
				serviceElement.Add(portElement);

				definitionsElement.Add(serviceElement);
				return definitionsElement.ToString();
			}

			/// <summary>
			/// Declares the single operation and links its input and output to the two message
			/// names created in AddMessageElements. Those names must stay identical in both places.
			/// </summary>
			private void AddPortTypesElement(XElement definitionsElement)
			{
				var portTypeElement = new XElement(_namespaces.wsdl + "portType");
				portTypeElement.Add(new XAttribute("name", _portTypeName));
				var operationElement = new XElement(_namespaces.wsdl + "operation");
				operationElement.Add(new XAttribute("name", _operationName));
				var inputElement = new XElement(_namespaces.wsdl + "input");
				inputElement.Add(new XAttribute("message", "tns:" + _executeWorkflowRequestName));
				operationElement.Add(inputElement);
				var outputElement = new XElement(_namespaces.wsdl + "output");
				outputElement.Add(new XAttribute("message", "tns:" + _executeWorkflowResponseName));
				operationElement.Add(outputElement);
				portTypeElement.Add(operationElement);

				definitionsElement.Add(portTypeElement);
			}

			private readonly XElement _serializationSchemaElement;

			/// <summary>
			/// Builds the types section. The contract schema gets an import of the serialization
			/// namespace, then an ExecuteFlow element for the input variables and an
			/// ExecuteFlowResponse element for the outputs. Complex types for records and tables
			/// are appended to the same schema while those elements are populated.
			/// </summary>
			private void AddTypesElement(XElement definitionsElement)
			{
				var typesElement = new XElement(_namespaces.wsdl + "types");
				typesElement.Add(_serializationSchemaElement);

				var schemaElement = new XElement(_namespaces.xs + "schema");
				schemaElement.Add(new XAttribute(XNamespace.Xmlns + "xs", "http://www.w3.org/2001/XMLSchema"));
				// Inside this schema, tns is bound to the contract namespace rather than the WSDL
				// target namespace. That way nested type references like "tns:input_Customer"
				// resolve to types defined in this same schema.
				schemaElement.Add(new XAttribute(XNamespace.Xmlns + "tns", _contractNameSpace));
				schemaElement.Add(new XAttribute("elementFormDefault", "qualified"));
				schemaElement.Add(new XAttribute("targetNamespace", _contractNameSpace));

				typesElement.Add(schemaElement);

				var importElement = new XElement(_namespaces.xs + "import");
				// The schema imports the serialization namespace defined by the sibling schema.
				importElement.Add(new XAttribute("namespace", "http://schemas.microsoft.com/2003/10/Serialization/"));
				schemaElement.Add(importElement);

				var executeFlowElement = new XElement(_namespaces.xs + "element");
				executeFlowElement.Add(new XAttribute("name", "ExecuteFlow"));

				var executeFlowComplexTypeElement = new XElement(_namespaces.xs + "complexType");
				// The "input" and "output" path roots keep type names from the two collections
				// apart. For example, a record named Customer in both yields input_Customer and
				// output_Customer.
				PopulateMessageParams(executeFlowComplexTypeElement, schemaElement, _input, "input");

				executeFlowElement.Add(executeFlowComplexTypeElement);
				schemaElement.Add(executeFlowElement);

				var executeFlowResponseElement = new XElement(_namespaces.xs + "element");
				executeFlowResponseElement.Add(new XAttribute("name", "ExecuteFlowResponse"));

				var executeFlowResponseComplexTypeElement = new XElement(_namespaces.xs + "complexType");
				PopulateMessageParams(executeFlowResponseComplexTypeElement, schemaElement, _output, "output");

				executeFlowResponseElement.Add(executeFlowResponseComplexTypeElement);
				schemaElement.Add(executeFlowResponseElement);

				definitionsElement.Add(typesElement);
			}

			/// <summary>
			/// Each message has one part named "parameters" that points at a schema element through
			/// the ctr prefix. Those element names must match the ones created in AddTypesElement.
			/// </summary>
			private void AddMessageElements(XElement definitionsElement)
			{
				var executeFlowRequestMessageElement = new XElement(_namespaces.wsdl + "message");
				executeFlowRequestMessageElement.Add(new XAttribute("name", _executeWorkflowRequestName));
				var executeFlowRequestPartElement = new XElement(_namespaces.wsdl + "part");
				executeFlowRequestPartElement.Add(new XAttribute("name", "parameters"));
				executeFlowRequestPartElement.Add(new XAttribute("element", "ctr:ExecuteFlow"));
				executeFlowRequestMessageElement.Add(executeFlowRequestPartElement);
				definitionsElement.Add(executeFlowRequestMessageElement);

				var executeFlowResponseMessageElement = new XElement(_namespaces.wsdl + "message");
				executeFlowResponseMessageElement.Add(new XAttribute("name", _executeWorkflowResponseName));
				var executeFlowResponsePartElement = new XElement(_namespaces.wsdl + "part");
				executeFlowResponsePartElement.Add(new XAttribute("name", "parameters"));
				executeFlowResponsePartElement.Add(new XAttribute("element", "ctr:ExecuteFlowResponse"));
				executeFlowResponseMessageElement.Add(executeFlowResponsePartElement);
				definitionsElement.Add(executeFlowResponseMessageElement);
			}

			private void ApplySoapBody(XElement xElement)
			{
				var soapBodyElement = new XElement(_namespaces.soap + "body");
				soapBodyElement.Add(new XAttribute("use", "literal"));
				xElement.Add(soapBodyElement);
			}

			/// <summary>
			/// Adds one sequence to the parent and one element per variable, in the collection's
			/// order. An empty collection still produces an empty sequence.
			/// </summary>
			private void PopulateMessageParams(XElement parentElement, XElement rootElement,
				WorkflowVariableCollection variableCollection, string path)
			{
				var sequenceElement = new XElement(_namespaces.xs + "sequence");
				parentElement.Add(sequenceElement);

				foreach (var v in variableCollection)
				{
					GenerateElementsForVariable(sequenceElement, rootElement, v, path);
				}
			}

			private void GenerateElementsForVariable(XElement parentElement, XElement rootElement,
				WorkflowVariable wfVar, string path)
			{
				// The type name is the path joined with underscores, e.g. path "input" and
				// variable "Customer" give "input_Customer".
				string localPath = path + "_" + wfVar.Name;
				// The prefix is "A" followed by a number from 0 to 99999. It is declared on the
				// element itself and bound to the contract namespace, so "A123:input_Customer"
				// names the same type that "tns:input_Customer" would.
				string nameSpaceQualifier = "A" + _random.Next(0, 100000);

				switch (wfVar.Type)
				{
					// Strings map to an optional, nillable xs:string element. A null variable name
					// becomes an empty name attribute.
					case WorkflowVariable.VariableType.String:
						var stringValueElement = new XElement(_namespaces.xs + "element");
						stringValueElement.Add(new XAttribute("minOccurs", 0));
						stringValueElement.Add(new XAttribute("name", wfVar.Name ?? ""));
						stringValueElement.Add(new XAttribute("nillable", "true"));
						stringValueElement.Add(new XAttribute("type", "xs:string"));
						parentElement.Add(stringValueElement);
						break;
					case WorkflowVariable.VariableType.Record:
						var recElement = new XElement(_namespaces.xs + "element");
						recElement.Add(new XAttribute(XNamespace.Xmlns + (nameSpaceQualifier ?? ""), _contractNameSpace));
						recElement.Add(new XAttribute("minOccurs", 0));
						recElement.Add(new XAttribute("name", wfVar.Name ?? ""));
						recElement.Add(new XAttribute("nillable", "true"));
						recElement.Add(new XAttribute("type", nameSpaceQualifier + ":" + localPath));
						parentElement.Add(recElement);
						// The top-level record's type name doubles as the path, so its members'
						// types are named beneath it.
						CreateContractedRecord(rootElement, wfVar.AsRecord(), localPath, localPath);
						break;
					case WorkflowVariable.VariableType.Table:
						var tableElement = new XElement(_namespaces.xs + "element");
						tableElement.Add(new XAttribute(XNamespace.Xmlns + (nameSpaceQualifier ?? ""), _contractNameSpace));
						tableElement.Add(new XAttribute("minOccurs", 0));
						tableElement.Add(new XAttribute("name", wfVar.Name ?? ""));
						tableElement.Add(new XAttribute("nillable", "true"));
						tableElement.Add(new XAttribute("type", nameSpaceQualifier + ":" + localPath));
						parentElement.Add(tableElement);
						// AsTable is called through its static class explicitly. The table's
						// wrapper type is named by localPath, like a record.
						CreateContractedTable(rootElement, ElbeRix.Flow.Engine.Model.Variables.WorkflowVariableExtensions.AsTable(wfVar), localPath, localPath);
						break;
					case WorkflowVariable.VariableType.Binary:
						// Binary variables have no schema mapping here, so generation aborts for
						// the whole document.
						throw new NotSupportedException();
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			/// <summary>
			/// Emits a wrapper complex type whose sequence holds a repeatable, optional, nillable
			/// Row element, plus a global element of the same name. For table "output_Lines", the
			/// Row type is "output_Lines_Row", built from the table's row variable.
			/// </summary>
			private void CreateContractedTable(XElement rootElement, TableVariable wfVar, string typeName, string path)
			{
				string subType = typeName + "_Row";

				var complexTypElement = new XElement(_namespaces.xs + "element");
				complexTypElement.Add(new XAttribute("name", typeName));
				complexTypElement.Add(new XAttribute("nillable", true));
				complexTypElement.Add(new XAttribute("type", "tns:" + typeName));

				var elem = new XElement(_namespaces.xs + "complexType");
				elem.Add(new XAttribute("name", typeName));

				var seq = new XElement(_namespaces.xs + "sequence");
				elem.Add(seq);

				var sub = new XElement(_namespaces.xs + "element");
				sub.Add(new XAttribute("minOccurs", 0));
				sub.Add(new XAttribute("maxOccurs", "unbounded"));
				sub.Add(new XAttribute("name", "Row"));
				sub.Add(new XAttribute("nillable", true));
				sub.Add(new XAttribute("type", "tns:" + subType));
				seq.Add(sub);

				// The row record type is appended to the schema before the table's own type and
				// element, because it is generated first.
				CreateContractedRecord(rootElement, wfVar.ToRowVariable(null), subType, path);

				rootElement.Add(elem);
				rootElement.Add(complexTypElement);
			}

			/// <summary>
			/// Emits a named complex type and a global element of the same name, both in
			/// rootElement. Members are processed with typeName as their path, so names chain:
			/// member Address of input_Customer gets type input_Customer_Address. Nested types are
			/// appended before this record's own definition. A record with no members yields an
			/// empty complexType with no sequence.
			/// </summary>
			private void CreateContractedRecord(XElement rootElement, RecordVariable wfVar, string typeName, string path)
			{
				var elem = new XElement(_namespaces.xs + "complexType");
				elem.Add(new XAttribute("name", typeName));

				var complexTypElement = new XElement(_namespaces.xs + "element");
				complexTypElement.Add(new XAttribute("name", typeName));
				complexTypElement.Add(new XAttribute("nillable", true));
				complexTypElement.Add(new XAttribute("type", "tns:" + typeName));

				if (wfVar.Members.Count > 0)
				{
					var complexTypeSequenceElement = new XElement(_namespaces.xs + "sequence");
					elem.Add(complexTypeSequenceElement);

					foreach (var m in wfVar.Members)
					{
						// Only the member value is used; the dictionary key plays no part, and the
						// member's own Name supplies the element name.
						CreateSubElement(complexTypeSequenceElement, rootElement, m.Value, typeName);
					}
				}

				rootElement.Add(elem);
				rootElement.Add(complexTypElement);
			}

			/// <summary>
			/// Mirrors GenerateElementsForVariable for record and table members, but refers to
			/// types with the schema-level tns prefix instead of declaring a random prefix on each
			/// element.
			/// </summary>
			private void CreateSubElement(XElement parentElement, XElement rootElement, WorkflowVariable wfVar, string path)
			{
				string localPath = path + "_" + wfVar.Name;

				switch (wfVar.Type)
				{
					case WorkflowVariable.VariableType.String:
						var stringElement = new XElement(_namespaces.xs + "element");
						stringElement.Add(new XAttribute("minOccurs", 0));
						stringElement.Add(new XAttribute("name", wfVar.Name ?? ""));
						stringElement.Add(new XAttribute("nillable", "true"));
						stringElement.Add(new XAttribute("type", "xs:string"));
						parentElement.Add(stringElement);
						break;
					case WorkflowVariable.VariableType.Record:
						var recElement = new XElement(_namespaces.xs + "element");
						recElement.Add(new XAttribute("minOccurs", 0));
						recElement.Add(new XAttribute("name", wfVar.Name ?? ""));
						recElement.Add(new XAttribute("nillable", "true"));
						recElement.Add(new XAttribute("type", "tns:" + localPath));
						parentElement.Add(recElement);
						// The nested record's type name comes from localPath, and the walk
						// continues using that name as the next path.
						CreateContractedRecord(rootElement, wfVar.AsRecord(), localPath, path);
						break;
					case WorkflowVariable.VariableType.Table:
						var tableElement = new XElement(_namespaces.xs + "element");
						tableElement.Add(new XAttribute("minOccurs", 0));
						tableElement.Add(new XAttribute("name", wfVar.Name ?? ""));
						tableElement.Add(new XAttribute("nillable", "true"));
						tableElement.Add(new XAttribute("type", "tns:" + localPath));
						parentElement.Add(tableElement);
						CreateContractedTable(rootElement, ElbeRix.Flow.Engine.Model.Variables.WorkflowVariableExtensions.AsTable(wfVar), localPath, path);
						break;
					case WorkflowVariable.VariableType.Binary:
						throw new NotSupportedException();
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			/// <summary>
			/// Bundles the XML namespaces used to qualify element names. The wsdlTns value is set
			/// in the constructor.
			/// </summary>
			private class NameSpace
			{
				public XNamespace soap { get; set; }

				public XNamespace wsdlTns { get; set; }

				public XNamespace xs { get; set; }

				public XNamespace wsdl { get; set; }
			}
		}

		#endregion GeneratorInstance
	}
}
