using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Connector.Database.Validation;

namespace ElbeRix.Flow.Connector.UI
{
    /// <summary>
    /// Walks the SQL validation errors of the editor in reading order (by line, then column; both 1-based), relative to a
    /// caret position.
    /// </summary>
    internal class DatabaseValidationErrorHandler
    {
        public DatabaseValidationErrorHandler(IEnumerable<DataBaseCommandSqlValidationError> errors)
        {
            DataBaseCommandSqlValidationErrors = errors.OrderBy(e => e.Line).ThenBy(e => e.Column).ToList();
        }

        public List<DataBaseCommandSqlValidationError> DataBaseCommandSqlValidationErrors { get; }

        /// <summary>The error under the caret: on its line, from its column to the end of the text it names; else null.</summary>
        public DataBaseCommandSqlValidationError GetCurrentFrom(int line, int column) =>
            DataBaseCommandSqlValidationErrors.FirstOrDefault(e => e.Line == line && column >= e.Column
                                                                   && column <= e.Column + System.Math.Max(1, (e.InvalidColoumnName ?? string.Empty).Length));

        public bool CanGetNextFrom(int line, int column) => GetNextFrom(line, column) != null;

        public DataBaseCommandSqlValidationError GetNextFrom(int line, int column) =>
            DataBaseCommandSqlValidationErrors.FirstOrDefault(e => e.Line > line || e.Line == line && e.Column > column);

        public bool CanGetPreviousFrom(int line, int column) => GetPreviousFrom(line, column) != null;

        public DataBaseCommandSqlValidationError GetPreviousFrom(int line, int column) =>
            DataBaseCommandSqlValidationErrors.LastOrDefault(e => e.Line < line || e.Line == line && e.Column < column);
    }
}
