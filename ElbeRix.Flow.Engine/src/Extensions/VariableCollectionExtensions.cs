using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class VariableCollectionExtensions
    {
        /// <summary>
        /// One message for each variable of <paramref name="template"/> that <paramref name="variables"/>
        /// lacks or has with another shape (e.g. predefined start parameters against the start parameters).
        /// Nothing when either is null.
        /// </summary>
        public static IEnumerable<string> TemplateMismatchErrors(this WorkflowVariableCollection variables, WorkflowVariableCollection template)
        {
            if (variables == null || template == null)
            {
                yield break;
            }
            foreach (var expected in template)
            {
                var actual = variables.GetVariableOrNull(expected.Name);
                if (actual == null)
                {
                    yield return $"Variable {expected.Name} is missing.";
                }
                else if (actual.Type != expected.Type)
                {
                    yield return $"Variable {expected.Name} is a {WorkflowVariable.KindName(actual.Type)} but must be a {WorkflowVariable.KindName(expected.Type)}.";
                }
                else if (actual is ComplexVariable complex && !WorkflowVariable.AreComplexContentsEqual(complex, (ComplexVariable)expected))
                {
                    yield return $"Variable {expected.Name} has other members ({WorkflowVariable.ComplexContentFirstDifference(complex, (ComplexVariable)expected)}).";
                }
            }
        }
    }
}
