/*
 * Holds one HTML validation problem as a code, position, source text and reason, set once through
 * the constructor and read through getters; FromHtmlParseError builds one from an HtmlAgilityPack
 * parse error.
 */
using HtmlAgilityPack;

namespace ElbeRix.Flow.Connector.Html2Pdf.Validation
{
    public class HtmlValidationError
    {
        /// <summary>
        /// Stores the values as given without checks, so the caller decides the line base and
        /// position meaning.
        /// </summary>
        public HtmlValidationError(HtmlValidationErrorCode code, int line, int linePosition, int streamPosition, string sourceText, string reason)
        {
            this.code = code;
            this.line = line;
            this.linePosition = linePosition;
            this.streamPosition = streamPosition;
            this.sourceText = sourceText;
            this.reason = reason;
        }

        public static HtmlValidationError FromHtmlParseError(HtmlParseError htmlParseError)
        {
            // The code is cast by number past the four leading HtmlValidationErrorCode members, so the
            // members after them must keep their order to match the parser's codes.
            return new HtmlValidationError(
                (HtmlValidationErrorCode)((int)htmlParseError.Code + 4),
                htmlParseError.Line - 1,
                htmlParseError.LinePosition,
                htmlParseError.StreamPosition,
                htmlParseError.SourceText,
                htmlParseError.Reason);
        }

        public HtmlValidationErrorCode Code
        {
            get { return code; }
        }

        public int Line
        {
            get { return line; }
        }

        public int LinePosition
        {
            get { return linePosition; }
        }

        public string Reason
        {
            get { return reason; }
        }

        public string SourceText
        {
            get { return sourceText; }
        }

        public int StreamPosition
        {
            get { return streamPosition; }
        }

        /// <summary>
        /// Assigned only in the constructor, and no setter exposes them, so an instance does not
        /// change after creation.
        /// </summary>
        private HtmlValidationErrorCode code;
        private int line;
        private int linePosition;
        private string reason;
        private string sourceText;
        private int streamPosition;
    }
}
