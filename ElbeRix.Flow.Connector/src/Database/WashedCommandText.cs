/*
 * Holds a command text string, fixed at construction.
 */
namespace ElbeRix.Flow.Connector.Database
{
    internal class WashedCommandText
    {
        public WashedCommandText(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
