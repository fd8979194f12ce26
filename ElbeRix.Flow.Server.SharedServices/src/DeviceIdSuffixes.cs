namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Suffixes that are added to the device id, based on the type of client the user is using.
  /// </summary>
  public static class DeviceIdSuffixes
  {
    /// <summary>
    /// Appended to the device id when the user signs in through the portal.
    /// </summary>
    public const string PORTAL = "Portal";
    /// <summary>
    /// Appended to the device id when the user signs in through the web client.
    /// </summary>
    public const string WEB_CLIENT = "WebClient";
  }
}
