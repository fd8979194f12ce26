/*
 * Holds one OPC object in a serialized protected field; ToOPC returns it, and subclasses may
 * override ToOPC to return something else.
 */
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    /// <summary>
    /// Base class for all OPC types.
    /// </summary>
    [DataContract]
    public abstract class WrappedOPCType<T>
    {
        [DataMember]protected T OPCType;

        protected WrappedOPCType(T opcType)
        {
            OPCType = opcType;
        }

        public virtual T ToOPC()
        {
            return OPCType;
        }

    }
}
