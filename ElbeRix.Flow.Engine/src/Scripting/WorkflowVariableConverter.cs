using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Scripting
{
    /// <summary>Turns variables into their type definition text (as the designer's script editor shows them) and back.</summary>
    public class WorkflowVariableConverter
    {
        public string ToTypeDefinition(IEnumerable<WorkflowVariable> variables) => VariableSchema.Create(variables);

        /// <summary>The variables of <paramref name="text"/>; throws when the text is not a valid type definition.</summary>
        public IEnumerable<WorkflowVariable> ParseTypeDefinition(string text) => VariableSchema.Parse(text);
    }
}
