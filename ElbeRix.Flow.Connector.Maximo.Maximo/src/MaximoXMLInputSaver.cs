/*
 * Serializes the inputs of either an object service operation or a standard service into an input
 * XML document. The document has service, operation, propertyCollection and parameterCollection
 * sections. Each constructor stores exactly one source and leaves the other field null, and that
 * null check is how SetBasicInput chooses where to read the shared language and version values.
 * The skeleton must be built before the source-specific step fills it, and Output is assigned last
 * so it holds the finished document.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	internal class MaximoXMLInputSaver
	{

		/// <summary>
		/// Only one of these is set per instance; the other stays null and decides each branch in
		/// SetBasicInput.
		/// </summary>
		private readonly MaximoOperation operation;
		private readonly MaximoStandardService standardService;

		public MaximoXMLInputSaver(MaximoOperation operation)
		{
			this.operation = operation;
			// Order matters: SetBasicInput creates doc and the four sections that
			// SaveOperationInput then finds by name.
			SetBasicInput();
			SaveOperationInput();
			Output = doc;
		}

		public MaximoXMLInputSaver(MaximoStandardService standardService)
		{
			this.standardService = standardService;
			SetBasicInput();
			SaveStandardServiceInput();
			Output = doc;
		}

		/// <summary>
		/// Gets the generated XML document containing all input defined for the
		/// specified <see cref="MaximoOperation"/>.
		/// </summary>
		public XDocument Output { get; private set; }

		private XDocument doc;

		/// <summary>
		/// Creates the four sections in a fixed order and puts the four common values into
		/// propertyCollection, each as a property element identified by its name attribute.
		/// </summary>
		private void SetBasicInput()
		{
			string baseLanguage = operation != null ? operation.BaseLanguage : standardService.BaseLanguage;
			string transLanguage = operation != null ? operation.TransLanguage : standardService.TransLanguage;
			string messageID = operation != null ? operation.MessageID : standardService.MessageID;
			string maximoVersion = operation != null ? operation.MaximoVersion : standardService.MaximoVersion;
			doc = new XDocument(new XElement("input"));
			doc.Root.Add(new XElement("service"));
			doc.Root.Add(new XElement("operation"));
			doc.Root.Add(new XElement("propertyCollection"));
			doc.Root.Add(new XElement("parameterCollection"));
			doc.Root.Element("propertyCollection").Add(new XElement("property", baseLanguage, new XAttribute("name", "baseLanguage")));
			doc.Root.Element("propertyCollection").Add(new XElement("property", transLanguage, new XAttribute("name", "transLanguage")));
			doc.Root.Element("propertyCollection").Add(new XElement("property", messageID, new XAttribute("name", "messageID")));
			doc.Root.Element("propertyCollection").Add(new XElement("property", maximoVersion, new XAttribute("name", "maximoVersion")));
		}

		private void SaveOperationInput()
		{
			doc.Root.Element("service").Value = operation.ServiceNameKey;
			doc.Root.Element("service").Add(new XAttribute("type", operation.ServiceType));
			doc.Root.Element("operation").Value = operation.Name;
			// Only query operations get the query properties; every other operation is handled as
			// a database operation.
			if (operation is MaximoQueryOperation)
				SetQueryOperationProperties();
			else
				SetDatabaseOperationProperties();
			foreach (MaximoParameter p in operation.Inputs)
			{
				AddInputParameters(p, doc.Root.Element("parameterCollection"));
			}
		}

		/// <summary>
		/// Recurses to any depth. Each compound becomes a compoundParameter whose
		/// subParameterCollection receives its children, and each leaf becomes a parameter element.
		/// </summary>
		private void AddInputParameters(MaximoParameter parameter, XElement parentElement)
		{
			if (parameter is MaximoCompoundParameter)
			{
				// One compoundParameter element holds all the sub-inputs in its subParameterCollection.
				XElement compoundParameter = new XElement("compoundParameter", new XAttribute("name", parameter.Name));
				// The action attribute appears only when it isn't None, and it is written as the
				// enum member's name.
				if ((parameter as MaximoCompoundParameter).Action != MaximoProcessingAction.None)
					compoundParameter.Add(new XAttribute("action", (parameter as MaximoCompoundParameter).Action));
				compoundParameter.Add(new XElement("subParameterCollection"));

				parentElement.Add(compoundParameter);
				foreach (MaximoParameter subParam in (parameter as MaximoCompoundParameter).Inputs)
				{
					AddInputParameters(subParam, compoundParameter.Element("subParameterCollection"));
				}
			}
			else // Otherwise, just add the value!
			{
				// The value is ToString'd, so a null value gives an empty element, and dates come out
				// in the current culture's format.
				XElement newInput = new XElement("parameter", (parameter as MaximoValueParameter).ValueAsObject?.ToString(), new XAttribute("name", parameter.Name));
				// The operator attribute is added only for query parameters whose operator isn't
				// Default; OperatorValue maps GreaterThanEquals, for example, to >=.
				if (parameter is MaximoValueQueryParameter && (parameter as MaximoValueQueryParameter).Operator != MaximoParameterOperator.Default)
				{ // Check for operator.
					newInput.Add(new XAttribute("operator", (parameter as MaximoValueQueryParameter).OperatorValue));
				}
				parentElement.Add(newInput);
			}
		}

		/// <summary>
		/// The operation element stays empty for standard services. The service name goes in a name
		/// attribute instead of in the element text used for object operations.
		/// </summary>
		private void SaveStandardServiceInput()
		{
			doc.Root.Element("service").Add(new XAttribute("name", standardService.ServiceName));
			doc.Root.Element("service").Add(new XAttribute("type", "Standard Service"));
			foreach (MaximoParameter p in standardService.Inputs)
			{
				doc.Root.Element("parameterCollection").Add(new XElement("parameter", (p as MaximoValueParameter).ValueAsObject?.ToString(), new XAttribute("name", p.Name)));
			}
			// Date, Status and Memo always follow the key inputs, even when unset. Date is passed
			// as a DateTime, so LINQ to XML writes it in XML schema format rather than in the
			// culture-dependent ToString form used for the other values.
			doc.Root.Element("parameterCollection").Add(new XElement("parameter", standardService.Date, new XAttribute("name", "Date")));
			doc.Root.Element("parameterCollection").Add(new XElement("parameter", standardService.Status, new XAttribute("name", "Status")));
			doc.Root.Element("parameterCollection").Add(new XElement("parameter", standardService.Memo, new XAttribute("name", "Memo")));
		}

		/// <summary>
		/// Each property is written only when it departs from its neutral value. UniqueResult is
		/// written as 1, MaxItems only when positive, RsStart when nonzero and OrderBy when
		/// non-null. OperandMode is written as OR only when true, so its absence means AND.
		/// </summary>
		private void SetQueryOperationProperties()
		{
			if ((operation as MaximoQueryOperation).UniqueResult)
				doc.Root.Element("propertyCollection").Add(new XElement("property", 1, new XAttribute("name", "UniqueResult")));
			if ((operation as MaximoQueryOperation).MaxItems > 0)
				doc.Root.Element("propertyCollection").Add(new XElement("property", (operation as MaximoQueryOperation).MaxItems, new XAttribute("name", "MaxItems")));
			if ((operation as MaximoQueryOperation).RsStart != 0)
				doc.Root.Element("propertyCollection").Add(new XElement("property", (operation as MaximoQueryOperation).RsStart, new XAttribute("name", "RsStart")));
			if ((operation as MaximoQueryOperation).OrderBy != null)
				doc.Root.Element("propertyCollection").Add(new XElement("property", (operation as MaximoQueryOperation).OrderBy, new XAttribute("name", "OrderBy")));
			if ((operation as MaximoQueryOperation).OperandMode)
				doc.Root.Element("propertyCollection").Add(new XElement("property", "OR", new XAttribute("name", "OperandMode")));
		}

		private void SetDatabaseOperationProperties()
		{
			// Action is omitted when zero; otherwise its string form becomes the property's text.
			if ((operation as MaximoDatabaseOperation).Action != 0)
				doc.Root.Element("propertyCollection").Add(new XElement("property", (operation as MaximoDatabaseOperation).Action, new XAttribute("name", "action")));
		}

	}
}
