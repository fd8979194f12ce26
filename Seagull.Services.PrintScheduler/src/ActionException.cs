using System;
using System.Runtime.Serialization;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// This exception is thrown when there is an operational issue that causes a task's execution to fail.
    /// </summary>
    public class ActionException : Exception
    {
        /// <summary>
        /// Error code that identifies the reason for the exception.
        /// </summary>
        public PrintEngineExceptionErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionException"/> class.
        /// </summary>
        public ActionException()
        {
            // Every constructor must call Initialize, or ErrorCode starts as WrongEdition instead
            // of Unknown.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionException"/> class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public ActionException(string message) : base(message)
        {
            // A specific error code is not derived from the message; callers assign it through
            // ErrorCode after construction.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionException"/> class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <param name="innerException">Underlying exception.</param>
        public ActionException(string message, Exception innerException) : base(message, innerException)
        {
            // ErrorCode stays Unknown whatever innerException holds; callers set a specific code
            // afterwards.
            Initialize();
        }

        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        /// <param name="info">Object with serialized data.</param>
        /// <param name="context">Streaming context.</param>
        public ActionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // ErrorCode is not read from info, so a deserialized instance reports Unknown until
            // the code is assigned again.
            Initialize();
        }

        // Initialize custom data members.
        // This method should be called by all constructors.
        private void Initialize()
        {
            // Without this the code would start as WrongEdition, the member with value 0 and the
            // default for an unset enum; Unknown keeps an unassigned code apart from a real one.
            ErrorCode = PrintEngineExceptionErrorCode.Unknown;
        }

        /// <summary>
        /// Specifies the type of exception that happened. 
        /// </summary>
        public enum PrintEngineExceptionErrorCode
        {
            /// <summary>
            /// The feature used is not supported in the current Edition of BarTender
            /// </summary>
            WrongEdition,

            /// <summary>
            /// Engine has not started
            /// </summary>
            NotStarted,

            /// <summary>
            /// The Engine is not assosciated with the Print Engine
            /// </summary>
            NotAssosciatedWithPrintEngine,

            /// <summary>
            /// The Engine failed to start
            /// </summary>
            FailedStart,

            /// <summary>
            /// Access to BarTender resources was denied, possibly due to incorrect security group assignment for the Print Service user.
            /// </summary>
            AccessDenied,

            /// <summary>
            /// License cannot be verified 
            /// </summary>
            LicenseCannotBeVerified,
            /// <summary>
            /// Engine has become unresponsive
            /// </summary>
            Unresponsive,

            /// <summary>
            /// Password is required
            /// </summary>
            PasswordRequired,
            /// <summary>
            /// Incorrect password was specified
            /// </summary>
            IncorrectPasswordSpecified,
            /// <summary>
            /// The specified file could not be found
            /// </summary>
            FileNotFound,
            /// <summary>
            /// The encryption key was not found
            /// </summary>
            DecryptionKeyNotFound,
            /// <summary>
            /// The format file was saved with a newer version that this engine supports
            /// </summary>
            NewerDocumentVersion,
            /// <summary>
            /// One or more features used in the format are not supported by this version of BarTender
            /// </summary>
            FeaturesNotSupported,
            /// <summary>
            /// Engine impersonation failed
            /// </summary>
            EngineImpersonationFailed,
            /// <summary>
            /// EngineCircularWait
            /// </summary>
            EnginesCircularWait,
            /// <summary>
            /// Print service wsHttp endpoint is not reachable - Applications should not try to connect to the engine nor to create a new one
            /// </summary>
            ServiceNotReachable = 100,


            /// <summary>
            /// Unknown error has occurred.
            /// </summary>
            Unknown = 999,
        }
    }
}
