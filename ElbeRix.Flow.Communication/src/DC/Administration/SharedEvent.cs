/*
 * Records one named event with a string payload, an id, a timestamp and a processing status.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedEvent
    {
        public string Data { get; set; }
        public string EventName { get; set; }
        public Guid Id { get; set; }
        public DateTime Timestamp { get; set; }
        public EventStatus Status { get; set; }

        /// <summary>
        /// Values run in declaration order: awaiting 0, being_processed 1, done 2, error 3.
        /// </summary>
        public enum EventStatus
        {
            awaiting,
            being_processed,
            done,
            error
        }
    }
}
