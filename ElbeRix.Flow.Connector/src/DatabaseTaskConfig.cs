using System.Xml.XPath;
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Flow.Connector.Database.Validation;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using System.Runtime.Caching;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// Settings for one database task; the tag constants are the configuration keys for the
    /// properties below.
    /// </summary>
    public class DatabaseTaskConfig
    {
        /// <summary>
        /// Sql code identifier tag constant.
        /// </summary>
        public const string ConfigCodeTag = "code";
        /// <summary>
        /// Default value tag constant.
        /// </summary>
        public const string ConfigDefaultValueTag = "defaultValue";
        /// <summary>
        /// Iterator tag constant.
        /// </summary>
        public const string ConfigIteratorTag = "iterator";
        /// <summary>
        /// Run as tag constant.
        /// </summary>
        public const string ConfigRunAsTag = "runAs";

        /// <summary>
        /// Database sql code to be executed.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Default value checkbox value.
        /// </summary>
        public bool DefaultValueCbChecked { get; set; }
        /// <summary>
        /// The default value.
        /// </summary>
        public string DefaultValue { get; set; }
        /// <summary>
        /// The database expression iterator
        /// </summary>
        public string Iterator { get; set; }
        /// <summary>
        /// Overrides the login credentials of the connector.
        /// </summary>
        public string RunAs { get; set; }
    }
}
