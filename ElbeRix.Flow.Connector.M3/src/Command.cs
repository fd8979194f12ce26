using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.M3.Interface;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.DotNet.Extensions;

namespace ElbeRix.Flow.Connector.M3
{
	/// <summary>
	/// Represents a configured function call.
	/// </summary>
	public abstract class Command : System.IDisposable
	{
		/// <summary>
		/// Execute the function with the given field values.
		/// </summary>
		public abstract Trinket Execute(M3Connection connection, IEnumerable<M3Field> parameters);

		/// <summary>
		/// Runs the command once per input dictionary, yielding one result dictionary per run.
		/// </summary>
		public abstract IEnumerable<IDictionary<string,object>> ExecuteLooped(M3Connection connection, IEnumerable<Dictionary<string,Trinket>> inputs);

		private const string ITERATOR_TAG = "iterator";

		/// <summary>
		/// Construct command from XML.
		/// </summary>
		protected Command(XElement commandEl)
		{
			// The XML element name picks the command type; it must match the names GetXElement
			// writes so a saved command loads back as the same type.
			switch (commandEl.Name.LocalName)
			{
				case "script":
					Type = M3Command.CommandType.Script;
					break;
				case "singleValueQuery":
					Type = M3Command.CommandType.SingleValue;
					break;
				case "singleRecordQuery":
					Type = M3Command.CommandType.SingleRecord;
					break;
				case "recordSetQuery":
					Type = M3Command.CommandType.Recordset;
					break;
				default:
					throw new InvalidDataException(string.Format("Unknown command type '{0}'", commandEl.Name.LocalName));
			}

			// Name and description are required; a missing attribute throws, whereas the flags and
			// limit fall back to defaults.
			Name = commandEl.GetAttributeValueOrThrow("name");
			Description = commandEl.GetAttributeValueOrThrow("description");
			HandleErrorsManually = commandEl.GetAttributeValueOrTypeDefault<bool>("handleErrorsManually");
			ReversableOverride = commandEl.GetAttributeValueOrTypeDefault<bool>("reversableOverride");
			RecordLimitEnabled = commandEl.GetAttributeValueOrDefault<bool>("recordLimitEnabled", false);
			// A missing recordLimit becomes -1, the same value the other constructor uses by
			// default.
			RecordLimit = commandEl.GetAttributeValueOrDefault<int>("recordLimit", -1);

			// An absent or empty iterator attribute leaves Iterator null, so HasIterator is false.
			SetIterator(commandEl.GetAttributeValueOrNull(ITERATOR_TAG));

			// Every command needs exactly one transaction element; without it the command cannot
			// be loaded.
			var transactionEl = commandEl.Element("transaction");
			if (transactionEl == null)
			{
				throw new InvalidDataException(string.Format("The command is missing a '{0}' element", "transaction"));
			}
			Transaction = new M3Transaction(transactionEl);
		}

		/// <summary>
		/// This constructor never sets RecordLimitEnabled, so it stays false whatever recordLimit
		/// is passed.
		/// </summary>
		protected Command(string name, string description, M3Command.CommandType type, M3Transaction transaction, VariableUsage iteratorOrNull = null, bool handleErrorsManually = false, bool reversableOverride = false, int recordLimit = -1)
		{
			Name = name;
			Description = description;
			Transaction = transaction;
			Type = type;
			Iterator = iteratorOrNull;
			HandleErrorsManually = handleErrorsManually;
			ReversableOverride = reversableOverride;
			RecordLimit = recordLimit;
		}

		/// <summary>
		/// Name of this command.
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// Description of this command.
		/// </summary>
		public string Description { get; private set; }
		/// <summary>
		/// Type of this command.
		/// </summary>
		public M3Command.CommandType Type { get; private set; }
		/// <summary>
		/// List of fields returned when executing this command.
		/// </summary>
		public IEnumerable<M3Field> OutputFields { get { return Transaction.OutputFields;} }
		/// <summary>
		/// List of fields needed to execute this command.
		/// </summary>
		public IEnumerable<M3Field> InputFields { get { return Transaction.InputFields;} }

		/// <summary>
		/// Intercepts M3 errors and prevents them from being thrown in the workflow engine
		/// </summary>
		public bool HandleErrorsManually { get; set; }

