/*
 * Runs one configured text-generation step. The data template and the target template are resolved
 * against the incoming trinkets, and the text is then written to a file, sent over a raw TCP
 * connection or POSTed over HTTP, depending on the target type chosen at parse time. Execute is
 * the single entry point and dispatches to one of three private methods; the file and TCP paths
 * share the Encoding property. Parameter discovery, error checking and search all work over the
 * same two templates.
 */
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector.GenerateText
{
    class GenerateTextTask : FlowConnectorTask, IFlowConnectorTask
    {
        private readonly TemplateString template;
        private readonly TemplateString dataTargetTemplate;
        private readonly TargetType targetType;
        private readonly DataEncoding encoding;
        private readonly bool expectResponse = true;
        /// <summary>
        /// Matches a placeholder such as {order.id} or {count}. The captured name is only the part
        /// before the first dot, for example order, and it must start with a letter or underscore,
        /// so {1x} is skipped.
        /// </summary>
        private readonly Regex flowVariableRegex = new Regex(@"(?:{)(?<variableName>[a-zA-Z_][_a-zA-Z0-9]*)((?:\..+?})|(?:}))");
        
        public GenerateTextTask(GenerateTextTaskConfig config)
        {
            targetType = config.TargetType;
            encoding = config.DataEncoding;
            dataTargetTemplate = new TemplateString(config.DataTargetTemplate);
            IsReversible = config.IsReversible;

            template = new TemplateString(config.Template);
        }

        /// <summary>
        /// Merges the base class's parameters from the target template with one parameter per
        /// placeholder that the regex finds in the data template. A placeholder like {order.id}
        /// adds a parameter named order whose template is {order}.
        /// </summary>
        public async Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
        {
            var variableUsages = flowVariableRegex.Matches(template.ToString()).Cast<Match>()
                .Select(match => new {m = match, variableName = match.Groups["variableName"].Value})
                .Select(m => new TaskParameterTemplate(m.variableName, TemplateString.Parse("{"+m.variableName+"}")));
            
            return (await base.GetParameterTemplates(new List<TemplateString>() { dataTargetTemplate }, variableSpace, true)).Union(variableUsages);
        }

        public WorkflowVariable GetOutputVariable(string targetName)
        {
            return new SimpleVariable(targetName);
        }

        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            return base.FindErrors(new List<TemplateString>() { dataTargetTemplate, template }, variableSpace);
        }

        public bool IsReversible { get; }

        //connector specific execute
		public async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
        {
			// The using block spans the awaited branch, so the measurement covers the whole file,
			// TCP or HTTP operation.
			using (var executeTimeMeasurement = timeMeasurement.Spawn("NICELABEL_CONNECTOR_TASK_EXECUTE"))
			{
				executeTimeMeasurement.LogContextDebug("Execute start. Type is "+targetType);
				var trinkets = TrinketDictionary.FromReadOnlyDictionary(input);

				switch (targetType)
				{
					case TargetType.File:
						return await ExecuteFile(trinkets);
					case TargetType.TCP:
						return await ExecuteTcp(trinkets);
					case TargetType.HTTP:
						return await ExecuteHttp(trinkets);
					default:
						// Reached only for a TargetType value outside the three named ones, such
						// as an undefined number that Enum.TryParse accepted in the config.
						throw new ArgumentOutOfRangeException();
				}
			}
        }

		public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
        {
			return TrySearch(new List<TemplateString>() { dataTargetTemplate, template }, searchCondition, out searchMatch);
        }

        private async Task<Trinket> ExecuteFile(TrinketDictionary trinkets)
        {
            var data = await template.ResolveToString(trinkets);
			var path = (await dataTargetTemplate.ResolveToString(trinkets));
			
			// WriteAllText creates or overwrites the file at the resolved path, and it runs on the
			// thread pool because the call is synchronous. The method returns the path, not the
			// data.
			await Task.Run(() => File.WriteAllText(path, data, Encoding)).ConfigureAwait(false);

            return StringTrinket.Create(path);
        }

        private async Task<Trinket> ExecuteTcp(TrinketDictionary trinkets)
        {
            var data = await template.ResolveToString(trinkets);
			var target = await dataTargetTemplate.ResolveToString(trinkets);
            string response = "";
            
            var match = Regex.Match(target, @"(?<host>.*):(?<port>\d+)");
            if (!match.Success)
                throw new Exception("Host name must contain a port number");

            string server = match.Groups["host"].Value;
            // Parse throws OverflowException for digit strings beyond the Int32 range, and
            // TcpClient rejects ports above 65535.
            Int32 port = Int32.Parse(match.Groups["port"].Value);

            using (var client = new TcpClient(server, port))
            using (var stream = client.GetStream())
            using (var writer = new StreamWriter(stream, Encoding))
            {
                await writer.WriteAsync(data).ConfigureAwait(false);

                if (expectResponse)
                {
                    // StreamWriter buffers text, so it must be flushed before reading; otherwise
                    // the peer may never receive the data while ReadToEndAsync waits. That read
                    // ends only when the remote side closes the connection.
                    await writer.FlushAsync().ConfigureAwait(false);
                    using (var reader = new StreamReader(stream))
                    {
                        response = await reader.ReadToEndAsync().ConfigureAwait(false);
                    }
                }
            }

            return StringTrinket.Create(response);
        }

        private async Task<Trinket> ExecuteHttp(TrinketDictionary trinkets)
        {
            var data = await template.ResolveToString(trinkets);
			var target = await dataTargetTemplate.ResolveToString(trinkets);
            string response = "";

            using (var client = new HttpClient())
            {
                // The body is sent as StringContent with its default encoding rather than the
                // Encoding property, and the response body is read whatever the status code.
                var reqResponse = await client.PostAsync(target, new StringContent(data)).ConfigureAwait(false);
                if (expectResponse) response = await reqResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
            }

            return StringTrinket.Create(response);
        }

        private System.Text.Encoding Encoding
        {
            get
            {
                switch (encoding)
                {
                    case DataEncoding.ASCII:
                        return System.Text.Encoding.ASCII;
                    case DataEncoding.UTF8:
                        return System.Text.Encoding.UTF8;
                    case DataEncoding.UTF16:
                        // Encoding.Unicode is little-endian UTF-16.
                        return System.Text.Encoding.Unicode;
                    case DataEncoding.WindowsLatin1:
                        // The encoding is looked up by name at call time, and GetEncoding throws
                        // if the runtime has no windows-1252 code page available.
                        return System.Text.Encoding.GetEncoding("windows-1252");
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
	}
}
