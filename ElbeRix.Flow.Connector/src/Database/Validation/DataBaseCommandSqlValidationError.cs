/*
 * Carries one SQL validation problem: where it sits in the command text by line, column and
 * offset, the message, the column name reported as invalid, and the kind of error. All values are
 * set once in the constructor and are read-only afterwards.
 */
namespace ElbeRix.Flow.Connector.Database.Validation
{
    public class DataBaseCommandSqlValidationError
    {
        public DataBaseCommandSqlValidationError(
            int line,
            int column,
            int offset,
            string errorMessage,
            string invalidColoumnName,
            SqlValidationErrorType sqlValidationErrorType)
        {
            Line = line;
            Column = column;
            Offset = offset;
            ErrorMessage = errorMessage;
            InvalidColoumnName = invalidColoumnName;
            SqlValidationErrorType = sqlValidationErrorType;
        }

        public int Line { get; private set; }
        public int Column { get; private set; }
        public int Offset { get; private set; }
        public string ErrorMessage { get; private set; }
        public string InvalidColoumnName { get; private set; }
        public SqlValidationErrorType SqlValidationErrorType { get; private set; }

    }
}
