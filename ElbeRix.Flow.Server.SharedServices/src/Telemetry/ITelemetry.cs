using ElbeRix.Flow.Communication.DC;
using System;

namespace ElbeRix.Flow.Server.SharedServices.Telemetry
{
    /// <summary>
    /// Records workflow start and end events for telemetry.
    /// </summary>
    public interface ITelemetry
	{
		/// <summary>
		/// Tracks the workflow start event.
		/// </summary>
		/// <param name="workflowEvent"></param>
		/// <param name="workflowId">The workflow identifier.</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="InvalidOperationException"></exception>
		void TrackWorkflowStart(SharedWorkflowEvent workflowEvent, Guid workflowId);

		/// <summary>
		/// Tracks the workflow end event.
		/// </summary>
		/// <param name="workflowEvent"></param>
		/// <param name="workflowId">The workflow identifier.</param>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="InvalidOperationException"></exception>
		void TrackWorkflowEnd(SharedWorkflowEvent workflowEvent, Guid workflowId);		
	}
}
