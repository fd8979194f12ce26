using System.Collections.Generic;

namespace ElbeRix.Flow.Server.SharedServices.Telemetry
{
    /// <summary>
    /// Sends named telemetry events with string properties.
    /// </summary>
    public interface ITelemetryTracker
    {
        /// <summary>
        /// Tracks the event.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="properties">The properties.</param>
        void TrackEvent(string name, IDictionary<string, string> properties);
    }
}
