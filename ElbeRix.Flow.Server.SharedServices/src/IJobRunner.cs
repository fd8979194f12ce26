namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Controls the scheduled job timers.
  /// </summary>
  public interface IJobRunner
  {
    void Start();

    /// <summary>
    /// Stops all timers; Start must be called to resume them.
    /// </summary>
    void Stop();

    /// <summary>
    /// Restart all timer
    /// </summary>
    void Restart();

    /// <summary>
    /// Reschedule jobId
    /// </summary>
    void ReSchedule(string jobId);
  }
}
