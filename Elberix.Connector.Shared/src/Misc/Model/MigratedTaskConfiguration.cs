/*
 * Holds the result of migrating one connector task: the new configuration text, its output
 * variable and search basis, a reversibility flag, issues found and string-to-string variable
 * mappings.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc.Model
{
    /// <summary>A connector task configuration as migrated by the connector service.</summary>
    public class MigratedTaskConfiguration
    {
        public string TaskConfig { get; set; }
        public string OutputVariable { get; set; }
        public string SearchBasis { get; set; }
        public bool IsReversible { get; set; }
        /// <summary>
        /// Neither Issues nor VariableMappings has an initializer, so either stays null unless the
        /// sender sets it.
        /// </summary>
        public List<string> Issues { get; set; }
        public Dictionary<string, string> VariableMappings { get; set; }
    }
}
