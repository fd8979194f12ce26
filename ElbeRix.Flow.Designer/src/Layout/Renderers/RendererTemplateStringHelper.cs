/*
 * Turns template text into a display form in which every non-literal segment shows as a fixed
 * marker.
 */
using System.Text;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Designer.Layout.Renderers
{
    internal static class RendererTemplateStringHelper
    {
        /// <summary>
        /// An extension method, so it can be called either as value.PrepareForRendering() or as a
        /// static call.
        /// </summary>
        public static string PrepareForRendering(this string value)
        {
            // Strip expressions away
            if (string.IsNullOrWhiteSpace(value))
                return value;

            // Null or whitespace input was already returned unchanged above, so parsing only sees
            // real text.
            var ts = TemplateString.Parse(value);
            // Text without expressions is returned as is, with no rebuild.
            if (!ts.ContainsExpressions)
                return value;

            var sb = new StringBuilder();
            foreach (var seg in ts.Segments)
            {
                switch (seg)
                {
                    case TemplateString.StringSegment str:
                        sb.Append(str.Value);
                        break;
                    default:
                        // Any segment that is not a literal string, for example the middle of the
                        // segments "Hi ", expression, "!", becomes the marker, giving "Hi {···}!".
                        sb.Append("{···}");
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
