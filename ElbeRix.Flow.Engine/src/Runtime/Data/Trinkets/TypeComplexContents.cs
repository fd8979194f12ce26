using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data.Trinkets
{
    /// <summary>The expected shapes of named values (e.g. the output variable of a connector task).</summary>
    public class TypeComplexContents : IComplexContents
    {
        private readonly Dictionary<string, WorkflowVariable> members = new Dictionary<string, WorkflowVariable>();

        public IMemberMap Members => new MemberMap(members);

        /// <summary>Expects <paramref name="variable"/>'s shape under <paramref name="nameOrNull"/>, or under the variable's own name.</summary>
        public void Add(WorkflowVariable variable, string nameOrNull)
        {
            if (variable != null)
            {
                members[nameOrNull ?? variable.Name] = variable;
            }
        }

        public WorkflowVariable GetOrNull(string name) => name != null && members.TryGetValue(name, out var v) ? v : null;
    }
}
