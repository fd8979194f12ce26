/*
 * Exposes an Opc.Ua.TraceConfiguration for property-grid editing, passing every read and write
 * straight through to the wrapped object. A null argument is replaced by a fresh default
 * configuration.
 */
namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class TraceConfigurationWrapper : WrappedOPCType<Opc.Ua.TraceConfiguration>
    {
        public TraceConfigurationWrapper(Opc.Ua.TraceConfiguration traceConfiguration) : base(traceConfiguration ?? new Opc.Ua.TraceConfiguration())
        {
        }

        [System.ComponentModel.DisplayName("Output file path")]
        public string OutputFilePath
        {
            get => OPCType.OutputFilePath;
            set => OPCType.OutputFilePath = value;
        }

        [System.ComponentModel.DisplayName("Delete on load")]
        public bool DeleteOnLoad
        {
            get => OPCType.DeleteOnLoad;
            set => OPCType.DeleteOnLoad = value;
        }

        /// <summary>
        /// Presents the integer TraceMasks as TraceMaskOptions by casting both ways, so bits with
        /// no matching enum member still round-trip unchanged.
        /// </summary>
        [System.ComponentModel.DisplayName("Trace masks")]
        public TraceMaskOptions EnableTracingMode
        {
            get => (TraceMaskOptions) TraceMasks;
            set => TraceMasks = (int) value;
        }

        [System.ComponentModel.Browsable(false)]
        public int TraceMasks
        {
            get => OPCType.TraceMasks;
            set => OPCType.TraceMasks = value;
        }
    }
}
