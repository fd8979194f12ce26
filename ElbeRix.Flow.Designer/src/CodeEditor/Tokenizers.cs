using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    /// <summary>What a code editor offers to complete at a caret position.</summary>
    public interface ITokenizer
    {
        /// <summary>The words that may continue the word before <paramref name="caret"/>.</summary>
        IEnumerable<string> GetCompletions(string text, int caret);
    }

    /// <summary>Plain text: offers the other words of the text.</summary>
    public class WordTokenizer : ITokenizer
    {
        private static readonly Regex Word = new Regex(@"[\w.]+");

        public IEnumerable<string> GetCompletions(string text, int caret)
        {
            text ??= string.Empty;
            var prefix = Tokenizers.WordBefore(text, caret);
            return Word.Matches(text).Cast<Match>().Select(m => m.Value)
                .Where(w => w != prefix && w.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Distinct().OrderBy(w => w);
        }
    }

    /// <summary>
    /// A template string ("text {expression} text"): inside braces it offers the variables of the
    /// variable space, the members of the scope variable, and the members of a record or table
    /// variable named before a dot.
    /// </summary>
    public class TemplateStringTokenizer : ITokenizer
    {
        private readonly IVariableSpace variableSpace;
        private readonly VariableUsage scope;
        private readonly bool expressionOnly;
        private readonly ComplexVariable complex;

        public TemplateStringTokenizer(IVariableSpace variableSpace, VariableUsage scope = null, bool expressionOnly = false, ComplexVariable complex = null)
        {
            this.variableSpace = variableSpace;
            this.scope = scope;
            this.expressionOnly = expressionOnly;
            this.complex = complex;
        }

        public IEnumerable<string> GetCompletions(string text, int caret)
        {
            text ??= string.Empty;
            caret = Math.Max(0, Math.Min(caret, text.Length));
            if (!expressionOnly && text.LastIndexOf('{', Math.Max(0, caret - 1)) <= text.LastIndexOf('}', Math.Max(0, caret - 1)))
                return Enumerable.Empty<string>();

            var word = Tokenizers.WordBefore(text, caret);
            var dot = word.LastIndexOf('.');
            var prefix = dot < 0 ? word : word.Substring(dot + 1);
            IEnumerable<string> names;
            if (dot >= 0)
            {
                var owner = variableSpace?.GetVariableOrNull(word.Substring(0, dot)) as ComplexVariable;
                names = owner?.FieldNames() ?? Enumerable.Empty<string>();
            }
            else
            {
                names = (variableSpace ?? Enumerable.Empty<WorkflowVariable>()).Select(v => v.Name);
                if (complex != null)
                    names = names.Concat(complex.FieldNames());
                if (scope != null && variableSpace != null && variableSpace.CanResolve(scope) && scope.ResolveVariable(variableSpace) is ComplexVariable scoped)
                    names = names.Concat(scoped.FieldNames());
            }
            return names.Where(n => n != null && n.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Distinct().OrderBy(n => n);
        }
    }

    internal static class Tokenizers
    {
        /// <summary>The word (letters, digits, '_' and '.') that ends at the caret.</summary>
        internal static string WordBefore(string text, int caret)
        {
            caret = Math.Max(0, Math.Min(caret, text.Length));
            var start = caret;
            while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_' || text[start - 1] == '.'))
                start--;
            return text.Substring(start, caret - start);
        }
    }
}
