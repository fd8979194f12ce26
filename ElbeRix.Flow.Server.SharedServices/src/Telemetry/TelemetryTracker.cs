/*
 * Sends named events with string properties to Application Insights, using the instrumentation key
 * given at construction.
 */
using System.Collections.Generic;
using Microsoft.ApplicationInsights;

namespace ElbeRix.Flow.Server.SharedServices.Telemetry
{
    public class TelemetryTracker : ITelemetryTracker
    {
        private string instrumentationKey = "00000000-0000-0000-0000-000000000000";

        private TelemetryTracker()
        {
        }

        public TelemetryTracker(string instrumentationKey)
        {
            this.instrumentationKey = instrumentationKey;
        }

        /// <summary>
        /// A new TelemetryClient is built on each call and given this tracker's key before the
        /// event is tracked.
        /// </summary>
        public void TrackEvent(string name, IDictionary<string, string> properties)
        {
            var tc = new TelemetryClient
            {
                Context =
                {
                    InstrumentationKey = instrumentationKey
                }
            };
            tc.TrackEvent(name, properties);
        }
    }
}
