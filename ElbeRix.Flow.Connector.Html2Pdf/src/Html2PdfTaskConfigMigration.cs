/*
 * Deserializes a task config from its XML element, reads the element's version attribute, and
 * upgrades configs below version 2 before returning them; configs at version 2 or later come back
 * exactly as deserialized.
 */
using System.IO;
using System.Xml.Linq;
using ElbeRix.Framework.DotNet;
using ElbeRix.Framework.DotNet.Extensions;

namespace ElbeRix.Flow.Connector.Html2Pdf
{
    public class Html2PdfTaskConfigMigration
    {
        public static Html2PdfTaskConfig MigrateTaskConfig(XElement configElement, int stopAtVersion = -1)
        {
            var config = XmlSerializerFactory<Html2PdfTaskConfig>.Deserialize(new StringReader(configElement.ToString()));
            var version = GetVersion(configElement);

            if (version < 2)
            {
                config = MigrateFromVersion1To2(config);
                return config;
            }
            return config;
        }

        private static Html2PdfTaskConfig MigrateFromVersion1To2(Html2PdfTaskConfig config)
        {
            // Version-1 configs default to Design unless an append script exists, in which case
            // that script moves to the prepend script, with prepending enabled over all pages.
            config.OperationMode = Html2PdfOperationMode.Design;
            if (!string.IsNullOrWhiteSpace(config.AppendRecScript))
            {
                config.OperationMode = Html2PdfOperationMode.DesignAndMerge;
                config.PrependRecScript = config.AppendRecScript;
                config.AppendRecScript = null;
                config.EnablePrependPdf = true;
                config.PrependUseAllPages = true;
            }
            // The marker text is stripped from the HTML and replaced by the EnableLegacyTags flag.
            if (config.Html.Contains("[_ENABLE_MAGIC_TAGS_]"))
            {
                config.Html = config.Html.Replace("[_ENABLE_MAGIC_TAGS_]", "");
                config.EnableLegacyTags = true;
            }
            config.Stylesheet = "";
            config.TaskConfigVersion = 2;
            return config;
        }

        public static int GetVersion(XElement configElement)
        {
            // A missing attribute counts as 1, and an unparseable one leaves version at 0; both
            // are below 2, so both get migrated.
            int.TryParse(configElement.GetAttributeValueOrDefault("version", "1"), out var version);
            return version;
        }
    }
}
