/*
 * Entry point of the table operations connector. It returns a new TableOperationsApi for each
 * CreateApiSource call, ignoring the configuration, and turns on design-time validation of method
 * inputs. It rewrites assembly references in task XML before the base parser sees it, and it
 * returns the export configuration unchanged.
 */
using ElbeRix.Flow.ApiConnector;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.TableOperations
{
    public class TableOperationsConnector : ApiConnectorBase
    {
        public sealed override bool ValidateMethodInputInDesignTime => true;

        public override IApiSource CreateApiSource(IReadOnlyDictionary<string, string> configuration)
        {
            return new TableOperationsApi();
        }
        /// <summary>
        /// Before parsing, task XML that names types in the ElbeRix.Flow.Communication.DC namespace
        /// is rewritten so its assembly reference points to "ElbeRix.Flow.Communication" instead of
        /// "ElbeRix.Flow.Communication.DC".
        /// </summary>
        public override IFlowConnectorTask ParseTask(XElement element)
        {
            // For example, "ElbeRix.Flow.Communication.DC.QuerySettings.SharedQuerySettings,
            // ElbeRix.Flow.Communication.DC," becomes "…SharedQuerySettings,
            // ElbeRix.Flow.Communication,". The type name, the separator (a quote and space, or a
            // comma and space) and an optional one-letter prefix such as x:Assembly=" are kept.
            // ExplicitCapture limits the captures to these named groups.
            var taskDiscription = Regex.Replace(
                element.ToString(),
                @"(?<part1>ElbeRix\.Flow\.Communication\.DC\.[\w\.]+)(?<part2>"" |, )(?<part3>[a-z]:Assembly=""|)(?<part4>ElbeRix.Flow.Communication.DC,)",
                "${part1}${part2}${part3}ElbeRix.Flow.Communication,",
                RegexOptions.ExplicitCapture);

            return (base.ParseTask(XElement.Parse(taskDiscription)));
        }

        /// <summary>
        /// Returns the same dictionary instance it was given, not a copy.
        /// </summary>
        public override Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            return configuration;
        }
    }
}
