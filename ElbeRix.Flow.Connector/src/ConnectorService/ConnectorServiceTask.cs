using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// The task of a step that a connector service runs: the service's own task configuration (opaque text),
    /// the schema of its output (<see cref="VariableSchema"/>), and what the Studio shows about it.
    /// Written as &lt;connectorServiceTask&gt; inside the step's command element.
    /// </summary>
    public class ConnectorServiceTask
    {
        private const string Root = "connectorServiceTask";

        public string TaskConfig { get; set; }
        public string OutputVariable { get; set; }
        public string SearchBasis { get; set; }
        public bool IsReversible { get; set; }
        public List<string> Issues { get; set; } = new List<string>();
        public Dictionary<string, string> VariableMappings { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Reads the task from a command element (or the task element itself). With <paramref name="throwIfMissing"/>
        /// a command without a task configuration is an error; otherwise the task comes back empty.
        /// </summary>
        public static ConnectorServiceTask ParseTask(XElement element, bool throwIfMissing)
        {
            var task = element?.Name.LocalName == Root ? element : element?.Element(Root);
            if (task == null)
            {
                if (throwIfMissing)
                {
                    throw new FormatException("The command holds no connector service task");
                }
                return new ConnectorServiceTask();
            }

            return new ConnectorServiceTask
            {
                TaskConfig = (string)task.Element("TaskConfig"),
                OutputVariable = (string)task.Element("OutputVariable"),
                SearchBasis = (string)task.Element("SearchBasis"),
                IsReversible = (bool?)task.Element("IsReversible") ?? (bool?)element.Attribute("isReversible") ?? false,
                Issues = task.Elements("Issue").Select(i => i.Value).ToList(),
                VariableMappings = task.Elements("VariableMapping").ToDictionary(m => (string)m.Attribute("Name"), m => (string)m.Attribute("Value"))
            };
        }

        public XElement ToXml() => new XElement(Root,
            new XElement("TaskConfig", TaskConfig ?? string.Empty),
            new XElement("OutputVariable", OutputVariable ?? string.Empty),
            new XElement("SearchBasis", SearchBasis ?? string.Empty),
            new XElement("IsReversible", IsReversible),
            (Issues ?? new List<string>()).Select(i => new XElement("Issue", i)),
            (VariableMappings ?? new Dictionary<string, string>()).Select(m => new XElement("VariableMapping", new XAttribute("Name", m.Key), new XAttribute("Value", m.Value ?? string.Empty))));

        /// <summary>The output variable under the step's target name; null when the task has no output.</summary>
        public WorkflowVariable GetOutputVariable(string targetVariableName)
        {
            var output = VariableSchema.Parse(OutputVariable).FirstOrDefault();
            return output == null || string.IsNullOrEmpty(targetVariableName) ? output : output.CloneAndRename(targetVariableName);
        }
    }

    public static class ConnectorConstants
    {
        /// <summary>Species of connector-service connectors that are databases; they share the licence and mappings of "database".</summary>
        public static readonly string[] ConnectorServiceDatabaseSpecies = { "sqlserver", "ifs9db", "ifs10db", "oracle", "mysql", "db2", "db2iseries" };
    }
}
