/*
 * Exposes the limits of an Opc.Ua.TransportQuotas object as named properties for a property grid.
 * Each getter and setter passes straight through to the wrapped object, so edits land on it
 * immediately. No value is checked or clamped here, so zero or negative numbers are stored as
 * given.
 */
using System;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class TransportQuotasWrapper : WrappedOPCType<Opc.Ua.TransportQuotas>
    {
        /// <summary>
        /// Unlike the trace wrapper, this constructor rejects a null argument instead of
        /// substituting defaults. The check runs after the base constructor has already been given
        /// the value.
        /// </summary>
        public TransportQuotasWrapper(Opc.Ua.TransportQuotas transportQuotas) : base(transportQuotas)
        {
            if (transportQuotas == null) throw new ArgumentNullException(nameof(transportQuotas));
        }

        [System.ComponentModel.DisplayName("Operation timeout")]
        public int OperationTimeout
        {
            get => OPCType.OperationTimeout;
            set => OPCType.OperationTimeout = value;
        }

        [System.ComponentModel.DisplayName("Maximum string length")]
        public int MaxStringLength
        {
            get => OPCType.MaxStringLength;
            set => OPCType.MaxStringLength = value;
        }

        [System.ComponentModel.DisplayName("Maximum byte string length")]
        public int MaxByteStringLength
        {
            get => OPCType.MaxByteStringLength;
            set => OPCType.MaxByteStringLength = value;
        }

        [System.ComponentModel.DisplayName("Maximum array length")]
        public int MaxArrayLength
        {
            get => OPCType.MaxArrayLength;
            set => OPCType.MaxArrayLength = value;
        }

        [System.ComponentModel.DisplayName("Maximum message size")]
        public int MaxMessageSize
        {
            get => OPCType.MaxMessageSize;
            set => OPCType.MaxMessageSize = value;
        }

        [System.ComponentModel.DisplayName("Maximum buffer size")]
        public int MaxBufferSize
        {
            get => OPCType.MaxBufferSize;
            set => OPCType.MaxBufferSize = value;
        }

        /// <summary>
        /// ChannelLifetime and SecurityTokenLifetime, like OperationTimeout, are stored in the
        /// library's own units without any conversion.
        /// </summary>
        [System.ComponentModel.DisplayName("Channel lifetime")]
        public int ChannelLifetime
        {
            get => OPCType.ChannelLifetime;
            set => OPCType.ChannelLifetime = value;
        }

        [System.ComponentModel.DisplayName("Security token lifetime")]
        public int SecurityTokenLifetime
        {
            get => OPCType.SecurityTokenLifetime;
            set => OPCType.SecurityTokenLifetime = value;
        }
    }
}
