/*
 * Serves SOAP calls for a workflow identity taken from the last path segment. A ?wsdl query
 * returns the generated service description. Any other request parses its body as XML and reads
 * each argument variable of the identity from the ExecuteWorkflow element into a dictionary. It
 * then writes as XML an answer built from that dictionary. Failures while reading the envelope or
 * building the answer are rethrown wrapped as Bad SOAP.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Server.Services;

namespace ElbeRix.Flow.Server.API.RPC
{
	public class ExecuteSoap : HttpTaskAsyncHandler
	{
		public override bool IsReusable => false;

		public void WriteOutput(HttpResponse response, XElement message)
		{
			response.ContentType = "text/xml";
			response.Write(message.ToString());
		}

		public override async Task ProcessRequestAsync(HttpContext context)
		{
			// RemoveEmptyEntries keeps a trailing slash from producing an empty identity.
			var path = context.Request.Path.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
			using var stream = new StreamReader(context.Request.InputStream);
			// The body is read in full before the ?wsdl check, even for description requests.
			var input = await stream.ReadToEndAsync().ConfigureAwait(false);

			var soapIdentity = path.Last();

			// GET ?wsdl answers the service description of the identity instead of a call.
			if (string.Equals(context.Request.Url.Query, "?wsdl", StringComparison.OrdinalIgnoreCase))
			{
				context.Response.ContentType = "text/xml";
				context.Response.Write(WsdlGeneratorService.WsdlForFlow(soapIdentity,
					SoapUtilService.GetArgumentVariablesForIdentity(soapIdentity).ToWorkflowVariableCollection(),
					SoapUtilService.GetResultVariablesForIdentity(soapIdentity).ToWorkflowVariableCollection()));
				return;
			}

            // Parsing happens outside the try, so malformed XML surfaces as its own exception
            // rather than as Bad SOAP.
            var doc = XDocument.Parse(input);
 
			try
			{
				var test = doc.ElementAnyNS("Envelope").ElementAnyNS("Body").ElementAnyNS("ExecuteWorkflow");

                var tDict = new TrinketDictionary();

				// Read variables into workflow.
				foreach (var variable in SoapUtilService.GetArgumentVariablesForIdentity(soapIdentity))
				{
					// Each variable is read from the ExecuteWorkflow element and stored under its
					// own name.
					var t = await SoapUtilService.GetTrinketForVariable(test, new(), variable);
					tDict.Add(variable.Name, t);
				}

				var output = await new SoapUtilService.MakeAnswerClass(soapIdentity)
					.CreateAnswerFromTrinketSpace(tDict);
				WriteOutput(context.Response, output);
			}
			catch (Exception x)
			{
				throw new InvalidOperationException("Bad SOAP", x);
			}
		}
	}
}
