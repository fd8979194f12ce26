using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.SharedServices
{
  /// <summary>
  /// Holds the single OpenId configuration in the server store.
  /// </summary>
  public interface IOpenIdConfigurationService
  {
    /// <summary>
    /// Returns the stored configuration.
    /// </summary>
    ServerUltimateOpenIdConfiguration GetConfiguration();

    /// <summary>
    /// Store configuration in server store.
    /// </summary>
    /// <param name="configuration">Configuration to store</param>
    /// <returns>Returns true if configuration was saved.</returns>
    bool? SaveConfiguration(ServerUltimateOpenIdConfiguration configuration);

    /// <summary>
    /// Deletes config if admin is using the configuration.
    /// </summary>
    /// <returns>Returns true of config was deleted.</returns>
    bool? DeleteConfiguration();
  }
}
