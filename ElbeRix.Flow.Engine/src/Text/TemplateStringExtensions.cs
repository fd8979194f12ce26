namespace ElbeRix.Flow.Engine.Text
{
    public static class TemplateStringExtensions
    {
        /// <summary>The text as a template string (with expressions in braces).</summary>
        public static TemplateString ToTemplateString(this string text) => new TemplateString(text);
    }
}
