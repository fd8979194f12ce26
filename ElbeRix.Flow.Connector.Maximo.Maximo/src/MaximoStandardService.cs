using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	/// <summary>
	/// Implements a <see cref="MaximoService" /> for standard services.
	/// </summary>
	public class MaximoStandardService : MaximoService
	{

		/// <summary>
		/// Parameters must be read from the WSDL before any input is added, since AddInput only
		/// accepts names found in Parameters.
		/// </summary>
		internal MaximoStandardService(string address) : base(address)
		{
			this.Reader = new MaximoStandardServiceReader(address);
			SetDefaultAttributes();
			SetParameters();
			Inputs = new List<MaximoParameter>();
			ServiceType = "Standard Service";
		}

		internal MaximoStandardService(XDocument document, string wsdlAddress) : base(wsdlAddress, document)
		{
			this.Reader = new MaximoStandardServiceReader(document);
			SetDefaultAttributes();
			SetParameters();
			Inputs = new List<MaximoParameter>();
			ServiceType = "Standard Service";
		}

		private MaximoStandardServiceReader Reader { get; set; }

		#region ATTRIBUTES

		/// <summary>
		/// Gets the creation of the <see cref="MaximoStandardService"/>.
		/// </summary>
		public DateTime CreationDateTime { get; set; }

		/// <summary>
		/// Gets the base language of the <see cref="MaximoStandardService"/>.
		/// </summary>
		public string BaseLanguage { get; set; }

		/// <summary>
		/// Gets the translation language of the <see cref="MaximoStandardService"/>.
		/// </summary>
		public string TransLanguage { get; set; }

		/// <summary>
		/// Gets the message ID of the <see cref="MaximoStandardService"/>.
		/// </summary>
		public string MessageID { get; set; }

		/// <summary>
		/// Gets the Maximo version of the <see cref="MaximoStandardService"/>.
		/// </summary>
		public string MaximoVersion { get; set; }

		/// <summary>
		/// Gets the status to change to.
		/// </summary>
		public string Status { get; set; }

		/// <summary>
		/// Gets the date the status change was applied.
		/// </summary>
		public DateTime Date { get; set; }

		/// <summary>
		/// Gets the status change memo.
		/// </summary>
		public string Memo { get; set; }

		#endregion

		#region INPUTS

		/// <summary>
		/// Gets the <see cref="MaximoStringParameter"/> inputs to the service.
		/// </summary>
		public IEnumerable<MaximoParameter> Inputs { get; private set; }

		#endregion

		#region PARAMETERS

		/// <summary>
		/// Gets the list of parameters of this service.
		/// </summary>
		public IEnumerable<MaximoParameter> Parameters { get; private set; }

		#endregion

		#region METHODS

		/// <summary>
		/// Message ID and version default to empty strings, and they are written as empty
		/// attributes rather than left out.
		/// </summary>
		protected void SetDefaultAttributes()
		{
			CreationDateTime = DateTime.Now;
			BaseLanguage = "EN";
			TransLanguage = "EN";
			MessageID = "";
			MaximoVersion = "";
		}

		/// <summary>
		/// Sets the parameter <see cref="MaximoStringParameter"/> list according to the underlying <see cref="MaximoStandardServiceReader"/>.
		/// </summary>
		private void SetParameters()
		{
			List<MaximoParameter> parameters = new List<MaximoParameter>();
			// If the WSDL has no KeyType complex type the reader returns null and this loop
			// throws.
			foreach (XElement e in Reader.GetStandardChangeStatusInputs())
			{
				parameters.Add(new MaximoStringParameter(e));
			}
			Parameters = parameters;
		}

		/// <summary>
		/// Gets the <see cref="MaximoStringParameter"/> with specified name. Throws an <see cref="ArgumentException"/> if not found.
		/// </summary>
		/// <param name="parameterName">The name of the parameter to get.</param>
		public MaximoParameter GetParameter(string parameterName)
		{
			// Looks the name up twice; a duplicate name in the WSDL resolves to the first match.
			if (Parameters.FirstOrDefault(p => p.Name == parameterName) != null)
				return Parameters.First(p => p.Name == parameterName);
			throw new ArgumentException("No such parameter found", "parameterName");
		}

		/// <summary>
		/// Adds a parameter to the <see cref="Inputs"/> collection. The parameter needs to
		/// be found in the <see cref="Parameters"/> collection.
		/// </summary>
		/// <param name="parameterName">The name of the parameter to use.</param>
		/// <param name="value">The value to assign to the parameter.</param>
		public void AddInput(string parameterName, object value)
		{
			// The stored parameter object itself is changed, so adding the same name twice puts
			// the same instance in Inputs twice, both carrying the last value.
			MaximoParameter parameter = GetParameter(parameterName);
			(parameter as MaximoValueParameter).ValueAsObject = value;
			// Concat builds a lazy chain over the previous sequence; each call adds one more
			// level.
			Inputs = Inputs.Concat(new MaximoParameter[] { parameter });
		}

		/// <summary>
		/// Generates the SOAP request that represents this operation.
		/// </summary>
		public XDocument CreateSOAPEnvelope()
		{
			// A new envelope is built on every call, so it holds the current inputs and a fresh
			// creation time.
			MaximoSOAPEnvelopeStandardCreator creator = new MaximoSOAPEnvelopeStandardCreator(this);
			return creator.SoapDoc;
		}

		#endregion

	}

}
