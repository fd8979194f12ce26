namespace ElbeRix.Flow.Server.Services.InstallationInfo
{
  /// <summary>
  /// Responsible for updating the ServerInstallationInfo on start-up and scheduled.
  /// </summary>
  public interface IServerInstallationInfoUpdater
  {
    /// <summary>
    /// Sends the ServerInstallationInfo to Flow Home.
    /// </summary>
    void SendInstallationInfoToFlowHome();
  }
}
