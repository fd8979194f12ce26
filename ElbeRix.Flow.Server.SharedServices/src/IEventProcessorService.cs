namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Processes one event per call. Callers loop until it returns false.
  /// </summary>
  public interface IEventProcessorService
  {
    /// <summary>
    /// Returns true if the event is processed or false if there is no event that needs processing
    /// </summary>
    bool ProcessEvent();
  }
}
