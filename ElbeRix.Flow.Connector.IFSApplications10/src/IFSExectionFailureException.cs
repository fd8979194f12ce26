/*
 * Exception that signals a failed IFS execution and offers the usual set of exception
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.IFSApplications10
{
    [Serializable]
    public class IFSExectionFailureException : Exception
    {
        public IFSExectionFailureException()
        {
        }

        public IFSExectionFailureException(string message) : base(message)
        {
        }

        public IFSExectionFailureException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// This serialization constructor lets a [Serializable] exception be rebuilt from
        /// SerializationInfo.
        /// </summary>
        protected IFSExectionFailureException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
