/*
 * Signals that a process identity has no stored process, as thrown by NoneStatics.CreateTreasurer
 * with its default message; the protected constructor restores it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Server.SharedServices
{
    [Serializable]
    public class ProcessNotFoundException : Exception
    {
        public ProcessNotFoundException()
            : base("Process not found") { }

        public ProcessNotFoundException(string error)
            : base(error) { }

        public ProcessNotFoundException(string error, Exception innerException)
            : base(error, innerException) { }

        protected ProcessNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
