using System.Net;
using System.Xml.Linq;
using System.Linq;
using System.IO;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
	/// <summary>
	/// Represents a SOAP document and its targeted service proxy address.
	/// Allows the user to send WSDL requests.
	/// </summary>
	public class MaximoSOAPWebClient
	{

		private readonly XDocument soapDoc;
		private readonly string serviceAddress;

		/// <summary>
		/// Initiates a new instance of <see cref="MaximoSOAPWebClient"/> with the specified
		/// XML document representing a SOAP request is usable by service proxy with the specified URL.
		/// </summary>
		/// <param name="soapDoc">An XML document representing a SOAP request.</param>
		/// <param name="serviceAddress">The targeted service proxy URL.</param>
		public MaximoSOAPWebClient(XDocument soapDoc, string serviceAddress)
		{
			this.soapDoc = soapDoc;
			this.serviceAddress = serviceAddress;
		}

		/// <summary>
		/// Sends a SOAP request to process a document to
		/// the specified Maximo service.
		/// </summary>
		/// <param name="wsUser">The user name of the user registered in the service.</param>
		/// <param name="wsPwd">The corresponding password.</param>
		/// <param name="soapAction">
		/// The action being processed by the service. 
		/// In most cases, standard services use the action name. (Ex: "action").
		/// Object services generally use the default value ("processDocument")
		/// (see http://www-01.ibm.com/support/knowledgecenter/SSLKT6_6.1.2/com.ibm.mif.doc/rest/c_http_xml_rest_svcs.html)
		/// </param>
		/// <returns>An XML document containing the response.</returns>
		public XDocument SendSOAPRequest(string wsUser, string wsPwd, string soapAction = "processDocument")
		{
			using (WebClient client = new WebClient())
			{
				client.Credentials = new NetworkCredential(wsUser, wsPwd);
				// The action is quoted and prefixed with "urn:", so "action" is sent as
				// "urn:action" in quotes.
				client.Headers.Add("SOAPAction", $"\"urn:{soapAction}\"");
				client.Headers.Add("Content-Type", "text/xml; charset=utf-8");
				MemoryStream stream = new MemoryStream();
				soapDoc.Save(stream);

				// ToArray copies the whole buffer whatever the position, so this reset has no
				// effect on the bytes sent.
				stream.Position = 0;
				byte[] buffer = stream.ToArray();
				try
				{
					return XDocument.Load(new MemoryStream(client.UploadData(serviceAddress, "POST", buffer)));
				}
				catch (WebException e)
				{
					// Only HTTP error replies with an XML body are read as SOAP faults; a fault
					// body without a faultstring element makes First throw instead.
					if (e.Status == WebExceptionStatus.ProtocolError && e.Response.ContentType.StartsWith("text/xml;"))
					{
						using (Stream response = e.Response.GetResponseStream())
						{
							// The fault text becomes the message, and the WebException is kept as
							// the inner exception.
							throw new MaximoSOAPException(
								XDocument.Load(response).Descendants("faultstring")
								.First().Value, e);
						}
					}
					// In any other cases, throw exception normally.
					throw;
				}
			}
		}

	}
}
