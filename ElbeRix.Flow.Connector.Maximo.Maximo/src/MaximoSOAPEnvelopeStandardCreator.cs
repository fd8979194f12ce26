/*
 * Builds the SOAP body for a standard service status change. The base constructor runs first with
 * the service name. Then the fields are set, and a single request element is appended to body.
 * That element carries the header attributes, the key inputs nested in two service-name elements,
 * and then status, date and memo.
 */
using System;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	internal class MaximoSOAPEnvelopeStandardCreator : MaximoSOAPEnvelopeCreator
	{

		private readonly MaximoStandardService service;

		internal MaximoSOAPEnvelopeStandardCreator(MaximoStandardService service) : base(service.ServiceName)
		{
			this.service = service;
			// This runs after the field is assigned because AddStandardRequest and the attribute
			// override both read service; calling it earlier would see null.
			AddStandardRequest();
		}

		protected override void AddStandardAttributes(XElement requestElement)
		{
			// The colons are escaped so they stay literal whatever the culture's time separator
			// is, and zzz appends the local offset such as +02:00. The timestamp is taken when the
			// envelope is built; CreationDateTime is not used.
			requestElement.Add(new XAttribute("creationDateTime", DateTime.Now.ToString(@"yyyy-MM-ddTHH\:mm\:sszzz")));
			requestElement.Add(new XAttribute("baseLanguage", service.BaseLanguage));
			requestElement.Add(new XAttribute("transLanguage", service.TransLanguage));
			requestElement.Add(new XAttribute("messageID", service.MessageID));
			requestElement.Add(new XAttribute("maximoVersion", service.MaximoVersion));
		}

		/// <summary>
		/// Adds the necessary inputs to the SOAP body
		/// </summary>
		private void AddStandardRequest()
		{
			// Name casing differs by level: a service named ABC yields abcchangeStatus, then abc,
			// then ABC.
			XElement requestElement = new XElement(maximo + ServiceName.ToLower() + "changeStatus");
			AddStandardAttributes(requestElement);
			XElement externalRefElement = new XElement(maximo + ServiceName.ToLower());
			XElement refClauseElement = new XElement(maximo + ServiceName);
			foreach (MaximoParameter i in service.Inputs)
			{
				// Every input must be a MaximoValueParameter, or this throws; a null value gives an
				// empty element.
				XElement inputElement = new XElement(maximo + i.Name, (i as MaximoValueParameter).ValueAsObject?.ToString());
				refClauseElement.Add(inputElement);
			}
			externalRefElement.Add(refClauseElement);
			requestElement.Add(externalRefElement);
			requestElement.Add(new XElement(maximo + "status", service.Status));
			requestElement.Add(new XElement(maximo + "date", service.Date.ToString(@"yyyy-MM-ddTHH\:mm\:sszzz")));
			requestElement.Add(new XElement(maximo + "memo", service.Memo));
			body.Add(requestElement);
		}

	}
}
