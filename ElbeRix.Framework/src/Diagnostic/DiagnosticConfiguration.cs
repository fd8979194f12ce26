using System;
using ElbeRix.Framework.Configuration;

namespace ElbeRix.Framework.Diagnostic
{
    /// <summary>
    /// How calls to the server are measured: the option a client sends with its requests
    /// (TIME_MEASUREMENT_NETWORK_OPTION).
    /// </summary>
    public interface IDiagnosticConfiguration
    {
        TimeMeasurementNetworkOption MeasurementNetworkOption { get; }
    }

    /// <summary>
    /// Nothing is measured.
    /// </summary>
    public class NullDiagnosticConfiguration : IDiagnosticConfiguration
    {
        public TimeMeasurementNetworkOption MeasurementNetworkOption => TimeMeasurementNetworkOption.DontMeasure;
    }

    /// <summary>
    /// Reads the option from the "timeMeasurementNetworkOption" setting; none or an unknown value: DontMeasure.
    /// </summary>
    public class DiagnosticConfiguration : IDiagnosticConfiguration
    {
        public DiagnosticConfiguration(IConfigurationManager configurationManager)
        {
            MeasurementNetworkOption = Enum.TryParse(configurationManager.GetStringSetting("timeMeasurementNetworkOption"), true, out TimeMeasurementNetworkOption option)
                ? option
                : TimeMeasurementNetworkOption.DontMeasure;
        }

        public TimeMeasurementNetworkOption MeasurementNetworkOption { get; }
    }
}
