/*
 * Lists the kinds of HTML validation failure; FromHtmlParseError maps each parser code to the
 * member four places later.
 */
namespace ElbeRix.Flow.Connector.Html2Pdf.Validation
{
    /// <summary>
    /// Values mirror the parser's error codes by position.
    /// </summary>
    public enum HtmlValidationErrorCode
    {
        /// <summary>
        /// Adding a member before TagNotClosed shifts every parser-mapped code.
        /// </summary>
        MandatoryTagMissing,
        MandatoryAttributeMissing,
        MandatoryAttributeValueMissing,
        MandatoryTagValueMissing,
        /// <summary>
        /// Value 4, which parser code 0 maps to.
        /// </summary>
        TagNotClosed,
        TagNotOpened,
        CharsetMismatch,
        EndTagNotRequired,
        EndTagInvalidHere,
        UnknownFlowVariable,
        InvalidInput,
        NoHtmlTags,
        MissingMandatoryAttribute,
        MissingAttributeValue,
        MissingInnerBarcodeValue
    }
}
