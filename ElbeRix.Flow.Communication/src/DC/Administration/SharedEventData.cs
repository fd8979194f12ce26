/*
 * Describes an event with its configuration fields plus creator, errors, status, version and time.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedEventData
    {
        public string CreatedBy { get; set; }
        public string Errors { get; set; }
        public string EventName { get; set; }
        public string Login { get; set; }
        public string StartParameters { get; set; }
        /// <summary>
        /// Free text here, unlike the EventStatus enum on SharedEvent.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Nullable, so a record can have no time, whereas SharedEvent's Timestamp always holds
        /// one.
        /// </summary>
        public DateTime? Timestamp { get; set; }
        public int Version { get; set; }
        public Guid WorkflowVersionIdentifier { get; set; }
    }
}
