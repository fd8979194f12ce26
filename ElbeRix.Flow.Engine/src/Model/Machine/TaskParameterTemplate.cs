using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.Machine
{
    /// <summary>
    /// An input of a connector task: the name the task reads it under and the template that
    /// computes its value from the workflow's variables when the step runs.
    /// </summary>
    [Serializable]
    public class TaskParameterTemplate : IEquatable<TaskParameterTemplate>
    {
        public TaskParameterTemplate(string name, TemplateString template)
        {
            Name = name;
            Template = template ?? TemplateString.Empty;
        }

        /// <summary>An input whose value is the template <paramref name="template"/> (text with expressions in braces).</summary>
        public TaskParameterTemplate(string name, string template) : this(name, TemplateString.Parse(template))
        {
        }

        private TaskParameterTemplate()
        {
        }

        public string Name { get; set; }

        public TemplateString Template { get; set; }

        /// <summary>The value of the input for the variables of <paramref name="trinkets"/>.</summary>
        public ValueTask<Trinket> Resolve(ITrinketSpace trinkets) => Template.ResolveToTrinket(trinkets);

        public bool Equals(TaskParameterTemplate other) => other != null && other.Name == Name && other.Template.Text == Template.Text;

        public override bool Equals(object obj) => Equals(obj as TaskParameterTemplate);

        public override int GetHashCode() => (Name ?? string.Empty).GetHashCode();

        public override string ToString() => Name + " = " + Template;
    }
}
