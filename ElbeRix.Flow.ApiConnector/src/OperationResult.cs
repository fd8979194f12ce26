/*
 * Carries the outcome of an API method as data: a success flag, an error code and a message, plus
 * a typed Result in the generic forms. Success uses code 0 and an empty message; every
 * exception-based failure takes the exception's message, which is null for a null exception, and
 * code -1 unless a code is given. The generic and primitive subclasses hide the base factories
 * with new versions that return their own type.
 */
using System;
using System.Linq;

namespace ElbeRix.Flow.ApiConnector
{
    /// <summary>
    /// The outcome of an API method that reports failures as a value instead of throwing: a step
    /// gets it as a record (Successful, ErrorCode, ErrorMessage, and Result).
    /// </summary>
    public class OperationResult
    {
        /// <summary>
        /// Leaves Successful false, ErrorCode 0 and ErrorMessage null until they are set.
        /// </summary>
        public OperationResult()
        {
        }

        protected OperationResult(bool success, int errorCode, string errorMessage)
        {
            Successful = success;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public bool Successful { get; set; }

        public int ErrorCode { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Builds a new instance on each read, so changing one result never changes another.
        /// </summary>
        public static OperationResult Success => new OperationResult(true, 0, string.Empty);

        public static OperationResult FailedWithException(Exception exception) => new OperationResult(false, -1, exception?.Message);

        public static OperationResult FailedWithExceptionAndErrorCode(Exception exception, int errorCode) => new OperationResult(false, errorCode, exception?.Message);
    }

    /// <summary>An OperationResult that also carries the method's result.</summary>
    public class OperationResult<T> : OperationResult
    {
        public OperationResult()
        {
        }

        public OperationResult(T result) : base(true, 0, string.Empty)
        {
            Result = result;
        }

        private OperationResult(int errorCode, string errorMessage) : base(false, errorCode, errorMessage)
        {
        }

        public T Result { get; set; }

        public static OperationResult<T> SuccessfulWithResults(T result) => new OperationResult<T>(result);

        /// <summary>
        /// The optional result lets a failure still hand back a partial value.
        /// </summary>
        public static new OperationResult<T> FailedWithException(Exception exception, T result = default) => new OperationResult<T>(-1, exception?.Message) { Result = result };

        public static new OperationResult<T> FailedWithExceptionAndErrorCode(Exception exception, int errorCode) => new OperationResult<T>(errorCode, exception?.Message);

        /// <summary>
        /// Joins the non-empty parts with a newline: ("Timeout", null) gives "Timeout", both filled
        /// give two lines, both empty give an empty message.
        /// </summary>
        public static OperationResult<T> FailedWithMessageAndErrorCode(string message, string details, int errorCode) =>
            new OperationResult<T>(errorCode, string.Join(Environment.NewLine, new[] { message, details }.Where(m => !string.IsNullOrEmpty(m))));

        /// <summary>A failure whose Result holds the exception's message (for T = string).</summary>
        public static OperationResult<T> FailedStringWithException(Exception exception)
        {
            var result = FailedWithException(exception);
            if (typeof(T) == typeof(string))
            {
                // The cast through object is needed because T is open; for any other T the Result
                // stays default.
                result.Result = (T)(object)(exception?.Message ?? string.Empty);
            }

            return result;
        }
    }

    /// <summary>An OperationResult of a value type result.</summary>
    public class OperationResultPrimitive<T> : OperationResult<T> where T : struct
    {
        public OperationResultPrimitive()
        {
        }

        public OperationResultPrimitive(T result) : base(result)
        {
        }

        public static new OperationResultPrimitive<T> SuccessfulWithResults(T result) => new OperationResultPrimitive<T>(result);

        /// <summary>
        /// The base's failure constructor is private, so the primitive factories set the properties
        /// directly; Result stays default, e.g. 0 for int.
        /// </summary>
        public static new OperationResultPrimitive<T> FailedWithException(Exception exception) => new OperationResultPrimitive<T> { Successful = false, ErrorCode = -1, ErrorMessage = exception?.Message };

        public static new OperationResultPrimitive<T> FailedWithExceptionAndErrorCode(Exception exception, int errorCode) => new OperationResultPrimitive<T> { Successful = false, ErrorCode = errorCode, ErrorMessage = exception?.Message };
    }
}
