/*
 * Reads Primavera UDF and code-type object IDs once, in the static constructor, from a config file
 * named after the executing assembly, and exposes them as read-only static properties. The file is
 * first looked for relative to the current directory, then anywhere under the web application
 * root. If finding, opening or parsing fails, the error message is traced and hard-coded values
 * are used instead.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Web.Hosting;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    class Constants
    {
        private static readonly System.Configuration.Configuration Config;

        static Constants()
        {
            try
            {
                // Example: an assembly named Foo yields Foo.config, which File.Exists checks
                // relative to the current working directory.
                string localConfigFile = Assembly.GetExecutingAssembly().GetName().Name + ".config";
                if (!File.Exists(localConfigFile))
                {
                    // Takes the first match from a recursive search of the site root; when nothing
                    // matches, indexing the empty array throws and control goes to the catch.
                    localConfigFile = Directory.GetFiles(HostingEnvironment.MapPath("~"), localConfigFile,
                        SearchOption.AllDirectories)[0];
                }

                // A mapped exe configuration reads this file on its own, apart from the host's
                // web.config.
                Config = ConfigurationManager.OpenMappedExeConfiguration(
                    new ExeConfigurationFileMap {ExeConfigFilename = localConfigFile}, ConfigurationUserLevel.None);

                // A missing key makes the indexer return null, so .Value throws, and int.Parse
                // throws on non-numeric text; either one skips the remaining reads.
                PO_NUMBER_UDFTypeTitle = Config.AppSettings.Settings["PO_NUMBER_UDFTypeTitle"].Value;
                PO_NUMBER_UDFTypeObjectId = int.Parse(Config.AppSettings.Settings["PO_NUMBER_UDFTypeObjectId"].Value);
                DWG_NUMBER_UDFTypeObjectId =
                    int.Parse(Config.AppSettings.Settings["DWG_NUMBER_UDFTypeObjectId"].Value);
                COMMENTS_UDFTypeObjectId = int.Parse(Config.AppSettings.Settings["COMMENTS_UDFTypeObjectId"].Value);
                REMAINING_HOURS_UDFTypeObjectId =
                    int.Parse(Config.AppSettings.Settings["REMAINING_HOURS_UDFTypeObjectId"].Value);
                // These two settings are kept as unparsed strings; the fallback values are
                // comma-separated IDs.
                REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds =
                    Config.AppSettings.Settings["REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds"].Value;
                RESPONSIBLE_PERSON_CodeTypeObjectIds =
                    Config.AppSettings.Settings["RESPONSIBLE_PERSON_CodeTypeObjectIds"].Value;
                PLANNED_FINISH_DATE_UDFTypeObjectId = int.Parse(Config.AppSettings.Settings["PLANNED_FINISH_DATE_UDFTypeObjectId"].Value);
                PLANNED_START_DATE_UDFTypeObjectId = int.Parse(Config.AppSettings.Settings["PLANNED_START_DATE_UDFTypeObjectId"].Value);
            }
            catch (Exception ex)
            {
                // Only the message is traced, so the stack trace is not kept.
                Trace.WriteLine(ex.Message);

                // These assignments overwrite any values read before the failure.
                PO_NUMBER_UDFTypeTitle = "PO. nr.";
                PO_NUMBER_UDFTypeObjectId = 158;
                DWG_NUMBER_UDFTypeObjectId = 1387;
                COMMENTS_UDFTypeObjectId = 154;
                REMAINING_HOURS_UDFTypeObjectId = 153;
                REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds = "5853,7824";
                RESPONSIBLE_PERSON_CodeTypeObjectIds = "216,306,767";
                PLANNED_FINISH_DATE_UDFTypeObjectId = 130;
            }
        }

        public static string PO_NUMBER_UDFTypeTitle { get; private set; }

        public static int PO_NUMBER_UDFTypeObjectId { get; private set; }

        public static int DWG_NUMBER_UDFTypeObjectId { get; private set; }

        public static int COMMENTS_UDFTypeObjectId { get; private set; }

        public static int REMAINING_HOURS_UDFTypeObjectId { get; private set; }

        public static string REPORTING_RESPONSIBLE_ActivityCodeTypeObjectIds { get; private set; }

        public static string RESPONSIBLE_PERSON_CodeTypeObjectIds { get; private set; }

        public static int PLANNED_FINISH_DATE_UDFTypeObjectId { get; private set; }

        public static int PLANNED_START_DATE_UDFTypeObjectId { get; private set; }
    }
}
