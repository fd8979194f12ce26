/*
 * Locates HTML validation errors relative to a cursor position given as line and column, so an
 * editor can find the error under the cursor and step forward or backward through the rest.
 * Forward and backward lookups each filter the shared error list with a private helper, then sort
 * and take the nearest one; the Can methods run the same filter, so they agree with the Get
 * methods.
 */
using ElbeRix.Flow.Connector.Html2Pdf.Validation;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Connector.UI.Html2Pdf.Editors
{
    public class HtmlValidationErrorHandler
    {
        public HtmlValidationErrorHandler(List<HtmlValidationError> htmlValidationErrors)
        {
            this.HtmlValidationErrors = htmlValidationErrors;
        }

        public List<HtmlValidationError> HtmlValidationErrors { get; private set; }

        /// <summary>
        /// Returns the first error on the given line whose span contains the column, counting from
        /// LinePosition through LinePosition plus the source text length, both ends included. For
        /// example, an error at position 5 with text of length 3 matches columns 5 to 8. Returns
        /// null when none matches.
        /// </summary>
        public HtmlValidationError GetCurrentFrom(int line, int column)
        {
            foreach (var error in this.HtmlValidationErrors.Where(error => error.Line == line))
            {
                var start = error.LinePosition;
                var end = start + error.SourceText.Length;

                if (column >= start && column <= end)
                {
                    return error;
                }
            }

            return null;
        }

        public bool CanGetNextFrom(int line, int column)
        {
            if (!this.HtmlValidationErrors.Any())
            {
                return false;
            }

            return this.GetNextMatchingErrors(line, column).Count > 0;
        }

        public HtmlValidationError GetNextFrom(int line, int column)
        {
            if (this.HtmlValidationErrors.Any())
            {
                var errors = this.GetNextMatchingErrors(line, column);

                if (errors.Any())
                {
                    return errors.OrderBy(error => error.Line)
                        .ThenBy(error => error.LinePosition)
                        .First();
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps errors after the position: those on a later line, or on the same line with a start
        /// strictly past the column. An error starting exactly at the cursor is therefore not
        /// treated as the next one.
        /// </summary>
        private List<HtmlValidationError> GetNextMatchingErrors(int line, int column)
        {
            return this.HtmlValidationErrors
                .Where(error => error.Line > line || (error.Line == line && error.LinePosition > column))
                .ToList();
        }

        public bool CanGetPreviousFrom(int line, int column)
        {
            if (!this.HtmlValidationErrors.Any())
            {
                return false;
            }

            return this.GetPrevMatchingErrors(line, column).Count > 0;
        }

        public HtmlValidationError GetPreviousFrom(int line, int column)
        {
            if (this.HtmlValidationErrors.Any())
            {
                var errors = this.GetPrevMatchingErrors(line, column);

                if (errors.Any())
                {
                    // Sorting in descending order makes First return the error closest before the
                    // cursor.
                    return errors.OrderByDescending(error => error.Line)
                        .ThenByDescending(error => error.LinePosition)
                        .First();
                }
            }

            return null;
        }

        private List<HtmlValidationError> GetPrevMatchingErrors(int line, int column)
        {
            return this.HtmlValidationErrors
                .Where(error => error.Line < line || (error.Line == line && error.LinePosition < column))
                .ToList();
        }
    }
}
