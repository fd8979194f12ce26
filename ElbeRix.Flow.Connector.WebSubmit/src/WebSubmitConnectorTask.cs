/*
 * Runs one configured HTTP command of a workflow. The command element's local name picks POST or
 * GET, its url child gives the target, and its inputMappings/mapping children say which workflow
 * variables become form fields. The design-time members (parameter templates, error finding and
 * search) read those mapping elements through Mapping.Create and pass the variable references to
 * the base FlowConnectorTask. Execute resolves credentials, rebuilds the mappings and hands
 * request and response handling to WebSubmitHelper. The task keeps only what its constructor
 * receives, so each member parses the XML again on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using System.Text;

namespace ElbeRix.Flow.Connector.WebSubmit
{
	class WebSubmitConnectorTask: FlowConnectorTask, IFlowConnectorTask
	{
		/// <summary>
		/// Its local name is the HTTP verb, and its url and inputMappings children configure the
		/// request.
		/// </summary>
		readonly XElement commandElement;
		readonly XNamespace ns;
		/// <summary>
		/// Supplies the fallback credentials, the encoding and the headers used for every request
		/// of this task.
		/// </summary>
		readonly WebSubmitConnector.GlobalConfiguration globalConfig;

		public WebSubmitConnectorTask(XElement commandElement, XNamespace ns, WebSubmitConnector.GlobalConfiguration globalConfig)
		{
			this.commandElement = commandElement;
			this.ns = ns;
			this.globalConfig = globalConfig;
		}

		#region IFlowConnectorTask Members

		/// <summary>
		/// Gives one parameter per distinct full reference string, each templated as "{name}".
		/// Execute later looks simple mappings up in the input by that same string. Two mappings of
		/// the same variable yield a single parameter.
		/// </summary>
		public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
		{
			return Task.FromResult(
				from v in GetRequiredVariables(variableSpace).Select(v => v.ToString()).Distinct()
				select new TaskParameterTemplate(v, TemplateString.Parse("{" + v + "}"))
			);
		}

	    /// <summary>
	    /// Without an inputMappings element no variables are required.
	    /// </summary>
	    private IEnumerable<VariableUsage> GetRequiredVariables(IVariableSpace variableSpace)
	    {
	        XElement inputMappingsEL = commandElement.Element(ns + "inputMappings");
	        if(inputMappingsEL != null)
	        {
	            return from m in inputMappingsEL.Elements(ns + "mapping").Select(Mapping.Create)
	                   select m.VariableReference;
	        }
	        return Enumerable.Empty<VariableUsage>();
	    }

	    public WorkflowVariable GetOutputVariable(string targetName)
		{
			return WebSubmitHelper.GetOutputVariable(targetName);
		}

		/// <summary>
		/// Checks only the root name of each mapped variable, so a reference to a field of a record
		/// is validated through its record.
		/// </summary>
		public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
		{
			XElement inputMappingsEL = commandElement.Element(ns + "inputMappings");
			if (inputMappingsEL != null)
			{
				var mappings = from m in inputMappingsEL.Elements(ns + "mapping").Select(Mapping.Create)
							   select m.VariableReference;

				return base.FindErrors(from usage in mappings select new TemplateString(usage.RootName), variableSpace);
			}
			return Enumerable.Empty<TaskConfigurationError>();
		}

		public bool IsReversible
		{
			get { return false; }
		}

		/// <summary>
		/// The result is a RecordTrinket whose fields are the ones GetOutputVariable declares.
		/// </summary>
		public async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
		{
			RecordTrinket inputData = new RecordTrinket(input);
			XElement urlEL = commandElement.Element(ns + "url");
			if (urlEL == null)
			{
				throw new InvalidDataException(string.Format("WebSubmitConnector: Missing url element"));
			}

			// User name and password each fall back to the global value on their own. For example,
			// an empty userName with password "p" uses the configured user name together with "p".
			NetworkCredential credentials = new NetworkCredential
			{
				UserName = string.IsNullOrEmpty(userName) ? globalConfig.UserName : userName,
				Password = string.IsNullOrEmpty(password) ? globalConfig.Password : password
			};
			// With neither part set, BuildRequest gets null and attaches no credentials.
			if (string.IsNullOrEmpty(credentials.UserName) && string.IsNullOrEmpty(credentials.Password))
				credentials = null;

			// Like the other members, a missing inputMappings element means no mappings, so the
			// request goes out with no fields.
			var mappings = from m in commandElement.Element(ns + "inputMappings")?.Elements(ns + "mapping").Select(Mapping.Create) ?? Enumerable.Empty<Mapping>()
						   select m;

			// The match is case-sensitive, so only exact "post" and "get" are run.
			switch (commandElement.Name.LocalName)
			{
				case "post":

					// No cookie jar is passed, so the request gets no CookieContainer.
					return await WebSubmitHelper.Post(urlEL.Value, inputData, globalConfig.Encoding, credentials, globalConfig.Headers, null, mappings);

				case "get":

					return await WebSubmitHelper.Get(urlEL.Value, inputData, globalConfig.Encoding, credentials, globalConfig.Headers, null, mappings);


				default:
					throw new InvalidDataException(string.Format("WebSubmitConnector: Unknown command: {0}", commandElement.Name.LocalName));
			}
		}

		/// <summary>
		/// Searches the root names of the mapped variables, as FindErrors does; without
		/// inputMappings nothing matches.
		/// </summary>
		public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
		{
			XElement inputMappingsEL = commandElement.Element(ns + "inputMappings");
			if (inputMappingsEL != null)
			{
				var mappings = from m in inputMappingsEL.Elements(ns + "mapping").Select(Mapping.Create)
							   select m.VariableReference;

				return base.TrySearch((from usage in mappings select new TemplateString(usage.RootName)), searchCondition, out searchMatch);
			}
			searchMatch = null;
			return false;
		}

		public string DesignerDescription
		{
			// For example, a post element shows as "HTTP POST".
			get { return "HTTP " + commandElement.Name.LocalName.ToUpper(); }
		}

		#endregion
	}
}
