/*
 * An exception for flow designer errors that adds no state and passes its message, inner exception
 * or serialized data on to Exception.
 */
using System;

namespace ElbeRix.Flow.Designer.Presenter
{
    /// <summary>
    /// The exception handling in the flow designer
    /// </summary>
    [Serializable]
    public class FlowDesignerException : Exception
    {
        /// <summary>
        /// Uses a fixed fallback message when no detail is given.
        /// </summary>
        public FlowDesignerException() : base("Something went wrong.") { }

        public FlowDesignerException(string error) : base(error) { }

        public FlowDesignerException(string error, Exception innerException) : base(error, innerException) { }

        /// <summary>
        /// Rebuilds the exception from serialized data, as the Serializable attribute requires.
        /// </summary>
        protected FlowDesignerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
