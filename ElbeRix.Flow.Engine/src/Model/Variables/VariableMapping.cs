using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// How a variable of another workflow (e.g. a start parameter of a linked workflow) gets its
    /// value: the template computing it and, for records and tables, the mappings of the members.
    /// </summary>
    [Serializable]
    public class VariableMapping
    {
        public string VariableName { get; set; }

        public WorkflowVariable.VariableType VariableType { get; set; }

        /// <summary>A template (e.g. "{order.customer}") over the variables where the mapping is made.</summary>
        public string MappingExpression { get; set; }

        public List<VariableMapping> Childs { get; set; } = new List<VariableMapping>();

        public string DisplayName => VariableName;

        /// <summary>A mapping for <paramref name="variable"/> (and its members) that takes the variable of the same name.</summary>
        public static VariableMapping FromWorkflowVariable(WorkflowVariable variable) => new VariableMapping
        {
            VariableName = variable.Name,
            VariableType = variable.Type,
            MappingExpression = "{" + variable.Name + "}",
            Childs = variable is ComplexVariable complex ? complex.Members.Values.Select(FromWorkflowVariable).ToList() : new List<VariableMapping>()
        };

        public override string ToString() => VariableName + " = " + MappingExpression;
    }

    /// <summary>The variable mappings of a step.</summary>
    [Serializable]
    public class VariableMappingCollection : IEnumerable<VariableMapping>
    {
        private readonly List<VariableMapping> mappings = new List<VariableMapping>();

        public VariableMappingCollection()
        {
        }

        public VariableMappingCollection(IEnumerable<VariableMapping> mappings)
        {
            this.mappings.AddRange((mappings ?? Enumerable.Empty<VariableMapping>()).Where(m => m != null));
        }

        public static VariableMappingCollection Empty() => new VariableMappingCollection();

        public IReadOnlyList<VariableMapping> Mappings => mappings;

        public int Count => mappings.Count;

        public void Add(VariableMapping mapping)
        {
            if (mapping != null)
            {
                mappings.Add(mapping);
            }
        }

        public void Add(params VariableMapping[] added) => mappings.AddRange(added.Where(m => m != null));

        public void Remove(params VariableMapping[] removed)
        {
            foreach (var mapping in removed)
            {
                mappings.Remove(mapping);
            }
        }

        public IEnumerator<VariableMapping> GetEnumerator() => mappings.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