		/// <summary>
		/// Overrides REVERSABLE value inside the command so the workflow can manage en error
		/// </summary>
		public bool ReversableOverride { get; set; }

		/// <summary>
		/// Specifies if the command can get more information
		/// </summary>
		public bool RecordLimitEnabled { get; set; }

		/// <summary>
		/// Retrieves how many records can be got from QERY command
		/// </summary>
		public int RecordLimit { get; set; }

		/// <summary>
		/// Transaction associated with this command.
		/// </summary>
		public M3Transaction Transaction { get; private set; }

		/// <summary>
		/// Field to use as the iterator.
		/// </summary>
		public VariableUsage Iterator { get; private set; }

		/// <summary>
		/// Set the iterator.
		/// </summary>
		public void SetIterator(string iteratorOrNull)
		{
			// The path is split on VariableUsage.PathSeparator, and the iterator is always treated
			// as a text variable.
			Iterator = string.IsNullOrEmpty(iteratorOrNull)
			           	? null
			           	: new VariableUsage(WorkflowVariable.VariableType.Text, iteratorOrNull.Split(VariableUsage.PathSeparator));
		}

		/// <summary>
		/// Is an iterator defined?
		/// </summary>
		public bool HasIterator
		{
			get { return(Iterator != null); }
		}

		
		/// <summary>
		/// Return XML representation of the configured command
		/// with additional fields for the command type.
		/// </summary>
		protected virtual XElement GetXElement()
		{
			switch (Type)
			{
				case M3Command.CommandType.Script:
					return new XElement("script");
				case M3Command.CommandType.SingleValue:
					return new XElement("singleValueQuery");
				case M3Command.CommandType.SingleRecord:
					return new XElement("singleRecordQuery");
				case M3Command.CommandType.Recordset:
					return new XElement("recordSetQuery");
				default:
					throw new InvalidDataException(string.Format("Unknown command type: {0}", Type));
			}
		}

		/// <summary>
		/// Set generic XML properties based off of the ones passed and return.
		/// </summary>
		private XElement SetXElementProperties(XElement el)
		{
			// The order here does not matter for reading back, since the XML constructor finds
			// attributes and the transaction by name.
			el.Add(
				new XAttribute("name", Name),
				new XAttribute("description", Description),
				new XAttribute("handleErrorsManually", HandleErrorsManually),
				new XAttribute("reversableOverride", ReversableOverride),
				new XAttribute("recordLimitEnabled", RecordLimitEnabled),
				new XAttribute("recordLimit", RecordLimit),
				Transaction.AsXElement
			);
			// The iterator attribute is written only when set, so an unset iterator reloads as
			// null.
			if (Iterator != null)
				el.Add(new XAttribute(ITERATOR_TAG, Iterator.ToString()));
			return el;
		}

		/// <summary>
		/// Return XML representation.
		/// </summary>
		public XElement AsXElement
		{
			get
			{
				// The subclass supplies the typed root element and this adds the shared attributes
				// and transaction to it.
				return SetXElementProperties(GetXElement());
			}
		}

		/// <summary>
		/// Returns a dictionary of the result value pairs.
		/// </summary>
		protected static Dictionary<string, object> ParseResponse(ITableTrinketRecord reader, IEnumerable<M3Field> fields)
		{
			// Keys are variable names, so two output fields with the same VariableName make
			// ToDictionary throw.
			return fields.ToDictionary(field => field.VariableName, field => field.GetNativeValue(reader[field.Name].ToNativeType()));
		}

		public virtual void Dispose()
		{}

		/// <summary>
		/// Fields whose value holds no template expressions are passed through as they are; the
		/// rest are cloned so the shared configured field is not changed.
		/// </summary>
		protected IEnumerable<M3Field> BuildParameters(IDictionary<string, Trinket> input)
		{
			return InputFields.Select(field =>
			{
				if (!new TemplateString(field.Value, Engine.Scripting.FlowScriptVersion.VERSION_1_8_2).ContainsExpressions)
				{
					return field;
				}

				var cloned = new M3Field(field.AsXElement);
				// The input must hold an entry under the field's name, or the lookup throws.
				cloned.Value = input[cloned.Name].ToString();

				return cloned;
			});
		}
	}
}
