/*
 * Describes when a server object runs: a start, an optional end and an optional repeat interval,
 * where StartTz and EndTz win over the plain Start and End. NextStart finds the first occurrence
 * not before now, and IsUpcoming adds the enable flag and the end bound to it.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectScheduleConfiguration
    {
        public bool HasEnd { get; set; }
        public string MachineUser { get; set; }
        public Guid ServerObjectIdentifier { get; set; }
        public string Status { get; set; }
        public bool Enable { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public DateTimeOffset? StartTz { get; set; }
        public DateTimeOffset? EndTz { get; set; }
        public bool Repeat { get; set; }
        public TimeSpan RepeatInterval { get; set; }

        /// <summary>
        /// A Repeat flag with a zero or negative interval counts as not repeating, which also keeps
        /// NextStart from dividing by zero.
        /// </summary>
        public bool IsRepeating() => Repeat && RepeatInterval > TimeSpan.Zero;

        public TimeSpan RepeatTimeSpan() => RepeatInterval;

        /// <summary>The first start not before now; a repeating schedule whose start has passed moves on by whole intervals.</summary>
        public DateTimeOffset NextStart()
        {
            var start = StartTz ?? new DateTimeOffset(DateTime.SpecifyKind(Start, Start.Kind == DateTimeKind.Unspecified ? DateTimeKind.Local : Start.Kind));
            var now = DateTimeOffset.Now;
            if (!IsRepeating() || start >= now) return start;
            // Rounding up gives the first slot at or after now: start 10:00, interval 1 h, now
            // 12:30 gives 2.5, so 3 steps and 13:00.
            var steps = (long)Math.Ceiling((now - start).Ticks / (double)RepeatInterval.Ticks);
            return start + TimeSpan.FromTicks(RepeatInterval.Ticks * steps);
        }

        /// <summary>Enabled and due to run again: a start still ahead (or a repeating schedule) before any end.</summary>
        public bool IsUpcoming()
        {
            if (!Enable) return false;
            var next = NextStart();
            var end = EndTz ?? (HasEnd ? new DateTimeOffset(DateTime.SpecifyKind(End, End.Kind == DateTimeKind.Unspecified ? DateTimeKind.Local : End.Kind)) : null);
            // A non-repeating schedule whose start has passed is not upcoming, while a repeating
            // one stays upcoming until its next start falls after the end.
            return (!HasEnd || end == null || next <= end) && (IsRepeating() || next >= DateTimeOffset.Now);
        }
    }
}
