using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Engine.Text
{
    /// <summary>
    /// Text with FlowScript expressions in braces, e.g. "Dear {user.name}, you owe {amount * 1.25}".
    /// A template that is exactly one "{expression}" resolves to the expression's value (record,
    /// table or simple value); any other template resolves to text. A '{' without its closing
    /// '}' is plain text.
    /// </summary>
    [Serializable]
    public class TemplateString
    {
        public static readonly TemplateString Empty = new TemplateString(string.Empty);

        private string text;
        private FlowScriptVersion version;
        [NonSerialized]
        private List<Segment> segments;

        public TemplateString() : this(string.Empty)
        {
        }

        public TemplateString(string text) : this(text, FlowScriptContext.LatestVersion)
        {
        }

        public TemplateString(string text, FlowScriptVersion version)
        {
            this.text = text ?? string.Empty;
            this.version = version;
        }

        public static TemplateString Parse(string text) => new TemplateString(text);

        public static implicit operator TemplateString(string text) => new TemplateString(text);

        /// <summary>The template as written (settable so that packing can restore it).</summary>
        public string Text
        {
            get => text;
            set
            {
                text = value ?? string.Empty;
                segments = null;
            }
        }

        public FlowScriptVersion Version
        {
            get => version;
            set
            {
                version = value;
                segments = null;
            }
        }

        public bool IsEmpty => text.Length == 0;

        /// <summary>The text parts and expression parts in order.</summary>
        public IReadOnlyList<Segment> Segments => segments ?? (segments = Split(text, version));

        public bool ContainsExpressions => Segments.Any(s => !(s is StringSegment));

        /// <summary>True when the template is exactly one "{expression}" and nothing else.</summary>
        public bool IsSingleExpression => Segments.Count == 1 && Segments[0] is ExpressionSegment;

        /// <summary>The expression of a single-expression template; throws for any other template.</summary>
        public FlowScriptExpression GetSingleExpression() =>
            IsSingleExpression ? ((ExpressionSegment)Segments[0]).Expression : throw new InvalidOperationException("'" + text + "' is not a single expression");

        /// <summary>The whole template as one expression: the single expression itself, or the parts joined as text with &amp;.</summary>
        public FlowScriptExpression ToSingleExpression()
        {
            if (IsSingleExpression)
            {
                return GetSingleExpression();
            }
            if (Segments.Count == 0)
            {
                return new FlowScriptExpression("\"\"", version);
            }
            var code = string.Join(" & ", Segments.Select(s => s is StringSegment str ? Quote(str.Value) : "(" + s.Code + ")"));
            return new FlowScriptExpression(code, version);
        }

        private static string Quote(string value) => "\"" + value.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

        /// <summary>
        /// The template's text with every expression replaced by its value. With <paramref name="strict"/>
        /// off, a part that is not a well-formed expression or that cannot be computed stays as it is written.
        /// </summary>
        public async ValueTask<string> ResolveToString(ITrinketSpace trinkets, bool strict = true)
        {
            var sb = new StringBuilder();
            foreach (var segment in Segments)
            {
                switch (segment)
                {
                    case StringSegment s:
                        sb.Append(s.Value);
                        break;
                    case ExpressionSegment e when !strict:
                        try
                        {
                            sb.Append((await e.Expression.Evaluate(trinkets).ConfigureAwait(false)).ConvertToStringTrinket().Value);
                        }
                        catch (Exception ex) when (ex is FlowScriptException || ex is InvalidCastException)
                        {
                            sb.Append(e.Code.Length == 0 ? "{}" : "{" + e.Code + "}");
                        }
                        break;
                    case ExpressionSegment e:
                        var value = await e.Expression.Evaluate(trinkets).ConfigureAwait(false);
                        if (value is RecordTrinket || value is TableTrinket)
                        {
                            throw new FlowScriptException("{" + e.Code + "} gives a " + WorkflowVariable.KindName(value.VariableType) + ", not a text");
                        }
                        sb.Append(value.ConvertToStringTrinket().Value);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>The value of a single-expression template, otherwise the resolved text.</summary>
        public async ValueTask<Trinket> ResolveToTrinket(ITrinketSpace trinkets)
        {
            if (IsSingleExpression)
            {
                return await GetSingleExpression().Evaluate(trinkets).ConfigureAwait(false);
            }
            return StringTrinket.Create(await ResolveToString(trinkets).ConfigureAwait(false));
        }

        /// <summary>Resolves as <see cref="ResolveToTrinket(ITrinketSpace)"/> and requires a <typeparamref name="T"/>.</summary>
        public async ValueTask<T> ResolveToTrinket<T>(ITrinketSpace trinkets) where T : Trinket
        {
            var trinket = await ResolveToTrinket(trinkets).ConfigureAwait(false);
            return trinket as T ?? throw new FlowScriptException($"'{this}' does not give a {typeof(T).Name}");
        }

        /// <summary>
        /// Checks every expression against <paramref name="variableSpace"/> (inside the table
        /// <paramref name="scopeOrNull"/> its columns are variables too) and that each gives a simple
        /// value; throws a <see cref="FlowScriptException"/> that says what is wrong.
        /// </summary>
        public async ValueTask CheckExpressionsForStringOutput(IVariableSpace variableSpace, VariableUsage scopeOrNull = null)
        {
            foreach (var expression in Segments.OfType<ExpressionSegment>().Select(e => e.Expression))
            {
                await expression.Check(variableSpace, scopeOrNull).ConfigureAwait(false);
                if (expression.ReturnVariable is ComplexVariable complex)
                {
                    throw new FlowScriptException("{" + expression.Code + "} gives a " + WorkflowVariable.KindName(complex.Type) + ", where a text is needed");
                }
            }
        }

        /// <summary>
        /// Checks every expression; returns the shape of the template's value: the expression's for
        /// a single-expression template, simple for any other.
        /// </summary>
        public async ValueTask<WorkflowVariable> CheckExpressionsForTrinketOutput(IVariableSpace variableSpace, VariableUsage scopeOrNull = null)
        {
            if (IsSingleExpression)
            {
                var expression = GetSingleExpression();
                await expression.Check(variableSpace, scopeOrNull).ConfigureAwait(false);
                return expression.ReturnVariable;
            }
            await CheckExpressionsForStringOutput(variableSpace, scopeOrNull).ConfigureAwait(false);
            return new SimpleVariable("_");
        }

        /// <summary>The variables of <paramref name="variableSpace"/> the expressions read; none when an expression is malformed.</summary>
        public ValueTask<IEnumerable<WorkflowVariable>> TryGetResolvedVariablesOrEmpty(IVariableSpace variableSpace)
        {
            var expressions = Segments.OfType<ExpressionSegment>().Select(e => e.Expression).ToList();
            if (expressions.Any(e => !e.IsWellFormed))
            {
                return new ValueTask<IEnumerable<WorkflowVariable>>(Enumerable.Empty<WorkflowVariable>());
            }
            var variables = expressions.SelectMany(e => e.GetUsedVariableNames()).Distinct()
                .Select(variableSpace.GetVariableOrNull).Where(v => v != null).ToList();
            return new ValueTask<IEnumerable<WorkflowVariable>>(variables);
        }

        /// <summary>The names of the variables the expressions read.</summary>
        public IEnumerable<string> GetUsedVariableNames() =>
            Segments.OfType<ExpressionSegment>().SelectMany(e => e.Expression.GetUsedVariableNames()).Distinct();

        /// <summary>The names of the variables the expressions read (what the template depends on).</summary>
        public IEnumerable<string> AllSymbols => GetUsedVariableNames();

        /// <summary>The shape of the template's value, or null when an expression does not check.</summary>
        public async ValueTask<WorkflowVariable> TryGetReturnVariableOrNull(IVariableSpace variableSpace, VariableUsage scopeOrNull = null)
        {
            try
            {
                return await CheckExpressionsForTrinketOutput(variableSpace, scopeOrNull).ConfigureAwait(false);
            }
            catch (FlowScriptException)
            {
                return null;
            }
            catch (InvalidCastException)
            {
                return null;
            }
        }

        public override string ToString() => text;

        public override bool Equals(object obj) => obj is TemplateString other && other.text == text;

        public override int GetHashCode() => text.GetHashCode();

        private static List<Segment> Split(string text, FlowScriptVersion version)
        {
            var result = new List<Segment>();
            var literal = new StringBuilder();
            var i = 0;
            while (i < text.Length)
            {
                var close = text[i] == '{' ? Lexer.FindClosingBrace(text, i) : -1;
                if (close < 0)
                {
                    literal.Append(text[i]);
                    i++;
                    continue;
                }
                if (literal.Length > 0)
                {
                    result.Add(new StringSegment(literal.ToString()));
                    literal.Clear();
                }
                result.Add(new ExpressionSegment(new FlowScriptExpression(text.Substring(i + 1, close - i - 1), version)));
                i = close + 1;
            }
            if (literal.Length > 0)
            {
                result.Add(new StringSegment(literal.ToString()));
            }
            return result;
        }

        /// <summary>A part of a template.</summary>
        public abstract class Segment
        {
            /// <summary>The part as written (without the braces of an expression).</summary>
            public abstract string Code { get; }
        }

        /// <summary>Plain text.</summary>
        public sealed class StringSegment : Segment
        {
            public StringSegment(string value)
            {
                Value = value;
            }

            public string Value { get; }

            public override string Code => Value;
        }

        /// <summary>An expression in braces.</summary>
        public sealed class ExpressionSegment : Segment
        {
            public ExpressionSegment(FlowScriptExpression expression)
            {
                Expression = expression;
            }

            public FlowScriptExpression Expression { get; }

            public override string Code => Expression.Code;
        }
    }
}
