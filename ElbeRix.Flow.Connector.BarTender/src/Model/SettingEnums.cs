/*
 * Enums for connector settings. Explicit values set the underlying numbers: OverwriteOptions
 * starts at 1, and ColorDepth skips 3, jumping from 2 to 4.
 */
namespace ElbeRix.Flow.Connector.BarTender.Model
{
    public enum DatabaseDelimitation
    {
        MixedQuoteAndComma = 0,
        QuoteAndComma,
        Comma,
        Tab,
        Custom
    }

    public enum OverwriteOptions
    {
        DoNotOverwrite = 1,
        Overwrite,
    }

    public enum ColorDepth
    {
        Mono = 0,
        ColorDepth16,
        ColorDepth256,
        ColorDepth24bit = 4
    }
}
